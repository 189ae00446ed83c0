namespace CRM.Entidades.enums
{
    public enum TipoAprovacaoMarketingEnum
    {
        Planejamento,
        Reembolso
    }
}
