/*
 * Reads SAFRA rows into Safra entities; every method shown here only reads. Most methods open a
 * query, let PreparaSQLGet fill in the shared SELECT (with its culture and unit-of-measure joins)
 * and the filters they need, then run it. The others write their own SQL for joins to payment
 * conditions, sales targets, activity flows or sales potential. Unit-of-measure columns fall back
 * to the defaults in the session context, and the business-group filter is taken from the context
 * when the caller passes none. Each query object is disposed when its method returns.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SafraDAO : AbstractDAO<Safra>
    {
        public SafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) 
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Fills the given query's SQL and parameters but does not run it, so the caller runs the
        /// query afterwards. Each filter is added only when its argument is set. With the defaults,
        /// the query returns every active SAFRA that has a matching CULTURA row, newest description
        /// first.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, 
                bool apenasAtivas = true,
                Nullable<long> IDSafra = null, 
                Nullable<long> Codigo = null, 
                Nullable<long> IDCultura = null,
                Nullable<long> IDGrupoEmpresarial = null,
                string q = "",
                bool apenasVigentes = false,
                string ColunasSQLGet = "")
        {
            // Sorting stays on unless a filter by ID or code narrows the result to at most one
            // row.
            bool bOrdenar = true;


            // Callers that pass their own column list skip the unit columns, but the CULTURA and
            // UNIDADEDEMEDIDA joins below stay in the query. If a culture has no unit of a kind,
            // COALESCE fills in the session's default ID, symbol or description for it.
            if (String.IsNullOrEmpty(ColunasSQLGet))
                ColunasSQLGet = String.Format(@"{0},
	                               C.DESCRICAO AS CULTURA_DESCRICAO,
                                   C.PRODUTIVIDADEMEDIA,
	                               COALESCE(C.IDUNIDADEMEDIDAESPACAMENTO, {1}) AS IDUNIDADEMEDIDAESPACAMENTO,
	                               COALESCE(C.IDUNIDADEMEDIDAPRODUTIVIDADE, {2}) AS IDUNIDADEMEDIDAPRODUTIVIDADE,
	                               COALESCE(C.IDUNIDADEMEDIDASEMEADURA, {3}) AS IDUNIDADEMEDIDASEMEADURA,
	                               COALESCE(C.IDUNIDADEMEDIDASEMEADURAAREA, {4}) AS IDUNIDADEMEDIDASEMEADURAAREA,
	                               COALESCE(UME.SIGLA, '{5}') AS SIGLAESPACAMENTO,
	                               COALESCE(UME.DESCRICAO, '{6}') AS SIGLAUNIDMEDESPACAMENTO,
	                               COALESCE(UMP.SIGLA, '{7}') AS SIGLAPRODUTIVIDADE,
	                               COALESCE(UMS.SIGLA, '{8}') AS SIGLASEMEADURA,
	                               COALESCE(UMSA.SIGLA, '{9}') AS SIGLASEMEADURAAREA",
                               GetStringPersistableAttributes("S"),
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaEspacamento().IDUnidadeDeMedida,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaProdutividade().IDUnidadeDeMedida,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeadura().IDUnidadeDeMedida,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeaduraArea().IDUnidadeDeMedida,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaEspacamento().Sigla,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaEspacamento().Descricao,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaProdutividade().Sigla,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeadura().Sigla,
                               Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeaduraArea().Sigla);
            // WHERE 1 = 1 lets every optional filter below begin with AND, whichever filters are
            // present.
            string sSQL = @"SELECT " + ColunasSQLGet + @"
                              FROM SAFRA S
                             INNER JOIN CULTURA C ON C.IDCULTURA = S.IDCULTURA
                              LEFT JOIN UNIDADEDEMEDIDA UME ON UME.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAESPACAMENTO
                              LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAPRODUTIVIDADE
                              LEFT JOIN UNIDADEDEMEDIDA UMS ON UMS.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURA
                              LEFT JOIN UNIDADEDEMEDIDA UMSA ON UMSA.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURAAREA
			                 WHERE 1 = 1 ";

            // A NULL ATIVO counts as inactive.
            if (apenasAtivas)
                sSQL = sSQL + " AND COALESCE(S.ATIVO, 0) = 1 ";

            if (apenasVigentes)
            {
                // A missing start or end date is replaced by today, so a safra with no DATAFIM
                // stays current from its start onward, and one with neither date is always
                // current.
                sSQL = sSQL + " AND CURRENT_DATE BETWEEN COALESCE(DATETIME(S.DATAINICIO), CURRENT_DATE) AND COALESCE(DATETIME(S.DATAFIM), CURRENT_DATE)";
            }

            if (IDSafra.HasValue)
            {
                sSQL = sSQL + " AND S.IDSAFRA = @IDSAFRA ";
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                bOrdenar = false; //como estamos pesquisando pelo identificador da tabela, não é necessario ordenar
            }

            if (Codigo.HasValue)
            {
                sSQL = sSQL + " AND S.CODIGO = @CODIGO ";
                oSQL.ParamByName["CODIGO"] = Codigo;
                bOrdenar = false; //como estamos pesquisando pelo codigo da tabela, não é necessario ordenar
            }

            if (IDCultura.HasValue)
            {
                sSQL = sSQL + " AND S.IDCULTURA = @IDCULTURA ";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
            }

            if (IDGrupoEmpresarial.HasValue)
            {
                sSQL = sSQL + " AND S.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
            }

            // Empty or null text adds no filter. Otherwise the match is case-insensitive anywhere
            // in the description: "soja" becomes the pattern %SOJA% against UPPER(S.DESCRICAO).
            if (!String.IsNullOrEmpty(q))
            {
                sSQL = sSQL + " AND UPPER(S.DESCRICAO) LIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = "%" + q.ToUpper() + "%";
            }


            if (bOrdenar)
                sSQL = sSQL + " ORDER BY S.DESCRICAO DESC ";

            // The SQL text is assigned only after every fragment is appended, so the parameters
            // set above line up with the placeholders in it.
            oSQL.SQL = sSQL;

        }

        

        /// <summary>
        /// Returns a Safra with only IDSAFRA filled: the highest IDSAFRA among the culture's
        /// safras, with no active or date filter. For example, if a culture has safras 4, 9 and 12,
        /// the result holds 12; a culture with no safras gives no row.
        /// </summary>
        public async Task<Safra> GetIDSafraByIdCulturaAsync(long iDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT DISTINCT IDSAFRA
                                FROM SAFRA S
                                WHERE IDCULTURA = @IDCULTURA
                                ORDER BY IDSAFRA DESC LIMIT 1";

                oSQL.ParamByName["IDCULTURA"] = iDCultura;

                return await oSQL.OpenFirstOrDefaultAsync<Safra>();
            }
        }

        /// <summary>
        /// The IDs are joined with commas straight into the IN list, so [3, 7] becomes IN (3, 7).
        /// No active, date or group filter is applied. This query is created without the DAO's
        /// TransactionDB, unlike most methods here.
        /// </summary>
        public async Task<List<Safra>> GetListByListIDSafraAsync(Nullable<long>[] idsSafras)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("S") + @", S.IDSAFRA
                              FROM SAFRA S 
                              WHERE S.IDSAFRA IN (" + String.Join(", ", idsSafras) + ")";

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Synchronous form of the lookup above for non-nullable IDs, built the same way and also
        /// created without the DAO's TransactionDB.
        /// </summary>
        public List<Safra> GetListByListIDSafra(Int64[] idsSafras)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("S") + @", S.IDSAFRA
                              FROM SAFRA S 
                              WHERE S.IDSAFRA IN (" + String.Join(", ", idsSafras) + ")";

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Lists active safras of the session's business group that are linked through
        /// FLUXODEATIVIDADEACOMPANHAMENTO to an activity flow valid today. Validity is judged by
        /// the flow's dates, not by the safra's own dates. A flow with no end date counts as
        /// open-ended, but one with no start date fails the BETWEEN and is left out. DISTINCT
        /// collapses the repeated rows that a safra with several follow-ups or flows would produce.
        /// </summary>
        public async Task<List<Safra>> GetListPorFluxoDeAtividadeAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                var query = String.Format(@"SELECT DISTINCT {0},
	                               C.DESCRICAO AS CULTURA_DESCRICAO,
	                               COALESCE(C.IDUNIDADEMEDIDAESPACAMENTO, {1}) AS IDUNIDADEMEDIDAESPACAMENTO,
	                               COALESCE(C.IDUNIDADEMEDIDAPRODUTIVIDADE, {2}) AS IDUNIDADEMEDIDAPRODUTIVIDADE,
	                               COALESCE(C.IDUNIDADEMEDIDASEMEADURA, {3}) AS IDUNIDADEMEDIDASEMEADURA,
	                               COALESCE(C.IDUNIDADEMEDIDASEMEADURAAREA, {4}) AS IDUNIDADEMEDIDASEMEADURAAREA,
	                               COALESCE(UME.SIGLA, '{5}') AS SIGLAESPACAMENTO,
	                               COALESCE(UME.DESCRICAO, '{6}') AS SIGLAUNIDMEDESPACAMENTO,
	                               COALESCE(UMP.SIGLA, '{7}') AS SIGLAPRODUTIVIDADE,
	                               COALESCE(UMS.SIGLA, '{8}') AS SIGLASEMEADURA,
	                               COALESCE(UMSA.SIGLA, '{9}') AS SIGLASEMEADURAAREA
                              FROM SAFRA S
                             INNER JOIN CULTURA C ON C.IDCULTURA = S.IDCULTURA
                             INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO ON S.IDSAFRA = FLUXODEATIVIDADEACOMPANHAMENTO.IDSAFRA
                             INNER JOIN FLUXODEATIVIDADE ON FLUXODEATIVIDADEACOMPANHAMENTO.IDFLUXODEATIVIDADE = FLUXODEATIVIDADE.IDFLUXODEATIVIDADE
                              LEFT JOIN UNIDADEDEMEDIDA UME ON UME.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAESPACAMENTO
                              LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAPRODUTIVIDADE
                              LEFT JOIN UNIDADEDEMEDIDA UMS ON UMS.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURA
                              LEFT JOIN UNIDADEDEMEDIDA UMSA ON UMSA.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURAAREA
			                 WHERE 1 = 1  
                             AND COALESCE(S.ATIVO, 0) = 1
                             AND CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADE.DATAINICIOVIGENCIA) AND COALESCE(DATE(FLUXODEATIVIDADE.DATAFIMVIGENCIA), CURRENT_DATE)
                             AND S.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL  ORDER BY S.DESCRICAO DESC",
                        GetStringPersistableAttributes("S"),
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaEspacamento().IDUnidadeDeMedida,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaProdutividade().IDUnidadeDeMedida,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeadura().IDUnidadeDeMedida,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeaduraArea().IDUnidadeDeMedida,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaEspacamento().Sigla,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaEspacamento().Descricao,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaProdutividade().Sigla,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeadura().Sigla,
                        Contexto.Instance.ContextoSessao.getUnidadeDeMedidaSemeaduraArea().Sigla);
                        

                oSQL.SQL = query;
                // The group comes from the session context; the caller cannot choose it.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.ContextoSessao.IDGrupoEmpresarial;

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Safras of the session's business group that have at least one METAVENDA row. DISTINCT
        /// keeps one row per safra however many targets it has. Active and date status are not
        /// checked.
        /// </summary>
        public List<Safra> GetListMetaVenda()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("S") + @"
                                FROM SAFRA S
                                INNER JOIN METAVENDA M ON S.IDSAFRA = M.IDSAFRA
                                WHERE S.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL  
                                ORDER BY S.DESCRICAO DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.ContextoSessao.IDGrupoEmpresarial;

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// With ApenasAtivas left true, an inactive safra gives no row even when the ID exists.
        /// </summary>
        public Safra Get(long IDSafra, bool ApenasAtivas = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, ApenasAtivas, IDSafra);

                return oSQL.OpenFirstOrDefault<Safra>();
            }
        }

        /// <summary>
        /// Same lookup as Get but by CODIGO; ordering is also skipped here.
        /// </summary>
        public Safra GetByCodigo(long Codigo, bool ApenasAtivas = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, apenasAtivas: ApenasAtivas, Codigo: Codigo);

                return oSQL.OpenFirstOrDefault<Safra>();
            }
        }

        /// <summary>
        /// Always includes inactive safras, unlike Get with its default.
        /// </summary>
        public async Task<Safra> GetAsync(long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, false, IDSafra);

                return await oSQL.OpenFirstOrDefaultAsync<Safra>(false);
            }
        }

        /// <summary>
        /// A null group falls back to Contexto.Instance.IDGrupoEmpresarial. An empty q lists every
        /// active safra of that group, in any date range.
        /// </summary>
        public List<Safra> GetListPorGrupoEmpresarial(Nullable<long> IDGrupoEmpresarial = null, string q = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, apenasAtivas: true, IDGrupoEmpresarial: (IDGrupoEmpresarial ?? Contexto.Instance.IDGrupoEmpresarial), q: q);

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Lists the current, active safras of the context's business group, minus the IDs already
        /// chosen. Only IDSAFRA, CODIGO and DESCRICAO are filled. Results can be narrowed by
        /// description and capped by Limit.
        /// </summary>
        public List<Safra> GetSafrasByGrupoEmpresarialContextoAtivoNotInListaJaInseridos(long[] listaJaInseridos = null, 
            string IlikeDescricao = null, int? Limit = null)
        {
            // A null or empty list becomes { 0 } so the NOT IN clause still has a value; an ID of
            // 0 is what it then excludes.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[] { 0 };

            var limit = "";
            string filtroDescricao = null;
            // IlikeDescricao is reused: after this block it holds the SQL fragment, not the search
            // text.
            if (IlikeDescricao != null && IlikeDescricao != "")
            {
                // In the web context the fragment is ILIKE, which ignores case. Otherwise the
                // pattern is uppercased and compared with LIKE, so "milho" becomes %MILHO%.
                if (Contexto.Instance.ContextoWeb())
                {
                    filtroDescricao = "%" + IlikeDescricao + "%";
                    IlikeDescricao = " AND DESCRICAO ILIKE @DESCRICAO";
                }
                else
                {
                    filtroDescricao = "%" + IlikeDescricao.ToUpper() + "%";
                    IlikeDescricao = " AND DESCRICAO LIKE UPPER(@DESCRICAO)";
                }
            }
            // A Limit of null or 0 adds no LIMIT clause; 20 appends " LIMIT 20".
            if (Limit.HasValue)
            {
                if (Limit != null && Limit.Value != 0)
                    limit = @" LIMIT " + Limit.ToString();
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Unlike PreparaSQLGet, this query does not COALESCE DATAINICIO, so a safra with
                // no start date fails the BETWEEN and is left out.
                oSQL.SQL = @"SELECT S.IDSAFRA, S.CODIGO, S.DESCRICAO
                             FROM SAFRA S
                             WHERE S.IDSAFRA NOT IN(" + string.Join(", ", listaJaInseridos) + @")                             
                             AND S.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL  
                             AND CURRENT_DATE BETWEEN DATETIME(S.DATAINICIO) AND COALESCE(DATETIME(S.DATAFIM), CURRENT_DATE)
                             AND COALESCE(S.ATIVO, 0) = 1";
                // The fragments must be appended in this order — description filter, ORDER BY,
                // then LIMIT — for the SQL to be valid. When no description was given,
                // IlikeDescricao is still null or empty and appends nothing.
                oSQL.SQL += IlikeDescricao;
                oSQL.SQL += " ORDER BY S.DESCRICAO";
                oSQL.SQL += limit;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (filtroDescricao != null)
                    oSQL.ParamByName["DESCRICAO"] = filtroDescricao;

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Every safra with a matching culture, active or not, in any date range.
        /// </summary>
        public List<Safra> GetListTodasSafras()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, false);

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Active safras in any date range, across all business groups.
        /// </summary>
        public List<Safra> GetListTodasSafrasAtivas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Besides being active, the safras must also be current today, because apenasAtivas keeps
        /// its default of true.
        /// </summary>
        public async Task<List<Safra>> GetListTodasSafrasAtivasAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, apenasVigentes: true);

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Active safras of the given group, or of the context's group when null; dates are not
        /// checked.
        /// </summary>
        public async Task<List<Safra>> GetListPorGrupoEmpresarialAsync(Nullable<long> IDGrupoEmpresarial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDGrupoEmpresarial: (IDGrupoEmpresarial ?? Contexto.Instance.IDGrupoEmpresarial));

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Active safras of one culture that are current today.
        /// </summary>
        public List<Safra> GetListAtivasVigentesPorCultura(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCultura: IDCultura, apenasVigentes: true);

                return oSQL.Open<Safra>();
            }
        }

        public async Task<List<Safra>> GetListAtivasVigentesPorCulturaAsync(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCultura: IDCultura, apenasVigentes: true);

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Like GetListAtivasVigentesPorCultura, but the caller can pass false to include safras
        /// outside their date range; inactive ones are always left out.
        /// </summary>
        public List<Safra> GetListAtivasPorCultura(long IDCultura, bool apenasVigentes = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCultura: IDCultura, apenasVigentes: apenasVigentes);

                return oSQL.Open<Safra>();
            }
        }

        public async Task<List<Safra>> GetListAtivasPorCulturaAsync(long IDCultura, bool apenasVigentes = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCultura: IDCultura, apenasVigentes: apenasVigentes);

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Safras linked to the payment condition through CONDICAODEPAGAMENTOSAFRA, with no active
        /// or date check on the safra itself. DISTINCT keeps one row per safra if the link table
        /// holds several rows for the same pair.
        /// </summary>
        public List<Safra> GetSafraByCondicaoDePagamento(long IdCondicaoPagamento, bool vigente = false, bool FiltrarPorGrupoEmpresarial = false)
        {
            string filtroAdicional = string.Empty;
            // The optional date check applies to the link's validity dates, not the safra's. A
            // link with no end date is open-ended; one with no start date is left out.
            if(vigente)
            {
                filtroAdicional += $@" AND CURRENT_DATE BETWEEN DATE(CPS.DATAHORAINICIOVIGENCIA) AND COALESCE(DATE(CPS.DATAHORAFIMVIGENCIA), CURRENT_DATE) ";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                #region SQL
                // The long condition ID is written into the join condition as a number instead of
                // being bound as a parameter.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("SF") }
                                 FROM SAFRA SF
                                 JOIN CONDICAODEPAGAMENTOSAFRA CPS ON SF.IDSAFRA = CPS.IDSAFRA AND CPS.IDCONDICAODEPAGAMENTO = {IdCondicaoPagamento}
                                 WHERE 1 = 1
                                 {filtroAdicional}";
                #endregion
                // The group filter is off by default and, when on, always uses the session's
                // group.
                if (FiltrarPorGrupoEmpresarial)
                {
                    oSQL.SQL += " AND SF.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                    oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.ContextoSessao.IDGrupoEmpresarial;
                }
                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Active, current safras whose culture has a row in CONFACOMPANHAMENTOSAFRA. A safra with
        /// no start date fails the date check and is left out.
        /// </summary>
        public List<Safra> GetListSafrasByConfiguradorAcompanhamentoDeSafra()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("S") + @" FROM SAFRA S
                            WHERE S.IDCULTURA IN (SELECT IDCULTURA FROM CONFACOMPANHAMENTOSAFRA)
                            AND COALESCE(S.ATIVO, 0) = 1
                            AND CURRENT_DATE BETWEEN DATETIME(S.DATAINICIO) AND COALESCE(DATETIME(S.DATAFIM), CURRENT_DATE)
                            ORDER BY S.DESCRICAO DESC";

                return oSQL.Open<Safra>();
            }

        }

        /// <summary>
        /// Same result as GetListTodasSafrasAtivasAsync, but synchronous.
        /// </summary>
        public List<Safra> GetListAtivaseVigentes()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, apenasVigentes: true);

                return oSQL.Open<Safra>();
            }
        }

        public async Task<List<Safra>> GetListAtivaseVigentesAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, apenasVigentes: true);

                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Active, current safras joined to POTENCIALVENDARECEBIMENTOSAFRA, across all business
        /// groups. There is no DISTINCT, so a safra appears once for each matching potential row.
        /// </summary>
        public List<Safra> GetListAtivaseVigentesPorPotencialVenda()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"  SELECT " + GetStringPersistableAttributes("S") + @" 
                                    FROM SAFRA S  INNER JOIN POTENCIALVENDARECEBIMENTOSAFRA P on P.IDSAFRA = S.IDSAFRA
                                WHERE 
                                    COALESCE(S.ATIVO, 0) = 1
                                    AND CURRENT_DATE BETWEEN DATETIME(S.DATAINICIO) AND COALESCE(DATETIME(S.DATAFIM), CURRENT_DATE)
                                ORDER BY S.DESCRICAO DESC";

                return oSQL.Open<Safra>();
            }
        }

        /// <summary>
        /// Asynchronous form of the query above, with identical SQL and result.
        /// </summary>
        public async Task<List<Safra>> GetListAtivaseVigentesPorPotencialVendaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"  SELECT " + GetStringPersistableAttributes("S") + @" 
                                    FROM SAFRA S  INNER JOIN POTENCIALVENDARECEBIMENTOSAFRA P on P.IDSAFRA = S.IDSAFRA
                                WHERE 
                                    COALESCE(S.ATIVO, 0) = 1
                                    AND CURRENT_DATE BETWEEN DATETIME(S.DATAINICIO) AND COALESCE(DATETIME(S.DATAFIM), CURRENT_DATE)
                                ORDER BY S.DESCRICAO DESC";


                return await oSQL.OpenAsync<Safra>();
            }
        }

        /// <summary>
        /// Active, current safras with only the SAFRA columns selected, so none of the culture or
        /// unit-of-measure fields are filled. The CULTURA inner join still drops safras whose
        /// culture is missing.
        /// </summary>
        public async Task<List<Safra>> GetListSafrasAtivasAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string colunasSQLGet = GetStringPersistableAttributes("S") + "";
                PreparaSQLGet(oSQL, apenasVigentes:true, ColunasSQLGet: colunasSQLGet);

                return await oSQL.OpenAsync<Safra>();
            }
        }
    }
}
