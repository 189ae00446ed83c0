using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Searches of partners' places (LOCAL) for the selectors.
    /// </summary>
    public class BuscaLocalBO
    {
        private readonly LocalDAO LocalDAO;

        public BuscaLocalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LocalDAO = new LocalDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The partner's default place(s) for visits.
        /// </summary>
        public Task<List<Local>> GetLocalPadraoParceiroAtendimentoAsync(long IDParceiro)
        {
            return LocalDAO.GetLocalPadraoParceiroAtendimentoAsync(IDParceiro);
        }

        /// <summary>
        /// The places of the partner that the user attends (not through superior users).
        /// </summary>
        public Task<List<Local>> findLocaisPorParceiroAtendimentoAsync(long IDParceiro)
        {
            return LocalDAO.findLocaisPorParceiroAtendimentoAsync(IDParceiro, false);
        }
    }
}
