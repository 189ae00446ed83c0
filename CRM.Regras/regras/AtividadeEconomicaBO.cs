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
    /// Rules over AtividadeEconomica: the reads and writes the screens make, through AtividadeEconomicaDAO.
    /// </summary>
    public partial class AtividadeEconomicaBO
    {
        private readonly AtividadeEconomicaDAO AtividadeEconomicaDAO;

        public AtividadeEconomicaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AtividadeEconomicaDAO = new AtividadeEconomicaDAO(TransactionDB, Controller);
        }

        public AtividadeEconomica Get(long IDAtividadeEconomica)
        {
            return AtividadeEconomicaDAO.Get(IDAtividadeEconomica);
        }

        public IEnumerable<AtividadeEconomica> GetAll()
        {
            return AtividadeEconomicaDAO.GetAll();
        }
    }
}
