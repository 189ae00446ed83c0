namespace CRM.Entidades.enums
{
    public enum PVUtilizaFilialEntregaTipo
    {
        TODAS,
        Utiliza
    }
}
