using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras
{
    /// <summary>
    /// Rules over DCTableName: the reads and writes the screens make, through DCTableNameDAO.
    /// </summary>
    public partial class DCTableNameBO
    {
        private readonly DCTableNameDAO DCTableNameDAO;

        public DCTableNameBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DCTableNameDAO = new DCTableNameDAO(TransactionDB, Controller);
        }

        public Task SetControleSincronizacao()
        {
            return DCTableNameDAO.SetControleSincronizacao();
        }
    }
}
