namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorPedidos
    {
    }
}
