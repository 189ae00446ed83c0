namespace CRM.Entidades.enums
{
    public enum LancamentoPotencialClienteStatus
    {
        NENHUM
    }
}
