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
    /// Rules over PVPedidoItemEntregaDetalhada: the reads and writes the screens make, through PVPedidoItemEntregaDetalhadaDAO.
    /// </summary>
    public partial class PVPedidoItemEntregaDetalhadaBO
    {
        private readonly PVPedidoItemEntregaDetalhadaDAO PVPedidoItemEntregaDetalhadaDAO;

        public PVPedidoItemEntregaDetalhadaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoItemEntregaDetalhadaDAO = new PVPedidoItemEntregaDetalhadaDAO(TransactionDB, Controller);
        }

        public Task<List<PVPedidoItemEntregaDetalhada>> GetListAsync(long IDPVPedidoItem)
        {
            return PVPedidoItemEntregaDetalhadaDAO.GetListAsync(IDPVPedidoItem);
        }

        public Task SalvarAsync(PVPedidoItemEntregaDetalhada PVPedidoItemEntregaDetalhada)
        {
            return PVPedidoItemEntregaDetalhadaDAO.SalvarAsync(PVPedidoItemEntregaDetalhada);
        }
    }
}
