using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAPRODUTOSUPERIOR")]
    public class CampanhaProdutoSuperior : SyncEntity
    {
        [Key] [Column("IDCAMPANHAPRODUTOSUPERIOR")]
        public long IDCampanhaProdutoSuperior { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
        [Column("IDPRODUTOSUPERIOR")]
        public long? IDProdutoSuperior { get; set; }
        [Column("QUANTIDADEMINIMA")]
        public decimal? QuantidadeMinima { get; set; }
    }
}
