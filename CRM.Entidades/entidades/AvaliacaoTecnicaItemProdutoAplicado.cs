using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAITEMPRODUTOAPLICADO")]
    public class AvaliacaoTecnicaItemProdutoAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAITEMPRODUTOAPLICADO")]
        public long IDAvaliacaoTecnicaItemProdutoAplicado { get; set; }
        [Column("CAI")]
        public string Cai { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [Column("IDAVALIACAOTECNICAITEMAPLICADO")]
        public long IDAvaliacaoTecnicaItemAplicado { get; set; }
        [NotMapped]
        public long? IDProduto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [NotMapped]
        public decimal Quantidade { get; set; }
        [NotMapped]
        public decimal ValorTotal { get; set; }
        [NotMapped]
        public decimal ValorUnitario { get; set; }
    }
}
