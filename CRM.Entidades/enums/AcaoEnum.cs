namespace CRM.Entidades.enums
{
    public enum AcaoEnum
    {
        Bloquear
    }
}
