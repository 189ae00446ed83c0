namespace CRM.Entidades.enums
{
    /// <summary>Which dollar rate converts a price: the buying or the selling one.</summary>
    public enum TipoCotacaoDolar
    {
        TipoCotacaoDolarCompra,
        TipoCotacaoDolarVenda
    }
}
