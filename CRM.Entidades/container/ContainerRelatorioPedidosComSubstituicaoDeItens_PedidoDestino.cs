namespace CRM.Entidades.container
{
    public class ContainerRelatorioPedidosComSubstituicaoDeItens_PedidoDestino
    {
    }
}
