/*
 * Loads a single Graudeescolaridade by key asynchronously, delegating the query to GetGenericAsync
 * in AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class GrauDeEscolaridadeDAO : AbstractDAO<Graudeescolaridade>
    {
        public GrauDeEscolaridadeDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

		/// <summary>
		/// Busca o grau de escolaridade assincrono
		/// </summary>
		/// <param name="IDGrauDeEscolaridade"></param>
		/// <returns></returns>
		public async Task<Graudeescolaridade> GetAsync(long IDGrauDeEscolaridade)
        {
            // No extra filtering or mapping is done; the result is whatever GetGenericAsync
            // returns for the key.
            return await GetGenericAsync(IDGrauDeEscolaridade);
        }
    }
}
