namespace CRM.Entidades.container
{
    public class ContainerPedidoVenda
    {
    }
}
