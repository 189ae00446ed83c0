namespace CRM.Entidades.container
{
    public class ContainerPVPedidoItemCampanhaOferta
    {
        public string ProdutoId { get; set; }
        public decimal Qtde { get; set; }
    }
}
