/*
 * Looks up and saves MapaSolicitacaoOcorrencia rows. It can find them by integration key, by
 * parent MapaSolicitacao, or by evaluation date together with a map type and the monitored plot's
 * integration key. Each lookup keeps its SQL and parameter binding in a private Prepare method,
 * which the sync and async public methods both call. Every call opens its own query object in a
 * using block on the base TransactionDB. Saving goes straight to the base SaveChanges with no
 * extra steps.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MapaSolicitacaoOcorrenciaDAO : AbstractDAO<MapaSolicitacaoOcorrencia>
    {
        public MapaSolicitacaoOcorrenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Matches CHAVEINTEGRACAO exactly through a bound parameter; the value is passed as given,
        /// with no trimming or case change.
        /// </summary>
        private void PrepareSQLGetPorChaveIntegracao(ISQLQuery oSQL,
                                                     string ChaveIntegracao)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM MAPASOLICITACAOOCORRENCIA
                           WHERE CHAVEINTEGRACAO = @CHAVEINTEGRACAO ";
            oSQL.ParamByName["CHAVEINTEGRACAO"] = ChaveIntegracao;
        }

        public MapaSolicitacaoOcorrencia GetPorChaveIntegracao(string ChaveIntegracao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetPorChaveIntegracao(oSQL,
                                                ChaveIntegracao);

                // Returns a single entity; if more than one row shares the key, only the first row
                // read is used.
                return oSQL.OpenFirstOrDefault<MapaSolicitacaoOcorrencia>();
            }
        }

        public async Task<MapaSolicitacaoOcorrencia> GetPorChaveIntegracaoAsync(string ChaveIntegracao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetPorChaveIntegracao(oSQL,
                                                ChaveIntegracao);

                return await oSQL.OpenFirstOrDefaultAsync<MapaSolicitacaoOcorrencia>(false);
            }
        }

        /// <summary>
        /// Selects every occurrence whose IDMAPASOLICITACAO equals the given ID; both the sync and
        /// async list methods call it.
        /// </summary>
        private void PrepareSQLGetListaPorMapaSolicitacao(ISQLQuery oSQL,
                                                          long IDMapaSolicitacao)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM MAPASOLICITACAOOCORRENCIA
                           WHERE IDMAPASOLICITACAO = @IDMAPASOLICITACAO ";
            oSQL.ParamByName["IDMAPASOLICITACAO"] = IDMapaSolicitacao;
        }

        public async Task<List<MapaSolicitacaoOcorrencia>> GetListaPorMapaSolicitacaoAsync(long IDMapaSolicitacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetListaPorMapaSolicitacao(oSQL, IDMapaSolicitacao);

                return await oSQL.OpenAsync<MapaSolicitacaoOcorrencia>(false);
            }
        }

        public List<MapaSolicitacaoOcorrencia> GetListaPorMapaSolicitacao(long IDMapaSolicitacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetListaPorMapaSolicitacao(oSQL, IDMapaSolicitacao);

                return oSQL.Open<MapaSolicitacaoOcorrencia>();
            }
        }

        /// <summary>
        /// Hands the entity to the base SaveChanges unchanged; no ID or code is assigned here.
        /// </summary>
        public void Salvar(MapaSolicitacaoOcorrencia MapaSolicitacaoOcorrencia) 
        { 
            SaveChanges(MapaSolicitacaoOcorrencia);
        }

        public async Task SalvarAsync(MapaSolicitacaoOcorrencia MapaSolicitacaoOcorrencia) 
        { 
            await SaveChangesAsync(MapaSolicitacaoOcorrencia);
        }

        /// <summary>
        /// Joins each occurrence to its request, its degenerative occurrence and its plot contract.
        /// USING requires each joined pair to share the named ID column under the same name. The
        /// TipoMapa argument is compared with the integration key of OCORRENCIADEGENERATIVA, not
        /// with any map column. The plot is matched by the contract's integration key rather than
        /// by its numeric ID. All three conditions must hold.
        /// </summary>
        private void PrepareSQLGetPorDataAvaliacaoETipoMapaETalhaoMonitorado(ISQLQuery oSQL,
                                                                             DateTime Data,
                                                                             string TipoMapa,
                                                                             string ChaveIntegracao_TalhaoMonitorado)
        {
            // The MSO alias is passed so that the selected columns refer to
            // MAPASOLICITACAOOCORRENCIA, even though the joined tables are also in scope.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("MSO")} 
                            FROM MAPASOLICITACAOOCORRENCIA MSO
                           INNER JOIN MAPASOLICITACAO MS USING (IDMAPASOLICITACAO)
                           INNER JOIN OCORRENCIADEGENERATIVA OD USING (IDOCORRENCIADEGENERATIVA)
                           INNER JOIN CONTRATOMONITORAMENTOTALHAOFISICO CMTF USING (IDCONTRATOMONITORAMENTOTALHAOFISICO)
                           WHERE MS.DATAAVALIACAO = @DATAAVALIACAO
                             AND OD.CHAVEINTEGRACAO = @CHAVEINTEGRACAO
                             AND CMTF.CHAVEINTEGRACAO = @CHAVEINTEGRACAO_TALHAOMONITORADO ";
            oSQL.ParamByName["DATAAVALIACAO"] = Data;
            // The parameter named CHAVEINTEGRACAO carries the map type, while the plot key has its
            // own parameter name so the two integration-key filters get separate values.
            oSQL.ParamByName["CHAVEINTEGRACAO"] = TipoMapa;
            oSQL.ParamByName["CHAVEINTEGRACAO_TALHAOMONITORADO"] = ChaveIntegracao_TalhaoMonitorado;
        }

        /// <summary>
        /// Despite the shorter name, this runs the same three-filter query as
        /// GetPorDataAvaliacaoETipoMapaETalhaoMonitoradoAsync.
        /// </summary>
        public MapaSolicitacaoOcorrencia GetPorDataAvaliacaoETipoMapa(DateTime Data,
                                                                      string TipoMapa,
                                                                      string ChaveIntegracao_TalhaoMonitorado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetPorDataAvaliacaoETipoMapaETalhaoMonitorado(oSQL, 
                                                                        Data,
                                                                        TipoMapa,
                                                                        ChaveIntegracao_TalhaoMonitorado);

                return oSQL.OpenFirstOrDefault<MapaSolicitacaoOcorrencia>();
            }
        } 

        public async Task<MapaSolicitacaoOcorrencia> GetPorDataAvaliacaoETipoMapaETalhaoMonitoradoAsync(DateTime Data,
                                                                                                         string TipoMapa,
                                                                                                         string ChaveIntegracao_TalhaoMonitorado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetPorDataAvaliacaoETipoMapaETalhaoMonitorado(oSQL, 
                                                                        Data,
                                                                        TipoMapa,
                                                                        ChaveIntegracao_TalhaoMonitorado);

                return await oSQL.OpenFirstOrDefaultAsync<MapaSolicitacaoOcorrencia>(false);
            }
        } 
    } 
}
