using System.Collections.Generic;

namespace CRM.Entidades.container
{
    /// <summary>
    /// The open-orders report: the filter it was asked with and the order lines still to deliver.
    /// </summary>
    public class ContainerConsultaPedidosEmAberto
    {
        public ContainerConsultaPedidosEmAbertoParam ContainerConsultaPedidosEmAbertoParam { get; set; }
        public List<ContainerConsultaPedidosEmAbertoPedido> ListPedidos { get; set; } = new List<ContainerConsultaPedidosEmAbertoPedido>();
    }
}
