namespace CRM.Entidades.enums
{
    public enum RebanhoLeiteiroHistoricoSituacao
    {
        EXCLUIDO,
        ENTROU,
        SAIU,
        Excluido,
        Salvo,
        Alterado
    }
}
