namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPrecoParam
    {
        public long? IDProduto { get; set; }
        public long? IDPVCondicaoPagamento { get; set; }
        public long? IDTabelaPrecoFrete { get; set; }
    }
}
