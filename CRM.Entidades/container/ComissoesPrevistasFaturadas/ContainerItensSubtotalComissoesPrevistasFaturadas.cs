namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerItensSubtotalComissoesPrevistasFaturadas
    {
        public decimal? QUANTIDADETOTAL { get; set; }
        public string VALORPREVISTOTOTAL { get; set; }
        public string QUANTIDADEFATURADATOTAL { get; set; }
        public string VALORCONFIRMADOTOTAL { get; set; }
        public string SIMBOLO { get; set; }
        public string SIMBOLODECIMAL { get; set; }
        public string SIMBOLOAGRUPAMENTO { get; set; }
    }
}
