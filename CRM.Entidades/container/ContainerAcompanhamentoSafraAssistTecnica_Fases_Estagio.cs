namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Fases_Estagio
    {
        public long IDVISTORIA { get; set; }
        public decimal AREA { get; set; }
        public long? IDSAFRA { get; set; }
        public string SAFRADESCRICAO { get; set; }
        public long? IDESTAGIO { get; set; }
        public string ESTAGIODESCRICAO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public decimal? AREAPLANTIO { get; set; }
        public long IDPARCEIROATENDIMENTO { get; set; }
    }
}
