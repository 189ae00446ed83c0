namespace CRM.Entidades.container
{
    public class ContainerPVExcecaoCondicaoPagamentoProduto
    {
    }
}
