namespace CRM.Entidades.container
{
    public class ContainerConsultaForecastFilialGeral
    {
        public long ID { get; set; }
        public string VERSAO { get; set; }
        public string FILIAL { get; set; }
        public decimal? AREADENEGOCIO { get; set; }
        public string CLASSEDEPRODUTO { get; set; }
        public string CLASSEDEPRODUTOEDITAVEL { get; set; }
        public string REGISTRANTEEDITAVEL { get; set; }
        public string PLANODEACAO { get; set; }
        public string FATURADO { get; set; }
        public string CARTEIRA { get; set; }
        public string META { get; set; }
        public string PREVISAO { get; set; }
        public decimal? PREVISAODEMARGEM { get; set; }
        public string MERCADORODADO { get; set; }
    }
}
