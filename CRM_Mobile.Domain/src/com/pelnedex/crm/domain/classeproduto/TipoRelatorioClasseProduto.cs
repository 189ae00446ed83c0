namespace com.pelnedex.crm.domain.classeproduto
{
    /// <summary>
    /// Kinds of product-class lists, passed as the Seletor of the class-by-level lookups: the
    /// screens pass 1 for machine groups and 2 for brands; HORAS is the list of a work's machine
    /// hours.
    /// </summary>
    public static class TipoRelatorioClasseProduto
    {
        public const int HORAS = 3;
    }
}
