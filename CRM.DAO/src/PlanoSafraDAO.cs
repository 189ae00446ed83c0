/*
 * Reads crop plans (PLANODEINSUMO rows, mapped as PlanoSafra) and builds crop-tracking report rows
 * by composing SQL text and handing it to a query object from Contexto.Util.SQLQueryNewInstance.
 * Each public method creates its own query bound to the DAO's TransactionDB, sets SQL, opens it
 * into a list or a single entity, and disposes it when the using block ends. Sync and async
 * variants either repeat the same SELECT or share a private static builder that only fills in
 * oSQL.SQL. Report methods prepend partner-portfolio SQL from ParceiroDAO, and the stands report
 * merges the results of two queries in memory.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using CRM.Entidades;
using CRM.Entidades.container;
using System.Linq;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Every query here interpolates its arguments straight into the SQL text, so a null long?
    /// argument is rendered as empty text and the comparison it feeds has no right-hand value;
    /// callers are expected to pass real IDs.
    /// </summary>
    public class PlanoSafraDAO : AbstractDAO<PlanoSafra>
    {
        /// <summary>
        /// Both arguments are optional and go to AbstractDAO; the TransactionDB kept there is
        /// handed to every SQLQueryNewInstance call below, so all queries of one DAO instance are
        /// created against the same transaction object.
        /// </summary>
        public PlanoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Lists a partner's crop plans by reaching them through ATENDIMENTO, so only plans tied to
        /// an attendance whose IDPARCEIRO matches are returned. There is no date filter, unlike the
        /// async variant.
        /// </summary>
        public List<PlanoSafra> GetListaPlanoSafra(long? IDParceiro)
        {
            // The using block disposes the query object once Open has returned the mapped list.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PRODUCAOTOTAL is area times expected productivity, e.g. AREA 100 and
                // PRODUTIVIDADEPREVISTA 60 give 6000; if either column is NULL the product is
                // NULL. CODIGO falls back to the crop description when the plan has no code of its
                // own. LEFT JOINs keep plans with no property link or unit, leaving those columns
                // NULL, while SAFRA and NIVELTECNOLOGICO are inner joins and drop plans without
                // them.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                     PLANODEINSUMO.IDNIVELTECNOLOGICO,
                                     NIVELTECNOLOGICO.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                     PROPRIEDADE.AREATOTAL AS AREAEMHECTARE,
                                     '' AS POTENCIALTOTALEMSACAS,
                                     '' AS POTENCIALTOTALEMHECTARE,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     '' as VALORTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO,
                                     UM.SIGLA AS UNIDADEDEMEDIDA
                                FROM ATENDIMENTO
                                INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO
                                LEFT JOIN UNIDADEDEMEDIDA UM ON PLANODEINSUMO.IDUNIDADEDEMEDIDAAREA = UM.IDUNIDADEDEMEDIDA
                                WHERE 
                                      ATENDIMENTO.IDPARCEIRO = {IDParceiro}";
                // Open maps each result row to PlanoSafra by the column aliases, which is why
                // IDPLANODEINSUMO is renamed IDPLANOSAFRA.
                return oSQL.Open<PlanoSafra>();
            }
        }

        /// <summary>
        /// Unlike GetListaPlanoSafra, this starts from PLANODEINSUMO and filters on its own
        /// IDPARCEIRO, so plans with no ATENDIMENTO row are included. It then narrows the rows to a
        /// registration-date window around each plan's validity period.
        /// </summary>
        public async Task<List<PlanoSafra>> GetListaPlanoSafraAsync(long? IDParceiro)
        {
            // Because the await sits inside the using block, the query object is disposed only
            // after OpenAsync has finished.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same column list as the synchronous query, so both variants map into identical
                // PlanoSafra fields; keep the two SELECTs in step when adding columns.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                     PLANODEINSUMO.IDNIVELTECNOLOGICO,
                                     NIVELTECNOLOGICO.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                     PROPRIEDADE.AREATOTAL AS AREAEMHECTARE,
                                     '' AS POTENCIALTOTALEMSACAS,
                                     '' AS POTENCIALTOTALEMHECTARE,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     '' as VALORTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO,
                                     UM.SIGLA AS UNIDADEDEMEDIDA
                                FROM PLANODEINSUMO 
                                LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO
                                LEFT JOIN UNIDADEDEMEDIDA UM ON PLANODEINSUMO.IDUNIDADEDEMEDIDAAREA = UM.IDUNIDADEDEMEDIDA
                                WHERE 
                                      PLANODEINSUMO.IDPARCEIRO = {IDParceiro}
                                        ";
                // The two branches express the same rule in two SQL date dialects: the web context
                // uses INTERVAL arithmetic, the other uses DATE() with modifier strings.
                // DATACADASTRO must fall between one year before DATAINICIOVIGENCIA and one year
                // after DATAFIMVIGENCIA. When either validity date is NULL, COALESCE substitutes
                // CURRENT_DATE for that bound, so a plan with neither date is kept only if it was
                // registered on the current day.
                if (Contexto.Instance.ContextoWeb())
                    oSQL.SQL += $" AND DATE(PLANODEINSUMO.DATACADASTRO) BETWEEN COALESCE(DATE(PLANODEINSUMO.DATAINICIOVIGENCIA - INTERVAL '1 year'), CURRENT_DATE) AND COALESCE(DATE(PLANODEINSUMO.DATAFIMVIGENCIA + INTERVAL '1 year'), CURRENT_DATE) ";
                else oSQL.SQL += $" AND DATE(PLANODEINSUMO.DATACADASTRO) BETWEEN COALESCE(DATE(PLANODEINSUMO.DATAINICIOVIGENCIA,'-1 YEAR'), CURRENT_DATE) AND COALESCE(DATE(PLANODEINSUMO.DATAFIMVIGENCIA,'+1 YEAR'), CURRENT_DATE) ";


                // The false argument is passed through to OpenAsync as the other async queries
                // here do.
                return await oSQL.OpenAsync<PlanoSafra>(false);
            }
        }

        /// <summary>
        /// Returns the plans used for crop outflow, filtered by partner, crop and property
        /// together. It selects SAFRA.DATAINICIO and DATAFIM and the raw PRODUTIVIDADEPREVISTA as
        /// QUANTIDADEPOTENCIAL, alongside the area-times-productivity total.
        /// </summary>
        public async Task<List<PlanoSafra>> GetListaPlanoSafraParaEscoamentoAsync(long? IDParceiro, long? IDSafra, long? IDPropriedade)
        {
            // The query object lives only for this call and is disposed after the awaited read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Although PROPRIEDADE is LEFT JOINed, the WHERE clause tests
                // PROPRIEDADE.IDPROPRIEDADE, so plans with no property link never satisfy it and
                // only plans on the requested property come back.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     PLANODEINSUMO.PRODUTIVIDADEPREVISTA AS QUANTIDADEPOTENCIAL,
                                     SAFRA.DATAINICIO AS DATAINICIO,
                                     PROPRIEDADE.IDPROPRIEDADE,
                                     PLANODEINSUMO.IDVINCULOIMOBILIARIO,
                                     SAFRA.DATAFIM AS DATAFIM
                                FROM ATENDIMENTO
                                INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                WHERE ATENDIMENTO.IDPARCEIRO = {IDParceiro}
                                AND SAFRA.IDSAFRA = {IDSafra}
                                AND PROPRIEDADE.IDPROPRIEDADE = {IDPropriedade}";
                // The result is awaited inside the using block so disposal follows completion of
                // the read.
                return await oSQL.OpenAsync<PlanoSafra>(false);
            }
        }

        /// <summary>
        /// Synchronous twin of GetListaPlanoSafraParaEscoamentoAsync with the same SQL; a change to
        /// one query has to be copied to the other.
        /// </summary>
        public List<PlanoSafra> GetListaPlanoSafraParaEscoamento(long? IDParceiro, long? IDSafra, long? IDPropriedade)
        {
            // Each call builds a fresh query object on the DAO's TransactionDB.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Filters on ATENDIMENTO.IDPARCEIRO, so plans reach the partner through their
                // attendance, and the property filter in WHERE removes rows whose left joins found
                // no property.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     PLANODEINSUMO.PRODUTIVIDADEPREVISTA AS QUANTIDADEPOTENCIAL,
                                     SAFRA.DATAINICIO AS DATAINICIO,
                                     PROPRIEDADE.IDPROPRIEDADE,
                                     PLANODEINSUMO.IDVINCULOIMOBILIARIO,
                                     SAFRA.DATAFIM AS DATAFIM
                                FROM ATENDIMENTO
                                INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                WHERE ATENDIMENTO.IDPARCEIRO = {IDParceiro}
                                AND SAFRA.IDSAFRA = {IDSafra}
                                AND PROPRIEDADE.IDPROPRIEDADE = {IDPropriedade}";
                // Returns one PlanoSafra per plan row matching all three IDs, mapped by the column
                // aliases.
                return  oSQL.Open<PlanoSafra>();
            }
        }

        /// <summary>
        /// Searches a partner's plans for a credit proposal by matching text q against the plan
        /// code, or against the crop description when the code is NULL.
        /// </summary>
        public List<PlanoSafra> GetListaPlanoSafraPropostaCredito(long? IDParceiro, string q)
        {
            // The query is disposed after Open returns the list.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Single quotes in q are doubled before it is placed inside the quoted pattern,
                // e.g. O'Brien becomes O''Brien. If q is null, q?.Replace yields null, which
                // interpolates as nothing, leaving the pattern '%%' that ILIKE matches against
                // every non-null code. All joins are inner, so only plans with a property, crop
                // and technology level are listed.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                     PLANODEINSUMO.IDNIVELTECNOLOGICO,
                                     NIVELTECNOLOGICO.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                     PROPRIEDADE.AREATOTAL AS AREAEMHECTARE,
                                     '' AS POTENCIALTOTALEMSACAS,
                                     '' AS POTENCIALTOTALEMHECTARE,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     '' as VALORTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO
                                FROM ATENDIMENTO
                                INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO
                                WHERE ATENDIMENTO.IDPARCEIRO = {IDParceiro} AND COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) ILIKE'%{q?.Replace("'", "''")}%' ";
                // Open maps the matched rows straight to PlanoSafra without further filtering.
                return oSQL.Open<PlanoSafra>();
            }
        }

        /// <summary>
        /// Lists the plans linked to a credit proposal; the SQL comes from
        /// PreparaSQLGetListaPlanoSafraPorProposta so the sync and async forms cannot drift apart.
        /// </summary>
        public List<PlanoSafra> GetListaPlanoSafraPorProposta(long? IDPropostaCredito)
        {
            // The builder only sets oSQL.SQL, so the query must be created here and opened after
            // it.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Must run before Open, since the builder is what fills the SQL text.
                PreparaSQLGetListaPlanoSafraPorProposta(IDPropostaCredito, oSQL);
                // Returns every plan row reached through a PROPOSTACREDITOVINCULO link for the
                // proposal.
                return oSQL.Open<PlanoSafra>();
            }
        }

        /// <summary>
        /// Async counterpart of GetListaPlanoSafraPorProposta using the same shared SQL builder.
        /// </summary>
        public async Task<List<PlanoSafra>> GetListaPlanoSafraPorPropostaAsync(long? IDPropostaCredito)
        {
            // Disposed only after the awaited read completes.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Fills oSQL.SQL before the await below executes it.
                PreparaSQLGetListaPlanoSafraPorProposta(IDPropostaCredito, oSQL);
                // Passes false to OpenAsync, matching the other async reads.
                return await oSQL.OpenAsync<PlanoSafra>(false);
            }
        }

        /// <summary>
        /// Static and side-effect free apart from writing oSQL.SQL; it opens nothing, so the caller
        /// owns execution and disposal.
        /// </summary>
        private static void PreparaSQLGetListaPlanoSafraPorProposta(long? IDPropostaCredito, ISQLQuery oSQL)
        {
            // Plans are found through PROPOSTACREDITOVINCULO rows, so a plan linked twice to the
            // same proposal appears twice. Inner joins to property, crop and technology level drop
            // plans missing any of them, and ATENDIMENTO is required as well.
            oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                     PLANODEINSUMO.IDNIVELTECNOLOGICO,
                                     NIVELTECNOLOGICO.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                     PROPRIEDADE.AREATOTAL AS AREAEMHECTARE,
                                     '' AS POTENCIALTOTALEMSACAS,
                                     '' AS POTENCIALTOTALEMHECTARE,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     '' as VALORTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO
                                FROM ATENDIMENTO
                                INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                INNER JOIN PROPOSTACREDITOVINCULO PCV ON PCV.IDPLANODEINSUMO = PLANODEINSUMO.IDPLANODEINSUMO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO
                                WHERE PCV.IDPROPOSTACREDITO = {IDPropostaCredito}";
        }

        /// <summary>
        /// Lists a partner's plans on one property, also returning PROPRIEDADE.IDPROPRIEDADE and
        /// the plan's own AREA next to the computed production total.
        /// </summary>
        public async Task<List<PlanoSafra>> GetListaPlanoSafraPorPropriedadeAsync(long? IDParceiro, long? IDPropriedade)
        {
            // A new query object per call, disposed after the awaited read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Every join is inner, so a plan appears only if it has an attendance for the
                // partner, a property link, a crop and a technology level. PRODUCAOTOTAL is AREA
                // times PRODUTIVIDADEPREVISTA, e.g. 25 times 50 gives 1250.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO as IDPLANOSAFRA,
                                     PLANODEINSUMO.IDSAFRA,
                                     SAFRA.DESCRICAO AS SAFRADESCRICAO,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                     PLANODEINSUMO.IDNIVELTECNOLOGICO,
                                     NIVELTECNOLOGICO.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                     PROPRIEDADE.AREATOTAL AS AREAEMHECTARE,
                                     (PLANODEINSUMO.AREA * PLANODEINSUMO.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
                                     PLANODEINSUMO.POTENCIALDECOMPRATOTAL,
                                     COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO,
                                     PROPRIEDADE.IDPROPRIEDADE,
                                     PLANODEINSUMO.AREA
                                FROM ATENDIMENTO
                                INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                                INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO
                                WHERE ATENDIMENTO.IDPARCEIRO = {IDParceiro}
	                              AND PROPRIEDADE.IDPROPRIEDADE = {IDPropriedade}";
                // Maps the rows to PlanoSafra, with PROPRIEDADEDESCRICAO and AREAEMHECTARE coming
                // from the property.
                return await oSQL.OpenAsync<PlanoSafra>(false);
            }
        }

        /// <summary>
        /// Builds the single-plan lookup used by both GetPlanoSafra and GetPlanoSafraAsync; it
        /// takes a non-nullable long, so the ID is always interpolated as a number.
        /// </summary>
        private static void PrepareGetSQL(long IDPlanoSafra, ISQLQuery oSQL)
        {
            // Adds attendance details (partner, place, address, attendance type) and the crop's
            // IDCULTURA to the plan columns. TIPODEATENDIMENTO, VINCULOIMOBILIARIO and PROPRIEDADE
            // are left joins, while SAFRA and NIVELTECNOLOGICO must exist for the plan to be
            // found.
            oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO AS IDPLANOSAFRA,
                                 ATENDIMENTO.IDPARCEIRO,
                                 ATENDIMENTO.IDLOCAL,
                                 ATENDIMENTO.ENDERECO,
                                 ATENDIMENTO.IDTIPODEATENDIMENTO,
                                 TIPODEATENDIMENTO.DESCRICAO,
                                 SAFRA.IDCULTURA,
                                 PLANODEINSUMO.IDSAFRA,
                                 SAFRA.DESCRICAO,
                                 COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO
                            FROM ATENDIMENTO
                            LEFT JOIN TIPODEATENDIMENTO ON TIPODEATENDIMENTO.IDTIPODEATENDIMENTO = ATENDIMENTO.IDTIPODEATENDIMENTO
                           INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                            LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                            LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                           INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                           INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO 
                           WHERE IDPLANODEINSUMO = {IDPlanoSafra}";
        }

        /// <summary>
        /// Loads one plan by its ID through the shared PrepareGetSQL text.
        /// </summary>
        public PlanoSafra GetPlanoSafra(long IDPlanoSafra)
        {
            // The query is disposed when OpenFirstOrDefault returns.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Sets the SQL that OpenFirstOrDefault then executes.
                PrepareGetSQL(IDPlanoSafra, oSQL);
                // Only the first mapped row is returned; the ID filter targets one plan.
                return oSQL.OpenFirstOrDefault<PlanoSafra>();
            }
        }

        /// <summary>
        /// Async form of GetPlanoSafra over the same PrepareGetSQL text.
        /// </summary>
        public async Task<PlanoSafra> GetPlanoSafraAsync(long IDPlanoSafra)
        {
            // Disposed after the awaited single-row read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Shared builder keeps this query identical to the synchronous lookup.
                PrepareGetSQL(IDPlanoSafra, oSQL);
                // Returns the first mapped row from the awaited read.
                return await oSQL.OpenFirstOrDefaultAsync<PlanoSafra>(false);
            }
        }

        /// <summary>
        /// Loads several plans at once with the same columns and joins as PrepareGetSQL, but
        /// selecting by a list of IDs.
        /// </summary>
        public async Task<List<PlanoSafra>> GetPlanoSafraByIDsAsync(List<long> IDsPlanoSafra)
        {
            // One query object serves the whole batch.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are joined into a comma list, e.g. [3, 8] gives IN (3,8); an empty list
                // would leave IN () with nothing inside, so callers pass at least one ID.
                oSQL.SQL = $@"SELECT PLANODEINSUMO.IDPLANODEINSUMO AS IDPLANOSAFRA,
                                 ATENDIMENTO.IDPARCEIRO,
                                 ATENDIMENTO.IDLOCAL,
                                 ATENDIMENTO.ENDERECO,
                                 ATENDIMENTO.IDTIPODEATENDIMENTO,
                                 TIPODEATENDIMENTO.DESCRICAO,
                                 SAFRA.IDCULTURA,
                                 PLANODEINSUMO.IDSAFRA,
                                 SAFRA.DESCRICAO,
                                 COALESCE(PLANODEINSUMO.CODIGO, SAFRA.DESCRICAO) AS CODIGO
                            FROM ATENDIMENTO
                            LEFT JOIN TIPODEATENDIMENTO ON TIPODEATENDIMENTO.IDTIPODEATENDIMENTO = ATENDIMENTO.IDTIPODEATENDIMENTO
                           INNER JOIN PLANODEINSUMO ON PLANODEINSUMO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                            LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = PLANODEINSUMO.IDVINCULOIMOBILIARIO
                            LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                           INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANODEINSUMO.IDSAFRA
                           INNER JOIN NIVELTECNOLOGICO ON NIVELTECNOLOGICO.IDNIVELTECNOLOGICO = PLANODEINSUMO.IDNIVELTECNOLOGICO 
                           WHERE IDPLANODEINSUMO IN ({string.Join(",", IDsPlanoSafra)})";
                // Returns one PlanoSafra per matching plan, in whatever order the database yields.
                return await oSQL.OpenAsync<PlanoSafra>(false);
            }
        }


       
        /// <summary>
        /// Lists the crops present in the plans of partners in the given professionals' portfolio,
        /// limited to IDsSafra, one row per crop and area unit.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica> GetLista_RelatorioComBaseEmAssistenciaTecnica( List<long> IDsProfissionais, List<long> IDsSafra)
        {
            // The query object is disposed after Open.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The prefix from ParceiroDAO.GetSQLCarteiraParceirosPorUsuarios must supply a
                // PARCEIROS relation, since the SELECT that follows reads from it. GROUP BY with
                // no aggregate collapses the plans into distinct crop, description and unit
                // triples, so a crop planned in two area units yields two rows. IDsSafra is joined
                // like the batch lookup and needs at least one ID.
                oSQL.SQL = $@"

                        {new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(IDsProfissionais, "")}

                                SELECT 
                                    PL.IDSAFRA,
                                    S.DESCRICAO AS SAFRADESCRICAO,
                                    UM.SIGLA AS UNIDADEDEMEDIDA

                                FROM PLANODEINSUMO PL
								                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PL.IDPARCEIRO
                                INNER JOIN SAFRA S ON S.IDSAFRA = PL.IDSAFRA
                                LEFT JOIN UNIDADEDEMEDIDA UM ON PL.IDUNIDADEDEMEDIDAAREA = UM.IDUNIDADEDEMEDIDA
                                WHERE 
                                    PL.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                                    AND S.IDSAFRA IN ({String.Join(",",IDsSafra) })
                                GROUP BY PL.IDSAFRA, S.DESCRICAO, UM.SIGLA";

                // Maps the distinct triples to ContainerAcompanhamentoSafraAssistTecnica.
                return oSQL.Open<ContainerAcompanhamentoSafraAssistTecnica>();
            }
        }


        /// <summary>
        /// Builds the planting summary for one crop: total planned area from the portfolio's plans
        /// against the summed area of PLANTIOCOLHEITA rows with TIPO = 1.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica_Plantio> GetListaPlantio_RelatorioComBaseEmAssistenciaTecnica(List<long> IDsProfissionais, long IDSafra)
        {
            // Disposed once the report rows are read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The PLANTIO subquery sums PLANTIOCOLHEITA.AREA per crop for portfolio partners
                // and crops whose ATIVO is 1 or NULL, giving one row per IDSAFRA, so joining it
                // does not multiply the plan rows. Example: plans of 40 and 60 give AREATOTAL 100
                // beside a PLANTADO of, say, 75. When nothing matches the subquery, PLANTADO is
                // NULL.
                oSQL.SQL = $@"

                        {new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(IDsProfissionais, "")}

                            SELECT 

                                    SUM(PL.AREA) AS AREATOTAL,
				                    PLANTIO.PLANTADO,
                                    UM.SIGLA AS UNIDADEDEMEDIDA

                                FROM PLANODEINSUMO PL
								                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PL.IDPARCEIRO
                                INNER JOIN SAFRA S ON S.IDSAFRA = PL.IDSAFRA
                                LEFT JOIN UNIDADEDEMEDIDA UM ON PL.IDUNIDADEDEMEDIDAAREA = UM.IDUNIDADEDEMEDIDA
                        LEFT JOIN (

                             SELECT 

                                             PLANTIOCOLHEITA.IDSAFRA,SUM(PLANTIOCOLHEITA.AREA) AS PLANTADO

                               FROM PLANTIOCOLHEITA
                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                              INNER JOIN PARCEIROS ON ATENDIMENTO.IDPARCEIRO = PARCEIROS.IDPARCEIRO 
                                                                  
                              INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA
                              WHERE TIPO = 1 
				
                                AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                            GROUP BY 1
                        ) PLANTIO ON PLANTIO.IDSAFRA = S.IDSAFRA
                                WHERE 
                                    PL.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                                    AND S.IDSAFRA IN ({ IDSafra})
                                GROUP BY PL.IDSAFRA, S.DESCRICAO, UM.SIGLA, PLANTIO.PLANTADO";
                // Returns one row per crop and area unit, since both are grouping keys.
                return oSQL.Open<ContainerAcompanhamentoSafraAssistTecnica_Plantio>();
            }
        }

        /// <summary>
        /// Harvest counterpart of the planting summary, summing PLANTIOCOLHEITA rows with TIPO = 0
        /// as COLHIDO against the planned area.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica_Colheita> GetListaColheita_RelatorioComBaseEmAssistenciaTecnica(List<long> IDsProfissionais, long IDSafra)
        {
            // The query object is scoped to this call.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Structure matches the planting query apart from the TIPO filter and the COLHIDO
                // alias. The subquery groups by crop only, so each plan row meets at most one
                // COLHEITA row and SUM(PL.AREA) is not inflated. The PARCEIROS prefix from
                // ParceiroDAO limits both the plans and the harvest records to the same portfolio.
                oSQL.SQL = $@"

                        {new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(IDsProfissionais, "")}

                            SELECT 

                                    SUM(PL.AREA) AS AREATOTAL,
				                    COLHEITA.COLHIDO,
                                    UM.SIGLA AS UNIDADEDEMEDIDA

                                FROM PLANODEINSUMO PL
								                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PL.IDPARCEIRO
                                INNER JOIN SAFRA S ON S.IDSAFRA = PL.IDSAFRA
                                LEFT JOIN UNIDADEDEMEDIDA UM ON PL.IDUNIDADEDEMEDIDAAREA = UM.IDUNIDADEDEMEDIDA
                        LEFT JOIN (

                             SELECT 

                                             PLANTIOCOLHEITA.IDSAFRA,SUM(PLANTIOCOLHEITA.AREA) AS COLHIDO

                               FROM PLANTIOCOLHEITA
                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                              INNER JOIN PARCEIROS ON ATENDIMENTO.IDPARCEIRO = PARCEIROS.IDPARCEIRO 
                                                                  
                              INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA
                              WHERE TIPO = 0 
				
                                AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                            GROUP BY 1
                        ) COLHEITA ON COLHEITA.IDSAFRA = S.IDSAFRA
                                WHERE 
                                    PL.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                                    AND S.IDSAFRA IN ({ IDSafra})
                                GROUP BY PL.IDSAFRA, S.DESCRICAO, UM.SIGLA, COLHEITA.COLHIDO";
                // Returns the harvest rows mapped to
                // ContainerAcompanhamentoSafraAssistTecnica_Colheita.
                return oSQL.Open<ContainerAcompanhamentoSafraAssistTecnica_Colheita>();
            }
        }

        /// <summary>
        /// Sums the area per stand recorded on PLANTIOCOLHEITA rows with TIPO = 0 for the crop and
        /// the current company group, then stamps each stand row with the portfolio's planned area
        /// from a second query.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica_Stands> GetListaStands_RelatorioComBaseEmAssistenciaTecnica(List<long> profissionais, long IDSafra)
        {
            // This query stays open while the second query runs below, each on its own query
            // object.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Inner joins to ATENDIMENTO and PARCEIROS require a PLANTIOCOLHEITA row for every
                // stand kept, and the WHERE on PC.TIPO and SAFRA removes rows the LEFT JOINs
                // filled with NULLs. The GROUP BY positions 1 to 4 are stand ID, stand name, crop
                // ID and crop description. STAND.IDGRUPOEMPRESARIAL ties the result to
                // Contexto.Instance.IDGrupoEmpresarial.
                oSQL.SQL = $@"

                    {new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(profissionais, "")}
                    SELECT STAND.IDSTAND, STAND.DESCRICAO AS STAND, SAFRA.IDSAFRA, SAFRA.DESCRICAO AS SAFRADESCRICAO, SUM(PC.AREA) AS AREA
                        FROM STAND
                                LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PCC ON PCC.IDSTAND = STAND.IDSTAND  
                                LEFT JOIN PLANTIOCOLHEITA PC ON PCC.IDPLANTIOCOLHEITA = PC.IDPLANTIOCOLHEITA 
                                INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PC.IDATENDIMENTO
                                INNER JOIN PARCEIROS ON ATENDIMENTO.IDPARCEIRO = PARCEIROS.IDPARCEIRO
                                LEFT JOIN SAFRA ON SAFRA.IDSAFRA = PC.IDSAFRA
                                WHERE PC.TIPO = 0
                                    AND SAFRA.IDSAFRA IN ({IDSafra})
                                    AND STAND.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                            GROUP BY 1, 2, 3, 4";
                // Reads the per-stand rows before the planned totals are merged into them.
                var list = oSQL.Open<ContainerAcompanhamentoSafraAssistTecnica_Stands>();
                // Runs the planned-area query with the same professionals and crop, returning one
                // row per area unit.
                var list1 = GetListaStandsPlanoInsumo_RelatorioComBaseEmAssistenciaTecnica(profissionais, IDSafra);
                // Every stand row receives the same planned total, since the value does not depend
                // on the stand.
                foreach (var l in list)
                {
                    // Only the first planned-area row is used, so with plans in two units the
                    // second unit's total is not shown; with no planned rows the total becomes 0.
                    l.AreaTotal = list1.FirstOrDefault()?.AreaTotal ?? 0;
                    // Takes the unit from the same first row, leaving it null when the planned
                    // query returned nothing.
                    l.UnidadeDeMedida = list1.FirstOrDefault()?.UnidadeDeMedida;
                }
                // Returns the stand rows now carrying both their own area and the crop's planned
                // total.
                return list;
            }
        }

        /// <summary>
        /// Computes the portfolio's planned area for one crop, used by the stands report as the
        /// total to compare against.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica_Stands> GetListaStandsPlanoInsumo_RelatorioComBaseEmAssistenciaTecnica(List<long> profissionais, long IDSafra)
        {
            // Its own query object, disposed after Open.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // GROUP BY 2 groups on the unit sigla, so each area unit gets its own summed row,
                // e.g. plans of 30 and 20 in one unit and 10 in another give rows of 50 and 10.
                // The PARCEIROS prefix limits plans to the portfolio.
                oSQL.SQL = $@"
                        {new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(profissionais, "")}
                        SELECT 
                        SUM(PL.AREA) AS AREATOTAL, UM.SIGLA AS UNIDADEDEMEDIDA
                        FROM PLANODEINSUMO PL 
                                LEFT JOIN UNIDADEDEMEDIDA UM ON PL.IDUNIDADEDEMEDIDAAREA = UM.IDUNIDADEDEMEDIDA
                                WHERE PL.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                                    AND PL.IDSAFRA IN ({IDSafra})
                            GROUP BY 2";
                // Returns the per-unit sums mapped to the stands container, which is why the
                // caller reads AreaTotal and UnidadeDeMedida from it.
                return oSQL.Open<ContainerAcompanhamentoSafraAssistTecnica_Stands>();
            }
        }

        /// <summary>
        /// Builds the production summary for one crop: planned area and production from the
        /// portfolio's plans, next to recorded planting and harvest figures from PLANTIOCOLHEITA.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica_Producao> GetDadosProducao_RelatorioComBaseEmAssistenciaTecnica(List<long> IDsProfissionais, long IDSafra)
        {
            // The query is disposed after the rows are read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // UM_PL joins on IDUNIDADEMEDPRODUTIVIDADE, the productivity unit, not the area
                // unit used elsewhere. PLANTIO.PRODUTIVIDADEPREVISTA is an area-weighted sum, e.g.
                // 10 ha at 50 and 20 ha at 60 give 500 + 1200 = 1700, and PRODUTIVIDADECOLHEITA
                // sums PRODUCAO on TIPO = 0 rows. Both subqueries group by crop and unit sigla, so
                // records in several units yield several subquery rows per crop and a separate
                // output row for each unit combination.
                oSQL.SQL = $@"
                                {new ParceiroDAO().GetSQLCarteiraParceirosPorUsuarios(IDsProfissionais, "")}
                                SELECT 

                                    SUM(PL.AREA) AS AREATOTAL,
                                    SUM(PL.AREA * PL.PRODUTIVIDADEPREVISTA) AS PRODUCAOTOTAL,
				                    PLANTIO.PRODUTIVIDADEPREVISTA,
                                    COLHEITA.PRODUTIVIDADECOLHEITA,
                                    UM_PL.SIGLA AS UNIDADEDEMEDIDA,
                                    COLHEITA.UM_COLHEITA,
                                    PLANTIO.UM_PLANTIO
                                FROM PLANODEINSUMO PL
				                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PL.IDPARCEIRO
                                INNER JOIN SAFRA S ON S.IDSAFRA = PL.IDSAFRA
                                LEFT JOIN UNIDADEDEMEDIDA UM_PL ON PL.IDUNIDADEMEDPRODUTIVIDADE = UM_PL.IDUNIDADEDEMEDIDA
                        LEFT JOIN (
                            SELECT 
                                PLANTIOCOLHEITA.IDSAFRA, 
                                UM_PLANTIO.SIGLA AS UM_PLANTIO, 
                                SUM(PLANTIOCOLHEITA.AREA) AS PLANTADO, SUM(PRODUTIVIDADEPREVISTA * AREA) AS PRODUTIVIDADEPREVISTA
                               FROM PLANTIOCOLHEITA
                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                              INNER JOIN PARCEIROS ON ATENDIMENTO.IDPARCEIRO = PARCEIROS.IDPARCEIRO                          
                              INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA
				              LEFT JOIN UNIDADEDEMEDIDA UM_PLANTIO ON PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAPROD = UM_PLANTIO.IDUNIDADEDEMEDIDA
                              WHERE TIPO = 1 
                                AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                            GROUP BY 1, 2
                        ) PLANTIO ON PLANTIO.IDSAFRA = S.IDSAFRA
                        LEFT JOIN (

                             SELECT 
                                    PLANTIOCOLHEITA.IDSAFRA,
                                    UM_COLHEITA.SIGLA AS UM_COLHEITA,
                                    SUM(PLANTIOCOLHEITA.AREA) AS COLHIDO, 
                                    SUM(PRODUCAO) AS PRODUTIVIDADECOLHEITA
                               FROM PLANTIOCOLHEITA
                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                              INNER JOIN PARCEIROS ON ATENDIMENTO.IDPARCEIRO = PARCEIROS.IDPARCEIRO 
                              INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA
                              LEFT JOIN UNIDADEDEMEDIDA UM_COLHEITA ON PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAPROD = UM_COLHEITA.IDUNIDADEDEMEDIDA
                              WHERE TIPO = 0 
                                AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                            GROUP BY 1, 2
                        ) COLHEITA ON COLHEITA.IDSAFRA = S.IDSAFRA
                                WHERE 
                                    PL.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                                    AND S.IDSAFRA IN ({IDSafra})
                                GROUP BY PL.IDSAFRA, S.DESCRICAO, UM_PL.SIGLA, COLHEITA.UM_COLHEITA, PLANTIO.UM_PLANTIO, PLANTIO.PRODUTIVIDADEPREVISTA, COLHEITA.PRODUTIVIDADECOLHEITA";
                // Returns the production rows mapped to
                // ContainerAcompanhamentoSafraAssistTecnica_Producao.
                return oSQL.Open<ContainerAcompanhamentoSafraAssistTecnica_Producao>();
            }
        }

    }
}
