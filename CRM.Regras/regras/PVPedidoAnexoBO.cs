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
    /// Rules over PVPedidoAnexo: the reads and writes the screens make, through PVPedidoAnexoDAO.
    /// </summary>
    public partial class PVPedidoAnexoBO
    {
        private readonly PVPedidoAnexoDAO PVPedidoAnexoDAO;

        public PVPedidoAnexoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoAnexoDAO = new PVPedidoAnexoDAO(TransactionDB, Controller);
        }

        public void Salvar(Entidades.entidades.PVPedidoAnexo PVPedidoAnexo)
        {
            PVPedidoAnexoDAO.Salvar(PVPedidoAnexo);
        }

        public void Excluir(long IDPVPedidoAnexo)
        {
            PVPedidoAnexoDAO.Excluir(IDPVPedidoAnexo);
        }

        public System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAnexo>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoAnexoDAO.GetListByPedidoAsync(IDPVPedido);
        }
    }
}
