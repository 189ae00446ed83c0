using CRM.Entidades.enums;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over OrdemCarregamento: the reads and writes the screens make, through OrdemCarregamentoDAO.
    /// </summary>
    public partial class OrdemCarregamentoBO
    {
        private readonly OrdemCarregamentoDAO OrdemCarregamentoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public OrdemCarregamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            OrdemCarregamentoDAO = new OrdemCarregamentoDAO(TransactionDB, Controller ?? DralaTraController.Instance);
        }

        public OrdemCarregamento Get(long? IDOrdemCarregamento = null)
        {
            return OrdemCarregamentoDAO.Get(IDOrdemCarregamento);
        }

        /// <summary>
        /// Removes the loading order; the orders loaded into ListaOrdemCarregamentoPedido go with
        /// it, each with its items.
        /// </summary>
        public Task RemoverAsync(OrdemCarregamento OrdemCarregamento)
        {
            return Task.Run(() =>
            {
                if (OrdemCarregamento.ListaOrdemCarregamentoPedido != null)
                {
                    var pedidoDAO = new OrdemCarregamentoPedidoDAO(TransactionDB, Controller);
                    var itemDAO = new OrdemCarregamentoPedidoItemDAO(TransactionDB, Controller);
                    foreach (var pedido in OrdemCarregamento.ListaOrdemCarregamentoPedido)
                    {
                        foreach (var item in itemDAO.GetListPorOrdemCarregamentoPedido(pedido.IDOrdemCarregamentoPedido))
                            itemDAO.Remove(item.IDOrdemCarregamentoPedidoItem);
                        pedidoDAO.Remover(pedido.IDOrdemCarregamentoPedido);
                    }
                }
                OrdemCarregamentoDAO.Remover(OrdemCarregamento.IDOrdemCarregamento);
            });
        }

        public Task<OrdemCarregamento> GetAsync(long IDOrdemCarregamento)
        {
            return OrdemCarregamentoDAO.GetAsync(IDOrdemCarregamento);
        }

        /// <summary>
        /// The loading order; with CarregarDependencias also its partner and read-only flag, with
        /// CarregarPedidos also its orders (each with its items and balances).
        /// </summary>
        public async Task<OrdemCarregamento> GetAsync(long IDOrdemCarregamento, bool CarregarDependencias, bool CarregarPedidos = false)
        {
            var ordem = await OrdemCarregamentoDAO.GetAsync(IDOrdemCarregamento);
            if (ordem == null)
                return null;
            if (CarregarDependencias)
                CarregaAtributos(ordem);
            if (CarregarPedidos)
                ordem.ListaOrdemCarregamentoPedido = await new OrdemCarregamentoPedidoBO(TransactionDB, Controller).GetListPorOrdemCarregamentoSmartAsync(IDOrdemCarregamento, true);
            return ordem;
        }

        /// <summary>
        /// Fills what the screen shows beside the stored row: the partner and whether the order
        /// can no longer be edited (it is no longer open).
        /// </summary>
        public void CarregaAtributos(OrdemCarregamento OrdemCarregamento)
        {
            if (OrdemCarregamento == null)
                return;
            if (OrdemCarregamento.IDParceiro.HasValue && OrdemCarregamento.ParceiroEntidade == null)
                OrdemCarregamento.ParceiroEntidade = new ParceiroDAO(TransactionDB, Controller).GetPorID(OrdemCarregamento.IDParceiro.Value, true);
            OrdemCarregamento.SomenteLeitura = !(OrdemCarregamento.Status == OrdemCarregamentoStatus.Aberta
                                                 || OrdemCarregamento.Status == OrdemCarregamentoStatus.ABERTA
                                                 || OrdemCarregamento.Status == OrdemCarregamentoStatus.NaoPreenchida);
        }

        /// <summary>
        /// Saves the loading order (a new one takes its id, user and time); with SalvarPedidos
        /// also the orders held in ListaOrdemCarregamentoPedido, linked to it.
        /// </summary>
        public async Task SalvarAsync(OrdemCarregamento OrdemCarregamento, bool SalvarPedidos = true)
        {
            await Task.Run(() => OrdemCarregamentoDAO.Salvar(OrdemCarregamento));
            if (SalvarPedidos && OrdemCarregamento.ListaOrdemCarregamentoPedido != null)
            {
                var pedidoBO = new OrdemCarregamentoPedidoBO(TransactionDB, Controller);
                foreach (var pedido in OrdemCarregamento.ListaOrdemCarregamentoPedido)
                {
                    pedido.IDOrdemCarregamento = OrdemCarregamento.IDOrdemCarregamento;
                    await pedidoBO.SalvarAsync(pedido);
                }
            }
        }

    }
}
