/*
 * Builds and runs a PostgreSQL query for a harvest map report, returning forecast, harvested and
 * available production either aggregated per city or listed per location. Both public methods
 * delegate to PreparaSQLMapaColheita with the mode "CIDADE" or "LOCAL". That method assembles a
 * WITH clause from PreparaSQLWithsMapaColheita and a select list from
 * PreparaSQLCamposMapaColheita, which embeds the availability expression from
 * VerificarProducaoDisponivel, then picks joins and filters by mode and by whether harvest comes
 * from loads. Season and ID lists are formatted straight into the SQL text, and the season is also
 * bound as the IDSAFRA parameter that the PRODUTIVIDADE CTE reads.
 */
using CRM.Entidades;
using CRM.Entidades.container.RelatorioMapaColheita;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class RelatorioMapaColheitaDAO : AbstractDAO<ObjetoPontoDisponivelLocal>
    {
        /// <summary>
        /// In city mode each branch is joined to its own registered location, so the city reported
        /// is the branch's city rather than the cities of the locations it serves.
        /// </summary>
        private string JoinLocalDaFilial = "L.IDLOCAL = FI.IDLOCAL";
        /// <summary>
        /// In location mode every location whose IDFILIAL is the branch is joined, so each served
        /// location becomes its own row.
        /// </summary>
        private string JoinLocalPorFilial = "L.IDFILIAL = FI.IDFILIAL";
        /// <summary>
        /// This join is used in city mode with loads only. It works because the PRODUCAOCARGA
        /// CTE is grouped by IDFILIAL in that mode. With PRODUCAO, which only has IDLOCAL, the
        /// same join would fail to resolve PROD.IDFILIAL.
        /// </summary>
        private string JoinCargaPorFilial = "PROD.IDFILIAL = RF.IDFILIAL";
        /// <summary>
        /// Matches harvest totals to the location row; used whenever the harvest CTE is grouped by
        /// IDLOCAL, which is PRODUCAO in both modes and PRODUCAOCARGA in location mode.
        /// </summary>
        private string JoinCargaPorLocal = "PROD.IDLOCAL = L.IDLOCAL";

        public RelatorioMapaColheitaDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns city-level rows: the branches' own locations grouped by city, state, season and
        /// unit of measure, with summed forecasts, harvest and availability and a count of distinct
        /// locations.
        /// </summary>
        public List<ObjetoPontoDisponivelLocal> GetPontosCidadeProducaoDisponivel(long IDSafra, long[] IDsRegiao, long[] IDsFilial, long? IDCidade, SimNaoEnum ZerarProducao, OrigemProducaoColhida OrigemProducaoColhida)
        {
            // The query object is disposed when the block ends, after Open has already built the
            // list.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(null))
            {
                PreparaSQLMapaColheita(oSQL, IDSafra, IDsRegiao, IDsFilial, IDCidade, ZerarProducao, OrigemProducaoColhida, "CIDADE");
                return oSQL.Open<ObjetoPontoDisponivelLocal>();
            }
        }

        /// <summary>
        /// Returns rows per location reached through the requested regions and branches, ordered by
        /// producer name; SELECT DISTINCT drops repeated rows when a location is reached through
        /// more than one region link.
        /// </summary>
        public List<ObjetoPontoDisponivelLocal> GetPontosLocalProducaoDisponivel(long IDSafra, long[] IDsRegiao, long[] IDsFilial, long? IDCidade, SimNaoEnum ZerarProducao, OrigemProducaoColhida OrigemProducaoColhida)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(null))
            {
                PreparaSQLMapaColheita(oSQL, IDSafra, IDsRegiao, IDsFilial, IDCidade, ZerarProducao, OrigemProducaoColhida, "LOCAL");
                return oSQL.Open<ObjetoPontoDisponivelLocal>();
            }
        }

        private void PreparaSQLMapaColheita(ISQLQuery oSQL, long IDSafra, long[] IDsRegiao, long[] IDsFilial, long? IDCidade, SimNaoEnum ZerarProducao, OrigemProducaoColhida origemProducaoColhida, string IsPontosPor)
        {
            // Name of the CTE joined as PROD: PRODUCAOCARGA counts only non-cancelled loads, while
            // PRODUCAO adds planting harvest figures and load quantities together.
            var producao = origemProducaoColhida == OrigemProducaoColhida.Carga ? "PRODUCAOCARGA" : "PRODUCAO";

            // Placeholders {3} and {6} both take the season; a region-branch link counts only
            // while its end date is null or not yet past, and the LEFT JOINs keep locations with
            // no forecast or no harvest, leaving those columns null.
            oSQL.SQL = string.Format(@"WITH {0}
                            SELECT DISTINCT {1}
                              FROM REGIAO R 
                             INNER JOIN REGIAOFILIAL RF      ON RF.IDREGIAO            = R.IDREGIAO AND COALESCE(RF.DATATERMINO, CURRENT_DATE) >= CURRENT_DATE
                             INNER JOIN FILIAL FI            ON FI.IDFILIAL            = RF.IDFILIAL
                             INNER JOIN LOCAL L              ON {2}
                             INNER JOIN CIDADE C             ON C.IDCIDADE             = L.IDCIDADE
                              LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN PARCEIRO P           ON P.IDPARCEIRO           = L.IDPARCEIRO
                             INNER JOIN LOCAL LOFI           ON LOFI.IDLOCAL           = FI.IDLOCAL
                             INNER JOIN SAFRA SA             ON SA.IDSAFRA             = {3}
                              LEFT JOIN PRODUTIVIDADE        ON PRODUTIVIDADE.IDLOCAL  = L.IDLOCAL
                              LEFT JOIN {4} PROD      ON {5}  AND PROD.IDSAFRA = {6}
                             WHERE 
                                R.IDREGIAO IN ({7}) "
                            , PreparaSQLWithsMapaColheita(IDSafra, IsPontosPor)
                            , PreparaSQLCamposMapaColheita(IDSafra, IsPontosPor, ZerarProducao)
                            , IsPontosPor.Equals("CIDADE") ? JoinLocalDaFilial : JoinLocalPorFilial
                            , IDSafra
                            , producao
                            , IsPontosPor.Equals("CIDADE") && producao.Equals("PRODUCAOCARGA") ? JoinCargaPorFilial : JoinCargaPorLocal
                            , IDSafra
                            , string.Join(",", IDsRegiao));
            // Binds @IDSAFRA, which only the PRODUTIVIDADE CTE reads; every other season filter
            // has the number written into the text.
            oSQL.ParamByName["IDSAFRA"] = IDSafra;

            // An empty branch array adds no branch filter, so all branches of the selected regions
            // are included; the array must not be null because Length is read.
            if (IDsFilial.Length > 0)
            {
                oSQL.SQL += " AND FI.IDFILIAL IN (" + string.Join(",", IDsFilial) + ") ";
            }

            // Restricts the result to one city; the condition is appended only when a city is
            // given.
            if (IDCidade != null)
            {
                oSQL.SQL += string.Format(" AND ({0} IS NULL OR C.IDCIDADE = {1}) ", IDCidade, IDCidade);
            }

            // Appended last because the filters above are AND-ed onto the WHERE clause and must
            // come before GROUP BY. In city mode positions 1 to 4 are city ID, name, city-state
            // label and state code, ordered by city name; in location mode the order is producer,
            // then location ID, region, branch, city and city-state label.
            oSQL.SQL += IsPontosPor.Equals("CIDADE") ? "GROUP BY 1, 2, 3, 4, SA.DESCRICAO, PRODUTIVIDADE.UNIDADEDEMEDIDA ORDER BY 2" : "ORDER BY 6,1,2,3,4,5";
        }

        /// <summary>
        /// Returns the comma-separated CTE list placed after WITH. IsPontoPor only affects
        /// PRODUCAOCARGA: "LOCAL" groups loads by location, and any other value groups them by
        /// branch.
        /// </summary>
        private string PreparaSQLWithsMapaColheita(long IDSafra, string IsPontoPor = "LOCAL")
        {
            // Merges identified occurrences and inspections for the season on locations that are
            // active (null counts as active) and not eliminated; UNION collapses rows identical in
            // every column.
            var OCORRENCIAS_VISTORIAS    = string.Format(@"SELECT L.IDLOCAL,
                                                    O.IDVINCULOIMOBILIARIO, 
                                                    VI.IDPROPRIEDADE, 
                                                    O.DATACADASTRO, 
                                                    O.PRODUTIVIDADEPREVISTA,
                                                    O.AREA,
                                                    O.IDSAFRA
                                               FROM OCORRENCIAIDENTIFICADA O 
                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = O.IDVINCULOIMOBILIARIO
                                              INNER JOIN LOCAL L               ON L.IDLOCAL               = VI.IDLOCAL
                                              WHERE O.IDSAFRA = {0}
                                                AND COALESCE(L.ATIVO, 1) = 1
                                                AND COALESCE(L.ELIMINADO, 0) = 0
                                             UNION 
                                             SELECT L.IDLOCAL,
                                                    V.IDVINCULOIMOBILIARIO, 
                                                    VI.IDPROPRIEDADE, 
                                                    V.DATACADASTRO, 
                                                    V.PRODUTIVIDADEPREVISTA,
                                                    V.AREA,
                                                    V.IDSAFRA
                                               FROM VISTORIA V
                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
                                              INNER JOIN LOCAL L               ON L.IDLOCAL               = VI.IDLOCAL
                                              WHERE V.IDSAFRA = {1}
                                                AND COALESCE(L.ATIVO, 1) = 1
                                                AND COALESCE(L.ELIMINADO, 0) = 0", IDSafra, IDSafra);

            // Per property link and season, sums predicted productivity over only the rows
            // carrying the latest registration date for that property, link, season and location;
            // for example two rows on the latest date with 30 and 20 give 50, and older rows are
            // ignored.
            var PRODUTIVIDADE_PREVISTA    = string.Format(@"SELECT DISTINCT OV.IDVINCULOIMOBILIARIO, 
                                                              OV.IDSAFRA, 
                                                              SUM(OV.PRODUTIVIDADEPREVISTA) AS PRODUTIVIDADEPREVISTA
                                                FROM OCORRENCIAS_VISTORIAS OV
                                               WHERE OV.IDSAFRA = {0}
                                                 AND OV.DATACADASTRO = (SELECT MAX(DATACADASTRO) 
                                                                          FROM OCORRENCIAS_VISTORIAS
                                                                         WHERE IDPROPRIEDADE = OV.IDPROPRIEDADE
                                                                           AND IDVINCULOIMOBILIARIO = OV.IDVINCULOIMOBILIARIO
                                                                           AND IDSAFRA = OV.IDSAFRA
                                                                           AND IDLOCAL = OV.IDLOCAL)
                                               GROUP BY 1, 2", IDSafra);
           

            // Harvest per location and season: each inner row carries either a planting harvest
            // value or a load net quantity, so COALESCE picks whichever is set, and UNION ALL
            // keeps equal rows so all are summed. For example planting 100 plus loads of 40 and 40
            // gives 180.
            var PRODUCAO = string.Format(@"SELECT IDLOCAL, 
                                       IDSAFRA, 
                                       SUM(COALESCE(PRODUCAO, QUANTIDADELIQUIDA, 0)) AS COLHIDO 
                                  FROM (SELECT L.IDLOCAL, 
                                               PC.IDSAFRA, 
                                               PC.PRODUCAO,
                                               NULL AS QUANTIDADELIQUIDA
                                          FROM PLANTIOCOLHEITA PC
                                         INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
                                         INNER JOIN LOCAL L               ON L.IDLOCAL = VI.IDLOCAL
                                            WHERE 
                                                PC.IDSAFRA = {0}
                                        UNION ALL
                                        SELECT CA.IDLOCAL, 
                                               CA.IDSAFRA, 
                                               NULL AS PRODUCAO,
                                               CA.QUANTIDADELIQUIDA
                                          FROM CARGA CA
                                            WHERE 
                                                CA.IDSAFRA = {1}) PRO
                                    GROUP BY IDSAFRA, IDLOCAL", IDSafra, IDSafra);

            // Counts only loads with CANCELADO = 0, grouped by location in location mode and by
            // branch otherwise, which is what lets JoinCargaPorFilial resolve PROD.IDFILIAL.
            var PRODUCAOCARGA = IsPontoPor.Equals("LOCAL") ?
                                       string.Format(@"SELECT IDLOCAL, 
                                                IDSAFRA, 
                                                SUM(COALESCE(QUANTIDADELIQUIDA,0)) COLHIDO
                                        FROM CARGA
                                            WHERE 
                                                IDSAFRA = {0} AND CANCELADO = 0
                                        GROUP BY IDSAFRA, IDLOCAL", IDSafra)
                                      :
                                      string.Format(@"SELECT
	                                        IDFILIAL,
	                                        IDSAFRA,
	                                        SUM(COALESCE(QUANTIDADELIQUIDA, 0)) COLHIDO
                                        FROM CARGA
                                        WHERE
	                                        IDSAFRA = {0} AND CANCELADO = 0
                                        GROUP BY IDSAFRA, IDFILIAL", IDSafra);

            // Per location, season, unit, property and coordinates, the original forecast is the
            // sum of productivity times area over TIPO 1 planting rows that have a forecast, and
            // the updated forecast uses the summed PRODUTIVIDADE_PREVISTA values when any exist,
            // else the original. For example rows of 50 × 10 and 40 × 5 give 700, which becomes
            // 650 if PRODUTIVIDADE_PREVISTA sums to 650. The IS NOT NULL filter drops links with
            // no matching planting row.
            var PRODUTIVIDADE = @"SELECT V.IDLOCAL,
                                            PC.IDSAFRA,
                                            UM.SIGLA AS UNIDADEDEMEDIDA,
                                            P.DESCRICAO AS PROPRIEDADE,
                                            P.LATITUDE,
                                            P.LONGITUDE,
                                            SUM(PC.PRODUTIVIDADEPREVISTA * PC.AREA)::NUMERIC(18,2) AS PRODUTIVIDADEPREVISTA,
                                            COALESCE(SUM(PV.PRODUTIVIDADEPREVISTA), SUM(PC.PRODUTIVIDADEPREVISTA * PC.AREA))::NUMERIC(18,2) AS PRODUTIVIDADEATUALIZADA,
                                            MAX(PC.COLHEITAMULTIPLA) AS COLHEITAMULTIPLA
                                       FROM VINCULOIMOBILIARIO V
                                       LEFT JOIN PLANTIOCOLHEITA PC        ON PC.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO AND PC.IDSAFRA = @IDSAFRA AND PC.TIPO = 1
                                      INNER JOIN PROPRIEDADE P             ON P.IDPROPRIEDADE = V.IDPROPRIEDADE
                                      INNER JOIN UNIDADEDEMEDIDA UM        ON UM.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAPROD
                                       LEFT JOIN PRODUTIVIDADE_PREVISTA PV ON PV.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO AND PV.IDSAFRA = PC.IDSAFRA
                                      WHERE 
                                        PC.PRODUTIVIDADEPREVISTA IS NOT NULL
                                      GROUP BY 1, 2, 3, 4, 5, 6";

            // Lists the distinct locations that SP_LOCALPORUSUARIOHIERARQUIA returns for the
            // current user's ID, with the ID formatted into the text.
            var LOCAISCARTEIRA = string.Format(@"SELECT DISTINCT IDLOCAL FROM SP_LOCALPORUSUARIOHIERARQUIA({0})", Contexto.Instance.IDUsuario);

            // CTE order matters because in PostgreSQL a non-recursive CTE can reference only those
            // defined before it: PRODUTIVIDADE_PREVISTA reads OCORRENCIAS_VISTORIAS, and
            // PRODUTIVIDADE reads PRODUTIVIDADE_PREVISTA. All six are defined whichever one the
            // main query joins.
            return " OCORRENCIAS_VISTORIAS AS (" + OCORRENCIAS_VISTORIAS + "),\r\n" +
               "                       PRODUTIVIDADE_PREVISTA AS (" + PRODUTIVIDADE_PREVISTA + "),\r\n" +
               "                       PRODUCAO AS (" + PRODUCAO + "),\r\n" +
               "                       PRODUCAOCARGA AS (" + PRODUCAOCARGA + "),\r\n" +
               "                       PRODUTIVIDADE AS (" + PRODUTIVIDADE + "),\r\n" +
               "                       LOCAISCARTEIRA AS (" + LOCAISCARTEIRA + ")";
        }

        /// <summary>
        /// Returns the select list for the chosen mode; both shapes embed the same availability
        /// expression from VerificarProducaoDisponivel.
        /// </summary>
        private string PreparaSQLCamposMapaColheita(long IDSafra, string IsPontosPor, SimNaoEnum ZerarProducao)
        {
            if (IsPontosPor.Equals("CIDADE"))
            {
                // City mode aggregates: availability is computed per joined row and then summed,
                // so a city with locations available 380 and 500 shows 880; missing coordinates
                // and unit become empty strings.
                return @" C.IDCIDADE AS IDCIDADE, 
                    C.DESCRICAO AS CIDADE, 
                    C.DESCRICAO || ' - ' || UF.DESCRICAO AS CIDADEUF, 
                    UF.SIGLA AS UF, 
                    COALESCE(C.LONGITUDE, '') AS LONGITUDE,
                    COALESCE(C.LATITUDE, '') AS LATITUDE,
                    SA.DESCRICAO AS SAFRA,
                    SUM(PRODUTIVIDADE.PRODUTIVIDADEPREVISTA) AS PRODUTIVIDADEPREVISTA,
                    SUM(PRODUTIVIDADE.PRODUTIVIDADEATUALIZADA) AS PRODUTIVIDADEATUALIZADA,
                    SUM(PROD.COLHIDO) AS COLHIDO,
                    SUM(" + VerificarProducaoDisponivel(IDSafra, ZerarProducao) + @") AS DISPONIVEL,
                    COUNT(DISTINCT L.IDLOCAL) AS QTDELOCAIS,
                    COALESCE(PRODUTIVIDADE.UNIDADEDEMEDIDA, '') AS UNIDADEDEMEDIDA";
            }

            // Location mode keeps one row per location: coordinates come from the property
            // forecast row when present, else from the location, else an empty string; COLHIDO
            // stays null when PROD has no match.
            return @" L.IDLOCAL
                    , R.NOME AS REGIONAL
                    , LOFI.DESCRICAO AS FILIAL
                    , C.DESCRICAO AS CIDADE
                    , C.DESCRICAO || ' - ' || UF.DESCRICAO AS CIDADEUF
                    , P.NOME AS PRODUTOR
                    , L.DESCRICAO || ' - ' || L.ENDERECO AS LOCAL
                    , COALESCE(PRODUTIVIDADE.LATITUDE ,L.LATITUDE, '') AS LATITUDE
                    , COALESCE(PRODUTIVIDADE.LONGITUDE, L.LONGITUDE, '') AS LONGITUDE
                    , SA.DESCRICAO AS SAFRA
                    , PRODUTIVIDADE.PROPRIEDADE
                    , PRODUTIVIDADE.PRODUTIVIDADEPREVISTA
                    , PRODUTIVIDADE.PRODUTIVIDADEATUALIZADA
                    , PROD.COLHIDO AS COLHIDO
                    , " + VerificarProducaoDisponivel(IDSafra, ZerarProducao) + @" AS DISPONIVEL
                    , COALESCE(PRODUTIVIDADE.UNIDADEDEMEDIDA, '') AS UNIDADEDEMEDIDA";
        }

        /// <summary>
        /// Returns SQL expression text, not a value; city mode wraps it in SUM and location mode
        /// uses it as is, and it relies on the aliases L, PROD and PRODUTIVIDADE of the main query.
        /// </summary>
        private string VerificarProducaoDisponivel(long IDSafra, SimNaoEnum ZerarProducao)
        {
            if (ZerarProducao != SimNaoEnum.Sim)
            {
                // PROD is left-joined, so a location with no harvest counts as zero harvested. For
                // example, a forecast of 500 with nothing harvested gives 500, while 500 with 120
                // harvested gives 380.
                return "PRODUTIVIDADE.PRODUTIVIDADEATUALIZADA - COALESCE(PROD.COLHIDO, 0)";
            }
            else
            {

                // When ZerarProducao is Sim, a location with any planting record for the season
                // flagged COLHEITAMULTIPLA = 1 shows zero available instead of updated forecast
                // minus harvested. The subquery reduces all matching rows to a single value.
                return string.Format(@"CASE WHEN (SELECT MAX(COLHEITAMULTIPLA) FROM PLANTIOCOLHEITA MULTIPLA
                                        INNER JOIN VINCULOIMOBILIARIO VINC ON VINC.IDLOCAL = L.IDLOCAL
                                            WHERE MULTIPLA.IDVINCULOIMOBILIARIO = VINC.IDVINCULOIMOBILIARIO
                                            AND MULTIPLA.IDSAFRA = {0} AND COLHEITAMULTIPLA = 1) = 1 THEN 0 
                                ELSE PRODUTIVIDADE.PRODUTIVIDADEATUALIZADA - COALESCE(PROD.COLHIDO, 0) END", IDSafra);
            }
        }
    }
}
