/*
 * Reads and saves MapaSolicitacaoImagemNDVI rows. It also builds a
 * ContainerMapaSolicitacaoImagemNDVI holding a bounding box, a pixel size and a polygon text, all
 * taken from the stored boundary points of a physical plot. Like the other DAOs it relies on
 * AbstractDAO for SaveChanges, the column list and the TransactionDB, and opens one query object
 * per call inside a using block. The lookup by plot contract keeps its SQL in one private Prepare
 * method, which the sync and async versions share.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MapaSolicitacaoImagemNDVIDAO : AbstractDAO<MapaSolicitacaoImagemNDVI>
    {
        public MapaSolicitacaoImagemNDVIDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Persistence is done entirely by the base SaveChanges.
        /// </summary>
        public void Salvar(MapaSolicitacaoImagemNDVI MapaSolicitacaoImagemNDVI) 
        { 
            SaveChanges(MapaSolicitacaoImagemNDVI); 
        }
        public async Task SalvarAsync(MapaSolicitacaoImagemNDVI MapaSolicitacaoImagemNDVI) 
        { 
            await SaveChangesAsync(MapaSolicitacaoImagemNDVI); 
        }

        public List<MapaSolicitacaoImagemNDVI> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // No filter is applied, so all rows of the table are read.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM MAPASOLICITACAOIMAGEMNDVI
                               WHERE 1 = 1 ";

                return oSQL.Open<MapaSolicitacaoImagemNDVI>();
            }
        }

        public async Task<List<MapaSolicitacaoImagemNDVI>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM MAPASOLICITACAOIMAGEMNDVI
                               WHERE 1 = 1 ";

                return await oSQL.OpenAsync<MapaSolicitacaoImagemNDVI>(false);
            }
        }

        /// <summary>
        /// Shared by both GetListaPorTalhaoMonitorado methods so that their SQL and parameter
        /// binding cannot drift apart.
        /// </summary>
        private void PrepareSQLGetListaPorTalhaoMonitorado(ISQLQuery oSQL,
                                                           long IDContratoMonitoramentoTalhaoFisico)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                            FROM MAPASOLICITACAOIMAGEMNDVI
                           WHERE IDCONTRATOMONITORAMENTOTALHAOFISICO = @IDCONTRATOMONITORAMENTOTALHAOFISICO ";
            oSQL.ParamByName["IDCONTRATOMONITORAMENTOTALHAOFISICO"] = IDContratoMonitoramentoTalhaoFisico;
        }

        public List<MapaSolicitacaoImagemNDVI> GetListaPorTalhaoMonitorado(long IDContratoMonitoramentoTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetListaPorTalhaoMonitorado(oSQL, 
                                                      IDContratoMonitoramentoTalhaoFisico);

                return oSQL.Open<MapaSolicitacaoImagemNDVI>();
            }
        }

        public async Task<List<MapaSolicitacaoImagemNDVI>> GetListaPorTalhaoMonitoradoAsync(long IDContratoMonitoramentoTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetListaPorTalhaoMonitorado(oSQL, 
                                                      IDContratoMonitoramentoTalhaoFisico);

                return await oSQL.OpenAsync<MapaSolicitacaoImagemNDVI>(false);
            }
        }

        public async Task<List<MapaSolicitacaoImagemNDVI>> GetListaPorSituacaoAsync(MapaSolicitacaoStatus Situacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM MAPASOLICITACAOIMAGEMNDVI 
                               WHERE STATUS = @STATUS";
                // The enum is bound as its int value, which must match what the STATUS column
                // stores.
                oSQL.ParamByName["STATUS"] = (int)Situacao;

                return await oSQL.OpenAsync<MapaSolicitacaoImagemNDVI>(false);
            }
        }

        /// <summary>
        /// GEOMETRY builds a well-known-text polygon. The PONTOS set holds every boundary point
        /// with REP 1, plus the point flagged PONTOINICIO = 1 a second time with REP 2. STRING_AGG
        /// orders by REP and then ORDEM, so the start point is repeated at the end and closes the
        /// ring, as in POLYGON((a,b,c,a)). UNION keeps the repeated start point because its REP
        /// value differs. Each point is written latitude first, then longitude, separated by a
        /// space. If the plot has no points, GROUP BY yields no row and no container is read.
        /// </summary>
        public async Task<ContainerMapaSolicitacaoImagemNDVI> GetContainerMapaSolicitacaoImagemNDVIAsync(long IDTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The query uses PostgreSQL syntax: :: casts, STRING_AGG and a WITH inside a
                // subquery. In PostgreSQL, SUBSTR(x, 0, 11) keeps the first 10 characters, so a
                // latitude of -23.5505199 becomes -23.550519. BBOX joins minimum latitude, minimum
                // longitude, maximum latitude and maximum longitude with commas. WIDTH is 1024
                // times the longitude span times 100, cast to INT, and HEIGHT is the same for
                // latitude. A span of 0.005 degrees gives 1024 * 0.5 = 512.
                oSQL.SQL = @$"SELECT IDTALHAOFISICO,
                                     MIN(SUBSTR(LATITUDE, 0, 11)::NUMERIC)::TEXT || ',' || MIN(SUBSTR(LONGITUDE, 0, 11)::NUMERIC)::TEXT || ',' || MAX(SUBSTR(LATITUDE, 0, 11)::NUMERIC)::TEXT || ',' || MAX(SUBSTR(LONGITUDE, 0, 11)::NUMERIC)::TEXT AS BBOX,
                                     (1024 * ((MAX(SUBSTR(LONGITUDE, 0, 11)::FLOAT) - MIN(SUBSTR(LONGITUDE, 0, 11)::FLOAT)) * 100))::INT AS WIDTH,
                                     (1024 * ((MAX(SUBSTR(LATITUDE, 0, 11)::FLOAT) - MIN(SUBSTR(LATITUDE, 0, 11)::FLOAT)) * 100))::INT AS HEIGHT,
                                     (WITH PONTOS AS (SELECT SUBSTR(LATITUDE, 0, 11) || ' ' || SUBSTR(LONGITUDE, 0, 11) AS PONTO, 1 REP, ORDEM 
                                                FROM PROPRIEDADEPONTO
                                               WHERE IDTALHAOFISICO = PP.IDTALHAOFISICO
                                              UNION
                                              SELECT SUBSTR(LATITUDE, 0, 11) || ' ' || SUBSTR(LONGITUDE, 0, 11) AS PONTO, 2 REP, ORDEM 
                                                FROM PROPRIEDADEPONTO 
                                               WHERE IDTALHAOFISICO = PP.IDTALHAOFISICO
                                                 AND PONTOINICIO = 1)
                                      SELECT 'POLYGON((' || STRING_AGG(PONTOS.PONTO, ',' ORDER BY REP, ORDEM) || '))' FROM PONTOS) AS GEOMETRY
                                FROM PROPRIEDADEPONTO PP
                               WHERE PP.IDTALHAOFISICO = @IDTALHAOFISICO
                               GROUP BY PP.IDTALHAOFISICO";

                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;

                return await oSQL.OpenFirstOrDefaultAsync<ContainerMapaSolicitacaoImagemNDVI>(false);
            }
        }

        public async Task<MapaSolicitacaoImagemNDVI> GetUltimaSolicitacaoPorContratoMonitoramentoTalhaoFisicoAsync(long IDContratoMonitoramentoTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The row with the latest DATAFINAL wins and LIMIT 1 drops the rest; rows tied on
                // DATAFINAL have no defined order between them.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM MAPASOLICITACAOIMAGEMNDVI 
                               WHERE IDCONTRATOMONITORAMENTOTALHAOFISICO = @IDCONTRATOMONITORAMENTOTALHAOFISICO
                               ORDER BY DATAFINAL DESC 
                               LIMIT 1";

                oSQL.ParamByName["IDCONTRATOMONITORAMENTOTALHAOFISICO"] = IDContratoMonitoramentoTalhaoFisico;

                return await oSQL.OpenFirstOrDefaultAsync<MapaSolicitacaoImagemNDVI>(false);
            }
        }
    } 
}
