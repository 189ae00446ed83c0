namespace CRM.Entidades.enums
{
    public enum TipoDeOrdem
    {
    }
}
