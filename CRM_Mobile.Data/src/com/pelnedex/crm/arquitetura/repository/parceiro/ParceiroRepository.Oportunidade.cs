/*
 * Builds the list of partners the current mobile user may pick from. It is one private method of
 * the partial ParceiroRepository. A SQLite query over PARCEIRO is limited to locals the user
 * reaches through direct links, regions or branches. It is then narrowed by the current branch and
 * by optional name, active, city, TRR and top-level filters. Next it adds the superior partners of
 * any returned children and, when asked, the user's leads shaped as partner rows. Values in
 * parameterValues must follow the order of the ? placeholders in the final SQL, and exceptions are
 * reported through DCUtils.EnviaInsights rather than rethrown.
 */
using com.pelnedex.crm.domain.parceiro;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.ComponentModel.DataAnnotations;
using CRM_Mobile.Data;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// Returns partners sorted by name, or null when the main query fails before a list exists.
        /// idParceiro narrows the main query to one partner only when mostrarSomenteAtivos is true;
        /// otherwise it only triggers the superior lookup. limit caps only the main query, so
        /// superiors and leads added later can push the count past it.
        /// </summary>
        private List<Parceiro> findParceirosDoUsuarioEUsuarioSuperiorOportunidade(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = true, long? IdCidade = null, bool usarCondicaoTRR = true, int limit = 0, bool ConsultarLead = false)
        {
            // The branch id goes first because F.IDFILIAL = ? comes before every placeholder that
            // filtroNome adds to the main query text.
            List<object> parameterValues = new List<object>() { MobileContext.Instance.getIdFilial() };

            // Stays null if the main query throws, and that is the case in which the method
            // returns null.
            List<Parceiro> retorno = null;
            // Declared outside the try so the catch can report the SQL that was running when the
            // failure happened.
            var query = string.Empty;

            try
            {
                string filtroNome = string.Empty;
                // Two LIKE patterns, one upper-case and one lower-case, are bound for the partner's
                // own name and again for its child partners' names, so a match does
                // not depend on the case of the typed text. For example, "soja" produces "%SOJA%"
                // and "%soja%".
                if (!string.IsNullOrEmpty(nome))
                {
                    parameterValues.Add($"%{nome.ToUpper()}%");
                    parameterValues.Add($"%{nome.ToLower()}%");
                    parameterValues.Add($"%{nome.ToUpper()}%");
                    parameterValues.Add($"%{nome.ToLower()}%");

                    // The IN subquery lets a superior partner match when one of its children has
                    // the name, even if its own name does not.
                    filtroNome = " AND (P.NOME LIKE ? or P.NOME LIKE ? or P.IDPARCEIRO IN (SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE PARCEIRO.NOME LIKE ? or PARCEIRO.NOME LIKE ?))";
                }
                if (mostrarSomenteAtivos)
                {
                    if (idParceiro.HasValue)
                    {
                        // Looking up one partner drops the four name patterns bound above and
                        // keeps only the branch id at index 0. This is needed because the name
                        // clause is replaced rather than extended. With an empty nome the list
                        // holds one item, so RemoveRange(1, 0) changes nothing.
                        parameterValues.RemoveRange(1, parameterValues.Count - 1);
                        parameterValues.Add(idParceiro.Value);

                        filtroNome = " AND P.IDPARCEIRO = ?";
                    }
                    else
                    {
                        // Without idParceiro, the active filter is appended after any name clause
                        // and adds no placeholder, so the binding order is unchanged.
                        filtroNome += " AND P.ATIVO = 1";
                    }
                }

                if (IdCidade.HasValue)
                {
                    // The city id is written into the SQL text rather than bound, so it takes no
                    // slot in parameterValues. The clause tests L, the partner's local from the
                    // inner join.
                    filtroNome += $" AND L.IDCIDADE = {IdCidade.ToString()} ";
                }

                string filtroTRR = string.Empty;

                if (usarCondicaoTRR && MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                {
                    // The TRR condition comes from FilialRegiaoRepository and is built for alias
                    // L. It is added only when the user has TRR regions, so an empty region list
                    // leaves the query with no TRR restriction.
                    filtroTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
                }

                if (somentedoUsuarioSuperior)
                {
                    // Keeps only top-level partners in the main query. As a result no main-query
                    // row has a superior, and the superior lookup below runs only when idParceiro
                    // is given.
                    filtroNome += " AND P.IDPARCEIROSUPERIOR IS NULL";

                }

                // These two patterns are always bound, after any earlier ones, to fill the two ?
                // in the clause appended next. An empty nome gives "%%", which matches any
                // non-null name. A null nome makes ToUpper throw here, and the catch then leaves
                // retorno null.
                parameterValues.Add($"%{nome.ToUpper()}%");
                parameterValues.Add($"%{nome.ToUpper()}%");
                // UPPER on both sides makes this comparison case-insensitive. When idParceiro is
                // set, this clause still applies on top of P.IDPARCEIRO = ?.
                filtroNome += " AND (UPPER(P.NOME) LIKE UPPER(?) OR P.IDPARCEIRO IN(SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE IDPARCEIROSUPERIOR IS NOT NULL AND UPPER(PARCEIRO.NOME) LIKE UPPER(?)))";

                // Fills DATAVENCIMENTO when the partner has none, so main-query rows always carry
                // a due date.
                var dateFunc = "CURRENT_DATE";

                // INFERIORSUPERIOR falls back to P.NOME because concatenating with NULL yields
                // NULL when there is no child partner. A partner with several children can return
                // once per child, since DISTINCT compares whole rows. Years before 1900 in
                // DATAULTIMAATUALIZACAO come back as NULL. The WHERE unions four routes to visible
                // locals: USUARIOLOCAL, regions via CIDADEREGIAO cities, regions via REGIAOLOCAL,
                // and branches via USUARIOFILIAL. Each route requires the user to be currently
                // valid as technician or seller, and the local to be active and not eliminated.
                query = $@"SELECT DISTINCT P.IDPARCEIRO,
                                         P.CODIGO,
                                         P.NUMEROMATRICULA,
                                         P.NOME,
                                         CASE WHEN INF.NOME || ' - ' || P.NOME IS NULL THEN P.NOME ELSE INF.NOME || ' - ' || P.NOME END AS INFERIORSUPERIOR,
                                         COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                         P.DESCRICAO,
                                         CASE WHEN cast(strftime('%Y',P.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE P.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,
                                         P.TIPOPESSOA,
                                         P.OBSERVACAO,
                                         P.PARECERGERENTE,
                                         P.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                         UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                         P.PARECERCONSULTOR,
                                         P.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                         UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                         P.IDPARCEIROSUPERIOR,
                                         P.DATACADASTRO,
                                         P.EMAIL,
                                         P.HOMEPAGE,
                                         P.IDLOCALPADRAO,
                                         P.CHAVEERP,
                                         P.RECEBEPREMIACAO,
                                         P.BLOQUEADO,
                                         P.CLIENTENAOCLIENTE,
                                         P.PROSPECT,
                                         LC.IDLOCAL AS IDLOCAL,
                                         CASE 
                                           WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                           ELSE NULL
                                         END AS LOCAL_ENDERECO,
                                         COALESCE(P.ATIVO, 1) AS ATIVO,
                                         COALESCE(P.DATAVENCIMENTO, {dateFunc}) AS DATAVENCIMENTO,
                                         P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                         P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                         COALESCE(P.INTERCOOPERADO,0) AS INTERCOOPERADO,
                                         COALESCE(P.TORLELIO,0) AS TORLELIO
                           FROM PARCEIRO P 
                           LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                           LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                           LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO
                           LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)
                           LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                           LEFT JOIN PARCEIRO INF ON INF.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIRO WHERE IDPARCEIROSUPERIOR = P.IDPARCEIRO)
                          INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                          INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO                                                
                                                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                                   
                                                     WHERE L.IDLOCAL IN (
                                                        SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                         INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                         INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                         WHERE U.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}
                                                           AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                           AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                           AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                           AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                        UNION 

                                                        SELECT DISTINCT L.IDLOCAL FROM USUARIO U 
                                                         INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                         INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                         INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                         INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                         WHERE U.IDUSUARIO = {MobileContext.Instance.getIdUsuario()} -- AND L.IDLOCAL NOT IN (SELECT IDLOCAL FROM FILIAL) (comentado para desfazer tarefa #8457) 
                                                           AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                           AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                           AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                           AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                        UNION

                                                       SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                        INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                        INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                        INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                        INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                        WHERE U.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}
                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                          AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                        UNION 

                                                       SELECT DISTINCT L.IDLOCAL  FROM USUARIO U
                                                        INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                        INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                        WHERE U.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}
                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                          AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                        ) 

                                                {filtroTRR}                                                

                            AND P.ELIMINADO = 0
                                                AND F.IDFILIAL = ? {filtroNome} ";

                // The third argument carries the ORDER BY and, only when limit is positive, a
                // LIMIT clause. For limit 25 it is " ORDER BY P.NOME  LIMIT 25 "; for 0 or a
                // negative value it is just the ORDER BY.
                retorno = Select<Parceiro>(query, parameterValues.ToArray(), " ORDER BY P.NOME " + (limit > 0 ? $" LIMIT {limit} " : ""));

                // && binds tighter than ||, so this block runs when some row has a superior, or
                // whenever idParceiro was passed, even if the main query found nothing.
                if (retorno.Count > 0 && retorno.Any(w => w.idParceiroSuperior.HasValue) || idParceiro != null)
                {
                    // Starts from each local LC, steps to the partner PA that owns it, and then to
                    // PA's superior PS. Only superiors with at least one child owning an active,
                    // non-eliminated local are found.
                    string filtro = @"INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = LC.IDPARCEIRO
                                     INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = PA.IDPARCEIROSUPERIOR";

                    string condicao;

                    if (retorno.Count > 0 && retorno.Any(w => w.idParceiroSuperior.HasValue))
                    {
                        // Superior ids of the child rows, comma-joined for an IN list. For
                        // example, superiors 10, 12 and 10 give "10,12,10", which IN treats as two
                        // ids.
                        condicao = string.Join(",", retorno.Where(w => w.idParceiroSuperior.HasValue).Select(s => s.idParceiroSuperior).ToArray());
                    }
                    else
                    {
                        // Without child rows, the given id is itself treated as a superior. That
                        // partner is added only if it has children with active locals.
                        condicao = idParceiro.Value.ToString();
                    }

                    // Selects fewer columns than the main query; CHAVEERP, RECEBEPREMIACAO,
                    // BLOQUEADO, DATAVENCIMENTO and others are left out. It applies neither the
                    // user-local routes nor the branch filter, so superiors are added even outside
                    // the user's locals. Ids are written into the text, so no parameters are
                    // passed.
                    query = $@"SELECT DISTINCT PS.IDPARCEIRO,
                                                       PS.CODIGO,
                                                       PS.NUMEROMATRICULA,
                                                       COALESCE(PS.NUMEROMATRICULA || '-', '') || PS.NOME AS MATRICULANOME, 
                                                       PS.NOME,
                                                       PS.DESCRICAO,
                                                       CASE WHEN cast(strftime('%Y',PS.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE PS.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,
                                                       PS.TIPOPESSOA,
                                                       PS.OBSERVACAO,
                                                       PS.PARECERGERENTE,
                                                       PS.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                       UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                       PS.PARECERCONSULTOR,
                                                       PS.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                       UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                       PS.IDPARCEIROSUPERIOR,
                                                       PS.DATACADASTRO,
                                                       PS.EMAIL,
                                                       PS.HOMEPAGE,
                                                       PS.IDLOCALPADRAO,
                                                       LC.IDLOCAL AS IDLOCAL,
                                                       CASE 
                                                         WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                                         ELSE NULL
                                                       END AS LOCAL_ENDERECO,
                                                       COALESCE(PS.ATIVO, 1) AS ATIVO
                                         FROM LOCAL LC 
                                        {filtro}
                                            LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = PS.IDUSUARIOULTIMAALTERACAOGERENTE)
                                            LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = PS.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                                        WHERE PS.IDPARCEIRO IN ({condicao})
                                          AND COALESCE(LC.ATIVO, 1) = 1
                                          AND LC.ELIMINADO = 0";

                    // One row can come back per active local of each child. The id check keeps
                    // only the first row per superior and skips partners already in the list.
                    foreach (Parceiro item in Select<Parceiro>(query))
                    {
                        if (!retorno.Any(a => a.idParceiro == item.idParceiro))
                        {
                            retorno.Add(item);
                        }
                    }
                }

                if (ConsultarLead == true)
                {
                    // Lead rows use the same column names as the partner query so they map to
                    // Parceiro. IDPARCEIRO is the current branch's partner id for every lead,
                    // CODIGO holds the lead id, and the name gets a " (Lead)" suffix. Only active
                    // leads of the current user and business group that have no IDPARCEIRO are
                    // taken. User, branch and group ids are written into the text.
                    query = $@"SELECT DISTINCT F.IDPARCEIRO,
                                                 l.idlead as CODIGO,
                                                 '' as NUMEROMATRICULA,
                                                 '' AS MATRICULANOME, 
                                                 L.NOME || ' (Lead)' as NOME,
                                                 L.NOME || ' (Lead)' AS DESCRICAO,
                                                 null AS DATAULTIMAATUALIZACAO,
                                                 1 as TIPOPESSOA,
                                                 '' as OBSERVACAO,
                                                 '' as PARECERGERENTE,
                                                 null AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                 '' AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                 '' asPARECERCONSULTOR,
                                                 null AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                 '' AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                 null as IDPARCEIROSUPERIOR,
                                                 l.datahoracadastro as DATACADASTRO,
                                                 l.email as EMAIL,
                                                 l.homepage as HOMEPAGE,
                                                 null as IDLOCALPADRAO,
                                                 '' as CHAVEERP,
                                                 0 as RECEBEPREMIACAO,
                                                 0 as BLOQUEADO,
                                                 null as CLIENTENAOCLIENTE,
                                                 null as PROSPECT,
                                                 null AS IDLOCAL,
                                                 null AS LOCAL_ENDERECO,
                                                 1 AS ATIVO,
                                                 CURRENT_DATE AS DATAVENCIMENTO,
                                                 l.idusuariocadastro AS IDUSUARIOCRIACAO,
                                                 l.idusuario AS IDUSUARIOALTERACAO,
                                                 0 AS INTERCOOPERADO,
                                                 0 AS TORLELIO,
                                                 l.idlead 
                                               FROM LEAD L 
                                                INNER JOIN FILIAL F ON F.IDFILIAL = {MobileContext.Instance.getIdFilial()}
				                               WHERE L.ATIVO = 1 AND L.IDPARCEIRO IS NULL AND L.IDUSUARIO = {MobileContext.Instance.getIdUsuario()} AND L.IDGRUPOEMPRESARIAL ={MobileContext.Instance.getIdGrupoEmpresarial()} ";

                    // A separate list is used because the lead query binds nothing except the
                    // optional name patterns.
                    List<object> parametrosLead = new List<object>();

                    if (!nome.IsNullOrEmpty())
                    {
                        parametrosLead.Add($"%{nome.ToUpper()}%");
                        parametrosLead.Add($"%{nome.ToLower()}%");
                        // Leads are filtered by name only when nome is non-empty; an empty nome
                        // returns all of the user's qualifying leads.
                        query += " AND (L.NOME LIKE ? or L.NOME LIKE ?)";
                    }

                    // The empty third argument means no ORDER BY or LIMIT for leads. They are
                    // appended without a duplicate check, which the shared IDPARCEIRO would defeat
                    // anyway.
                    foreach (Parceiro item in Select<Parceiro>(query, parametrosLead.ToArray(), ""))
                    {
                        retorno.Add(item);
                    }
                }

                // Re-sorts by name because superiors and leads were appended after the already
                // ordered main rows.
                retorno = retorno.OrderBy(x => x.nome).ToList();

            }
            catch (Exception ex)
            {
                // If a step after the main query fails, retorno keeps the rows added so far, and
                // the method still filters and returns them.
                DCUtils.EnviaInsights(ex, "findParceirosDoUsuarioEUsuarioSuperior", query);
            }

            // Null here means the main query never completed.
            if (retorno == null)
            {
                return null;
            }

            if (somentedoUsuarioSuperior)
            {
                // The top-level filter runs again because superiors added by the second query may
                // have a superior of their own. Leads have a null superior and are always kept.
                return retorno.Where(w => !w.idParceiroSuperior.HasValue).OrderBy(o => o.nome).ToList();
            }
            else
            {
                return retorno.OrderBy(o => o.nome).ToList();
            }
        }

    }
}
