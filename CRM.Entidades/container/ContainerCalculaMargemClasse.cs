using CRM.Entidades.entidades;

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
        public decimal? Quantidade { get; set; }
        /// <summary>The barter campaign the class was ordered under.</summary>
        public PVCampanhaTroca PvCampanhaTroca { get; set; }
    }
}
