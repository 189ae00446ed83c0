namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosProdutosConcorrente
    {
        public long IDOPORTUNIDADEPRODUTO { get; set; }
        public long IDCONCORRENTE { get; set; }
        public string DESCRICAOCONCORRENTE { get; set; }
        public string PRODUTODESCRICAO { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public string OBSERVACAO { get; set; }
    }
}
