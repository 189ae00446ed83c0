namespace CRM.Entidades.enums
{
    public enum EnfolhamentoEnum
    {
    }
}
