namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorTitulos
    {
    }
}
