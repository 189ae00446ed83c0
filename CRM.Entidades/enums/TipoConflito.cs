namespace CRM.Entidades.enums
{
    public enum TipoConflito
    {
        Saldo
    }
}
