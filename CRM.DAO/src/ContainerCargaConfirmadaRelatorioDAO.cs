/*
 * Reads a report of panel entries within a date period as lists of container objects: customers,
 * one customer's billing sites, one site's entry rows, and product totals for one customer or for
 * every reachable one. Each public method opens its own query on the constructor's transaction and
 * formats the period, reason and status values into fixed SQL. It then appends an AND clause for
 * each optional filter that is set, binds the current user where the text needs it, and calls
 * Open. SomenteIds and TextoSQL shape every list and date value before concatenation. The id
 * columns of one list, IDPARCEIRO and IDLOCALFATURAMENTO, match the next method's arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.DAO.contexto;
using CRM.Entidades;

namespace CRM.DAO.dao
{
   /// <summary>
   /// Reads data for the confirmed-deliveries report. Each method formats filter values into one
   /// SQL text and appends the optional filters, then maps the rows onto the matching container
   /// type.
   /// </summary>
   public class ContainerCargaConfirmadaRelatorioDAO : AbstractDAO<ContainerCargasConfirmadas>
    {
      /// <summary>
      /// Both arguments are optional and are handed unchanged to AbstractDAO.
      /// </summary>
      public ContainerCargaConfirmadaRelatorioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Keeps only digits, commas, spaces and minus signs from a list of ids. "12, 7,-3" passes
        /// unchanged, while "12;x" becomes "12". Null returns null. The result goes straight into
        /// an IN (...) list, so every list filter passes through this before concatenation.
        /// </summary>
        private static string SomenteIds(string ids)
        {
            // A null list returns null at once. string.Format and string concatenation both turn
            // null into empty text, so the value still lands in the SQL with nothing between the
            // IN parentheses. Each appended filter tests its list for null first and skips the
            // whole clause. The reason and status lists formatted into the base text have no such
            // test.
            if (ids == null)
                return null;
            // The builder gathers the kept characters in input order. Nothing is reordered,
            // trimmed or deduplicated, so "3,3" stays "3,3". A duplicate id then appears twice in
            // the IN list, which matches the same rows as a single one.
            StringBuilder sb = new StringBuilder();
            foreach (char c in ids)
            {
                // char.IsDigit is true for every Unicode decimal digit, not only 0 to 9, so digits
                // of other scripts also pass. Any other character is dropped without an error,
                // including quotes, semicolons, letters, parentheses and periods, so "1.5" becomes
                // "15".
                if (char.IsDigit(c) || c == ',' || c == ' ' || c == '-')
                    sb.Append(c);
            }
            // No separator check is made, so commas and spaces come out exactly as given. An input
            // with no allowed character, such as "abc", yields an empty string rather than null,
            // and a caller's null test does not catch that result.
            return sb.ToString();
        }

        /// <summary>
        /// Doubles each single quote so the value stays one literal inside the quotes that surround
        /// it in the SQL text. "O'Neil" becomes "O''Neil". The text comes from Convert.ToString, so
        /// the formatting of a date value is whatever that conversion produces.
        /// </summary>
        private static string TextoSQL(object valor)
        {
            // Convert.ToString gives an empty string for null, so an unset value becomes ''
            // between the template's quotes. Replace doubles every quote in one pass: "a'b'c"
            // becomes "a''b''c", and a value that already holds two adjacent quotes ends up with
            // four. Nothing else is escaped or trimmed, and no quotes are added here, because each
            // template writes '{n}' around the result.
            return Convert.ToString(valor).Replace("'", "''");
        }

        /// <summary>
        /// Lists each customer once when it has a frequency record and at least one panel entry in
        /// the period with a listed reason and status, billed at a site the current user reaches.
        /// DISTINCT collapses the repeats that the panel and frequency joins produce.
        /// </summary>
        public List<ContainerCargasConfirmadasParceiro> GetContainerCargasConfirmadasParceiros(ContainerCargasConfirmadasFiltros ContainerCargasConfirmadasFiltros)
        {
            // The subquery is a UNION of four ways the user in @IDUSUARIO reaches a site: a direct
            // USUARIOLOCAL link, a region through city links flagged ENVIAPARCEIROS = 1, a region
            // linked through REGIAOLOCAL, and a branch link flagged ENVIAUSUARIOS = 1 that covers
            // every site of that branch. Each link must be valid today, and a null end date counts
            // as open, so a link from the 1st with no end still applies. The user must be inside
            // the technician or seller window, regions with RESTRITO = 1 are skipped, and sites
            // need ATIVO null or 1 and ELIMINADO = 0.
            using (ISQLQuery q = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The period test picks one date per panel entry: DATAFINALIZADO if set, else
                // DATAREPROGRAMACAO if set, else DATAAGENDA. Each is cast to DATE, so the time of
                // day on the column is ignored. With a period from the 10th to the 15th, an entry
                // scheduled on the 5th and rescheduled to the 12th is included. It drops out once
                // finalised on the 20th, because the finalisation date then overrides both others.
                // DataInicio and DataFim are passed three times because each CASE branch has its
                // own placeholders.
                q.SQL = string.Format(@"SELECT DISTINCT
                                     P.IDPARCEIRO, 
                                     P.NOME 
                                            FROM PARCEIRO P 
		                                INNER JOIN PAINELATENDIMENTOS PA ON P.IDPARCEIRO = PA.IDPARCEIRO
		                                INNER JOIN FREQUENCIADEATIVIDADES FA ON P.IDPARCEIRO = FA.IDPARCEIRO
		                                INNER JOIN LOCAL L ON PA.IDLOCALFATURAMENTO = L.IDLOCAL
                                    WHERE   CASE
						                     WHEN PA.DATAFINALIZADO IS NULL 
							                     THEN CASE
								                     WHEN PA.DATAREPROGRAMACAO IS NULL
									                     THEN PA.DATAAGENDA::DATE >= '{0}' AND PA.DATAAGENDA::DATE <= '{1}'
								                     WHEN PA.DATAREPROGRAMACAO IS NOT NULL
									                     THEN PA.DATAREPROGRAMACAO::DATE >= '{2}' AND PA.DATAREPROGRAMACAO::DATE <= '{3}'
							                             END
						                     WHEN PA.DATAFINALIZADO IS NOT NULL 
							                     THEN PA.DATAFINALIZADO::DATE >= '{4}' AND PA.DATAFINALIZADO::DATE <= '{5}'
											END
					                      AND PA.IDTIPODEJUSTIFICATIVA IN ({6})
					                      AND PA.SITUACAO IN ({7})
                                          AND L.IDLOCAL IN (SELECT DISTINCT L.IDLOCAL 
                                                                                    FROM USUARIO U
                                                                                   INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO 
                                                                                                             AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0
                                                                                  UNION 
                                                                                  SELECT DISTINCT L.IDLOCAL 
                                                                                    FROM USUARIO U 
                                                                                   INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                                                              AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO 
                                                                                                      AND COALESCE(R.RESTRITO,0) <> 1
                                                                                   INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO 
                                                                                                             AND CR.ENVIAPARCEIROS = 1 
                                                                                                             AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0
                                                                                  UNION
                                                                                  SELECT DISTINCT L.IDLOCAL 
                                                                                    FROM USUARIO U
                                                                                   INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                                                              AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO 
                                                                                                      AND COALESCE(R.RESTRITO,0) <> 1
                                                                                   INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO 
                                                                                                            AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0
                                                                                  UNION 
                                                                                  SELECT DISTINCT L.IDLOCAL  
                                                                                    FROM USUARIO U
                                                                                   INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO 
                                                                                                              AND UF.ENVIAUSUARIOS = 1 
                                                                                                              AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0)"
                    , TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), SomenteIds(ContainerCargasConfirmadasFiltros.IDMotivosAtendimentos), SomenteIds(ContainerCargasConfirmadasFiltros.IDSituacoes));

                // Every appended clause lands after the closing parenthesis of the site subquery,
                // so it joins the outer WHERE. Each must therefore begin with " AND ". A null list
                // leaves its criterion out entirely.
                if (ContainerCargasConfirmadasFiltros.IDParceiros != null)
                {
                    // An empty string is not null, so it still adds the clause. The test is on P,
                    // the customer itself, so it removes whole customers from the DISTINCT list. A
                    // listed customer still needs at least one entry that passes every other
                    // criterion before it appears.
                    q.SQL += " AND P.IDPARCEIRO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDParceiros) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDResponsaveis != null)
                {
                    // The column belongs to the panel entry. An entry with no responsible user
                    // holds null there, and null never matches an IN list. Setting this filter
                    // therefore drops such entries, and it can drop a customer whose only
                    // qualifying entries lack a responsible user.
                    q.SQL += " AND PA.IDUSUARIORESPONSAVEL IN (" + SomenteIds(ContainerCargasConfirmadasFiltros.IDResponsaveis) + ")";
                }
                // IDFilial 0 means every branch. Any other value restricts the panel entries to
                // that branch.
                if (ContainerCargasConfirmadasFiltros.IDFilial != 0)
                {
                    // IDFilial goes in as its plain ToString text, without quotes and without
                    // SomenteIds, so a value of 3 appends " AND PA.IDFILIAL = 3". The test is on
                    // the entry's branch, not on the branch recorded for the site in L.
                    q.SQL += string.Format(" AND PA.IDFILIAL = {0}", ContainerCargasConfirmadasFiltros.IDFilial);
                }
                if (ContainerCargasConfirmadasFiltros.IDProdutos != null)
                {
                    // PA.IDPRODUTO is the product of each entry. A customer stays in the list when
                    // any one of its qualifying entries has a listed product, even if its other
                    // entries do not.
                    q.SQL += " AND PA.IDPRODUTO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDProdutos) + ")";
                }

                // The subquery uses @IDUSUARIO in all four of its branches, so this binding has to
                // happen before Open. It takes the user from the shared context, not from the
                // filters.
                q.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Open runs the finished text with the bound user id and returns the mapped rows,
                // and the using block disposes the query whether Open returns or throws. No ORDER
                // BY is appended here or in any other method of this class, so the database
                // decides the row order.
                return q.Open<ContainerCargasConfirmadasParceiro>();
            }
        }

        /// <summary>
        /// Lists the distinct billing sites of one customer, using the same period, reason, status,
        /// staff, branch and product criteria, among the sites the current user reaches.
        /// IDParceiros is not applied here because IDParceiro already limits the result to one
        /// customer. The LEFT JOIN on CIDADE keeps a site that has no city, and CIDADE is then null.
        /// </summary>
        public List<ContainerCargasConfirmadasParceiroLocal> GetDadosLocalPorParceiro(ContainerCargasConfirmadasFiltros ContainerCargasConfirmadasFiltros, long IDParceiro)
        {
            // The date CASE always reaches one branch, so each entry is tested against exactly one
            // date. When DATAFINALIZADO, DATAREPROGRAMACAO and DATAAGENDA are all null, the
            // comparison yields null and WHERE drops the entry. IDParceiro is a number formatted
            // into {8}, so that IN list holds exactly one id. DISTINCT then collapses the
            // per-entry rows into one row per site and city description.
            using (ISQLQuery q = Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDParceiro goes in as {8} inside IN(...). The clauses appended below follow it
                // with AND.
                q.SQL = string.Format(@"SELECT DISTINCT L.DESCRICAO AS LOCALFATURAMENTO,
                                     C.DESCRICAO AS CIDADE,
                                     L.IDLOCAL AS IDLOCALFATURAMENTO
                                            FROM PARCEIRO P 
		                                INNER JOIN PAINELATENDIMENTOS PA ON P.IDPARCEIRO = PA.IDPARCEIRO
		                                INNER JOIN FREQUENCIADEATIVIDADES FA ON P.IDPARCEIRO = FA.IDPARCEIRO
		                                INNER JOIN LOCAL L ON PA.IDLOCALFATURAMENTO = L.IDLOCAL
		                                LEFT JOIN CIDADE C ON L.IDCIDADE = C.IDCIDADE
                                    WHERE CASE
						                     WHEN PA.DATAFINALIZADO IS NULL 
							                     THEN CASE
								                     WHEN PA.DATAREPROGRAMACAO IS NULL
									                     THEN PA.DATAAGENDA::DATE >= '{0}' AND PA.DATAAGENDA::DATE <= '{1}'
								                     WHEN PA.DATAREPROGRAMACAO IS NOT NULL
									                     THEN PA.DATAREPROGRAMACAO::DATE >= '{2}' AND PA.DATAREPROGRAMACAO::DATE <= '{3}'
							                             END
						                     WHEN PA.DATAFINALIZADO IS NOT NULL 
							                     THEN PA.DATAFINALIZADO::DATE >= '{4}' AND PA.DATAFINALIZADO::DATE <= '{5}'
					                      END
					                      AND PA.IDTIPODEJUSTIFICATIVA IN ({6})
					                      AND PA.SITUACAO IN ({7})
						  AND P.IDPARCEIRO IN({8})"
                          , TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), SomenteIds(ContainerCargasConfirmadasFiltros.IDMotivosAtendimentos), SomenteIds(ContainerCargasConfirmadasFiltros.IDSituacoes), IDParceiro);

                // Staff, branch and product filters here must match those used for the customer
                // list. Otherwise a listed customer can show sites with no matching entries.
                if (ContainerCargasConfirmadasFiltros.IDResponsaveis != null)
                {
                    // Entries with a null responsible user never match this IN list. When the
                    // filter is set, a site whose only qualifying entries have no responsible user
                    // is left out.
                    q.SQL += " AND PA.IDUSUARIORESPONSAVEL IN (" + SomenteIds(ContainerCargasConfirmadasFiltros.IDResponsaveis) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDFilial != 0)
                {
                    // The branch test is on PA, the entry, not on L. A site is listed when any of
                    // its qualifying entries carries the chosen branch, whatever branch the site
                    // record itself holds.
                    q.SQL += string.Format(" AND PA.IDFILIAL = {0}", ContainerCargasConfirmadasFiltros.IDFilial);
                }
                if (ContainerCargasConfirmadasFiltros.IDProdutos != null)
                {
                    // A site appears when at least one of its qualifying entries has a listed
                    // product. Entries for other products at that site do not hide it.
                    q.SQL += " AND PA.IDPRODUTO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDProdutos) + ")";
                }
                // Here the site restriction is not written out. The text is read from the
                // Descricao attribute value attached to SP_LOCALPORUSUARIO and placed inside IN
                // (...), so it must be a query or list that yields site ids. It is appended after
                // the optional filters, and since every clause before it begins with AND, they all
                // stay in the one WHERE.
                q.SQL += " AND L.IDLOCAL IN (" + CRM.DAO.utils.Attributes.KeyValueAttribute.GetFirst("Descricao", CRM.DAO.utils.DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>() + ")";
                // The user id comes from Contexto.Instance, not from the filters or the IDParceiro
                // argument. The site list therefore follows whichever user the shared context
                // holds when this method runs.
                q.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Each row's IDLOCALFATURAMENTO is the value GetCargasConfirmadas takes as its
                // first argument to list that site's entries.
                return q.Open<ContainerCargasConfirmadasParceiroLocal>();
            }
        }

        /// <summary>
        /// Returns one row per panel entry at the given billing site within the period, with
        /// frequency, product, responsible user, status and prices. USUARIO is left-joined, so an
        /// entry without a responsible user still appears, with RESPONSAVEL null.
        /// </summary>
        public List<ContainerCargasConfirmadasCargas> GetCargasConfirmadas(long IDLocalFaturamento, ContainerCargasConfirmadasFiltros ContainerCargasConfirmadasFiltros)
        {
            // Several columns prefer the order linked through PAINELATENDIMENTOSATENDIMENTO and
            // fall back to ULTIMOPEDIDO. If the linked order's item for the entry's product has a
            // unit price of 3.00 and the newest order shows 2.50, PRECOUNIT is 3.00. With no
            // linked item, PRECOUNIT is 2.50. CONDICAODEPAGAMENTO and TABELADEPRECO use the same
            // order of preference and end at '-' when both descriptions are null. PRECOUNIT and
            // PRECOTOTAL have no '-' fallback. QUANTIDADE_EMBALAGEM joins the frequency quantity
            // and unit symbol, so 10 and CX give "10/CX".
            using (ISQLQuery q = Util.SQLQueryNewInstance(TransactionDB))
            {
                // ULTIMOPEDIDO keeps, for each branch, customer, billing site and product, only
                // the item lines of the order with the newest DATAHORACADASTRO. When orders tie on
                // that timestamp and share a DATAMOVIMENTO, the highest IDPVPEDIDO wins, so orders
                // 40 and 41 registered at the same instant on the same movement date leave only
                // order 41. The SITUACAO <> 1 test sits outside both MAX subqueries. When the
                // newest order for a product has SITUACAO 1, that product therefore gets no row at
                // all. PVP is inner-joined on PA.IDPVPEDIDO, so a panel entry appears only when
                // its linked order is that newest one.
                q.SQL = string.Format(@"WITH ULTIMOPEDIDO AS (SELECT PEDIDO.IDFILIAL, 
			                                               PEDIDO.IDPARCEIRO, 
			                                               PEDIDO.IDLOCALFATURAMENTO, 
			                                               PEDIDO.DATAHORACADASTRO::DATE AS DATAPEDIDOO, 
			                                               PEDIDO.CODIGO AS NUMEROPEDIDOORIGEM, 
			                                               ITEM.IDPRODUTO, 
			                                               PEDIDO.IDPVPEDIDO, 
			                                               ITEM.VALORUNITARIOLIQUIDO AS PRECOUNIT,
			                                               ITEM.VALORTOTALLIQUIDO AS PRECOTOTAL,
			                                               PEDIDO.IDPVCONDICAOPAGAMENTO,
			                                               ITEM.IDPVTABELAPRECO
			                                                FROM PVPEDIDO PEDIDO 
			                                               INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
			                                               WHERE PEDIDO.SITUACAO <> 1
			                                                 AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
									                                          FROM PVPEDIDO 
							                                                 INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
							                                                 WHERE IDFILIAL = PEDIDO.IDFILIAL 
								                                           AND IDPARCEIRO = PEDIDO.IDPARCEIRO
								                                           AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
								                                           AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)                                         
							                                                 AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
								                                            FROM PVPEDIDO 
							                                           INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
							                                           WHERE IDFILIAL = PEDIDO.IDFILIAL 
								                                             AND IDPARCEIRO = PEDIDO.IDPARCEIRO
								                                             AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
								                                             AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
								                                             AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO))
                                            SELECT  U.NOME AS RESPONSAVEL,
                                                    PVP.DATAPEDIDOO::DATE AS DATAPEDIDOO, 
                                                    PVP.NUMEROPEDIDOORIGEM,
                                                    PA.DATAAGENDA::DATE AS DATAAGENDADAA, 
                                                    FAP.DIASPARARECORRENCIAPRODUTO AS FREQUENCIACOMPRA,  
                                                    PROD.DESCRICAO AS PRODUTO,
                                                    CASE
	                                                    WHEN PA.SITUACAO = 1 THEN '{{{{TZ_TXT_PENDENTE}}}}'
	                                                    WHEN PA.SITUACAO = 2 THEN '{{{{TZ_TXT_EM_ANDAMENTO}}}}'
	                                                    WHEN PA.SITUACAO = 3 THEN '{{{{TZ_TXT_FINALIZADO}}}}'
                                                    END AS SITUACAO,
                                                    PA.DATAFINALIZADO AS DATAFINALATENDIMENTO,
                                                    PAA.IDPVPEDIDO AS NUMEROPEDIDO,
                                                    CASE
							                            WHEN PCP.DESCRICAO IS NULL AND CP.DESCRICAO IS NULL THEN '-'
							                            WHEN PCP.DESCRICAO IS NULL THEN CP.DESCRICAO
							                            WHEN PCP.DESCRICAO IS NOT NULL THEN PCP.DESCRICAO
						                            END AS CONDICAODEPAGAMENTO,
                                                    CASE
							                            WHEN PTBP.DESCRICAO IS NULL AND TBP.DESCRICAO IS NULL THEN '-'
							                            WHEN PTBP.DESCRICAO IS NULL THEN TBP.DESCRICAO
							                            WHEN PTBP.DESCRICAO IS NOT NULL THEN PTBP.DESCRICAO
						                            END AS TABELADEPRECO,
                                                    FAP.QUANTIDADE || '/' || UM.SIGLA AS QUANTIDADE_EMBALAGEM,
                                                    CASE
							                            WHEN PPVPI.VALORUNITARIOLIQUIDO IS NULL THEN PVP.PRECOUNIT
							                            WHEN PPVPI.VALORUNITARIOLIQUIDO IS NOT NULL THEN PPVPI.VALORUNITARIOLIQUIDO
						                            END AS PRECOUNIT,
						                            CASE
							                            WHEN PPVPI.VALORTOTALLIQUIDO IS NULL THEN PVP.PRECOTOTAL   
							                            WHEN PPVPI.VALORTOTALLIQUIDO IS NOT NULL THEN PPVPI.VALORTOTALLIQUIDO
						                            END AS PRECOTOTAL
		                                        FROM PARCEIRO P
	                                                    INNER JOIN PAINELATENDIMENTOS PA ON P.IDPARCEIRO = PA.IDPARCEIRO
	                                                    LEFT JOIN PAINELATENDIMENTOSATENDIMENTO PAA ON PA.IDPAINELATENDIMENTOS = PAA.IDPAINELATENDIMENTOS
	                                                    LEFT JOIN PVPEDIDO PPVP ON PAA.IDPVPEDIDO = PPVP.IDPVPEDIDO
	                                                    LEFT JOIN PVPEDIDOITEM PPVPI ON PPVP.IDPVPEDIDO = PPVPI.IDPVPEDIDO
															AND PPVPI.IDPRODUTO = PA.IDPRODUTO
	                                                    LEFT JOIN PVTABELAPRECO PTBP ON PPVPI.IDPVTABELAPRECO = PTBP.IDPVTABELAPRECO
	                                                    LEFT JOIN PVCONDICAOPAGAMENTO PCP ON PPVP.IDPVCONDICAOPAGAMENTO = PCP.IDPVCONDICAOPAGAMENTO
	                                                    INNER JOIN LOCAL L ON PA.IDLOCALFATURAMENTO = L.IDLOCAL
	                                                    INNER JOIN FREQUENCIADEATIVIDADES FA ON P.IDPARCEIRO = FA.IDPARCEIRO
	                                                    INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FAL ON FA.IDFREQUENCIADEATIVIDADES = FAL.IDFREQUENCIADEATIVIDADES 
										            AND PA.IDLOCALFATURAMENTO = FAL.IDLOCAL
	                                                    INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAL.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
							                                        AND PA.IDPRODUTO = FAP.IDPRODUTO
	                                                    INNER JOIN PRODUTO PROD ON PA.IDPRODUTO = PROD.IDPRODUTO
	                                                    INNER JOIN ULTIMOPEDIDO PVP ON PA.IDPVPEDIDO = PVP.IDPVPEDIDO AND PA.IDPRODUTO = PVP.IDPRODUTO
	                                                    LEFT JOIN PVTABELAPRECO TBP ON PVP.IDPVTABELAPRECO = TBP.IDPVTABELAPRECO
	                                                    LEFT JOIN PVCONDICAOPAGAMENTO CP ON PVP.IDPVCONDICAOPAGAMENTO = CP.IDPVCONDICAOPAGAMENTO
							                            INNER JOIN UNIDADEDEMEDIDA UM ON PROD.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
                                                        LEFT JOIN USUARIO U ON PA.IDUSUARIORESPONSAVEL = U.IDUSUARIO
                                                WHERE L.IDLOCAL = {0}
					                                    AND CASE
					                                    WHEN PA.DATAFINALIZADO IS NULL 
							                                    THEN CASE
								                                    WHEN PA.DATAREPROGRAMACAO IS NULL
										                                    THEN PA.DATAAGENDA::DATE >= '{1}' AND PA.DATAAGENDA::DATE <= '{2}'
								                                    WHEN PA.DATAREPROGRAMACAO IS NOT NULL
										                                    THEN PA.DATAREPROGRAMACAO::DATE >= '{3}' AND PA.DATAREPROGRAMACAO::DATE <= '{4}'
							                                            END
						                                    WHEN PA.DATAFINALIZADO IS NOT NULL 
							                                    THEN PA.DATAFINALIZADO::DATE >= '{5}' AND PA.DATAFINALIZADO::DATE <= '{6}'
					                                            END
					                                    AND PA.IDTIPODEJUSTIFICATIVA IN ({7})
					                                    AND PA.SITUACAO IN ({8})"
                          , IDLocalFaturamento, TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), SomenteIds(ContainerCargasConfirmadasFiltros.IDMotivosAtendimentos), SomenteIds(ContainerCargasConfirmadasFiltros.IDSituacoes));

                // IDParceiros is applied here because a billing site can be reached through more
                // than one customer's panel entries.
                if (ContainerCargasConfirmadasFiltros.IDParceiros != null)
                {
                    // The clause trims rows rather than customers: at site {0}, only rows whose
                    // entry belongs to a listed customer remain. Unlike the site list, this method
                    // binds no user and has no site subquery, so the only site limit is the id
                    // formatted into {0}.
                    q.SQL += " AND P.IDPARCEIRO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDParceiros) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDResponsaveis != null)
                {
                    // This tests PA directly, so an entry without a responsible user fails the IN
                    // test. With the filter set, the LEFT JOIN to USUARIO no longer yields any row
                    // with RESPONSAVEL null.
                    q.SQL += " AND PA.IDUSUARIORESPONSAVEL IN (" + SomenteIds(ContainerCargasConfirmadasFiltros.IDResponsaveis) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDFilial != 0)
                {
                    // The branch compared is the entry's own. ULTIMOPEDIDO is joined on
                    // PA.IDPVPEDIDO, not on branch. The matched order is therefore always the one
                    // the entry names, and only when that order is the newest for its own branch,
                    // customer, site and product.
                    q.SQL += string.Format(" AND PA.IDFILIAL = {0}", ContainerCargasConfirmadasFiltros.IDFilial);
                }
                if (ContainerCargasConfirmadasFiltros.IDProdutos != null)
                {
                    // PPVPI, FAP, PROD and ULTIMOPEDIDO are all matched on the entry's product, so
                    // this one clause narrows every product-dependent column at once.
                    q.SQL += " AND PA.IDPRODUTO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDProdutos) + ")";
                }

                // string.Format turns each quadruple brace in the template into a double one.
                // SITUACAO therefore reaches the rows as '{{TZ_TXT_PENDENTE}}' for status 1,
                // '{{TZ_TXT_EM_ANDAMENTO}}' for 2 and '{{TZ_TXT_FINALIZADO}}' for 3, and as null
                // for any other status. Any literal brace added to this template must be doubled
                // in the same way, or string.Format throws a FormatException.
                return q.Open<ContainerCargasConfirmadasCargas>();
            }
        }

        /// <summary>
        /// Builds product totals for one customer. It uses the same period, reason, status, staff,
        /// branch and product criteria as the detail rows, and the same ULTIMOPEDIDO rule for the
        /// unit price. IDParceiros is not applied here because IDParceiro already selects the
        /// customer.
        /// </summary>
        public List<ContainerCargasConfirmadasResumo> GetResumoParcial(ContainerCargasConfirmadasFiltros ContainerCargasConfirmadasFiltros, long IDParceiro)
        {
            // The ULTIMOPEDIDO join here matches on the order id alone. The product test
            // PA.IDPRODUTO = PVP.IDPRODUTO is appended later, together with the GROUP BY. Without
            // that test, an entry whose order holds products A and B would join both item rows and
            // be counted twice, once at each price. Unlike the entry rows, this price always comes
            // from ULTIMOPEDIDO and never from an order linked through an attendance record.
            // IDParceiro is a number formatted into {8}.
            using (ISQLQuery q = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Within each group, QUANTIDADEEMBALAGEM is the summed frequency quantity with the
                // unit symbol. QUANTIDADE counts the panel entries. VALORTOTAL is the newest unit
                // price times that sum. For example, three entries with quantities 10, 10 and 5 at
                // a unit price of 2.50 give "25/CX", 3 and 62.50.
                q.SQL = string.Format(@"WITH ULTIMOPEDIDO AS (SELECT PEDIDO.IDFILIAL, 
			                                               PEDIDO.IDPARCEIRO, 
			                                               PEDIDO.IDLOCALFATURAMENTO, 
			                                               PEDIDO.DATAHORACADASTRO::DATE AS DATAPEDIDOO, 
			                                               PEDIDO.CODIGO AS NUMEROPEDIDOORIGEM, 
			                                               ITEM.IDPRODUTO, 
			                                               PEDIDO.IDPVPEDIDO, 
			                                               ITEM.VALORUNITARIOLIQUIDO AS PRECOUNIT,
			                                               ITEM.VALORTOTALLIQUIDO AS PRECOTOTAL,
			                                               PEDIDO.IDPVCONDICAOPAGAMENTO,
			                                               ITEM.IDPVTABELAPRECO
			                                                FROM PVPEDIDO PEDIDO 
			                                               INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
			                                               WHERE PEDIDO.SITUACAO <> 1
			                                                 AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
									                                          FROM PVPEDIDO 
							                                                 INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
							                                                 WHERE IDFILIAL = PEDIDO.IDFILIAL 
								                                           AND IDPARCEIRO = PEDIDO.IDPARCEIRO
								                                           AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
								                                           AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)                                         
							                                                 AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
								                                            FROM PVPEDIDO 
							                                           INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
							                                           WHERE IDFILIAL = PEDIDO.IDFILIAL 
								                                             AND IDPARCEIRO = PEDIDO.IDPARCEIRO
								                                             AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
								                                             AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
								                                             AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO))
                              SELECT PROD.DESCRICAO AS PRODUTOS,
                                     SUM(FAP.QUANTIDADE) || '/' || UM.SIGLA AS QUANTIDADEEMBALAGEM,
                                     COUNT(1) AS QUANTIDADE,
                                     PVP.PRECOUNIT * SUM(FAP.QUANTIDADE) AS VALORTOTAL
		                                FROM PARCEIRO P
	                                        INNER JOIN PAINELATENDIMENTOS PA ON P.IDPARCEIRO = PA.IDPARCEIRO
	                                        INNER JOIN LOCAL L ON PA.IDLOCALFATURAMENTO = L.IDLOCAL
	                                        INNER JOIN ULTIMOPEDIDO PVP ON PA.IDPVPEDIDO = PVP.IDPVPEDIDO
	                                        INNER JOIN FREQUENCIADEATIVIDADES FA ON P.IDPARCEIRO = FA.IDPARCEIRO
	                                        INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FAL ON FA.IDFREQUENCIADEATIVIDADES = FAL.IDFREQUENCIADEATIVIDADES 
										                                        AND PA.IDLOCALFATURAMENTO = FAL.IDLOCAL
	                                        INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAL.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
							                                        AND PA.IDPRODUTO = FAP.IDPRODUTO
	                                        INNER JOIN PRODUTO PROD ON PA.IDPRODUTO = PROD.IDPRODUTO
	                                        LEFT JOIN PVTABELAPRECO TBP ON PVP.IDPVTABELAPRECO = TBP.IDPVTABELAPRECO
	                                        LEFT JOIN PVCONDICAOPAGAMENTO CP ON PVP.IDPVCONDICAOPAGAMENTO = CP.IDPVCONDICAOPAGAMENTO
	                                        INNER JOIN UNIDADEDEMEDIDA UM ON PROD.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
                                            LEFT JOIN USUARIO U ON PA.IDUSUARIORESPONSAVEL = U.IDUSUARIO
                                    WHERE CASE
						                     WHEN PA.DATAFINALIZADO IS NULL 
							                     THEN CASE
								                     WHEN PA.DATAREPROGRAMACAO IS NULL
									                     THEN PA.DATAAGENDA::DATE >= '{0}' AND PA.DATAAGENDA::DATE <= '{1}'
								                     WHEN PA.DATAREPROGRAMACAO IS NOT NULL
									                     THEN PA.DATAREPROGRAMACAO::DATE >= '{2}' AND PA.DATAREPROGRAMACAO::DATE <= '{3}'
							                          END
						                     WHEN PA.DATAFINALIZADO IS NOT NULL 
							                     THEN PA.DATAFINALIZADO::DATE >= '{4}' AND PA.DATAFINALIZADO::DATE <= '{5}'
					                             END
					                      AND PA.IDTIPODEJUSTIFICATIVA IN ({6})
					                      AND PA.SITUACAO IN ({7})
                                          AND P.IDPARCEIRO IN({8})"
                          , TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), SomenteIds(ContainerCargasConfirmadasFiltros.IDMotivosAtendimentos), SomenteIds(ContainerCargasConfirmadasFiltros.IDSituacoes), IDParceiro);

                // These criteria repeat those of the detail rows so the summary totals cover the
                // same panel entries.
                if (ContainerCargasConfirmadasFiltros.IDResponsaveis != null)
                {
                    // A null responsible user never matches IN. With this filter set, the totals
                    // leave out entries that have no responsible user, even though USUARIO is
                    // left-joined.
                    q.SQL += " AND PA.IDUSUARIORESPONSAVEL IN (" + SomenteIds(ContainerCargasConfirmadasFiltros.IDResponsaveis) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDFilial != 0)
                {
                    // With IDFilial 0 the clause is skipped. The customer's entries from all
                    // branches then add into the same product, unit and price groups.
                    q.SQL += string.Format(" AND PA.IDFILIAL = {0}", ContainerCargasConfirmadasFiltros.IDFilial);
                }
                if (ContainerCargasConfirmadasFiltros.IDProdutos != null)
                {
                    // A product outside this list adds nothing to SUM or COUNT, so it gets no row
                    // at all rather than a row of zeros.
                    q.SQL += " AND PA.IDPRODUTO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDProdutos) + ")";
                }

                // GROUP BY has to be appended after every WHERE clause above. A filter added after
                // it would land in the wrong place in the SQL. Grouping by PVP.PRECOUNIT is what
                // allows that column in VALORTOTAL. As a result, one product appears once for each
                // distinct newest price among its entries.
                q.SQL += " AND PA.IDPRODUTO = PVP.IDPRODUTO GROUP BY PROD.DESCRICAO, UM.SIGLA, PVP.PRECOUNIT";

                // Groups are keyed on the product description, not its id. Two products with the
                // same description, unit symbol and newest price therefore merge into one row and
                // their quantities add up. Each list element is one group, so a customer with no
                // qualifying entries gets an empty list.
                return q.Open<ContainerCargasConfirmadasResumo>();
            }
        }

        /// <summary>
        /// Builds product totals across all customers, limited to billing sites the current user
        /// reaches through the same four routes as the customer list. Within each group,
        /// QUANTIDADEEMBALAGEM, QUANTIDADE and VALORTOTAL follow the per-customer summary. For
        /// example, quantities 10, 10 and 5 at a price of 2.50 give "25/CX", 3 and 62.50.
        /// </summary>
        public List<ContainerCargasConfirmadasResumo> GetResumo(ContainerCargasConfirmadasFiltros ContainerCargasConfirmadasFiltros)
        {
            // Unlike the per-customer summary there is no customer placeholder, so every customer
            // with entries at a reachable site is summed together. For example, two customers
            // whose newest orders both price a product at 2.50, with quantities 10 and 4, give one
            // row: "14/CX", 2 and 35.00.
            using (ISQLQuery q = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The date CASE and the site subquery match those in the customer list. Every
                // appended filter and the GROUP BY follow the subquery's closing parenthesis.
                q.SQL = string.Format(@"WITH ULTIMOPEDIDO AS (SELECT PEDIDO.IDFILIAL, 
			                                               PEDIDO.IDPARCEIRO, 
			                                               PEDIDO.IDLOCALFATURAMENTO, 
			                                               PEDIDO.DATAHORACADASTRO::DATE AS DATAPEDIDOO, 
			                                               PEDIDO.CODIGO AS NUMEROPEDIDOORIGEM, 
			                                               ITEM.IDPRODUTO, 
			                                               PEDIDO.IDPVPEDIDO, 
			                                               ITEM.VALORUNITARIOLIQUIDO AS PRECOUNIT,
			                                               ITEM.VALORTOTALLIQUIDO AS PRECOTOTAL,
			                                               PEDIDO.IDPVCONDICAOPAGAMENTO,
			                                               ITEM.IDPVTABELAPRECO
			                                                FROM PVPEDIDO PEDIDO 
			                                               INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
			                                               WHERE PEDIDO.SITUACAO <> 1
			                                                 AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
									                                          FROM PVPEDIDO 
							                                                 INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
							                                                 WHERE IDFILIAL = PEDIDO.IDFILIAL 
								                                           AND IDPARCEIRO = PEDIDO.IDPARCEIRO
								                                           AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
								                                           AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)                                         
							                                                 AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
								                                            FROM PVPEDIDO 
							                                           INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
							                                           WHERE IDFILIAL = PEDIDO.IDFILIAL 
								                                             AND IDPARCEIRO = PEDIDO.IDPARCEIRO
								                                             AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
								                                             AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
								                                             AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO))
                              SELECT PROD.DESCRICAO AS PRODUTOS,
                                     SUM(FAP.QUANTIDADE) || '/' || UM.SIGLA AS QUANTIDADEEMBALAGEM,
                                     COUNT(1) AS QUANTIDADE,
                                     PVP.PRECOUNIT * SUM(FAP.QUANTIDADE) AS VALORTOTAL
		                                FROM PARCEIRO P
	                                        INNER JOIN PAINELATENDIMENTOS PA ON P.IDPARCEIRO = PA.IDPARCEIRO
	                                        INNER JOIN LOCAL L ON PA.IDLOCALFATURAMENTO = L.IDLOCAL
	                                        INNER JOIN ULTIMOPEDIDO PVP ON PA.IDPVPEDIDO = PVP.IDPVPEDIDO
	                                        INNER JOIN FREQUENCIADEATIVIDADES FA ON P.IDPARCEIRO = FA.IDPARCEIRO
	                                        INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FAL ON FA.IDFREQUENCIADEATIVIDADES = FAL.IDFREQUENCIADEATIVIDADES 
										                                        AND PA.IDLOCALFATURAMENTO = FAL.IDLOCAL
	                                        INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAL.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
							                                        AND PA.IDPRODUTO = FAP.IDPRODUTO
	                                        INNER JOIN PRODUTO PROD ON PA.IDPRODUTO = PROD.IDPRODUTO
	                                        LEFT JOIN PVTABELAPRECO TBP ON PVP.IDPVTABELAPRECO = TBP.IDPVTABELAPRECO
	                                        LEFT JOIN PVCONDICAOPAGAMENTO CP ON PVP.IDPVCONDICAOPAGAMENTO = CP.IDPVCONDICAOPAGAMENTO
	                                        INNER JOIN UNIDADEDEMEDIDA UM ON PROD.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
                                            LEFT JOIN USUARIO U ON PA.IDUSUARIORESPONSAVEL = U.IDUSUARIO
                                    WHERE   CASE
						                     WHEN PA.DATAFINALIZADO IS NULL 
							                     THEN CASE
								                     WHEN PA.DATAREPROGRAMACAO IS NULL
									                     THEN PA.DATAAGENDA::DATE >= '{0}' AND PA.DATAAGENDA::DATE <= '{1}'
								                     WHEN PA.DATAREPROGRAMACAO IS NOT NULL
									                     THEN PA.DATAREPROGRAMACAO::DATE >= '{2}' AND PA.DATAREPROGRAMACAO::DATE <= '{3}'
							                             END
						                     WHEN PA.DATAFINALIZADO IS NOT NULL 
							                     THEN PA.DATAFINALIZADO::DATE >= '{4}' AND PA.DATAFINALIZADO::DATE <= '{5}'
					                        END
					                      AND PA.IDTIPODEJUSTIFICATIVA IN ({6})
					                      AND PA.SITUACAO IN ({7})
                                         AND L.IDLOCAL IN (SELECT DISTINCT L.IDLOCAL 
                                                                                    FROM USUARIO U
                                                                                   INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO 
                                                                                                             AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0
                                                                                  UNION 
                                                                                  SELECT DISTINCT L.IDLOCAL 
                                                                                    FROM USUARIO U 
                                                                                   INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                                                              AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO 
                                                                                                      AND COALESCE(R.RESTRITO,0) <> 1
                                                                                   INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO 
                                                                                                             AND CR.ENVIAPARCEIROS = 1 
                                                                                                             AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0
                                                                                  UNION
                                                                                  SELECT DISTINCT L.IDLOCAL 
                                                                                    FROM USUARIO U
                                                                                   INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                                                              AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO 
                                                                                                      AND COALESCE(R.RESTRITO,0) <> 1
                                                                                   INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO 
                                                                                                            AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0
                                                                                  UNION 
                                                                                  SELECT DISTINCT L.IDLOCAL  
                                                                                    FROM USUARIO U
                                                                                   INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO 
                                                                                                              AND UF.ENVIAUSUARIOS = 1 
                                                                                                              AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                                                   WHERE U.IDUSUARIO = @IDUSUARIO
                                                                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                     AND COALESCE(L.ATIVO, 1) = 1 
                                                                                     AND L.ELIMINADO = 0)"
                    , TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), TextoSQL(ContainerCargasConfirmadasFiltros.DataInicio), TextoSQL(ContainerCargasConfirmadasFiltros.DataFim), SomenteIds(ContainerCargasConfirmadasFiltros.IDMotivosAtendimentos), SomenteIds(ContainerCargasConfirmadasFiltros.IDSituacoes));

                // IDParceiros narrows the totals to the chosen customers. Null leaves all
                // customers that pass the site rule.
                if (ContainerCargasConfirmadasFiltros.IDParceiros != null)
                {
                    // P.IDPARCEIRO is the customer of each entry. A listed customer still needs
                    // entries at a site the user reaches, and a listed customer with none there
                    // adds nothing to the totals.
                    q.SQL += " AND P.IDPARCEIRO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDParceiros) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDResponsaveis != null)
                {
                    // All appended clauses act on P or PA of the outer query. Inside the site
                    // subquery, U and L name that subquery's own tables, so none of these clauses
                    // reach into it, and renaming the outer L leaves the subquery unchanged.
                    q.SQL += " AND PA.IDUSUARIORESPONSAVEL IN (" + SomenteIds(ContainerCargasConfirmadasFiltros.IDResponsaveis) + ")";
                }
                if (ContainerCargasConfirmadasFiltros.IDFilial != 0)
                {
                    // The branch clause tests the entry's branch, while the USUARIOFILIAL route of
                    // the subquery separately admits whole branches of sites. An entry must pass
                    // both, so with IDFilial 3 it needs branch 3 and a site the user reaches by
                    // any of the four routes.
                    q.SQL += string.Format(" AND PA.IDFILIAL = {0}", ContainerCargasConfirmadasFiltros.IDFilial);
                }
                if (ContainerCargasConfirmadasFiltros.IDProdutos != null)
                {
                    // Only listed products with qualifying entries at reachable sites produce
                    // groups. An omitted product contributes nothing to any row.
                    q.SQL += " AND PA.IDPRODUTO IN(" + SomenteIds(ContainerCargasConfirmadasFiltros.IDProdutos) + ")";
                }

                // GROUP BY stays after every filter clause. @IDUSUARIO is bound here because the
                // site subquery references it.
                q.SQL += " AND PA.IDPRODUTO = PVP.IDPRODUTO GROUP BY PROD.DESCRICAO, UM.SIGLA, PVP.PRECOUNIT";
                // This binding is the only place a user id enters the query. The totals for two
                // users can therefore differ only through the site subquery.
                q.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Each returned element is one product, unit and price group summed over every
                // customer that passes. Unlike GetResumoParcial, nothing ties a row to a single
                // customer.
                return q.Open<ContainerCargasConfirmadasResumo>();
            }
        }
    }
}
