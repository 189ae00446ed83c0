namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosProdutosProduto
    {
        public decimal? ValorUnitario { get; set; }
        public long IDOPORTUNIDADEPRODUTO { get; set; }
        public long? IDPRODUTO { get; set; }
        public string DESCRICAO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public string APLICACAODEEQUIPAMENTO { get; set; }
        public string UNIDADEMEDIDA { get; set; }
    }
}
