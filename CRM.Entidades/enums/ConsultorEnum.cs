namespace CRM.Entidades.enums
{
    public enum ConsultorEnum
    {
        Representante,
        Supervisor
    }
}
