namespace CRM.Entidades.enums
{
    public enum EnumPagesEtapaVisivel
    {
    }
}
