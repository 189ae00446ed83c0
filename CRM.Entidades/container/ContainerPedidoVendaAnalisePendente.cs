namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaAnalisePendente
    {
        public long? IDPEDIDOVENDA { get; set; }
        public long IDPROCESSO { get; set; }
        public int? ORDEM { get; set; }
        public decimal DESCONTO { get; set; }
        public decimal? MARGEM { get; set; }
        public long? IDETAPAPROCESSO { get; set; }
        public long? IDCLASSEDEPRODUTO { get; set; }
        public decimal? FAIXAINICIAL { get; set; }
        public decimal? FAIXAFINAL { get; set; }
        public int? TIPOBLOQUEIO { get; set; }
        public string ORDEMPROCESSO { get; set; }
        public string ORDEMETAPA { get; set; }
        public long? IDUSUARIO { get; set; }
        public decimal? VALORFAIXA { get; set; }
        public string FAIXA { get; set; }
        public string ACEITE_PENDENTE { get; set; }
        public string APROVACAO_PENDENTE { get; set; }
        public long? IDPAPELPROCESSO { get; set; }
        public bool? ATIVO { get; set; }
    }
}
