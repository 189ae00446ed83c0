namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica
    {
        public long? IDSAFRA { get; set; }
        public string SAFRADESCRICAO { get; set; }
        public string UNIDADEDEMEDIDA { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
