namespace CRM.Entidades.enums
{
    public enum TipoMeta
    {
        Manual
    }
}
