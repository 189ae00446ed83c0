namespace CRM.Entidades.entidades
{
    public class ResumoPastagemDieta
    {
        public decimal? ConsumoMes1 { get; set; }
        public decimal? ConsumoMes10 { get; set; }
        public decimal? ConsumoMes11 { get; set; }
        public decimal? ConsumoMes12 { get; set; }
        public decimal? ConsumoMes2 { get; set; }
        public decimal? ConsumoMes3 { get; set; }
        public decimal? ConsumoMes4 { get; set; }
        public decimal? ConsumoMes5 { get; set; }
        public decimal? ConsumoMes6 { get; set; }
        public decimal? ConsumoMes7 { get; set; }
        public decimal? ConsumoMes8 { get; set; }
        public decimal? ConsumoMes9 { get; set; }
        public int Cor { get; set; }
        public string DescricaoProduto { get; set; }
        public long IdProduto { get; set; }
        /// <summary>The product's daily consumption a head, when known.</summary>
        public decimal? Consumo { get; set; }
        /// <summary>Dry matter of the product (COMPOSICAOPRODUTO), as a fraction.</summary>
        public decimal? MateriaSeca { get; set; }
        /// <summary>Crude protein of the product (COMPOSICAOPRODUTO).</summary>
        public decimal? ProteinaBruta { get; set; }
        /// <summary>Total digestible nutrients of the product (COMPOSICAOPRODUTO).</summary>
        public decimal? NutrientesDigestiveisTotais { get; set; }
    }
}
