namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaEnvolvidosNoProcessoDescontoGeral
    {
        public long? IDPEDIDOVENDA { get; set; }
        public decimal? TOTALSEMDESCONTO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? DESCONTOGERAL { get; set; }
        public string CODIGO { get; set; }
        public long IDPROCESSO { get; set; }
        public string PROCESSO { get; set; }
        public long? IDETAPAPROCESSO { get; set; }
        public string ETAPAPROCESSO { get; set; }
        public decimal? DESCONTOMINIMO { get; set; }
        public decimal? DESCONTOMAXIMO { get; set; }
        public long IDUSUARIONOTIFICADOR { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string NOMEPARCEIRO { get; set; }
        public long IDUSUARIODESTINO { get; set; }
        public string NOME { get; set; }
        public string TIPONOTIFICACAO { get; set; }
    }
}
