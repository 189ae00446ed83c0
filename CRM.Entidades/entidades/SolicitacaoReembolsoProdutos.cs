using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOPRODUTOS")]
    public class SolicitacaoReembolsoProdutos : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOPRODUTOS")]
        public long IDSolicitacaoReembolsoProdutos { get; set; }
        [NotMapped]
        public long IDProduto { get; set; }
        [Column("IDSOLICITACAOREEMBOLSOGERAL")]
        public long? IDSolicitacaoReembolsoGeral { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("SR")]
        public string Sr { get; set; }
    }
}
