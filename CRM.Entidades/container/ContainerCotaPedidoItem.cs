namespace CRM.Entidades.container
{
    /// <summary>
    /// A quota taken by an order's item: the product (its id as text, as the quota screens key
    /// it), the quota movement and the quantity used.
    /// </summary>
    public class ContainerCotaPedidoItem
    {
        public string IDProduto { get; set; }
        public long? IDPVPedidoItem { get; set; }
        public long? IDPVPedidoHLEntidade { get; set; }
        public decimal Quantidade { get; set; }
    }

    /// <summary>
    /// A value the item screen recorded as last changed (cleared when the price table changes).
    /// </summary>
    public class ContainerUltimaAlteracao
    {
        public string Campo { get; set; }
        public decimal? Valor { get; set; }
    }
}
