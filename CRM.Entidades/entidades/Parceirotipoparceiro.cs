using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROTIPOPARCEIRO")]
    public class Parceirotipoparceiro : SyncEntity
    {
        [Key] [Column("IDPARCEIROTIPOPARCEIRO")]
        public long IDParceirotipoparceiro { get; set; }
    }
}
