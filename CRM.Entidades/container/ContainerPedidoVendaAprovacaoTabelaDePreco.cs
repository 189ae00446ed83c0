namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaAprovacaoTabelaDePreco
    {
        public long? IDPEDIDOVENDA { get; set; }
        public long? IDCONDICAODEPAGAMENTO { get; set; }
        public long? IDTABELADEPRECO { get; set; }
        public decimal? TABELADEPRECO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? CUSTOTOTAL { get; set; }
        public decimal? MARGEM { get; set; }
    }
}
