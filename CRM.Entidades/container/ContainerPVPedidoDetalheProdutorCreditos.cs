namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorCreditos
    {
    }
}
