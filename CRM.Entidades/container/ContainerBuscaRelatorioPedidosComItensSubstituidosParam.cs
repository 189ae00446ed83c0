namespace CRM.Entidades.container
{
    public class ContainerBuscaRelatorioPedidosComItensSubstituidosParam
    {
    }
}
