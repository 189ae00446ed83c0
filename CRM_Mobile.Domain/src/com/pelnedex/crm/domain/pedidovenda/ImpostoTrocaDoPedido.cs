/*
 * Maps one query row to a modalidade id and five decimal amounts. sqlite-net Column attributes
 * bind each property to its column.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using SQLite;

    public class ImpostoTrocaDoPedido
    {
        /// <summary>
        /// The property is named Id, but its column is IDPEDIDOVENDANEGOCIACAOTROCA, the same
        /// column name that PedidoVendaNegociacaoTroca uses for its key.
        /// </summary>
        [Column("IDPEDIDOVENDANEGOCIACAOTROCA")]
        public long Id { get; set; }

        [Column("VALORFIXADO")]
        public decimal ValorFixado { get; set; }

        [Column("FACS")]
        public decimal ValorUnitarioFacs { get; set; }

        [Column("FETHAB")]
        public decimal ValorUnitarioFethab { get; set; }

        [Column("FUNRURAL")]
        public decimal PercentualFunrural { get; set; }

        [Column("SENAR")]
        public decimal PercentualSenar { get; set; }

        [Column("IDMODALIDADE")]
        public long IdModalidade { get; set; }
    }
}
