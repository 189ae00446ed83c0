namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutor
    {
        public string listProducaoEntregue { get; set; }
        public string listInsumoAdquirido { get; set; }
        public string listCreditos { get; set; }
        public string listTitulos { get; set; }
        public string listCompras { get; set; }
        public string listPedidos { get; set; }
    }
}
