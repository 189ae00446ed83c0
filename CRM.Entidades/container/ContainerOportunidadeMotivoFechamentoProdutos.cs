namespace CRM.Entidades.container
{
    public class ContainerOportunidadeMotivoFechamentoProdutos
    {
        public long? IDOPORTUNIDADE { get; set; }
        public long? IDPRODUTO { get; set; }
        public string PRODUTODESCRICAO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? VALOR { get; set; }
    }
}
