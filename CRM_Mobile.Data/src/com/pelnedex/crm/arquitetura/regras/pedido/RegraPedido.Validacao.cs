using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {
        /// <summary>
        /// Freight by item needs the order's items: stops the calculation (naming the step) when
        /// the order has none, or none of the given product.
        /// </summary>
        private static void DCValidaItemPedido(List<ItemPedido> itens, long? idProduto, string etapa)
        {
            if (itens == null || itens.Count == 0)
                throw new Exception(etapa + ": o pedido não tem itens.");
            if (idProduto != null && !itens.Any(i => i.idProduto == idProduto))
                throw new Exception(etapa + ": o pedido não tem item do produto " + idProduto + ".");
        }
    }
}
