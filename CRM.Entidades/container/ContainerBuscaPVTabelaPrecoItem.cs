namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPrecoItem
    {
        public bool SomenteItensVigente { get; set; }
        public long? IDProduto { get; set; }
        public string? Chave { get; set; }
        public string VencimentoDataBase { get; set; }
        public long? IDPVTabelaPreco { get; set; }
    }
}
