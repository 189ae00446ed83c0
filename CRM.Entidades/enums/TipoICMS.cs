namespace CRM.Entidades.enums
{
    /// <summary>
    /// CONFIGURADORICMS.TIPOICMS; ICMS calculated by code is 3 (the DAO's overlap check of those
    /// configurations reads TIPOICMS = 3).
    /// </summary>
    public enum TipoICMS
    {
        CalculadoPorCodigo = 3
    }
}
