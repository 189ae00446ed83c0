namespace CRM.Entidades.enums
{
    public enum ModalidadeDataBase
    {
        CURVA_ABC,
        FATURAMENTO,
        Customizada,
        CONDICAO_DIAS,
        PARCELA_FIXA,
        DataSistema,
        DataContextoVencimento,
        DataBaseFixa,
        DataBaseManual,
        DataBaseFutura,
        CondicaoPagamentoAntecipado
    }
}
