namespace CRM.Entidades.container
{
    public class ContainerRelatorioPVPedidoModelo30_Item
    {
    }
}
