namespace CRM.Entidades.entidades
{
    /// <summary>
    /// The freight quotation an order is tied to (0 = none).
    /// </summary>
    public class PVCotacaoFrete
    {
        public long IDPVCotacaoFrete { get; set; }
        public decimal? ValorFrete { get; set; }
    }
}
