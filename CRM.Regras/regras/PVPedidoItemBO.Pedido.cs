using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Item reads with their related entities, and the item saves and deletes that keep the
    /// order's totals in step.
    /// </summary>
    public partial class PVPedidoItemBO
    {
        /// <summary>
        /// The item (null without an id); with CarregaEntidades its product, price table, delivery branch/site, crop,
        /// season and class come with it (else only its own columns). CarregaPedido brings its
        /// order, CarregaItensDoPedido that order's items, CarregaTabelaDeCambio the order's
        /// exchange-table item.
        /// </summary>
        public async Task<PVPedidoItem> GetAsync(long? IDPVPedidoItem, bool CarregaEntidades, bool CarregaPedido, bool CarregaItensDoPedido, bool CarregaTabelaDeCambio)
        {
            if (IDPVPedidoItem == null)
                return null;
            var Item = CarregaEntidades ? await PVPedidoItemDAO.GetNewAsync(IDPVPedidoItem.Value) : await PVPedidoItemDAO.GetAsync(IDPVPedidoItem.Value);
            if (Item == null)
                return null;
            if (CarregaPedido || CarregaItensDoPedido || CarregaTabelaDeCambio)
            {
                Item.PVPedidoEntidade = await new PVPedidoDAO(TransactionDB, Controller).GetNewAsync(Item.IDPVPedido);
                if (Item.PVPedidoEntidade != null && CarregaItensDoPedido)
                    Item.PVPedidoEntidade.Itens = await PVPedidoItemDAO.GetListByPedidoAsync(Item.IDPVPedido);
                if (Item.PVPedidoEntidade != null && CarregaTabelaDeCambio)
                    Item.TabelaDeCambioItemEntidade = Item.PVPedidoEntidade.TabelaDeCambioItemEntidade;
            }
            return Item;
        }

        /// <summary>
        /// Saves the item with its net total recalculated and, when the order is priced in
        /// another currency, its exchange-table item; then brings the order's totals up to date.
        /// The first item of a new order (-1) saves the order first; a new item (-1) takes its id
        /// from the device's id range.
        /// </summary>
        public async Task Salvar(PVPedidoItem PVPedidoItem, TabelaDeCambioItem TabelaDeCambioItem)
        {
            if (PVPedidoItem.Quantidade <= 0)
                throw new RegraNegocioException(Drarator.Commom.TZ.MSG_PVPEDIDO_QUANTIDADEDEVESERMAIORQUEZERO());
            var Pedido = PVPedidoItem.PVPedidoEntidade;
            if (PVPedidoItem.IDPVPedido == -1 && Pedido != null)
            {
                if (Pedido.IDPVPedido == -1)
                    await new PVPedidoBO(TransactionDB, Controller).Salvar(Pedido, TabelaDeCambioItem, false);
                PVPedidoItem.IDPVPedido = Pedido.IDPVPedido;
            }
            if (PVPedidoItem.IDPVPedidoItem == -1)
                PVPedidoItem.IDPVPedidoItem = (Controller ?? CRM.DAO.DralaTraController.Instance).GetNextID("PVPEDIDOITEM", TransactionDB: TransactionDB);
            if (TabelaDeCambioItem != null)
            {
                PVPedidoItem.TabelaDeCambioItemEntidade = TabelaDeCambioItem;
            }
            if (PVPedidoItem.ValorTotalLiquido == 0m && PVPedidoItem.ValorUnitarioLiquido != 0m)
                RecalcularValorTotalItemLiquido(PVPedidoItem);
            await PVPedidoItemDAO.Salvar(PVPedidoItem);
            await AtualizarTotaisPedidoAsync(PVPedidoItem.IDPVPedido, TabelaDeCambioItem);
        }

        /// <summary>
        /// Deletes the item; with AtualizarTotaisPedido the order's totals are worked out again
        /// from the items left.
        /// </summary>
        public async Task Excluir(long IDPVPedidoItem, TabelaDeCambioItem TabelaDeCambioItem, bool AtualizarTotaisPedido)
        {
            var Item = await PVPedidoItemDAO.GetAsync(IDPVPedidoItem);
            if (Item == null)
                throw new RegraNegocioException("Item do pedido não encontrado.");
            PVPedidoItemDAO.Excluir(IDPVPedidoItem);
            if (AtualizarTotaisPedido)
                await AtualizarTotaisPedidoAsync(Item.IDPVPedido, TabelaDeCambioItem);
        }

        /// <summary>
        /// Deletes the item as above and, with RemoverDaLista, takes it out of the order held in
        /// memory too, whose totals are then refreshed from its remaining items.
        /// </summary>
        public async Task Excluir(long IDPVPedidoItem, TabelaDeCambioItem TabelaDeCambioItem, bool AtualizarTotaisPedido, PVPedido PVPedido, bool RemoverDaLista)
        {
            await Excluir(IDPVPedidoItem, TabelaDeCambioItem, AtualizarTotaisPedido);
            if (PVPedido == null || !RemoverDaLista || PVPedido.Itens == null)
                return;
            PVPedido.Itens.RemoveAll(i => i.IDPVPedidoItem == IDPVPedidoItem);
            CalcularTotaisPedido(PVPedido, PVPedido.Itens, TabelaDeCambioItem);
        }

        /// <summary>
        /// The order's totals from its stored items, saved on the order.
        /// </summary>
        private async Task AtualizarTotaisPedidoAsync(long IDPVPedido, TabelaDeCambioItem TabelaDeCambioItem)
        {
            var PVPedidoDAO = new PVPedidoDAO(TransactionDB, Controller);
            var PVPedido = await PVPedidoDAO.GetGenericAsync(IDPVPedido);
            if (PVPedido == null)
                return;
            CalcularTotaisPedido(PVPedido, await PVPedidoItemDAO.GetListByPedidoAsync(IDPVPedido), TabelaDeCambioItem);
            await PVPedidoDAO.AtualizarAsync(PVPedido);
        }

        /// <summary>
        /// Items total = sum of quantity x net unit price; net total = sum of the items' net
        /// totals less the order's discount or bonus; with an exchange-table item the net total
        /// is also kept in the base currency (net total x rate).
        /// </summary>
        private static void CalcularTotaisPedido(PVPedido PVPedido, List<PVPedidoItem> Itens, TabelaDeCambioItem TabelaDeCambioItem)
        {
            Itens ??= new List<PVPedidoItem>();
            PVPedido.ValorTotalItens = Itens.Sum(i => i.Quantidade * i.ValorUnitarioLiquido);
            PVPedido.ValorTotalLiquido = Itens.Sum(i => i.ValorTotalLiquido) - PVPedido.ValorDescontoOuBonus;
            PVPedido.ValorTotalLiquidoCalculado = PVPedido.ValorTotalLiquido;
            PVPedido.ValorTotal = PVPedido.ValorTotalLiquido;
            if (TabelaDeCambioItem != null && TabelaDeCambioItem.Cotacao > 0m)
                PVPedido.ValorTotalLiquidoCambio = PVPedido.ValorTotalLiquido * TabelaDeCambioItem.Cotacao;
        }
    }
}
