namespace CRM.Entidades.enums
{
    public enum Permission
    {
    }
}
