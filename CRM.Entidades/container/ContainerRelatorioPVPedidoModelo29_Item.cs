namespace CRM.Entidades.container
{
    public class ContainerRelatorioPVPedidoModelo29_Item
    {
        public string LAYOUTIMPRESSAOPEDIDO { get; set; }
        public string LAYOUTIMPRESSAOPEDIDOEMPRESA { get; set; }
    }
}
