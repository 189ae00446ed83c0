namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorProducaoEntregue
    {
    }
}
