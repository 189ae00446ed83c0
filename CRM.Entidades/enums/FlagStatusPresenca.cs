namespace CRM.Entidades.enums
{
    public enum FlagStatusPresenca
    {
        Ativo,
        Inativo
    }
}
