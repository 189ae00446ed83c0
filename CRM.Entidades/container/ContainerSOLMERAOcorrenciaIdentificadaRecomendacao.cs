namespace CRM.Entidades.container
{
    public class ContainerSOLMERAOcorrenciaIdentificadaRecomendacao
    {
        public long? IDRECOMENDACAO { get; set; }
        public long? IDPRODUTO { get; set; }
        public string PRODUTO { get; set; }
        public decimal? DOSE { get; set; }
        public decimal TOTAL { get; set; }
        public decimal AREA { get; set; }
        public string UM_PROD { get; set; }
        public decimal? UM_AREA { get; set; }
    }
}
