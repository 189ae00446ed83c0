using System;

namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorPedidos
    {
        public DateTime? DataPrimeiroPedido { get; set; }
        public DateTime? DataUltimoPedido { get; set; }
        public DateTime? DataPenultimoPedido { get; set; }
        public DateTime? DataMaiorPedido { get; set; }
        public decimal? ValorPrimeiroPedido { get; set; }
        public decimal? ValorUltimoPedido { get; set; }
        public decimal? ValorPenultimoPedido { get; set; }
        public decimal? ValorMaiorPedido { get; set; }
    }
}
