namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Plantio
    {
        public decimal? AREATOTAL { get; set; }
        public string PLANTADO { get; set; }
        public string UNIDADEDEMEDIDA { get; set; }
        public long? IDSAFRA { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
