namespace CRM.Entidades.entidades
{
    public class ResultadoPorNutriente
    {
        public int Diferenca { get; set; }
        public string Formulado { get; set; }
        public string Nutriente { get; set; }
        public string Requisitado { get; set; }
    }
}
