using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemItem
    {
        public decimal? LimiteMargemDigitaPedido { get; set; }
        public decimal? PercentualMargemDigitaPedidoStatus { get; set; }
        public PVPedidoItem Item { get; set; }
        public decimal? ValorTotal { get; set; }
        public decimal ValorMargem { get; set; }
        public decimal ValorUnitarioLiquido { get; set; }
        public decimal? Quantidade { get; set; }
        /// <summary>The barter campaign the item was ordered under.</summary>
        public PVCampanhaTroca PvCampanhaTroca { get; set; }
    }
}
