namespace CRM.Entidades.container.AprovacaoReembolsoDespesas
{
    public class ContainerAprovacaoReembolsoDespesasListagem
    {
    }
}
