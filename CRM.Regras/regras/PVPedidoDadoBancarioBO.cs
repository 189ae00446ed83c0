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
    /// Rules over PVPedidoDadoBancario: the reads and writes the screens make, through PVPedidoDadoBancarioDAO.
    /// </summary>
    public partial class PVPedidoDadoBancarioBO
    {
        private readonly PVPedidoDadoBancarioDAO PVPedidoDadoBancarioDAO;

        public PVPedidoDadoBancarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoDadoBancarioDAO = new PVPedidoDadoBancarioDAO(TransactionDB, Controller);
        }

        public Task<PVPedidoDadoBancario> GetAsync(long IDPVPedidoDadoBancario)
        {
            return PVPedidoDadoBancarioDAO.GetAsync(IDPVPedidoDadoBancario);
        }

        public Task<List<PVPedidoDadoBancario>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoDadoBancarioDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public void Salvar(PVPedidoDadoBancario PVPedidoDadoBancario)
        {
            PVPedidoDadoBancarioDAO.Salvar(PVPedidoDadoBancario);
        }

        public void Excluir(long IDPVPedidoDadoBancario)
        {
            PVPedidoDadoBancarioDAO.Excluir(IDPVPedidoDadoBancario);
        }

        public Task<PVPedidoDadoBancario> GetAsync(long ID, Expression<Func<PVPedidoDadoBancario, object>>[] CamposConsulta = null, Expression<Func<PVPedidoDadoBancario, object>> CondicaoConsulta = null)
        {
            return PVPedidoDadoBancarioDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
