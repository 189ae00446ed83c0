namespace CRM.Entidades.enums
{
    public enum Quinzena
    {
    }
}
