namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemClasse
    {
        public decimal? LimiteMargemDigitaPedido { get; set; }
        public decimal? PercentualMargemDigitaPedidoStatus { get; set; }
        public string DescricaoClasseDeProduto { get; set; }
        public decimal? ValorTotal { get; set; }
        public decimal ValorMargem { get; set; }
        public long? IDClasseDeProduto { get; set; }
    }
}
