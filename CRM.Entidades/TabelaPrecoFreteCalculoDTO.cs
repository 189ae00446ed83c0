using CRM.Entidades.enums;

namespace CRM.Entidades
{
    /// <summary>What the freight of a whole order is calculated from with one freight table.</summary>
    public class TabelaPrecoFreteCalculoDTO
    {
        public long IDTabelaPrecoFrete { get; set; }
        public long IDConfiguradorTipoNegociacao { get; set; }
        public TabelaPrecoTipoFrete TipoFrete { get; set; }
        public long? IDProdutoGrupoRemessa { get; set; }
        /// <summary>Total weight of the order's items (kg).</summary>
        public decimal PesoPedidoTotal { get; set; }
        public decimal QtdKm { get; set; }
        public int QtdEntrega { get; set; }
        public decimal ValorTotalPedido { get; set; }
        public string QuilometragemTipoFrete { get; set; }
        public int? CategoriaDeFreteDoPedido { get; set; }
    }
}
