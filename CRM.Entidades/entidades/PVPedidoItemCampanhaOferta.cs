namespace CRM.Entidades.entidades
{
    /// <summary>
    /// An offer campaign an order item takes part in (and, for material exchanges, the exchange
    /// item it fills); Pedido is the item it belongs to.
    /// </summary>
    public class PVPedidoItemCampanhaOferta
    {
        public long IDPVCampanhaOferta { get; set; }
        public PVCampanhaOferta PVCampanhaOferta { get; set; }
        public long? IDPVCampanhaTrocaItem { get; set; }
        public PVCampanhaTrocaItem PVCampanhaTrocaItem { get; set; }
        public PVPedidoItem Pedido { get; set; }
    }
}
