namespace CRM.Entidades.enums
{
    public enum MarketingSituacao
    {
        Fechado,
        FINALIZADO
    }
}
