using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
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
    /// Rules over PVPedidoItem: the reads and writes the screens make, through PVPedidoItemDAO.
    /// </summary>
    public partial class PVPedidoItemBO
    {
        private readonly PVPedidoItemDAO PVPedidoItemDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoItemBO(ITransactionDB transactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = transactionDB;
            this.Controller = Controller;
            PVPedidoItemDAO = new PVPedidoItemDAO(transactionDB, Controller);
        }

        public Task<PVPedidoItem> GetAsync(long IDPVPedidoItem)
        {
            return PVPedidoItemDAO.GetAsync(IDPVPedidoItem);
        }

        public List<PVPedidoItem> GetListByPedido(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetListByPedido(IDPVPedido);
        }

        public Task<List<PVPedidoItem>> GetNewListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetNewListByPedidoAsync(IDPVPedido);
        }

        public Task<List<PVPedidoItem>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public Task<Boolean> GetExistsByPedido(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetExistsByPedido(IDPVPedido);
        }

        public bool GetExistsByPedidoSync(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetExistsByPedidoSync(IDPVPedido);
        }

        public Task Salvar(PVPedidoItem PVPedidoItem)
        {
            return PVPedidoItemDAO.Salvar(PVPedidoItem);
        }

        public void Excluir(long IDPVPedidoItem)
        {
            PVPedidoItemDAO.Excluir(IDPVPedidoItem);
        }
    }
}
