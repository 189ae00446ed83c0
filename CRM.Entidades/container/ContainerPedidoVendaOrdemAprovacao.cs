namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaOrdemAprovacao
    {
    }
}
