namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerItensComissoesPrevistasFaturadas
    {
        public string DESCRICAO { get; set; }
        public string CODIGO { get; set; }
        public long? IDUNIDADEDEMEDIDA { get; set; }
        public decimal? QUANTIDADEFATURADA { get; set; }
        public decimal? VALORCONFIRMADO { get; set; }
        public decimal? VALORPREVISTO { get; set; }
        public decimal? VALORCOMISSAO { get; set; }
        public decimal? QUANTIDADEPEDIDO { get; set; }
        public decimal? COMISSAOPERCENTUAL { get; set; }
        public string DESCRICAOUNIDADEDEMEDIDA { get; set; }
        public decimal? COMISSAOPERCENTUALCALCULADO { get; set; }
        public string SIMBOLO { get; set; }
        public string SIMBOLODECIMAL { get; set; }
        public string SIMBOLOAGRUPAMENTO { get; set; }
        public string NUMERONOTAFISCAL { get; set; }
    }
}
