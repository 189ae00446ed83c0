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
        /// <summary>The feed's intake and, per unit of it, its dry matter, crude protein and total digestible nutrients.</summary>
        public decimal? Consumo { get; set; }
        public decimal? MateriaSeca { get; set; }
        public decimal? ProteinaBruta { get; set; }
        public decimal? NutrientesDigestiveisTotais { get; set; }
    }
}
