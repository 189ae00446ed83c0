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
        public string DuplicataDisponivel { get; set; }
        [Column("DUPLICATAUTILIZADA")]
        public string DuplicataUtilizada { get; set; }
        [Column("GARANTIADISPONIVEL")]
        public string GarantiaDisponivel { get; set; }
        [Column("GARANTIAUTILIZADA")]
        public string GarantiaUtilizada { get; set; }
        [Column("TOTALLIMITENCCRA")]
        public decimal TotalLimiteNCCRA { get; set; }
        [Column("VALORFATURADOARECEBER")]
        public decimal ValorFaturadoAReceber { get; set; }
    }
}
