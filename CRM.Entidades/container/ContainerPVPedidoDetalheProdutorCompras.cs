namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorCompras
    {
    }
}
