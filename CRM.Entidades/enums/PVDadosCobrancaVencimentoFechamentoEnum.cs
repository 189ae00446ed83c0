namespace CRM.Entidades.enums
{
    public enum PVDadosCobrancaVencimentoFechamentoEnum
    {
        Nenhum,
        Vencimento,
        Nao,
        NaoExibir,
        Exibir,
        Opcional,
        ADataDoPedido,
        VENCIMENTO,
        VENCIMENTO_E_FECHAMENTO
    }
}
