/*
 * Reads payment conditions (CONDICAODEPAGAMENTO) and their installment rows
 * (PRAZOCONDICAODEPAGAMENTO) from the local SQLite store and maps them onto CondicaoDePagamento
 * objects through the Select, SelectAsync and ExecuteScalar helpers of the Repository base class.
 * The list finders combine a company-group filter, date-validity windows and a union of assignment
 * sources (user, region, branch, location) to decide which conditions the current seller may use.
 * User, branch and group ids are read from MobileContext on every call. Positional ? placeholders
 * are filled in exactly the order they appear in the SQL text, and two methods instead splice
 * values into the string.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.condicaopagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.tiponegociacao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.condicaopagamento
{
    /// <summary>
    /// Repository reached through the shared Instance that answers payment-condition queries for
    /// the ICondicaoPagamentoRepository contract. It keeps no per-query state besides that
    /// instance, so each result depends only on the arguments, the MobileContext values read during
    /// the call and the database contents.
    /// </summary>
    public class CondicaoDePagamentoRepository : Repository<CondicaoDePagamento>, ICondicaoPagamentoRepository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance creates the
        /// repository.
        /// </summary>
        static CondicaoDePagamentoRepository _Instance;

        /// <summary>
        /// Lazily created accessor: the first read builds the repository, and every later read
        /// returns that same object.
        /// </summary>
        public static CondicaoDePagamentoRepository Instance
        {
            get
            {
                // The null test makes creation happen only on the first read; later reads go
                // straight to the return with the stored object.
                if (_Instance == null)
                    _Instance = new CondicaoDePagamentoRepository();

                return _Instance;
            }
        }
        /// <summary>
        /// Retorna uma lista de Condicao de Pagamento para o novo pedido de venda.
        /// </summary>
        public List<CondicaoDePagamento> findCondicaoDePagamento(DateTime? dataAtendimento, long? IDLocalFaturamento, bool restringeFilial = false)
        {
            // Extra access sources appended inside the IN (...) list when restringeFilial is
            // false. They cover price-table conditions granted directly to the user, granted to
            // the user's regions, granted to the billing location linked to the user, and granted
            // to that location through a region reached either by REGIAOLOCAL or by the location's
            // city (CIDADEREGIAO). Each branch also requires the seller's own validity window to
            // include today. The text holds eight ? marks in the order user, user, user, location,
            // user, location, user, location, and the block under the restringeFilial check
            // supplies exactly those values.
            string sqlContainsUsuario = @"UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOUSUARIO CTU
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                              WHERE CTU.IDUSUARIO = ?
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                             UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOREGIAO CTR
                                              INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                              WHERE U.IDUSUARIO = ?
                                                AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                             UNION
                                             SELECT IDCONDICAOTABELAPRECO
                                               FROM CONDICAOTABELAPRECOLOCAL CTL
                                              INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                              WHERE U.IDUSUARIO = ?
                                                AND UL.IDLOCAL = ?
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
                                              WHERE U.IDUSUARIO = ?
                                                AND L.IDLOCAL = ?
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
                                              WHERE U.IDUSUARIO = ?
                                                AND L.IDLOCAL = ?
                                                AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))";

            // Main query for the sales-order list. It keeps conditions of the current company
            // group whose own validity window and whose price-table link (CONDICAOTABELAPRECO)
            // both include today, and whose link id appears in the access list. That list always
            // contains the user's branch profiles (PERFILUSUARIOFILIALWEB) for the current branch
            // and, unless restringeFilial is true, the sources in sqlContainsUsuario. Joining
            // every installment row and grouping per condition lets AVG and MIN summarise the
            // installments, and conditions without any installment row drop out of the inner join.
            string sql = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO,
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
                                           COALESCE(CP.CALCULOCOMPOSTOANTECIPACAO, 0) AS CALCULOCOMPOSTOANTECIPACAO,
                                           COALESCE(CP.CALCULOCOMPOSTOPOSTERGACAO, 0) AS CALCULOCOMPOSTOPOSTERGACAO,
                                           CP.PERCENTUALCORRECAO,
                                           CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.CALCULOCOMERCIALANTECIPACAO,
                                           CP.PRAZOMAXIMO,
                                           CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.PRAZOINICIALCOBRANCAJUROS AS PRAZOINICIALCOBRANCAJUROS,
                                           CP.JUROSSOBREPRAZOMEDIO,
                                           CP.JUROSDISTRIBUIDOS,
                                           CAST(AVG(COALESCE(PC.DIASDEVENCIMENTO, (JULIANDAY(PC.DATAVENCIMENTO) - JULIANDAY(DATE(?))))) AS NUMERIC(6,0)) AS PRAZOMEDIO,
                                           COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0) AS REPROCESSARPRECOBASEVENCIMENTOS,
                                           MIN(COALESCE(PC.DATAVENCIMENTO, DATE(JULIANDAY(DATE(?)) + (PC.DIASDEVENCIMENTO || ' DAY')))) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                           CP.PERMITENAOAPLICARJUROS,
                                           CP.FINANCIAMENTOOBRIGATORIO
                             FROM CONDICAODEPAGAMENTO CP
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDCONDICAODEPAGAMENTO)
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                            WHERE CP.IDGRUPOEMPRESARIAL = ?
                              AND CURRENT_DATE BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                 " + (restringeFilial ? "" : sqlContainsUsuario) + @")
                              AND (DATE(?) IS NULL OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                              FROM PRAZOCONDICAODEPAGAMENTO
                                                             WHERE DATAVENCIMENTO IS NOT NULL
                                                               AND DATE(DATAVENCIMENTO) < DATE(?)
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

            // Positional values; the order of the Add calls below must mirror the order of the ?
            // marks in the assembled SQL text.
            List<object> parms = new List<object>();

            // First placeholder: the attendance date against which PRAZOMEDIO measures fixed-date
            // installments. Each installment contributes DIASDEVENCIMENTO when set, otherwise the
            // day difference between its DATAVENCIMENTO and this date. For installments of 30 and
            // 60 days PRAZOMEDIO is 45. A null date makes the fixed-date terms null, and AVG then
            // averages only the day-count installments.
            parms.Add(dataAtendimento);
            // Second placeholder: base date for DATAVENCIMENTOPRIMEIRAPARCELA, the earliest due
            // date among the installments. A day-count installment becomes this date plus
            // DIASDEVENCIMENTO days, because SQLite reads the leading number of the text '30 DAY'
            // in the addition. With installments at 30 and 15 days and no fixed dates, the result
            // is the date 15 days after attendance.
            parms.Add(dataAtendimento);
            // Fills the CP.IDGRUPOEMPRESARIAL placeholder, so only conditions of the current
            // company group are considered.
            parms.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            // User id for the PERFILUSUARIOFILIALWEB subquery, which collects the user's distinct
            // branch profile rows together with their validity dates.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Same user id again, for the join to USUARIO that also demands that the seller's own
            // validity window includes today.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Current branch from MobileContext; only price-table conditions assigned to this
            // branch pass through the branch source.
            parms.Add(MobileContext.Instance.getIdFilial());

            // These eight values exist only because sqlContainsUsuario is concatenated into the
            // SQL under the same condition. Adding them while the text is left out, or the
            // reverse, would shift every later placeholder and bind the attendance dates to the
            // wrong slots.
            if (!restringeFilial)
            {
                // User for the direct user grant in CONDICAOTABELAPRECOUSUARIO.
                parms.Add(MobileContext.Instance.getIdUsuario());
                // User for the region grant reached through USUARIOREGIAO.
                parms.Add(MobileContext.Instance.getIdUsuario());
                // User for the grant on a location linked to the user through USUARIOLOCAL.
                parms.Add(MobileContext.Instance.getIdUsuario());
                // Billing location for that same source. A null IDLocalFaturamento becomes -1, so
                // the location-based sources then match only rows whose location id is -1.
                parms.Add(IDLocalFaturamento ?? -1);
                // User for the location reached through REGIAOLOCAL.
                parms.Add(MobileContext.Instance.getIdUsuario());
                // Billing location for the REGIAOLOCAL source, with the same -1 substitution for
                // null.
                parms.Add(IDLocalFaturamento ?? -1);
                // User for the location reached through the region of the location's city
                // (CIDADEREGIAO).
                parms.Add(MobileContext.Instance.getIdUsuario());
                // Billing location for the CIDADEREGIAO source; it is the last value consumed by
                // sqlContainsUsuario.
                parms.Add(IDLocalFaturamento ?? -1);
            }

            // First of the two expiry placeholders. When the attendance date is null, DATE(?) IS
            // NULL holds and the installment-date check is skipped for every condition.
            parms.Add(dataAtendimento);
            // Compared with each fixed DATAVENCIMENTO, so a condition is dropped when any of its
            // installments falls due before the attendance date. For a fixed installment on day X,
            // attendance on X+1 excludes the condition and attendance on X keeps it, since the
            // test is strictly less than.
            parms.Add(dataAtendimento);

            // In total 16 values are bound when restringeFilial is false and 8 when it is true;
            // the count must equal the ? marks in the assembled text or the values bind to the
            // wrong columns. The rows are mapped onto CondicaoDePagamento through the column
            // aliases.
            return base.Select<CondicaoDePagamento>(sql, parms.ToArray<object>());
        }

        /// <summary>
        /// Retorna o maximo de dias de vencimento para Condicao de Pagamento.
        /// </summary>
        public int GetMaximoDiasVencimento(long idCondicaoDePagamento)
        {
            // Largest term in days among the condition's installments: DIASDEVENCIMENTO when
            // present, otherwise the days from now to the fixed DATAVENCIMENTO. That difference
            // can be fractional because julianday('now') carries the time of day, and it is
            // negative for past dates. With installments of 30 and 60 days and a fixed date 10
            // days ahead, the maximum is 60. Because the query groups by the id, an id without
            // installments yields no row at all, so the COALESCE to 0 only covers a group whose
            // values are all null.
            string sql = @"SELECT COALESCE(MAX(COALESCE(DIASDEVENCIMENTO, julianday(DATAVENCIMENTO) - julianday('now'))),0) AS MAXIMODIASVENCIMENTO FROM PRAZOCONDICAODEPAGAMENTO WHERE IDCONDICAODEPAGAMENTO = ? GROUP BY IDCONDICAODEPAGAMENTO";

            // The aggregate is requested as an int, while the fixed-date terms computed in the SQL
            // are real numbers; the id binds to the single placeholder.
            return base.ExecuteScalar<int>(sql, idCondicaoDePagamento);
        }

        /// <summary>
        /// Retorna a media de dias de vencimento para Condicao de Pagamento.
        /// </summary>
        public decimal GetMediaDiasVencimento(long idCondicaoDePagamento)
        {
            // Same term rule as GetMaximoDiasVencimento, but averaged, and the alias
            // MAXIMODIASVENCIMENTO is reused even though the value is a mean. Installments of 30
            // and 60 days give 45. A mix of 30 days with a fixed date 15.5 days from now gives
            // 22.75.
            string sql = @"SELECT COALESCE(AVG(COALESCE(DIASDEVENCIMENTO, julianday(DATAVENCIMENTO) - julianday('now'))),0) AS MAXIMODIASVENCIMENTO FROM PRAZOCONDICAODEPAGAMENTO WHERE IDCONDICAODEPAGAMENTO = ? GROUP BY IDCONDICAODEPAGAMENTO";

            // Requested as decimal, so the average is handed back without an integer conversion in
            // this method. The same rule about ids without installments producing no row applies
            // here.
            return base.ExecuteScalar<decimal>(sql, idCondicaoDePagamento);
        }

        /// <summary>
        /// Retorna um % de Postergação/Antecipação especifico escolhido para a Condição de Pagamento.
        /// </summary>
        public CondicaoDePagamento GetPostergacaoAntecipacao(long idCondicaoDePagamento, long? idProduto = null)
        {
            // Optional extra select-list columns, left empty when no product is given. The leading
            // comma in the formatted text lets them follow the last fixed column of the outer
            // query directly.
            string produtosClasse = "";
            // With a product, two scalar subqueries are added. ACRESCIMOPOSTERGACAOCONDICAO takes
            // the postponement surcharge that the product's class defines for this specific
            // condition (CLASSEDEPRODUTOPERCENTUAL), and ACRESCIMOPOSTERGACAOCLASSE takes the
            // class-wide surcharge (CLASSEPRODUTOACRESCIMOPOSTERGACAO). Each counts only rows
            // whose validity window includes now, compared with time of day through
            // CURRENT_TIMESTAMP. A subquery with no match yields NULL, and with several matches
            // SQLite uses the first row it finds. The condition id and product id are written into
            // the text with string.Format rather than bound.
            if(idProduto != null)
                produtosClasse = string.Format(@",
                                            (SELECT CPP.ACRESCIMOPOSTERGACAO 
                                                    FROM  PRODUTO P 
									                            INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
									                            INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
									                            INNER JOIN CLASSEDEPRODUTOPERCENTUAL CPP ON CPP.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO AND CPP.IDCONDICAODEPAGAMENTO = {0}
                                                WHERE CURRENT_TIMESTAMP BETWEEN DATETIME(CPP.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(CPP.DATAFIMVIGENCIA),CURRENT_TIMESTAMP)
                                                    AND P.IDPRODUTO = {1}) AS ACRESCIMOPOSTERGACAOCONDICAO,
                                            (SELECT CPAP.ACRESCIMOPOSTERGACAO 
                                                    FROM 
                                                        PRODUTO P 
									                                INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
									                                INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
									                                INNER JOIN CLASSEPRODUTOACRESCIMOPOSTERGACAO CPAP ON CPAP.IDCLASSEPRODUTO = CP.IDCLASSEDEPRODUTO
                                                    WHERE
                                                        CURRENT_TIMESTAMP BETWEEN DATETIME(CPAP.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(CPAP.DATAFIMVIGENCIA),CURRENT_TIMESTAMP)
                                                        AND P.IDPRODUTO = {2}) AS ACRESCIMOPOSTERGACAOCLASSE", idCondicaoDePagamento, idProduto, idProduto);

            // Outer query for one condition. It returns the anticipation discount, the
            // postponement surcharge and the compound-calculation flags, with null flags turned
            // into 0, plus any product columns from produtosClasse. The id is formatted into the
            // WHERE text, so the call passes null for the parameter array.
            string sql = string.Format(@"SELECT DISTINCT CDP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                            CDP.DESCONTODEANTECIPACAO AS DESCONTODEANTECIPACAO,
                                            CDP.ACRESCIMODEPOSTERGACAO AS ACRESCIMODEPOSTERGACAO,
                                            COALESCE(CDP.CALCULOCOMPOSTOANTECIPACAO, 0) AS CALCULOCOMPOSTOANTECIPACAO,
                                            COALESCE(CDP.CALCULOCOMPOSTOPOSTERGACAO, 0) AS CALCULOCOMPOSTOPOSTERGACAO,
                                            COALESCE(CDP.CALCULOPOSTERGACAONAOCALCULA, 0) AS CALCULOPOSTERGACAONAOCALCULA {0}
                             FROM CONDICAODEPAGAMENTO CDP WHERE CDP.IDCONDICAODEPAGAMENTO = {1}", produtosClasse, idCondicaoDePagamento);

            // FirstOrDefault returns null when no condition has this id, and otherwise the
            // matching row. When idProduto was null, the two product columns are absent from the
            // result.
            return base.Select<CondicaoDePagamento>(sql, null).FirstOrDefault();
        }

        /// <summary>
        /// Retorna uma lista de Condicao de Pagamento para o novo pedido de venda.
        /// </summary>
        public async Task<List<CondicaoDePagamento>> findCondicaoDePagamentoAsync(DateTime? dataAtendimento, long? IDLocalFaturamento)
        {
            // Asynchronous sales-order list that always includes every access source. Unlike
            // findCondicaoDePagamento, the user grant, region grant, branch profile, user
            // location, REGIAOLOCAL location and CIDADEREGIAO location sources are written inline
            // in one UNION, and there is no restringeFilial switch. The expiry filter uses the
            // attendance placeholder without wrapping it in DATE(). Grouping per condition again
            // derives PRAZOMEDIO and DATAVENCIMENTOPRIMEIRAPARCELA from the installment rows.
            string sql = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO,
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
                                           COALESCE(CP.CALCULOCOMPOSTOANTECIPACAO, 0) AS CALCULOCOMPOSTOANTECIPACAO,
                                           COALESCE(CP.CALCULOCOMPOSTOPOSTERGACAO, 0) AS CALCULOCOMPOSTOPOSTERGACAO,
                                           CP.PERCENTUALCORRECAO,
                                           CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.CALCULOCOMERCIALANTECIPACAO,
                                           CP.PRAZOMAXIMO,
                                           CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.PRAZOINICIALCOBRANCAJUROS AS PRAZOINICIALCOBRANCAJUROS,
                                           CP.JUROSSOBREPRAZOMEDIO,
                                           CP.JUROSDISTRIBUIDOS,
                                           CAST(AVG(COALESCE(PC.DIASDEVENCIMENTO, (JULIANDAY(PC.DATAVENCIMENTO) - JULIANDAY(DATE(?))))) AS NUMERIC(6,0)) AS PRAZOMEDIO,
                                           COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0) AS REPROCESSARPRECOBASEVENCIMENTOS,
                                           MIN(COALESCE(PC.DATAVENCIMENTO, DATE(JULIANDAY(DATE(?)) + (PC.DIASDEVENCIMENTO || ' DAY')))) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                           CP.PERMITENAOAPLICARJUROS,
                                           CP.FINANCIAMENTOOBRIGATORIO AS FINANCIAMENTOOBRIGATORIO
                             FROM CONDICAODEPAGAMENTO CP
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDCONDICAODEPAGAMENTO)
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                            WHERE CP.IDGRUPOEMPRESARIAL = ?
                              AND CURRENT_DATE BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UL.IDLOCAL = ?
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
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND L.IDLOCAL = ?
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
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND L.IDLOCAL = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))
                              AND (? IS NULL OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                              FROM PRAZOCONDICAODEPAGAMENTO
                                                             WHERE DATAVENCIMENTO IS NOT NULL
                                                               AND DATE(DATAVENCIMENTO) < ?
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

            // Sixteen values, bound strictly in the order their ? marks appear in the SQL; the
            // comments below follow that order.
            List<object> parms = new List<object>();

            // Attendance date for PRAZOMEDIO: a fixed-date installment contributes its distance in
            // days from this date.
            parms.Add(dataAtendimento);
            // Attendance date for DATAVENCIMENTOPRIMEIRAPARCELA, the base to which day-count
            // installments are added.
            parms.Add(dataAtendimento);
            // Company group restricting CP.IDGRUPOEMPRESARIAL.
            parms.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            // User for the direct grant in CONDICAOTABELAPRECOUSUARIO, the first branch of the
            // UNION.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // User for the region grant through USUARIOREGIAO.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // User inside the PERFILUSUARIOFILIALWEB subquery of the branch source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // User again, for the USUARIO join of the branch source, which checks the seller's
            // validity window.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Current branch; the branch source keeps only profiles for this branch.
            parms.Add(MobileContext.Instance.getIdFilial());
            // User for the USUARIOLOCAL source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Billing location for the USUARIOLOCAL source; null becomes -1.
            parms.Add(IDLocalFaturamento ?? -1);
            // User for the REGIAOLOCAL source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Billing location for the REGIAOLOCAL source, also defaulting to -1.
            parms.Add(IDLocalFaturamento ?? -1);
            // User for the CIDADEREGIAO source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Billing location for the CIDADEREGIAO source; this value closes the IN list.
            parms.Add(IDLocalFaturamento ?? -1);
            // A null value here satisfies ? IS NULL, which switches off the expiry check and keeps
            // conditions regardless of their fixed due dates.
            parms.Add(dataAtendimento);
            // Compared with DATE(DATAVENCIMENTO): any fixed installment due before this value
            // excludes its condition.
            parms.Add(dataAtendimento);
            // The awaited rows are returned as CondicaoDePagamento objects mapped by column alias.
            return await base.SelectAsync<CondicaoDePagamento>(sql, parms.ToArray<object>());
        }
        
        /// <summary>
        /// Same list as findCondicaoDePagamentoAsync, narrowed in two ways. It filters by price
        /// table unless IDTabelaPreco is -1, and it excludes conditions that appear on past-due
        /// stock rows (ESTOQUE) of idProduto at the delivery branch idFilialEntrega. The branch and
        /// location access sources still use the branch from MobileContext, while the stock check
        /// uses idFilialEntrega.
        /// </summary>
        public async Task<List<CondicaoDePagamento>> findCondicaoDePagamentoPorTabelaPrecoAsync(DateTime? dataAtendimento, long? IDLocalFaturamento, long IDTabelaPreco, long idFilialEntrega, long idProduto)
        {


            // The LEFT JOIN to the ES subquery combined with ES.IDCONDICAODEPAGAMENTO IS NULL
            // keeps only conditions with no matching stock row. The subquery looks for stock at
            // idFilialEntrega, linked to the current user through USUARIOFILIAL, for idProduto,
            // with a due date that is set and earlier than today, on an active, non-deleted
            // location. If such a stock row names condition 7, condition 7 is removed while the
            // others remain. The (? = -1 OR ...) test turns the price-table filter off when -1 is
            // passed.
            string sql = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO,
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
                                           COALESCE(CP.CALCULOCOMPOSTOANTECIPACAO, 0) AS CALCULOCOMPOSTOANTECIPACAO,
                                           COALESCE(CP.CALCULOCOMPOSTOPOSTERGACAO, 0) AS CALCULOCOMPOSTOPOSTERGACAO,
                                           CP.PERCENTUALCORRECAO,
                                           CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.CALCULOCOMERCIALANTECIPACAO,
                                           CP.PRAZOMAXIMO,
                                           CP.PONTUALIDADEDESCONTO AS PONTUALIDADEDESCONTO,
                                           CP.PRAZOINICIALCOBRANCAJUROS AS PRAZOINICIALCOBRANCAJUROS,
                                           CP.JUROSSOBREPRAZOMEDIO,
                                           CP.JUROSDISTRIBUIDOS,
                                           CAST(AVG(COALESCE(PC.DIASDEVENCIMENTO, (JULIANDAY(PC.DATAVENCIMENTO) - JULIANDAY(DATE(?))))) AS NUMERIC(6,0)) AS PRAZOMEDIO,
                                           COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0) AS REPROCESSARPRECOBASEVENCIMENTOS,
                                           MIN(COALESCE(PC.DATAVENCIMENTO, DATE(JULIANDAY(DATE(?)) + (PC.DIASDEVENCIMENTO || ' DAY')))) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                           CP.PERMITENAOAPLICARJUROS,
                                           CP.FINANCIAMENTOOBRIGATORIO AS FINANCIAMENTOOBRIGATORIO
                             FROM CONDICAODEPAGAMENTO CP
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDCONDICAODEPAGAMENTO)
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                            LEFT JOIN (SELECT DISTINCT
                                             ES.IDCONDICAODEPAGAMENTO
                                        FROM USUARIOFILIAL VF
                                        INNER JOIN FILIAL F USING(IDFILIAL)
                                        INNER JOIN LOCAL L USING(IDLOCAL)
                                        INNER JOIN PARCEIRO PA ON(PA.IDPARCEIRO = F.IDPARCEIRO)
                                        INNER JOIN EMPRESA E ON(E.IDPARCEIRO = PA.IDPARCEIRO)
                                        INNER JOIN ESTOQUE ES ON(VF.IDFILIAL = ES.IDFILIAL AND ES.DATAVENCIMENTO IS NOT NULL AND ES.DATAVENCIMENTO < CURRENT_DATE)
                                        WHERE VF.IDUSUARIO = ?
                                            AND VF.IDFILIAL = ?
                                            AND ES.IDPRODUTO = ?
					                                AND COALESCE(L.ATIVO, 1) = 1
                                            AND L.ELIMINADO = 0) ES ON ES.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO

                            WHERE CP.IDGRUPOEMPRESARIAL = ?
                               AND ES.IDCONDICAODEPAGAMENTO IS NULL
                              AND (? = -1 OR CTP.IDTABELADEPRECO = ?)
                              AND CURRENT_DATE BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UL.IDLOCAL = ?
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
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND L.IDLOCAL = ?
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
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND L.IDLOCAL = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))
                              AND (? IS NULL OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                              FROM PRAZOCONDICAODEPAGAMENTO
                                                             WHERE DATAVENCIMENTO IS NOT NULL
                                                               AND DATE(DATAVENCIMENTO) < ?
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

            // Twenty-one values in placeholder order: two attendance dates, three stock-subquery
            // values, the group, the price table twice, eleven access-source values and two expiry
            // dates.
            List<object> parms = new List<object>();

            // Base date for the PRAZOMEDIO average of day offsets.
            parms.Add(dataAtendimento);
            // Base date for DATAVENCIMENTOPRIMEIRAPARCELA.
            parms.Add(dataAtendimento);
            // Current user for VF.IDUSUARIO in the stock subquery; stock rows count only for a
            // branch this user is linked to.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Delivery branch whose stock is examined, independent of the MobileContext branch
            // used later.
            parms.Add(idFilialEntrega);
            // Product whose past-due stock rows exclude conditions.
            parms.Add(idProduto);
            // Company group for CP.IDGRUPOEMPRESARIAL.
            parms.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            // Left side of ? = -1: passing -1 makes the comparison true and disables the
            // price-table filter.
            parms.Add(IDTabelaPreco);
            // Right side, compared with CTP.IDTABELADEPRECO when a real table id is given.
            parms.Add(IDTabelaPreco);
            // User for the direct grant source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // User for the region grant source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // User inside the PERFILUSUARIOFILIALWEB subquery.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // User for the USUARIO join of the branch source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Current MobileContext branch for the branch source, which may differ from
            // idFilialEntrega.
            parms.Add(MobileContext.Instance.getIdFilial());
            // User for the USUARIOLOCAL source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Billing location for USUARIOLOCAL, -1 when null.
            parms.Add(IDLocalFaturamento ?? -1);
            // User for the REGIAOLOCAL source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Billing location for REGIAOLOCAL, -1 when null.
            parms.Add(IDLocalFaturamento ?? -1);
            // User for the CIDADEREGIAO source.
            parms.Add(MobileContext.Instance.getIdUsuario());
            // Billing location for CIDADEREGIAO, the last value inside the IN list.
            parms.Add(IDLocalFaturamento ?? -1);
            // A null value turns off the fixed-due-date check.
            parms.Add(dataAtendimento);
            // Conditions with any fixed installment due before this date are removed.
            parms.Add(dataAtendimento);
            // The awaited rows are returned as CondicaoDePagamento objects.
            return await base.SelectAsync<CondicaoDePagamento>(sql, parms.ToArray<object>());
        }

        /// <summary>
        /// Loads one condition together with its document-type description. With the default -1,
        /// the check (? = -1) holds for every row, so the first row the query yields is returned,
        /// and no ORDER BY fixes which row that is.
        /// </summary>
        public CondicaoDePagamento GetPorID(long IDCondicaoDePagamento = -1)
        {
            // Besides the stored columns, the query derives four values. DATAFIMVIGENCIA is
            // returned as NULL when its year is above 3000. VIGENTE is 1 when today lies in the
            // window, with a null start or end counting as today, and it reads the stored end
            // date, so such a far end date still counts as in force. PRAZOMEDIO is the rounded
            // average term measured from the current date (30 and 45 days give ROUND(37.5) = 38).
            // DATAVENCIMENTOPRIMEIRAPARCELA is the earliest due date counted from today. The LEFT
            // JOIN keeps conditions without a document type, leaving TIPODOCUMENTOCOBRANCA null.
            string sql = @"SELECT CDP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, 
                                  CDP.CODIGO AS CODIGO, 
                                  CDP.DESCRICAO AS DESCRICAO, 
                                  CDP.TOLERANCIADIASDEVENCIMENTO AS TOLERANCIADIASDEVENCIMENTO, 
                                  CDP.DESCONTODEANTECIPACAO AS DESCONTODEANTECIPACAO, 
                                  CDP.ACRESCIMODEPOSTERGACAO AS ACRESCIMODEPOSTERGACAO, 
                                  CDP.CALCULOCOMPOSTOANTECIPACAO AS CALCULOCOMPOSTOANTECIPACAO, 
                                  CDP.CALCULOCOMPOSTOPOSTERGACAO AS CALCULOCOMPOSTOPOSTERGACAO, 
                                  CDP.DOCUMENTOCOBRANCAFIXO AS DOCUMENTOCOBRANCAFIXO, 
                                  CDP.IDTIPODOCUMENTOCOBRANCA AS IDTIPODOCUMENTOCOBRANCA, 
                                  TDC.DESCRICAO AS TIPODOCUMENTOCOBRANCA, 
                                  CDP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL, 
                                  CDP.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                  CASE 
                                    WHEN CAST(strftime('%Y',CDP.DATAFIMVIGENCIA) AS INTEGER) > 3000 
                                    THEN NULL 
                                    ELSE CDP.DATAFIMVIGENCIA 
                                  END DATAFIMVIGENCIA,  
                                  CURRENT_DATE BETWEEN DATE(COALESCE(CDP.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(CDP.DATAFIMVIGENCIA, CURRENT_DATE)) VIGENTE,
                                  CDP.NUMEROPARCELASFIXO AS NUMEROPARCELASFIXO, 
                                  CDP.VALORPARCELASFIXO AS VALORPARCELASFIXO, 
                                  CDP.CHAVEERP AS CHAVEERP, 
                                  CDP.PRAZOMAXIMO AS PRAZOMAXIMO, 
                                  CDP.TROCA AS TROCA,
                                  (SELECT ROUND(AVG(COALESCE(DIASDEVENCIMENTO, JULIANDAY(DATAVENCIMENTO) - JULIANDAY(CURRENT_DATE))))
                                     FROM PRAZOCONDICAODEPAGAMENTO
                                    WHERE IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO) AS PRAZOMEDIO,
                                  CDP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                  CDP.CALCULOCOMERCIALANTECIPACAO,
                                  CDP.PRAZOINICIALCOBRANCAJUROS,
                                  CDP.JUROSSOBREPRAZOMEDIO,
                                  CDP.JUROSDISTRIBUIDOS,
                                  COALESCE(CDP.REPROCESSARPRECOBASEVENCIMENTOS, 0) AS REPROCESSARPRECOBASEVENCIMENTOS,
                                  (SELECT MIN(COALESCE(DATAVENCIMENTO, DATE(JULIANDAY(CURRENT_DATE) + (DIASDEVENCIMENTO || ' DAY'))))
                                     FROM PRAZOCONDICAODEPAGAMENTO
                                    WHERE IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                  CDP.PERMITENAOAPLICARJUROS,
                                  CDP.FINANCIAMENTOOBRIGATORIO AS FINANCIAMENTOOBRIGATORIO,
                                  CDP.OBRIGARTIPODEPAGAMENTO,
                                  CDP.OBRIGARVENCIMENTO
                             FROM CONDICAODEPAGAMENTO CDP
                             LEFT JOIN TIPODOCUMENTOCOBRANCA TDC USING(IDTIPODOCUMENTOCOBRANCA)
                            WHERE (CDP.IDCONDICAODEPAGAMENTO = ? OR ? = -1)";

            // Both placeholders receive the same id: one for the equality test and one for the -1
            // check.
            List<object> parm = new List<object>();
            // Matched against CDP.IDCONDICAODEPAGAMENTO.
            parm.Add(IDCondicaoDePagamento);
            // Compared with -1; when equal, every row satisfies the WHERE clause.
            parm.Add(IDCondicaoDePagamento);

            // FirstOrDefault gives null when the id matches no condition.
            return base.Select<CondicaoDePagamento>(sql, parm.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Retorna uma lista de Condicao de Pagamento para o novo pedido de venda.
        /// </summary>
        public List<CondicaoDePagamento> findCondicaoDePagamentoPadraoPorUsuario(long? idUsuario,
                                                                          string descricao,
                                                                          DateTime? dataAtendimento)
        {
            // Sales-order list filtered by description with LIKE, so the caller supplies any % or
            // _ wildcards in descricao; SQLite's LIKE ignores ASCII letter case. The access list
            // has four sources: the direct user grant, the region grant, the branch through
            // USUARIOFILIAL instead of the web profile table, and any active, non-deleted location
            // linked to the user, with no billing-location parameter. Several validity checks here
            // compare the stored values with CURRENT_DATE directly instead of through DATE(), so
            // they work on the stored text as it is.
            string sql = @"SELECT DISTINCT CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, 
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
                                	       CAST(AVG(COALESCE(PC.DIASDEVENCIMENTO, (JULIANDAY(PC.DATAVENCIMENTO) - JULIANDAY(DATE(?))))) AS NUMERIC(6,0)) AS PRAZOMEDIO,
                                           COALESCE(CP.REPROCESSARPRECOBASEVENCIMENTOS, 0) AS REPROCESSARPRECOBASEVENCIMENTOS,
                                           MIN(COALESCE(PC.DATAVENCIMENTO, DATE(JULIANDAY(DATE(?)) + (PC.DIASDEVENCIMENTO || ' DAY')))) AS DATAVENCIMENTOPRIMEIRAPARCELA,
                                           CP.PERMITENAOAPLICARJUROS
                             FROM CONDICAODEPAGAMENTO CP 
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDCONDICAODEPAGAMENTO) 
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                            WHERE CP.DESCRICAO LIKE ? AND CP.IDGRUPOEMPRESARIAL = ?  
                              AND CURRENT_DATE BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND COALESCE(CP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                               )
                              AND (? IS NULL OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                	                            FROM PRAZOCONDICAODEPAGAMENTO
                                	                           WHERE DATAVENCIMENTO IS NOT NULL
                                		                         AND DATE(DATAVENCIMENTO) < ?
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

            // Eleven values in placeholder order. When idUsuario is given, it replaces the
            // MobileContext user in all four access sources.
            List<object> parms = new List<object>();

            // Base date for PRAZOMEDIO.
            parms.Add(dataAtendimento);
            // Base date for DATAVENCIMENTOPRIMEIRAPARCELA.
            parms.Add(dataAtendimento);
            // Pattern for CP.DESCRICAO LIKE; a null pattern makes LIKE yield null, so no row
            // passes.
            parms.Add(descricao);
            // Company group filter.
            parms.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            // User for the direct grant; a null idUsuario falls back to the logged-in user from
            // MobileContext.
            parms.Add(idUsuario ?? MobileContext.Instance.getIdUsuario());
            // User for the region grant.
            parms.Add(idUsuario ?? MobileContext.Instance.getIdUsuario());
            // User for the USUARIOFILIAL branch source.
            parms.Add(idUsuario ?? MobileContext.Instance.getIdUsuario());
            // Branch from MobileContext for that source, not tied to idUsuario.
            parms.Add(MobileContext.Instance.getIdFilial());
            // User for the location source, the last value inside the IN list.
            parms.Add(idUsuario ?? MobileContext.Instance.getIdUsuario());
            // A null date disables the fixed-due-date exclusion.
            parms.Add(dataAtendimento);
            // Fixed installments due before this date exclude their condition.
            parms.Add(dataAtendimento);

            // The grouped rows, one per condition, are mapped onto CondicaoDePagamento.
            return base.Select<CondicaoDePagamento>(sql, parms.ToArray<object>());
        }
        
        /// <summary>
        /// Lists the conditions usable with one price table for a sales order on dataAtual,
        /// optionally narrowed to a negotiation type. It first checks whether that type has any
        /// link in force today in TIPONEGOCIACAOCONDICAOPAGAMENTO. Only then is the result
        /// restricted to the linked conditions; otherwise the type is ignored. The main SQL uses
        /// named markers that are replaced by literal text instead of bound parameters.
        /// </summary>
        public async Task<List<CondicaoDePagamento>> findCondicaoPagamentoVendedorPorTabelaPrecoPedidoVenda(DateTime dataAtual,long IDTabelaPreco, long IDTipoNegociacao) 
        {
            // The negotiation type is the only bound value of the probe query.
            var _parms = new List<Object> { IDTipoNegociacao };
            // Probe query for the type's current links, with a null end date treated as
            // open-ended.
            string _sql = @"
                SELECT * 
                  FROM TIPONEGOCIACAOCONDICAOPAGAMENTO 
                 WHERE IDTIPONEGOCIACAO = ?
                   AND CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND DATE(COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)) ";
            // True when at least one link is in force. This flag decides both the extra INNER JOIN
            // and the extra WHERE clause below, and they must be added or left out together
            // because the WHERE clause names the TNCP alias. The probe runs outside the try block,
            // so its errors reach the caller.
            bool _hastnconhecompag = base.Select<TipoNegociacaoCondicaoPagamento>(_sql, _parms.ToArray()).Count() > 0;

            // Everything from building the SQL to running it sits inside this block; any exception
            // here produces a null result instead of a list.
            try
            {
                // Each access source is a LEFT JOIN, so a missing grant leaves its columns NULL,
                // and a date comparison on NULL is not true, which makes that branch of the OR
                // fail. A condition passes when at least one branch holds: a user grant valid on
                // the date, a region grant valid together with the user's region link, a grant to
                // the current branch, or a location grant whose USUARIOLOCAL row belongs to the
                // user with the date inside the location window. Because CTR.IDREGIAO is selected,
                // DISTINCT keeps one row per region, so a condition granted to two regions appears
                // twice.
                string sql = @"SELECT DISTINCT 
                                      CP.IDCONDICAODEPAGAMENTO,
                                      CP.DESCRICAO,
                                      CP.IDTIPODOCUMENTOCOBRANCA, 
                                      CP.DOCUMENTOCOBRANCAFIXO,
                                      CP.TOLERANCIADIASDEVENCIMENTO,
                                      CP.NUMEROPARCELASFIXO,   
                                      CP.VALORPARCELASFIXO,
                                      CP.DESCONTODEANTECIPACAO,
                                      CP.ACRESCIMODEPOSTERGACAO, 
                                      CP.CALCULOCOMPOSTOANTECIPACAO,
                                      CP.CALCULOCOMPOSTOPOSTERGACAO, 
                                      CP.CODIGO,
                                      CP.PRAZOMAXIMO, 
                                      CTR.IDREGIAO AS IDREGIAO 
                             FROM CONDICAODEPAGAMENTO CP
                               INNER JOIN CONDICAOTABELAPRECO CTP ON (CP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO ) 
                        " +
                        (_hastnconhecompag ? "INNER JOIN TIPONEGOCIACAOCONDICAOPAGAMENTO TNCP USING(IDCONDICAODEPAGAMENTO) " : "") + @" 
                               LEFT JOIN CONDICAOTABELAPRECOUSUARIO CTV ON (CTV.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO  AND CTV.IDUSUARIO = @IDUSUARIO) 
                               LEFT JOIN CONDICAOTABELAPRECOREGIAO CTR ON (CTR.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO ) 
                               LEFT JOIN USUARIOREGIAO VR ON ((VR.IDREGIAO = CTR.IDREGIAO)  AND VR.IDUSUARIO = @IDUSUARIO ) 
                               LEFT JOIN CONDICAOTABELAPRECOFILIAL CTF ON (CTF.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO AND CTF.IDFILIAL = @IDFILIAL) 
                               LEFT JOIN CONDICAOTABELAPRECOLOCAL CTL ON CTL.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO
                               LEFT JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                               WHERE DATE(CP.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND (CP.DATAFIMVIGENCIA IS NULL OR DATE(CP.DATAFIMVIGENCIA) >= @DATAFIMVIGENCIA) 
                                 AND DATE(CTP.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= @DATAFIMVIGENCIA) 
                        " +
                        (_hastnconhecompag ? 
                        @" AND TNCP.IDTIPONEGOCIACAO = @IDTIPONEGOCIACAO 
                                 AND CURRENT_DATE BETWEEN DATE(TNCP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TNCP.DATAFIMVIGENCIA, CURRENT_DATE))" 
                        : "") + @"
                                 AND  
                                   ( 
                                      (DATE(CTV.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND (DATE(CTV.DATAFIMVIGENCIA) >= @DATAFIMVIGENCIA OR CTV.DATAFIMVIGENCIA IS NULL)) 
                                      OR 
                                      (
                                        (
                                          (DATE(CTR.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND (DATE(CTR.DATAFIMVIGENCIA) >= @DATAFIMVIGENCIA OR CTR.DATAFIMVIGENCIA IS NULL)) 
                                        ) 
                                        AND (DATE(VR.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND (DATE(VR.DATAFIMVIGENCIA) >= @DATAFIMVIGENCIA OR VR.DATAFIMVIGENCIA IS NULL) )
                                      ) 
                                      OR 
                                     (DATE(CTF.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND (DATE(CTF.DATAFIMVIGENCIA) >= @DATAFIMVIGENCIA OR CTF.DATAFIMVIGENCIA IS NULL))
                                     OR
                                     (UL.IDUSUARIO = @IDUSUARIO AND
                                       @DATAINICIOVIGENCIA BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, @DATAFIMVIGENCIA)
                                     )
                                   )
                                 AND CTP.IDTABELADEPRECO = @IDTABELADEPRECO
                               ORDER BY CP.DESCRICAO";

                // Markers are replaced by plain string substitution, so no marker may be the start
                // of another; a new marker such as @IDUSUARIOX would be altered by this
                // replacement. The user id is inserted as digits.
                sql = sql.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
                // Current branch id, written into the CTF join condition.
                sql = sql.Replace("@IDFILIAL", MobileContext.Instance.getIdFilial().ToString());
                // Both date markers become DATE('yyyy-MM-dd') built from dataAtual, with the
                // quoted hyphens keeping the separator literal. The start checks read it as
                // "started on or before this date".
                sql = sql.Replace("@DATAINICIOVIGENCIA", "DATE('" + dataAtual.ToString("yyyy'-'MM'-'dd") + "')");
                // The same date fills the end marker, so a window counts when it contains
                // dataAtual; a window ending on dataAtual itself still passes DATE(end) >= that
                // date.
                sql = sql.Replace("@DATAFIMVIGENCIA", "DATE('" + dataAtual.ToString("yyyy'-'MM'-'dd") + "')");
                // Only conditions linked to this price table are returned.
                sql = sql.Replace("@IDTABELADEPRECO", IDTabelaPreco.ToString());
                // Takes effect only when the negotiation-type clause was appended; otherwise the
                // marker is absent and this call changes nothing.
                sql = sql.Replace("@IDTIPONEGOCIACAO", IDTipoNegociacao.ToString());
                // Results are ordered by description, and null is passed for the parameters
                // because every value is already in the text.
                return await base.SelectAsync<CondicaoDePagamento>(sql, null) as List<CondicaoDePagamento>;
            }
            catch (Exception)
            {
                // Any failure in the try block ends here; the exception is discarded and the
                // caller receives null.
                return null;
            }
        }

        /// <summary>
        /// Lists the id, code and description of conditions linked through CONDICAOTABELAPRECO to a
        /// negotiation type. Both the condition and the price table must belong to the current
        /// company group and be in force today.
        /// </summary>
        public async Task<List<CondicaoDePagamento>> findCondicaoDePagamentooPorTipoNegociacaoCondicaoTabelaPreco(long IDTipoDeNegociacao)
        {
            // The link's own window treats a null start or end as today, so a link without dates
            // always passes, while the condition and table windows default only the end date.
            // There is no DISTINCT, so a condition linked to several price tables for the same
            // type appears once per link. The three values bind in order: the group for the
            // condition, the group for the price table, and the negotiation type.
            return await base.SelectAsync<CondicaoDePagamento>(@"SELECT CDP.IDCONDICAODEPAGAMENTO, 
                                                                                                CDP.CODIGO AS CODIGO,
                                                                                                CDP.DESCRICAO AS DESCRICAO
                                                                                           FROM CONDICAOTABELAPRECO CTP
                                                                                          INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                                                                          INNER JOIN TABELADEPRECO TDP ON TDP.IDTABELADEPRECO = CTP.IDTABELADEPRECO                                                                      
                                                                                          WHERE CDP.IDGRUPOEMPRESARIAL = ? 
                                                                                            AND CURRENT_DATE BETWEEN CDP.DATAINICIOVIGENCIA AND COALESCE(CDP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                            AND TDP.IDGRUPOEMPRESARIAL = ? 
                                                                                            AND CURRENT_DATE BETWEEN TDP.DATAINICIOVIGENCIA AND COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                            AND CTP.IDTIPONEGOCIACAO = ?
                                                                                            AND CURRENT_DATE BETWEEN COALESCE(CTP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)",
                new object[] {
                    MobileContext.Instance.getIdGrupoEmpresarial(),
                    MobileContext.Instance.getIdGrupoEmpresarial(),
                    IDTipoDeNegociacao
                });
        }
    }
}
