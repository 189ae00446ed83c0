using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVPedidoAvalista: the reads and writes the screens make, through PVPedidoAvalistaDAO.
    /// </summary>
    public partial class PVPedidoAvalistaBO
    {
        private readonly PVPedidoAvalistaDAO PVPedidoAvalistaDAO;

        public PVPedidoAvalistaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoAvalistaDAO = new PVPedidoAvalistaDAO(TransactionDB, Controller);
        }

        public System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAvalista>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoAvalistaDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public void Excluir(long IDPVPedidoAvalista)
        {
            PVPedidoAvalistaDAO.Excluir(IDPVPedidoAvalista);
        }
    }
}
