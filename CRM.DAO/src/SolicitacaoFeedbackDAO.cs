/*
 * Reads and writes Solicitacaofeedback rows, each tied to a parent request through IDSOLICITACAO.
 * Lookup by id, saving and removal go through AbstractDAO's generic members. Listing by parent
 * request builds its SQL here, in a synchronous and an asynchronous form with identical text.
 * Every query runs on a query object bound to the DAO's TransactionDB, so it shares any
 * transaction the caller started.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class SolicitacaoFeedbackDAO : AbstractDAO<Solicitacaofeedback>
    {
        public SolicitacaoFeedbackDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Looks up one feedback record by primary key through the base lookup.
        /// </summary>
        public Solicitacaofeedback Get(long IDSolicitacaoFeedback)
        {
            return this.GetGeneric(IDSolicitacaoFeedback);
        }

        public async Task<Solicitacaofeedback> GetAsync(long IDSolicitacaoFeedback)
        {
            return await this.GetGenericAsync(IDSolicitacaoFeedback);
        }

        /// <summary>
        /// Returns all feedback rows of one request; the column list follows the entity's
        /// persistable attributes via GetStringPersistableAttributes.
        /// </summary>
        public List<Solicitacaofeedback> GetListByIDSolicitacao(long IDSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM SOLICITACAOFEEDBACK
                                WHERE IDSOLICITACAO = @IDSOLICITACAO";
                oSQL.ParamByName["IDSOLICITACAO"] = (object)IDSolicitacao;
                return oSQL.Open<Solicitacaofeedback>();
            }
        }

        /// <summary>
        /// Async twin of GetListByIDSolicitacao; the two SQL texts must change together.
        /// </summary>
        public async Task<List<Solicitacaofeedback>> GetListByIDSolicitacaoAsync(long IDSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM SOLICITACAOFEEDBACK
                                WHERE IDSOLICITACAO = @IDSOLICITACAO";
                oSQL.ParamByName["IDSOLICITACAO"] = (object)IDSolicitacao;
                return await oSQL.OpenAsync<Solicitacaofeedback>();
            }
        }

        /// <summary>
        /// Saving is left to the base SaveChanges, which decides how the row is written.
        /// </summary>
        public void Salvar(Solicitacaofeedback SolicitacaoFeedback)
        {
            this.SaveChanges(SolicitacaoFeedback);
        }

        public async Task SalvarAsync(Solicitacaofeedback SolicitacaoFeedback)
        {
            await this.SaveChangesAsync(SolicitacaoFeedback);
        }

        /// <summary>
        /// Deletes by id through the base Remove, without loading the entity first.
        /// </summary>
        public void Remover(long IDSolicitacaoFeedback)
        {
            this.Remove(IDSolicitacaoFeedback);
        }
    }
}
