namespace CRM.Entidades.enums
{
    /// <summary>
    /// Where the order's billing data (payment term, due dates) is asked: not at all, with the due
    /// date on the header, or on the header and the closing too. The names the screens use for the
    /// same choice are aliases of one value: the header shows its billing fields for VENCIMENTO or
    /// VENCIMENTO_E_FECHAMENTO (clearing the payment term otherwise), the closing fills its own for
    /// Exibir.
    /// </summary>
    public enum PVDadosCobrancaVencimentoFechamentoEnum
    {
        NaoExibir = 0,
        Nenhum = NaoExibir,
        Nao = NaoExibir,
        Vencimento = 1,
        VENCIMENTO = Vencimento,
        Exibir = 2,
        VENCIMENTO_E_FECHAMENTO = Exibir,
        Opcional = 3,
        ADataDoPedido = 4
    }
}
