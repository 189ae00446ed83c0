/*
 * Holds one sales order item line for a report: code, product, crop, unit, quantity, unit price
 * and total, with no primary key.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pedidovenda
{
    public class RelatorioPedidoVendaProdutos
    {
        [Column("IDITEMPEDIDOVENDA")]
        public long IDItemPedidoVenda { get; set; }

        [Column("CODIGO")]
        public string Codigo { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        [Column("CULTURA")]
        public string Cultura { get; set; }

        [Column("UNIDADEMEDIDA")]
        public string UnidadeMedida { get; set; }

        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }

        [Column("VALORUNITARIO")]
        public decimal ValorUnitario { get; set; }

        /// <summary>
        /// Read as stored; the class does not compute it from Quantidade times ValorUnitario.
        /// </summary>
        [Column("VALORTOTAL")]
        public decimal ValorTotal { get; set; }
    }
}
