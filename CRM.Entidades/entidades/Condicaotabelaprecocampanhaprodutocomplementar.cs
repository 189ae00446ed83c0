using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR")]
    public class Condicaotabelaprecocampanhaprodutocomplementar : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR")]
        public long IDCondicaotabelaprecocampanhaprodutocomplementar { get; set; }
        [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long? IDCondicaoTabelaPrecoCampanha { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
