namespace CRM.Entidades.container
{
    public class ContainerKPITotalDeOportunidadesAtivasPorEtapa
    {
        public long IDOportunidadeFunilEtapa { get; set; }
        public string Etapa { get; set; }
        public float PorcentagemBarra { get; set; }
        public decimal? Qtde { get; set; }
        public object? Valor { get; set; }
    }
}
