namespace CRM.Entidades.enums
{
    public enum TipoCobrancaFrete
    {
    }
}
