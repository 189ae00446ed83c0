/*
 * Lists the role and process rows attached to one marketing approval step in
 * REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO. The synchronous and async readers share the same SQL
 * and filter only on the step ID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraAprovacaoMarketingEtapaPapelProcessoDAO : AbstractDAO<RegraAprovacaoMarketingEtapaPapelProcesso>
    {
        public RegraAprovacaoMarketingEtapaPapelProcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = default)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Returns every role and process row of the given step, in database order since no ORDER
        /// BY is set; an unknown step ID yields no rows.
        /// </summary>
        public List<RegraAprovacaoMarketingEtapaPapelProcesso> GetListByIDRegraAprovacaoMarketingEtapa(long IDRegraAprovacaoMarketingEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO
                                WHERE IDREGRAAPROVACAOMARKETINGETAPA = @IDREGRAAPROVACAOMARKETINGETAPA";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETINGETAPA"] = IDRegraAprovacaoMarketingEtapa;
                return oSQL.Open<RegraAprovacaoMarketingEtapaPapelProcesso>();
            }
        }

        /// <summary>
        /// Async twin of GetListByIDRegraAprovacaoMarketingEtapa: the same SQL and step ID
        /// parameter, awaited through OpenAsync with false passed.
        /// </summary>
        public async Task<List<RegraAprovacaoMarketingEtapaPapelProcesso>> GetListByIDRegraAprovacaoMarketingEtapaAsync(long IDRegraAprovacaoMarketingEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO
                                WHERE IDREGRAAPROVACAOMARKETINGETAPA = @IDREGRAAPROVACAOMARKETINGETAPA";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETINGETAPA"] = IDRegraAprovacaoMarketingEtapa;
                return await oSQL.OpenAsync<RegraAprovacaoMarketingEtapaPapelProcesso>(false);
            }
        }
    }
}
