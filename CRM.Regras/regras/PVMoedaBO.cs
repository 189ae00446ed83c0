using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVMoeda: the reads and writes the screens make, through PVMoedaDAO.
    /// </summary>
    public partial class PVMoedaBO
    {
        private readonly PVMoedaDAO PVMoedaDAO;

        public PVMoedaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVMoedaDAO = new PVMoedaDAO(TransactionDB, Controller);
        }

        public Entidades.entidades.PVMoeda Get(long IDPVMoeda)
        {
            return PVMoedaDAO.Get(IDPVMoeda);
        }

        public System.Threading.Tasks.Task<Entidades.entidades.PVMoeda> GetAsync(long IDPVMoeda)
        {
            return PVMoedaDAO.GetAsync(IDPVMoeda);
        }

        public System.Threading.Tasks.Task<List<Entidades.entidades.PVMoeda>> GetListAtivasAsync()
        {
            return PVMoedaDAO.GetListAtivasAsync();
        }
    }
}
