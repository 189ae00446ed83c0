namespace CRM.Entidades.enums
{
    public enum PVUtilizaCotaTipo
    {
        DIARIA
    }
}
