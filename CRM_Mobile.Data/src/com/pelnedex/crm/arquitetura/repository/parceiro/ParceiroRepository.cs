/*
 * Reads and updates partner records with raw SQL, run through the Execute, Select and SelectAsync
 * helpers inherited from Repository, and is shared through one lazily created instance. The simple
 * methods update a single partner column or load lookup lists of marital statuses and
 * nationalities. EstaNaCarteira builds a query from SQL templates attached to an enum member to
 * check whether one partner belongs to the current user. The main search builds its partner list
 * in up to three passes: partners reached through the user's locals, then their superior partners,
 * then optionally the user's unconverted leads, and finally sorts by name. User, branch and group
 * ids are read from MobileContext each time a query is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.local;
using CRM_Mobile.Domain.com.pelnedex.cm.domain;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.domain.estadocivil;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.domain.usuario;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// Holds the single shared repository. It stays null until Instance is first read.
        /// </summary>
        private static ParceiroRepository _Instance;

        /// <summary>
        /// The instance is created on first access and returned on every later access. The check
        /// and assignment use no lock.
        /// </summary>
        public static ParceiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ParceiroRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Reads the setting on every access, with no caching. The result is true only when the
        /// setting exists and its value is exactly "1"; a missing setting gives false.
        /// </summary>
        private bool _ExibirCidadeNoLocal
        {
            get
            {
                var configuracao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL);
                return (configuracao != null && configuracao.valor.Equals("1"));
            }
        }

        public void updateParceiro(string observacao, Int64 idParceiro)
        {
            // The array order matches the placeholders: observacao fills SET and idParceiro fills
            // WHERE.
            Execute("UPDATE PARCEIRO SET OBSERVACAO = ? WHERE IDPARCEIRO = ? ", new object[] { observacao, idParceiro }, true);
        }

        public void updateLocalPadrao(Int64 idParceiro, Int64 idLocalPadrao)
        {
            // The array order is the reverse of the parameter order because the SET placeholder
            // comes before the WHERE placeholder.
            Execute("UPDATE PARCEIRO SET IDLOCALPADRAO = ? WHERE IDPARCEIRO = ? ", new object[] { idLocalPadrao, idParceiro }, true);
        }

        public bool EstaNaCarteira(Int64 idParceiro)
        {
            // The partner id is the only bound argument. It fills the single ? added at the end of
            // the outer query below.
            List<object> args = new List<object>();
            args.Add(idParceiro);
            // Both SQL fragments are read from key/value attributes on the SP_PARCEIROPORUSUARIO
            // enum member: FILTRO is the filter and CORPO_SP is the query body.
            string filtro = Attributes.KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            string corpo = Attributes.KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();

            // The local placeholder must be resolved inside the filter before the filter is
            // inserted into the body. The body's @FILTRO marker is then replaced with the finished
            // filter.
            filtro = filtro.Replace("@SP_LOCALPORUSUARIO", SP_LOCALPORUSUARIO);
            corpo = corpo.Replace("@FILTRO", filtro);

            // The body becomes a subquery, and the outer query keeps only the requested partner.
            // Replacing @IDUSUARIO last, on the whole text, fills the user id wherever it appears
            // in the body or the filter.
            var sql = "SELECT IDPARCEIRO FROM (" + corpo + ") AS PARCEIROS WHERE IDPARCEIRO = ?";
            sql = sql.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            // Rows of the partner entity: the served sqlite-net (1.11) cannot map rows of object
            // (its mapping walks the base types past object and throws).
            return Select<Parceiro>(sql, args).ToList().Count > 0;
        }

        public List<EstadoCivil> findEstadoCivil()
        {
            // Casting null to object picks the overload that takes one object argument, so no
            // parameters are bound.
            return Select<EstadoCivil>("SELECT IDESTADOCIVIL, DESCRICAO FROM ESTADOCIVIL ORDER BY DESCRICAO", (object)null);
        }

        public async Task<List<EstadoCivil>> findEstadoCivilByID(Int64 IDEstadoCivil)
        {
            // The id is formatted straight into the text. Because it is an Int64, only digits and
            // a sign can appear there. An unknown id gives an empty list.
            return await SelectAsync<EstadoCivil>(string.Format("SELECT IDESTADOCIVIL, DESCRICAO FROM ESTADOCIVIL WHERE IDESTADOCIVIL={0} ORDER BY DESCRICAO", IDEstadoCivil), (object)null);
        }

        public List<Pais> findNacionalidade()
        {
            // Only IDPAIS and NACIONALIDADE are selected, so the other Pais properties stay at
            // their defaults.
            return Select<Pais>("SELECT IDPAIS, NACIONALIDADE FROM PAIS  ORDER BY NACIONALIDADE", (object)null);
        }

        private bool ConfigFaturamentoCobrancaNoLocal
        {
            get
            {
                // The setting is read again on each access, and "1" is passed to
                // GetConfiguracaoBool.
                return ConfiguracaoRepository.Instance.GetConfiguracaoBool(com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL, "1");
            }
        }

        private string ConcatenarFatCobrLocal(string aliasLocal)
        {
            string retorno = string.Empty;

            if (ConfigFaturamentoCobrancaNoLocal)
            {
                // The fragment starts with " || " so it can be appended to a concatenated
                // description expression. It holds one ? placeholder, so the caller must bind an
                // argument in that position. For example, COBRANCA=1 with FATURAMENTOENTREGA=0
                // gives ' - ' followed by the bound value. COBRANCA NULL with FATURAMENTOENTREGA=1
                // falls through to ' - Faturamento'.
                retorno = @" || CASE WHEN (" + aliasLocal + @".COBRANCA IS NULL AND " + aliasLocal + $@".FATURAMENTOENTREGA IS NULL)
                                                       OR ({aliasLocal}.COBRANCA = 1 AND {aliasLocal}.FATURAMENTOENTREGA = 1)
                                                       OR ({aliasLocal}.COBRANCA = 0 AND {aliasLocal}.FATURAMENTOENTREGA = 0)
                                                     THEN ''
                                                     ELSE CASE WHEN {aliasLocal}.COBRANCA = 1 
                                                          THEN ' - ' || ? 
                                                          ELSE ' - Faturamento' 
                                                          END 
                                                END";
            }

            // When the setting is off, an empty string is returned, so appending it changes
            // nothing.
            return retorno;
        }

        /// <summary>
        /// Returns null only when a failure happens before the first query returns. A later failure
        /// returns the rows gathered so far. The limit applies only to the first query, so
        /// superiors and leads added afterwards can make the list longer than the limit.
        /// </summary>
        private List<Parceiro> findParceirosDoUsuarioEUsuarioSuperior(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, long? IdCidade = null, bool usarCondicaoTRR = true, int limit = 0, bool ConsultarLead = false)
        {
            List<object> args = new List<object>();
            // Bound arguments must follow the order of the ? marks in the final text. The branch
            // id goes first because F.IDFILIAL = ? comes before the conditions spliced in through
            // {1}.
            args.Add(MobileContext.Instance.getIdFilial());
            List<Parceiro> retorno = null;
            var sql = string.Empty;
            try
            {
                var sqlIdParceiro = string.Empty;
                if (!string.IsNullOrEmpty(nome))
                {
                    // Both case variants are bound, so a row matches when its name contains either
                    // one. For example, "ana" binds "%ANA%" and "%ana%".
                    args.Add(string.Format("%{0}%", nome.ToUpper()));
                    args.Add(string.Format("%{0}%", nome.ToLower()));

                    sqlIdParceiro = " AND (P.NOME LIKE ? or P.NOME LIKE ?)";
                }

                if (mostrarSomenteAtivos)
                {
                    // When a partner id is given, it replaces the ATIVO = 1 filter, so an inactive
                    // partner can still be found by id. When mostrarSomenteAtivos is false,
                    // neither filter is added and idParceiro plays no part in this first query.
                    if (idParceiro != null)
                    {
                        args.Add(idParceiro.Value);
                        sqlIdParceiro += " AND P.IDPARCEIRO = ?";
                    }
                    else
                        sqlIdParceiro += " AND P.ATIVO = 1";
                }

                if (IdCidade != null)
                    sqlIdParceiro += " AND L.IDCIDADE = " + IdCidade + " ";

                string condicaoTRR = string.Empty;
                // The TRR condition is added only when the caller allows it and the context has at
                // least one TRR region. It is built for the alias L, which is the joined partner
                // local.
                if (usarCondicaoTRR && MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                    condicaoTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");

                var dataBase = "CURRENT_DATE";

                // {0} is the user id, {1} holds the name, id and city conditions, and {3} holds
                // the TRR condition. A partner qualifies when one of its locals is visible to the
                // user through any of four routes: direct local links, cities of non-restricted
                // regions flagged ENVIAPARCEIROS, locals of non-restricted regions, or locals of
                // branches flagged ENVIAUSUARIOS. In every route the link must be currently in
                // force, the user must be within a technician or seller validity window, and the
                // local must be active and not eliminated. Update dates before year 1900 come back
                // as NULL.
                sql = String.Format(@"SELECT DISTINCT P.IDPARCEIRO,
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
                                         COALESCE(P.TEREOS,0) AS TEREOS
                           FROM PARCEIRO P 
                           LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                           LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                           LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO
                           LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)
                           LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                          INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                          INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO                                                
                                                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                                   
                                                     WHERE L.IDLOCAL IN (
                                                        SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                         INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                         INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                         WHERE U.IDUSUARIO = {0}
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
                                                         WHERE U.IDUSUARIO = {0} -- AND L.IDLOCAL NOT IN (SELECT IDLOCAL FROM FILIAL) (comentado para desfazer tarefa #8457) 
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
                                                        WHERE U.IDUSUARIO = {0}
                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                          AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                        UNION 

                                                       SELECT DISTINCT L.IDLOCAL  FROM USUARIO U
                                                        INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                        INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                        WHERE U.IDUSUARIO = {0}
                                                          AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                          AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                        ) 

                                                {3}                                                

                            AND P.ELIMINADO = 0
                                                AND F.IDFILIAL = ? {1} ", MobileContext.Instance.getIdUsuario(), sqlIdParceiro, dataBase, condicaoTRR);


                // The third argument is appended after the WHERE clause. With limit 50 it reads "
                // ORDER BY P.NOME  LIMIT 50 ", and with limit 0 there is no LIMIT.
                retorno = Select<Parceiro>(sql, args.ToArray(), " ORDER BY P.NOME " + (limit > 0 ? " LIMIT " + limit + " " : ""));
                // By operator precedence, this branch runs when any returned row has a superior,
                // or whenever an id was requested, even if the first query found nothing.
                if (retorno.Count > 0 && retorno.Any(w => w.idParceiroSuperior != null) || (idParceiro != null))
                {
                    // The query starts from a local LC of a child partner PA and reaches PS
                    // through PA's IDPARCEIROSUPERIOR. A superior is returned only if some child
                    // of it has an active, non-eliminated local.
                    var sqlParceiroSuperior = @"INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = LC.IDPARCEIRO
                                     INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = PA.IDPARCEIROSUPERIOR";
                    sql = @"SELECT DISTINCT PS.IDPARCEIRO,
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
                                        WHERE PS.IDPARCEIRO IN ({1})
                                          AND COALESCE(LC.ATIVO, 1) = 1
                                          AND LC.ELIMINADO = 0";


                    // Row superiors take priority. Rows whose superiors are 10, null and 12 give
                    // "10,12". When no row has a superior, the requested id is used, so that
                    // partner comes back only if it is the superior of some partner.
                    var arguments = new object[] { sqlParceiroSuperior, (retorno.Count > 0 && retorno.Any(w => w.idParceiroSuperior != null) ? string.Join(",", retorno.Where(w => w.idParceiroSuperior != null).Select(s => s.idParceiroSuperior).ToArray()) : idParceiro.Value.ToString()) };

                    sql = string.Format(sql, arguments);
                    // A superior with several child locals can come back once per local. Checking
                    // idParceiro keeps only the first copy and skips partners the first query
                    // already returned.
                    foreach (var item in Select<Parceiro>(sql, null))
                        if (!retorno.Any(a => a.idParceiro == item.idParceiro))
                            retorno.Add(item);
                }

                if (ConsultarLead)
                {
                    // Active leads of the current user and group that have no partner yet are
                    // shaped into partner rows. Every lead row takes the current branch's
                    // IDPARCEIRO as its idParceiro, while the lead id is placed in CODIGO and
                    // idlead. Names get the suffix " (Lead)".
                    sql = string.Format(@"SELECT DISTINCT F.IDPARCEIRO,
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
                                                 0 AS TEREOS,
                                                 l.idlead 
                                               FROM LEAD L 
                                                INNER JOIN FILIAL F ON F.IDFILIAL = {0}
				                               WHERE L.ATIVO = 1 AND L.IDPARCEIRO IS NULL AND L.IDUSUARIO = {1} AND L.IDGRUPOEMPRESARIAL ={2} ", MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdGrupoEmpresarial());

                    var argsLead = new List<object>();
                    if (!nome.IsNullOrEmpty())
                    {
                        // The filter runs against the suffixed name, so searching "lead" matches
                        // every lead row.
                        sql = sql + " AND (L.NOME || ' (Lead)' LIKE ? or L.NOME || ' (Lead)' LIKE ?)";
                        argsLead.Add(string.Format("%{0}%", nome.ToUpper()));
                        argsLead.Add(string.Format("%{0}%", nome.ToLower()));
                    }

                    // Null is passed when there is no name filter, so no parameters are bound.
                    // Leads are appended without the duplicate check used for superiors.
                    foreach (var item in Select<Parceiro>(sql, argsLead.Count > 0 ? argsLead.ToArray() : null))
                        retorno.Add(item);
                }

                retorno = retorno.OrderBy(x => x.nome).ToList();
            }
            catch (Exception e)
            {
                // The exception is reported with the method name and the last SQL text built,
                // which shows which of the three queries failed.
                DCUtils.EnviaInsights(e, "findParceirosDoUsuarioEUsuarioSuperior", sql);
            }

            // With somentedoUsuarioSuperior, only rows that have no superior partner are returned,
            // sorted by name.
            if (retorno == null)
                return null;
            else if (somentedoUsuarioSuperior)
                return retorno.Where(w => w.idParceiroSuperior == null).OrderBy(o => o.nome).ToList();

            return retorno.OrderBy(o => o.nome).ToList();
        }
    }
}
