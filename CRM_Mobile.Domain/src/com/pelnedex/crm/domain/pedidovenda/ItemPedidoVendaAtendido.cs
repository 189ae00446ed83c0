/*
 * Maps an attended item row through sqlite-net Column attributes: product, unit, quantity, price,
 * total, note, parent id and a dolar flag.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using SQLite;

    #region Propriedades

    public class ItemPedidoVendaAtendido
    {
        [Column("IDITEMPEDIDOVENDAATENDIDO")]
        public long idItemPedidoVendaAtendido { get; set; }

        [Column("IDPRODUTO")]
        public long idProduto { get; set; }

        /// <summary>
        /// descricao binds to PRODUTO, and sigla binds to UNIDADEDEMEDIDA. Queries must therefore
        /// use the column names, not the property names.
        /// </summary>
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
        public string observacao { get; set; }

        /// <summary>
        /// Binds to IDPEDIDOVENDAATENDIDO, the key column of PedidoVendaAtendido.
        /// </summary>
        [Column("IDPEDIDOVENDAATENDIDO")]
        public long idPedidoVendaAtendimento { get; set; }

        [Column("DOLAR")]
        public bool dolar { get; set; }
    }
    #endregion
}
