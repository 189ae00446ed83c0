namespace CRM.Entidades.enums
{
    public enum PVValorUnitárioFreteNegociado
    {
        PORUNIDAE,
        PorUnidade,
        Unitário
    }
}
