namespace CRM.Entidades.container
{
    public class ContainerBuscaCondicaoPagamento
    {
    }
}
