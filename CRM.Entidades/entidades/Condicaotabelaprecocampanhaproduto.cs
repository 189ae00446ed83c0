using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOCAMPANHAPRODUTO")]
    public class Condicaotabelaprecocampanhaproduto : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOCAMPANHAPRODUTO")]
        public long IDCondicaotabelaprecocampanhaproduto { get; set; }
        [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long? IDCondicaoTabelaPrecoCampanha { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
