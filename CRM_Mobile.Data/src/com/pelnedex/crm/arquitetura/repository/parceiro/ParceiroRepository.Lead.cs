/*
 * Loads, from the local database, the partners that the logged-in user may see at the current
 * branch, optionally adding their superior partners and the user's own leads shaped as partner
 * rows. A main query finds top-level partners that have a location the user reaches through any of
 * four assignment routes. A second query then pulls superior partners, and a third reads leads,
 * appending to or replacing the list. The current user, branch and business group come from
 * MobileContext.Instance, and a configuration flag decides whether inactive partners and locations
 * appear. The merged list is sorted by name; on any error the exception is reported and whatever
 * list exists at that point is returned.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CRM_Mobile.Data;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// The user's partners in the city (any city when null) whose name holds the text (any name
        /// when null), at most limit of them (no limit when 0).
        /// </summary>
        public Task<List<Parceiro>> findParceiroAsync(long? idCidade, string nome, bool mostrarSomenteAtivos, int limit = 0)
        {
            // Forwards with no lead id and ConsultarLead left false, so the lead query never runs
            // here; the city and limit reach the main query only, so superior rows added
            // afterwards can make the result longer than limit.
            return findParceirosDoUsuarioEUsuarioSuperior(null, mostrarSomenteAtivos, IdCidade: idCidade, limit: limit, nome: nome);
        }

        /// <summary>
        /// As the body uses them: IDLead both triggers the lead query and narrows the result to
        /// that lead; idParceiro filters the main query only when mostrarSomenteAtivos is set, and
        /// also feeds the superior lookup; EGestaoOportunidade, together with the configuration
        /// flag, lifts the active filters; cancellationTokenSource is not read in this body.
        /// </summary>
        public async Task<List<Parceiro>> findParceirosDoUsuarioEUsuarioSuperior(long? IDLead, bool mostrarSomenteAtivos = false,
            long? idParceiro = null, bool EGestaoOportunidade = false, CancellationTokenSource cancellationTokenSource = null, long? IdCidade = null, bool usarCondicaoTRR = true, int limit = 0, bool RevendaAtivo = false, bool somentedoUsuarioSuperior = false, string nome = null, bool ConsultarLead = false)
        {
            // Parameters bind by position. The branch id goes first because "F.IDFILIAL = ?" comes
            // before {1}, where every other "?" of the main query sits, so later Adds must follow
            // the order of the placeholders in sqlWhere.
            List<object> parameters = new List<object> { MobileContext.Instance.getIdFilial() };
            List<Parceiro> parceiros = null;
            String sqlWhere = String.Empty;
            String sql1 = String.Empty;
            try
            {
                bool exibirOportunidadesInativas = false;
                try
                {
                    // If reading the setting throws for any reason, the catch below treats it as
                    // off, which keeps the active filters on.
                    exibirOportunidadesInativas = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS, "1");
                }
                catch
                {
                    exibirOportunidadesInativas = false;
                }

                // Inactive partners are shown only when the setting is on and EGestaoOportunidade
                // is true; every other combination adds "P.ATIVO = 1". When mostrarSomenteAtivos
                // is set and idParceiro is given, the query is narrowed to that one partner and
                // the ATIVO test is not added.
                if (mostrarSomenteAtivos)
                {
                    if (idParceiro.HasValue)
                    {
                        parameters.Add(idParceiro.Value);
                        sqlWhere = " AND P.IDPARCEIRO = ?";
                    }
                    else if (!exibirOportunidadesInativas || !EGestaoOportunidade)
                    {
                        sqlWhere += " AND P.ATIVO = 1";
                    }
                }
                else if (!exibirOportunidadesInativas || !EGestaoOportunidade)
                {
                    sqlWhere += " AND P.ATIVO = 1";
                }

                string sqlLocalAtivo = string.Empty;
                if (!exibirOportunidadesInativas || !EGestaoOportunidade)
                {
                    // The trailing AND is needed because the text is inserted as {4} just before
                    // "L.ELIMINADO = 0" in each of the four location subqueries; a null ATIVO
                    // counts as active.
                    sqlLocalAtivo = "COALESCE(L.ATIVO, 1) = 1 AND";
                }

                if (IdCidade != null)
                    sqlWhere += string.Format(" AND L.IDCIDADE = {0} ", IdCidade);

                string condicaoTRR = string.Empty;
                // Added only when the user has TRR regions; the alias "L" makes the condition
                // apply to the outer LOCAL L, and it lands at {3}, right after the location IN
                // subquery.
                if (usarCondicaoTRR && MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                    condicaoTRR = $" AND {FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L")}";

                if (RevendaAtivo)
                    sqlWhere += " AND (P.REVENDA is null or P.REVENDA = 0.0) ";

                if(somentedoUsuarioSuperior)
                {
                    sqlWhere += " AND P.IDPARCEIROSUPERIOR IS NULL";
                    if(nome != null && nome != string.Empty)
                    {
                        // Matches the parent's own name or the name of any child that points to
                        // it. For nome "ana", both placeholders receive "%ANA%", so a parent named
                        // "Silva" still appears when one of its children is "Ana Silva".
                        sqlWhere += " AND (UPPER(P.NOME) LIKE ? OR P.IDPARCEIRO IN(SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE IDPARCEIROSUPERIOR IS NOT NULL AND UPPER(PARCEIRO.NOME) LIKE ?))";
                        parameters.Add("%" + nome.ToUpper() + "%");
                        parameters.Add("%" + nome.ToUpper() + "%");
                    }
                }

                // Substituted as {2}, the SQL keyword itself; each COALESCE(end, {2}) makes a null
                // end date count as still in force today.
                string currentDate = "CURRENT_DATE";
                
                // Returns partners with no superior, not eliminated, whose business group has a
                // branch equal to the current one, and that own a location in the union of four
                // sets: locations linked to the user directly, through a region's cities flagged
                // ENVIAPARCEIROS, through a region's locations, or through a branch flagged
                // ENVIAUSUARIOS. Every route requires the link to be in force today and the user
                // to be in force today as technician or as seller, and restricted regions are left
                // out. DISTINCT collapses partners with several matching locations into one row,
                // since only the default location LC is selected. Years before 1900 become NULL, a
                // null due date becomes today, and null flags become 0 (ATIVO becomes 1).
                sql1 = string.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                                               P.CODIGO,
                                                               P.NUMEROMATRICULA,
                                                               COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                                               P.NOME,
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
                                                               COALESCE(P.DATAVENCIMENTO, CURRENT_DATE) AS DATAVENCIMENTO,
                                                               P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                                               P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                                               COALESCE(P.INTERCOOPERADO,0) AS INTERCOOPERADO,
                                                               COALESCE(P.TORLELIO,0) AS TORLELIO,
                                                               COALESCE(P.REVENDA,0) AS REVENDA
                                                 FROM PARCEIRO P 
                                                 LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                                                 LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                                                 LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO
                                                 LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)
                                                 LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                                                 INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                                 INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO                                                
                                                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                                   
                                                     WHERE P.IDPARCEIROSUPERIOR IS NULL
                                                     AND L.IDLOCAL IN (
                                                        SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                         INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND {2} BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, {2})
                                                         INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                         WHERE U.IDUSUARIO = {0}
                                                           AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                           AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,{2})) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                           AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,{2})))
                                                           AND {4} L.ELIMINADO = 0

                                                        UNION 

                                                        SELECT DISTINCT L.IDLOCAL FROM USUARIO U 
                                                         INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND {2} BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, {2})
                                                         INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                         INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND {2} BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, {2})
                                                         INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                         WHERE U.IDUSUARIO = {0}
                                                           AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                           AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, {2})) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                           AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, {2})))
                                                           AND {4} L.ELIMINADO = 0

                                                        UNION

                                                       SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                        INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND {2} BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, {2})
                                                        INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                        INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND {2} BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, {2})
                                                        INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                        WHERE U.IDUSUARIO = {0}
                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, {2}))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, {2})))
                                                          AND {4} L.ELIMINADO = 0

                                                        UNION 

                                                       SELECT DISTINCT L.IDLOCAL  FROM USUARIO U
                                                        INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND {2} BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, {2})
                                                        INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                        WHERE U.IDUSUARIO = {0}
                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, {2})) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND {2} BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, {2})))
                                                          AND {4} L.ELIMINADO = 0

                                                        ) 

                                                {3}                                                

                                                AND P.ELIMINADO = 0
                                                
                                                AND F.IDFILIAL = ? {1} ", MobileContext.Instance.getIdUsuario(), sqlWhere, currentDate, condicaoTRR, sqlLocalAtivo);

                // Ordering and paging go in the third argument: limit 20 gives " ORDER BY P.NOME
                // LIMIT 20 ", while limit 0 leaves only the ORDER BY.
                parceiros = await SelectAsync<Parceiro>(sql1, parameters.ToArray(), " ORDER BY P.NOME " + (limit > 0 ? $" LIMIT {limit} " : "")).ConfigureAwait(false);

                // && binds tighter than ||, so this runs when a loaded row has a superior, or
                // whenever idParceiro is set, even if mostrarSomenteAtivos was false and the main
                // query was not narrowed by it.
                if (parceiros.Count > 0 && parceiros.Any(w => w.idParceiroSuperior != null) || idParceiro != null)
                {
                    // Goes from a location LC to the partner PA that owns it and then to PA's
                    // superior PS, so a superior is found only through a child that owns a
                    // location.
                    string join = @"INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = LC.IDPARCEIRO
                                     INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = PA.IDPARCEIROSUPERIOR";

                    // Built from the same setting test as sqlLocalAtivo, but over the child's
                    // location LC.
                    string sqlLocalAtivoSuperior = string.Empty;
                    if (!exibirOportunidadesInativas || !EGestaoOportunidade)
                    {
                        sqlLocalAtivoSuperior = "COALESCE(LC.ATIVO, 1) = 1 AND";
                    }

                    // The IN list holds the superior ids of the loaded rows when any exist,
                    // otherwise idParceiro; rows with superiors 7 and 9 give "IN (7,9)". The ids
                    // are numbers written into the text, so the call below binds no parameters.
                    // Only part of the main query's columns are selected, so the other properties
                    // of these rows keep their defaults.
                    sql1 = string.Format(@"SELECT DISTINCT PS.IDPARCEIRO,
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
                                        {0}
                                            LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = PS.IDUSUARIOULTIMAALTERACAOGERENTE)
                                            LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = PS.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                                        WHERE PS.IDPARCEIRO IN ({1}) {2}
                                          AND 
                                          LC.ELIMINADO = 0", join,
                                          parceiros.Count > 0 && parceiros.Any(w => w.idParceiroSuperior != null) ? string.Join(",", parceiros.Where(w => w.idParceiroSuperior != null).Select(s => s.idParceiroSuperior).ToArray()) : idParceiro.Value.ToString(),
                                          sqlLocalAtivoSuperior);

                    // One superior can come back once per child location, because the LC columns
                    // are part of the DISTINCT row.
                    var parceirosDoSuperior = await SelectAsync<Parceiro>(sql1, null, "").ConfigureAwait(false);

                    if (parceirosDoSuperior != null)
                    {
                        foreach (var p in parceirosDoSuperior)
                        {
                            // The id check skips superiors already present from the main query and
                            // keeps only the first row when several locations produced the same
                            // superior.
                            if (!parceiros.Any(a => a.idParceiro == p.idParceiro))
                            {
                                parceiros.Add(p);
                            }
                        }
                    }
                }

                // Runs when leads are requested or a single lead is asked for; the two cases
                // differ below only in the condition and in how the rows are merged.
                if(ConsultarLead || IDLead != null)
                {
                    // IDLead 15 gives "L.IDLEAD = 15 "; without an id, every active lead
                    // qualifies.
                    String condicaoLead = IDLead != null ? string.Format("L.IDLEAD = {0} ", IDLead.Value) : "L.ATIVO = 1";

                    // Shapes LEAD rows like partner rows: IDPARCEIRO is the current branch's
                    // partner for every lead, CODIGO holds the lead id, and names get the "
                    // (Lead)" suffix. Only leads with no partner, belonging to the current user
                    // and business group, are read. The trailing idlead column carries the lead id
                    // for the IDLead checks below.
                    sql1 = string.Format(@"SELECT DISTINCT F.IDPARCEIRO,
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
                                                INNER JOIN FILIAL F ON F.IDFILIAL = {0}
				                               WHERE {1} AND L.IDPARCEIRO IS NULL AND L.IDUSUARIO = {2} AND L.IDGRUPOEMPRESARIAL ={3} ", MobileContext.Instance.getIdFilial(), condicaoLead, MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdGrupoEmpresarial());

                    List<object> leadParameters = new List<object>();
                    if (!string.IsNullOrEmpty(nome))
                    {
                        // Appended after the WHERE, so the text matched is the name with its
                        // suffix. nome "Ana" binds "%ANA%" and "%ana%"; the list is separate
                        // because this query has no other placeholders.
                        sql1 += " AND (L.NOME || ' (Lead)' LIKE ? or L.NOME || ' (Lead)' LIKE ?)";
                        leadParameters.Add("%" + nome.ToUpper() + "%");
                        leadParameters.Add("%" + nome.ToLower() + "%");
                    }

                    // Runs synchronously, unlike the two queries above.
                    var leadList = Select<Parceiro>(sql1, leadParameters.ToArray(), "");
                    if (IDLead != null)
                    {
                        // Replaces the whole list, so partners and superiors found earlier are
                        // dropped and only the requested lead remains, or nothing if it did not
                        // match.
                        parceiros = leadList.Where(l => l.IDLead == IDLead).ToList();
                    }
                    else
                    {
                        // Without a specific lead, the leads are appended after the partners.
                        foreach (var p in leadList)
                        {
                            parceiros.Add(p);
                        }
                    }
                }




                // Sorting again is needed because the appended superior and lead rows break the
                // ORDER BY of the main query.
                parceiros = parceiros.OrderBy(x => x.nome).ToList();

            }
            catch (Exception ex)
            {
                // sql1 holds the last query that was formatted, which shows the stage that failed.
                // parceiros keeps its state: null if the failure came before the main query
                // returned, otherwise the partial list.
                DCUtils.EnviaInsights(ex, nameof(findParceirosDoUsuarioEUsuarioSuperior), sql1);
            }

            // A null list is passed through as null. With somentedoUsuarioSuperior, superiors with
            // a parent are dropped but lead rows are kept, and the list is sorted by name in every
            // case.
            return parceiros == null
                ? null
                : somentedoUsuarioSuperior
                    ? parceiros.Where(w => w.idParceiroSuperior == null || w.IDLead != null).OrderBy(o => o.nome).ToList()
                    : parceiros.OrderBy(o => o.nome).ToList();
        }
    }
}
