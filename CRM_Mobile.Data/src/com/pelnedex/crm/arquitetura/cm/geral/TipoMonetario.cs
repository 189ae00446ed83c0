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

        // Names the app's screens give to these contexts: sales and order values take the order
        // format, travel expense quantities theirs, everything else the plain currency format.
        Venda = PEDIDO, Venda_Produtos = PEDIDO, Pedido = PEDIDO, VALORPEDIDO = PEDIDO, Comercial = PEDIDO,
        Comercializacao = PEDIDO, VALOR_TOTAL = PEDIDO, ValorUnitario = PEDIDO, PRICE = PEDIDO,
        ValorFinanceiroLiquido = PEDIDO,
        DespesaQuantidade = DESPESAQUANTIDADEVIAGEM,
        Moeda = PADRAO, Geral = PADRAO, Nenhum = PADRAO, Normal = PADRAO, Padrao = PADRAO, moedaPadrao = PADRAO,
        Dinheiro = PADRAO, VALORDECIMAL = PADRAO, Variavel = PADRAO, Decimal = PADRAO, Float = PADRAO,
        Quantidade = PADRAO, MONETARIO = PADRAO, RECIBO = PADRAO, Valor = PADRAO, CURRENCY = PADRAO,
        SEM_SIMBOLO = PADRAO, Fantasia = PADRAO, Consumidor = PADRAO, TransacaoEntreRegistrantes = PADRAO,
        DivisaoTransacional = PADRAO, PARTICIPANTE_RURAL_OPERACAO = PADRAO, NacionalInternacional = PADRAO,
        PADRAO_REAL = PADRAO, PADRAO_REAL_FLUTUANTE = PADRAO, Formulario = PADRAO, Atendimento = PADRAO,
    }
}
