namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVendaAprovacaoPendente
    {
    }
}
