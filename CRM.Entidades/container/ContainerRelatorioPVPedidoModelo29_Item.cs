namespace CRM.Entidades.container
{
    public class ContainerRelatorioPVPedidoModelo29_Item
    {
        public string LAYOUTIMPRESSAOPEDIDO { get; set; }
        public string LAYOUTIMPRESSAOPEDIDOEMPRESA { get; set; }
        public long IDPVPedidoItem { get; set; }
        public long IDPVPedido { get; set; }
        public string Codigo { get; set; }
        public string descricao { get; set; }
        public decimal Quantidade { get; set; }
        public string SiglaUn { get; set; }
        public decimal? ValorTotal { get; set; }
        public decimal ValorDescontoPontualidade { get; set; }
    }
}
