namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoPotencialRecebimentoPorClienteDadosGrid
    {
        public long? IDPARCEIRO { get; set; }
        public long? IDUSUARIO { get; set; }
        public decimal? QTDATENDIMENTO { get; set; }
        public long? IDSAFRA { get; set; }
        public string KGREALIZADO { get; set; }
        public long IDCONSULTOR { get; set; }
        public decimal? AREACULTIVAVEL { get; set; }
        public string POTENCIALEMKG { get; set; }
        public string CONSULTOR { get; set; }
        public string CLIENTE { get; set; }
        public string SAFRA { get; set; }
        public decimal POTENCIAL { get; set; }
        public decimal? QUANTIDADEVISITAS { get; set; }
    }
}
