using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemGeralParam
    {
        public PVPedido Pedido { get; set; }
        public PVPedidoItem Item { get; set; }
    }
}
