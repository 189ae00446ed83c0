using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDAATENDIDO")]
    public class ItemPedidoVendaAtendido : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDAATENDIDO")]
        public long IDItemPedidoVendaAtendido { get; set; }
        [Column("IDPEDIDOVENDAATENDIDO")]
        public long? IDPedidoVendaAtendido { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PRECO")]
        public decimal? Preco { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
    }
}
