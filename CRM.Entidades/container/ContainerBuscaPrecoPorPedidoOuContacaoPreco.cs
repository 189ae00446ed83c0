namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoPreco
    {
    }
}
