namespace CRM.Entidades.enums
{
    public enum DCOperacao
    {
        odInsert,
        odUpdate,
        Inclusao,
        Alterar,
        INSERT,
        UPDATE
    }
}
