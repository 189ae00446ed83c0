using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EstoqueCiclo: the reads and writes the screens make, through EstoqueCicloDAO.
    /// </summary>
    public partial class EstoqueCicloBO
    {
        private readonly EstoqueCicloDAO EstoqueCicloDAO;

        public EstoqueCicloBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EstoqueCicloDAO = new EstoqueCicloDAO(TransactionDB, Controller);
        }

        public Task<List<EstoqueCiclo>> GetEstoqueCicloVigentesAsync(int? Limit = null)
        {
            return EstoqueCicloDAO.GetEstoqueCicloVigentesAsync(Limit);
        }
    }
}
