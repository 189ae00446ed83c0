namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVenda
    {
    }
}
