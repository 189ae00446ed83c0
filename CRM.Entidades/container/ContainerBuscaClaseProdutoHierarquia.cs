namespace CRM.Entidades.container
{
    public class ContainerBuscaClaseProdutoHierarquia
    {
        public long? IDCLASSEDEPRODUTO { get; set; }
        public string DESCRICAO_CLASSEDEPRODUTO { get; set; }
        public long IDCLASSEDEPRODUTO_FAMILIA { get; set; }
        public string DESCRICAO_FAMILIA { get; set; }
        public long IDCLASSEDEPRODUTO_LINHA { get; set; }
        public string DESCRICAO_LINHA { get; set; }
        public long IDCLASSEDEPRODUTO_MARCA { get; set; }
        public string DESCRICAO_MARCA { get; set; }
        public long IDCLASSEDEPRODUTO_GRUPO { get; set; }
        public string DESCRICAO_GRUPO { get; set; }
        public long? IDLOCALNOTAFISCAL { get; set; }
    }
}
