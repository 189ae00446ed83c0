namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorInsumoAdquirido
    {
    }
}
