namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// PADRAO is 0, so an unset value means the default currency rather than a specific one.
    /// </summary>
    public enum EnumMoedaPadrao
    {
        PADRAO = 0,
        REAL = 1,
        GUARANI = 2,
        DOLAR = 3,
        PESO_ARGENTINO = 4
    }
}
