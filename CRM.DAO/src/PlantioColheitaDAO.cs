/*
 * Reads planting and harvest rows of PLANTIOCOLHEITA and the areas tied to them: TIPO 1 rows are
 * the plantings these queries read and TIPO 0 rows are harvests. Every public method opens its own
 * ISQLQuery from Contexto.Util.SQLQueryNewInstance with the instance's TransactionDB, sets the SQL
 * text and named parameters, and maps the result onto Plantiocolheita, a report container or a
 * scalar decimal. The using block disposes the query before the method returns. Sync and async
 * pairs reuse private Prepara helpers, so both variants send the same SQL. Callers pass -1 or null
 * as the "none" value for physical plot and variety ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for Plantiocolheita on top of AbstractDAO. The class keeps no state of its own
    /// beyond what the base constructor receives. Each query runs on the TransactionDB given here,
    /// or on none when it is left null.
    /// </summary>
    public class PlantioColheitaDAO : AbstractDAO<Plantiocolheita>
    {
        /// <summary>
        /// Both arguments are optional and are handed to the base unchanged. Every query helper
        /// below reads TransactionDB from the base.
        /// </summary>
        public PlantioColheitaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Fills oSQL with the lookup for the planted area of one planting key: link, season,
        /// physical plot and variety. It must run before Open, because Open reads both SQL and
        /// ParamByName.
        /// </summary>
        private void PreparaSQLGetAreaDoPlantioChave(ISQLQuery oSQL, long IDVinculoImobiliario, long IDSafra, long? IDVariedade, long? IDTalhaoFisico = null)
        {
            // The base text fixes link, season and TIPO 1. The two blocks below append exactly one
            // clause each, so a given key always yields a complete WHERE.
            oSQL.SQL = @"SELECT AREA FROM PLANTIOCOLHEITA 
	                            WHERE IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO 
	                            AND IDSAFRA = @IDSAFRA 
	                            AND TIPO = 1";
            oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
            oSQL.ParamByName["IDSAFRA"] = IDSafra;

            // Both null and -1 mean "no physical plot" and become IS NULL, because SQL "=" never
            // matches NULL. For example, IDTalhaoFisico -1 and IDVariedade 5 give "... AND
            // IDTALHAOFISICO IS NULL AND IDVARIEDADE = @IDVARIEDADE", with only IDVARIEDADE added
            // as a parameter.
            if (IDTalhaoFisico != null && IDTalhaoFisico != -1)
            {
                oSQL.SQL += " AND IDTALHAOFISICO = @IDTALHAOFISICO";
                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            }
            else
            {
                oSQL.SQL += " AND IDTALHAOFISICO IS NULL";
            }

            // Same rule for the variety. A -1 or null variety matches only rows whose IDVARIEDADE
            // is NULL, not every variety.
            if (IDVariedade != null && IDVariedade != -1)
            {
                oSQL.SQL += " AND IDVARIEDADE = @IDVARIEDADE";
                oSQL.ParamByName["IDVARIEDADE"] = IDVariedade;
            }
            else
            {
                oSQL.SQL += " AND IDVARIEDADE IS NULL";
            }
        }

        /// <summary>
        /// Builds the area lookup for a link. It returns either the whole property's AREATOTAL or
        /// the AREA of one physical plot bound to that link, depending on whether IDTalhaoFisico is
        /// -1.
        /// </summary>
        private void PreparaSQLGetAreaDaPropriedadeChave(ISQLQuery oSQL, long IDVinculoImobiliario, long IDTalhaoFisico)
        {
            // Each UNION branch tags its row with a constant flag: 0 for the property branch and 1
            // for the physical plot branch. The outer WHERE on FOO keeps one branch. Because the
            // flags differ, UNION's duplicate removal never merges a property row with a plot row.
            var sqlAreaTotal = @"SELECT AREATOTAL FROM (SELECT P.AREATOTAL, 0 AS TALHAOFISICO FROM VINCULOIMOBILIARIO VI
                                INNER JOIN PROPRIEDADE P ON VI.IDPROPRIEDADE = P.IDPROPRIEDADE WHERE VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                UNION
                                SELECT TF.AREA, 1 AS TALHAOFISICO FROM VINCULOIMOBILIARIOTALHAOFISICO VIF
                                INNER JOIN TALHAOFISICO TF ON VIF.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                            WHERE VIF.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO AND TF.IDTALHAOFISICO = @IDTALHAOFISICO) AS FOO WHERE TALHAOFISICO = @TALHAOFISICO";

            //Tu busca o talhaofisico como retorno -1 da lookup quando é o vinculo.
            if (IDTalhaoFisico == -1)
            {
                // Flag 0 picks the property's AREATOTAL through VINCULOIMOBILIARIO and
                // PROPRIEDADE.
                oSQL.ParamByName["TALHAOFISICO"] = 0;
            }
            else
            {
                // Any other id, including 0 or one not bound to the link, picks the plot branch.
                // When no VINCULOIMOBILIARIOTALHAOFISICO row matches, no row is returned.
                oSQL.ParamByName["TALHAOFISICO"] = 1;
            }

            // IDTALHAOFISICO is bound even when it is -1, since the text always references it. In
            // that case the plot branch simply finds no row, and the outer filter discards that
            // branch anyway.
            oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
            oSQL.SQL = sqlAreaTotal;
        }

        /// <summary>
        /// Sums the planted area (TIPO 1) of one physical plot for a season and variety. Several
        /// planting rows on the same plot add up; for example, 4.5 and 3.0 give 7.5.
        /// </summary>
        private void PreparaSQLAreaPlantioPorTalhaoFisico(ISQLQuery oSQL, long IDTalhaoFisico, long IDSafra, long? IDVariedade)
        {
            // The variety uses plain "=". A null IDVariedade therefore matches no row, and SUM
            // over no rows yields a single NULL rather than 0.
            var strSQL = @"SELECT SUM(P.AREA) FROM PLANTIOCOLHEITA P
                        INNER JOIN TALHAOFISICO TF ON P.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                        WHERE P.TIPO = 1 AND TF.IDTALHAOFISICO = @IDTALHAOFISICO 
                                        AND P.IDSAFRA = @IDSAFRA AND P.IDVARIEDADE = @IDVARIEDADE";

            oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDVARIEDADE"] = IDVariedade;
            oSQL.SQL = strSQL;
        }

        /// <summary>
        /// Lists the plantings recorded in service visits (ATENDIMENTO) of one partner on one
        /// property, ordered by season description.
        /// </summary>
        public async Task<List<Plantiocolheita>> GetListaPlantioColheitaPorPropriedadeAsync(long? IDParceiro, long? IDPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // PROPRIEDADE is LEFT JOINed, but the WHERE on PROPRIEDADE.IDPROPRIEDADE drops
                // every row without a property. Likewise, a null IDParceiro or IDPropriedade
                // compares with "=" and matches nothing, so the list comes back empty. TALHAO,
                // TALHAOFISICO and UNIDADEDEMEDIDA are joined but none of their columns are
                // selected.
                oSQL.SQL = @"SELECT PC.IDPLANTIOCOLHEITA,
                                     PC.IDSAFRA,
                                     PC.AREA,
                                     PC.IDATENDIMENTO,
                                     AT.IDUSUARIO, AT.IDPARCEIRO,
                                     PROPRIEDADE.IDPROPRIEDADE,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADE
                                 FROM ATENDIMENTO AT
                                 INNER JOIN PLANTIOCOLHEITA PC ON (AT.IDATENDIMENTO = PC.IDATENDIMENTO)
                                 LEFT JOIN VINCULOIMOBILIARIO VI ON PC.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                 INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PC.IDSAFRA)
                                 LEFT JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                 LEFT JOIN TALHAO ON (TALHAO.IDTALHAO = PC.IDTALHAO)
                                 LEFT JOIN UNIDADEDEMEDIDA UMA ON (PC.IDUNIDADEDEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA) 
                                 LEFT JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO) 
                                WHERE AT.IDPARCEIRO = @IDPARCEIRO
                                  AND PROPRIEDADE.IDPROPRIEDADE = @IDPROPRIEDADE
                                  AND TIPO = 1
                                ORDER BY SAFRA.DESCRICAO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                // Awaited inside the using block, so the query is disposed only after the rows
                // have been read.
                return await oSQL.OpenAsync<Plantiocolheita>(false);
            }
        }

        public async Task<Plantiocolheita> GetAsync(long IDPlantioColheita)
        {
           // Loads one row by primary key through the base class's generic lookup.
           return await this.GetGenericAsync(IDPlantioColheita);
        }
        
        /// <summary>
        /// Sync form of the planting-key area lookup; the SQL comes from
        /// PreparaSQLGetAreaDoPlantioChave.
        /// </summary>
        public decimal GetAreaDoPlantioChave(long IDVinculoImobiliario, long IDSafra,long? IDVariedade, long? IDTalhaoFisico = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetAreaDoPlantioChave(oSQL, IDVinculoImobiliario, IDSafra, IDVariedade, IDTalhaoFisico);
                // With no matching row, FirstOrDefault gives decimal's default, 0. A caller cannot
                // tell "no planting" from "zero area". With several matches the first row wins,
                // and with no ORDER BY which row that is depends on the database.
                return oSQL.Open<decimal>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Async twin of GetAreaDoPlantioChave. It builds the same SQL and keeps the same
        /// 0-when-missing result.
        /// </summary>
        public async Task<decimal> GetAreaDoPlantioChaveAsync(long IDVinculoImobiliario, long IDSafra, long? IDVariedade, long? IDTalhaoFisico = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetAreaDoPlantioChave(oSQL, IDVinculoImobiliario, IDSafra, IDVariedade, IDTalhaoFisico);
                return await oSQL.OpenFirstOrDefaultAsync<decimal>(false);
            }
        }

        /// <summary>
        /// Finds one planting row (TIPO 1) for the physical plot, season and variety carried by an
        /// activity. It returns null when nothing matches.
        /// </summary>
        public Plantiocolheita GetPlantioPorChaveCompleta(FluxoDeAtividadeAcompanhamentoAtividade atividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The select list comes from GetStringPersistableAttributes with alias P, so only
                // PLANTIOCOLHEITA columns are read and they map onto Plantiocolheita. The INNER
                // JOINs exclude rows whose plot, variety or product link is missing.
                oSQL.SQL = @"SELECT  " + GetStringPersistableAttributes("P") + @" FROM PLANTIOCOLHEITA P
                        INNER JOIN TALHAOFISICO TF ON P.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                        INNER JOIN VARIEDADE VR ON P.IDVARIEDADE = VR.IDVARIEDADE
                        INNER JOIN PRODUTO PROD ON VR.IDPRODUTO = PROD.IDPRODUTO 
                        WHERE P.TIPO = 1 AND TF.IDTALHAOFISICO = @IDTALHAOFISICO 
                                        AND P.IDSAFRA = @IDSAFRA AND PROD.IDPRODUTO = @IDVARIEDADE";
                oSQL.ParamByName["IDTALHAOFISICO"] = atividade.IDTalhaoFisico;
                oSQL.ParamByName["IDSAFRA"] = atividade.IDSafra;
                oSQL.ParamByName["IDVARIEDADE"] = atividade.IDVariedade;
                // Several matches yield the first one returned, in no fixed order.
                return oSQL.Open<Plantiocolheita>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Async twin of GetPlantioPorChaveCompleta with identical SQL and parameters.
        /// </summary>
        public async Task<Plantiocolheita> GetPlantioPorChaveCompletaAsync(FluxoDeAtividadeAcompanhamentoAtividade atividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT  " + GetStringPersistableAttributes("P") + @" FROM PLANTIOCOLHEITA P
                        INNER JOIN TALHAOFISICO TF ON P.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                        INNER JOIN VARIEDADE VR ON P.IDVARIEDADE = VR.IDVARIEDADE
                        INNER JOIN PRODUTO PROD ON VR.IDPRODUTO = PROD.IDPRODUTO 
                        WHERE P.TIPO = 1 AND TF.IDTALHAOFISICO = @IDTALHAOFISICO 
                                        AND P.IDSAFRA = @IDSAFRA AND PROD.IDPRODUTO = @IDVARIEDADE";
                oSQL.ParamByName["IDTALHAOFISICO"] = atividade.IDTalhaoFisico;
                oSQL.ParamByName["IDSAFRA"] = atividade.IDSafra;
                oSQL.ParamByName["IDVARIEDADE"] = atividade.IDVariedade;
                // The whole list is read and then the first element is taken, so null means no row
                // matched.
                var list = await oSQL.OpenAsync<Plantiocolheita>(false);
                return list.FirstOrDefault();
            }
        }

        /// <summary>
        /// Sync form of the per-plot planted area sum, built by
        /// PreparaSQLAreaPlantioPorTalhaoFisico.
        /// </summary>
        public decimal? GetAreaPlantioPorTalhaoFisico(long IDTalhaoFisico, long IDSafra, long? IDVariedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLAreaPlantioPorTalhaoFisico(oSQL, IDTalhaoFisico, IDSafra, IDVariedade);
                // decimal? keeps SUM's NULL, so "no planting" comes back as null instead of 0,
                // unlike GetAreaDoPlantioChave.
                return oSQL.Open<decimal?>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Async twin of GetAreaPlantioPorTalhaoFisico with the same nullable result.
        /// </summary>
        public async Task<decimal?> GetAreaPlantioPorTalhaoFisicoAsync(long IDTalhaoFisico, long IDSafra, long? IDVariedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLAreaPlantioPorTalhaoFisico(oSQL, IDTalhaoFisico, IDSafra, IDVariedade);
                return await oSQL.OpenFirstOrDefaultAsync<decimal?>(false);
            }
        }

        /// <summary>
        /// Reads the AREA stored on one TALHAO row; this is the plot's own area, not a sum of
        /// plantings. A missing plot gives 0.
        /// </summary>
        public decimal GetAreaPlanoPorIDTalhao(long IDTalhao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT AREA FROM TALHAO WHERE IDTALHAO = @IDTALHAO";
                oSQL.ParamByName["IDTALHAO"] = IDTalhao;
                return oSQL.Open<decimal>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Sync form of the property-or-plot area lookup. It builds inline the same SQL and
        /// parameters that PreparaSQLGetAreaDaPropriedadeChave produces, so any change to one must
        /// be copied to the other.
        /// </summary>
        public decimal GetAreaDaPropriedadeChave(long IDVinculoImobiliario, long IDTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT AREATOTAL FROM (SELECT P.AREATOTAL, 0 AS TALHAOFISICO FROM VINCULOIMOBILIARIO VI
                                INNER JOIN PROPRIEDADE P ON VI.IDPROPRIEDADE = P.IDPROPRIEDADE WHERE VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                UNION
                                SELECT TF.AREA, 1 AS TALHAOFISICO FROM VINCULOIMOBILIARIOTALHAOFISICO VIF
                                INNER JOIN TALHAOFISICO TF ON VIF.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                            WHERE VIF.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO AND TF.IDTALHAOFISICO = @IDTALHAOFISICO) AS FOO WHERE TALHAOFISICO = @TALHAOFISICO";

                //Tu busca o talhaofisico como retorno -1 da lookup quando é o vinculo.
                if (IDTalhaoFisico == -1)
                {
                    oSQL.ParamByName["TALHAOFISICO"] = 0;
                }
                else
                {
                    oSQL.ParamByName["TALHAOFISICO"] = 1;
                }

                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                // No row gives 0; for example, a plot id that is not bound to the link.
                return oSQL.Open<decimal>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Async twin of GetAreaDaPropriedadeChave; the text comes from the shared helper.
        /// </summary>
        public async Task<decimal> GetAreaDaPropriedadeChaveAsync(long IDVinculoImobiliario, long IDTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetAreaDaPropriedadeChave(oSQL, IDVinculoImobiliario, IDTalhaoFisico);
                return await oSQL.OpenFirstOrDefaultAsync<decimal>(false);
            }
        }

        /// <summary>
        /// Type 0 is the type GetSOLMERAColheita reads, and 1 is the type the planting queries read, so
        /// the default checks for a harvest. Only whether a row exists matters. The selected
        /// columns are not used.
        /// </summary>
        public bool ExisteColheitaDeOrigemPlantio(long iDParceiro, long iDSafra, long iDVinculoImobiliario, int TipoPlantioColheito = 0)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The INNER JOIN with ATENDIMENTO ties the row to a partner. A PLANTIOCOLHEITA row
                // without a visit is never counted, whatever its season, link and type.
                oSQL.SQL = @"SELECT C.IDPLANTIOCOLHEITA,
	                                C.TIPO,
                                    C.IDATENDIMENTO,
                                    C.IDSAFRA,
                                    C.IDVINCULOIMOBILIARIO,
                                    A.IDPARCEIRO
                                    FROM PLANTIOCOLHEITA C
                                        INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = C.IDATENDIMENTO
                                    WHERE A.IDPARCEIRO = @IDPARCEIRO
                                    AND C.IDSAFRA = @IDSAFRA
                                    AND C.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                    AND C.TIPO = @TIPO";

                oSQL.ParamByName["IDPARCEIRO"] = iDParceiro;
                oSQL.ParamByName["IDSAFRA"] = iDSafra;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = iDVinculoImobiliario;
                oSQL.ParamByName["TIPO"] = TipoPlantioColheito;

                // Any matching row makes the result true; zero rows give false.
                return oSQL.OpenFirstOrDefault<Plantiocolheita>() != null ? true : false;
            }
        }

        /// <summary>
        /// Loads the report data for one planting, with visit, partner, location, season, plot and
        /// complement details. Unlike GetSOLMERAColheita, it applies no TIPO filter.
        /// </summary>
        public List<ContainerSOLMERAPlantio> GetSOLMERAPlantio(long IDPlantio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // PRODUTIVIDADEPREVISTATOTAL is area times expected productivity per area; for
                // example, 10 and 60 give 600, and a NULL in either gives NULL. LOCAL is taken
                // from the link first and falls back to the visit's local through COALESCE. The
                // INNER JOINs (visit, user, partner, link, property, season) mean a planting
                // missing any of them yields an empty list.
                oSQL.SQL = @" SELECT 
						                        PR.IDPLANTIOCOLHEITA,
	                                            PR.IDATENDIMENTO,
	                                            PR.IDVINCULOIMOBILIARIO,
	                                            PR.IDSAFRA,
	                                            PRODUTO.DESCRICAO AS VARIEDADE, 
	                                            PR.IDTALHAOFISICO,
	                                            U.NOME AS USUARIO,
	                                            P.NOME AS PARCEIRO,
	                                            TA.DESCRICAO AS TIPODEATENDIMENTO,
	                                            AT.DATAINICIO,
                                                AT.HORAINICIO,
	                                            AT.CONTATO AS CONTATO,
	                                            PROPRIEDADE.DESCRICAO AS PROPRIEDADE,
		                                        AT.DATAINICIO AS DATAINICIOATENDIMENTO,
		                                        CIDADE.DESCRICAO AS CIDADE,
		                                        UNIDADEFEDERATIVA.SIGLA AS UF,
		                                        LOCAL.ENDERECO AS ENDERECO,
                                                LOCAL.BAIRRO AS BAIRRO,
                                                SAFRA.DESCRICAO AS SAFRA,
                                                'Plantio' AS ATIVIDADE,
                                                PR.OBSERVACAO AS OBSERVACAO,
                                                PR.PRODUTIVIDADEPREVISTA    ,
                                                ESTAGIO.DESCRICAO AS ESTADIOFENOLOGICO   ,
                                               PLANTIOCOMPLEMENTO.DATASEMEADURA DATASEMEADURA    ,
                                                STAND.DESCRICAO AS STAND     ,
                                                PLANTIOCOMPLEMENTO.SEMENTESPORMETRO,
                                                PLANTIOCOMPLEMENTO.PLANTASPORMETRO,
                                                PR.AREA AS AREAPLANTIO,
                                                PR.AREA * PR.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTATOTAL,
                                                PR.DATAINICIAL AS DATAINICIAL,
                                                PR.DATAFINAL AS DATAFINAL,
                                                TALHAOFISICO.NOME AS TALHAOFISICO,
                                                TALHAOFISICO.AREA AS AREATALHAOFISICO,
                                                UN.SIGLA AS UNAREATALHAOFISICO
                                            FROM 
						                        PLANTIOCOLHEITA PR INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = PR.IDATENDIMENTO
	                                            INNER JOIN USUARIO U ON U.IDUSUARIO = AT.IDUSUARIO
	                                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = AT.IDPARCEIRO
	                                            LEFT JOIN TIPODEATENDIMENTO TA ON TA.IDTIPODEATENDIMENTO = AT.IDTIPODEATENDIMENTO
	                                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PR.IDVINCULOIMOBILIARIO
	                                            INNER JOIN PROPRIEDADE  ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
		                                        INNER JOIN SAFRA ON (PR.IDSAFRA = SAFRA.IDSAFRA)
						                        LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PLANTIOCOMPLEMENTO ON PLANTIOCOMPLEMENTO.IDPLANTIOCOLHEITA = PR.IDPLANTIOCOLHEITA
						                        LEFT JOIN ESTAGIO ON ESTAGIO.IDESTAGIO = PLANTIOCOMPLEMENTO.IDESTAGIO
						                        LEFT JOIN STAND ON STAND.IDSTAND = PLANTIOCOMPLEMENTO.IDSTAND					    
		                                        LEFT JOIN LOCAL ON (COALESCE(VI.IDLOCAL, AT.IDLOCAL) = LOCAL.IDLOCAL)
						                        LEFT JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                                LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
		                                        LEFT JOIN TALHAOFISICO ON (PR.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
		                                        LEFT JOIN UNIDADEDEMEDIDA UN ON (TALHAOFISICO.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA)
                                                LEFT JOIN VARIEDADE VR ON PR.IDVARIEDADE = VR.IDVARIEDADE
						                        LEFT JOIN PRODUTO ON VR.IDPRODUTO = PRODUTO.IDPRODUTO
                                            WHERE 
						                        PR.IDPLANTIOCOLhEITA = @IDPLANTIOCOLHEITA
					                        ORDER BY 
                                                P.DESCRICAO, 
                                                AT.DATAINICIO DESC";
                // The list can hold more than one row if a LEFT JOINed table, such as the
                // complement, has several rows for this planting.
                oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantio;
                return oSQL.Open<ContainerSOLMERAPlantio>();
            }
        }

        /// <summary>
        /// Loads the report data for one harvest. WHERE TIPO = 0 makes an id that belongs to a
        /// planting return an empty list.
        /// </summary>
        public List<ContainerSOLMERAColheita> GetSOLMERAColheita(long IDColheita)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Numeric fields are concatenated with '' so they arrive as text. In standard SQL,
                // concatenating a NULL gives NULL, so an empty area, production, local or city
                // also blanks the combined strings. AREATALHAO joins plot name, area and unit,
                // such as "NAME - 12.5 ha". Here LOCAL comes only from the link, without the visit
                // fallback the planting report uses.
                oSQL.SQL = @" SELECT PLANTIOCOLHEITA.IDPLANTIOCOLHEITA, 
                                        PLANTIOCOLHEITA.TIPO,
                                        DATAINICIAL AS DATAINICIOCOLHEITA,
                                        DATAFINAL AS DATAFIMCOLHEITA, 
                                        ATENDIMENTO.DATAINICIO,
                                        PLANTIOCOLHEITA.AREA || ''  AS AREACOLHEITA,
                                        PRODUCAO || '' AS PRODUCAO,
                                        UMPROD.SIGLA AS UM_PROD,
                                        UMAREA.SIGLA AS UM_AREA,
                                        PLANTIOCOLHEITA.OBSERVACAO, 
                                        TALHAOFISICO.NOME,
                                        TALHAOFISICO.NOME || ' - ' || TALHAOFISICO.AREA || ' ' || UMAREA.SIGLA AS AREATALHAO,
                                        SAFRA.DESCRICAO AS SAFRA, 
                                        PRODUTO.DESCRICAO AS VARIEDADE,
                                        STAND.DESCRICAO AS STAND,
                                        PLANTIOCOLHEITACOMPLEMENTO.PLANTASPORMETRO,
                                        USUARIO.NOME AS USUARIO,
                                        PARCEIRO.NOME AS PARCEIRO,
                                        ATENDIMENTO.CONTATO,
                                        TIPODEATENDIMENTO.DESCRICAO AS TIPODEATENDIMENTO,
                                        PROPRIEDADE.DESCRICAO || ' - ' || LOCAL.DESCRICAO AS PROPRIEDADE,
                                        LOCAL.ENDERECO,
                                        LOCAL.BAIRRO,
                                        CIDADE.DESCRICAO || ' - ' || UNIDADEFEDERATIVA.SIGLA AS CIDADE,
                                        PLANTIOCOLHEITA.PRODUTIVIDADECOLHEITA || '' AS PRODUTIVIDADECOLHEITA 
                                    FROM PLANTIOCOLHEITA 
                                    INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO)
                                    INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA)
                                    INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO)
                                    INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)
                                    LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO ON (PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = PLANTIOCOLHEITACOMPLEMENTO.IDPLANTIOCOLHEITA)
                                    LEFT JOIN STAND ON (PLANTIOCOLHEITACOMPLEMENTO.IDSTAND = STAND.IDSTAND)
                                    LEFT JOIN VINCULOIMOBILIARIO ON (PLANTIOCOLHEITA.IDVINCULOIMOBILIARIO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                    LEFT JOIN PROPRIEDADE ON (VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                    LEFT JOIN LOCAL ON (VINCULOIMOBILIARIO.IDLOCAL = LOCAL.IDLOCAL)
                                    LEFT JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                    LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                    LEFT JOIN TALHAOFISICO ON (PLANTIOCOLHEITA.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                    LEFT JOIN VARIEDADE VR ON (PLANTIOCOLHEITA.IDVARIEDADE = VR.IDVARIEDADE)
                                    LEFT JOIN PRODUTO ON (VR.IDPRODUTO = PRODUTO.IDPRODUTO)
                                    LEFT JOIN TIPODEATENDIMENTO ON (ATENDIMENTO.IDTIPODEATENDIMENTO = TIPODEATENDIMENTO.IDTIPODEATENDIMENTO)
                                    LEFT JOIN UNIDADEDEMEDIDA UMAREA ON (PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAAREA = UMAREA.IDUNIDADEDEMEDIDA) 
                                    LEFT JOIN UNIDADEDEMEDIDA UMPROD ON (PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAPROD = UMPROD.IDUNIDADEDEMEDIDA) 
                                    WHERE TIPO = 0 AND PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                                    ORDER BY ATENDIMENTO.DATACADASTRO DESC";
                // ORDER BY DATACADASTRO only matters when joins multiply the single harvest row.
                oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDColheita;
                return oSQL.Open<ContainerSOLMERAColheita>();
            }
        }


        /// <summary>
        /// Sums AREAACOLHER of every harvest row linked to one activity follow-up through
        /// FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA.IDCOLHEITA.
        /// </summary>
        public decimal GetAreasDoPlantioFluxo(long IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The INNER JOINs with stage and registering user drop link rows whose stage or
                // user is missing. With no remaining rows, SUM returns a single NULL row.
                oSQL.SQL = @"SELECT sum(PC.AREAACOLHER)      
                                FROM FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA FAPR
                                    INNER JOIN FLUXODEATIVIDADEETAPA ETA ON ETA.IDFLUXODEATIVIDADEETAPA = FAPR.IDFLUXODEATIVIDADEETAPA
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = FAPR.IDUSUARIOCADASTRO
                                    INNER JOIN PLANTIOCOLHEITA PC ON PC.IDPLANTIOCOLHEITA = FAPR.IDCOLHEITA                           
                                WHERE FAPR.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO ";
                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
                // FirstOrDefault takes that single aggregate row as a non-nullable decimal.
                return oSQL.Open<decimal>().FirstOrDefault();
                
            }
        }

    }
}
