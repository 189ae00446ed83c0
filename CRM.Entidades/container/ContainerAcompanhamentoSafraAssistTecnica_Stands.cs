namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Stands
    {
        public decimal? AreaTotal { get; set; }
        public string UnidadeDeMedida { get; set; }
        public long? IDSTAND { get; set; }
        public string STAND { get; set; }
        public long? IDSAFRA { get; set; }
        public string SAFRADESCRICAO { get; set; }
        public decimal AREA { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
