/*
 * Reads AtividadeEconomica records by id through the base class's generic lookup, with an async
 * and a synchronous entry point.
 */
using System;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AtividadeEconomicaDAO : AbstractDAO<AtividadeEconomica>
    {
        public AtividadeEconomicaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<AtividadeEconomica> GetAsync(long IDAtividadeEconomica)
        {
            // Passes null for the two further arguments of GetGenericAsync, while Get calls
            // GetGeneric with the id alone.
            return await GetGenericAsync(IDAtividadeEconomica, null, null);
        }

        public AtividadeEconomica Get(long IDAtividadeEconomica)
        {
            return GetGeneric(IDAtividadeEconomica);
        }
    }
}
