/*
 * Reads and writes rural properties (PROPRIEDADE), the links that tie them to partners' locals
 * (VINCULOIMOBILIARIO) together with their possession and lease rows, plots (TALHAOFISICO) and
 * mill-group data. All database access goes through the base Repository's Select, ExecuteScalar,
 * Insert, Execute and Delete. Queries are built as SQL text whose "?" placeholders are filled from
 * parameter lists kept in text order; some values are spliced in with string.Format or Replace
 * instead. Listings are limited to locals the MobileContext user may see and, when that user has
 * TRR regions, to FilialRegiaoRepository's condition. A link counts as current only while it has
 * an unsold possession or an unexpired lease.
 */
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.usina;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.propriedadeponto;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoarea;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.propriedade
{
    /// <summary>
    /// Repository for properties and their links, usually reached through the lazily created
    /// Instance. Because the constructor is public, separate instances can also be created, and
    /// each one reads its own SP_LOCALPORUSUARIO text when it is built.
    /// </summary>
    public class PropriedadeRepository : Repository<Propriedade>, IPropriedadeRepository
    {
        /// <summary>
        /// SQL text taken from the "Descricao" key of the DESCRICAOLOCAL procedure attribute when
        /// the instance is built. It is spliced into "LOCAL.IDLOCAL IN (...)", so it must be a
        /// subquery that yields one column of local IDs. Any placeholders it contains are bound
        /// from the parameter-list positions that follow the partner filter.
        /// </summary>
        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.DESCRICAOLOCAL).GetValue<string>();
        /// <summary>
        /// Shared instance returned by Instance; it stays null until the first read.
        /// </summary>
        private static PropriedadeRepository _Instance;

        /// <summary>
        /// Creates the shared repository on first access and returns that same object on every
        /// later read.
        /// </summary>
        public static PropriedadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PropriedadeRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Does no work itself. The field initializer for SP_LOCALPORUSUARIO runs before it, so
        /// building an instance already reads the procedure attribute.
        /// </summary>
        public PropriedadeRepository()
        {
        }
        /// <summary>
        /// The partner's own properties (not through a superior partner).
        /// </summary>
        public List<Propriedade> findPropriedadesDoParceiro(long idParceiro)
        {
            // Passes porParceiroSuperior = false, so only locals whose PARCEIRO.IDPARCEIRO equals
            // idParceiro qualify. ExibirRestritas keeps its default of false, so the
            // SP_LOCALPORUSUARIO filter applies rather than the security-event join.
            return findPropriedadesDoParceiro(idParceiro, false);
        }

        /// <summary>
        /// Se Não achar o parametro assume "sim" como padrão
        /// </summary>
        /// <returns></returns>
        public bool ExibirLocalnaPropriedade()
        {
            // Reads the ATENDIMENTO_EXIBIRLOCALPROPRIEDADE setting through the shared
            // ConfiguracaoRepository.
            Configuracao ConfigExibirLocal = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATENDIMENTO_EXIBIRLOCALPROPRIEDADE);
            // A missing setting yields true. A present one yields true only when its text is
            // exactly "1", so "0", "S" or " 1" all give false.
            return (ConfigExibirLocal == null || ConfigExibirLocal.valor.Equals("1"));
        }

        /// <summary>
        /// Runs the full property query with the same filters and keeps only each row's
        /// idPropriedade. A property reached through several links or locals can appear more than
        /// once, because the query's DISTINCT covers every selected column, not the ID alone.
        /// </summary>
        public List<long> findIdsPropriedadesDoParceiro(long idParceiro, bool porParceiroSuperior, bool ExibirRestritas = false)
        {
            return findPropriedadesDoParceiro(idParceiro, porParceiroSuperior,ExibirRestritas).Select(p => p.idPropriedade).ToList();
        }

        /// <summary>
        /// Lists the current links of a partner's active locals, one row per link, carrying
        /// property, city, unit, owner and flag columns. porParceiroSuperior widens the list to
        /// locals of partners whose IDPARCEIROSUPERIOR is idParceiro. ExibirRestritas replaces the
        /// SP_LOCALPORUSUARIO filter with a join on the security-event query, which also supplies
        /// the RESTRITO column.
        /// </summary>
        public List<Propriedade> findPropriedadesDoParceiro(long idParceiro, bool porParceiroSuperior, bool ExibirRestritas = false)
        {
            // Values are added in the order their placeholders appear in the final text: the
            // partner filter first, then the three user IDs for the placeholders in text appended
            // after it.
            List<object> parameters = new List<object>();
            parameters.Add(idParceiro);
            // Each of the three user-ID copies fills its own placeholder position after the
            // partner filter. The count must match the placeholders in the appended text, or every
            // later value shifts.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());

            if (porParceiroSuperior)
            {
                // Inserting at index 0 gives the partner ID to both placeholders of
                // "(PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)". With partner 7
                // and user 3, the list becomes 7, 7, 3, 3, 3 instead of 7, 3, 3, 3.
                parameters.Insert(0, idParceiro);

            }

            string condicaoTrr = String.Empty;
            // The TRR condition is added only when the user has at least one TRR region. With
            // none, condicaoTrr stays empty and adds nothing to the WHERE clause.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // The alias passed in must be the one this query gives the local table, LOCAL,
                // since the condition is built around it.
                condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // Stays empty unless restricted locals are requested, which leaves the FROM clause
            // unchanged.
            string innerLocalSE = string.Empty;
            
            // Also empty by default. When set, it starts with a comma because it is appended
            // straight after the CROQUI column.
            string campoRestrito = string.Empty;


            if (ExibirRestritas == true)
            {
                // The security-event SQL comes from the SECURITYEVENT procedure attribute and is
                // read on every call, rather than once per instance like SP_LOCALPORUSUARIO.
                string spSecurityEvent = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SECURITYEVENT).GetValue<string>();
                //caso tenha passado a opção de buscar locais restritos, faz o join e traz a coluna restrito
                spSecurityEvent = spSecurityEvent.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

                 // Writing the user ID into the text with Replace, instead of binding it to a
                 // placeholder, leaves the parameter list untouched. The inner join keeps only
                 // locals that appear in that subquery, whose IDLOCAL and RESTRITO columns are
                 // reached through the alias LS.
                 innerLocalSE = " INNER JOIN (" + spSecurityEvent + ") LS ON LS.IDLOCAL = LOCAL.IDLOCAL";
                 // Adds LS.RESTRITO to the select list, so each returned row carries whether its
                 // local is restricted.
                 campoRestrito = ", LS.RESTRITO";
            }


            // PARCEIRO_NOME shows the superior partner's name when the partner has one.
            // VI_ARRENDAMENTO is 'S' when a current lease exists. REBANHOPOTENCIAL counts
            // potential-herd rows, and CROQUI is 1 when any PROPRIEDADEPONTO row exists. POSSE and
            // ARRENDAMENTO use the link's ID as their key, and the WHERE keeps links that have a
            // current one of them. A local counts as active when ATIVO is 1 or NULL and ELIMINADO
            // is 0. The PRB join adds no columns, so DISTINCT folds away the rows it duplicates.
            string sql = @"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE, 
                                            PROPRIEDADE.DESCRICAO, 
                                            (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE_DESCRICAO, 
                                            PROPRIEDADE.AREATOTAL, 
                                            PROPRIEDADE.DISTANCIAFILIAL, 
                                            CIDADE.IDCIDADE, 
                                            UM.SIGLA AS UMA_SIGLA, 
                                            LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                            LOCAL.IDLOCAL AS VI_IDLOCAL, 
                                            LOCAL.DESCRICAO AS LOCALDESCRICAO, 
                                            VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO, 
                                            VINCULOIMOBILIARIO.AREA AS VI_AREA, 
                                            VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL, 
                                            POSSE.DATAVENDA, 
                                            ARRENDAMENTO.DATATERMINO,
                                            POSSE.IDPOSSE, 
                                            (CASE WHEN COALESCE(ARRENDAMENTO.IDARRENDAMENTO,0) = 0 THEN 'N' ELSE 'S' END) AS VI_ARRENDAMENTO, 
                                            VINCULOIMOBILIARIO.AREADAP, 
                                            PROPRIEDADE.DISTANCIAFILIAL, 
                                            PROPRIEDADE.LATITUDE, 
                                            PROPRIEDADE.LONGITUDE,

                                            (SELECT COUNT(1) AS REBANHOS FROM PROPRIEDADEREBANHOPOTENCIAL 
                                            WHERE PROPRIEDADEREBANHOPOTENCIAL.IDPROPRIEDADE = 
                                            PROPRIEDADE.IDPROPRIEDADE
                                            ) AS REBANHOPOTENCIAL,

                                            CASE 
                                              WHEN PARCEIRO.IDPARCEIROSUPERIOR IS NOT NULL
                                              THEN PARCEIROSUPERIOR.NOME ELSE PARCEIRO.NOME 
                                            END AS PARCEIRO_NOME,
                                            PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                            CASE 
                                              WHEN (SELECT COUNT(PROPRIEDADEPONTO.IDPROPRIEDADE) 
                                                      FROM PROPRIEDADEPONTO 
                                                     WHERE PROPRIEDADEPONTO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) > 0 
                                              THEN 1 ELSE 0
                                            END AS CROQUI
                                            " + campoRestrito + @"
                              FROM PARCEIRO 
                             INNER JOIN LOCAL ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                             INNER JOIN VINCULOIMOBILIARIO ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                             " + innerLocalSE + @"
                             INNER JOIN PROPRIEDADE ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                             INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA
                              LEFT JOIN PARCEIRO PARCEIROSUPERIOR ON PARCEIROSUPERIOR.IDPARCEIRO = PARCEIRO.IDPARCEIROSUPERIOR
                              LEFT JOIN PROPRIEDADEREBANHOPOTENCIAL PRB ON PRB.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE                             
                              INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                             INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                              LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                             AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= CURRENT_DATE)
                              LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                                    AND (ARRENDAMENTO.DATATERMINO IS NULL OR  DATE(ARRENDAMENTO.DATATERMINO) >= CURRENT_DATE) 
                             WHERE " + (porParceiroSuperior ? "(PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)" : "PARCEIRO.IDPARCEIRO = ?") + @" 
                               AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                               AND (COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0) 
                               " + condicaoTrr;

                            // Without restricted locals, the list is limited to local IDs from
                            // SP_LOCALPORUSUARIO. With them, the security-event join has already
                            // limited the locals, so this filter is skipped.
                            if (ExibirRestritas == false)
                            {
                                sql += " AND  LOCAL.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") ";
                            }


                            


                            // The ORDER BY is passed as its own argument. UPPER makes the sort
                            // ignore letter case, so "alpha" comes before "Beta" instead of after
                            // it.
                            return base.Select<Propriedade>(sql, parameters.ToArray(), "ORDER BY UPPER(PROPRIEDADE.DESCRICAO)");
        }

        /// <summary>
        /// Awaitable counterpart of findPropriedadesDoParceiro, with the same parameters, filters
        /// and row shape. The one difference is that LOCAL.DESCRICAO is not selected, so
        /// LOCALDESCRICAO is not filled from this query.
        /// </summary>
        public async Task<List<Propriedade>> findPropriedadesDoParceiroAsync(long idParceiro, bool porParceiroSuperior, bool ExibirRestritas = false)
        {
            // Same placeholder order as the synchronous version: the partner first, then the three
            // user IDs.
            List<object> parameters = new List<object>();
            parameters.Add(idParceiro);
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());

            if (porParceiroSuperior)
            {
                // Doubles the partner ID for the OR filter; partner 7 with user 3 gives 7, 7, 3,
                // 3, 3.
                parameters.Insert(0, idParceiro);

            }

            string condicaoTrr = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // Same TRR rule as the synchronous version: the condition is added only when the
                // user has TRR regions.
                condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            string innerLocalSE = string.Empty;

            string campoRestrito = string.Empty;


            if (ExibirRestritas == true)
            {
                // Read on every call. The user ID is substituted as text, so placeholder positions
                // do not move.
                string spSecurityEvent = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SECURITYEVENT).GetValue<string>();
                //caso tenha passado a opção de buscar locais restritos, faz o join e traz a coluna restrito
                spSecurityEvent = spSecurityEvent.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

                // The joined subquery limits the locals and exposes their RESTRITO flag through
                // LS.
                innerLocalSE = " INNER JOIN (" + spSecurityEvent + ") LS ON LS.IDLOCAL = LOCAL.IDLOCAL";
                campoRestrito = ", LS.RESTRITO";
            }


            // Same SQL as the synchronous version apart from the missing LOCALDESCRICAO column. A
            // filter change made in one version needs the same change in the other to keep both
            // lists alike.
            string sql = @"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE, 
                                            PROPRIEDADE.DESCRICAO, 
                                            (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE_DESCRICAO, 
                                            PROPRIEDADE.AREATOTAL, 
                                            PROPRIEDADE.DISTANCIAFILIAL, 
                                            CIDADE.IDCIDADE, 
                                            UM.SIGLA AS UMA_SIGLA, 
                                            LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                            LOCAL.IDLOCAL AS VI_IDLOCAL, 
                                            VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO, 
                                            VINCULOIMOBILIARIO.AREA AS VI_AREA, 
                                            VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL, 
                                            POSSE.DATAVENDA, 
                                            ARRENDAMENTO.DATATERMINO,
                                            POSSE.IDPOSSE, 
                                            (CASE WHEN COALESCE(ARRENDAMENTO.IDARRENDAMENTO,0) = 0 THEN 'N' ELSE 'S' END) AS VI_ARRENDAMENTO, 
                                            VINCULOIMOBILIARIO.AREADAP, 
                                            PROPRIEDADE.DISTANCIAFILIAL, 
                                            PROPRIEDADE.LATITUDE, 
                                            PROPRIEDADE.LONGITUDE,

                                            (SELECT COUNT(1) AS REBANHOS FROM PROPRIEDADEREBANHOPOTENCIAL 
                                            WHERE PROPRIEDADEREBANHOPOTENCIAL.IDPROPRIEDADE = 
                                            PROPRIEDADE.IDPROPRIEDADE
                                            ) AS REBANHOPOTENCIAL,

                                            CASE 
                                              WHEN PARCEIRO.IDPARCEIROSUPERIOR IS NOT NULL
                                              THEN PARCEIROSUPERIOR.NOME ELSE PARCEIRO.NOME 
                                            END AS PARCEIRO_NOME,
                                            PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                            CASE 
                                              WHEN (SELECT COUNT(PROPRIEDADEPONTO.IDPROPRIEDADE) 
                                                      FROM PROPRIEDADEPONTO 
                                                     WHERE PROPRIEDADEPONTO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) > 0 
                                              THEN 1 ELSE 0
                                            END AS CROQUI
                                            " + campoRestrito + @"
                              FROM PARCEIRO 
                             INNER JOIN LOCAL ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                             INNER JOIN VINCULOIMOBILIARIO ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                             " + innerLocalSE + @"
                             INNER JOIN PROPRIEDADE ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                             INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA
                              LEFT JOIN PARCEIRO PARCEIROSUPERIOR ON PARCEIROSUPERIOR.IDPARCEIRO = PARCEIRO.IDPARCEIROSUPERIOR
                              LEFT JOIN PROPRIEDADEREBANHOPOTENCIAL PRB ON PRB.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE                             
                              INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                             INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                              LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                             AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= CURRENT_DATE)
                              LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                                    AND (ARRENDAMENTO.DATATERMINO IS NULL OR  DATE(ARRENDAMENTO.DATATERMINO) >= CURRENT_DATE) 
                             WHERE " + (porParceiroSuperior ? "(PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)" : "PARCEIRO.IDPARCEIRO = ?") + @" 
                               AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                               AND (COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0) 
                               " + condicaoTrr;

            // Same SP_LOCALPORUSUARIO rule as the synchronous version: applied only when
            // restricted locals are not requested.
            if (ExibirRestritas == false)
            {
                sql += " AND  LOCAL.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") ";
            }




            // Awaits base.SelectAsync with the same ORDER BY, so both versions list properties in
            // the same order.
            return await base.SelectAsync<Propriedade>(sql, parameters.ToArray(), "ORDER BY UPPER(PROPRIEDADE.DESCRICAO)");
        }

        /// <summary>
        /// Lists properties of the user's business group reached through active locals the user may
        /// see, optionally for one partner, leaving out partners whose type is a mill. Blocked
        /// properties (BLOQUEADO = 1) appear only while unsent. Under DCUtils.VersaoSync() 1, that
        /// means a DCDATACHANGED row with TABLENAME 'PROPRIEDADE' and COMMAND 1 names them;
        /// otherwise it means SYNCED = 0. The order string is appended after " ORDER BY " as raw
        /// SQL.
        /// </summary>
        public List<Propriedade> findPropriedades(string order, long? idParceiro)
        {
            List<object> parameters = new List<object>();
            // The business-group ID fills the first placeholder, PROPRIEDADE.IDGRUPOEMPRESARIAL =
            // ?.
            parameters.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            string conjurai = "";
            if (idParceiro.HasValue)
            {
                // The partner filter sits right after the group filter in the text, so its value
                // is added here, before the user IDs. Without a partner the list holds four
                // values; with one it holds five.
                conjurai += " AND LOCAL.IDPARCEIRO = ? ";
                parameters.Add(idParceiro.Value);
            }
            // One user ID for each UNION branch of the local subquery, in this order: direct
            // assignment, region by city, and region by REGIAOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());

            string condicaoTrr = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // Appended at the very end of the text, after the local subquery's closing
                // parenthesis.
                condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // The left joins to partner types, combined with "TP.USINA <> 1 OR TP.USINA IS NULL",
            // drop only rows belonging to mill types. A partner with a mill type and another type
            // still passes through the other type's row, and DISTINCT then collapses the
            // duplicates. Each UNION branch requires the user to be inside the technician or
            // seller validity window and the assignment to be in force today. The region branches
            // skip regions with RESTRITO = 1, and the city branch also needs ENVIAPARCEIROS = 1.
            return base.Select<Propriedade>(@"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE, 
                                                                                PROPRIEDADE.DESCRICAO,  
                                                                                (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE_DESCRICAO, 
                                                                                PROPRIEDADE.AREATOTAL AS AREATOTAL, 
                                                                                PROPRIEDADE.DISTANCIAFILIAL, 
                                                                                CIDADE.IDCIDADE, 
                                                                                UM.SIGLA AS UMA_SIGLA,  
                                                                                PARCEIRO.NOME AS PARCEIRO_NOME, 
                                                                                PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO, 
                                                                                LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                                                                LOCAL.IDLOCAL AS VI_IDLOCAL,  
                                                                                VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO, 
                                                                                VINCULOIMOBILIARIO.AREA AS VI_AREA, 
                                                                                VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL,    
                                                                                VINCULOIMOBILIARIO.AREADAP, 
                                                                                PROPRIEDADE.DISTANCIAFILIAL,
                                                                                CASE 
                                                                                  WHEN (SELECT COUNT(PROPRIEDADEPONTO.IDPROPRIEDADE) 
                                                                                          FROM PROPRIEDADEPONTO 
                                                                                         WHERE PROPRIEDADEPONTO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) > 0 THEN 1 
                                                                                  ELSE 0
                                                                                END AS CROQUI  
                                                                  FROM PROPRIEDADE  
                                                                 INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA
                                                                 INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                                                                 INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                                                 INNER JOIN VINCULOIMOBILIARIO ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                                                 INNER JOIN LOCAL ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                                                                 INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                                                 LEFT JOIN PARCEIROTIPOPARCEIRO PT ON PT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                                 LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PT.IDTIPOPARCEIRO
                                                                 WHERE PROPRIEDADE.IDGRUPOEMPRESARIAL = ?
                                                                   AND (TP.USINA <> 1 OR TP.USINA IS NULL)
                                                                   AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0  " + conjurai + " AND (PROPRIEDADE.BLOQUEADO = 0 " +
                                                                     @"OR (PROPRIEDADE.BLOQUEADO = 1  " +
                                                                     @"
                                                                             AND " + (DCUtils.VersaoSync() == 1 ? @"EXISTS (SELECT DCDC.ID FROM DCDATACHANGED DCDC
                                                                                          WHERE DCDC.TABLENAME = 'PROPRIEDADE' AND
                                                                                          DCDC.ID = PROPRIEDADE.IDPROPRIEDADE AND
                                                                                          DCDC.COMMAND =1)" : @"PROPRIEDADE.SYNCED = 0") +
                                                                     @"


                                                                                        ))  
                                                                   AND LOCAL.IDLOCAL IN (SELECT DISTINCT L.IDLOCAL 
                                                                                           FROM USUARIO U
                                                                                          INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO 
                                                                                                                    AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                          INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                                                          WHERE U.IDUSUARIO = ?
                                                                                            AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                              AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                              AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                                                         UNION 
                                                                                         SELECT DISTINCT L.IDLOCAL 
                                                                                           FROM USUARIO U 
                                                                                          INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                                                                     AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                          INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                                                          INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO 
                                                                                                                    AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                          INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                                                          WHERE U.IDUSUARIO = ?
                                                                                            AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                              AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                              AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                         UNION
                                                                                         SELECT DISTINCT L.IDLOCAL 
                                                                                           FROM USUARIO U
                                                                                          INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                                                                     AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                          INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                                                          INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO 
                                                                                                                   AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                          INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                                                          WHERE U.IDUSUARIO = ?
                                                                                            AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                              AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                              AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))))" + condicaoTrr, parameters.ToArray(), " ORDER BY " + order);
        }

        /// <summary>
        /// Paged listing of current links on the user's visible locals, optionally for one partner.
        /// Each row carries RR.RESTRITO: 0 for locals assigned directly, or the region's value for
        /// locals reached through a region by city or by REGIAOLOCAL. A local reached both ways
        /// appears under both RESTRITO values, so its properties can be listed twice. No
        /// placeholders are used; the user and partner IDs are written into the text.
        /// </summary>
        public List<Propriedade> findPropriedades(string order, long? idParceiro, int startRowIndex, int maximumRows = 15)
        {

            string condicaoTrr = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // Same TRR rule as the other listings: added only when the user has TRR regions,
                // and appended after the possession-or-lease test.
                condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // Column aliases follow findPropriedadesDoParceiro (the VI_ prefixes, PARCEIRO_NOME,
            // CROQUI, REBANHOPOTENCIAL), with RR.RESTRITO added, so the same Propriedade mapping
            // applies.
            string sql = @"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE,
                                           PROPRIEDADE.DESCRICAO,
                                           (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE_DESCRICAO, 
                                           PROPRIEDADE.AREATOTAL, 
                                           PROPRIEDADE.DISTANCIAFILIAL,
                                           CIDADE.IDCIDADE, 
                                           UM.SIGLA AS UMA_SIGLA,
                                           LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                           LOCAL.IDLOCAL AS VI_IDLOCAL, 
                                           VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO, 
                                           VINCULOIMOBILIARIO.AREA AS VI_AREA, 
                                           VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL, 
                                           POSSE.DATAVENDA, 
                                           ARRENDAMENTO.DATATERMINO,
                                           POSSE.IDPOSSE, 
                                           (CASE WHEN COALESCE(ARRENDAMENTO.IDARRENDAMENTO,0) = 0 THEN 'N' ELSE 'S' END) AS VI_ARRENDAMENTO, 
                                           VINCULOIMOBILIARIO.AREADAP, 
                                           PROPRIEDADE.DISTANCIAFILIAL, 
                                           PROPRIEDADE.LATITUDE, 
                                           PROPRIEDADE.LONGITUDE,
                                           CASE 
                                             WHEN PARCEIRO.IDPARCEIROSUPERIOR IS NOT NULL
                                             THEN PARCEIROSUPERIOR.NOME ELSE PARCEIRO.NOME 
                                           END AS PARCEIRO_NOME,
                                           PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                           CASE 
                                             WHEN (SELECT COUNT(PROPRIEDADEPONTO.IDPROPRIEDADE) 
                                                     FROM PROPRIEDADEPONTO 
                                                    WHERE PROPRIEDADEPONTO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) > 0 THEN 1 
                                             ELSE 0
                                           END AS CROQUI,
                                           RR.RESTRITO,

                                    (SELECT COUNT(1) AS REBANHOS FROM PROPRIEDADEREBANHOPOTENCIAL 
                                    WHERE PROPRIEDADEREBANHOPOTENCIAL.IDPROPRIEDADE = 
                                    PROPRIEDADE.IDPROPRIEDADE
                                    ) AS REBANHOPOTENCIAL
 
                                  FROM PARCEIRO 
                                 INNER JOIN LOCAL ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                 INNER JOIN VINCULOIMOBILIARIO ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL

                                 INNER JOIN (
                                    SELECT DISTINCT L.IDLOCAL AS ID, 0 AS RESTRITO,L.DESCRICAO AS DESCRICAO_LOCAL
                                        FROM USUARIOLOCAL UL
                                        INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                        INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                            AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                            AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                            OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                            AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                        WHERE CURRENT_DATE BETWEEN DATE(COALESCE(UL.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                            AND U.IDUSUARIO = @IDUSUARIO
                                            AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0                  
                                    UNION 
                                    SELECT L.IDLOCAL AS ID , R.RESTRITO, L.DESCRICAO AS DESCRICAO_LOCAL
                                        FROM LOCAL L 
                                        INNER JOIN CIDADEREGIAO CR ON (L.IDCIDADE = CR.IDCIDADE AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)) 
                                        INNER JOIN REGIAO R ON (CR.IDREGIAO = R.IDREGIAO) 
                                        INNER JOIN USUARIOREGIAO RT ON (RT.IDREGIAO = R.IDREGIAO AND 
                                            CURRENT_DATE BETWEEN DATE(RT.DATAINICIOVIGENCIA) AND COALESCE(RT.DATAFIMVIGENCIA, CURRENT_DATE)  )              
                                        INNER JOIN USUARIO U ON (U.IDUSUARIO = @IDUSUARIO) 
                                    UNION
                                    SELECT L.IDLOCAL AS ID, R.RESTRITO , L.DESCRICAO AS DESCRICAO_LOCAL
                                        FROM LOCAL L 
                                        INNER JOIN REGIAOLOCAL RL ON (L.IDLOCAL = RL.IDLOCAL) 
                                        INNER JOIN REGIAO R ON (R.IDREGIAO = RL.IDREGIAO) 
                                        INNER JOIN USUARIOREGIAO RT ON (RT.IDREGIAO = R.IDREGIAO AND 
                                            CURRENT_DATE BETWEEN DATE(RT.DATAINICIOVIGENCIA) AND COALESCE(RT.DATAFIMVIGENCIA, CURRENT_DATE) )              
                                        INNER JOIN USUARIO U ON (U.IDUSUARIO = @IDUSUARIO)) RR ON RR.ID = LOCAL.IDLOCAL

                                 INNER JOIN PROPRIEDADE ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                                 INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA
                                 LEFT JOIN PROPRIEDADEREBANHOPOTENCIAL PRB ON PRB.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                                 LEFT JOIN PARCEIRO PARCEIROSUPERIOR ON PARCEIROSUPERIOR.IDPARCEIRO = PARCEIRO.IDPARCEIROSUPERIOR
                                 INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                                 INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                                                  LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                                                                 AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= CURRENT_DATE)
                                                                  LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                                       AND (ARRENDAMENTO.DATATERMINO IS NULL OR  DATE(ARRENDAMENTO.DATATERMINO) >= CURRENT_DATE) " +
                                 string.Format(" WHERE {0} (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) ", idParceiro.HasValue ? "PARCEIRO.IDPARCEIRO = @IDPARCEIRO AND " : " ") + condicaoTrr;

            // The @IDPARCEIRO token is written into the WHERE only when idParceiro has a value, so
            // replacing it with "" in the other case changes nothing. For example, partner 42
            // yields "PARCEIRO.IDPARCEIRO = 42 AND".
            sql = sql.Replace("@IDPARCEIRO", idParceiro.HasValue ? idParceiro.Value.ToString() : "");
            // Every @IDUSUARIO inside the RR subquery receives the current user ID as literal
            // text.
            sql = sql.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // LIMIT takes an offset, then a count: startRowIndex 30 with maximumRows 15 returns
            // rows 31 to 45 of the sorted list. Rows sort by partner name, then property
            // description, both ignoring case. The parameter array is null because no placeholders
            // remain.
            return base.Select<Propriedade>(sql, null, string.Format("ORDER BY UPPER(PARCEIRO.NOME), UPPER(PROPRIEDADE.DESCRICAO) LIMIT {0},{1}", startRowIndex, maximumRows));
        }

        /// <summary>
        /// Creates a plot with an ID from DralaTra's TALHAOFISICO sequence and returns that ID. The
        /// plot is not tied to any link until insertVinculoImobiliarioTalhao is called with it.
        /// </summary>
        public long? insertTalhao(string descricao, decimal area, long idUMArea, long? idTipoArea, decimal cultivavel)
        {
            long idTalhao = DralaTra.getInstance().getNextID("TALHAOFISICO");
            // A sequence value of 0 makes the method throw, with a message asking for a
            // synchronization, and nothing is inserted.
            if (idTalhao.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                // Values follow the column list: ID, name, area, unit, area type (which may be
                // null) and the cultivable flag.
                object[] args = { idTalhao, descricao, area, idUMArea, idTipoArea, cultivavel };
                Insert("INSERT INTO TALHAOFISICO (IDTALHAOFISICO, NOME, AREA, IDUNIDADEDEMEDIDA, IDTIPODEAREA, CULTIVAVEL) " +
                              " VALUES ( ?, ?, ?, ?, ?, ?)", args, true);
                return idTalhao;
            }
        }

        /// <summary>
        /// Ties a plot to a link by inserting a VINCULOIMOBILIARIOTALHAOFISICO row that has its own
        /// ID from that table's sequence. The plot-area queries below find plots only through such
        /// rows.
        /// </summary>
        public long? insertVinculoImobiliarioTalhao(long idTalhao, long idVinculoImobiliario)
        {
            long idVinculoImobiliarioTalhaoFisico = DralaTra.getInstance().getNextID("VINCULOIMOBILIARIOTALHAOFISICO");
            // A 0 ID throws before any insert, as in the other insert methods.
            if (idVinculoImobiliarioTalhaoFisico.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                // The column order is link-row ID, link ID, plot ID, so the arguments list
                // idVinculoImobiliario before idTalhao, even though the method takes them the
                // other way round.
                object[] args = { idVinculoImobiliarioTalhaoFisico, idVinculoImobiliario, idTalhao };
                Insert("INSERT INTO VINCULOIMOBILIARIOTALHAOFISICO(IDVINCULOIMOBILIARIOTALHAOFISICO, IDVINCULOIMOBILIARIO, IDTALHAOFISICO) VALUES (?, ?, ?) ", args, true);
                return idTalhao;
            }
        }

        /// <summary>
        /// Removes one link and, when it was the property's last link, also the property with its
        /// lot, point and route rows. Both guard checks throw to the caller because they run
        /// outside the try. An exception during the deletes instead returns false, after whichever
        /// deletes had already run.
        /// </summary>
        public bool deletePropriedade(long idPropriedade, long idVinculoImobiliario)
        {
            // findPropriedadeTemVinculos counts records tied to the property or its links; any
            // such record stops the removal with an exception.
            if (findPropriedadeTemVinculos(idPropriedade, idVinculoImobiliario))
            {
                throw new Exception("Registro possui vínculos e não pode ser removido.");
            }
            else if (findPropriedadeTemUsinas(idPropriedade))
            {
                throw new Exception("Propriedade possui Usina cadastrado e não pode ser removida.");
            }
            else
            {
                try
                {
                    // ARRENDAMENTO and POSSE rows use the link's ID as their own key, so they are
                    // removed before the VINCULOIMOBILIARIO row they belong to.
                    Delete("ARRENDAMENTO", "IDARRENDAMENTO", idVinculoImobiliario, true);
                    Delete("POSSE", "IDPOSSE", idVinculoImobiliario, true);
                    Delete("VINCULOIMOBILIARIO", "IDVINCULOIMOBILIARIO", idVinculoImobiliario, true);
                    // Runs after the link delete and asks whether the property still has another
                    // link. If it does, only the link is gone, the property stays, and the method
                    // still returns true.
                    if (findPropriedadeTemVinculo(idPropriedade, idVinculoImobiliario))
                    {
                        return true;
                    }
                    else
                    {
                        // Rows keyed by the property are removed first, then the PROPRIEDADE row
                        // itself.
                        Delete("PROPRIEDADELOTE", "IDPROPRIEDADE", idPropriedade, true);
                        Delete("PROPRIEDADEPONTO", "IDPROPRIEDADE", idPropriedade, true);
                        Delete("PROPRIEDADEROTA", "IDPROPRIEDADE", idPropriedade, true);
                        Delete("PROPRIEDADE", "IDPROPRIEDADE", idPropriedade, true);

                        return true;
                    }
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True when at least one PROPRIEDADEGRUPOUSINA row references the property;
        /// deletePropriedade refuses such properties.
        /// </summary>
        public bool findPropriedadeTemUsinas(long idPropriedade)
        {
            object[] parameters = { idPropriedade };

            return (ExecuteScalar<int>(@"SELECT COALESCE(COUNT(P.IDPROPRIEDADEGRUPOUSINA),0)
                                                   FROM PROPRIEDADEGRUPOUSINA P 
                                                  WHERE P.IDPROPRIEDADE = ?" +
                                                    "", parameters) > 0);
        }

        /// <summary>
        /// Adds up, in one query, the counts of rows that reference the property or its links
        /// across the joined tables, from VISTORIA through CONTROLESANITARIOREBANHO. Only zero
        /// versus non-zero matters, so the row multiplication from the many left joins does not
        /// change the outcome. Tables joined through VI look at every link of the property: with
        /// links 10 and 11, a VISTORIA on 11 still blocks deleting link 10.
        /// </summary>
        public bool findPropriedadeTemVinculos(long idPropriedade, long idVinculoImobiliario)
        {
            // Placeholders in text order: the link ID for the CONTROLESANITARIOVI join, the link
            // ID inside the VITF subquery, the link ID inside the CSB subquery, and finally the
            // property ID in the outer WHERE.
            object[] parameters = { idVinculoImobiliario, idVinculoImobiliario, idVinculoImobiliario, idPropriedade };
            return (ExecuteScalar<int>(@"SELECT COALESCE(COUNT(VISTORIA.IDPROPRIEDADE),0) + 
                                                        COALESCE(COUNT(OI.IDVINCULOIMOBILIARIO),0) + 
                                                        COALESCE(COUNT(CA.IDPROPRIEDADE),0) + 
                                                        COALESCE(COUNT(COLAM.IDPROPRIEDADE),0) + 
                                                        COALESCE(COUNT(PI.IDVINCULOIMOBILIARIO),0) + 
                                                        COALESCE(COUNT(VITF.NUMPROP),0) + 
                                                        COALESCE(COUNT(REC.IDPROPRIEDADE),0) + 
                                                        COALESCE(COUNT(IA.IDVINCULOIMOBILIARIO),0) +
                                                        COALESCE(COUNT(VG.IDPROPRIEDADE),0) + 
                                                        COALESCE(COUNT(PC.IDVINCULOIMOBILIARIO),0) + 
                                                        COALESCE(COUNT(PULVERIZACAO.IDATENDIMENTO),0) + 
                                                        COALESCE(COUNT(SA.IDVINCULOIMOBILIARIO),0) +
                                                        COALESCE(COUNT(CSVI.IDVINCULOIMOBILIARIO), 0) +
                                                        COALESCE(COUNT(CSB.IDPROPRIEDADE),0) 
                                                   FROM PROPRIEDADE P 
                                                   LEFT JOIN VINCULOIMOBILIARIO VI ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                                   LEFT JOIN VISTORIA ON VISTORIA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN OCORRENCIAIDENTIFICADA OI ON OI.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN CONDICAOATMOSFERICA CA ON CA.IDPROPRIEDADE = P.IDPROPRIEDADE
                                                   LEFT JOIN COLETAAMOSTRA COLAM ON COLAM.IDPROPRIEDADE = P.IDPROPRIEDADE
                                                   LEFT JOIN RECOMENDACAO REC ON REC.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN INSUMOAPLICADO IA ON IA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN VERIFICACAOGERMINACAO VG ON VG.IDPROPRIEDADE = P.IDPROPRIEDADE
                                                   LEFT JOIN PLANTIOCOLHEITA PC ON PC.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN PULVERIZACAO ON PULVERIZACAO.IDPROPRIEDADE = P.IDPROPRIEDADE
                                                   LEFT JOIN SERVICOATENDIMENTO SA ON SA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN PLANODEINSUMO PI ON PI.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                   LEFT JOIN CONTROLESANITARIOVI CSVI ON (CSVI.IDVINCULOIMOBILIARIO = ?)
                                                   LEFT JOIN (SELECT IDPROPRIEDADE, COUNT(VI.IDPROPRIEDADE) AS NUMPROP 
                                                                FROM VINCULOIMOBILIARIOTALHAOFISICO VITF 
                                                               INNER JOIN VINCULOIMOBILIARIO VI ON VITF.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                               WHERE VI.IDVINCULOIMOBILIARIO = ? 
                                                              GROUP BY VI.IDPROPRIEDADE) VITF ON VITF.IDPROPRIEDADE = P.IDPROPRIEDADE
                                                   LEFT JOIN (SELECT VI.IDPROPRIEDADE, COUNT(VI.IDPROPRIEDADE) AS NUMPROP 
                                                                FROM VINCULOIMOBILIARIO AS VI 
                                                                 INNER JOIN CONTROLESANITARIOREBANHO CSB ON (CSB.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO) 
                                                                WHERE VI.IDVINCULOIMOBILIARIO = ?
                                                                GROUP BY VI.IDPROPRIEDADE ) CSB ON (CSB.IDPROPRIEDADE = P.IDPROPRIEDADE) 
                                                  WHERE P.IDPROPRIEDADE = ?
                                                " + "", parameters) > 0);
        }

        /// <summary>
        /// True when the property has any link other than idVinculoImobiliario. deletePropriedade
        /// calls it after removing that link to decide whether the property itself goes too.
        /// </summary>
        public bool findPropriedadeTemVinculo(long idPropriedade, long idVinculoImobiliario)
        {
            object[] parameters = { idVinculoImobiliario, idPropriedade };
            return (Select<Propriedade>(@"SELECT IDPROPRIEDADE
                                                        FROM VINCULOIMOBILIARIO 
                                                       WHERE IDVINCULOIMOBILIARIO <> ? 
                                                         AND IDPROPRIEDADE = ? ", parameters, "").Count > 0);
        }

        /// <summary>
        /// Creates a local for the partner with an ID from the LOCAL sequence, using the
        /// description as both DESCRICAO and ENDERECO, and returns the new ID.
        /// </summary>
        public long? insertLocal(long idParceiro, String descricao, long idCidade, string latitude, string longitude, string altitude)
        {
            long idLocal = DralaTra.getInstance().getNextID("LOCAL");
            if (idLocal.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                // Empty or null coordinate strings are stored as NULL rather than as empty text.
                // BLOQUEADO gets 0M, and IDUSUARIO gets the current MobileContext user.
                object[] args = { idLocal, idParceiro, Contexto.Instance.DataHoraAtual, 1, 0, descricao, descricao, idCidade, MobileContext.Instance.getIdUsuario(), 0M,
                                    string.IsNullOrEmpty(latitude) ? null : latitude,
								    string.IsNullOrEmpty(longitude) ? null : longitude,
								    string.IsNullOrEmpty(altitude) ? null : altitude};

                Insert("INSERT INTO LOCAL (IDLOCAL, IDPARCEIRO,CODIGO,ATIVO,DATACADASTRO, DESCRICAO, ENDERECO, IDCIDADE, IDUSUARIO, BLOQUEADO, LATITUDE, LONGITUDE, ALTITUDE) " +
                                " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,  ?)", args, true);
                return idLocal;
            }
        }

        /// <summary>
        /// Records a technician for a local in TECNICODOPRODUTOR, with an ID from that table's
        /// sequence, and returns the new row's ID; a 0 ID throws.
        /// </summary>
        public long? insertTecnicoDoProdutor(long idTecnico, long idLocal)
        {
            long idTecnicoDoProdutor = DralaTra.getInstance().getNextID("TECNICODOPRODUTOR");
            if (idTecnicoDoProdutor.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                object[] args = { idTecnicoDoProdutor, idTecnico, idLocal };
                Insert("INSERT INTO TECNICODOPRODUTOR (IDTECNICODOPRODUTOR, IDTECNICOAGRONOMO, IDLOCAL) " +
                            " VALUES ( ?, ?, ?)", args, true);
                return idTecnicoDoProdutor;
            }
        }

        /// <summary>
        /// Creates a property and returns its ID. A CODIGO value comes from getProxCodigo alongside
        /// the ID. Both are requested before the zero check, so a code is still read when the
        /// insert is then refused.
        /// </summary>
        public long? insertPropriedade(decimal areaTotal, String descricao, decimal? distanciaFilial, long idUmArea, long idCidade, string latitude, string longitude, string altitude, string CAR, long? idReservatorio = null)
        {
            long idPropriedade = DralaTra.getInstance().getNextID("PROPRIEDADE");
            //Le o novo código sequencialmente a partir do último
            decimal codigo = DralaTra.getInstance().getProxCodigo("PROPRIEDADE", "CODIGO");

            if (idPropriedade.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                // New properties start blocked (1). Only a BLOQUEAR_NOVAS_PROPRIEDADES parameter,
                // for the user's filial, equal to exactly "0" leaves them unblocked.
                var bloquear = 1;

                // Any exception while reading the parameter is swallowed and the value stays 1. A
                // missing parameter therefore also yields a blocked property, which
                // findPropriedades lists only while it is unsent.
                try { bloquear = "0".Equals(DCParametro.getParameterValue("BLOQUEAR_NOVAS_PROPRIEDADES", MobileContext.Instance.getIdFilial())) ? 0 : 1; } catch { }
                // DATACADASTRO gets only the date part of DataHoraAtual, while DATAALTERACAO gets
                // the full date and time. The argument order matches the 17 columns of the insert
                // one for one.
                object[] args = { idPropriedade,areaTotal, descricao, distanciaFilial, codigo,  MobileContext.Instance.getIdGrupoEmpresarial(), idUmArea, idCidade,
                                    bloquear, MobileContext.Instance.getIdUsuario(), Contexto.Instance.DataHoraAtual.Date, latitude, longitude, altitude, idReservatorio, Contexto.Instance.DataHoraAtual, CAR};

                Insert(" INSERT INTO PROPRIEDADE (IDPROPRIEDADE, AREATOTAL, DESCRICAO, DISTANCIAFILIAL, CODIGO, IDGRUPOEMPRESARIAL, IDUNIDADEDEMEDIDA, IDCIDADE, BLOQUEADO, IDUSUARIO, DATACADASTRO, LATITUDE, LONGITUDE, ALTITUDE, IDRESERVATORIO, DATAALTERACAO,CAR)" +
                                       " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?) ", args, true);
                return idPropriedade;
            }
        }

        /// <summary>
        /// Rewrites the editable property fields and stamps DATAALTERACAO; returns true when at
        /// least one row changed, so an unknown ID gives false. CAR defaults to "", so a caller
        /// that omits it overwrites the stored CAR with empty text. Coordinates are written exactly
        /// as given.
        /// </summary>
        public bool updatePropriedade(long idPropriedade, decimal areaTotal, string descricao, decimal? distanciaFilial, long idCidade, string latitude, string longitude, string altitude, long? idReservatorio = null, string CAR = "")
        {
            object[] args = { areaTotal, descricao, distanciaFilial, idCidade, longitude, latitude, altitude, idReservatorio, Contexto.Instance.DataHoraAtual, CAR, idPropriedade };
            int res = Execute("UPDATE PROPRIEDADE SET AREATOTAL = ?, DESCRICAO = ?, DISTANCIAFILIAL = ?, IDCIDADE = ?, LONGITUDE = ?, LATITUDE = ?, ALTITUDE = ?, IDRESERVATORIO = ?, DATAALTERACAO = ?, CAR = ?" +
                           " WHERE IDPROPRIEDADE = ? ", args, true);
            return res > 0;
        }

        /// <summary>
        /// Reads the bare property columns by ID; returns null when no row matches.
        /// </summary>
        public Propriedade findPropriedade(long idPropriedade)
        {
            return Select<Propriedade>(@"SELECT IDPROPRIEDADE, AREATOTAL, DESCRICAO, DISTANCIAFILIAL, IDCIDADE, LONGITUDE, LATITUDE, ALTITUDE, IDRESERVATORIO,CAR FROM PROPRIEDADE WHERE IDPROPRIEDADE = ?", idPropriedade, "").FirstOrDefault<Propriedade>(); ;
        }

        /// <summary>
        /// Updates only the coordinates. Returns the property ID when a row changed, or -1 when
        /// none did, for example for an unknown ID.
        /// </summary>
        public long updatePontosPropriedade(long idPropriedade, string longitude, string latitude, string altitude)
        {
            object[] args = { longitude, latitude, altitude, idPropriedade };
            int res = Execute(@"UPDATE PROPRIEDADE SET LONGITUDE = ?, LATITUDE = ?, ALTITUDE = ? " +
                                " WHERE IDPROPRIEDADE = ? ", args, true);
            if (res > 0)
            {
                return idPropriedade;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Creates a link between a property and a local and returns its ID. The new link has no
        /// POSSE or ARRENDAMENTO row, and the listing and area queries skip links without a current
        /// one. It therefore stays out of them until insertPosse or insertArrendamento is called
        /// with this ID.
        /// </summary>
        public long? insertVinculoImobiliario(decimal area, decimal? areaCultivavel, long idPropriedade, long idUmArea, long idLocal,
                                    decimal? areaDap, decimal? areaReserva, decimal? areaPastagem, decimal? capacidadeSilo, decimal? areaIrrigada,
                                    decimal? numeroTanques, decimal? capacidadeTanques, String fornecedorCombustivel, Boolean? tanqueProprio, Boolean? tanqueBombeado)
        {
            long idVinculoImobiliario = DralaTra.getInstance().getNextID("VINCULOIMOBILIARIO");
            if (idVinculoImobiliario.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                // Arguments follow the insert's column list, not the method's parameter order; for
                // example, the link ID goes seventh, after AREADAP. Nullable booleans become 1, 0
                // or NULL, so an unknown tank answer stays distinct from "no".
                object[] args = { area, areaCultivavel, idPropriedade, idUmArea, idLocal, areaDap, idVinculoImobiliario, areaReserva,
                                  areaPastagem, capacidadeSilo, areaIrrigada, numeroTanques, capacidadeTanques, fornecedorCombustivel, tanqueProprio == null ? null : ((Boolean)tanqueProprio == true ? (decimal?)1 : (decimal?)0),
                                   tanqueBombeado == null ? null : ((Boolean)tanqueBombeado == true ? (decimal?)1 : (decimal?)0) };
                Insert("INSERT INTO VINCULOIMOBILIARIO (AREA, AREACULTIVAVEL, IDPROPRIEDADE, IDUNIDADEDEMEDIDA, IDLOCAL, AREADAP, IDVINCULOIMOBILIARIO, AREARESERVA, " +
                                " AREAPASTAGEM, CAPACIDADESILO, AREAIRRIGADA, NUMEROTANQUES, CAPACIDADETANQUES, FORNECEDORCOMBUSTIVEL, TANQUEPROPRIO, TANQUEBOMBEADO) " +
                                    "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ", args, true);
                return idVinculoImobiliario;
            }
        }

        /// <summary>
        /// Adds the possession row for a link. idPosse must be the link ID, since POSSE.IDPOSSE is
        /// joined to VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO. A null dataVenda keeps the possession
        /// current indefinitely; a sale date keeps it current up to and including that day.
        /// </summary>
        public void insertPosse(long idPosse, DateTime? dataVenda)
        {
            long idPosseSeq = DralaTra.getInstance().getNextID("POSSE");
            object[] args = { idPosse, dataVenda, idPosseSeq };
            Insert("INSERT INTO POSSE (IDPOSSE, DATAVENDA, IDPOSSESEQ) VALUES (?,?,?) ", args, true);
        }

        /// <summary>
        /// Adds the lease row for a link, keyed by the link ID. A null dataTermino keeps the lease
        /// current indefinitely; an end date keeps it current through that day.
        /// </summary>
        public void insertArrendamento(long idArrendamento, DateTime? dataTermino)
        {
            long idArrendamentoSeq = DralaTra.getInstance().getNextID("ARRENDAMENTO");
            object[] args = { idArrendamento, dataTermino, idArrendamentoSeq };
            Insert("INSERT INTO ARRENDAMENTO (IDARRENDAMENTO, DATATERMINO, IDARRENDAMENTOSEQ) VALUES (?,?,?) ", args, true);
        }

        /// <summary>
        /// Rewrites a link's fields by ID. The parameters take areaPastagem before areaReserva, the
        /// reverse of insertVinculoImobiliario, and the argument array reorders them to match the
        /// SET list. Positional callers must follow this method's own order.
        /// </summary>
        public void updateVinculoImobiliario(long idVinculoImobiliario, decimal area, decimal? areaCultivavel, long idLocal,
                            decimal? areaDap, decimal? areaPastagem, decimal? areaReserva, decimal? capacidadeSilo, decimal? areaIrrigada,
                            decimal? numeroTanques, decimal? capacidadeTanques, string fornecedorCombustivel, Boolean? tanqueProprio, Boolean? tanqueBombeado)
        {
            // Booleans map to 1, 0 or NULL as on insert. The link ID comes last, for the WHERE
            // placeholder.
            object[] args = { area, areaCultivavel, idLocal, areaDap, areaReserva, areaPastagem, capacidadeSilo, areaIrrigada,
                              numeroTanques, capacidadeTanques, fornecedorCombustivel, tanqueProprio == null ? null : ((Boolean)tanqueProprio == true ? (decimal?)1 : (decimal?)0),
                              tanqueBombeado == null ? null : ((Boolean)tanqueBombeado == true ? (decimal?)1 : (decimal?)0), idVinculoImobiliario };
            Execute("UPDATE VINCULOIMOBILIARIO SET AREA = ?, AREACULTIVAVEL = ?, IDLOCAL = ?, AREADAP = ?, AREARESERVA = ?, AREAPASTAGEM = ?, CAPACIDADESILO = ?, " +
            "AREAIRRIGADA = ?, NUMEROTANQUES = ?, CAPACIDADETANQUES = ?, FORNECEDORCOMBUSTIVEL = ?, TANQUEPROPRIO = ?, TANQUEBOMBEADO = ? " +
            "WHERE IDVINCULOIMOBILIARIO = ? ", args, true);
        }

        /// <summary>
        /// Sets a possession's sale date. If the row's IDPOSSESEQ is 0, a new sequence value is
        /// taken and written together with the date; otherwise only DATAVENDA changes.
        /// </summary>
        public void updatePosse(long idPosse, DateTime? dataVenda)
        {
            object[] args = { dataVenda, idPosse };
            var posse = Select<PosseArendamento>(@"SELECT IDPOSSESEQ FROM POSSE WHERE IDPOSSE = ? ", idPosse, "").FirstOrDefault();
            if (posse.idPosseSeq == 0)
            {
                long idPosseSeq = DralaTra.getInstance().getNextID("POSSE");
                // The array is rebuilt so the values follow the SET order, date then sequence,
                // with the possession ID last.
                args = new object[] { dataVenda, idPosseSeq, idPosse };
                Execute("UPDATE POSSE SET DATAVENDA = ?, IDPOSSESEQ = ? WHERE IDPOSSE = ? ", args, true);
            }
            else
            {
                Execute("UPDATE POSSE SET DATAVENDA = ? WHERE IDPOSSE = ? ", args, true);
            }
        }

        /// <summary>
        /// Same rule for leases: a 0 IDARRENDAMENTOSEQ gets a fresh sequence value written with the
        /// end date; otherwise only DATATERMINO changes.
        /// </summary>
        public void updateArrendamento(long idArrendamento, DateTime? dataTermino)
        {
            object[] args = { dataTermino, idArrendamento };
            var posse = Select<PosseArendamento>(@"SELECT IDARRENDAMENTOSEQ FROM ARRENDAMENTO WHERE IDARRENDAMENTO = ? ", idArrendamento, "").FirstOrDefault();
            if (posse.idArredamentoSeq == 0)
            {
                long idArrendamentoSeq = DralaTra.getInstance().getNextID("ARRENDAMENTO");
                // Rebuilt to follow the SET order: end date, sequence value, then the lease ID for
                // the WHERE.
                args = new object[] { dataTermino, idArrendamentoSeq, idArrendamento };
                Execute(" UPDATE ARRENDAMENTO SET DATATERMINO = ?, IDARRENDAMENTOSEQ = ? WHERE IDARRENDAMENTO = ? ", args, true);
            }
            else
            {
                Execute(" UPDATE ARRENDAMENTO SET DATATERMINO = ? WHERE IDARRENDAMENTO = ? ", args, true);
            }

        }

        /// <summary>
        /// Changes only DESCRICAO and IDCIDADE. ENDERECO, which insertLocal filled with the
        /// description, keeps its old text.
        /// </summary>
        public void updateLocal(long idLocal, String descricao, long idCidade)
        {
            object[] args = { descricao, idCidade, idLocal };
            Execute("UPDATE LOCAL SET DESCRICAO = ?, IDCIDADE = ? WHERE IDLOCAL = ? ", args, true);
        }

        /// <summary>
        /// Loads one link on an active local, together with its property, local and partner
        /// columns. Possession and lease are left-joined with date conditions, so a link whose
        /// possession or lease has lapsed still returns, with those columns null. Returns null when
        /// no row matches.
        /// </summary>
        public VinculoImobiliario findVinculoImobiliario(long idVinculoImobiliario)
        {
            // Picks the local-description expression: when this is on and the local has a CNPJ,
            // the description becomes "CNPJ - description".
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            List<Object> parameters = new List<object>();

            // Under this same setting, ConcatenarFatCobrLocal adds exactly one "?" to the SELECT
            // list, ahead of the WHERE placeholder, so "Cobrança" must be added before the link
            // ID. With the setting off, the list holds only the link ID.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                parameters.Add("Cobrança");
            }

            parameters.Add(idVinculoImobiliario);

            // LOCAL_DESCRICAO is {0} followed by the billing suffix {1}. A CNPJ shown, description
            // "Sede", COBRANCA 1 and FATURAMENTOENTREGA 0 give "<cnpj> - Sede - Cobrança".
            return base.Select<VinculoImobiliario>(string.Format(@"SELECT PROPRIEDADE.IDPROPRIEDADE, 
                                                                              PROPRIEDADE.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                                                              PROPRIEDADE.AREATOTAL AS PROPRIEDADE_AREATOTAL, 
                                                                              PROPRIEDADE.DISTANCIAFILIAL AS PROPRIEDADE_DISTANCIAFILIAL, 
                                                                              CIDADE.IDCIDADE AS PROPRIEDADE_IDCIDADE,
                                                                              PARCEIRO.IDPARCEIRO, 
                                                                              LOCAL.IDLOCAL, 
                                                                              LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                                                              VI.IDVINCULOIMOBILIARIO, 
                                                                              VI.AREA, 
                                                                              VI.AREACULTIVAVEL, 
                                                                              VI.AREADAP, 
                                                                              POSSE.DATAVENDA AS POSSE_DATAVENDA, 
                                                                              ARRENDAMENTO.DATATERMINO AS ARRENDAMENTO_DATATERMINO, 
                                                                              POSSE.IDPOSSE, 
                                                                              ARRENDAMENTO.IDARRENDAMENTO, 
                                                                              VI.AREARESERVA, 
                                                                              VI.AREAPASTAGEM, 
                                                                              VI.CAPACIDADESILO AS CAPACIDADESILO, 
                                                                              VI.AREAIRRIGADA, 
                                                                              VI.NUMEROTANQUES, 
                                                                              VI.CAPACIDADETANQUES, 
                                                                              VI.FORNECEDORCOMBUSTIVEL, 
                                                                              VI.TANQUEPROPRIO, 
                                                                              VI.TANQUEBOMBEADO, 
                                                                              VI.DATACADASTROCROQUI, 
                                                                              UF.IDUNIDADEFEDERATIVA AS PROPRIEDADE_IDUNIDADEFEDERATIVA, 
                                                                              LOCAL.IDCIDADE AS LOCAL_IDCIDADE, 
                                                                              {0} {1} AS LOCAL_DESCRICAO 
                                                                        FROM PARCEIRO 
                                                                       INNER JOIN LOCAL ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO) 
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON (LOCAL.IDLOCAL = VI.IDLOCAL)
                                                                       INNER JOIN PROPRIEDADE ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                                                       INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA)
                                                                       INNER JOIN CIDADE ON (CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE) 
                                                                       INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA) 
                                                                        LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= current_date ))
                                                                        LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= current_date )) 
                                                                       WHERE VI.IDVINCULOIMOBILIARIO = ?
                                                                         AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 ",
                                    exibeCNPJnoLocal ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO",
                                    ConcatenarFatCobrLocal("LOCAL")),
                                    parameters.ToArray(), " ").FirstOrDefault<VinculoImobiliario>();
        }

        /// <summary>
        /// Retorna o VinculoImobiliario para os parceiros que não sejam bloqueados
        /// </summary>
        /// <param name="IDVinculoImobiliario"></param>
        /// <returns></returns>
        public VinculoImobiliario findVinculoDoGrupoNaoBloqueadas(long idVinculoImobiliario)
        {
            // Loads a link by ID starting from PROPRIEDADE with left joins. Unlike
            // findVinculoImobiliario, it neither requires an active local nor checks possession or
            // lease dates, and it adds NOMEPARCEIRO. A DATACADASTROCROQUI whose year is before
            // 1900 is returned as NULL.
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            List<Object> parameters = new List<object>();

            // Same rule as findVinculoImobiliario: "Cobrança" goes first whenever the suffix adds
            // its placeholder.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                parameters.Add("Cobrança");
            }

            parameters.Add(idVinculoImobiliario);

            // Because the WHERE tests the link ID, the left join to VINCULOIMOBILIARIO behaves
            // like an inner one: a property without that link yields no row.
            return base.Select<VinculoImobiliario>(string.Format(@"SELECT PROPRIEDADE.IDPROPRIEDADE, 
                                                                              PROPRIEDADE.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                                                              PROPRIEDADE.AREATOTAL AS PROPRIEDADE_AREATOTAL, 
                                                                              PROPRIEDADE.DISTANCIAFILIAL AS PROPRIEDADE_DISTANCIAFILIAL, 
                                                                              CIDADE.IDCIDADE AS PROPRIEDADE_IDCIDADE, 
                                                                              PARCEIRO.IDPARCEIRO,
                                                                              PARCEIRO.NOME AS NOMEPARCEIRO, 
                                                                              LOCAL.IDLOCAL, LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                                                              VI.IDVINCULOIMOBILIARIO, 
                                                                              VI.AREA, 
                                                                              VI.AREACULTIVAVEL, 
                                                                              VI.AREADAP, 
                                                                              POSSE.DATAVENDA AS POSSE_DATAVENDA, 
                                                                              ARRENDAMENTO.DATATERMINO AS ARRENDAMENTO_DATATERMINO, 
                                                                              POSSE.IDPOSSE, 
                                                                              ARRENDAMENTO.IDARRENDAMENTO, 
                                                                              VI.AREARESERVA, 
                                                                              VI.AREAPASTAGEM, 
                                                                              VI.CAPACIDADESILO AS CAPACIDADESILO, 
                                                                              VI.AREAIRRIGADA, 
                                                                              VI.NUMEROTANQUES, 
                                                                              VI.CAPACIDADETANQUES, 
                                                                              VI.FORNECEDORCOMBUSTIVEL, 
                                                                              VI.TANQUEPROPRIO, 
                                                                              VI.TANQUEBOMBEADO, 
                                                                              CASE WHEN cast(strftime('%Y', VI.DATACADASTROCROQUI) as integer) < 1900 THEN NULL ELSE VI.DATACADASTROCROQUI END AS DATACADASTROCROQUI,
                                                                              UF.IDUNIDADEFEDERATIVA AS PROPRIEDADE_IDUNIDADEFEDERATIVA, 
                                                                              LOCAL.IDCIDADE AS LOCAL_IDCIDADE, 
                                                                              {0} {1} AS LOCAL_DESCRICAO 
                                                                        FROM PROPRIEDADE
                                                                        LEFT JOIN VINCULOIMOBILIARIO VI ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                                                        LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO)
                                                                        LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO)
                                                                        LEFT JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)
                                                                        LEFT JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                                                       INNER JOIN CIDADE ON (PROPRIEDADE.IDCIDADE = CIDADE.IDCIDADE)
                                                                       INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                                       INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA) 
                                                                       WHERE IDVINCULOIMOBILIARIO = ?",
                                    exibeCNPJnoLocal ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO",
                                    ConcatenarFatCobrLocal("LOCAL")),
                                    parameters.ToArray(), string.Empty).FirstOrDefault<VinculoImobiliario>();
        }

        /// <summary>
        /// Awaitable version of findVinculoDoGrupoNaoBloqueadas with one difference:
        /// LOCAL_DESCRICAO also appends " - " and LOCAL.ENDERECO. Under standard || rules, a NULL
        /// address makes the whole description NULL.
        /// </summary>
        public async Task<VinculoImobiliario> findVinculoDoGrupoNaoBloqueadasAsync(long idVinculoImobiliario)
        {
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            List<Object> parameters = new List<object>();

            // Same placeholder rule: the billing value precedes the link ID whenever the suffix is
            // active.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                parameters.Add("Cobrança");
            }

            parameters.Add(idVinculoImobiliario);

            // Description example without a suffix: "Sede" with address "Rua 1" becomes "Sede -
            // Rua 1". With CNPJ display on, the CNPJ prefix comes first.
            string query = string.Format(@"SELECT PROPRIEDADE.IDPROPRIEDADE, 
                                                                                          PROPRIEDADE.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                                                                          PROPRIEDADE.AREATOTAL AS PROPRIEDADE_AREATOTAL, 
                                                                                          PROPRIEDADE.DISTANCIAFILIAL AS PROPRIEDADE_DISTANCIAFILIAL, 
                                                                                          CIDADE.IDCIDADE AS PROPRIEDADE_IDCIDADE, 
                                                                                          PARCEIRO.IDPARCEIRO, 
                                                                                          PARCEIRO.NOME AS NOMEPARCEIRO, 
                                                                                          LOCAL.IDLOCAL, 
                                                                                          LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                                                                          VI.IDVINCULOIMOBILIARIO, 
                                                                                          VI.AREA, 
                                                                                          VI.AREACULTIVAVEL, 
                                                                                          VI.AREADAP, 
                                                                                          POSSE.DATAVENDA AS POSSE_DATAVENDA, 
                                                                                          ARRENDAMENTO.DATATERMINO AS ARRENDAMENTO_DATATERMINO, 
                                                                                          POSSE.IDPOSSE, 
                                                                                          ARRENDAMENTO.IDARRENDAMENTO, 
                                                                                          VI.AREARESERVA, 
                                                                                          VI.AREAPASTAGEM, 
                                                                                          VI.CAPACIDADESILO AS CAPACIDADESILO, 
                                                                                          VI.AREAIRRIGADA, 
                                                                                          VI.NUMEROTANQUES, 
                                                                                          VI.CAPACIDADETANQUES, 
                                                                                          VI.FORNECEDORCOMBUSTIVEL, 
                                                                                          VI.TANQUEPROPRIO, 
                                                                                          VI.TANQUEBOMBEADO, 
                                                                                          CASE WHEN cast(strftime('%Y', VI.DATACADASTROCROQUI) as integer) < 1900 THEN NULL ELSE VI.DATACADASTROCROQUI END AS DATACADASTROCROQUI,
                                                                                          UF.IDUNIDADEFEDERATIVA AS PROPRIEDADE_IDUNIDADEFEDERATIVA, 
                                                                                          LOCAL.IDCIDADE AS LOCAL_IDCIDADE, 
                                                                                          {0} || ' - ' || LOCAL.ENDERECO {1} AS LOCAL_DESCRICAO 
                                                                                    FROM PROPRIEDADE
                                                                                    LEFT JOIN VINCULOIMOBILIARIO VI ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                                                                    LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO)
                                                                                    LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO)
                                                                                    LEFT JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)
                                                                                    LEFT JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                                                                   INNER JOIN CIDADE ON (PROPRIEDADE.IDCIDADE = CIDADE.IDCIDADE)
                                                                                   INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                                                   INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA) 
                                                                                   WHERE IDVINCULOIMOBILIARIO = ?",
                                    exibeCNPJnoLocal ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO",
                                    ConcatenarFatCobrLocal("LOCAL"));

            // Awaits the query and returns its first row, or null when there is none.
            return (await base.SelectAsync<VinculoImobiliario>(query, parameters.ToArray(), string.Empty)).FirstOrDefault();
        }

        /// <summary>
        /// Loads a property by ID with one of its links, through left joins. With several links,
        /// FirstOrDefault takes whichever row comes first, since no ORDER BY is given. A property
        /// with no link still returns a row, with the link, local and partner columns null. Here
        /// LOCAL_DESCRICAO includes " - " and the address.
        /// </summary>
        public VinculoImobiliario findPropriedadeDoGrupoNaoBloqueadas(long idPropriedade)
        {
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            List<Object> parameters = new List<object>();

            // The billing value must precede the property ID, because the suffix's placeholder
            // comes first in the text.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                parameters.Add("Cobrança");
            }

            parameters.Add(idPropriedade);

            return base.Select<VinculoImobiliario>(string.Format(@"SELECT PROPRIEDADE.IDPROPRIEDADE, 
                                                                              PROPRIEDADE.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                                                              PROPRIEDADE.AREATOTAL AS PROPRIEDADE_AREATOTAL, 
                                                                              PROPRIEDADE.DISTANCIAFILIAL AS PROPRIEDADE_DISTANCIAFILIAL, 
                                                                              CIDADE.IDCIDADE AS PROPRIEDADE_IDCIDADE,
                                                                              PARCEIRO.IDPARCEIRO,
                                                                              PARCEIRO.NOME AS NOMEPARCEIRO, 
                                                                              LOCAL.IDLOCAL, 
                                                                              LOCAL.ENDERECO AS LOCAL_ENDERECO,
                                                                              VI.IDVINCULOIMOBILIARIO, 
                                                                              VI.AREA, 
                                                                              VI.AREACULTIVAVEL, 
                                                                              VI.AREADAP, 
                                                                              POSSE.DATAVENDA AS POSSE_DATAVENDA, 
                                                                              ARRENDAMENTO.DATATERMINO AS ARRENDAMENTO_DATATERMINO,
                                                                              POSSE.IDPOSSE, 
                                                                              ARRENDAMENTO.IDARRENDAMENTO, 
                                                                              VI.AREARESERVA, 
                                                                              VI.AREAPASTAGEM, 
                                                                              VI.CAPACIDADESILO AS CAPACIDADESILO, 
                                                                              VI.AREAIRRIGADA, 
                                                                              VI.NUMEROTANQUES, 
                                                                              VI.CAPACIDADETANQUES, 
                                                                              VI.FORNECEDORCOMBUSTIVEL, 
                                                                              VI.TANQUEPROPRIO, 
                                                                              VI.TANQUEBOMBEADO, 
                                                                              CASE WHEN cast(strftime('%Y', VI.DATACADASTROCROQUI) as integer) < 1900 THEN NULL ELSE VI.DATACADASTROCROQUI END AS DATACADASTROCROQUI,
                                                                              UF.IDUNIDADEFEDERATIVA AS PROPRIEDADE_IDUNIDADEFEDERATIVA, 
                                                                              LOCAL.IDCIDADE AS LOCAL_IDCIDADE, 
                                                                              {0} || ' - ' || LOCAL.ENDERECO {1} AS LOCAL_DESCRICAO 
                                                                        FROM PROPRIEDADE
                                                                        LEFT JOIN VINCULOIMOBILIARIO VI ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                                                        LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO)
                                                                        LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO)
                                                                        LEFT JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)
                                                                        LEFT JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                                                       INNER JOIN CIDADE ON (PROPRIEDADE.IDCIDADE = CIDADE.IDCIDADE)
                                                                       INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                                       INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA) 
                                                                       WHERE PROPRIEDADE.IDPROPRIEDADE = ?",
                                    exibeCNPJnoLocal ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO",
                                    ConcatenarFatCobrLocal("LOCAL")),
                                    parameters.ToArray(), string.Empty).FirstOrDefault<VinculoImobiliario>();
        }

        /// <summary>
        /// Awaitable version of findPropriedadeDoGrupoNaoBloqueadas, except that its
        /// LOCAL_DESCRICAO has no address part, matching the form used by findVinculoImobiliario.
        /// </summary>
        public async Task<VinculoImobiliario> findPropriedadeDoGrupoNaoBloqueadasAsync(long idPropriedade)
        {
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            List<Object> parameters = new List<object>();

            // Same ordering: the billing value first when active, then the property ID.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                parameters.Add("Cobrança");
            }

            parameters.Add(idPropriedade);

            string query = string.Format(@"SELECT PROPRIEDADE.IDPROPRIEDADE, 
                                                                                          PROPRIEDADE.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                                                                          PROPRIEDADE.AREATOTAL AS PROPRIEDADE_AREATOTAL, 
                                                                                          PROPRIEDADE.DISTANCIAFILIAL AS PROPRIEDADE_DISTANCIAFILIAL, 
                                                                                          CIDADE.IDCIDADE AS PROPRIEDADE_IDCIDADE, 
                                                                                          PARCEIRO.IDPARCEIRO, 
                                                                                          PARCEIRO.NOME AS NOMEPARCEIRO, 
                                                                                          LOCAL.IDLOCAL, 
                                                                                          LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                                                                          VI.IDVINCULOIMOBILIARIO, 
                                                                                          VI.AREA, 
                                                                                          VI.AREACULTIVAVEL, 
                                                                                          VI.AREADAP, 
                                                                                          POSSE.DATAVENDA AS POSSE_DATAVENDA, 
                                                                                          ARRENDAMENTO.DATATERMINO AS ARRENDAMENTO_DATATERMINO, 
                                                                                          POSSE.IDPOSSE, 
                                                                                          ARRENDAMENTO.IDARRENDAMENTO, 
                                                                                          VI.AREARESERVA, 
                                                                                          VI.AREAPASTAGEM, 
                                                                                          VI.CAPACIDADESILO AS CAPACIDADESILO, 
                                                                                          VI.AREAIRRIGADA, 
                                                                                          VI.NUMEROTANQUES, 
                                                                                          VI.CAPACIDADETANQUES, 
                                                                                          VI.FORNECEDORCOMBUSTIVEL, 
                                                                                          VI.TANQUEPROPRIO, 
                                                                                          VI.TANQUEBOMBEADO, 
                                                                                          CASE WHEN cast(strftime('%Y', VI.DATACADASTROCROQUI) as integer) < 1900 THEN NULL ELSE VI.DATACADASTROCROQUI END AS DATACADASTROCROQUI,
                                                                                          UF.IDUNIDADEFEDERATIVA AS PROPRIEDADE_IDUNIDADEFEDERATIVA, 
                                                                                          LOCAL.IDCIDADE AS LOCAL_IDCIDADE, 
                                                                                          {0} {1} AS LOCAL_DESCRICAO 
                                                                                    FROM PROPRIEDADE
                                                                                    LEFT JOIN VINCULOIMOBILIARIO VI ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                                                                    LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO)
                                                                                    LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO)
                                                                                    LEFT JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)
                                                                                    LEFT JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                                                                   INNER JOIN CIDADE ON (PROPRIEDADE.IDCIDADE = CIDADE.IDCIDADE)
                                                                                   INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                                                   INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA) 
                                                                                   WHERE PROPRIEDADE.IDPROPRIEDADE = ?",
                                    exibeCNPJnoLocal ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO",
                                    ConcatenarFatCobrLocal("LOCAL"));

            // Awaits the rows and keeps the first, or null.
            return (await base.SelectAsync<VinculoImobiliario>(query,
                                    parameters.ToArray(), string.Empty)).FirstOrDefault<VinculoImobiliario>();
        }

        /// <summary>
        /// Sums AREA over the property's current links on active locals, optionally leaving one
        /// link out. Links 10 with 50 and 11 with 30, excluding 11, give 50. When no link matches,
        /// COALESCE makes the sum 0.
        /// </summary>
        public decimal findAreaTotalProdutores(long idPropriedade, long? idVinculoImobiliario)
        {
            object[] parameters = { idPropriedade };
            string conjurai = "";
            if (idVinculoImobiliario.HasValue)
            {
                conjurai = " AND VI.IDVINCULOIMOBILIARIO <> ? ";
                // The excluded link's placeholder follows the property one in the text, so the
                // array is rebuilt with both values in that order.
                parameters = new object[] { idPropriedade, idVinculoImobiliario.Value };
            }

            Propriedade prop = base.Select<Propriedade>(@" SELECT COALESCE(SUM(VI.AREA),0) AS VI_AREA " +
                              " FROM PROPRIEDADE " +
                                    "INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)" +
                                    "INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)" +
                                    "LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= CURRENT_DATE))" +
                                    "LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= CURRENT_DATE))" +
                              " WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) " +
                                "AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 AND VI.IDPROPRIEDADE = ? " + conjurai, parameters, "").FirstOrDefault();

            // Returns 0 when no row comes back; otherwise the summed value.
            return prop != null ? prop.vi_area.Value : 0;
        }

        /// <summary>
        /// Sums plot areas tied to the property's current links on active locals, optionally
        /// leaving one plot out. A plot tied to two current links is counted once for each link.
        /// </summary>
        public decimal findAreaTotalTalhao(long idPropriedade, long? idTalhao = null)
        {
            string conjurai = "";
            object[] parameters = { idPropriedade };
            if (idTalhao.HasValue)
            {
                conjurai = " AND TF.IDTALHAOFISICO <> ? ";
                // The rebuilt array holds the property, then the excluded plot, following the
                // text.
                parameters = new object[] { idPropriedade, (long)idTalhao };
            }
            Talhao talhao = base.Select<Talhao>(@" SELECT COALESCE(SUM(TF.AREA),0) AS AREA" +
                              " FROM TALHAOFISICO TF " +
                                "INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO)" +
                                "INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)" +
                                "INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) " +
                                "LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= current_date ))" +
                                "LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= current_date ))" +
                              " WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) AND VI.IDPROPRIEDADE = ? " + conjurai +
                              " AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 ", parameters, "").FirstOrDefault();

            // Returns 0 when no row comes back.
            return talhao != null ? talhao.area : 0;
        }

        /// <summary>
        /// Like findAreaTotalTalhao, but counts only plots with CULTIVAVEL = 1 on locals owned
        /// directly by idParceiro; subordinate partners are not included.
        /// </summary>
        public decimal findAreaCultivavelTotalTalhaoProdutor(long idPropriedade, long idParceiro, long? idTalhao = null)
        {
            string conjurai = "";
            // Here the partner placeholder precedes the property one in the text, the reverse of
            // findAreaTotalTalhaoProdutor, so the two arrays also differ in order.
            object[] parameters = { idParceiro, idPropriedade };
            if (idTalhao.HasValue)
            {
                conjurai = " AND TF.IDTALHAOFISICO <> ? ";
                parameters = new object[] { idParceiro, idPropriedade, (long)idTalhao };
            }
            Talhao talhao = base.Select<Talhao>(@" SELECT COALESCE(SUM(TF.AREA),0) AS AREA" +
                              " FROM TALHAOFISICO TF " +
                                "INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO)" +
                                "INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)" +
                                "INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL)" +
                                "LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= CURRENT_DATE))" +
                                "LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= CURRENT_DATE))" +
                              " WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) " +
                                 " AND TF.CULTIVAVEL = 1 AND LOCAL.IDPARCEIRO = ? AND VI.IDPROPRIEDADE = ? " + conjurai +
                                 " AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0", parameters, "").FirstOrDefault();

            return talhao != null ? talhao.area : 0;
        }

        /// <summary>
        /// Sums every plot of the property, cultivable or not, on current links of locals owned by
        /// idParceiro, optionally leaving one plot out.
        /// </summary>
        public decimal findAreaTotalTalhaoProdutor(long idPropriedade, long idParceiro, long? idTalhao = null)
        {
            string conjurai = "";
            // Property first, then partner, matching "VI.IDPROPRIEDADE = ? AND LOCAL.IDPARCEIRO =
            // ?".
            object[] parameters = { idPropriedade, idParceiro };
            if (idTalhao.HasValue)
            {
                conjurai = " AND TF.IDTALHAOFISICO <> ? ";
                parameters = new object[] { idPropriedade, idParceiro, (long)idTalhao };
            }
            Talhao talhao = base.Select<Talhao>(@" SELECT COALESCE(SUM(TF.AREA),0) AS AREA" +
                              " FROM TALHAOFISICO TF " +
                                "INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO)" +
                                "INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)" +
                                "INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) " +
                                "LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= current_date ))" +
                                "LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= current_date ))" +
                              " WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) AND VI.IDPROPRIEDADE = ? AND LOCAL.IDPARCEIRO = ? " + conjurai +
                            "   AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 ", parameters, "").FirstOrDefault();

            return talhao != null ? talhao.area : 0;
        }

        /// <summary>
        /// Lists every plot tied to one link, with its unit, property description and area type,
        /// ordered by name. The area-type join is a left join, so untyped plots still appear, and a
        /// null AREACROQUI comes back as 0. No possession or local-status filter applies.
        /// </summary>
        public List<Talhao> findTalhaoDoVinculoImobiliario(long idVinculoImobiliario)
        {
            object[] parameters = { idVinculoImobiliario };
            return base.Select<Talhao>(@" SELECT TALHAOFISICO.IDTALHAOFISICO AS IDTALHAO, 
                                                               TALHAOFISICO.NOME AS DESCRICAO, 
                                                               VI.IDPROPRIEDADE, 
                                                               TALHAOFISICO.AREA,
                                                               COALESCE(TALHAOFISICO.AREACROQUI,0) AS AREACROQUI,  
                                                               TALHAOFISICO.IDUNIDADEDEMEDIDA, 
                                                               UM.SIGLA AS UMA_SIGLA, 
                                                               PROPRIEDADE.DESCRICAO AS PROPRIEDADE, 
                                                               TIPODEAREA.IDTIPODEAREA AS IDTIPODEAREA, 
                                                               TIPODEAREA.DESCRICAO AS TIPO_DESCRICAO, 
                                                               TALHAOFISICO.CULTIVAVEL 
                                                       FROM TALHAOFISICO  
                                                           INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO) 
                                                           INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO) 
                                                           INNER JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                                                           INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) 
                                                           INNER JOIN UNIDADEDEMEDIDA UM ON (TALHAOFISICO.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA)
                                                           LEFT JOIN TIPODEAREA ON (TIPODEAREA.IDTIPODEAREA = TALHAOFISICO.IDTIPODEAREA)
                                                       WHERE VI.IDVINCULOIMOBILIARIO = ? ", parameters, " ORDER BY TALHAOFISICO.NOME ");
        }

        /// <summary>
        /// Loads a property by ID through left joins, without possession, lease or local-status
        /// filters. Several links yield several rows, and FirstOrDefault keeps whichever comes
        /// first. CIDADE holds "city - UF.SIGLA", and NOME_CIDADE holds the bare city name.
        /// </summary>
        public Propriedade GetPorID(long IDPropriedade)
        {
            return Select<Propriedade>(@"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE,
                                                                          PROPRIEDADE.DESCRICAO,
                                                                          VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                                                          (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE,
                                                                          PROPRIEDADE.AREATOTAL AS AREATOTAL,
                                                                          PROPRIEDADE.DISTANCIAFILIAL,
                                                                          CIDADE.IDCIDADE,
                                                                          CIDADE.DESCRICAO AS NOME_CIDADE,
                                                                          PARCEIRO.NOME AS PARCEIRO_NOME,
                                                                          PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                                                          LOCAL.ENDERECO AS LOCAL_ENDERECO,
                                                                          LOCAL.IDLOCAL AS VI_IDLOCAL,
                                                                          VINCULOIMOBILIARIO.AREA AS VI_AREA,
                                                                          VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL,
                                                                          POSSE.DATAVENDA,
                                                                          ARRENDAMENTO.DATATERMINO,
                                                                          POSSE.IDPOSSE,
                                                                          ARRENDAMENTO.IDARRENDAMENTO,
                                                                          AREADAP,
                                                                          AREAPASTAGEM,
                                                                          AREARESERVA,
                                                                          VINCULOIMOBILIARIO.CAPACIDADESILO,
                                                                          PROPRIEDADE.LATITUDE,
                                                                          PROPRIEDADE.LONGITUDE,
                                                                          PROPRIEDADE.ALTITUDE,
                                                                          PROPRIEDADE.IDRESERVATORIO,
                                                                          PROPRIEDADE.CAR
                                                            FROM PROPRIEDADE
                                                           INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                                                           INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                                            LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                                                            LEFT JOIN LOCAL ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                                                            LEFT JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                                            LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                                                            LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                                                           WHERE PROPRIEDADE.IDPROPRIEDADE = ?", IDPropriedade, "").FirstOrDefault<Propriedade>();
        }

        /// <summary>
        /// Awaitable twin of GetPorID, running the identical query through SelectAsync.
        /// </summary>
        public async Task<Propriedade> GetPorIDAsync(long IDPropriedade)
        {
            return (await this.SelectAsync<Propriedade>(@"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE,
                                                                          PROPRIEDADE.DESCRICAO,
                                                                          VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                                                          (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE,
                                                                          PROPRIEDADE.AREATOTAL AS AREATOTAL,
                                                                          PROPRIEDADE.DISTANCIAFILIAL,
                                                                          CIDADE.IDCIDADE,
                                                                          CIDADE.DESCRICAO AS NOME_CIDADE,
                                                                          PARCEIRO.NOME AS PARCEIRO_NOME,
                                                                          PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                                                          LOCAL.ENDERECO AS LOCAL_ENDERECO,
                                                                          LOCAL.IDLOCAL AS VI_IDLOCAL,
                                                                          VINCULOIMOBILIARIO.AREA AS VI_AREA,
                                                                          VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL,
                                                                          POSSE.DATAVENDA,
                                                                          ARRENDAMENTO.DATATERMINO,
                                                                          POSSE.IDPOSSE,
                                                                          ARRENDAMENTO.IDARRENDAMENTO,
                                                                          AREADAP,
                                                                          AREAPASTAGEM,
                                                                          AREARESERVA,
                                                                          VINCULOIMOBILIARIO.CAPACIDADESILO,
                                                                          PROPRIEDADE.LATITUDE,
                                                                          PROPRIEDADE.LONGITUDE,
                                                                          PROPRIEDADE.ALTITUDE,
                                                                          PROPRIEDADE.IDRESERVATORIO,
                                                                          PROPRIEDADE.CAR
                                                            FROM PROPRIEDADE
                                                           INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                                                           INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                                            LEFT JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                                                            LEFT JOIN LOCAL ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                                                            LEFT JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                                            LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                                                            LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                                                           WHERE PROPRIEDADE.IDPROPRIEDADE = ?",
                                                           IDPropriedade, "")).FirstOrDefault<Propriedade>();
        }

        /// <summary>
        /// Loads one plot with its link and property. The plot needs a link row and a local to be
        /// found here, unlike GetTalhaoFisico. With several links, the first row wins.
        /// </summary>
        public Talhao findTalhao(long idTalhao)
        {
            object[] parameters = { idTalhao };
            return base.Select<Talhao>(@"SELECT TALHAOFISICO.IDTALHAOFISICO AS IDTALHAO, 
                                                        TALHAOFISICO.NOME AS DESCRICAO,
                                                        VI.IDPROPRIEDADE,
                                                        TALHAOFISICO.AREA,
                                                        TALHAOFISICO.IDUNIDADEDEMEDIDA,
                                                        UM.SIGLA AS UMA_SIGLA,
                                                        PROPRIEDADE.DESCRICAO AS PROPRIEDADE,
                                                        TIPODEAREA.IDTIPODEAREA AS IDTIPODEAREA,
                                                        TIPODEAREA.DESCRICAO AS TIPO_DESCRICAO,
                                                        TALHAOFISICO.CULTIVAVEL,
                                                        TALHAOFISICO.AREACROQUI,
                                                        VI.IDVINCULOIMOBILIARIO
                                                    FROM TALHAOFISICO
                                                      INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON(VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                                      INNER JOIN VINCULOIMOBILIARIO VI ON(VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)
                                                      INNER JOIN PROPRIEDADE ON(PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                                                      INNER JOIN LOCAL ON(LOCAL.IDLOCAL = VI.IDLOCAL)
                                                      INNER JOIN UNIDADEDEMEDIDA UM ON(TALHAOFISICO.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA)
                                                      LEFT JOIN TIPODEAREA ON(TIPODEAREA.IDTIPODEAREA = TALHAOFISICO.IDTIPODEAREA)
                                                    WHERE TALHAOFISICO.IDTALHAOFISICO = ? ", parameters, " ").FirstOrDefault<Talhao>();
        }

        /// <summary>
        /// Lists every column of the area types in the current user's business group, sorted by
        /// description.
        /// </summary>
        public List<TipoArea> findTipoArea()
        {
            object[] parameters = { MobileContext.Instance.getIdGrupoEmpresarial() };
            return base.Select<TipoArea>(@"SELECT * FROM TIPODEAREA WHERE IDGRUPOEMPRESARIAL = ? ", parameters, " ORDER BY DESCRICAO ");
        }

        /// <summary>
        /// Deletes a plot and its link rows inside a transaction. The "has links" exception is
        /// thrown inside the try and caught there, so a plot in use and a failed delete both return
        /// false to the caller.
        /// </summary>
        public bool deleteTalhao(long idTalhao)
        {
            try
            {
                if (findTalhaoTemVinculo(idTalhao))
                {
                    throw new Exception("Registro possui vínculos e não pode ser removido.");
                }
                else
                {
                    // Link rows are deleted before the plot they point to, and Commit runs only
                    // after both deletes succeed.
                    BeginTransaction();
                    Delete("VINCULOIMOBILIARIOTALHAOFISICO", "IDTALHAOFISICO", idTalhao, true);
                    Delete("TALHAOFISICO", "IDTALHAOFISICO", idTalhao, true);
                    Commit();
                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// True when any TALHAO row references the plot through IDTALHAOFISICO; deleteTalhao
        /// refuses such plots.
        /// </summary>
        public bool findTalhaoTemVinculo(long idTalhao)
        {
            object[] parameters = { idTalhao };
            return Select<Talhao>(" SELECT IDTALHAO FROM TALHAO WHERE IDTALHAOFISICO = ? ", parameters, "").Count() > 0;
        }

        /// <summary>
        /// Changes only the name, area, type and cultivable flag; the unit and the link rows stay
        /// as they were.
        /// </summary>
        public void updateTalhao(long idTalhao, string descricao, decimal area, long? idTipoArea, decimal cultivavel)
        {
            object[] parameters = { descricao, area, idTipoArea, cultivavel, idTalhao };
            Execute("UPDATE TALHAOFISICO SET NOME = ?, AREA = ?, IDTIPODEAREA = ?, CULTIVAVEL = ? WHERE IDTALHAOFISICO = ?", parameters, true);
        }

        #region AREA CULTIVAVEL
        /// <summary>
        /// Sums cultivable area over current links on active locals of idparceiro, or of partners
        /// whose superior it is. An idpropriedade of -1 covers every property. The IDs and the TRR
        /// condition are written into the text with string.Format, so the parameter array is empty.
        /// Partner 5 with subordinate 8 adds up the areas of both partners' links.
        /// </summary>
        public decimal findAreaCultivavelDoProdutor(long idparceiro, long idpropriedade)
        {
            string condicaoTrr = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // With idpropriedade -1, the text reads "(-1 = -1 OR PROPRIEDADE.IDPROPRIEDADE = -1)",
            // which is always true; with 12 it reads "(12 = -1 OR ... = 12)", which matches only
            // property 12.
            Propriedade obj = Select<Propriedade>(string.Format(@" SELECT 
                                COALESCE(SUM(VI.AREACULTIVAVEL),0) AS VI_AREACULTIVAVEL 
                            FROM 
                                PROPRIEDADE  
                                INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) 
                                INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) 
                                INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= CURRENT_DATE)) 
                                LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= CURRENT_DATE)) 
                            WHERE
                                (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                                AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 
                                AND (PARCEIRO.IDPARCEIRO = {0} OR PARCEIRO.IDPARCEIROSUPERIOR = {0}) 
                                AND ({1} = -1 OR PROPRIEDADE.IDPROPRIEDADE = {1}) 
                                {2}", idparceiro, idpropriedade, condicaoTrr), new object[] { }, "").FirstOrDefault();

            // Starts at 0 and keeps that value when no row or a null sum comes back.
            decimal areaCultivavel = 0;

            if (obj != null)
            {
                if (obj.vi_areaCultivavel.HasValue)
                {
                    areaCultivavel = obj.vi_areaCultivavel.Value;
                }
            }

            return areaCultivavel;
        }

        /// <summary>
        /// Same sum over all properties for the partner and its subordinates. Both partner
        /// placeholders are bound to the same ID, and the TRR condition is appended when the user
        /// has regions.
        /// </summary>
        public decimal findAreaCultivavelDoProdutor(long idparceiro)
        {
            string condicaoTrr = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // ExecuteScalar returns the single summed value directly, and COALESCE makes it 0 when
            // nothing matches.
            return base.ExecuteScalar<decimal>(" SELECT COALESCE(SUM(VI.AREACULTIVAVEL),0) AS AREA_CULTIVAVEL " +
                            " FROM PROPRIEDADE  " +
                      "INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) " +
                      "INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) " +
                      "INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO" +
                       " LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= CURRENT_DATE)) " +
                       " LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= CURRENT_DATE)) " +
                           " WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) " +
                             "   AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 " +
                             " AND (PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?) " +
                             " " + condicaoTrr, new object[] { idparceiro, idparceiro });
        }

        /// <summary>
        /// Same sum as the two-argument findAreaCultivavelDoProdutor, but using placeholders and
        /// without the TRR condition. An idpropriedade of -1 makes "(? = -1 OR ...)" true, so -1
        /// sums every property while 12 sums only property 12.
        /// </summary>
        public decimal findAreaCultivavelDaPropriedade(long idparceiro, long idpropriedade)
        {
            return base.ExecuteScalar<decimal>(@" SELECT COALESCE(SUM(VI.AREACULTIVAVEL),0) AS AREA_CULTIVAVEL 
                                                            FROM PROPRIEDADE  
                                                      INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) 
                                                      INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VI.IDLOCAL) 
                                                      INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                                       LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND 
                                                                           (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= CURRENT_DATE)) 
                                                       LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND 
                                                                                  (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= CURRENT_DATE)) 
                                                           WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                                                             AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0
                                                             AND (PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)
                                                             AND (? = -1 OR PROPRIEDADE.IDPROPRIEDADE = ?) ", new object[] { idparceiro, idparceiro, idpropriedade, idpropriedade });
        }
        #endregion

        /// <summary>
        /// Lists cultivable plots (a NULL CULTIVAVEL counts as 1) of the property on active locals
        /// of the partner or its subordinates, ordered by name. The USING joins rely on the joined
        /// tables sharing the column names IDTALHAOFISICO, IDVINCULOIMOBILIARIO, IDPROPRIEDADE and
        /// IDLOCAL. Possession and lease dates are not checked.
        /// </summary>
        public List<Talhao> findTalhaoDaPropriedade(long idPropriedade, long idParceiro)
        {
            List<object> parameters = new List<object>();
            // Placeholder order: the partner twice for the OR filter, then the property twice for
            // its test.
            parameters.Add(idParceiro);
            parameters.Add(idParceiro);
            parameters.Add(idPropriedade);
            parameters.Add(idPropriedade);

            return base.Select<Talhao>(@"SELECT TF.IDTALHAOFISICO AS IDTALHAO, 
                                                             TF.NOME AS DESCRICAO, 
                                                             VI.IDPROPRIEDADE AS IDPROPRIEDADE,  
                                                             TF.AREA AS AREA,
                                                             TF.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA, 
                                                             UM.SIGLA AS UMA_SIGLA, 
                                                             P.DESCRICAO AS PROPRIEDADE,
                                                             TIPODEAREA.IDTIPODEAREA AS IDTIPODEAREA, 
                                                             TIPODEAREA.DESCRICAO AS TIPO_DESCRICAO, 
                                                             COALESCE(TF.CULTIVAVEL,1) AS CULTIVAVEL
                                                       FROM TALHAOFISICO TF
                                                      INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF USING(IDTALHAOFISICO)
                                                      INNER JOIN VINCULOIMOBILIARIO VI USING(IDVINCULOIMOBILIARIO)
                                                      INNER JOIN PROPRIEDADE P USING(IDPROPRIEDADE)
                                                      INNER JOIN LOCAL L USING(IDLOCAL)
                                                      INNER JOIN PARCEIRO PA ON (L.IDPARCEIRO = PA.IDPARCEIRO)
                                                      INNER JOIN UNIDADEDEMEDIDA UM ON TF.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
                                                       LEFT JOIN TIPODEAREA ON TIPODEAREA.IDTIPODEAREA = TF.IDTIPODEAREA
                                                      WHERE COALESCE(TF.CULTIVAVEL,1) = 1
                                                        AND (PA.IDPARCEIRO = ? OR PA.IDPARCEIROSUPERIOR = ?)
                                                        AND (? IS NULL OR P.IDPROPRIEDADE = ?) 
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO,0) = 0", parameters.ToArray(), " ORDER BY TF.NOME ");
        }

        /// <summary>
        /// Returns IDs of the partner's properties that lack latitude or longitude. Only active
        /// locals count, reached directly, through a region by city or by REGIAOLOCAL, or through a
        /// filial with ENVIAUSUARIOS = 1. Unlike findPropriedades, regions are not filtered by
        /// RESTRITO, and possession dates are not checked. A property linked through several locals
        /// can appear more than once.
        /// </summary>
        public List<long> findIdsPorParceiroSemPonto(long idParceiro, bool porUsuarioSuperior)
        {
            long idUsuario = MobileContext.Instance.getIdUsuario();
            // Four user IDs for the four UNION branches, then the partner for "P.IDPARCEIRO = ?".
            List<object> parameters = new List<object>() { idUsuario, idUsuario, idUsuario, idUsuario, idParceiro };
            string parceiroUsuario = "P.IDPARCEIRO = ?";

            // Widens the filter to partners whose IDPARCEIROSUPERIOR is idParceiro; the extra
            // placeholder needs a second copy of the ID at the end of the list.
            if (porUsuarioSuperior)
            {
                parameters.Add(idParceiro);
                parceiroUsuario = "(P.IDPARCEIRO = ? OR P.IDPARCEIROSUPERIOR = ?)";
            }
            // Rows are sorted by property description and then reduced to their IDs, keeping that
            // order.
            return Select<Propriedade>(@"SELECT PRO.IDPROPRIEDADE AS IDPROPRIEDADE
                                             FROM LOCAL LOC
                                            INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = LOC.IDPARCEIRO) 
                                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDLOCAL = LOC.IDLOCAL
                                            INNER JOIN PROPRIEDADE PRO ON PRO.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                            WHERE LOC.IDLOCAL IN (

                                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                 WHERE U.IDUSUARIO = ?
                                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                            UNION 
                                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U 
                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                 WHERE U.IDUSUARIO = ?
                                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                            UNION
                                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                 WHERE U.IDUSUARIO = ?
                                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                            UNION 
                                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                 INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                 INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                 WHERE U.IDUSUARIO = ?
                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))

                                               )

                                              AND " + parceiroUsuario + @"
                                              AND (PRO.LATITUDE IS NULL OR PRO.LONGITUDE IS NULL)", parameters.ToArray(), "ORDER BY PRO.DESCRICAO").Select(s => s.idPropriedade).ToList();
        }

        /// <summary>
        /// Loads the property of one link. The link join is an inner join, so an unknown link ID
        /// returns null. Possession and lease columns come back without date filters.
        /// </summary>
        public Propriedade GetPorIDVinculoImobiliario(long IDVinculoImobiliario)
        {
            return Select<Propriedade>(@"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE,
                                                                          PROPRIEDADE.DESCRICAO,
                                                                          VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                                                          (CIDADE.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE,
                                                                          PROPRIEDADE.AREATOTAL AS AREATOTAL,
                                                                          PROPRIEDADE.DISTANCIAFILIAL,
                                                                          CIDADE.IDCIDADE,
                                                                          CIDADE.DESCRICAO AS NOME_CIDADE,
                                                                          PARCEIRO.NOME AS PARCEIRO_NOME,
                                                                          PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                                                          LOCAL.ENDERECO AS LOCAL_ENDERECO,
                                                                          LOCAL.IDLOCAL AS VI_IDLOCAL,
                                                                          VINCULOIMOBILIARIO.AREA AS VI_AREA,
                                                                          VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL,
                                                                          POSSE.DATAVENDA,
                                                                          ARRENDAMENTO.DATATERMINO,
                                                                          POSSE.IDPOSSE,
                                                                          ARRENDAMENTO.IDARRENDAMENTO,
                                                                          AREADAP,
                                                                          AREAPASTAGEM,
                                                                          AREARESERVA,
                                                                          VINCULOIMOBILIARIO.CAPACIDADESILO,
                                                                          PROPRIEDADE.LATITUDE,
                                                                          PROPRIEDADE.LONGITUDE
                                                            FROM PROPRIEDADE
                                                           INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                                                           INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                                           INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                                                            LEFT JOIN LOCAL ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                                                            LEFT JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                                            LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                                                            LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                                                           WHERE VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = ?", IDVinculoImobiliario, "").FirstOrDefault<Propriedade>();
        }


        /// <summary>
        /// Lists the partner's properties that have a current possession or lease on active locals
        /// within SP_LOCALPORUSUARIO. Besides the partner's own locals, this includes locals of its
        /// purchase groups, reached from GRUPODECOMPRA to GRUPODECOMPRAPARCEIRO.IDLOCAL.
        /// somenteComLAtitudeLongitude keeps only properties that have both coordinates.
        /// </summary>
        public List<Propriedade> findCoordenadasPorParceiro(long idParceiro, bool somenteComLAtitudeLongitude)
        {
            List<object> parameters = new List<object>();

            long idUsuario = MobileContext.Instance.getIdUsuario();
            // The partner fills the WHERE placeholder, then three user IDs follow for the
            // placeholders in the appended text.
            parameters.Add(idParceiro);
            parameters.Add(idUsuario);
            parameters.Add(idUsuario);
            parameters.Add(idUsuario);

            string sql = string.Format(@"SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE, 
                                                PROPRIEDADE.DESCRICAO, 
                                                LOCAL.ENDERECO AS LOCAL_ENDERECO, 
                                                LOCAL.IDLOCAL AS VI_IDLOCAL, 
                                                PROPRIEDADE.LATITUDE, 
                                                PROPRIEDADE.LONGITUDE,
                                                CASE 
                                                  WHEN (SELECT COUNT(PROPRIEDADEPONTO.IDPROPRIEDADE) 
                                                          FROM PROPRIEDADEPONTO 
                                                         WHERE PROPRIEDADEPONTO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE) > 0 THEN 1
                                                  ELSE 0
                                                END AS CROQUI 
                                           FROM PARCEIRO 
                                          LEFT JOIN GRUPODECOMPRA GC ON GC.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                          LEFT JOIN GRUPODECOMPRAPARCEIRO GCP ON GCP.IDGRUPODECOMPRA = GC.IDGRUPODECOMPRA
                                          INNER JOIN LOCAL ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO OR LOCAL.IDLOCAL = GCP.IDLOCAL
                                          INNER JOIN VINCULOIMOBILIARIO ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                                          INNER JOIN PROPRIEDADE ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                                           LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                                          AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= CURRENT_DATE)
                                           LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                                                                 AND (ARRENDAMENTO.DATATERMINO IS NULL OR  DATE(ARRENDAMENTO.DATATERMINO) >= CURRENT_DATE)
                                          WHERE PARCEIRO.IDPARCEIRO = ? AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                                            {0}
                                            AND (COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0)   
                                            AND LOCAL.IDLOCAL IN ({1}) ", somenteComLAtitudeLongitude ? " AND PROPRIEDADE.LATITUDE IS NOT NULL AND PROPRIEDADE.LONGITUDE IS NOT NULL" : "", SP_LOCALPORUSUARIO);

            // The replacements run over the whole text, so any @IDUSUARIO or @IDPARCEIRO tokens
            // inside SP_LOCALPORUSUARIO also receive literal IDs.
            sql = sql.Replace("@IDUSUARIO", idUsuario.ToString());
            sql = sql.Replace("@IDPARCEIRO", idParceiro.ToString());

            // Sorted by description, without the UPPER used in the other property listings.
            return Select<Propriedade>(sql, parameters.ToArray(), "ORDER BY PROPRIEDADE.DESCRICAO");
        }

        /// <summary>
        /// Returns a property's croqui points, latitude and longitude only. No ORDER BY is given,
        /// so point order is whatever the database returns. These same rows drive the CROQUI flag
        /// in the listings.
        /// </summary>
        public List<PropriedadePonto> GetPontosCroquiPropriedade(long IDPropriedade)
        {
            return Select<PropriedadePonto>(@"SELECT LATITUDE,
                                                     LONGITUDE
                                                FROM PROPRIEDADEPONTO
                                               WHERE IDPROPRIEDADE = ?", IDPropriedade, "");
        }

        /// <summary>
        /// Reads a plot's own columns by ID, without joins, so it also finds plots not yet tied to
        /// any link; returns null when absent.
        /// </summary>
        public Talhao GetTalhaoFisico(long IDTalhaFisico)
        {
            return Select<Talhao>(@"SELECT TALHAOFISICO.IDTALHAOFISICO AS IDTALHAO, 
                                           TALHAOFISICO.NOME AS DESCRICAO, 
                                           AREA, 
                                           IDUNIDADEDEMEDIDA, 
                                           IDTIPODEAREA, 
                                           CULTIVAVEL 
                                          FROM TALHAOFISICO
                                          WHERE IDTALHAOFISICO  = ?",
                   IDTalhaFisico, "").FirstOrDefault<Talhao>();
        }

        /// <summary>
        /// Returns full plot rows of one link whose area type has AREAALOCACAOREBANHO = 1; the
        /// inner join leaves out plots without a type.
        /// </summary>
        public List<TalhaoFisico> GetTipoAreaAlocacaoRebanho(long IDVinculoImobiliario)
        {
            return Select<TalhaoFisico>(@"SELECT DISTINCT TALHAOFISICO.*
                                            FROM TALHAOFISICO
                                               INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                               INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)
                                               INNER JOIN TIPODEAREA ON (TIPODEAREA.IDTIPODEAREA = TALHAOFISICO.IDTIPODEAREA
                                                                     AND TIPODEAREA.AREAALOCACAOREBANHO = 1)
                                          WHERE VI.IDVINCULOIMOBILIARIO = ?", new object[] { IDVinculoImobiliario }, "");
        }

        #region Faturamento/Cobrança Local
        /// <summary>
        /// Reads the DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL setting on every
        /// access. The finder methods and ConcatenarFatCobrLocal each read it, and both reads must
        /// agree so that the "?" count matches the parameter list.
        /// </summary>
        private bool ConfigFaturamentoCobrancaNoLocal
        {
            get
            {
                return ConfiguracaoRepository.Instance.GetConfiguracaoBool(
                            DCConfiguracao.DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL, "1");
            }
        }

        /// <summary>
        /// Builds the SQL suffix appended to a local description, naming columns through
        /// aliasLocal. Returns "" when the setting is off. Otherwise there is no suffix when
        /// COBRANCA and FATURAMENTOENTREGA are both NULL, both 1 or both 0. When COBRANCA is 1, the
        /// suffix is " - " plus the bound "?" value, and in every other case it is " -
        /// Faturamento". COBRANCA 1 with FATURAMENTOENTREGA 0 gives " - Cobrança"; COBRANCA NULL
        /// with FATURAMENTOENTREGA 1 gives " - Faturamento".
        /// </summary>
        private string ConcatenarFatCobrLocal(string aliasLocal)
        {
            string sql = "";
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                // The fragment holds exactly one "?", so every caller must add its value to the
                // parameter list whenever this branch runs.
                sql = @" || (CASE WHEN (" + aliasLocal + @".COBRANCA IS NULL AND " + aliasLocal + @".FATURAMENTOENTREGA IS NULL)
                                                     OR (" + aliasLocal + @".COBRANCA = 1 AND " + aliasLocal + @".FATURAMENTOENTREGA = 1)
                                                     OR (" + aliasLocal + @".COBRANCA = 0 AND " + aliasLocal + @".FATURAMENTOENTREGA = 0)
                                              THEN ''
                                              ELSE CASE WHEN " + aliasLocal + @".COBRANCA = 1 
                                                        THEN ' - ' || ? 
                                                        ELSE ' - Faturamento' 
                                                   END 
                                              END)";
            }
            return sql;
        }
        #endregion

        /// <summary>
        /// True when the partner has an active type (ATIVO NULL or 1) marked USINA = 1. The scalar
        /// result is compared with exactly 1.
        /// </summary>
        public Boolean PossuiTipoUsina(Int64 idParceiro)
        {
            Object[] parameters = { idParceiro };
            if (ExecuteScalar<decimal>(@"SELECT 
				                                    COALESCE(TP.USINA, 0) AS USINA
                                                FROM
				                                    PARCEIRO P INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDPARCEIRO = P.IDPARCEIRO
                                                    INNER JOIN TIPOPARCEIRO TP ON PTP.IDTIPOPARCEIRO = TP.IDTIPOPARCEIRO
                                                WHERE 
                                                    (TP.ATIVO IS NULL OR TP.ATIVO = 1) AND
				                                    PTP.IDPARCEIRO = ? AND COALESCE(TP.USINA, 0) = 1 ;", parameters) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Lists every mill group by description, with no user or business-group filter.
        /// </summary>
        public List<Usina> findUsina()
        {
            return Select<Usina>(@"SELECT G.IDGRUPOUSINA AS IDGRUPOUSINA,
                                    G.CODIGO AS CODIGO,
                                    G.DESCRICAO AS DESCRICAO,
                                    G.DATAHORACADASTRO AS DATAHORACADASTRO,
                                    G.IDUSUARIO AS IDUSUARIO
                               FROM
                                    GRUPOUSINA G
                              ORDER BY G.DESCRICAO ");
        }

        /// <summary>
        /// Returns a property's mill-group row, with the group description as USINA, or null when
        /// there is none. The property ID is written into the text, and GROUP BY IDPROPRIEDADE
        /// folds the result to a single row.
        /// </summary>
        public GrupoUsina findGrupoUsina(Int64 idPropriedade)
        {
            return Select<GrupoUsina>(String.Format(@"SELECT 
                                                P.IDPROPRIEDADEGRUPOUSINA AS IDPROPRIEDADEGRUPOUSINA,
                                                P.IDPROPRIEDADE AS IDPROPRIEDADE,
                                                P.IDGRUPOUSINA AS IDGRUPOUSINA,
                                                P.AREATOTAL AS AREATOTAL,
                                                P.AREAUSINA AS AREAUSINA,
                                                P.AREAFORNECEDORESCANA AS AREAFORNECEDORESCANA,
                                                P.NUMEROFORNECEDORESCANA AS NUMEROFORNECEDORESCANA,
                                                P.MOAGEMANUAL AS MOAGEMANUAL,
                                                P.PRODUCAOETANOL AS PRODUCAOETANOL,
                                                P.PRODUCAOETANOLANIDRO AS PRODUCAOETANOLANIDRO,
                                                P.PRODUCAOETANOLHIDRATADO AS PRODUCAOETANOLHIDRATADO,
                                                P.PRODUCAOACUCAR AS PRODUCAOACUCAR,
                                                P.PRODUCAOACUCARTON AS PRODUCAOACUCARTON,
                                                P.GERACAOENERGIA AS GERACAOENERGIA,
                                                P.GERACAOENERGIAKWS AS GERACAOENERGIAKWS,
                                                P.DATAHORACADASTRO AS DATAHORACADASTRO,
                                                P.IDUSUARIO AS IDUSUARIO,
                                                GRUPOUSINA.DESCRICAO as USINA
                               	            FROM 
                               		            PROPRIEDADE PP INNER JOIN PROPRIEDADEGRUPOUSINA P 
                                	            INNER JOIN GRUPOUSINA ON P.IDGRUPOUSINA = GRUPOUSINA.IDGRUPOUSINA
                               	            WHERE 
                               		            P.IDPROPRIEDADE = {0} 
                               	            GROUP BY 
                               		            P.IDPROPRIEDADE
                              	            ORDER BY 
                              		            P.IDPROPRIEDADEGRUPOUSINA ", idPropriedade)).FirstOrDefault<GrupoUsina>();
        }

        /// <summary>
        /// Creates the property's mill-group row with an ID from the PROPRIEDADEGRUPOUSINA sequence
        /// and returns that ID. The three booleans are stored as 1 or 0, nullable amounts are
        /// stored as given, and the current time and user are recorded. A 0 ID throws before
        /// inserting.
        /// </summary>
        public Int64? insertPropriedadeGrupoUsina(Int64 idPropriedade, Int64 idGrupoUsina, decimal areaTotal,
            decimal areaUsina, decimal areaFornecedoresCana, decimal numeroFornecedoresCana, decimal MoagemAnual,
            Boolean producaoEtanol, decimal? producaoEtanolAnidro, decimal? producaoEtanolHidratado,
            Boolean producaoAcucar, decimal? producaoAcucarTon, Boolean geracaoEnergia, decimal? geracaoEnergiaKws)
        {
            Int64 idPropriedadeGrupoUsina = DralaTra.getInstance().getNextID("PROPRIEDADEGRUPOUSINA");
            if (idPropriedadeGrupoUsina.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                Object[] args = { idPropriedadeGrupoUsina, idPropriedade, idGrupoUsina, areaTotal,
                                  areaUsina, areaFornecedoresCana, numeroFornecedoresCana, MoagemAnual,
                                  producaoEtanol ? 1 : 0, producaoEtanolAnidro, producaoEtanolHidratado,
                                  producaoAcucar ? 1 : 0, producaoAcucarTon, geracaoEnergia ? 1 : 0,
                                  geracaoEnergiaKws, Contexto.Instance.DataHoraAtual, MobileContext.Instance.getIdUsuario() };

                Insert(@" INSERT INTO PROPRIEDADEGRUPOUSINA ( IDPROPRIEDADEGRUPOUSINA, IDPROPRIEDADE, IDGRUPOUSINA, AREATOTAL, AREAUSINA, AREAFORNECEDORESCANA, NUMEROFORNECEDORESCANA, MOAGEMANUAL, PRODUCAOETANOL, PRODUCAOETANOLANIDRO, 
                                                          PRODUCAOETANOLHIDRATADO, PRODUCAOACUCAR, PRODUCAOACUCARTON, GERACAOENERGIA, GERACAOENERGIAKWS, DATAHORACADASTRO, IDUSUARIO)
                                                                VALUES (? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ) ", args, true);
                return idPropriedadeGrupoUsina;
            }
        }

        /// <summary>
        /// Updates the mill-group row by its own ID, leaving IDPROPRIEDADE, the registration time
        /// and the user unchanged; returns true when a row changed.
        /// </summary>
        public bool updatePropriedadeGrupoUsina(Int64 idPropriedadeGrupoUsina, Int64 idGrupoUsina, decimal areaTotal,
            decimal areaUsina, decimal areaFornecedoresCana, decimal numeroFornecedoresCana, decimal MoagemAnual,
            Boolean producaoEtanol, decimal? producaoEtanolAnidro, decimal? producaoEtanolHidratado,
            Boolean producaoAcucar, decimal? producaoAcucarTon, Boolean geracaoEnergia, decimal? geracaoEnergiaKws)
        {
            object[] args = { idGrupoUsina, areaTotal,
                                  areaUsina, areaFornecedoresCana, numeroFornecedoresCana, MoagemAnual,
                                  producaoEtanol ? 1 : 0, producaoEtanolAnidro, producaoEtanolHidratado,
                                  producaoAcucar ? 1 : 0, producaoAcucarTon, geracaoEnergia ? 1 : 0, geracaoEnergiaKws, idPropriedadeGrupoUsina };

            int res = Execute("UPDATE PROPRIEDADEGRUPOUSINA SET IDGRUPOUSINA = ?, AREATOTAL = ?, AREAUSINA = ?, AREAFORNECEDORESCANA = ?, NUMEROFORNECEDORESCANA = ?, MOAGEMANUAL = ?, PRODUCAOETANOL = ?, PRODUCAOETANOLANIDRO = ?, " +
                              @"PRODUCAOETANOLHIDRATADO = ?, PRODUCAOACUCAR = ?, PRODUCAOACUCARTON = ?, GERACAOENERGIA = ?, GERACAOENERGIAKWS = ? WHERE IDPROPRIEDADEGRUPOUSINA = ? ", args, true);

            return res > 0;
        }

        /// <summary>
        /// Writes a history snapshot of the mill-group values, with an ID from the
        /// PROPRIEDADEGRUPOUSINAHISTORICO sequence and stamped with the current time and user. Its
        /// 18 values follow the column list in order.
        /// </summary>
        public Int64? insertPropriedadeGrupoUsinaHistorico(Int64 idPropriedadeGrupoUsina, Int64 idPropriedade, Int64 idGrupoUsina, decimal areaTotal,
            decimal areaUsina, decimal areaFornecedoresCana, decimal numeroFornecedoresCana, decimal MoagemAnual,
            Boolean producaoEtanol, decimal? producaoEtanolAnidro, decimal? producaoEtanolHidratado,
            Boolean producaoAcucar, decimal? producaoAcucarTon, Boolean geracaoEnergia, decimal? geracaoEnergiaKws)
        {
            Int64 idPropriedadeGrupoUsinaHistorico = DralaTra.getInstance().getNextID("PROPRIEDADEGRUPOUSINAHISTORICO");
            if (idPropriedadeGrupoUsina.Equals(0L))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }
            else
            {
                Object[] args = { idPropriedadeGrupoUsinaHistorico, idPropriedadeGrupoUsina, idPropriedade, idGrupoUsina, areaTotal,
                                  areaUsina, areaFornecedoresCana, numeroFornecedoresCana, MoagemAnual,
                                  producaoEtanol ? 1 : 0, producaoEtanolAnidro, producaoEtanolHidratado,
                                  producaoAcucar ? 1 : 0, producaoAcucarTon, geracaoEnergia ? 1 : 0, geracaoEnergiaKws,
                                  Contexto.Instance.DataHoraAtual, MobileContext.Instance.getIdUsuario() };

                Insert(@" INSERT INTO PROPRIEDADEGRUPOUSINAHISTORICO (IDPROPRIEDADEGRUPOUSINAHISTORICO, IDPROPRIEDADEGRUPOUSINA, IDPROPRIEDADE, IDGRUPOUSINA, AREATOTAL, AREAUSINA, AREAFORNECEDORESCANA, NUMEROFORNECEDORESCANA, MOAGEMANUAL, PRODUCAOETANOL, PRODUCAOETANOLANIDRO, 
                                                          PRODUCAOETANOLHIDRATADO, PRODUCAOACUCAR, PRODUCAOACUCARTON, GERACAOENERGIA, GERACAOENERGIAKWS, DATAHORACADASTRO, IDUSUARIO)
                                                                VALUES (?, ? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ,? ) ", args, true);
                return idPropriedadeGrupoUsina;
            }
        }

        /// <summary>
        /// True when the partner's same active local already has another link, apart from
        /// IDVinculoImobiliario, that is still in force. In force means the possession sale date,
        /// or the lease end date when there is no possession date, is NULL or today or later. A
        /// link with neither row also counts, since both dates are then NULL. The IDs are written
        /// into the text with String.Format.
        /// </summary>
        public Boolean ExisteLocalPropriedade(Int64 IDLocal, Int64 IDParceiro, Int64 IDVinculoImobiliario)
        {
            if (base.ExecuteScalar<Int32>(String.Format(@"SELECT COUNT(VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO) AS QUANTIDADE
                               FROM VINCULOIMOBILIARIO
                              INNER JOIN LOCAL ON (VINCULOIMOBILIARIO.IDLOCAL = LOCAL.IDLOCAL)
                               LEFT JOIN POSSE ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = POSSE.IDPOSSE
                               LEFT JOIN ARRENDAMENTO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = ARRENDAMENTO.IDARRENDAMENTO
                              WHERE VINCULOIMOBILIARIO.IDLOCAL = {0}
                                AND COALESCE(LOCAL.ATIVO, 1) = 1 AND COALESCE(LOCAL.ELIMINADO,0) = 0
                                AND LOCAL.IDPARCEIRO = {1}
                                AND VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO <> {2}
                                AND (CASE 
                                       WHEN COALESCE(POSSE.DATAVENDA, ARRENDAMENTO.DATATERMINO) IS NULL THEN 1 
                                       ELSE
                                         CASE 
                                           WHEN COALESCE(POSSE.DATAVENDA, ARRENDAMENTO.DATATERMINO) >= CURRENT_DATE THEN 1 
                                           ELSE 0
                                         END
                                     END) = 1", IDLocal, IDParceiro, IDVinculoImobiliario), null, "") > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
            /// <summary>
        /// Removes the links of one plot (TALHAOFISICO) to property links.
        /// </summary>
        public bool deleteVinculoImobiliarioTalhao(long idTalhao)
        {
            // Removes only the link rows and leaves the TALHAOFISICO row in place, whereas
            // deleteTalhao removes both.
            return Delete("VINCULOIMOBILIARIOTALHAOFISICO", "IDTALHAOFISICO", idTalhao, true);
        }

        /// <summary>
        /// Properties in which the partner has planting plans (plans of the partner's visits, through
        /// the plan's plot and the plot's property link), by description.
        /// </summary>
        public List<Propriedade> findPropriedadesDoPlanoPlantio(long idParceiro)
        {
            // DISTINCT PROPRIEDADE.* returns each property once, however many plans point at it.
            // Local status and possession dates are not checked.
            return Select<Propriedade>(@"SELECT DISTINCT PROPRIEDADE.*
                                           FROM ATENDIMENTO
                                          INNER JOIN TALHAO ON TALHAO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                          INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO
                                          INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                                          INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                          WHERE ATENDIMENTO.IDPARCEIRO = ?
                                          ORDER BY PROPRIEDADE.DESCRICAO", new object[] { idParceiro });
        }
    }
}
