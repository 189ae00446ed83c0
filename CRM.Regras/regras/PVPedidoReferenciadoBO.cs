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
    /// Rules over PVPedidoReferenciado: the reads and writes the screens make, through PVPedidoReferenciadoDAO.
    /// </summary>
    public partial class PVPedidoReferenciadoBO
    {
        private readonly PVPedidoReferenciadoDAO PVPedidoReferenciadoDAO;

        public PVPedidoReferenciadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoReferenciadoDAO = new PVPedidoReferenciadoDAO(TransactionDB, Controller);
        }

        public Task<PVPedidoReferenciado> GetByIDPVPedidoAsync(long IDPVPedido)
        {
            return PVPedidoReferenciadoDAO.GetByIDPVPedidoAsync(IDPVPedido);
        }

        public Task<List<PVPedidoReferenciado>> GetListPedidosReferenciados(long IDTipoNegociacao)
        {
            return PVPedidoReferenciadoDAO.GetListPedidosReferenciados(IDTipoNegociacao);
        }
    }
}
