using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe do DAO referente a entidade: SolicitacaoReembolsoBloqueioEtapaDAO
    /// </summary>
    public class SolicitacaoReembolsoBloqueioEtapaDAO : AbstractDAO<SolicitacaoReembolsoBloqueioEtapa>
    {

        /// <summary>
        /// construtor da classe
        /// </summary>
        /// <param name="TransactionDB">TransactionDB</param>
        /// <param name="Controller">controller de concorrencia</param>
        public SolicitacaoReembolsoBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Busca os bloqueios por Bloqueio
        /// </summary>
        /// <param name="iDSolicitacaoReembolsoBloqueio"></param>
        /// <returns></returns>
        public List<SolicitacaoReembolsoBloqueioEtapa> GetListByIDSolicitacaoReembolsoBloqueio(long iDSolicitacaoReembolsoBloqueio)
        {
            // Lists all stages of one block in database order. Callers that depend on stage
            // sequence must sort the result themselves.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SOLICITACAOREEMBOLSOBLOQUEIOETAPA
                                WHERE IDSOLICITACAOREEMBOLSOBLOQUEIO = @IDSOLICITACAOREEMBOLSOBLOQUEIO";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSOBLOQUEIO"] = iDSolicitacaoReembolsoBloqueio;
                return oSQL.Open<SolicitacaoReembolsoBloqueioEtapa>();
            }
        }
    }
}
