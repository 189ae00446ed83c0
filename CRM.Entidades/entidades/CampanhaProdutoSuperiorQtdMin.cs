using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTOSUPERIORQTDMIN")]
    public class CampanhaProdutoSuperiorQtdMin : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTOSUPERIORQTDMIN")]
        public long IDCampanhaProdutoSuperiorQtdMin { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
        [Column("PERCENTUALDESCONTO")]
        public decimal? PercentualDesconto { get; set; }
        [Column("QUANTIDADEMINIMA")]
        public decimal? QuantidadeMinima { get; set; }
    }
}
