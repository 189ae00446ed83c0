namespace CRM.Entidades.enums
{
    public enum CategoriaMapa
    {
    }
}
