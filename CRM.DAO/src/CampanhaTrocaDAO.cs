/*
 * Loads a single CampanhaTroca by its ID, sync or async, entirely through the base GetGeneric and
 * GetGenericAsync with no SQL of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaTrocaDAO : AbstractDAO<CampanhaTroca>
    {
        public CampanhaTrocaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public CampanhaTroca Get(long IDCampanhaTroca)
        {
            return GetGeneric(IDCampanhaTroca);
        }

        public async Task<CampanhaTroca> GetAsync(long IDCampanhaTroca)
        {
            return await GetGenericAsync(IDCampanhaTroca);
        }
    }
}
