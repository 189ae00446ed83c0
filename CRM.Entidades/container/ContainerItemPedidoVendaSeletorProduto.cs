namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVendaSeletorProduto
    {
        public long? IDPRODUTO { get; set; }
        public long? IDPRODUTOSUPERIOR { get; set; }
        public string CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public decimal? QUANTIDADEFRACAO { get; set; }
        public long? IDCLASSEDEPRODUTO { get; set; }
        public string CLASSEDEPRODUTO { get; set; }
        public long? IDUNIDADEDEMEDIDA { get; set; }
        public string UNIDADEMEDIDA { get; set; }
        public long? IDUNIDADEDEMEDIDAVENDA { get; set; }
        public string UNIDADEMEDIDAVENDA { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public long? IDITEMTABELADEPRECO { get; set; }
        public decimal CUSTOUNITARIO { get; set; }
        public long? IDUSUARIO { get; set; }
    }
}
