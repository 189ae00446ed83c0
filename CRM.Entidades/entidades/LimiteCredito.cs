using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITO")]
    public class LimiteCredito : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITO")]
        public long IDLimiteCredito { get; set; }
        [Column("DUPLICATADISPONIVEL")]
        public decimal? DuplicataDisponivel { get; set; }
        [Column("DUPLICATAUTILIZADA")]
        public decimal? DuplicataUtilizada { get; set; }
        [Column("GARANTIADISPONIVEL")]
        public decimal? GarantiaDisponivel { get; set; }
        [Column("GARANTIAUTILIZADA")]
        public decimal? GarantiaUtilizada { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("TOTALLIMITENCCRA")]
        public decimal TotalLimiteNCCRA { get; set; }
        [Column("VALORFATURADOARECEBER")]
        public decimal ValorFaturadoAReceber { get; set; }
    }
}
