namespace com.pelnedex.crm.domain.pedido
{
    /// <summary>
    /// A choice made for an order line from one of the order's lists (type of sale, of order, of
    /// professional, of payment): its id and the text shown.
    /// </summary>
    public class OpcaoItemPedido
    {
        public long ID { get; set; }

        public string Descricao { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
