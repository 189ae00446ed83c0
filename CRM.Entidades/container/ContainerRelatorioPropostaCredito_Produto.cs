namespace CRM.Entidades.container
{
    public class ContainerRelatorioPropostaCredito_Produto
    {
    }
}
