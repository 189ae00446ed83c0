namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVendaAprovacaoClasseDeProduto
    {
    }
}
