/*
 * Declares the data-access contract for ItemPedido on top of IRepository<ItemPedido>: lookup and
 * count by order, a delivery-date check, and price history.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.contracts.pedido
{
    public interface IItemPedidoRepository : IRepository<ItemPedido>
    {
        List<ItemPedido> GetPorIDPedido(long idPedido);
        int countItensPorPedido(long idPedido);

        bool VerificaDataEntrega(ItemPedido itemPedido, bool CompararComADataAtual);

        List<ItemPedido> findHistoricoPrecoProduto(long idProduto, long idParceiro, long idItemPedido);
    }
}
