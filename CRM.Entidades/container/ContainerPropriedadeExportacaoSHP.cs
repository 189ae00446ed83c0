namespace CRM.Entidades.container
{
    public class ContainerPropriedadeExportacaoSHP
    {
        public long? IDPARCEIRO { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public decimal? AREATOTAL { get; set; }
        public string DESCRICAO { get; set; }
        public decimal? AREACULTIVAVEL { get; set; }
        public string CPFCNPJ { get; set; }
        public string PARCEIRO_DESCRICAO { get; set; }
        public long? VI_IDVINCULOIMOBILIARIO { get; set; }
    }
}
