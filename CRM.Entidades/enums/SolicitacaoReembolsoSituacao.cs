namespace CRM.Entidades.enums
{
    /// <summary>
    /// SOLICITACAOREEMBOLSO.SITUACAO. An activity with no request reads as 0 (the DAO's
    /// COALESCE(SR.SITUACAO, 0)), which is NaoSolicitado.
    /// </summary>
    public enum SolicitacaoReembolsoSituacao
    {
        NaoSolicitado = 0,
        PACF,
        APMT,
        CNTA,
        RLP,
        PAGO,
        RPVO,
        EmAnalise,
        Reprovado,
        Aprovado,
        Bloqueado,
        Aguardandocriterioreembolso,
        Aguardandocriteriopagamento,
        Aguardandoconsolidacao
    }
}
