namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerItensSubtotalComissoesPrevistasFaturadas
    {
        public decimal? QUANTIDADETOTAL { get; set; }
        public decimal? VALORPREVISTOTOTAL { get; set; }
        public decimal? QUANTIDADEFATURADATOTAL { get; set; }
        public decimal? VALORCONFIRMADOTOTAL { get; set; }
        public string SIMBOLO { get; set; }
        public string SIMBOLODECIMAL { get; set; }
        public string SIMBOLOAGRUPAMENTO { get; set; }
    }
}
