namespace CRM.Entidades.container
{
    public class ContainerBuscaTabelaPrecoBuscaPreco
    {
        public int? IDPVCondicaoPagamento { get; set; }
        public long? IDUsuario { get; set; }
        public long? IDFilial { get; set; }
        public long? IDUFDestino { get; set; }
        public long? IDlocal { get; set; }
        public long IDPVMoeda { get; set; }
        public long? IDProduto { get; set; }
    }
}
