namespace CRM.Entidades.enums
{
    public enum TipoICMS
    {
        CalculadoPorCodigo
    }
}
