namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A payment condition's minimum for one product (for per-unit conditions, the minimum
    /// quantity ordered).
    /// </summary>
    public class PVCondicaoPagamentoProdutoValorMinimo
    {
        public long IDPVCondicaoPagamento { get; set; }
        public long IDProduto { get; set; }
        public decimal ValorRegra { get; set; }
    }
}
