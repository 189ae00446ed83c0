using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>The irrigation pivots of a site, through PivoDAO.</summary>
    public class PivoBO
    {
        private readonly PivoDAO PivoDAO;

        public PivoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PivoDAO = new PivoDAO(TransactionDB, Controller);
        }

        public Task<List<Pivo>> GetListPorLocalAsync(long IDLocal, bool proprio = false)
        {
            return PivoDAO.GetListPorLocalAsync(IDLocal, proprio);
        }
    }
}
