namespace CRM.Entidades.enums
{
    public enum CategoriaWidgetAbas
    {
        OperacaoAtendimentos,
        OperacaoOportunidades,
        OperacaoFinanceiro,
        OperacaoVendas,
        OperacaoExpansaoRelacionamento,
        OperacaoCredito,
        OperacaoSaldoEntregaFutura
    }
}
