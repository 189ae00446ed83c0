namespace CRM.Entidades.enums
{
    public enum SolicitacaoReembolsoAprovacaoSituacao
    {
        AguardandoAprovacao
    }
}
