namespace CRM.Entidades.enums
{
    public enum EstatisticaEnum
    {
    }
}
