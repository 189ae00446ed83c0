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
        MOEDA = 5,
    }
}
