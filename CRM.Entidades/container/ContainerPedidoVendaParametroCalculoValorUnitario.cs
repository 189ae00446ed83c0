namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaParametroCalculoValorUnitario
    {
    }
}
