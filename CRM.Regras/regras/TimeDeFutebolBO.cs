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
    /// Rules over TimeDeFutebol: the reads and writes the screens make, through TimeDeFutebolDAO.
    /// </summary>
    public partial class TimeDeFutebolBO
    {
        private readonly TimeDeFutebolDAO TimeDeFutebolDAO;

        public TimeDeFutebolBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TimeDeFutebolDAO = new TimeDeFutebolDAO(TransactionDB, Controller);
        }

        public Task<List<TimeDeFutebol>> GetListAtivosAsync()
        {
            return TimeDeFutebolDAO.GetListAtivosAsync();
        }
    }
}
