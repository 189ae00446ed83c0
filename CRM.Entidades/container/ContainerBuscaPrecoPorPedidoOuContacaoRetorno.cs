namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoRetorno
    {
    }
}
