namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS
    {
    }
}
