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
        Todos
    }
}
