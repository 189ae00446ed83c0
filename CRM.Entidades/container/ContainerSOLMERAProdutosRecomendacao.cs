namespace CRM.Entidades.container
{
    public class ContainerSOLMERAProdutosRecomendacao
    {
        public string Produto { get; set; }
        public string Dose { get; set; }
        public decimal? CapacidadeTanque { get; set; }
        public decimal? DoseDecimal { get; set; }
        public decimal? VazaoTanque { get; set; }
        public string SiglaProduto { get; set; }
        public string Total { get; set; }
        public string Observacao { get; set; }
        public string ModoAplicacao { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public decimal AREA { get; set; }
        public decimal? SIGLAAREA { get; set; }
        public long? IDRECOMENDACAO { get; set; }
        /// <summary>Area the recommendation covers and the sigla of its unit.</summary>
        public decimal Area { get; set; }
        public string SiglaArea { get; set; }
    }
}
