using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRADESCONTO")]
    public class RegraDesconto : SyncEntity
    {
        [Key] [Column("IDREGRADESCONTO")]
        public long IDRegraDesconto { get; set; }
    }
}
