using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Sales channels of partners (PARCEIROCANAL).
    /// </summary>
    public class ParceiroCanalBO
    {
        private readonly ParceiroCanalDAO ParceiroCanalDAO;

        public ParceiroCanalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroCanalDAO = new ParceiroCanalDAO(TransactionDB, Controller);
        }

        public ParceiroCanal GetParceiroCanal(long IDParceiroCanal)
        {
            return ParceiroCanalDAO.GetPorID(IDParceiroCanal);
        }
    }
}
