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
    /// Rules over PVPedidoServicoAtendimento: the reads and writes the screens make, through PVPedidoServicoAtendimentoDAO.
    /// </summary>
    public partial class PVPedidoServicoAtendimentoBO
    {
        private readonly PVPedidoServicoAtendimentoDAO PVPedidoServicoAtendimentoDAO;

        public PVPedidoServicoAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoServicoAtendimentoDAO = new PVPedidoServicoAtendimentoDAO(TransactionDB, Controller);
        }

        public Task<List<PVPedidoServicoAtendimento>> GetPedidosGeradosByIDAtendimento(long IDAtendimento)
        {
            return PVPedidoServicoAtendimentoDAO.GetPedidosGeradosByIDAtendimento(IDAtendimento);
        }
    }
}
