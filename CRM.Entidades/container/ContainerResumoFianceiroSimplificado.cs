namespace CRM.Entidades.container
{
    public class ContainerResumoFianceiroSimplificado
    {
        public decimal? QuantidadeCompras { get; set; }
        public string PrimeiraCompraFormat { get; set; }
        public string UltimaCompraFormat { get; set; }
        public object? ValorMedioCompras { get; set; }
        public object? LimiteCredito { get; set; }
        public object? ValorTotalAVencer { get; set; }
        public object? ValorTotalVencido { get; set; }
    }
}
