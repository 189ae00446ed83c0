namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaAprovacaoPendente
    {
    }
}
