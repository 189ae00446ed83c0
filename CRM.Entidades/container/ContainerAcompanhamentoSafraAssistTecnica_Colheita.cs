namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Colheita
    {
        public decimal? AREATOTAL { get; set; }
        public string COLHIDO { get; set; }
        public string UNIDADEDEMEDIDA { get; set; }
        public long? IDSAFRA { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
