namespace CRM.Entidades.entidades
{
    public class ResumoDietaGraficoDetalhamento
    {
        public decimal? MateriaOrganica { get; set; }
        public decimal? MateriaSeca { get; set; }
        public decimal? NutrientesDigestiveisTotais { get; set; }
        public decimal? Percentual { get; set; }
        public string ProdutoDescricao { get; set; }
        public decimal? ProteinaBruta { get; set; }
        public long ResumoProdutoId { get; set; }
    }
}
