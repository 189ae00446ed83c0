namespace CRM.Entidades.enums
{
    public enum FormatoMeta
    {
        Atendimento,
        Monetario
    }
}
