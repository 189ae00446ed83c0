using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETING")]
    public class POMarketing : SyncEntity
    {
        [Key] [Column("IDPOMARKETING")]
        public long IDPOMarketing { get; set; }
    }
}
