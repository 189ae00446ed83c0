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
    /// Rules over ConfOrdemCarregamento: the reads and writes the screens make, through ConfOrdemCarregamentoDAO.
    /// </summary>
    public partial class ConfOrdemCarregamentoBO
    {
        private readonly ConfOrdemCarregamentoDAO ConfOrdemCarregamentoDAO;

        public ConfOrdemCarregamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfOrdemCarregamentoDAO = new ConfOrdemCarregamentoDAO(TransactionDB, Controller);
        }

        public ConfOrdemCarregamento GetFirst()
        {
            return ConfOrdemCarregamentoDAO.GetFirst();
        }
    
        /// <summary>
        /// The loading-order configuration (the first row), as the screens ask for it with their
        /// dependencies flag; the configuration has no related records to read.
        /// </summary>
        public ConfOrdemCarregamento GetFirst(bool CarregaDependencias)
        {
            return ConfOrdemCarregamentoDAO.GetFirst();
        }
    }
}
