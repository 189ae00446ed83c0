namespace CRM.Entidades.enums
{
    public enum PVTipoDePlanoDePagamentoEnum
    {
        PlanoSafraPorPlanoSafra,
        PlanoSafraPorPlanoSafraAgrupado
    }
}
