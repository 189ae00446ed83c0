namespace CRM.Entidades.enums
{
    public enum POMarketingPlanejamentoSituacao
    {
        Pendente,
        Realizada
    }
}
