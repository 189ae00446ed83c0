/*
 * Builds and runs SQL against the LOCAL table. It reads sites by partner, by id, by user portfolio
 * or region, and by postal code, and it writes back coordinates. Most readers first compose a
 * display expression: a base label (CNPJ form, partner-name form or plain description), then an
 * optional city or city/state prefix chosen by configuration, then the billing suffix from
 * ConcatenarFatCobrLocal, which references @COBRANCA only when its setting is on. Each public
 * method opens its own ISQLQuery on the shared TransactionDB, sets the text, binds parameters and
 * opens it, while the find and Prepara helpers fill a query object the caller owns. User id,
 * region ids and display flags come from Contexto.Instance, so results follow the logged-in
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using CRM.DAO.utils;
using CRM.DAO.interfaces;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Entidades;
using CRM.DAO.utils.Attributes;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for Local on top of AbstractDAO&lt;Local&gt;, which provides
    /// GetStringPersistableAttributes for the column lists used in the simpler queries. Many
    /// readers come in sync and async pairs that build the same SQL text and bind the same
    /// parameters, differing only in how configuration is read and how the query is opened. Editing
    /// one member of a pair without the other makes the two return different columns or labels for
    /// the same call.
    /// </summary>
    public class LocalDAO : AbstractDAO<CRM.Entidades.entidades.Local>
	{	    
        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst(nameof(KeyValueAttribute.Descricao), DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// Both arguments are optional and go straight to the base constructor. Every query opened
        /// here and every ConfiguracoesDAO created by the configuration readers receives the same
        /// TransactionDB and Controller, so settings reads and data reads share one transaction
        /// when one is supplied.
        /// </summary>
        public LocalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region propriedades

        /// <summary>
        /// Re-reads the configuration through a new ConfiguracoesDAO on every access. A method that
        /// reads it twice, as several below do, may therefore query the configuration more than
        /// once.
        /// </summary>
        private bool ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL
        {
            // When true, the description builders below put the city name, or the city and state,
            // in front of the site label. GetConfiguracaoBool receives "1" as its second argument
            // here and in the other three configuration readers of this class.
            get { return new ConfiguracoesDAO(TransactionDB, Controller).GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL, "1"); }
        }


        private bool ConfigFaturamentoCobrancaNoLocal
        {
            get { return new ConfiguracoesDAO(TransactionDB, Controller).GetConfiguracaoBool(DCConfiguracao.DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL, "1"); }
        }

        /// <summary>
        /// Async form of the city-prefix flag. Like the property, it builds a new ConfiguracoesDAO
        /// on every call, so each await is a separate configuration read and nothing is cached
        /// between calls.
        /// </summary>
        private async Task<bool> ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCALAsync()
        {
            return await new ConfiguracoesDAO(TransactionDB, Controller).GetConfiguracaoBoolAsync(DCConfiguracao.ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL, "1");
        }


        /// <summary>
        /// Async form of the billing flag, read with the same key and second argument as the
        /// synchronous property, so both forms decide identically for the same stored value.
        /// </summary>
        private async Task<bool> ConfigFaturamentoCobrancaNoLocalAsync()
        {
            return await new ConfiguracoesDAO(TransactionDB, Controller).GetConfiguracaoBoolAsync(DCConfiguracao.DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL, "1");
        }

        #endregion

        #region funcoesauxiliares
        /// <summary>
        /// Returns either an empty string or a fragment that starts with the SQL concatenation
        /// operator ||. It can only be placed straight after a string expression, which is how
        /// every caller uses it: right after desc_local and before the column alias. aliasLocal
        /// must be the alias the caller's query gives the LOCAL table, because the fragment reads
        /// COBRANCA and FATURAMENTOENTREGA through it.
        /// </summary>
        private string ConcatenarFatCobrLocal(string aliasLocal)
        {
            string concatenarFatCobrLocal = "";
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                // Outcomes: if both flags are NULL, both are 1, or both are 0, nothing is
                // appended. If COBRANCA = 1 and FATURAMENTOENTREGA = 0, the text " - " followed by
                // the @COBRANCA value is appended. Any other mismatch appends " - Faturamento".
                // For example, "Sede" with COBRANCA = 1 and FATURAMENTOENTREGA = 0 becomes "Sede -
                // Cobrança".
                concatenarFatCobrLocal = " || CASE\r\n" +
                                              "                                                  WHEN (" + aliasLocal + ".COBRANCA IS NULL AND " + aliasLocal + ".FATURAMENTOENTREGA IS NULL)\r\n" +
                                              "                                                    OR (" + aliasLocal + ".COBRANCA = 1 AND " + aliasLocal + ".FATURAMENTOENTREGA = 1)\r\n" +
                                              "                                                    OR (" + aliasLocal + ".COBRANCA = 0 AND " + aliasLocal + ".FATURAMENTOENTREGA = 0) THEN ''\r\n" +
                                              "                                                  ELSE \r\n" +
                                              "                                                    CASE \r\n" +
                                              "                                                      WHEN " + aliasLocal + ".COBRANCA = 1 THEN ' - ' || @COBRANCA  \r\n" +
                                              "                                                      ELSE ' - Faturamento' \r\n" +
                                              "                                                    END \r\n" +
                                              "                                                END";
            }
            // With the setting off, the empty result leaves the caller's DESC_LOCAL expression
            // unchanged. The interpolated SQL then only gains whitespace, and the text contains no
            // @COBRANCA reference to bind.
            return concatenarFatCobrLocal;
        }

        /// <summary>
        /// Async twin of ConcatenarFatCobrLocal. The SQL text must stay identical to the
        /// synchronous version, so a change to one must be made to both.
        /// </summary>
        private async Task<string> ConcatenarFatCobrLocalAsync(string aliasLocal)
        {
            string concatenarFatCobrLocal = "";
            // Awaits the same billing setting that the synchronous version reads through the
            // property, so both versions take the same branch for the same stored value.
            if (await ConfigFaturamentoCobrancaNoLocalAsync())
            {
                concatenarFatCobrLocal = " || CASE\r\n" +
                                              "                                                  WHEN (" + aliasLocal + ".COBRANCA IS NULL AND " + aliasLocal + ".FATURAMENTOENTREGA IS NULL)\r\n" +
                                              "                                                    OR (" + aliasLocal + ".COBRANCA = 1 AND " + aliasLocal + ".FATURAMENTOENTREGA = 1)\r\n" +
                                              "                                                    OR (" + aliasLocal + ".COBRANCA = 0 AND " + aliasLocal + ".FATURAMENTOENTREGA = 0) THEN ''\r\n" +
                                              "                                                  ELSE \r\n" +
                                              "                                                    CASE \r\n" +
                                              "                                                      WHEN " + aliasLocal + ".COBRANCA = 1 THEN ' - ' || @COBRANCA  \r\n" +
                                              "                                                      ELSE ' - Faturamento' \r\n" +
                                              "                                                    END \r\n" +
                                              "                                                END";
            }
            return concatenarFatCobrLocal;
        }

        #endregion

        #region GetLocaisDoParceiro

        /// <summary>
        /// Lists the active sites that matter to a partner in the service flow: the site named as
        /// the partner's default plus every site the partner owns. Each row gets a composed
        /// DESC_LOCAL label and a DESCRICAO label, and the list is narrowed by the configured
        /// data-visibility condition or, when that is switched off, by the per-user site list. Ids,
        /// labels, address, city and state come back through a derived table aliased L.
        /// </summary>
        public List<Local> GetLocalPadraoParceiroAtendimento(long idParceiro)
        {
            // Requests the data-visibility condition for the service area, naming the partner and
            // site columns L.IDPARCEIRO and L.IDLOCAL. These names line up with the outer
            // derived-table alias L further down, so the returned condition can be ANDed onto the
            // outer WHERE as is, unless it is the DESATIVADO marker.
            string SQLVisualizacaoDeDados = new ConfiguracoesDAO(TransactionDB, Controller).GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", null, "L.IDPARCEIRO", "L.IDLOCAL");

            // The display choices are read from the session context, not from configuration, so
            // they cost no query and follow the logged-in user's settings.
            bool exibeCNPJnoLocal = Contexto.Instance.exibeCNPJnoLocal;
            bool exibeNomeParceiroNoLocal = Contexto.Instance.exibeNomeParceiroNoLocal;

            // The CNPJ format wins over the partner-name format when both settings are on.
            // Example: CNPJ "X" with description "Sede" gives "X - Sede". An empty or null CNPJ
            // falls back to the plain description.
            String desc_local = exibeCNPJnoLocal
                ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END"
                : exibeNomeParceiroNoLocal
                    ? "L.DESCRICAO || ' - ' || P.NOME"
                    : "L.DESCRICAO";

            // The city prefix wraps the whole expression chosen above, so the city comes first.
            // Example: "Campinas - X - Sede". With no city, the expression is unchanged.
            if (ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL)
            {
                // desc_local appears twice in the new text, once in each CASE branch, so the whole
                // inner expression is copied. The prefix refers to CIDADE by its table name, which
                // matches how both UNION branches join the city table here.
                desc_local = "CASE WHEN CIDADE.DESCRICAO IS NULL THEN " + desc_local + " ELSE CIDADE.DESCRICAO || ' - ' || " + desc_local + " END";
            }

            // The billing fragment is appended after the city prefix, so it ends up last in
            // DESC_LOCAL.
            desc_local = desc_local + " " + ConcatenarFatCobrLocal("L");

            // DESCRICAO gets the city prefix too, but never the CNPJ, the partner name or the
            // billing suffix.
            string descricao = ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL
                ? "CASE WHEN CIDADE.DESCRICAO IS NULL THEN L.DESCRICAO ELSE CIDADE.DESCRICAO || ' - ' || L.DESCRICAO END"
                : "L.DESCRICAO";

            // The first branch of the UNION picks the partner's default site through
            // PARCEIRO.IDLOCALPADRAO. The second picks every site owned by the partner. UNION and
            // the outer DISTINCT collapse the default site when it is also one of the partner's
            // own sites. The outer ATIVO filter treats NULL as active.
            string SQL = $@"SELECT DISTINCT L.IDLOCAL,
                                            DESC_LOCAL, 
                                            DESCRICAO AS DESCRICAO,
                                            ENDERECO AS ENDERECO,
                                            ATIVO AS ATIVO,
                                            IDPARCEIRO AS IDPARCEIRO,
                                            CIDADE_DESCRICAO AS CIDADE_DESCRICAO,
                                            SIGLAUF AS SIGLAUF
                              FROM (SELECT L.IDLOCAL AS IDLOCAL, 
                                           {desc_local} AS DESC_LOCAL, 
                                           {descricao} AS DESCRICAO,
                                           L.ENDERECO AS ENDERECO,
                                           L.ATIVO,
                                           L.IDPARCEIRO,
                                           CIDADE.DESCRICAO AS CIDADE_DESCRICAO,
                                           UF.SIGLA AS SIGLAUF
                                      FROM LOCAL L
                                     INNER JOIN PARCEIRO P ON P.IDLOCALPADRAO = L.IDLOCAL
                                      LEFT JOIN CIDADE ON CIDADE.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA
                                     WHERE P.IDPARCEIRO = @IDPARCEIRO 
                                    UNION
                                    SELECT DISTINCT L.IDLOCAL,
                                                    {desc_local} AS DESC_LOCAL, 
                                                    {descricao} AS DESCRICAO,
                                                    L.ENDERECO AS ENDERECO,
                                                    L.ATIVO,
                                                    L.IDPARCEIRO,
                                                    CIDADE.DESCRICAO AS CIDADE_DESCRICAO,
                                                    UF.SIGLA AS SIGLAUF
                                      FROM LOCAL L
                                      LEFT JOIN CIDADE ON CIDADE.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA
                                      LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                     WHERE L.IDPARCEIRO = @IDPARCEIRO) AS L
                             WHERE COALESCE(ATIVO, 1) = 1";

            // "DESATIVADO" means no data-visibility filter is configured. In that case the
            // per-user site list is used instead, which needs @IDUSUARIO. Otherwise the configured
            // SQL condition is appended as is. It is built for the aliases L.IDPARCEIRO and
            // L.IDLOCAL, so it must run against the outer alias L.
            if (SQLVisualizacaoDeDados == "DESATIVADO")
            {
                // The per-user query text is pasted as a subquery inside IN. The outer L here is
                // the derived table, whose IDLOCAL column carries the site id from either UNION
                // branch.
                SQL += " AND L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") ";
            }
            else
            {
                // The configured condition is inserted as raw SQL between spaces. Only @IDUSUARIO,
                // @IDPARCEIRO and, when the billing setting is on, @COBRANCA are bound below, so
                // these are the only parameter names the inserted text can rely on.
                SQL += " AND " + SQLVisualizacaoDeDados + " ";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The full text, including whichever visibility clause was appended, is assigned
                // before any parameter is bound.
                oSQL.SQL = SQL;
                // IDUSUARIO is always bound, because either branch above may reference it.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // The same @IDPARCEIRO feeds both UNION branches: the default-site lookup through
                // PARCEIRO.IDPARCEIRO and the ownership lookup through LOCAL.IDPARCEIRO.
                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                // @COBRANCA appears in the SQL only when this setting is on, so it is bound only
                // then.
                if (ConfigFaturamentoCobrancaNoLocal)
                {
                    oSQL.ParamByName["COBRANCA"] = "Cobrança";
                }
                // Open<Local> receives the select-list aliases as column names, so renaming
                // DESC_LOCAL, CIDADE_DESCRICAO or SIGLAUF changes what reaches the returned Local
                // objects.
                return oSQL.Open<Local>();
            }
        }

        /// <summary>
        /// Filters the partner's active sites by a case-insensitive substring of the description. A
        /// null ilike throws at ToUpper, while an empty string matches every active site.
        /// </summary>
        public async Task<List<Local>> GetLocaisDoParceiroAsync(long IDParceiro, string ilike = "")
        {
            // A new query object per call means no parameter from a previous search carries into
            // this one, and the using block disposes of it once the awaited open completes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDParceiro is a long, so interpolating it writes only a number into the text,
                // while the search text goes through @ILIKE. ATIVO = 1 leaves out sites whose
                // ATIVO is NULL, unlike the COALESCE(ATIVO, 1) tests elsewhere in this class.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM LOCAL 
                            WHERE IDPARCEIRO = {IDParceiro}
                            AND ATIVO = 1 AND UPPER(LOCAL.DESCRICAO) LIKE @ILIKE";
                // Both sides are upper-cased, so "sede" matches "SEDE". The % wildcards around the
                // value make it a contains-search.
                oSQL.ParamByName["ILIKE"] = "%" + ilike.ToUpper() + "%";

                // The column list from GetStringPersistableAttributes decides which properties of
                // each returned Local are filled. An empty search text still returns every active
                // site of the partner.
                return await oSQL.OpenAsync<Local>();
            }
        }

        /// <summary>
        /// Unlike GetLocaisDoParceiroAsync, this LIKE compares the description without UPPER, so
        /// the match is case-sensitive.
        /// </summary>
        public async Task<List<Local>> GetLocaisDoParceiroFrequeciaDeAtividadesAsync(long IDParceiro, string ilike = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only IDLOCAL and DESCRICAO are selected, so the returned Local objects carry
                // just an id and a description. Other properties are not read from the database.
                oSQL.SQL = $@"SELECT LC.IDLOCAL,
                                LC.DESCRICAO
                               FROM LOCAL LC
                             WHERE IDPARCEIRO = {IDParceiro}
                               AND ATIVO = 1 AND LC.DESCRICAO LIKE @ILIKE";
                oSQL.ParamByName["@IDPARCEIRO"] = IDParceiro;
                // C# concatenation turns a null ilike into an empty string, so both null and the
                // default empty string give the pattern %%, which matches every non-null
                // description. Example: ilike "Sede" gives %Sede%, which matches "Nova Sede" but
                // not "nova sede".
                oSQL.ParamByName["ILIKE"] = "%" + ilike + "%";
                return await oSQL.OpenAsync<Local>();
            }
        }

        /// <summary>
        /// Active sites of the partner only. Rows with ATIVO NULL are excluded here, unlike queries
        /// that use COALESCE(ATIVO, 1).
        /// </summary>
        public List<Local> GetLocaisDoParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The partner id goes in as @IDPARCEIRO here, and there is no description filter,
                // so every site of the partner with ATIVO = 1 is returned.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM LOCAL 
                            WHERE IDPARCEIRO = @IDPARCEIRO
                            AND ATIVO = 1";
                oSQL.ParamByName["@IDPARCEIRO"] = IDParceiro;
                // The synchronous Open loads all matching rows before the using block disposes of
                // the query.
                return oSQL.Open<Local>();
            }
        }

        #endregion

        #region findLocaisPorParceiroAtendimento

        /// <summary>
        /// Async twin of GetLocalPadraoParceiroAtendimento. The SQL and parameter rules are the
        /// same and should stay in sync.
        /// </summary>
        public async Task<List<Local>> GetLocalPadraoParceiroAtendimentoAsync(long idParceiro)
        {
            // Same visibility request and column names as the synchronous version, so the
            // condition fits the outer derived-table alias L in the same way.
            string SQLVisualizacaoDeDados = new ConfiguracoesDAO(TransactionDB, Controller).GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", null, "L.IDPARCEIRO", "L.IDLOCAL");

            // As in the synchronous version, CNPJ display takes precedence over the partner name,
            // and both flags come from the session context.
            bool exibeCNPJnoLocal = Contexto.Instance.exibeCNPJnoLocal;
            bool exibeNomeParceiroNoLocal = Contexto.Instance.exibeNomeParceiroNoLocal;

            var desc_local = exibeCNPJnoLocal
                ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END"
                : exibeNomeParceiroNoLocal
                    ? "L.DESCRICAO || ' - ' || P.NOME"
                    : "L.DESCRICAO";

            if (await ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCALAsync())
            {
                desc_local = "CASE WHEN CIDADE.DESCRICAO IS NULL THEN " + desc_local + " ELSE CIDADE.DESCRICAO || ' - ' || " + desc_local + " END";
            }
            // ConcatenarFatCobrLocalAsync performs its own read of the billing setting. A later
            // read decides whether @COBRANCA is bound, so every @COBRANCA in the text is bound
            // only when both reads agree.
            desc_local = desc_local + " " + await ConcatenarFatCobrLocalAsync("L");

            // The configuration is read a second time here, so DESC_LOCAL and DESCRICAO could
            // disagree if the setting changed between the two reads.
            string descricao = await ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCALAsync()
                ? "CASE WHEN CIDADE.DESCRICAO IS NULL THEN L.DESCRICAO ELSE CIDADE.DESCRICAO || ' - ' || L.DESCRICAO END"
                : "L.DESCRICAO";

            string SQL = $@"SELECT DISTINCT L.IDLOCAL,
                                            DESC_LOCAL, 
                                            DESCRICAO AS DESCRICAO,
                                            ENDERECO AS ENDERECO,
                                            ATIVO AS ATIVO,
                                            IDPARCEIRO AS IDPARCEIRO,
                                            CIDADE_DESCRICAO AS CIDADE_DESCRICAO,
                                            SIGLAUF AS SIGLAUF
                              FROM (SELECT L.IDLOCAL AS IDLOCAL, 
                                           {desc_local} AS DESC_LOCAL, 
                                           {descricao} AS DESCRICAO,
                                           L.ENDERECO AS ENDERECO,
                                           L.ATIVO,
                                           L.IDPARCEIRO,
                                           CIDADE.DESCRICAO AS CIDADE_DESCRICAO,
                                           UF.SIGLA AS SIGLAUF
                                      FROM LOCAL L
                                     INNER JOIN PARCEIRO P ON P.IDLOCALPADRAO = L.IDLOCAL
                                      LEFT JOIN CIDADE ON CIDADE.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA
                                     WHERE P.IDPARCEIRO = @IDPARCEIRO 
                                    UNION
                                    SELECT DISTINCT L.IDLOCAL,
                                                    {desc_local} AS DESC_LOCAL, 
                                                    {descricao} AS DESCRICAO,
                                                    L.ENDERECO AS ENDERECO,
                                                    L.ATIVO,
                                                    L.IDPARCEIRO,
                                                    CIDADE.DESCRICAO AS CIDADE_DESCRICAO,
                                                    UF.SIGLA AS SIGLAUF
                                      FROM LOCAL L
                                      LEFT JOIN CIDADE ON CIDADE.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA
                                      LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                     WHERE L.IDPARCEIRO = @IDPARCEIRO) AS L
                             WHERE COALESCE(ATIVO, 1) = 1";

            if (SQLVisualizacaoDeDados == "DESATIVADO")
            {
                // Same per-user subquery as the synchronous version, which relies on @IDUSUARIO
                // being bound below.
                SQL += " AND L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") ";
            }
            else
            {
                SQL += " AND " + SQLVisualizacaoDeDados + " ";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                // @IDUSUARIO is bound whichever visibility branch was taken above, so the text is
                // fully bound in both cases.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                // This await is a new configuration read. The earlier read decided whether the
                // fragment, and so the @COBRANCA reference, went into the text.
                if (await ConfigFaturamentoCobrancaNoLocalAsync())
                {
                    oSQL.ParamByName["COBRANCA"] = "Cobrança";
                }

                // OpenAsync runs the finished text. The query object is disposed only after the
                // awaited result arrives, because the await sits inside the using block.
                return await oSQL.OpenAsync<Local>();
            }
        }

        /// <summary>
        /// Fills the given query object but does not open it. Callers own the ISQLQuery and dispose
        /// of it. The text and parameters are built together so that every @ name used in the SQL
        /// is bound.
        /// </summary>
        private void findSQLLocaisPorParceiroAtendimento(
            long idParceiro,
            bool porUsuarioSuperior,
            bool trazerApenasAtivos,
            bool countRegistros,
            long? idLocal,
            ISQLQuery oSQL)
        {
            // Same visibility request as the other service-flow readers. Here L is the LOCAL table
            // itself, not a derived table, so the returned condition applies straight to the base
            // table.
            string SQLVisualizacaoDeDados = new ConfiguracoesDAO(TransactionDB, Controller).GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", null, "L.IDPARCEIRO", "L.IDLOCAL");

            bool exibeCNPJnoLocal = Contexto.Instance.exibeCNPJnoLocal;
            bool exibeNomeParceiroNoLocal = Contexto.Instance.exibeNomeParceiroNoLocal;

            // Stays empty for users without TRR region ids, so the {filtro_trr} placeholder in the
            // WHERE adds only whitespace.
            string filtro_trr = string.Empty;
            // The TRR condition is added only when region ids exist. GetLocalCondicaoTRR writes
            // those ids into an IN list, which needs at least one value.
            if (Contexto.Instance.IdsRegiaoTRR.Count > 0)
            {
                // The static helper of this class is called with alias L, the LOCAL alias of the
                // query below, so its IN subquery is tested against this query's site id.
                filtro_trr = " AND " + GetLocalCondicaoTRR("L");
            }

            // P is the site's own partner, joined on L.IDPARCEIRO, so the partner-name form shows
            // the owner's name after the description.
            var desc_local = exibeCNPJnoLocal
                ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END"
                : exibeNomeParceiroNoLocal
                    ? "L.DESCRICAO || ' - ' || P.NOME"
                    : "L.DESCRICAO";

            if (ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL)
            {
                // This query aliases the city as C, not CIDADE, so the prefix is written against
                // C.
                desc_local = "CASE WHEN C.DESCRICAO IS NULL THEN " + desc_local + " ELSE C.DESCRICAO || ' - ' || " + desc_local + " END";
            }


            // The billing fragment goes straight after desc_local, with no comma between them, so
            // it concatenates into DESC_LOCAL. The CONTATO LEFT JOIN can yield one row per contact
            // of a site.
            string SQL = $@"SELECT L.IDLOCAL,
                                   {desc_local} {ConcatenarFatCobrLocal("L")} AS DESC_LOCAL,
                                   {(ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL 
                                        ? "CASE WHEN C.DESCRICAO IS NULL THEN L.DESCRICAO ELSE C.DESCRICAO || ' - ' || L.DESCRICAO END" 
                                        : "L.DESCRICAO")} AS DESCRICAO,
                                   L.BAIRRO,
                                   L.CNPJ,
                                   L.CEP,
                                   L.TELEFONE,
                                   L.FAX,
                                   L.EMAIL,
                                   L.ENDERECO,
                                   L.ATIVO,
                                   L.CODIGO,
                                   L.NUMEROEMPREGADO,
                                   L.INSCRICAOESTADUAL,
                                   L.INSCRICAOMUNICIPAL,
                                   L.DATAENDERECO,
                                   L.IDUSUARIO,
                                   L.LATITUDE,
                                   L.LONGITUDE,
                                   L.ALTITUDE,
                                   L.FATURAMENTOENTREGA,
                                   L.COBRANCA,
                                   L.CHAVEERP,
                                   C.IDCIDADE AS IDCIDADE,
                                   C.DESCRICAO AS CIDADE_DESCRICAO,
                                   C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                   P.IDPARCEIRO AS IDPARCEIRO,
                                   P.NOME AS NOME,
                                   F.IDFILIAL AS IDFILIAL,
                                   LF.DESCRICAO As FILIAL,
                                   LR.IDLOCAL AS IDLOCALREFERENCIA,
                                   LR.DESCRICAO AS LOCALREFERENCIA,
                                   LC.IDLOCAL AS IDLOCALCOBRANCA,
                                   LC.DESCRICAO AS LOCALCOBRANCA,
                                   UF.SIGLA AS SIGLAUF,
                                   CO.NOME AS NOMECONTATO,
                                   CO.EMAIL AS EMAIL,
                                   CO.TELEFONE AS TELEFONE,
                                   CO.CELULAR AS CELULAR
                              FROM LOCAL L
                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                              LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                              LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                              LEFT JOIN FILIAL F ON F.IDFILIAL = L.IDFILIALACERTO
                              LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                              LEFT JOIN LOCAL LR ON LR.IDLOCAL = L.IDLOCALREFERENCIA
                              LEFT JOIN LOCAL LC ON LC.IDLOCAL = L.IDLOCALCOBRANCA
                              LEFT JOIN CONTATO CO ON CO.IDLOCAL = L.IDLOCAL
                             WHERE 1 = 1
                                   {filtro_trr} 
                                   {(idLocal.HasValue ? $" AND L.IDLOCAL = {idLocal}" : "")}";

            // porUsuarioSuperior also returns sites of partners whose superior partner is
            // idParceiro.
            if (porUsuarioSuperior)
            {
                SQL += " AND (P.IDPARCEIRO = @IDPARCEIRO OR P.IDPARCEIROSUPERIOR = @IDPARCEIRO) ";
            }
            else
            {
                SQL += " AND P.IDPARCEIRO = @IDPARCEIRO ";
            }

            if (trazerApenasAtivos)
            {
                // ATIVO = 1 leaves out sites with ATIVO NULL. When the flag is false there is no
                // activity test at all, and inactive sites are returned too.
                SQL += " AND L.ATIVO = 1 ";
            }

            if (SQLVisualizacaoDeDados == "DESATIVADO")
            {
                // The per-user list limits results to sites the current user may see. It relies on
                // @IDUSUARIO, which is bound below whether or not this branch is taken.
                SQL += " AND L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") ";
            }
            else
            {
                SQL += " AND " + SQLVisualizacaoDeDados + " ";
            }

            // When countRegistros is set, ORDER BY is omitted. Presumably the text is then wrapped
            // or counted, where ordering adds nothing.
            if (!countRegistros)
            {
                // Ordering by the raw L.DESCRICAO, not by DESC_LOCAL, means the city prefix and
                // CNPJ do not affect the order.
                SQL += " ORDER BY L.DESCRICAO ";
            }

            // The text is complete at this point. Only the three parameter names used across the
            // branches above are bound, and the caller opens the query.
            oSQL.SQL = SQL;
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
            // Another read of the billing setting, separate from the one ConcatenarFatCobrLocal
            // made while the text was being built.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                oSQL.ParamByName["COBRANCA"] = "Cobrança";
            }
        }

        /// <summary>
        /// Synchronous entry point. The SQL is shared with the async version through
        /// findSQLLocaisPorParceiroAtendimento.
        /// </summary>
        public List<Local> findLocaisPorParceiroAtendimento(
            long idParceiro,
            bool porUsuarioSuperior,
            bool trazerApenasAtivos = false,
            bool countRegistros = false,
            long? idLocal = null)
        {
            // The helper fills the query and this using block disposes of it after Open has loaded
            // the rows, which is the ownership the helper expects.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                findSQLLocaisPorParceiroAtendimento(idParceiro, porUsuarioSuperior, trazerApenasAtivos, countRegistros, idLocal, oSQL);
                return oSQL.Open<Local>();
            }
        }

        /// <summary>
        /// Async twin of findLocaisPorParceiroAtendimento. The text and bindings come from the same
        /// helper, so only the way the query is opened differs.
        /// </summary>
        public async Task<List<Local>> findLocaisPorParceiroAtendimentoAsync(
            long idParceiro,
            bool porUsuarioSuperior,
            bool trazerApenasAtivos = false,
            bool countRegistros = false,
            long? idLocal = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                findSQLLocaisPorParceiroAtendimento(idParceiro, porUsuarioSuperior, trazerApenasAtivos, countRegistros, idLocal, oSQL);
                return await oSQL.OpenAsync<Local>();
            }
        }

        #endregion

        #region GetLocalCondicaoTRR

        /// <summary>
        /// Static and built from the current context's region ids, so the result depends on who is
        /// logged in. A partner with no site (L.IDLOCAL IS NULL) still passes the inner filter.
        /// Each id list entry is written directly into the SQL text.
        /// </summary>
        public static string GetLocalCondicaoTRR(string localAlias)
        {
            // Example: with region ids 3 and 7 in the context and alias L, the result reads
            // L.IDLOCAL IN (SELECT L.IDLOCAL ... WHERE RL.IDREGIAO IN (3,7) OR L.IDLOCAL IS NULL).
            // The inner L belongs to the subquery's own LOCAL join and is separate from
            // localAlias. The leading and trailing spaces let callers append it after " AND ".
            return $@" {localAlias}.IDLOCAL IN (SELECT L.IDLOCAL 
                                                  FROM PARCEIRO 
                                                  LEFT JOIN LOCAL L ON L.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                  LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                 WHERE RL.IDREGIAO IN ({string.Join(",", Contexto.Instance.IdsRegiaoTRR.ToArray())})
                                                    OR L.IDLOCAL IS NULL) ";
        }

        #endregion

        #region GetPorID
        /// <summary>
        /// Loads one site with its billing, reference and branch descriptions, or returns null when
        /// no row matches.
        /// </summary>
        public Local GetPorID(long idLocal, bool isAtendimento = false)
        {
            // The builder needs only settings and context values. idLocal is bound as @IDLOCAL
            // below instead of being written into the text.
            string SQL = GetSQLGetPorID(idLocal, isAtendimento);
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                // @IDLOCAL is the only filter, used in the WHERE of the built text.
                oSQL.ParamByName["IDLOCAL"] = idLocal;
                // COBRANCA is bound even when the configuration is off. In that case the SQL does
                // not reference it.
                oSQL.ParamByName["COBRANCA"] = "'Cobrança'";
                return oSQL.OpenFirstOrDefault<Local>();
            }
        }

        /// <summary>
        /// The ids are written into an IN list, so the list must hold at least one id.
        /// </summary>
        public List<Local> GetListLocalByListIDLocal(List<long> ListIDLocal, bool isAtendimento = false)
        {
            // The ids go into the text through the builder, so this query has no @IDLOCAL
            // parameter. A site listed twice is still matched once, because IN is a membership
            // test.
            string SQL = GetSQGetListLocalByListIDLocal(ListIDLocal, isAtendimento);
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                oSQL.ParamByName["COBRANCA"] = "'Cobrança'";
                return oSQL.Open<Local>();
            }
        }

        /// <summary>
        /// Delegates to the generic loader with the site id. CamposConsulta, when given, is passed
        /// through unchanged as the set of property selectors to load.
        /// </summary>
        public async Task<Local> GetNewAsync(long idLocal, Expression<Func<Local, object>>[] CamposConsulta = null)
        {
            return await this.GetGenericAsync(idLocal, CamposConsulta);
        }

        /// <summary>
        /// Async twin of GetPorID. Its SQL comes from GetSQLGetPorIDAsync, which also projects
        /// DESCLOCALSIMPLES and reads the city setting with an await.
        /// </summary>
        public async Task<Local> GetPorIDAsync(long idLocal, bool isAtendimento = false)
        {
            string SQL = await GetSQLGetPorIDAsync(idLocal, isAtendimento);

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                oSQL.ParamByName["IDLOCAL"] = idLocal;
                // Same bindings as the synchronous GetPorID, set before the single awaited open.
                oSQL.ParamByName["COBRANCA"] = "'Cobrança'";
                return await oSQL.OpenFirstOrDefaultAsync<Local>();
            }
        }

        /// <summary>
        /// The city/state prefix is applied only when both the configuration and isAtendimento are
        /// true. The non-short-circuit &amp; evaluates the configuration even when isAtendimento is
        /// false.
        /// </summary>
        private string GetSQLGetPorID(long idLocal, bool isAtendimento = false)
        {
            // Both labels start as the plain description. desc_local is replaced right away by the
            // CNPJ or partner-name choice, while descricao keeps this value unless the city/state
            // branch below applies.
            var desc_local = "L.DESCRICAO";
            var descricao = "L.DESCRICAO";
            // Display flags come from the session context, as in the partner readers, so GetPorID
            // labels follow the logged-in user's settings.
            bool exibeCNPJnoLocal = Contexto.Instance.exibeCNPJnoLocal;
            bool exibeNomeParceiroNoLocal = Contexto.Instance.exibeNomeParceiroNoLocal;

            desc_local = exibeCNPJnoLocal
                ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END"
                : exibeNomeParceiroNoLocal
                    ? "L.DESCRICAO || ' - ' || P.NOME"
                    : "L.DESCRICAO";

            if (ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL & isAtendimento)
            {
                // In SQL, concatenation with NULL yields NULL. A missing city or missing state
                // therefore drops the whole prefix rather than printing half of it. Example:
                // "Campinas/SP - Sede".
                desc_local = $@"CASE 
                                  WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN {desc_local} 
                                  ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || {desc_local} 
                                END";
                descricao = $@"CASE 
                                WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN L.DESCRICAO 
                                ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || L.DESCRICAO 
                              END";
            }

            // The billing fragment is placed outside the city/state CASE, so it always comes last:
            // prefix, then label, then suffix, for example Campinas/SP - Sede followed by the
            // billing text when the flags differ.
            var concatenarFatCobrLocal = ConcatenarFatCobrLocal("L");

            // DESC_LOCAL has no AS keyword here. The alias works because it follows the expression
            // directly.
            string sql = $@"SELECT L.IDLOCAL,
                                           {desc_local} {concatenarFatCobrLocal} DESC_LOCAL,
                                           {descricao} AS DESCRICAO,
                                           L.BAIRRO, 
                                           L.CNPJ, 
                                           L.CEP, 
                                           L.INSCRICAOESTADUAL, 
                                           L.INSCRICAOMUNICIPAL,
                                           L.TELEFONE, 
                                           L.FAX,
                                           L.EMAIL, 
                                           L.ENDERECO, 
                                           L.DATACADASTRO,
                                           L.DATAENDERECO, 
                                           L.DATAULTIMAATUALIZACAO, 
                                           L.ATIVO, 
                                           L.NUMEROEMPREGADO, 
                                           L.IDCIDADE, 
                                           C.DESCRICAO AS CIDADE_DESCRICAO,
                                           UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                           UF.SIGLA AS SIGLAUF,
                                           L.IDUSUARIO, 
                                           L.IDPARCEIRO,
                                           L.CODIGO,
                                           L.IDFILIALACERTO,
                                           L.IDLOCALREFERENCIA,
                                           L.IDLOCALCOBRANCA,
                                           L.BLOQUEADO,
                                           L.LATITUDE,
                                           L.LONGITUDE,
                                           L.ALTITUDE,
                                           L.FATURAMENTOENTREGA,
                                           L.COBRANCA,
                                           P.IDPARCEIRO,
                                           P.NOME,
                                           P.NOME AS PARCEIRONOME,
                                           F.IDFILIAL,
                                           LF.DESCRICAO FILIAL,
                                           LR.IDLOCAL IDLOCALREFERENCIA,
                                           LR.DESCRICAO LOCALREFERENCIA,
                                           LC.IDLOCAL IDLOCALCOBRANCA,
                                           LC.DESCRICAO LOCALCOBRANCA,
                                           FIL.IDFILIAL,
                                           LOCFIL.DESCRICAO AS DESLOCALFILIAL,
                                           L.DESCRICAO  AS DESCRICAOLOCAL,
                                           L.OBSERVACAO
                                      FROM LOCAL L
                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                      LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                      LEFT JOIN FILIAL F ON F.IDFILIAL = L.IDFILIALACERTO
                                      LEFT JOIN FILIAL FIL ON L.IDFILIAL = FIL.IDFILIAL
                                      LEFT JOIN LOCAL LOCFIL ON FIL.IDLOCAL = LOCFIL.IDLOCAL
                                      LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                      LEFT JOIN LOCAL LR ON LR.IDLOCAL = L.IDLOCALREFERENCIA
                                      LEFT JOIN LOCAL LC ON LC.IDLOCAL = L.IDLOCALCOBRANCA 
                                     WHERE L.IDLOCAL = @IDLOCAL ";
            // Returns only text. The caller binds @IDLOCAL and @COBRANCA on its own query object.
            return sql;
        }

        private string GetSQGetListLocalByListIDLocal(List<long> ListIDLocal, bool isAtendimento = false)
        {
            var desc_local = "L.DESCRICAO";
            var descricao = "L.DESCRICAO";
            bool exibeCNPJnoLocal = Contexto.Instance.exibeCNPJnoLocal;
            bool exibeNomeParceiroNoLocal = Contexto.Instance.exibeNomeParceiroNoLocal;

            desc_local = exibeCNPJnoLocal
                ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END"
                : exibeNomeParceiroNoLocal
                    ? "L.DESCRICAO || ' - ' || P.NOME"
                    : "L.DESCRICAO";

            // As in GetSQLGetPorID, the prefix needs both the setting and isAtendimento, and the
            // configuration is read even when isAtendimento is false.
            if (ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL & isAtendimento)
            {
                desc_local = $@"CASE 
                                  WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN {desc_local} 
                                  ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || {desc_local} 
                                END";
                descricao = $@"CASE 
                                WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN L.DESCRICAO 
                                ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || L.DESCRICAO 
                              END";
            }

            // The billing fragment is built once and interpolated after desc_local, so the list
            // query labels sites the same way GetPorID does.
            var concatenarFatCobrLocal = ConcatenarFatCobrLocal("L");
            string sql = $@"SELECT L.IDLOCAL,
                                           {desc_local} {concatenarFatCobrLocal} DESC_LOCAL,
                                           {descricao} AS DESCRICAO,
                                           L.IDLOCAL, 
                                           L.BAIRRO, 
                                           L.CNPJ, 
                                           L.CEP, 
                                           L.INSCRICAOESTADUAL, 
                                           L.INSCRICAOMUNICIPAL,
                                           L.TELEFONE, 
                                           L.FAX,
                                           L.EMAIL, 
                                           L.ENDERECO, 
                                           L.DATACADASTRO,
                                           L.DATAENDERECO, 
                                           L.DATAULTIMAATUALIZACAO, 
                                           L.ATIVO, 
                                           L.NUMEROEMPREGADO, 
                                           L.IDCIDADE, 
                                           C.DESCRICAO AS CIDADE_DESCRICAO,
                                           UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                           UF.SIGLA AS SIGLAUF,
                                           L.IDUSUARIO, 
                                           L.IDPARCEIRO,
                                           L.CODIGO,
                                           L.IDFILIALACERTO,
                                           L.IDLOCALREFERENCIA,
                                           L.IDLOCALCOBRANCA,
                                           L.BLOQUEADO,
                                           L.LATITUDE,
                                           L.LONGITUDE,
                                           L.ALTITUDE,
                                           L.FATURAMENTOENTREGA,
                                           L.COBRANCA,
                                           P.IDPARCEIRO,
                                           P.NOME,
                                           P.NOME AS PARCEIRONOME,
                                           F.IDFILIAL,
                                           LF.DESCRICAO FILIAL,
                                           LR.IDLOCAL IDLOCALREFERENCIA,
                                           LR.DESCRICAO LOCALREFERENCIA,
                                           LC.IDLOCAL IDLOCALCOBRANCA,
                                           LC.DESCRICAO LOCALCOBRANCA,
                                           FIL.IDFILIAL,
                                           LOCFIL.DESCRICAO AS DESLOCALFILIAL,
                                           L.DESCRICAO  AS DESCRICAOLOCAL,
                                           L.OBSERVACAO
                                      FROM LOCAL L
                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                      LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                      LEFT JOIN FILIAL F ON F.IDFILIAL = L.IDFILIALACERTO
                                      LEFT JOIN FILIAL FIL ON L.IDFILIAL = FIL.IDFILIAL
                                      LEFT JOIN LOCAL LOCFIL ON FIL.IDLOCAL = LOCFIL.IDLOCAL
                                      LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                      LEFT JOIN LOCAL LR ON LR.IDLOCAL = L.IDLOCALREFERENCIA
                                      LEFT JOIN LOCAL LC ON LC.IDLOCAL = L.IDLOCALCOBRANCA 
                                     WHERE L.IDLOCAL IN({string.Join(",", ListIDLocal)})";

            // The caller must pass at least one id. The WHERE is the only part that differs from
            // the single-site builder.
            return sql;
        }

        /// <summary>
        /// Async twin of GetSQLGetPorID. It also projects DESCLOCALSIMPLES, which holds the raw
        /// description.
        /// </summary>
        private async Task<string> GetSQLGetPorIDAsync(long idLocal, bool isAtendimento = false)
        {
            var desc_local = "L.DESCRICAO";
            var descricao = "L.DESCRICAO";
            bool exibeCNPJnoLocal = Contexto.Instance.exibeCNPJnoLocal;
            bool exibeNomeParceiroNoLocal = Contexto.Instance.exibeNomeParceiroNoLocal;

            desc_local = exibeCNPJnoLocal
                ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END"
                : exibeNomeParceiroNoLocal
                    ? "L.DESCRICAO || ' - ' || P.NOME"
                    : "L.DESCRICAO";
            // The await completes before & is applied, so the configuration query runs even when
            // isAtendimento is false, as in the synchronous builder.
            if (await ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCALAsync() & isAtendimento)
            {
                desc_local = $@"CASE 
                                  WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN {desc_local} 
                                  ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || {desc_local} 
                                END";
                descricao = $@"CASE 
                                WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN L.DESCRICAO 
                                ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || L.DESCRICAO 
                              END";
            }

            // nomeDescLocal holds the fully composed label expression. The billing fragment is
            // awaited separately and interpolated right after it, giving the same label shape as
            // the synchronous builder.
            string nomeDescLocal = desc_local;
            var concatenarFatCobrLocal = await ConcatenarFatCobrLocalAsync("L");
            // DESCLOCALSIMPLES gives callers the raw description next to the decorated DESC_LOCAL
            // and DESCRICAO, whatever prefix or suffix those received.
            string sql = $@"SELECT L.IDLOCAL,
                                           {nomeDescLocal} {concatenarFatCobrLocal} DESC_LOCAL,
                                           {descricao} AS DESCRICAO,
                                            L.DESCRICAO AS DESCLOCALSIMPLES,
                                           L.IDLOCAL, 
                                           L.BAIRRO, 
                                           L.CNPJ, 
                                           L.CEP, 
                                           L.INSCRICAOESTADUAL, 
                                           L.INSCRICAOMUNICIPAL,
                                           L.TELEFONE, 
                                           L.FAX,
                                           L.EMAIL, 
                                           L.ENDERECO, 
                                           L.DATACADASTRO,
                                           L.DATAENDERECO, 
                                           L.DATAULTIMAATUALIZACAO, 
                                           L.ATIVO, 
                                           L.NUMEROEMPREGADO, 
                                           L.IDCIDADE, 
                                           C.DESCRICAO AS CIDADE_DESCRICAO,
                                           UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                           UF.SIGLA AS SIGLAUF,
                                           L.IDUSUARIO, 
                                           L.IDPARCEIRO,
                                           L.CODIGO,
                                           L.IDFILIALACERTO,
                                           L.IDLOCALREFERENCIA,
                                           L.IDLOCALCOBRANCA,
                                           L.BLOQUEADO,
                                           L.LATITUDE,
                                           L.LONGITUDE,
                                           L.ALTITUDE,
                                           L.FATURAMENTOENTREGA,
                                           L.COBRANCA,
                                           P.IDPARCEIRO,
                                           P.NOME,
                                           F.IDFILIAL,
                                           LF.DESCRICAO FILIAL,
                                           LR.IDLOCAL IDLOCALREFERENCIA,
                                           LR.DESCRICAO LOCALREFERENCIA,
                                           LC.IDLOCAL IDLOCALCOBRANCA,
                                           LC.DESCRICAO LOCALCOBRANCA,
                                           FIL.IDFILIAL,
                                           LOCFIL.DESCRICAO AS DESLOCALFILIAL,
                                           L.DESCRICAO  AS DESCRICAOLOCAL,
                                           P.NOME AS PARCEIRONOME
                                      FROM LOCAL L
                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                      LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                      LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                      LEFT JOIN FILIAL F ON F.IDFILIAL = L.IDFILIALACERTO
                                      LEFT JOIN FILIAL FIL ON L.IDFILIAL = FIL.IDFILIAL
                                      LEFT JOIN LOCAL LOCFIL ON FIL.IDLOCAL = LOCFIL.IDLOCAL
                                      LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                      LEFT JOIN LOCAL LR ON LR.IDLOCAL = L.IDLOCALREFERENCIA
                                      LEFT JOIN LOCAL LC ON LC.IDLOCAL = L.IDLOCALCOBRANCA 
                                     WHERE L.IDLOCAL = @IDLOCAL ";
            return sql;
        }

        /// <summary>
        /// Função para verificar se é um local restritor ou não.
        /// </summary>
        public bool IsLocalRestrito(long idLocal)
        {
            // Two branches find the current user's sites in restricted regions: one through the
            // region's cities, using CIDADEREGIAO with ENVIAPARCEIROS = 1, and one through sites
            // listed directly in the region, using REGIAOLOCAL. Both require RESTRITO = 1, a
            // user-region link and a technician or seller period that include today, and a site
            // that is active or null-active and not eliminated. An open end date counts as still
            // in force because COALESCE replaces it with the current date.
            string SQL = @" SELECT IDLOCAL FROM
                                      (
                                                     SELECT DISTINCT L.IDLOCAL
                                                       FROM CIDADEREGIAO CR
                                                      INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                      INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO AND COALESCE(R.RESTRITO, 0) = 1
                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                                                                 AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA,CURRENT_DATE)
                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                            AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                                                            OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                            AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                      WHERE CR.ENVIAPARCEIROS = 1
                                                        AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                        AND U.IDUSUARIO = @IDUSUARIO
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                      
                                                     UNION
                                      
                                                      SELECT DISTINCT L.IDLOCAL
                                                       FROM REGIAOLOCAL RL 
                                                      INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                      INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND COALESCE(R.RESTRITO, 0) = 1
                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                                                                 AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA),CURRENT_DATE)
                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                            AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                                                            OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                           AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                      WHERE CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                        AND U.IDUSUARIO = @IDUSUARIO
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                      ) X
                                      WHERE IDLOCAL = @IDLOCAL";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                // The site id filters the outer query only, so the inner UNION first builds the
                // user's whole restricted-site set and the site is then looked up in it.
                oSQL.ParamByName["IDLOCAL"] = idLocal;
                // The current session user decides which restricted regions count. The same site
                // can be restricted for one user and not for another.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // Returns true when the site appears in either branch for the current user, and
                // false on no rows or a null result.
                return oSQL.Open<Local>()?.Count > 0;
            }
        }


        /// <summary>
        /// Synchronous entry point. The SQL is prepared by
        /// PreparaSQLGetLocaisByContainerBuscaLocal.
        /// </summary>
        public List<Local> GetLocaisByContainerBuscaLocal(
            List<long> ListaIDParceiro,
            List<long> ListaIDUsuario,
            long IDFilial,
            bool LocalAtivo,
            bool LocalEliminado,
            long IDGrupoEmpresarial,
            bool RegiaoRestrita,
            bool TrazParceiroInferior,
            long? IDLocal = null,
            long[] listaJaInseridos = null,
            bool? ComCoordenadas = null)
        {
            // Fills the query through the shared preparer and opens it synchronously. Disposal
            // stays with this using block.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetLocaisByContainerBuscaLocal(ListaIDParceiro,
                    ListaIDUsuario,
                    IDFilial,
                    LocalAtivo,
                    LocalEliminado,
                    IDGrupoEmpresarial,
                    RegiaoRestrita,
                    TrazParceiroInferior,
                    IDLocal,
                    listaJaInseridos,
                    oSQL,
                    ComCoordenadas);
                return oSQL.Open<Local>();
            }
        }

        /// <summary>
        /// Async twin of GetLocaisByContainerBuscaLocal. Both use the same preparer, so the SQL and
        /// the parameters are identical.
        /// </summary>
        public async Task<List<Local>> GetLocaisByContainerBuscaLocalAsync(
            List<long> ListaIDParceiro,
            List<long> ListaIDUsuario,
            long IDFilial,
            bool LocalAtivo,
            bool LocalEliminado,
            long IDGrupoEmpresarial,
            bool RegiaoRestrita,
            bool TrazParceiroInferior,
            long? IDLocal = null,
            long[] listaJaInseridos = null,
            bool? ComCoordenadas = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetLocaisByContainerBuscaLocal(ListaIDParceiro,
                    ListaIDUsuario,
                    IDFilial,
                    LocalAtivo,
                    LocalEliminado,
                    IDGrupoEmpresarial,
                    RegiaoRestrita,
                    TrazParceiroInferior,
                    IDLocal,
                    listaJaInseridos,
                    oSQL,
                    ComCoordenadas);
                return await oSQL.OpenAsync<Local>();
            }
        }

        /// <summary>
        /// Builds a five-way UNION of the sites reachable by the given users: direct portfolio
        /// (USUARIOLOCAL), city region, site region, branch, and the companies of the business
        /// group. UNION removes duplicates across these paths. ListaIDUsuario must be non-empty,
        /// because it is written into IN lists.
        /// </summary>
        private void PreparaSQLGetLocaisByContainerBuscaLocal(List<long> ListaIDParceiro, List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita, bool TrazParceiroInferior, long? IDLocal, long[] listaJaInseridos, ISQLQuery oSQL, bool? ComCoordenadas)
        {
            // An empty or missing list is replaced by a one-element array, so the NOT IN lists
            // below always have at least one value. An empty NOT IN () would not be valid SQL.
            if (listaJaInseridos == null || (listaJaInseridos != null && listaJaInseridos.Length == 0))
            {
                // new long[1] holds a single 0, so the exclusion becomes NOT IN (0) and leaves out
                // only a site whose id is 0.
                listaJaInseridos = new long[1];
            }

            // With an empty or null partner list, no partner filter is added at all, so every
            // partner of the group qualifies.
            var stringParceiros = ListaIDParceiro?.Count > 0
                ? $" AND P.IDPARCEIRO IN ({string.Join(",", ListaIDParceiro)})"
                : "";

            // TrazParceiroInferior widens the filter to partners whose superior partner is in the
            // list.
            if (TrazParceiroInferior)
            {
                // The partner list is written twice, once for the partner itself and once for its
                // superior. An empty or null list still drops the partner filter entirely.
                stringParceiros = ListaIDParceiro?.Count > 0
                ? $" AND (P.IDPARCEIRO IN ({string.Join(",", ListaIDParceiro)}) OR P.IDPARCEIROSUPERIOR IN ({string.Join(",", ListaIDParceiro)}))"
                : "";
            }

            // @IDLOCAL is bound only when the filter text that uses it is added.
            string idLocalsql = string.Empty;
            if (IDLocal.HasValue)
            {
                idLocalsql = " AND L.IDLOCAL = @IDLOCAL ";
                oSQL.ParamByName["IDLOCAL"] = IDLocal.Value;
            }

            // The coordinate filter applies only when ComCoordenadas is true. Null and false both
            // return sites with or without coordinates.
            string comCoordenadassql = string.Empty;
            if (ComCoordenadas.HasValue && ComCoordenadas.Value)
            {
                // Coordinates are compared with '' as text, so a site stored with an empty string
                // in either column counts as missing, just like NULL.
                comCoordenadassql = " AND L.LONGITUDE IS NOT NULL AND L.LATITUDE IS NOT NULL AND L.LONGITUDE != '' AND L.LATITUDE != '' ";
            }

            // The last branch, EMPRESA, applies neither the active/eliminated flags, the user list
            // nor the already-inserted exclusion, only the group and the optional filters.
            oSQL.SQL = $@"  SELECT DISTINCT {GetStringPersistableAttributes("L")}, P.NOME AS PARCEIRONOME
                                           FROM PARCEIRO P	                                            
                                          INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO 
                                                                AND COALESCE( L.ATIVO, 1 ) = @LocalAtivo
	                                                            AND L.ELIMINADO = @LocalEliminado
                                          INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = L.IDLOCAL
                                          INNER JOIN USUARIO U ON	U.IDUSUARIO = UL.IDUSUARIO
                                          INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                          WHERE ( UL.DATAFIMVIGENCIA > CURRENT_DATE	                                                 
	                                            OR UL.DATAFIMVIGENCIA IS NULL )
	                                            AND U.IDUSUARIO IN ({string.Join(",", ListaIDUsuario)})
                                                AND L.IDLOCAL NOT IN ({string.Join(", ", listaJaInseridos)})
	                                            AND GE.IDGRUPOEMPRESARIAL = @IDGrupoEmpresarial
	                                            AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
	                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                                {stringParceiros}
                                                {idLocalsql}
                                                {comCoordenadassql}
                          UNION SELECT DISTINCT {GetStringPersistableAttributes("L")}, P.NOME AS PARCEIRONOME
                                           FROM PARCEIRO P	                                    
                                          INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO 
                                                                AND COALESCE( L.ATIVO,	1 ) = @LocalAtivo
	                                                            AND L.ELIMINADO = @LocalEliminado
                                          INNER JOIN CIDADEREGIAO CR ON L.IDCIDADE = CR.IDCIDADE
                                          INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                          INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                          INNER JOIN REGIAO ON UR.IDREGIAO = REGIAO.IDREGIAO AND REGIAO.RESTRITO = @RegiaoRestrita
                                          INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                  AND GE.IDGRUPOEMPRESARIAL = @IDGrupoEmpresarial
                                          WHERE CR.ENVIAPARCEIROS = 1	                                    
	                                            AND ( UR.DATAFIMVIGENCIA > CURRENT_DATE
	                                            OR UR.DATAFIMVIGENCIA IS NULL )
	                                            AND ( CR.DATAFIMVIGENCIA > CURRENT_DATE
	                                            OR CR.DATAFIMVIGENCIA IS NULL )
	                                            AND U.IDUSUARIO IN ({string.Join(",", ListaIDUsuario)})
                                                AND L.IDLOCAL NOT IN ({string.Join(", ", listaJaInseridos)})
	                                            AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
	                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
	                                            {stringParceiros}
                                                {idLocalsql}
                                                {comCoordenadassql}
                          UNION SELECT DISTINCT {GetStringPersistableAttributes("L")}, P.NOME AS PARCEIRONOME
                                           FROM USUARIOREGIAO UR	                                    
                                          INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = UR.IDREGIAO
                                          INNER JOIN REGIAO         ON RL.IDREGIAO = REGIAO.IDREGIAO AND REGIAO.RESTRITO = @RegiaoRestrita
                                          INNER JOIN LOCAL L        ON L.IDLOCAL = RL.IDLOCAL
	                                                                   AND COALESCE( L.ATIVO,	1 ) = @LocalAtivo
	                                                                   AND L.ELIMINADO = @LocalEliminado
                                          INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                          INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                          INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                           LEFT JOIN FILIALREGIAO FR ON FR.IDREGIAO = UR.IDREGIAO
                                          WHERE ( UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL )
	                                            AND CURRENT_DATE >= DATE(RL.DATAINICIOVIGENCIA)  AND CURRENT_DATE <= COALESCE( DATE(RL.DATAFIMVIGENCIA), CURRENT_DATE )
	                                            AND U.IDUSUARIO IN ({string.Join(",", ListaIDUsuario)})
                                                AND L.IDLOCAL NOT IN ({string.Join(", ", listaJaInseridos)})
	                                            AND GE.IDGRUPOEMPRESARIAL = @IDGrupoEmpresarial
	                                            AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
	                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
	                                            {stringParceiros}
	                                            AND ((-1 = @IDFilial )
	                                            OR(( FR.IDFILIAL IS NULL )
	                                            OR( FR.IDFILIAL = @IDFilial )))
                                                {idLocalsql}
                                                {comCoordenadassql}
                          UNION SELECT DISTINCT {GetStringPersistableAttributes("L")}, P.NOME AS PARCEIRONOME
                                           FROM USUARIOFILIAL UF	                                    
                                          INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
	                                                            AND COALESCE( L.ATIVO,	1 ) = @LocalAtivo
	                                                            AND L.ELIMINADO = @LocalEliminado
                                          INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                         
                                          INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                          INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                          WHERE UF.ENVIAUSUARIOS = 1	                                    
	                                            AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE( UF.DATAFIMVIGENCIA, CURRENT_DATE )
	                                            AND U.IDUSUARIO IN ({string.Join(",", ListaIDUsuario)})
                                                AND L.IDLOCAL NOT IN ({string.Join(", ", listaJaInseridos)})
	                                            AND GE.IDGRUPOEMPRESARIAL = @IDGrupoEmpresarial
	                                            {stringParceiros}
	                                            AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
	                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
	                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                                {idLocalsql}
                                                {comCoordenadassql}
                          UNION SELECT DISTINCT {GetStringPersistableAttributes("L")}, P.NOME AS PARCEIRONOME
                                          FROM EMPRESA	                                    
                                         INNER JOIN PARCEIRO P ON P.IDPARCEIRO = EMPRESA.IDPARCEIRO
                                         INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                         INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                         WHERE GE.IDGRUPOEMPRESARIAL = @IDGrupoEmpresarial
                                               {stringParceiros}
                                               {idLocalsql}
                                               {comCoordenadassql}";

            // These parameters are bound after the SQL text is set, and they are shared by every
            // branch of the UNION. The flags go in as 1/0 because they are compared with integer
            // columns, for example COALESCE(L.ATIVO, 1) = @LocalAtivo.
            oSQL.ParamByName[nameof(IDFilial)] = IDFilial;
            // Example: LocalAtivo = true binds 1, and COALESCE(L.ATIVO, 1) = 1 keeps active and
            // null-active sites. false binds 0 and keeps only rows with ATIVO = 0.
            oSQL.ParamByName[nameof(LocalAtivo)] = LocalAtivo ? 1 : 0;
            // L.ELIMINADO is compared with the bound value directly, so true returns only
            // eliminated sites and false only non-eliminated ones. The EMPRESA branch does not
            // test it.
            oSQL.ParamByName[nameof(LocalEliminado)] = LocalEliminado ? 1 : 0;
            // The group id filters the WHERE of four branches and the USUARIO join of the
            // city-region branch. IDFilial, bound just before, matters only in the site-region
            // branch: -1 turns that test off, and any other id keeps rows whose region has no
            // branch link or is linked to that branch.
            oSQL.ParamByName[nameof(IDGrupoEmpresarial)] = IDGrupoEmpresarial;
            // REGIAO.RESTRITO is compared with the bound value without COALESCE, so in the two
            // region branches a region whose RESTRITO is NULL matches neither 1 nor 0.
            oSQL.ParamByName[nameof(RegiaoRestrita)] = RegiaoRestrita ? 1 : 0;
        }

        /// <summary>
        /// Lists a partner's sites. recebeuDeParceiro switches the per-user restriction from an IN
        /// filter to a join that also returns a RESTRITO column.
        /// </summary>
        public List<Local> findLocaisPorParceiro(
         long idParceiro,
         bool porUsuarioSuperior,
         bool trazerApenasAtivos = false,
         bool countRegistros = false,
         bool incluirEndereco = false,
         bool? recebeuDeParceiro = false,
         bool ConfigFaturamentoEntrega = false)
        {
            string filtro_trr = string.Empty;
            if (Contexto.Instance.IdsRegiaoTRR.Count > 0)
            {
                // This TRR condition comes from FilialRegiaoDAO with the alias "LOC", not from the
                // static GetLocalCondicaoTRR of this class.
                filtro_trr = " AND " + new FilialRegiaoDAO(TransactionDB, Controller).GetLocalCondicaoTRR("LOC");
            }

            string faturamentoEntrega = string.Empty;
            if (ConfigFaturamentoEntrega)
            {
                // ConfigFaturamentoEntrega is an argument of this call, not the billing
                // configuration read by ConfigFaturamentoCobrancaNoLocal. True keeps only sites
                // with FATURAMENTOENTREGA = 1.
                faturamentoEntrega = " AND L.FATURAMENTOENTREGA = 1 ";
            }

            // descricao stays the plain description unless the city/state setting is on, and
            // desc_local is rebuilt step by step below.
            var desc_local = "L.DESCRICAO";
            var descricao = "L.DESCRICAO";
            var sqlRestricao = string.Empty;

            // This reader has no partner-name form. Only the CNPJ form or the plain description
            // feeds the city/state prefix.
            if (Contexto.Instance.exibeCNPJnoLocal)
            {
                desc_local = @"CASE 
                                 WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO 
                                 ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) 
                               END";
            }

            // The city/state form is applied whenever the setting is on, with no isAtendimento
            // argument. Example: Campinas/SP - 12.345 - Sede when CNPJ display is also on.
            if (ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL)
            {
                desc_local = $@"CASE 
                                  WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN {desc_local} 
                                  ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || {desc_local} 
                                END";
                descricao = $@"CASE 
                                WHEN (C.DESCRICAO || '/' || UF.SIGLA) IS NULL THEN L.DESCRICAO 
                                ELSE (C.DESCRICAO || '/' || UF.SIGLA) || ' - ' || L.DESCRICAO 
                              END";
            }

            if (incluirEndereco)
            {
                // The address is appended after the city prefix but before the billing fragment.
                // An empty address still leaves a trailing " - ".
                desc_local = desc_local + " || ' - ' || COALESCE(L.ENDERECO, '')";
            }         
            
            // After the branch below, exactly one of sqlRestricao and stpRestrito is non-empty,
            // and selectRestricao is set only together with sqlRestricao.
            var stpLocal = string.Empty;
            var selectRestricao = string.Empty;
            var stpRestrito = string.Empty;
            // Only true enables the unrestricted join. Null and false both use the restricted IN
            // filter.
            if (recebeuDeParceiro == true)
            {
                // The unrestricted query text is resolved on every call from the
                // SP_LOCALPORUSUARIO_SEMRESTRICAO enum member. Joined as derived table LS, it must
                // expose IDLOCAL and RESTRITO, and the inner join keeps only sites it returns.
                stpLocal = CRM.DAO.utils.Attributes.KeyValueAttribute.GetFirst(nameof(CRM.DAO.utils.Attributes.KeyValueAttribute.Descricao), DCEnums.Procedures.SP_LOCALPORUSUARIO_SEMRESTRICAO).GetValue<string>();
                sqlRestricao = $" INNER JOIN ({stpLocal}) LS ON LS.IDLOCAL = L.IDLOCAL";
                selectRestricao = ", LS.RESTRITO AS RESTRITO";
            }
            else
            {
                // Resolves the same per-user text the SP_LOCALPORUSUARIO field already holds, and
                // uses it as an IN filter at the end of the WHERE.
                stpLocal = CRM.DAO.utils.Attributes.KeyValueAttribute.GetFirst(nameof(CRM.DAO.utils.Attributes.KeyValueAttribute.Descricao), DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
                stpRestrito = $" AND L.IDLOCAL IN ({stpLocal}) ";
            }
  
            // The LS join sits between PARCEIRO and the city joins, and the per-user IN filter
            // comes last in the WHERE. The RESTRITO column is selected only when LS is joined.
            var sql = $@"SELECT L.IDLOCAL AS IDLOCAL,
                                   {desc_local} {ConcatenarFatCobrLocal("L")} AS DESC_LOCAL,
                                   {descricao} AS DESCRICAO,
                                   L.BAIRRO AS BAIRRO,
                                   L.CNPJ AS CNPJ,
                                   L.CEP AS CEP,
                                   L.TELEFONE AS TELEFONE,
                                   L.FAX AS FAX,
                                   L.EMAIL AS EMAIL,
                                   L.ENDERECO AS ENDERECO,
                                   L.ATIVO AS ATIVO,
                                   L.CODIGO AS CODIGO,
                                   L.NUMEROEMPREGADO AS NUMEROEMPREGADO,
                                   L.INSCRICAOESTADUAL AS INSCRICAOESTADUAL,
                                   L.INSCRICAOMUNICIPAL AS INSCRICAOMUNICIPAL,
                                   L.DATAENDERECO AS DATAENDERECO,
                                   L.IDUSUARIO AS IDUSUARIO,
                                   L.LATITUDE AS LATITUDE,
                                   L.LONGITUDE AS LONGITUDE,
                                   L.ALTITUDE AS ALTITUDE,
                                   L.CHAVEERP AS CHAVEERP,
                                   L.FATURAMENTOENTREGA AS FATURAMENTOENTREGA,
                                   L.COBRANCA AS COBRANCA,
                                   C.IDCIDADE AS IDCIDADE,
                                   C.DESCRICAO AS CIDADE_DESCRICAO,
                                   C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                   P.IDPARCEIRO AS IDPARCEIRO,
                                   P.NOME AS NOME,
                                   F.IDFILIAL AS IDFILIAL,
                                   LF.DESCRICAO AS FILIALDESCRICAO,
                                   LR.IDLOCAL AS IDLOCALREFERENCIA,
                                   LR.DESCRICAO AS LOCALREFERENCIA,
                                   LC.IDLOCAL AS IDLOCALCOBRANCA,
                                   LC.DESCRICAO AS LOCALCOBRANCA,
                                   UF.SIGLA AS SIGLAUF
                                   {selectRestricao}
                              FROM LOCAL L
                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                   {sqlRestricao}
                              LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                              LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                              LEFT JOIN FILIAL F ON F.IDFILIAL = L.IDFILIAL
                              LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                              LEFT JOIN LOCAL LR ON LR.IDLOCAL = L.IDLOCALREFERENCIA
                              LEFT JOIN LOCAL LC ON LC.IDLOCAL = L.IDLOCALCOBRANCA
                             WHERE 1 = 1
                                   {faturamentoEntrega}
                                   {filtro_trr} 
                                   {stpRestrito}";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // @COBRANCA is bound before the text is assigned, and only when this separate read
                // of the billing setting returns true.
                if (ConfigFaturamentoCobrancaNoLocal)
                {
                    oSQL.ParamByName["COBRANCA"] = "Cobrança";
                }

                // Same partner-or-subordinate rule as the service-flow reader: with
                // porUsuarioSuperior true, sites of partners whose superior is idParceiro are
                // included.
                if (porUsuarioSuperior)
                {
                    sql = sql + " AND (P.IDPARCEIRO = @IDPARCEIRO OR P.IDPARCEIROSUPERIOR = @IDPARCEIRO) ";
                }
                else
                {
                    sql = sql + " AND P.IDPARCEIRO = @IDPARCEIRO ";
                }

                if (trazerApenasAtivos)
                {
                    // ATIVOS is bound as the double 1d, whether or not this clause is added.
                    sql = sql + " AND L.ATIVO = @ATIVOS ";
                }

                // The partner and active clauses are appended after the WHERE built above, so they
                // must keep their leading " AND ".
                oSQL.SQL = sql + (countRegistros ? string.Empty : " ORDER BY L.DESCRICAO ");

                // @IDUSUARIO is bound in both restriction modes, whether the per-user text was
                // joined as LS or used in the IN filter.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                oSQL.ParamByName["ATIVOS"] = 1d;
              
                return oSQL.Open<Local>();
            }
        }

        /// <summary>
        /// Uses the unrestricted path (recebeuDeParceiro = true). If reading
        /// EXIBIR_PARCEIROSUPERIOR fails, the exception is swallowed and only the partner's own
        /// sites are listed.
        /// </summary>
        public List<Local> findLocaisPorParceiroSemRestricao(long idParceiro, bool incluirEndereco = false)
        {
            bool exibirParceiroSuperior = false;
            try
            {
                // A missing parameter value counts as "0", so superior partners are included only
                // when the value is exactly "1".
                exibirParceiroSuperior = (DCParametro.getParameterValue(nameof(DCParametro.EXIBIR_PARCEIROSUPERIOR), Contexto.Instance.IDFilial, true) ?? "0").Equals("1");
            }
            catch { }
            // Positional arguments: porUsuarioSuperior from the parameter, trazerApenasAtivos
            // false, countRegistros false, the address flag, and recebeuDeParceiro true.
            // ConfigFaturamentoEntrega keeps its default of false, so sites are not filtered by
            // delivery billing.
            return findLocaisPorParceiro(idParceiro, exibirParceiroSuperior, false, false, incluirEndereco, true);
        }

        #endregion

        /// <summary>
        /// The ids are written into an IN list, so the array must hold at least one id.
        /// </summary>
        public List<CRM.Entidades.entidades.Local> GetListByListIDLocal(long[] IDsLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are written into the text as comma-separated numbers, and no parameters
                // are bound. Duplicate ids return the site once.
                var sql = $@"SELECT {GetStringPersistableAttributes()} FROM LOCAL WHERE IDLOCAL IN ({string.Join(", ", IDsLocal)})";
                oSQL.SQL = sql;
                return oSQL.Open<Local>();
            }
        }

        public async Task<List<CRM.Entidades.entidades.Local>> GetListByListIDLocalAsync(long[] IDsLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same text as the synchronous version. Only the awaited open differs.
                var sql = $@"SELECT {GetStringPersistableAttributes()} FROM LOCAL WHERE IDLOCAL IN ({string.Join(", ", IDsLocal)})";
                oSQL.SQL = sql;
                return await oSQL.OpenAsync<Local>();
            }
        }

        /// <summary>
        /// Sums the area of cultivable plots linked to the site that are not blocked. COALESCE
        /// returns 0 when nothing matches, for example when the site has no link.
        /// </summary>
        public async Task<decimal> GetAreaCultivavelByIDLocal(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The joins run from the site to its links, then to the link's plots and the
                // physical plots, with possession, lease and property joined for the date and
                // block tests. A row passes if either the possession-sale test or the lease-end
                // test holds, and a missing possession or lease row passes through COALESCE with
                // the current date. Only plots flagged CULTIVAVEL = 1 on properties that are not
                // blocked add their AREA.
                oSQL.SQL = @"SELECT COALESCE(SUM(TF.AREA),0) AS CULTIVAVEL
                                               FROM LOCAL L
                                               LEFT JOIN VINCULOIMOBILIARIO VI USING(IDLOCAL)
                                               LEFT JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF USING(IDVINCULOIMOBILIARIO)
                                               LEFT JOIN TALHAOFISICO TF USING(IDTALHAOFISICO)
                                               LEFT JOIN POSSE POS ON POS.IDPOSSE = VI.IDVINCULOIMOBILIARIO
                                               LEFT JOIN ARRENDAMENTO ARR ON ARR.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO
                                               LEFT JOIN PROPRIEDADE PRO ON PRO.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                              WHERE (COALESCE(POS.DATAVENDA, CURRENT_DATE) <= CURRENT_DATE OR COALESCE(ARR.DATATERMINO, CURRENT_DATE) >= CURRENT_DATE)
                                              AND COALESCE(PRO.BLOQUEADO,0) = 0 AND COALESCE(TF.CULTIVAVEL,0) = 1 
                                              AND L.IDLOCAL = @IDLOCAL";
                oSQL.ParamByName["IDLOCAL"] = IDLocal;
                // An aggregate with no GROUP BY always yields exactly one row, so first-or-default
                // reads that row's CULTIVAVEL value as a decimal.
                return await oSQL.OpenFirstOrDefaultAsync<decimal>();
            }
        }

        /// <summary>
        /// Returns true when the site has at least one row in LOCALTIPORESTRICAO.
        /// </summary>
        public bool VerificaSeHaRestricoes(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDLocal is written into the text as a number. Each LOCALTIPORESTRICAO row of the
                // site yields one result row, and any count above zero returns true.
                oSQL.SQL = $@"SELECT L.IDLOCAL FROM LOCAL L 
                    INNER JOIN LOCALTIPORESTRICAO LR ON L.IDLOCAL = LR.IDLOCAL WHERE L.IDLOCAL = {IDLocal}";

                // Each joined row is mapped to a Local only so the rows can be counted. No field
                // of the result is read.
                return oSQL.Open<Local>().Count > 0;
            }
        }

        /// <summary>
        /// Lists the restriction type descriptions linked to the site, one per LOCALTIPORESTRICAO
        /// row. Only DESCRICAO is selected, so other properties of the returned objects are not
        /// read from the database.
        /// </summary>
        public List<CRM.Entidades.entidades.TipoRestricaoLocalParceiro> GetRestricaoLocal(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT TRLP.DESCRICAO FROM LOCAL L 
                                                        INNER JOIN LOCALTIPORESTRICAO LR ON L.IDLOCAL = LR.IDLOCAL
                                                        INNER JOIN TIPORESTRICAOLOCALPARCEIRO TRLP ON LR.IDTIPORESTRICAOLOCALPARCEIRO = TRLP.IDTIPORESTRICAOLOCALPARCEIRO
                                                    WHERE L.IDLOCAL = {IDLocal}";

                return oSQL.Open<CRM.Entidades.entidades.TipoRestricaoLocalParceiro>();
            }
        }

        /// <summary>
        /// Async twin of GetRestricaoLocal, with the same text and the site id interpolated as a
        /// number.
        /// </summary>
        public async Task<List<CRM.Entidades.entidades.TipoRestricaoLocalParceiro>> GetRestricaoLocalAsync(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT TRLP.DESCRICAO FROM LOCAL L 
                                                        INNER JOIN LOCALTIPORESTRICAO LR ON L.IDLOCAL = LR.IDLOCAL
                                                        INNER JOIN TIPORESTRICAOLOCALPARCEIRO TRLP ON LR.IDTIPORESTRICAOLOCALPARCEIRO = TRLP.IDTIPORESTRICAOLOCALPARCEIRO
                                                    WHERE L.IDLOCAL = {IDLocal}";

                return await oSQL.OpenAsync<CRM.Entidades.entidades.TipoRestricaoLocalParceiro>();
            }
        }

        /// <summary>
        /// Returns only a WITH LOCAIS (...) common table expression. The caller must append a main
        /// query that selects from LOCAIS. The four branches cover direct portfolio, city region,
        /// site region and branch, limited to non-restricted regions and to active, non-eliminated
        /// sites.
        /// </summary>
        public string GetSQLCarteiraLocaisPorUsuarios(List<long> IDSUsuarios)
        {
            var carteiras = "";
            // Every branch applies the same user-period test: the technician or seller period must
            // include today, and an open end date counts as in force. IDSUsuarios is written into
            // four IN lists, so it must hold at least one id.
            carteiras += @"WITH LOCAIS AS (

                                    SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                     INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                     WHERE U.IDUSUARIO IN (" + string.Join(", ", IDSUsuarios) + @")
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
 
                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                    UNION
                                    SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                     INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                     INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                     WHERE U.IDUSUARIO IN (" + string.Join(", ", IDSUsuarios) + @")
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                    UNION
                                   SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                    INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                    INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                    WHERE U.IDUSUARIO IN (" + string.Join(", ", IDSUsuarios) + @")
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                    UNION
                                   SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                    INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                    WHERE U.IDUSUARIO IN (" + string.Join(", ", IDSUsuarios) + @")
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                )";
            // Only the CTE is returned, ending at its closing parenthesis, with no trailing SELECT
            // or semicolon.
            return carteiras;
        }

        /// <summary>
        /// Returns sites where both latitude and longitude are missing. A site with only one of
        /// them missing is not returned.
        /// </summary>
        public List<Local> GetLocaisSemLocalizacao()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // An empty string counts as missing just like NULL, in both columns.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM LOCAL WHERE (LATITUDE = '' OR LATITUDE IS NULL) AND (LONGITUDE = '' OR LONGITUDE IS NULL) ";
                return oSQL.Open<Local>();
            }
        }

        /// <summary>
        /// Overwrites only the coordinates of the site identified by Local.IDLocal. No row changes
        /// when the id does not exist.
        /// </summary>
        public void AtualizarDadosLocalizacao(Local Local)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the two coordinate columns change, and the values come from the entity as
                // given.
                oSQL.SQL = "UPDATE LOCAL SET LATITUDE = @LATITUDE, LONGITUDE = @LONGITUDE WHERE IDLOCAL = @IDLOCAL";
                oSQL.ParamByName["LATITUDE"] = Local.Latitude;
                oSQL.ParamByName["LONGITUDE"] = Local.Longitude;
                oSQL.ParamByName["IDLOCAL"] = Local.IDLocal;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns an active site of the partner, or null when there is none. Without ORDER BY,
        /// which row comes first is not fixed.
        /// </summary>
        public Local GetPrimeiroLocalDoParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDParceiro is interpolated as a number, and ATIVO = 1 leaves out null-active
                // sites.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM LOCAL 
                            WHERE IDPARCEIRO = {IDParceiro}
                            AND ATIVO = 1";
                // OpenFirstOrDefault takes the first row the database returns from an unordered
                // set.
                return oSQL.OpenFirstOrDefault<Local>();
            }
        }

        /// <summary>The place (LOCAL) of the branch: where it is and where it collects its payments.</summary>
        public async Task<Local> GetLocalDaFilialAsync(long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The join follows FILIAL.IDLOCAL to the site, so the result is null when the
                // branch id is unknown or the branch row has no site.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("L")} FROM LOCAL L INNER JOIN FILIAL F ON F.IDLOCAL = L.IDLOCAL WHERE F.IDFILIAL = @IDFILIAL";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return await oSQL.OpenFirstOrDefaultAsync<Local>();
            }
        }

        /// <summary>A place with the postal code (digits compared, dashes and dots ignored); null when none.</summary>
        public async Task<Local> GetPrimeiroPorCEPAsync(string CEP)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the stored CEP is normalised, while @CEP is compared as given, so an
                // argument containing a dash or dot matches nothing. LIMIT 1 with no ORDER BY
                // returns any one of several matching sites.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("L")} FROM LOCAL L WHERE REPLACE(REPLACE(L.CEP, '-', ''), '.', '') = @CEP LIMIT 1";
                oSQL.ParamByName["CEP"] = CEP;
                return await oSQL.OpenFirstOrDefaultAsync<Local>();
            }
        }
    }
}
