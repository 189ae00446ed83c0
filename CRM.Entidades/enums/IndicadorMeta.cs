namespace CRM.Entidades.enums
{
    public enum IndicadorMeta
    {
        Atendimento,
        Oportunidade,
        KPI,
        Cotacoes,
        Meta
    }
}
