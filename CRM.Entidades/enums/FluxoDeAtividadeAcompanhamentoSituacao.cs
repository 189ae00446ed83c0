namespace CRM.Entidades.enums
{
    public enum FluxoDeAtividadeAcompanhamentoSituacao
    {
        Excluido,
        Todas,
        Concluido,
        Finalizado,
        Encerrado,
        FECHADO,
        EmCalibracao,
        Fechado,
        SEM_PLANTIO,
        Todos,
        /// <summary>The follow-up in progress: SITUACAO = 1, as FluxoDeAtividadeAcompanhamentoDAO's SQL reads the open ones.</summary>
        EmAndamento = 1
    }
}
