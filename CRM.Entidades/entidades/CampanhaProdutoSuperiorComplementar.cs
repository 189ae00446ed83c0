using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTOSUPERIORCOMPLEMENTAR")]
    public class CampanhaProdutoSuperiorComplementar : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTOSUPERIORCOMPLEMENTAR")]
        public long IDCampanhaProdutoSuperiorComplementar { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
        [Column("IDPRODUTOSUPERIOR")]
        public long? IDProdutoSuperior { get; set; }
        [Column("PERCENTUALDESCONTO")]
        public decimal? PercentualDesconto { get; set; }
        [Column("QUANTIDADEMINIMA")]
        public decimal? QuantidadeMinima { get; set; }
    }
}
