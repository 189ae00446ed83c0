namespace CRM.Entidades.enums
{
    public enum TipoDeMaquina
    {
    }
}
