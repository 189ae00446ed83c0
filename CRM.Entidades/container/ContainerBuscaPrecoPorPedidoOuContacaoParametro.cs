namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoParametro
    {
    }
}
