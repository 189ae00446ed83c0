/*
 * Lists the approval records of one bloqueio etapa with a single parameterized SELECT over
 * SOLICITACAOREEMBOLSOBLOQUEIOETAPAAPROVACAO, run on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe do DAO referente a entidade: SolicitacaoReembolsoBloqueioEtapaAprovacaoDAO
    /// </summary>
    public class SolicitacaoReembolsoBloqueioEtapaAprovacaoDAO : AbstractDAO<SolicitacaoReembolsoBloqueioEtapaAprovacao>
    {

        /// <summary>
        /// construtor da classe
        /// </summary>
        /// <param name="TransactionDB">TransactionDB</param>
        /// <param name="Controller">controller de concorrencia</param>
        public SolicitacaoReembolsoBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Busca aprovação por Etapa  de Bloqueio
        /// </summary>
        /// <param name="iDSolicitacaoReembolsoBloqueioEtapa"></param>
        /// <returns>List<SolicitacaoReembolsoBloqueioEtapaAprovacao></returns>
        public List<SolicitacaoReembolsoBloqueioEtapaAprovacao> GetListByIDSolicitacaoReembolsoBloqueioEtapa(long iDSolicitacaoReembolsoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list is unaliased because only one table is read. There is no ORDER
                // BY, so rows come back in no set order.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SOLICITACAOREEMBOLSOBLOQUEIOETAPAAPROVACAO
	                            WHERE IDSOLICITACAOREEMBOLSOBLOQUEIOETAPA = @IDSOLICITACAOREEMBOLSOBLOQUEIOETAPA";
                // The etapa key is bound as a parameter rather than concatenated into the SQL
                // text.
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSOBLOQUEIOETAPA"] = iDSolicitacaoReembolsoBloqueioEtapa;
                // The using block disposes the ISQLQuery after Open has returned the list.
                return oSQL.Open<SolicitacaoReembolsoBloqueioEtapaAprovacao>();
            }
        }
    }
}
