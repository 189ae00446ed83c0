namespace CRM.Entidades.enums
{
    /// <summary>
    /// SSSERVICO.SITUACAO; an executed service is 3 (SSSolicitacaoDAO counts those).
    /// </summary>
    public enum SSSolicitacao_Situacao_Servico
    {
        EmAndamento = 1,
        Finalizada = 2,
        Executado = 3
    }
}
