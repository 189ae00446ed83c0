/*
 * Reads and saves MAPAINCIDENCIA rows by integration key, by one request occurrence, or by map
 * request through MAPASOLICITACAOOCORRENCIA. Each lookup has a private Prepare method that sets
 * the SQL and binds its one parameter, and a sync and an async public method both call it. Single
 * lookups use OpenFirstOrDefault, list lookups use Open, and saving hands the entity to
 * SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MapaIncidenciaDAO : AbstractDAO<MapaIncidencia>
    {
        public MapaIncidenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The key is bound as a parameter, so it is matched as a plain string value whatever
        /// characters it holds.
        /// </summary>
        private void PrepareSQLGetPorChaveIntegracao(ISQLQuery oSQL, string ChaveIntegracao)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM MAPAINCIDENCIA
                           WHERE CHAVEINTEGRACAO = @CHAVEINTEGRACAO ";
            oSQL.ParamByName["CHAVEINTEGRACAO"] = ChaveIntegracao;
        }
        /// <summary>
        /// If several rows share one integration key, only the first is returned, and with no ORDER
        /// BY which one that is not defined.
        /// </summary>
        public MapaIncidencia GetPorChaveIntegracao(string ChaveIntegracao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetPorChaveIntegracao(oSQL, ChaveIntegracao);
                return oSQL.OpenFirstOrDefault<MapaIncidencia>();
            }
        }
        public async Task<MapaIncidencia> GetPorChaveIntegracaoAsync(string ChaveIntegracao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetPorChaveIntegracao(oSQL, ChaveIntegracao);
                return await oSQL.OpenFirstOrDefaultAsync<MapaIncidencia>();
            }
        }

        private void PrepareSQLGetPorMapaSolicitacaoOcorrencia(ISQLQuery oSQL, long IDMapaSolicitacaoOcorrencia)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM MAPAINCIDENCIA
                           WHERE IDMAPASOLICITACAOOCORRENCIA = @IDMAPASOLICITACAOOCORRENCIA ";
            oSQL.ParamByName["IDMAPASOLICITACAOOCORRENCIA"] = IDMapaSolicitacaoOcorrencia;
        }
        /// <summary>
        /// Returns one incidence per occurrence; any further rows with the same occurrence ID are
        /// ignored, in no set order.
        /// </summary>
        public MapaIncidencia GetPorMapaSolicitacaoOcorrencia(long IDMapaSolicitacaoOcorrencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetPorMapaSolicitacaoOcorrencia(oSQL, IDMapaSolicitacaoOcorrencia);
                return oSQL.OpenFirstOrDefault<MapaIncidencia>();
            }
        }
        public async Task<MapaIncidencia> GetPorMapaSolicitacaoOcorrenciaAsync(long IDMapaSolicitacaoOcorrencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetPorMapaSolicitacaoOcorrencia(oSQL, IDMapaSolicitacaoOcorrencia);
                return await oSQL.OpenFirstOrDefaultAsync<MapaIncidencia>();
            }
        }

        /// <summary>
        /// No ID is assigned before saving, so the entity must already carry whatever key
        /// SaveChanges needs.
        /// </summary>
        public async Task SalvarAsync(MapaIncidencia MapaIncidencia)
        {
            await SaveChangesAsync(MapaIncidencia);
        }
        public void Salvar(MapaIncidencia MapaIncidencia)
        {
            SaveChanges(MapaIncidencia);
        }

        /// <summary>
        /// USING merges IDMAPASOLICITACAOOCORRENCIA into one column, so the join column does not
        /// make the unaliased column list ambiguous. The IDMAPASOLICITACAO filter keeps the
        /// incidences whose occurrence belongs to the given map request.
        /// </summary>
        private void PrepareSQLGetListaPorMapaSolicitacao(ISQLQuery oSQL, long IDMapaSolicitacao)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM MAPAINCIDENCIA
                           INNER JOIN MAPASOLICITACAOOCORRENCIA USING (IDMAPASOLICITACAOOCORRENCIA)
                           WHERE IDMAPASOLICITACAO = @IDMAPASOLICITACAO ";
            oSQL.ParamByName["IDMAPASOLICITACAO"] = IDMapaSolicitacao;
        }
        public List<MapaIncidencia> GetListaPorMapaSolicitacao(long IDMapaSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaPorMapaSolicitacao(oSQL, IDMapaSolicitacao);
                return oSQL.Open<MapaIncidencia>();
            }
        }
        /// <summary>
        /// Async twin of GetListaPorMapaSolicitacao, built on the same prepared statement.
        /// </summary>
        public async Task<List<MapaIncidencia>> GetListaPorMapaSolicitacaoAsync(long IDMapaSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaPorMapaSolicitacao(oSQL, IDMapaSolicitacao);
                return await oSQL.OpenAsync<MapaIncidencia>();
            }
        }
    }
}
