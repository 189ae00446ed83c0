/*
 * Removes approval steps and lists the steps of one marketing approval rule from
 * REGRAAPROVACAOMARKETINGETAPA; the synchronous and async readers run the same query.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraAprovacaoMarketingEtapaDAO : AbstractDAO<RegraAprovacaoMarketingEtapa>
    {
        public RegraAprovacaoMarketingEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = default)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Passes the step ID to the base Remove.
        /// </summary>
        public void Remover(long IDRegraAprovacaoMarketingEtapa)
        {
            Remove(IDRegraAprovacaoMarketingEtapa);
        }

        /// <summary>
        /// Returns every step row of the given rule, keyed by IDREGRAAPROVACAOMARKETING. No ORDER
        /// BY is set, so step order is whatever the database returns, and an unknown rule ID yields
        /// no rows.
        /// </summary>
        public List<RegraAprovacaoMarketingEtapa> GetListByIDRegraAprovacaoMarketing(long IDRegraAprovacaoMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETINGETAPA
                                WHERE IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                return oSQL.Open<RegraAprovacaoMarketingEtapa>();
            }
        }

        /// <summary>
        /// Same query and parameter as GetListByIDRegraAprovacaoMarketing, awaited through
        /// OpenAsync with false passed.
        /// </summary>
        public async Task<List<RegraAprovacaoMarketingEtapa>> GetListByIDRegraAprovacaoMarketingAsync(long IDRegraAprovacaoMarketing)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETINGETAPA
                                WHERE IDREGRAAPROVACAOMARKETING = @IDREGRAAPROVACAOMARKETING";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETING"] = IDRegraAprovacaoMarketing;
                return await oSQL.OpenAsync<RegraAprovacaoMarketingEtapa>(false);
            }
        }
    }
}
