using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>The records a picker lists for any entity, through ComboDAO.</summary>
    public class ComboBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ComboBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>The records of T that the filter names (its id, a part of its description, its company).</summary>
        public Task<List<T>> AutoCompleteAsync<T>(FiltroAutoComplete Filtro) where T : new()
        {
            return new ComboDAO<T>(TransactionDB, Controller).AutoCompleteAsync(Filtro);
        }
    }
}
