namespace CRM.Entidades.enums
{
    public enum SSSolicitacao_Situacao
    {
        Encerrada,
        Cancelada,
        Finalizada,
        Concluida,
        Geral_Expedicao,
        Geral_Execucao,
        Pausado,
        EmAndamento,
        Travado,
        Aguardando,
        Aguardando_Execucao,
        ParecerFinalizado,
        FinalizadoUsuarioCentral,
        Planejado,
        PlanejadoAlterado,
        Enviado,
        Executando,
        NaoRealizado,
        RealizadoParcial
    }
}
