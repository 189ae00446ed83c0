using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SSPRODUTO")]
    public class SSProduto : SyncEntity
    {
        [Key] [Column("IDSSPRODUTO")]
        public long IDSSProduto { get; set; }
        [NotMapped]
        public long IDProduto { get; set; }
        [Column("IDSSSOLICITACAO")]
        public long IDSSSolicitacao { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [NotMapped]
        public decimal Quantidade { get; set; }
        [Column("UNIDADEDEMEDIDAVENDA_DESCRICAO")]
        public string UnidadeDeMedidaVenda_Descricao { get; set; }
    }
}
