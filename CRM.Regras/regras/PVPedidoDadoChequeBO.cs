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
    /// Rules over PVPedidoDadoCheque: the reads and writes the screens make, through PVPedidoDadoChequeDAO.
    /// </summary>
    public partial class PVPedidoDadoChequeBO
    {
        private readonly PVPedidoDadoChequeDAO PVPedidoDadoChequeDAO;

        public PVPedidoDadoChequeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoDadoChequeDAO = new PVPedidoDadoChequeDAO(TransactionDB, Controller);
        }

        public Task<PVPedidoDadoCheque> GetAsync(long IDPVPedidoDadoCheque)
        {
            return PVPedidoDadoChequeDAO.GetAsync(IDPVPedidoDadoCheque);
        }

        public Task<List<PVPedidoDadoCheque>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoDadoChequeDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public void Salvar(PVPedidoDadoCheque PVPedidoDadoCheque)
        {
            PVPedidoDadoChequeDAO.Salvar(PVPedidoDadoCheque);
        }

        public void Excluir(long IDPVPedidoDadoCheque)
        {
            PVPedidoDadoChequeDAO.Excluir(IDPVPedidoDadoCheque);
        }
    }
}
