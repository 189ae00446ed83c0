namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVendaAprovacaoClasseDeProduto
    {
        public long? IDCLASSEDEPRODUTO { get; set; }
        public long? IDETAPAPROCESSO { get; set; }
        public string ETAPAPROCESSO { get; set; }
        public string FAIXAINICIAL_AUX { get; set; }
        public decimal? FAIXAINICIAL { get; set; }
        public decimal? FAIXAFINAL { get; set; }
        public long? IDUSUARIO { get; set; }
        public int? TIPOBLOQUEIO { get; set; }
        public int? SITUACAO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? QUANTIDADETROCA { get; set; }
        public decimal? TOTALSEMDESCONTO { get; set; }
        public decimal? VALORDESCONTO { get; set; }
        public decimal? MARGEM { get; set; }
        public decimal? PERCENTUALDESCONTO { get; set; }
        public decimal? MARGEMVALOR { get; set; }
        public string COMISSAO { get; set; }
        public decimal? COMISSAOPERCENTUAL { get; set; }
        public long? IDPEDIDOVENDA { get; set; }
        public decimal? QTDE_CASAS_DECIMAIS { get; set; }
        public string CLASSEDEPRODUTO { get; set; }
        public decimal? BLOQUEOUDESCONTO { get; set; }
        public decimal? PENDENTEDESCONTO { get; set; }
        public decimal? PENDENTEACEITEDESCONTO { get; set; }
        public decimal? BLOQUEOUMARGEM { get; set; }
        public decimal? PENDENTEMARGEM { get; set; }
        public decimal? PENDENTEACEITEMARGEM { get; set; }
        public decimal? BLOQUEOUCOMISSAO { get; set; }
        public decimal? PENDENTECOMISSAO { get; set; }
        public string ACOESAPROVACAO { get; set; }
        public long? IDCONDICAODEPAGAMENTO { get; set; }
    }
}
