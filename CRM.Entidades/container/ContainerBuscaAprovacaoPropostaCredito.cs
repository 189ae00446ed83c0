namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPropostaCredito
    {
    }
}
