/*
 * Reads credit-limit data for partners: one LIMITECREDITO row per partner and safra, and the
 * LIMITECREDITOFATURADOAVENCER amounts for one partner or for a set of partners. PreparaSQLGet is
 * public, so callers can fill their own ISQLQuery with the same SQL and parameters before opening
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LimiteCreditoDAO : AbstractDAO<LimiteCredito>
    {

        public LimiteCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void PreparaSQLGet(ISQLQuery oSQL, long IDParceiro, long IDSafra)
        {
            // DISTINCT removes duplicate rows. If several rows remain, the async getter takes
            // whichever one the database returns first, since there is no ORDER BY.
            oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("LC")}
                            FROM LIMITECREDITO LC
                           WHERE IDPARCEIRO = @IDPARCEIRO AND IDSAFRA = @IDSAFRA";

            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
        }

        public async Task<LimiteCredito> GetContainerPVPedidoLimiteDeCreditoParceiroSafraAsync(long IDParceiro, long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDParceiro, IDSafra);

                return await oSQL.OpenFirstOrDefaultAsync<LimiteCredito>();
            }
        }

        public async Task<List<LimiteCreditoFaturadoAVencer>> GetContainerLimiteCreditoFaturadoAVencerAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The columns are listed by hand rather than taken from
                // GetStringPersistableAttributes, because LimiteCreditoFaturadoAVencer is not this
                // DAO's entity type.
                oSQL.SQL = $@"SELECT IDLIMITECREDITOFATURADOAVENCER,
                                     IDPARCEIRO,
                                     VALOR
                                FROM LIMITECREDITOFATURADOAVENCER 
                                WHERE IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<LimiteCreditoFaturadoAVencer>();
            }
        }

        public async Task<List<LimiteCreditoFaturadoAVencer>> BuscaLimiteCreditoAVencerPorParceirosAsync(long[] IDsParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Partner ids are joined into the IN list as text, so {12, 30} gives IN (12,30).
                // No parameters are set for this query.
                oSQL.SQL = $@"SELECT IDLIMITECREDITOFATURADOAVENCER,
                                     IDPARCEIRO,
                                     VALOR
                                FROM LIMITECREDITOFATURADOAVENCER 
                                WHERE IDPARCEIRO IN ({string.Join(",", IDsParceiro)})";

                return await oSQL.OpenAsync<LimiteCreditoFaturadoAVencer>();
            }
        }
    }
}
