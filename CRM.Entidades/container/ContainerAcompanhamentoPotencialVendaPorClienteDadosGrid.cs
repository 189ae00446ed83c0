namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoPotencialVendaPorClienteDadosGrid
    {
        public long? IDPARCEIRO { get; set; }
        public long? IDUSUARIO { get; set; }
        public decimal? QTDATENDIMENTO { get; set; }
        public long? IDPARCEIROVENDEDOR { get; set; }
        public long? IDSAFRA { get; set; }
        public decimal? VALOR { get; set; }
        public long IDCONSULTOR { get; set; }
        public decimal? AREACULTIVAVEL { get; set; }
        public string RSPOTENCIAL { get; set; }
        public string RSPENDENTE { get; set; }
        public string CONSULTOR { get; set; }
        public string CLIENTE { get; set; }
        public string SAFRA { get; set; }
        public string RSREALIZADO { get; set; }
        public decimal? QUANTIDADEVISITAS { get; set; }
    }
}
