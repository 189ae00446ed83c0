namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaImpostoTroca
    {
        public int? IDPedidoVendaNegociacaoTroca { get; set; }
        public decimal? ValorFixado { get; set; }
        public decimal FUNRURAL { get; set; }
        public decimal SENAR { get; set; }
        public decimal FACS { get; set; }
        public decimal FETHAB { get; set; }
        public int IDModalidade { get; set; }
        public long? IDUNIDADEFEDERATIVA { get; set; }
        public long? IDLOCAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long IDIMPOSTOTROCA { get; set; }
    }
}
