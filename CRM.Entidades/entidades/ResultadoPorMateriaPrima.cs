namespace CRM.Entidades.entidades
{
    public class ResultadoPorMateriaPrima
    {
        public string MateriaPrima { get; set; }
        public decimal Quantidade { get; set; }
    }
}
