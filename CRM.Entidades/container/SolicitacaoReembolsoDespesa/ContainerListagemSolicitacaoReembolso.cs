namespace CRM.Entidades.container.SolicitacaoReembolsoDespesa
{
    public class ContainerListagemSolicitacaoReembolso
    {
    }
}
