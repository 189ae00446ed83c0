/*
 * Row type that sqlite-net fills from a query, binding each property to the result column named in
 * its [Column] attribute. It holds one product line: product, unit, quantity, price, total and
 * note. total is read as stored and is not computed from quantidade and preco.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
    public class ItemPedidoAtendido
    {
        [Column("IDITEMPEDIDOATENDIDO")]
        public long idItemPedidoAtendido { get; set; }
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("PRODUTO")]
        public string descricao { get; set; }
        [Column("UNIDADEDEMEDIDA")]
        public string sigla { get; set; }
        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }
        [Column("PRECO")]
        public decimal preco { get; set; }
        [Column("TOTAL")]
        public decimal total { get; set; }
        [Column("OBSERVACAO")]
        public string observacao {get; set;}
        [Column("IDPEDIDOATENDIDO")]
        public long idPedidoAtendinto { get; set; }
    }
}
