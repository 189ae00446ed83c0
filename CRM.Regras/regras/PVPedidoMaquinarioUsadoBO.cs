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
    /// Rules over PVPedidoMaquinarioUsado: the reads and writes the screens make, through PVPedidoMaquinarioUsadoDAO.
    /// </summary>
    public partial class PVPedidoMaquinarioUsadoBO
    {
        private readonly PVPedidoMaquinarioUsadoDAO PVPedidoMaquinarioUsadoDAO;

        public PVPedidoMaquinarioUsadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoMaquinarioUsadoDAO = new PVPedidoMaquinarioUsadoDAO(TransactionDB, Controller);
        }

        public Task<List<PVPedidoMaquinarioUsado>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoMaquinarioUsadoDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public Task<List<PVPedidoMaquinarioUsado>> GetListByParcelaAsync(long IDPVPedidoParcela)
        {
            return PVPedidoMaquinarioUsadoDAO.GetListByParcelaAsync(IDPVPedidoParcela);
        }

        public void Excluir(long IDPVPedidoMaquinarioUsado)
        {
            PVPedidoMaquinarioUsadoDAO.Excluir(IDPVPedidoMaquinarioUsado);
        }
    }
}
