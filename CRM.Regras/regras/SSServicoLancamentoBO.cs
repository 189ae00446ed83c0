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
    /// Rules over SSServicoLancamento: the reads and writes the screens make, through SSServicoLancamentoDAO.
    /// </summary>
    public partial class SSServicoLancamentoBO
    {
        private readonly SSServicoLancamentoDAO SSServicoLancamentoDAO;

        public SSServicoLancamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SSServicoLancamentoDAO = new SSServicoLancamentoDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(SSServicoLancamento entity)
        {
            return SSServicoLancamentoDAO.SaveChangesAsync(entity);
        }
    }
}
