/*
 * Reads ProducaoColhidaPercentual rows by IDPARCEIRO, IDSAFRA and an optional
 * IDVINCULOIMOBILIARIO, and builds one large query that lists harvest-map locations for a season.
 * RegistroJaExiste and GetPorParceiroSafraAsync share PreparaSQLGetPorParceiroSafraVinculo, so the
 * existence check and the fetch filter the same way; the check only tests the first row for null.
 * PreparaSQLMapaColheita builds SQL fragments and splices each one's text into the next:
 * occurrences and inspections, then the latest forecast, then harvested totals, then per-link
 * harvests. The caller supplies the outer column list and ORDER BY, and binds the @IDSAFRA
 * parameter that every fragment uses.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ProducaoColhidaPercentualDAO : AbstractDAO<ProducaoColhidaPercentual>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO. The queries in this class
        /// call SQLQueryNewInstance() with no argument, so they do not receive the TransactionDB
        /// passed here.
        /// </summary>
        public ProducaoColhidaPercentualDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) 
        { 
        }

        /// <summary>
        /// True when at least one row matches the partner and season, and the link as well when one
        /// is given. With a null IDVinculoImobiliario the link column is not filtered, so a row for
        /// any link of that partner and season counts.
        /// </summary>
        public bool RegistroJaExiste(long iDParceiro, long iDSafra, long? IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                PreparaSQLGetPorParceiroSafraVinculo(oSQL, iDParceiro, iDSafra, IDVinculoImobiliario);
                return oSQL.OpenFirstOrDefault<ProducaoColhidaPercentual>() != null;
            }
        }

        /// <summary>
        /// Returns the first matching row, or null if none matches. The query has no ORDER BY, so
        /// when IDVinculoImobiliario is null and several links match, which row comes first is up
        /// to the database.
        /// </summary>
        public ProducaoColhidaPercentual GetPorParceiroSafraAsync(long iDParceiro, long iDSafra, long? IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                PreparaSQLGetPorParceiroSafraVinculo(oSQL, iDParceiro, iDSafra, IDVinculoImobiliario);
                return oSQL.OpenFirstOrDefault<ProducaoColhidaPercentual>();
            }
        }

        /// <summary>
        /// Overwrites any SQL already on oSQL and binds only the parameters that its text uses. It
        /// must therefore run before the caller opens the query.
        /// </summary>
        private void PreparaSQLGetPorParceiroSafraVinculo(ISQLQuery oSQL, long iDParceiro, long iDSafra, long? iDVinculoImobiliario)
        {
            oSQL.SQL = $@"SELECT {base.GetStringPersistableAttributes("PCC")} FROM PRODUCAOCOLHIDAPERCENTUAL PCC
                                WHERE PCC.IDPARCEIRO = @IDPARCEIRO AND PCC.IDSAFRA = @IDSAFRA";

            // The link condition and its parameter are added together, so @IDVINCULOIMOBILIARIO is
            // bound only when the text refers to it.
            if (iDVinculoImobiliario.HasValue)
            {
                oSQL.SQL += " AND PCC.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = iDVinculoImobiliario.Value;
            }

            oSQL.ParamByName["IDSAFRA"] = iDSafra;
            oSQL.ParamByName["IDPARCEIRO"] = iDParceiro;
        }

        /// <summary>
        /// Returns one row per distinct combination of link, partner, season, updated productivity
        /// and harvested amount, using the aliases below as column names. ORDER BY 2, 3 sorts by
        /// column position, which means partner and then season. Only locations that have
        /// coordinates come back.
        /// </summary>
        public List<ProducaoColhidaPercentual> GetLocaisProducaoDisponivelMapaColheitaAsync(long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {

                // string.Format returns the text unchanged while it contains no braces, so any
                // literal { or } added to these fragments would have to be written doubled.
                // PRODUTIVIDADE is the alias of the COLHEITAS subquery and P is the partner table
                // in the outer query.
                oSQL.SQL = string.Format(PreparaSQLMapaColheita(" PRODUTIVIDADE.IDVINCULOIMOBILIARIO\r\n" +
                                                  "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t , P.IDPARCEIRO AS IDPARCEIRO\r\n" +
                                                  "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t , SA.IDSAFRA AS IDSAFRA\r\n" +
                                                  "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t , PRODUTIVIDADE.PRODUTIVIDADEATUALIZADA AS PRODUCAOATUALIZDA\r\n" +
                                                  "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t , PRODUTIVIDADE.COLHIDO AS PRODUCAOCOLHIDA", "ORDER BY 2, 3", IDSafra));
                // This one binding supplies the value for every @IDSAFRA in the assembled text,
                // including the CTEs and the nested subqueries.
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                return oSQL.Open<ProducaoColhidaPercentual>();
            }
        }

        /// <summary>
        /// Returns SQL text only and binds nothing. COLUNASPARARETORNAR is placed after SELECT
        /// DISTINCT, and ORDER is appended verbatim after the final WHERE.
        /// </summary>
        private string PreparaSQLMapaColheita(string COLUNASPARARETORNAR, string ORDER, long IDSafra)
        {
            // Combines OCORRENCIAIDENTIFICADA and VISTORIA rows for the season, each with its
            // location and property. It keeps locations whose ATIVO is 1 or null and whose
            // ELIMINADO is 0 or null. UNION removes rows that are identical in every column.
            string OCORRENCIAS = "SELECT L.IDLOCAL,\r\n\t\t\t\t                                    O.IDVINCULOIMOBILIARIO, \r\n\t\t\t\t                                    VI.IDPROPRIEDADE, \r\n\t\t\t\t                                    O.DATACADASTRO, \r\n\t\t\t\t                                    O.PRODUTIVIDADEPREVISTA,\r\n\t\t\t\t                                    O.AREA,\r\n\t\t\t\t                                    O.IDSAFRA\r\n\t\t\t                                       FROM OCORRENCIAIDENTIFICADA O \r\n\t\t\t                                      INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = O.IDVINCULOIMOBILIARIO\r\n\t\t\t                                      INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL\r\n\t\t\t\t\t\t\t\t\t\t\t\t  INNER JOIN SAFRA S ON S.IDSAFRA = O.IDSAFRA AND O.IDSAFRA = @IDSAFRA\r\n\t\t\t                                      WHERE COALESCE(L.ATIVO, 1) = 1\r\n\t\t\t\t                                AND COALESCE(L.ELIMINADO, 0) = 0\r\n\t\t\t                                     UNION \r\n\t\t\t                                     SELECT L.IDLOCAL,\r\n\t\t\t\t                                    V.IDVINCULOIMOBILIARIO, \r\n\t\t\t\t                                    VI.IDPROPRIEDADE, \r\n\t\t\t\t                                    V.DATACADASTRO, \r\n\t\t\t\t                                    V.PRODUTIVIDADEPREVISTA,\r\n\t\t\t\t                                    V.AREA,\r\n\t\t\t\t                                    V.IDSAFRA\r\n\t\t\t                                       FROM VISTORIA V\r\n\t\t\t                                      INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO\r\n\t\t\t                                      INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL\r\n\t\t\t\t\t\t\t\t\t\t\t\t  INNER JOIN SAFRA S ON S.IDSAFRA = V.IDSAFRA AND V.IDSAFRA = @IDSAFRA\r\n\t\t\t                                      WHERE COALESCE(L.ATIVO, 1) = 1\r\n\t\t\t\t                                AND COALESCE(L.ELIMINADO, 0) = 0";

            // For each link and season, sums PRODUTIVIDADEPREVISTA over only the rows dated on the
            // latest DATACADASTRO for the same property, link, season and location. The correlated
            // subquery embeds the OCORRENCIAS text a second time. Example: an inspection of 30 on
            // day 1, plus an occurrence of 40 and an inspection of 20 on day 5, gives 60.
            string PRODUTIVIDADEPREVISTA = $@"SELECT DISTINCT OV.IDVINCULOIMOBILIARIO, 
					                                          OV.IDSAFRA, 
					                                          SUM(OV.PRODUTIVIDADEPREVISTA) AS PRODUTIVIDADEPREVISTA
				                                    FROM ({OCORRENCIAS}) OV
									INNER JOIN SAFRA S ON S.IDSAFRA = OV.IDSAFRA AND OV.IDSAFRA = @IDSAFRA
			                                           WHERE OV.DATACADASTRO = (SELECT MAX(DATACADASTRO) 
				                                                                  FROM ({OCORRENCIAS}) OCORRENCIAS_VISTORIAS
			                                            WHERE IDPROPRIEDADE = OV.IDPROPRIEDADE
			                                                AND IDVINCULOIMOBILIARIO = OV.IDVINCULOIMOBILIARIO
			                                                AND IDSAFRA = OV.IDSAFRA
			                                                AND IDLOCAL = OV.IDLOCAL)
			                                           GROUP BY 1, 2";

            // Harvested total per location and season. PLANTIOCOLHEITA supplies PRODUCAO and CARGA
            // supplies QUANTIDADELIQUIDA, each side filling the other column with NULL. COALESCE
            // takes whichever value is present and 0 when neither is. Because this is a UNION,
            // identical rows collapse into one before they are summed.
            string PRODUCAO = $@"SELECT PRO.IDLOCAL, 
		                               PRO.IDSAFRA, 
		                               SUM(COALESCE(PRODUCAO, QUANTIDADELIQUIDA, 0)) AS COLHIDO 
		                          FROM (SELECT L.IDLOCAL, 
			                               PC.IDSAFRA, 
			                               PC.PRODUCAO,
			                               NULL AS QUANTIDADELIQUIDA
			                          FROM PLANTIOCOLHEITA PC
			                         INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
			                         INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
					                 INNER JOIN SAFRA S ON S.IDSAFRA = PC.IDSAFRA AND PC.IDSAFRA = @IDSAFRA
			                        UNION
			                        SELECT CA.IDLOCAL, 
			                               CA.IDSAFRA, 
			                               NULL AS PRODUCAO,
			                               CA.QUANTIDADELIQUIDA
			                          FROM CARGA CA
			                         INNER JOIN SAFRA SA ON SA.IDSAFRA = CA.IDSAFRA AND CA.IDSAFRA = @IDSAFRA) PRO
		                          GROUP BY 2, 1";

            // Planned production is SUM(PRODUTIVIDADEPREVISTA * AREA) over type 1 PLANTIOCOLHEITA
            // rows. Updated production uses the PV forecast sum when there is one and falls back
            // to the planned value otherwise. Both are cast to two decimals. Example: one row of
            // 50 × 4 gives 200 planned; a PV sum of 180 makes the updated value 180. The inner
            // join on the unit goes through PC, so only links that have such a planting row
            // remain.
            string COLHEITAS = $@"SELECT V.IDLOCAL,
										V.IDVINCULOIMOBILIARIO,
										PC.IDSAFRA,
										UM.SIGLA AS UNIDADEDEMEDIDA,
										P.DESCRICAO AS PROPRIEDADE,
										P.LATITUDE,
										P.LONGITUDE,
										SUM(PC.PRODUTIVIDADEPREVISTA * PC.AREA)::NUMERIC(18,2) AS PRODUTIVIDADEPREVISTA,
										COALESCE(SUM(PV.PRODUTIVIDADEPREVISTA), SUM(PC.PRODUTIVIDADEPREVISTA * PC.AREA))::NUMERIC(18,2) AS PRODUTIVIDADEATUALIZADA,
										PRODUCAO.COLHIDO
									   FROM VINCULOIMOBILIARIO V
									   LEFT JOIN PLANTIOCOLHEITA PC ON PC.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
													   AND PC.IDSAFRA = @IDSAFRA
													   AND PC.TIPO = 1
									  INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = V.IDPROPRIEDADE
									  INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAPROD
									   LEFT JOIN ({PRODUTIVIDADEPREVISTA}) PV ON PV.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
															  AND PV.IDSAFRA = PC.IDSAFRA
									   LEFT JOIN ({PRODUCAO}) PRODUCAO ON PRODUCAO.IDLOCAL = V.IDLOCAL 
													 AND PRODUCAO.IDSAFRA = PC.IDSAFRA
									  GROUP BY 1, 2, 3, 4, 5, 6, 7, 10";

            // The outer query reaches locations through region and branch links whose DATATERMINO
            // is null or is today or later, then joins each location's partner and harvest
            // figures. Latitude and longitude are taken from the property first and from the
            // location otherwise, and both must be neither null nor empty. WHERE 1 = 1 lets every
            // condition start with AND.
            string SQL = $@"WITH OCORRENCIAS_VISTORIAS AS ({OCORRENCIAS}),
                                 PRODUTIVIDADE_PREVISTA AS ({PRODUTIVIDADEPREVISTA})
                            SELECT DISTINCT {COLUNASPARARETORNAR}
                                    FROM REGIAO R 
									 INNER JOIN REGIAOFILIAL RF ON RF.IDREGIAO = R.IDREGIAO AND COALESCE(RF.DATATERMINO, CURRENT_DATE) >= CURRENT_DATE
									 INNER JOIN FILIAL FI ON FI.IDFILIAL = RF.IDFILIAL
									 INNER JOIN LOCAL L ON L.IDFILIAL = FI.IDFILIAL
									 INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
									  LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
									 INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
									 INNER JOIN LOCAL LOFI ON LOFI.IDLOCAL = FI.IDLOCAL
									 INNER JOIN ({COLHEITAS}) PRODUTIVIDADE ON PRODUTIVIDADE.IDLOCAL = L.IDLOCAL
									 INNER JOIN SAFRA SA ON SA.IDSAFRA = PRODUTIVIDADE.IDSAFRA
                             WHERE 1 = 1  AND COALESCE(PRODUTIVIDADE.LATITUDE, L.LATITUDE) IS NOT NULL AND COALESCE(PRODUTIVIDADE.LATITUDE, L.LATITUDE) <> ''
					  AND COALESCE(PRODUTIVIDADE.LONGITUDE, L.LONGITUDE) IS NOT NULL AND COALESCE(PRODUTIVIDADE.LONGITUDE, L.LONGITUDE) <> ''  {ORDER} ";

            return SQL;
        }
    }
}
