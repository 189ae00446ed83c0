namespace CRM.Entidades.enums
{
    /// <summary>
    /// Reason of a sales-order block (PEDIDOVENDABLOQUEIO.TIPOBLOQUEIO holds the member's name),
    /// numbered as the older data stack's enum of the same reasons.
    /// </summary>
    public enum TipoBloqueioPedidoVenda
    {
        Desconto = 0,
        Limite = 1,
        ComissaoNegativa = 2,
        Troca = 3,
        MargemSubGrupo = 4,
        MargemTabelaDePreco = 5,
        TipoNegociacao = 6,
        DescontoSegmentacao = 7,
        DescontoSegmentacaoClasseProduto = 8
    }
}
