using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LOCALNOTAFISCAL")]
    public class Localnotafiscal : SyncEntity
    {
        [Key] [Column("IDLOCALNOTAFISCAL")]
        public long IDLocalnotafiscal { get; set; }
    }
}
