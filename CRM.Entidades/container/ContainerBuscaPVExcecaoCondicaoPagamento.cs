namespace CRM.Entidades.container
{
    public class ContainerBuscaPVExcecaoCondicaoPagamento
    {
    }
}
