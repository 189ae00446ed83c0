namespace CRM.Entidades.container
{
    public class ContainerKPITotalDeOportunidadesAtivasPorEtapa
    {
        public long IDOportunidadeFunilEtapa { get; set; }
        public string Etapa { get; set; }
        public float PorcentagemBarra { get; set; }
        public decimal? Qtde { get; set; }
        public decimal? Valor { get; set; }
        /// <summary>The stage's position in its funnel.</summary>
        public int Ordem { get; set; }
    }
}
