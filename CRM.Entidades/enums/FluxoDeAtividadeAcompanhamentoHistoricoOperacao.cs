namespace CRM.Entidades.enums
{
    public enum FluxoDeAtividadeAcompanhamentoHistoricoOperacao
    {
        Excluir,
        INCLUSAO,
        EDICAO,
        DELECAO,
        Excluido,
        Alterar,
        Rollback
    }
}
