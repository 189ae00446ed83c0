namespace CRM.Entidades.enums
{
    public enum MapsWaseEnum
    {
        MAPS,
        WAZE
    }
}
