namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVendaSeletorProduto
    {
    }
}
