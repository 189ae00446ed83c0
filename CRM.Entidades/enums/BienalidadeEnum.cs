namespace CRM.Entidades.enums
{
    public enum BienalidadeEnum
    {
    }
}
