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
    /// Rules over BancoCooperativa: the reads and writes the screens make, through BancoCooperativaDAO.
    /// </summary>
    public partial class BancoCooperativaBO
    {
        private readonly BancoCooperativaDAO BancoCooperativaDAO;

        public BancoCooperativaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            BancoCooperativaDAO = new BancoCooperativaDAO(TransactionDB, Controller);
        }

        public List<BancoCooperativa> GetListAtivos()
        {
            return BancoCooperativaDAO.GetListAtivos();
        }
        /// <summary>
        /// The active banks/cooperatives labelled "code - description", for the pickers.
        /// </summary>
        public List<BancoCooperativa> GetBancos()
        {
            return BancoCooperativaDAO.GetListBancos();
        }
    }
}
