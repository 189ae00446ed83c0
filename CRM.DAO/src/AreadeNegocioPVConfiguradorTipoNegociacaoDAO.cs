/*
 * Reads the business-area links of one negotiation-type configurator from
 * AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO. The synchronous and asynchronous getters each create
 * a query, let PreparaSQLGetListByPVConfiguradorTipoNegociacao fill in its SQL and parameter, and
 * then open it, so both return the same rows.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AreadeNegocioPVConfiguradorTipoNegociacaoDAO : AbstractDAO<AreadeNegocioPVConfiguradorTipoNegociacao>
    {
        public AreadeNegocioPVConfiguradorTipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public List<AreadeNegocioPVConfiguradorTipoNegociacao> GetListByPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);

                return oSQL.Open<AreadeNegocioPVConfiguradorTipoNegociacao>();
            }
        }

        public async Task<List<AreadeNegocioPVConfiguradorTipoNegociacao>> GetListByPVConfiguradorTipoNegociacaoAsync(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);

                return await oSQL.OpenAsync<AreadeNegocioPVConfiguradorTipoNegociacao>();
            }
        }

        /// <summary>
        /// Writes the SQL and binds IDPVCONFIGURADORTIPONEGOCIACAO on the caller's query without
        /// executing it; the caller owns the query's lifetime and must open it afterwards. All
        /// persistable columns are taken under the AREA alias, so every link row for the
        /// configurator is returned, in no set order.
        /// </summary>
        private void PreparaSQLGetListByPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("AREA") + @"
                                FROM
	                                AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO AREA
                                WHERE
	                                AREA.IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO";

            oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
        }
    }
}
