namespace CRM.Entidades.container
{
    public class ContainerConsultaPedidosEmAbertoPedido
    {
        public long IDPVPEDIDOSFATURAMENTOEMABERTO { get; set; }
        public string PARCEIRO { get; set; }
        public long? IDPARCEIROVENDEDOR { get; set; }
        public string CODIGO { get; set; }
        public string NOME { get; set; }
        public string FATURADO { get; set; }
        public bool? CANCELADO { get; set; }
        public decimal? QTDENTREGAR { get; set; }
        public decimal? QTDENTREGUE { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public string NOTAFISCAL { get; set; }
        public string FILIAL { get; set; }
    }
}
