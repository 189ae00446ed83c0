namespace CRM.Entidades.enums
{
    /// <summary>
    /// SSSOLICITACAO.SITUACAO. SSSolicitacaoDAO's SQL fixes: 2 when every service is executed and
    /// the agenda has ended, 3 while the agenda runs, 6 when it ended unfinished, and 2, 5 and 7
    /// as the closed situations.
    /// </summary>
    public enum SSSolicitacao_Situacao
    {
        Planejado = 1,
        Concluida = 2,
        Executando = 3,
        PlanejadoAlterado = 4,
        Cancelada = 5,
        NaoRealizado = 6,
        RealizadoParcial = 7,
        Enviado = 8,
        Encerrada = 9,
        Finalizada = 10,
        Geral_Expedicao = 11,
        Geral_Execucao = 12,
        Pausado = 13,
        EmAndamento = 14,
        Travado = 15,
        Aguardando = 16,
        Aguardando_Execucao = 17,
        ParecerFinalizado = 18,
        FinalizadoUsuarioCentral = 19
    }
}
