namespace CRM.Entidades.enums
{
    public enum TipoCotacaoDolar
    {
        TipoCotacaoDolarCompra
    }
}
