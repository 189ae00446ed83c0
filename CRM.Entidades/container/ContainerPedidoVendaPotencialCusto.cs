namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaPotencialCusto
    {
    }
}
