namespace CRM.Entidades.entidades
{
    public class ResultadoPorNutriente
    {
        public decimal Diferenca { get; set; }
        public decimal Formulado { get; set; }
        public string Nutriente { get; set; }
        public decimal? Requisitado { get; set; }
    }
}
