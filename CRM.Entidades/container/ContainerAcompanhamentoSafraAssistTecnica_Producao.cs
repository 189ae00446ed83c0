namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Producao
    {
        public decimal? AREATOTAL { get; set; }
        public decimal? PRODUCAOTOTAL { get; set; }
        public decimal? PRODUTIVIDADEPREVISTA { get; set; }
        public decimal? PRODUTIVIDADECOLHEITA { get; set; }
        public string UNIDADEDEMEDIDA { get; set; }
        public string UM_COLHEITA { get; set; }
        public string UM_PLANTIO { get; set; }
        public long? IDSAFRA { get; set; }
        public string PLANTADO { get; set; }
        public string COLHIDO { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
