namespace CRM.Entidades.container
{
    public class ContainerBuscaProdutoAvaliacaoTecnicaItem
    {
        public long? IDProduto { get; set; }
        public string? Descricao { get; set; }
        public long IDClasseDeProdutoGrupo { get; set; }
        public string? ClasseDeProdutoGrupo { get; set; }
        public long IDClasseDeProdutoMarca { get; set; }
        public string? ClasseDeProdutoMarca { get; set; }
        public long IDClasseDeProdutoLinha { get; set; }
        public string? ClasseDeProdutoLinha { get; set; }
        public long IDClasseDeProdutoFamilia { get; set; }
        public string? ClasseDeProdutoFamilia { get; set; }
        public string CODIGO { get; set; }
        public long? IDGRUPOEMPRESARIAL { get; set; }
    }
}
