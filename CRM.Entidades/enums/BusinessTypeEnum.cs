namespace CRM.Entidades.enums
{
    public enum BusinessTypeEnum
    {
        Common
    }
}
