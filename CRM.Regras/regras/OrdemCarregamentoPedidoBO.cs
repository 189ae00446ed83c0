using System.Linq;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over OrdemCarregamentoPedido: the reads and writes the screens make, through OrdemCarregamentoPedidoDAO.
    /// </summary>
    public partial class OrdemCarregamentoPedidoBO
    {
        private readonly OrdemCarregamentoPedidoDAO OrdemCarregamentoPedidoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public OrdemCarregamentoPedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            OrdemCarregamentoPedidoDAO = new OrdemCarregamentoPedidoDAO(TransactionDB, Controller ?? DralaTraController.Instance);
        }

        public Task<List<OrdemCarregamentoPedido>> GetListPorOrdemCarregamentoAsync(long IDOrdemCarregamento)
        {
            return OrdemCarregamentoPedidoDAO.GetListPorOrdemCarregamentoAsync(IDOrdemCarregamento);
        }

        public Task SalvarAsync(OrdemCarregamentoPedido OrdemCarregamentoPedido)
        {
            return OrdemCarregamentoPedidoDAO.SalvarAsync(OrdemCarregamentoPedido);
        }

        public bool Excluir(long ID)
        {
            return OrdemCarregamentoPedidoDAO.Remove(ID);
        }

        /// <summary>
        /// The sales order's items already placed in finished loading orders (status 2), with
        /// the quantity each took.
        /// </summary>
        public Task<List<OrdemCarregamentoPedidoItem>> GetListItensFinalizados(long IDPVPedido)
        {
            return new OrdemCarregamentoPedidoItemDAO(TransactionDB, Controller).GetListPorIDPedidoAsync(IDPVPedido);
        }

        /// <summary>
        /// The orders of a loading order; with CarregarDependencias each also with its sales
        /// order, partner, items and the balance still to load (the sum of its items').
        /// </summary>
        public async Task<List<OrdemCarregamentoPedido>> GetListPorOrdemCarregamentoSmartAsync(long IDOrdemCarregamento, bool CarregarDependencias = false)
        {
            var lista = await OrdemCarregamentoPedidoDAO.GetListPorOrdemCarregamentoAsync(IDOrdemCarregamento);
            if (CarregarDependencias)
                foreach (var pedido in lista)
                    await CarregaDependenciasAsync(pedido);
            return lista;
        }

        /// <summary>
        /// The sales order's link in the loading order with its items; a new, empty link (id -1)
        /// when the sales order is not in it yet.
        /// </summary>
        public async Task<OrdemCarregamentoPedido> GetPorPedidoAsync(long IDPVPedido, long IDOrdemCarregamento)
        {
            var pedido = (await OrdemCarregamentoPedidoDAO.GetListPorOrdemCarregamentoAsync(IDOrdemCarregamento)).FirstOrDefault(p => p.IDPVPedido == IDPVPedido);
            if (pedido == null)
            {
                pedido = new OrdemCarregamentoPedido
                {
                    IDOrdemCarregamentoPedido = -1,
                    IDOrdemCarregamento = IDOrdemCarregamento,
                    IDPVPedido = IDPVPedido
                };
            }
            await CarregaDependenciasAsync(pedido);
            return pedido;
        }

        private async Task CarregaDependenciasAsync(OrdemCarregamentoPedido pedido)
        {
            pedido.PVPedidoEntidade = new PVPedidoDAO(TransactionDB, Controller).GetPedido(pedido.IDPVPedido);
            var IDParceiro = pedido.IDParceiro ?? pedido.PVPedidoEntidade?.IDParceiro;
            if (IDParceiro.HasValue)
                pedido.ParceiroEntidade = new ParceiroDAO(TransactionDB, Controller).GetPorID(IDParceiro.Value, true);
            pedido.ListaOrdemCarregamentoPedidoItem = pedido.IDOrdemCarregamentoPedido > 0
                ? await new OrdemCarregamentoPedidoItemDAO(TransactionDB, Controller).GetListPorOrdemCarregamentoPedidoAsync(pedido.IDOrdemCarregamentoPedido)
                : new List<OrdemCarregamentoPedidoItem>();
            pedido.SaldoACarregar = pedido.ListaOrdemCarregamentoPedidoItem.Sum(i => i.SaldoACarregar);
        }

    
        /// <summary>
        /// Removes the order's link to the loading order with its items.
        /// </summary>
        public bool Excluir(OrdemCarregamentoPedido OrdemCarregamentoPedido)
        {
            var ItemDAO = new OrdemCarregamentoPedidoItemDAO(TransactionDB, Controller);
            foreach (var Item in ItemDAO.GetListPorOrdemCarregamentoPedidoAsync(OrdemCarregamentoPedido.IDOrdemCarregamentoPedido).GetAwaiter().GetResult())
                ItemDAO.Remove(Item.IDOrdemCarregamentoPedidoItem);
            return OrdemCarregamentoPedidoDAO.Remove(OrdemCarregamentoPedido.IDOrdemCarregamentoPedido);
        }
    }
}
