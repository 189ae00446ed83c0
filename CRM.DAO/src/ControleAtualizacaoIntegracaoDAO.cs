/*
 * Reads a ControleAtualizacaoIntegracao record by key and removes one by key, handing both
 * straight to AbstractDAO's GetGenericAsync and Remove.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class ControleAtualizacaoIntegracaoDAO : AbstractDAO<Entidades.entidades.ControleAtualizacaoIntegracao>
	{
        public ControleAtualizacaoIntegracaoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }



        public async Task<Entidades.entidades.ControleAtualizacaoIntegracao> GetAsync(long IDControleAtualizacaoIntegracao)
        {
            return await this.GetGenericAsync(IDControleAtualizacaoIntegracao);
        }



        /// <summary>
        /// Runs synchronously; the record is identified only by its key.
        /// </summary>
        public void Remover(long IDControleAtualizacaoIntegracao)
        {
            this.Remove(IDControleAtualizacaoIntegracao);
        }
	}
}
