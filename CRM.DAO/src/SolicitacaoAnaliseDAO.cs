/*
 * Reads and writes Solicitacaoanalise rows, each tied to a parent request by IDSOLICITACAO.
 * Single-record loading, saving and removal are passed to the generic members of AbstractDAO. The
 * list queries build their SQL here, running on a query object bound to the same TransactionDB, so
 * they share the DAO's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class SolicitacaoAnaliseDAO : AbstractDAO<Solicitacaoanalise>
    {
        public SolicitacaoAnaliseDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Looks up one analysis by primary key through the generic base lookup.
        /// </summary>
        public Solicitacaoanalise Get(long IDSolicitacaoAnalise)
        {
            return this.GetGeneric(IDSolicitacaoAnalise);
        }

        public async Task<Solicitacaoanalise> GetAsync(long IDSolicitacaoAnalise)
        {
            return await this.GetGenericAsync(IDSolicitacaoAnalise);
        }

        /// <summary>
        /// Returns every analysis row of one request; the column list comes from
        /// GetStringPersistableAttributes, so it follows the entity's persistable attributes rather
        /// than a fixed list.
        /// </summary>
        public List<Solicitacaoanalise> GetListByIDSolicitacao(long IDSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM SOLICITACAOANALISE
                                WHERE IDSOLICITACAO = @IDSOLICITACAO";
                // The id is passed as a named parameter, not concatenated into the SQL text.
                oSQL.ParamByName["IDSOLICITACAO"] = (object)IDSolicitacao;
                return oSQL.Open<Solicitacaoanalise>();
            }
        }

        /// <summary>
        /// Same query as GetListByIDSolicitacao, but run through OpenAsync; keep the two SQL texts
        /// in step when changing either.
        /// </summary>
        public async Task<List<Solicitacaoanalise>> GetListByIDSolicitacaoAsync(long IDSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM SOLICITACAOANALISE
                                WHERE IDSOLICITACAO = @IDSOLICITACAO";
                oSQL.ParamByName["IDSOLICITACAO"] = (object)IDSolicitacao;
                return await oSQL.OpenAsync<Solicitacaoanalise>();
            }
        }

        /// <summary>
        /// Persists the entity through the base SaveChanges, which decides how to write it.
        /// </summary>
        public void Salvar(Solicitacaoanalise SolicitacaoAnalise)
        {
            this.SaveChanges(SolicitacaoAnalise);
        }

        public async Task SalvarAsync(Solicitacaoanalise SolicitacaoAnalise)
        {
            await this.SaveChangesAsync(SolicitacaoAnalise);
        }

        /// <summary>
        /// Removes by id only, so the caller does not need a loaded entity.
        /// </summary>
        public void Remover(long IDSolicitacaoAnalise)
        {
            this.Remove(IDSolicitacaoAnalise);
        }
    }
}
