namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaAnalisePendente
    {
    }
}
