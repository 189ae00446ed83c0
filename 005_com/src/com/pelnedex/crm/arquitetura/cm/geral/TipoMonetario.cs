namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// PADRAO is 0 and is the default(TipoMonetario); the other members name specific formatting
    /// contexts.
    /// </summary>
    public enum TipoMonetario
    {
        PADRAO = 0,
        VIAGEM = 1,
        DESPESAQUANTIDADEVIAGEM = 2,
        PEDIDO = 3,
        PVPEDIDO = 4,

        // A plain currency amount (the user's currency, Real by default) is the default format.
        MOEDA = PADRAO,
        Real = PADRAO,
    }
}
