namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class EstatisticaPelnedexaLicencasUso
    {
        public string MES { get; set; }
        public long? IDUSUARIO { get; set; }
        public string FILIAL { get; set; }
        public string WEB { get; set; }
        public bool? ativo { get; set; }
        public string MOVEL { get; set; }
        public string WP { get; set; }
        public decimal? QTDE_VEICULO { get; set; }
        public long? IDLOCAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string ano { get; set; }
        public decimal? QTDE_ATENDIMENTOS { get; set; }
        public decimal? QTDE_PED { get; set; }
        public decimal? QTDE_PED_NOVO { get; set; }
        public string CONTA { get; set; }
    }
}
