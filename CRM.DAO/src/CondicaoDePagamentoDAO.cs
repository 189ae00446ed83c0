/*
 * Reads payment conditions (CondicaoDePagamento), their installment rows and per-safra due-date
 * limits with parameterized SQL. Every method follows the same sequence: create a query bound to
 * the inherited TransactionDB through Contexto.Util.SQLQueryNewInstance, assign the SQL text, fill
 * named parameters through ParamByName, then map rows with Open or OpenFirstOrDefault before the
 * using block disposes the query. Most queries read IDUsuario, IDFilial and IDGrupoEmpresarial
 * from Contexto.Instance when they are called, so that session state must be filled before these
 * methods run. The two searches for a user's conditions build the allowed set from price-table
 * links joined through user, region, filial and local tables, each kept only while valid on the
 * current date.
 */
using CRM.Entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Query-only data access for CondicaoDePagamento; the mapping between entity properties and
    /// columns comes from the AbstractDAO base, through GetStringPersistableAttributes.
    /// </summary>
    public class CondicaoDePagamentoDAO : AbstractDAO<CondicaoDePagamento>
    {
        /// <summary>
        /// Both arguments are optional and go straight to the base class; every query below is
        /// created on the TransactionDB held there, so passing one runs these reads inside that
        /// transaction.
        /// </summary>
        public CondicaoDePagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Searches conditions valid today whose description contains q, with no user, filial or
        /// IDGrupoEmpresarial filter, and returns every match as a list.
        /// </summary>
        public List<CondicaoDePagamento> GetCondicoesPagamento(string q)
        {
            // The column list comes from the base class, so it tracks the entity's persistable
            // properties. A null DATAFIMVIGENCIA is replaced by CURRENT_DATE, which makes a
            // condition with no end date count as valid from its start onward. A null
            // DATAINICIOVIGENCIA makes BETWEEN yield null, so such rows are excluded.
            var sql = @"SELECT " + this.GetStringPersistableAttributes() + @" 
                                FROM CONDICAODEPAGAMENTO 
                                WHERE CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE) AND DESCRICAO ILIKE @Q";

            // The using block disposes the query even when Open throws.
            using (var query = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                query.SQL = sql;

                // Wrapping q in percent signs turns ILIKE into a case-insensitive "contains" test:
                // q = "30" becomes "%30%" and matches "30/60 DIAS". In C# a null q concatenates as
                // an empty string, giving "%%", which matches every non-null description. Any % or
                // _ typed inside q still acts as a wildcard.
                query.ParamByName["Q"] = "%" + q + "%";

                return query.Open<CondicaoDePagamento>();
            }
        }

        /// <summary>
        /// Lists the conditions the session user may use today, with each row's average term and
        /// first due date computed for dataAtendimento. restringeFilial = true keeps only
        /// conditions linked to the session filial through PERFILUSUARIOFILIALWEB. false also
        /// admits links by user, region, the billing local, the local's region and the local's city
        /// region. IDLocalFaturamento only affects those local-based branches.
        /// </summary>
        public List<CondicaoDePagamento> findCondicaoDePagamento(DateTime? dataAtendimento, long? IDLocalFaturamento, bool restringeFilial = false)
        {
            // Extra branches of the IN subquery, spliced in only when restringeFilial is false.
            // The text starts with UNION so it continues the filial SELECT inside the same
            // parentheses. The first two branches link price tables to the user directly or
            // through the user's regions. The other three require the link's local to equal
            // @IDLOCALFATURAMENTO, either as a local of the user, as a local of one of the user's
            // regions, or as a local whose city belongs to one of the user's regions. The two
            // branches that join LOCAL also require it to be active (null ATIVO counts as 1) and
            // not ELIMINADO.
            var sqlFilial = @"UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOUSUARIO CTU
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                              WHERE CTU.IDUSUARIO = @IDUSUARIO
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                             UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOREGIAO CTR
                                              INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                              WHERE U.IDUSUARIO = @IDUSUARIO
                                                AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                             UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOLOCAL CTL
                                              INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                              WHERE U.IDUSUARIO = @IDUSUARIO
                                                AND UL.IDLOCAL = @IDLOCALFATURAMENTO
                                                AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                             UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOLOCAL CTL
                                              INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                              INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                              INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                              WHERE U.IDUSUARIO = @IDUSUARIO
                                                AND L.IDLOCAL = @IDLOCALFATURAMENTO
                                                AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                             UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOLOCAL CTL
                                              INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                              INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                              INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                              WHERE U.IDUSUARIO = @IDUSUARIO
                                                AND L.IDLOCAL = @IDLOCALFATURAMENTO
                                                AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))";

            var sql = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO,
                                           CP.CODIGO,
                                           CP.DESCRICAO,
                                           CP.DATAINICIOVIGENCIA,
                                           CP.DATAFIMVIGENCIA,
                                           CP.IDTIPODOCUMENTOCOBRANCA,
                                           CP.DOCUMENTOCOBRANCAFIXO,
                                           CP.TOLERANCIADIASDEVENCIMENTO,
                                           CP.NUMEROPARCELASFIXO,
                                           CP.VALORPARCELASFIXO,
                                           CP.DESCONTODEANTECIPACAO,
                                           CP.ACRESCIMODEPOSTERGACAO,
                                           CP.CALCULOCOMPOSTOANTECIPACAO,
                                           CP.CALCULOCOMPOSTOPOSTERGACAO,
                                           CP.PERCENTUALCORRECAO,
                                           CP.PONTUALIDADEDESCONTO,
                                           CP.CALCULOCOMERCIALANTECIPACAO,
                                           CP.PRAZOMAXIMO,
                                           CP.PONTUALIDADEDESCONTO,
                                           CP.PRAZOINICIALCOBRANCAJUROS,
                                           CP.JUROSSOBREPRAZOMEDIO,
                                           CP.JUROSDISTRIBUIDOS,
                                           CAST(AVG(COALESCE(PC.DIASDEVENCIMENTO, (JULIANDAY(PC.DATAVENCIMENTO) - JULIANDAY(DATE(@DATAATENDIMENTO))))) AS NUMERIC(6,0)) AS PRAZOMEDIO,
                                           CP.REPROCESSARPRECOBASEVENCIMENTOS,
                                           MIN(COALESCE(PC.DATAVENCIMENTO, DATE(JULIANDAY(DATE(@DATAATENDIMENTO)) + (PC.DIASDEVENCIMENTO || ' DAY')))) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                           CP.PERMITENAOAPLICARJUROS,
                                           CP.FINANCIAMENTOOBRIGATORIO
                             FROM CONDICAODEPAGAMENTO CP
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDCONDICAODEPAGAMENTO)
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                            WHERE CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              AND CURRENT_DATE BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = @IDUSUARIO) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = @IDUSUARIO
                                                                   AND UF.IDFILIAL = @IDFILIAL
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                 " + (restringeFilial ? "" : sqlFilial) + @"

                              )
                              AND (@DATAATENDIMENTO IS NULL OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                              FROM PRAZOCONDICAODEPAGAMENTO
                                                             WHERE DATAVENCIMENTO IS NOT NULL
                                                               AND DATE(DATAVENCIMENTO) < @DATAATENDIMENTO
                                                               AND IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO))
                            GROUP BY CP.IDCONDICAODEPAGAMENTO,
                                     CP.CODIGO,
                                     CP.DESCRICAO,
                                     CP.DATAINICIOVIGENCIA,
                                     CP.DATAFIMVIGENCIA,
                                     CP.IDTIPODOCUMENTOCOBRANCA,
                                     CP.DOCUMENTOCOBRANCAFIXO,
                                     CP.TOLERANCIADIASDEVENCIMENTO,
                                     CP.NUMEROPARCELASFIXO,
                                     CP.VALORPARCELASFIXO,
                                     CP.DESCONTODEANTECIPACAO,
                                     CP.ACRESCIMODEPOSTERGACAO,
                                     COALESCE(CP.CALCULOCOMPOSTOANTECIPACAO, 0),
                                     COALESCE(CP.CALCULOCOMPOSTOPOSTERGACAO, 0),
                                     CP.PERCENTUALCORRECAO,
                                     CP.PONTUALIDADEDESCONTO,
                                     CP.CALCULOCOMERCIALANTECIPACAO,
                                     CP.PRAZOMAXIMO,
                                     CP.PERCENTUALCORRECAO,
                                     CP.PONTUALIDADEDESCONTO,
                                     CP.PRAZOINICIALCOBRANCAJUROS,
                                     CP.JUROSSOBREPRAZOMEDIO,
                                     CP.JUROSDISTRIBUIDOS,
                                     COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0),
                                     CP.PERMITENAOAPLICARJUROS";

            // One query object serves the whole statement; all five named parameters must be set
            // before Open runs it.
            using (var query = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                query.SQL = sql;

                // A null dataAtendimento enables the "@DATAATENDIMENTO IS NULL" shortcut, so no
                // condition is dropped for having a fixed due date in the past.
                query.ParamByName["DATAATENDIMENTO"] = dataAtendimento;
                // The user always comes from the session here, unlike
                // findCondicaoDePagamentoPadraoPorUsuario, which accepts an override.
                query.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // A null billing local is sent as -1, so the three local-based UNION branches
                // match only a local whose IDLOCAL is -1.
                query.ParamByName["IDLOCALFATURAMENTO"] = IDLocalFaturamento ?? -1;
                // IDFilial limits the filial branch, which is the only branch left when
                // restringeFilial is true.
                query.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                query.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return query.Open<CondicaoDePagamento>();
            }
        }

        /// <summary>
        /// Lists conditions valid today for idUsuario, or for the session user when idUsuario is
        /// null, whose description matches descricao, with PRAZOMEDIO and
        /// DATAVENCIMENTOPRIMEIRAPARCELA computed as in findCondicaoDePagamento. The allowed
        /// price-table links always include the user, region, USUARIOFILIAL and USUARIOLOCAL
        /// branches, and no billing-local parameter narrows them.
        /// </summary>
        public List<CondicaoDePagamento> findCondicaoDePagamentoPadraoPorUsuario(long? idUsuario, string descricao, DateTime? dataAtendimento)
        {
            // Unlike findCondicaoDePagamento, validity dates are compared without DATE(), and the
            // calculation flags and REPROCESSARPRECOBASEVENCIMENTOS are returned as 0 when null.
            // The filial branch joins USUARIOFILIAL for the given user and the session filial. The
            // local branch takes every active, non-ELIMINADO local linked to the user through
            // USUARIOLOCAL, whatever local is billing. As in the other search, the inner join to
            // PRAZOCONDICAODEPAGAMENTO drops conditions without installments, and the NOT EXISTS
            // test removes those with a fixed due date before @DATAATENDIMENTO, unless that date
            // is null.
            var sql = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, 
                               	           CP.CODIGO AS CODIGO,
                               	           CP.DESCRICAO AS DESCRICAO,
                                	       CP.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                	       CP.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                	       CP.IDTIPODOCUMENTOCOBRANCA AS IDTIPODOCUMENTOCOBRANCA, 
                                	       CP.DOCUMENTOCOBRANCAFIXO AS DOCUMENTOCOBRANCAFIXO,
                                	       CP.TOLERANCIADIASDEVENCIMENTO AS TOLERANCIADIASDEVENCIMENTO,
                                	       CP.NUMEROPARCELASFIXO AS NUMEROPARCELASFIXO,   
                                	       CP.VALORPARCELASFIXO AS VALORPARCELASFIXO,
                                	       CP.DESCONTODEANTECIPACAO AS DESCONTODEANTECIPACAO,
                                	       CP.ACRESCIMODEPOSTERGACAO As ACRESCIMODEPOSTERGACAO, 
                                	       COALESCE(CP.CALCULOCOMPOSTOANTECIPACAO, 0) AS CALCULOCOMPOSTOANTECIPACAO,
                                	       COALESCE(CP.CALCULOCOMPOSTOPOSTERGACAO, 0) AS CALCULOCOMPOSTOPOSTERGACAO,
                                	       CP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                	       CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.CALCULOCOMERCIALANTECIPACAO,
                                	       CP.PRAZOMAXIMO AS PRAZOMAXIMO,
                                           CP.PRAZOINICIALCOBRANCAJUROS AS PRAZOINICIALCOBRANCAJUROS,
                                           CP.JUROSSOBREPRAZOMEDIO,
                                           CP.JUROSDISTRIBUIDOS,
                                	       CAST(AVG(COALESCE(PC.DIASDEVENCIMENTO, (JULIANDAY(PC.DATAVENCIMENTO) - JULIANDAY(DATE(@DATAATENDIMENTO))))) AS NUMERIC(6,0)) AS PRAZOMEDIO,
                                           COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0) AS REPROCESSARPRECOBASEVENCIMENTOS,
                                           MIN(COALESCE(PC.DATAVENCIMENTO, DATE(JULIANDAY(DATE(@DATAATENDIMENTO)) + (PC.DIASDEVENCIMENTO || ' DAY')))) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                           CP.PERMITENAOAPLICARJUROS
                             FROM CONDICAODEPAGAMENTO CP 
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDCONDICAODEPAGAMENTO) 
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                            WHERE CP.DESCRICAO LIKE @DESCRICAO AND CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              AND CURRENT_DATE BETWEEN CP.DATAINICIOVIGENCIA AND COALESCE(CP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = @IDUSUARIO
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = @IDUSUARIO
                                                                   AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = @IDUSUARIO
                                                                   AND UF.IDFILIAL = @IDFILIAL
                                                                   AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = @IDUSUARIO
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                               )
                              AND (@DATAATENDIMENTO IS NULL OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                		                      FROM PRAZOCONDICAODEPAGAMENTO
                                	                         WHERE DATAVENCIMENTO IS NOT NULL
                                		                       AND DATE(DATAVENCIMENTO) < @DATAATENDIMENTO
                                		                       AND IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO))
                            GROUP BY CP.IDCONDICAODEPAGAMENTO, 
                                     CP.CODIGO,
                                     CP.DESCRICAO,
                                     CP.DATAINICIOVIGENCIA,
                                     CP.DATAFIMVIGENCIA,
                                     CP.IDTIPODOCUMENTOCOBRANCA, 
                                     CP.DOCUMENTOCOBRANCAFIXO,
                                     CP.TOLERANCIADIASDEVENCIMENTO,
                                     CP.NUMEROPARCELASFIXO,   
                                     CP.VALORPARCELASFIXO,
                                     CP.DESCONTODEANTECIPACAO,
                                     CP.ACRESCIMODEPOSTERGACAO, 
                                     COALESCE(CP.CALCULOCOMPOSTOANTECIPACAO, 0),
                                     COALESCE(CP.CALCULOCOMPOSTOPOSTERGACAO, 0),
                                     CP.PERCENTUALCORRECAO,
                                     CP.PONTUALIDADEDESCONTO,
                                     CP.CALCULOCOMERCIALANTECIPACAO,
                                     CP.PRAZOMAXIMO,
                                     CP.PRAZOINICIALCOBRANCAJUROS,
                                     CP.JUROSSOBREPRAZOMEDIO,
                                     CP.JUROSDISTRIBUIDOS,
                                     COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0),
                                     CP.PERMITENAOAPLICARJUROS";

            using (var query = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                query.SQL = sql;

                query.ParamByName["DATAATENDIMENTO"] = dataAtendimento;
                // descricao goes to LIKE unchanged, so the caller supplies any wildcards. "A
                // VISTA" matches only that exact text, while "%VISTA%" matches it anywhere.
                query.ParamByName["DESCRICAO"] = descricao;
                // The fallback lets callers pass null to search for the logged-in user.
                query.ParamByName["IDUSUARIO"] = idUsuario ?? Contexto.Instance.IDUsuario;
                query.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                query.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                return query.Open<CondicaoDePagamento>();
            }
        }

        /// <summary>
        /// Loads one condition of the session IDGrupoEmpresarial together with its
        /// TIPODOCUMENTOCOBRANCA description, a VIGENTE flag and PRAZOMEDIO. The default -1
        /// disables the id filter, so the first row the database returns for the group is used, and
        /// the query has no ORDER BY to fix which row that is.
        /// </summary>
        public CondicaoDePagamento GetCondicaoDePagamento(long IDCondicaoDePagamento = -1)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The LEFT JOIN keeps a condition that has no document type, and
                // TIPODOCUMENTOCOBRANCA is then null. VIGENTE treats a missing start or end date
                // as open: null start with end yesterday gives false, both null gives true.
                // PRAZOMEDIO is measured from today rather than from an attendance date. A fixed
                // due date 10 days ahead plus an installment of 20 days averages 15. A condition
                // with no installments gets a null PRAZOMEDIO.
                query.SQL = @"SELECT " + this.GetStringPersistableAttributes("CDP") + @",
                                     TDC.DESCRICAO TIPODOCUMENTOCOBRANCA, 
                                     CURRENT_DATE BETWEEN COALESCE(CDP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CDP.DATAFIMVIGENCIA, CURRENT_DATE) VIGENTE,
                                     (SELECT CAST(AVG(COALESCE(DIASDEVENCIMENTO, DATAVENCIMENTO - CURRENT_DATE)) AS NUMERIC(16,0))
                                        FROM PRAZOCONDICAODEPAGAMENTO
                                       WHERE IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO) PRAZOMEDIO
                                FROM CONDICAODEPAGAMENTO CDP
                                LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON TDC.IDTIPODOCUMENTOCOBRANCA = CDP.IDTIPODOCUMENTOCOBRANCA 
                               WHERE (CDP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO OR @IDCONDICAODEPAGAMENTO = -1)
                                 AND CDP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                // When the caller passes -1, the comparison "@IDCONDICAODEPAGAMENTO = -1" is true,
                // so every condition of the group qualifies.
                query.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                query.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                // At most the first mapped row is returned; more rows are never read into the
                // result.
                return query.OpenFirstOrDefault<CondicaoDePagamento>();
            }
        }

        /// <summary>
        /// Async form of GetCondicaoDePagamento with the same SQL, parameters and -1 behaviour; the
        /// query is disposed only after the awaited read completes.
        /// </summary>
        public async Task<CondicaoDePagamento> GetCondicaoDePagamentoAsync(long IDCondicaoDePagamento = -1)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("CDP") + @",
                                     TDC.DESCRICAO TIPODOCUMENTOCOBRANCA, 
                                     CURRENT_DATE BETWEEN COALESCE(CDP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CDP.DATAFIMVIGENCIA, CURRENT_DATE) VIGENTE,
                                     (SELECT CAST(AVG(COALESCE(DIASDEVENCIMENTO, DATAVENCIMENTO - CURRENT_DATE)) AS NUMERIC(16,0))
                                        FROM PRAZOCONDICAODEPAGAMENTO
                                       WHERE IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO) PRAZOMEDIO
                                FROM CONDICAODEPAGAMENTO CDP
                                LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON TDC.IDTIPODOCUMENTOCOBRANCA = CDP.IDTIPODOCUMENTOCOBRANCA 
                               WHERE (CDP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO OR @IDCONDICAODEPAGAMENTO = -1)
                                 AND CDP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return await oSQL.OpenFirstOrDefaultAsync<CondicaoDePagamento>(false);
            }
        }

        /// <summary>
        /// Reads only the anticipation discount, postponement surcharge and their
        /// compound-calculation flags for one condition. Every other property of the returned
        /// entity keeps its default value. No IDGrupoEmpresarial filter applies, so any id is
        /// found.
        /// </summary>
        public CondicaoDePagamento GetPostergacaoAntecipacao(long idCondicaoDePagamento)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DISTINCT cannot return more than one row per id here because no join multiplies
                // rows.
                query.SQL = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO,
                                            CP.DESCONTODEANTECIPACAO,
                                            CP.ACRESCIMODEPOSTERGACAO,
                                            CP.CALCULOCOMPOSTOANTECIPACAO,
                                            CP.CALCULOCOMPOSTOPOSTERGACAO
                             FROM CONDICAODEPAGAMENTO CP WHERE CP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO";

                query.ParamByName["IDCONDICAODEPAGAMENTO"] = idCondicaoDePagamento;

                return query.OpenFirstOrDefault<CondicaoDePagamento>();
            }
        }

        /// <summary>
        /// Returns one installment of a condition. With the default -1, the id test is bypassed and
        /// ORDER BY PARCELA ASC with LIMIT 1 selects the lowest-numbered installment: PARCELA
        /// values 3, 1 and 2 yield the row with PARCELA 1. With a specific id, a row comes back
        /// only if that installment belongs to IDCondicaoDePagamento.
        /// </summary>
        public PrazoCondicaoDePagamento GetPrazoCondicaoDePagamento(long IDCondicaoDePagamento, long IDPrazoCondicaoDePagamento = -1)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // DATAVENCIMENTO is listed twice; both columns carry the same value.
                query.SQL = @"SELECT IDPRAZOCONDICAODEPAGAMENTO, 
                                    IDCONDICAODEPAGAMENTO, 
                                    PARCELA, 
                                    DIASDEVENCIMENTO, 
                                    DATAVENCIMENTO, 
                                    CHAVEERP,
                                    DATAVENCIMENTO
                               FROM PRAZOCONDICAODEPAGAMENTO
                              WHERE IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND (IDPRAZOCONDICAODEPAGAMENTO = @IDPRAZOCONDICAODEPAGAMENTO OR @IDPRAZOCONDICAODEPAGAMENTO = -1)
                              ORDER BY PARCELA ASC
                                LIMIT 1";

                query.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                // -1 selects "first installment" mode through the "@IDPRAZOCONDICAODEPAGAMENTO =
                // -1" branch.
                query.ParamByName["IDPRAZOCONDICAODEPAGAMENTO"] = IDPrazoCondicaoDePagamento;

                return query.OpenFirstOrDefault<PrazoCondicaoDePagamento>();
            }
        }

        /// <summary>
        /// Async form of GetPrazoCondicaoDePagamento with the same SQL, -1 rule and lowest-PARCELA
        /// choice.
        /// </summary>
        public async Task<PrazoCondicaoDePagamento> GetPrazoCondicaoDePagamentoAsync(long IDCondicaoDePagamento, long IDPrazoCondicaoDePagamento = -1)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDPRAZOCONDICAODEPAGAMENTO, 
                                    IDCONDICAODEPAGAMENTO, 
                                    PARCELA, 
                                    DIASDEVENCIMENTO, 
                                    DATAVENCIMENTO, 
                                    CHAVEERP,
                                    DATAVENCIMENTO
                               FROM PRAZOCONDICAODEPAGAMENTO
                              WHERE IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND (IDPRAZOCONDICAODEPAGAMENTO = @IDPRAZOCONDICAODEPAGAMENTO OR @IDPRAZOCONDICAODEPAGAMENTO = -1)
                              ORDER BY PARCELA ASC
                                LIMIT 1";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDPRAZOCONDICAODEPAGAMENTO"] = IDPrazoCondicaoDePagamento;

                return await oSQL.OpenFirstOrDefaultAsync<PrazoCondicaoDePagamento>(false);
            }
        }

        /// <summary>
        /// Reads DATAHORALIMITEVENCIMENTO stored for this condition and safra pair and maps the
        /// single column directly to a nullable DateTime, which also holds a null column value.
        /// </summary>
        public DateTime? GetDataLimiteVencimento(long IDCondicaodePagamento, long IDSafra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // No ORDER BY applies, so if the pair had several rows the first returned would be
                // used.
                oSQL.SQL = @"SELECT DATAHORALIMITEVENCIMENTO 
                               FROM CONDICAODEPAGAMENTOSAFRA 
                              WHERE IDSAFRA = @IDSAFRA  
                                AND IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO;";

                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaodePagamento;

                // Only the first column of the first row is mapped, so the SELECT must keep
                // DATAHORALIMITEVENCIMENTO as its sole column.
                return oSQL.OpenFirstOrDefault<DateTime?>();
            }
        }
    }
}
