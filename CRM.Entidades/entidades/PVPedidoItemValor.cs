namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A value component of an order item (percentage and value of a given component type), such
    /// as the consignment note (NRE) instructions.
    /// </summary>
    public class PVPedidoItemValor
    {
        public long IDPVPedidoItemValor { get; set; }
        public long? IDPVPedidoItem { get; set; }
        public long? IDPVPedidoItemValorTipo { get; set; }
        public decimal Percentual { get; set; }
        public decimal Valor { get; set; }
        public long? ID_ObjetoEmite { get; set; }
        public long? ID_ObjetoOrigem { get; set; }
    }
}
