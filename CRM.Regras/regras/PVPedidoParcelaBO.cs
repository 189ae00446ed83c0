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
    /// Rules over PVPedidoParcela: the reads and writes the screens make, through PVPedidoParcelaDAO.
    /// </summary>
    public partial class PVPedidoParcelaBO
    {
        private readonly PVPedidoParcelaDAO PVPedidoParcelaDAO;

        public PVPedidoParcelaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoParcelaDAO = new PVPedidoParcelaDAO(TransactionDB, Controller);
        }

        public Task<List<PVPedidoParcela>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoParcelaDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public void Salvar(PVPedidoParcela PVPedidoParcela)
        {
            PVPedidoParcelaDAO.Salvar(PVPedidoParcela);
        }

        public void Excluir(long IDPVPedidoParcela)
        {
            PVPedidoParcelaDAO.Excluir(IDPVPedidoParcela);
        }
    }
}
