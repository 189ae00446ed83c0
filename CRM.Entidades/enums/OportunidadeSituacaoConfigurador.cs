namespace CRM.Entidades.enums
{
    public enum OportunidadeSituacaoConfigurador
    {
    }
}
