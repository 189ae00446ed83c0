namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaPotencialCusto
    {
        public long? IDSAFRA { get; set; }
        public long? IDCLASSEDEPRODUTO { get; set; }
        public decimal? VALOR { get; set; }
    }
}
