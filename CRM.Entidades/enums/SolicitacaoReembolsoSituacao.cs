namespace CRM.Entidades.enums
{
    public enum SolicitacaoReembolsoSituacao
    {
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
        Aguardandoconsolidacao,
        NaoSolicitado
    }
}
