/*
 * Reads SolicitacaoReembolsoBloqueio rows with parameterized SQL on the DAO's TransactionDB. It
 * can fetch one bloqueio by its own key, one bloqueio with SITUACAO 1 for a reembolso, or every
 * bloqueio of a reembolso. Each method opens its own ISQLQuery and disposes it when the result is
 * returned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe do DAO referente a entidade: SolicitacaoReembolsoBloqueio
    /// </summary>
    public class SolicitacaoReembolsoBloqueioDAO : AbstractDAO<SolicitacaoReembolsoBloqueio>
    {
        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public SolicitacaoReembolsoBloqueioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary> 
        /// Busca o bloqueio por ID
        /// </summary>
        /// <param name="iDReembolso"></param>
        /// <returns></returns>
        public SolicitacaoReembolsoBloqueio Get(long iDReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The value passed in is matched against the bloqueio's own key column, not a
                // reembolso key. The column list comes from GetStringPersistableAttributes, called
                // with the same alias B used in FROM.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("B")}
                                FROM SOLICITACAOREEMBOLSOBLOQUEIO B
	                            WHERE B.IDSOLICITACAOREEMBOLSOBLOQUEIO = @IDSOLICITACAOREEMBOLSOBLOQUEIO";
                // The key is bound as a parameter, so it never becomes part of the SQL text.
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSOBLOQUEIO"] = iDReembolso;
                // Returns at most one entity rather than a list.
                return oSQL.OpenFirstOrDefault<SolicitacaoReembolsoBloqueio>(); ;
            }
        }

        /// <summary>
        /// Busca o bloqueio sem aprovação a partir do ID de reembolso
        /// </summary>
        /// <param name="iDReembolso"></param>
        /// <returns></returns>
        public SolicitacaoReembolsoBloqueio GetPendentebyIDReembolso(long iDReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner join to SOLICITACAOREEMBOLSO keeps only bloqueios whose reembolso row
                // exists. Of those, it keeps the ones with SITUACAO 1, and DISTINCT removes
                // repeated rows. There is no ORDER BY, so when several rows qualify, which one
                // OpenFirstOrDefault returns is not fixed.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("B")}
                                FROM SOLICITACAOREEMBOLSOBLOQUEIO B
	                                INNER JOIN SOLICITACAOREEMBOLSO R ON R.IDSOLICITACAOREEMBOLSO = B.IDSOLICITACAOREEMBOLSO
	                            WHERE R.IDSOLICITACAOREEMBOLSO = @IDSOLICITACAOREEMBOLSO AND B.SITUACAO = 1";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSO"] = iDReembolso;
                return oSQL.OpenFirstOrDefault<SolicitacaoReembolsoBloqueio>(); ;
            }
        }

        /// <summary>
        /// Busca a lista de bloqueio por reembolso
        /// </summary>
        /// <param name="iDReembolso"></param>
        /// <returns>Lista de SolicitacaoReembolsoBloqueio</returns>
        public List<SolicitacaoReembolsoBloqueio> GetListByIDReembolso(long iDReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Uses the same join as the lookup above but has no SITUACAO condition, so every
                // bloqueio of the reembolso comes back, in no guaranteed order.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("B")}
                                FROM SOLICITACAOREEMBOLSOBLOQUEIO B
	                                INNER JOIN SOLICITACAOREEMBOLSO R ON R.IDSOLICITACAOREEMBOLSO = B.IDSOLICITACAOREEMBOLSO
	                            WHERE B.IDSOLICITACAOREEMBOLSO = @IDSOLICITACAOREEMBOLSO";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSO"] = iDReembolso;
                // The using block disposes the ISQLQuery only after Open has built the list.
                return oSQL.Open<SolicitacaoReembolsoBloqueio>();
            }
        }

    }
}
