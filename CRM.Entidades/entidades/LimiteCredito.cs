using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITO")]
    public class LimiteCredito : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITO")]
        public long IDLimiteCredito { get; set; }
        [Column("DUPLICATADISPONIVEL")]
        public int? DuplicataDisponivel { get; set; }
        [Column("DUPLICATAUTILIZADA")]
        public int? DuplicataUtilizada { get; set; }
        [Column("GARANTIADISPONIVEL")]
        public int? GarantiaDisponivel { get; set; }
        [Column("GARANTIAUTILIZADA")]
        public int? GarantiaUtilizada { get; set; }
        [Column("TOTALLIMITENCCRA")]
        public decimal TotalLimiteNCCRA { get; set; }
        [Column("VALORFATURADOARECEBER")]
        public decimal ValorFaturadoAReceber { get; set; }
    }
}
