using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.log;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVCondicaoPagamento: the reads and writes the screens make, through PVCondicaoPagamentoDAO.
    /// </summary>
    public partial class PVCondicaoPagamentoBO
    {
        private readonly PVCondicaoPagamentoDAO PVCondicaoPagamentoDAO;

        public PVCondicaoPagamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            PVCondicaoPagamentoDAO = new PVCondicaoPagamentoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<PVCondicaoPagamento> GetAsync(long IDPVCondicaoPagamento)
        {
            return PVCondicaoPagamentoDAO.GetAsync(IDPVCondicaoPagamento);
        }
    }
}
