using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIA")]
    public class Vistoria : SyncEntity
    {
        [Key] [Column("IDVISTORIA")]
        public long IDVistoria { get; set; }
    }
}
