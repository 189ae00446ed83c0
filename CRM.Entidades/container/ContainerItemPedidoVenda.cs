namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVenda
    {
        public long IDProduto { get; set; }
        public long IDProdutoSuperior { get; set; }
        public long IDCampanha { get; set; }
        public decimal? ValorTotal { get; set; }
        public decimal? Quantidade { get; set; }
    }
}
