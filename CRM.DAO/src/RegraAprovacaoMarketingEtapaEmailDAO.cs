/*
 * Lists the e-mail rows attached to one marketing approval step in
 * REGRAAPROVACAOMARKETINGETAPAEMAIL. Both readers filter on the step ID alone and run the same
 * SQL, one synchronously and one awaited.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraAprovacaoMarketingEtapaEmailDAO : AbstractDAO<RegraAprovacaoMarketingEtapaEmail>
    {
        public RegraAprovacaoMarketingEtapaEmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = default)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Returns every e-mail row of the given step. No ORDER BY is set, and a step with no
        /// e-mails, or an unknown step ID, yields no rows.
        /// </summary>
        public List<RegraAprovacaoMarketingEtapaEmail> GetListByIDRegraAprovacaoMarketingEtapa(long IDRegraAprovacaoMarketingEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETINGETAPAEMAIL
                                WHERE IDREGRAAPROVACAOMARKETINGETAPA = @IDREGRAAPROVACAOMARKETINGETAPA";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETINGETAPA"] = IDRegraAprovacaoMarketingEtapa;
                return oSQL.Open<RegraAprovacaoMarketingEtapaEmail>();
            }
        }

        /// <summary>
        /// Async twin of GetListByIDRegraAprovacaoMarketingEtapa: the same SQL and bound step ID,
        /// read through OpenAsync with false passed.
        /// </summary>
        public async Task<List<RegraAprovacaoMarketingEtapaEmail>> GetListByIDRegraAprovacaoMarketingEtapaAsync(long IDRegraAprovacaoMarketingEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM REGRAAPROVACAOMARKETINGETAPAEMAIL
                                WHERE IDREGRAAPROVACAOMARKETINGETAPA = @IDREGRAAPROVACAOMARKETINGETAPA";
                oSQL.ParamByName["IDREGRAAPROVACAOMARKETINGETAPA"] = IDRegraAprovacaoMarketingEtapa;
                return await oSQL.OpenAsync<RegraAprovacaoMarketingEtapaEmail>(false);
            }
        }
    }
}
