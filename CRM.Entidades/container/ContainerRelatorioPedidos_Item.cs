namespace CRM.Entidades.container
{
    public class ContainerRelatorioPedidos_Item
    {
    }
}
