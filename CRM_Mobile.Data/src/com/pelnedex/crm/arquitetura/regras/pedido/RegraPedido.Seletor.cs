using System.Linq;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    /// <summary>What the order item pickers refresh while the user types.</summary>
    public partial class RegraPedido
    {
        /// <summary>
        /// The line of the order in progress for the item's product (what the representative has
        /// already set aside in this order), or the item itself when the order holds no such line.
        /// </summary>
        public static ItemPedido atualizaEstoqueReservaRepresentante(ItemPedido item)
        {
            if (item == null || pedido?.listItemPedido == null)
                return item;
            return pedido.listItemPedido.FirstOrDefault(i => i.idProduto == item.idProduto) ?? item;
        }

        /// <summary>
        /// Reads the order's items again from the database, so the prices and totals the product
        /// picker compares with are the saved ones.
        /// </summary>
        public RegraPedido updateDependenciasPedidoAspNaoPesquisadores()
        {
            if (pedido != null)
                GetTotalItens(true);
            return this;
        }
    }
}
