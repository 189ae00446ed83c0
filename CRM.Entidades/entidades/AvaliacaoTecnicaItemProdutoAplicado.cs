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
        [Column("DESCRICAOPRODUTO")]
        public string DescricaoProduto { get; set; }
        [Column("IDAVALIACAOTECNICAITEMAPLICADO")]
        public long IDAvaliacaoTecnicaItemAplicado { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE", TypeName = "NUMERIC")]
        public decimal Quantidade { get; set; }
        [Column("VALORTOTAL", TypeName = "NUMERIC")]
        public decimal ValorTotal { get; set; }
        [Column("VALORUNITARIO", TypeName = "NUMERIC")]
        public decimal ValorUnitario { get; set; }
    }
}
