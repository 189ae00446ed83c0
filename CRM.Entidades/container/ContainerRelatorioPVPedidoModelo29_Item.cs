namespace CRM.Entidades.container
{
    public class ContainerRelatorioPVPedidoModelo29_Item
    {
    }
}
