using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOTIPOPARCEIRO")]
    public class Servicotipoparceiro : SyncEntity
    {
        [Key] [Column("IDSERVICOTIPOPARCEIRO")]
        public long IDServicotipoparceiro { get; set; }
    }
}
