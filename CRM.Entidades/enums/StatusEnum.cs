namespace CRM.Entidades.enums
{
    public enum StatusEnum
    {
        Inativo = 0,
        Ativo = 1
    }
}
