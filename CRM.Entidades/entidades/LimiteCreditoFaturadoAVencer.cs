using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITOFATURADOAVENCER")]
    public class LimiteCreditoFaturadoAVencer : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITOFATURADOAVENCER")]
        public long IDLimiteCreditoFaturadoAVencer { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
