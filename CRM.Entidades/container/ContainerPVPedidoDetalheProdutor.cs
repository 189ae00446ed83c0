namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutor
    {
        public System.Collections.Generic.List<ContainerPVPedidoDetalheProdutorProducaoEntregue> listProducaoEntregue { get; set; }
        public System.Collections.Generic.List<ContainerPVPedidoDetalheProdutorInsumoAdquirido> listInsumoAdquirido { get; set; }
        public System.Collections.Generic.List<ContainerPVPedidoDetalheProdutorCreditos> listCreditos { get; set; }
        public System.Collections.Generic.List<ContainerPVPedidoDetalheProdutorTitulos> listTitulos { get; set; }
        public System.Collections.Generic.List<ContainerPVPedidoDetalheProdutorCompras> listCompras { get; set; }
        public System.Collections.Generic.List<ContainerPVPedidoDetalheProdutorPedidos> listPedidos { get; set; }
    }
}
