namespace CRM.Entidades.container
{
    public class ContainerRelatorioPropostaCredito_HistoricoDeAprovacao
    {
    }
}
