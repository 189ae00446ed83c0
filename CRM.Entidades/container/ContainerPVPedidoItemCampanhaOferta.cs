namespace CRM.Entidades.container
{
    public class ContainerPVPedidoItemCampanhaOferta
    {
        public string ProdutoId { get; set; }
        public decimal Qtde { get; set; }
        public decimal? PrecoItemTabelaAtiva { get; set; }
        public decimal? PercDescontoCampanhaOferta { get; set; }
        public decimal? PercDescontoCampanhaGerencial { get; set; }
    }
}
