namespace CRM.Entidades.container.POMarketing
{
    public class ContainerPOMarketingAprovacao
    {
        public long IDPOMARKETING { get; set; }
        public long? IDPOMARKETINGVERSAO { get; set; }
        public string CODIGO { get; set; }
        public long? IDUSUARIO { get; set; }
        public string DESCRICAOUSUARIO { get; set; }
        public long? IDREGIAO { get; set; }
        public string DESCRICAOREGIAO { get; set; }
        public string NUMEROVERSAO { get; set; }
        public string ANO { get; set; }
        public int? SITUACAO { get; set; }
        public string PROJETADO { get; set; }
        public string ORCAMENTO { get; set; }
        public long? IDPOMARKETINGGERAL { get; set; }
    }
}
