namespace CRM.Entidades.enums
{
    /// <summary>
    /// SOLICITACAOREEMBOLSOBLOQUEIO.SITUACAO; a block awaiting approval is 1.
    /// </summary>
    public enum SolicitacaoReembolsoAprovacaoSituacao
    {
        AguardandoAprovacao = 1
    }
}
