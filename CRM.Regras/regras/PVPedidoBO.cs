using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVPedido: the reads and writes the screens make, through PVPedidoDAO.
    /// </summary>
    public partial class PVPedidoBO
    {
        private readonly PVPedidoDAO PVPedidoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoDAO = new PVPedidoDAO(TransactionDB, Controller);
        }

        public Task<PVPedido> GetNewAsync(long IDPVPedido)
        {
            return PVPedidoDAO.GetNewAsync(IDPVPedido);
        }

        public Task<PVPedido> GetNewAsync(long IDPVPedido,params Expression<Func<PVPedido, object>>[] camposConsulta)
        {
            return PVPedidoDAO.GetNewAsync(IDPVPedido, camposConsulta);
        }

        public Task<PVPedido> Get(long IDPVPedido)
        {
            return PVPedidoDAO.Get(IDPVPedido);
        }

        public Task<bool> GetExists(long IDPVPedido)
        {
            return PVPedidoDAO.GetExists(IDPVPedido);
        }

        public Task<List<PVPedido>> GetPVPedidosEmCorrecaoAprovadoReprovadoAsync()
        {
            return PVPedidoDAO.GetPVPedidosEmCorrecaoAprovadoReprovadoAsync();
        }

        public List<PVPedido> GetPVPedidosPorParceiro(long IDParceiro, bool FiltrarPorSituacao = true)
        {
            return PVPedidoDAO.GetPVPedidosPorParceiro(IDParceiro, FiltrarPorSituacao);
        }

        public Task<List<PVPedido>> GetListPVPedidoByIDOportunidade(long IDOportunidade)
        {
            return PVPedidoDAO.GetListPVPedidoByIDOportunidade(IDOportunidade);
        }

        public Task Salvar(PVPedido PVPedido)
        {
            return PVPedidoDAO.Salvar(PVPedido);
        }

        public Task AtualizarAsync(PVPedido PVPedido)
        {
            return PVPedidoDAO.AtualizarAsync(PVPedido);
        }

        public void Excluir(long IDPVPedido)
        {
            PVPedidoDAO.Excluir(IDPVPedido);
        }

        public Task<PVPedido> GetPVPedidoPorITemAsync(long IDPVPedidoItem)
        {
            return PVPedidoDAO.GetPVPedidoPorITemAsync(IDPVPedidoItem);
        }

        public PVPedido GetPedidoSeletorOrdemCarregamento(long iDPVPedido)
        {
            return PVPedidoDAO.GetPedidoSeletorOrdemCarregamento(iDPVPedido);
        }
    }
}
