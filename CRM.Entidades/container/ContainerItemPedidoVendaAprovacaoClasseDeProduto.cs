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
        public string QUANTIDADETROCA { get; set; }
        public decimal? TOTALSEMDESCONTO { get; set; }
        public decimal? VALORDESCONTO { get; set; }
        public decimal? MARGEM { get; set; }
        public decimal? PERCENTUALDESCONTO { get; set; }
        public string MARGEMVALOR { get; set; }
        public string COMISSAO { get; set; }
        public decimal? COMISSAOPERCENTUAL { get; set; }
        public long? IDPEDIDOVENDA { get; set; }
        public string QTDE_CASAS_DECIMAIS { get; set; }
        public string CLASSEDEPRODUTO { get; set; }
        public string BLOQUEOUDESCONTO { get; set; }
        public string PENDENTEDESCONTO { get; set; }
        public string PENDENTEACEITEDESCONTO { get; set; }
        public string BLOQUEOUMARGEM { get; set; }
        public string PENDENTEMARGEM { get; set; }
        public string PENDENTEACEITEMARGEM { get; set; }
        public string BLOQUEOUCOMISSAO { get; set; }
        public string PENDENTECOMISSAO { get; set; }
        public string ACOESAPROVACAO { get; set; }
        public long? IDCONDICAODEPAGAMENTO { get; set; }
    }
}
