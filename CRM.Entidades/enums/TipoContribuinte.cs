namespace CRM.Entidades.enums
{
    public enum TipoContribuinte
    {
    }
}
