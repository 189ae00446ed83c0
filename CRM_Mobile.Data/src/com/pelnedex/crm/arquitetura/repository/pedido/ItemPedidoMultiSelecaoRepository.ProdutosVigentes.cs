/*
 * Lists the products currently valid for the logged-in user from the temporary table
 * TEMP_PRODUTOSVIGENTESPORUSUARIO, each with its price-table item, payment condition and average
 * due days. The first method also joins the items already in a given multi-selection order, so
 * each row carries that item's running total. A nullable flag of the class and a system parameter
 * choose between two query shapes. Arguments are bound positionally, so their order must follow
 * the ? placeholders. After the select, rows are filtered in memory to those whose week window
 * contains the service date.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SQLite;
using Newtonsoft.Json;
using System.Linq;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// idFilialEntrega is used only if the temporary table has to be built; the branch filter
        /// in the query binds MobileContext's branch instead. descricaoProduto must not be null,
        /// because it is upper- and lower-cased below. The method returns null only when the select
        /// produces null.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> getTodosProdutosVigentesPorFilial(long idFilialEntrega, long idPedidoMultiSelecao, DateTime? dataAtendimento, long idLocalFaturamento, string descricaoProduto, List<CondicaoDePagamento> filtroCondicaoDePagamentoRemovidas = null)
        {
            List<ItemPedidoMultiSelecao> resultadoProduto = new List<ItemPedidoMultiSelecao>();
            // Default display text; the parameter below can switch it to code plus description, so
            // code 123 with "SOAP" shows as "123 - SOAP".
            string campoDescricao = "TMP.DESCRICAO";

            try
            {
                // Only the exact value "1" enables the combined text, and any failure reading the
                // parameter is swallowed, which keeps the plain description.
                if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO")))
                {
                    campoDescricao = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
                }
            }
            catch{}

            String condPgto = null;
            // The condition is false both for a null list (null > 0 is false) and for an empty
            // one. The ids are written straight into the SQL text rather than bound, so ids 4 and
            // 7 give "NOT IN(4,7)". Only the first query below inserts this fragment.
            if(filtroCondicaoDePagamentoRemovidas?.Count > 0)
            {
                condPgto = $" AND TMP.IDCONDICAODEPAGAMENTO NOT IN({string.Join(",",filtroCondicaoDePagamentoRemovidas.Select(s => s.idCondicaoPagamento))})";
            }
            
           

            List<object> args = new List<object>();
            string query = null;

            // As with the description option, only "1" sets this flag, and a failed read leaves it
            // false.
            bool habilitarPrecosPorTabelaECondicaoPedidoMultiSelecao = false;

            try
            {
                if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO")))
                {
                    habilitarPrecosPorTabelaECondicaoPedidoMultiSelecao = true;
                }
            }
            catch{}
            // A null flag counts as false, so only the parameter can select the per-condition
            // query then.
            if (maisDeUmaTabelaVinculadaParaUsuario.GetValueOrDefault() || habilitarPrecosPorTabelaECondicaoPedidoMultiSelecao)
            {
                // Per-condition query. Each price is scaled by the condition's correction
                // percentage and rounded to 3 places; the *1.0 forces real division, since integer
                // (100+5)/100 would give 1. For example, 10.00 with 5 percent becomes 10.5, and a
                // null percentage leaves the price unchanged. DIASDEVENCIMENTO averages the
                // unexpired terms, each taken as its fixed days or as the days from today to its
                // date, and falls back to MAXIMODIASVENCIMENTO. Terms of 30 days and of a date 60
                // days ahead average to 45. The inner join keeps only conditions with a term that
                // is undated or due on or after the service date. GROUP BY collapses the duplicate
                // rows that join creates.
                query = $@"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    {campoDescricao} AS DESCRICAO,
                                         	    TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                         	    TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                         	    TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                ROUND(TMP.PRECOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOTABELAPRECO,
                                                ROUND(TMP.PRECOMAXIMOTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMAXIMOTABELADEPRECO,
                                                ROUND(TMP.PRECOMINIMOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                    	    
                                                TMP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                         	    TMP.DESCRICAOCONDICAODEPAGAMENTO AS DESCRICAOCONDICAODEPAGAMENTO,
                                         	    TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                COALESCE( (SELECT AVG(COALESCE(PZ.DIASDEVENCIMENTO, ( julianday(date(PZ.DATAVENCIMENTO)) - julianday(date('now')) ))) AS MEDIADIASVENCIMENTO
                                                    FROM PRAZOCONDICAODEPAGAMENTO PZ WHERE (COALESCE(PZ.DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE) 
                                                    AND PZ.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                    GROUP BY PZ.IDCONDICAODEPAGAMENTO), TMP.MAXIMODIASVENCIMENTO) AS DIASDEVENCIMENTO,

                                                (COALESCE(IPMS.VALORLIQUIDOUNITARIO,0) * COALESCE(IPMS.QUANTIDADE,0))  AS TOTAL,
                                                TMP.IDTABELADEPRECO AS IDTABELADEPRECO,

                                                TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO,
                                                IPMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
                                                TMP.IDFILIAISESTOQUEVENCIDO AS IDFILIAISESTOQUEVENCIDO,
                                                TMP.FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO AS FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                 INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                          LEFT JOIN ITEMPEDIDOMULTISELECAO IPMS ON IPMS.IDITEMTABELADEPRECO = TMP.IDITEMTABELADEPRECO 
                                                                                AND IPMS.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                         									    AND IPMS.IDPEDIDOMULTISELECAO = ?
                                          WHERE(TMP.IDUSUARIO = ?) AND
                                              (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) AND
                                              (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ? ) AND
                                              (TMP.DESCRICAO LIKE ? OR TMP.DESCRICAO LIKE ?)
                                              {condPgto}
                                           GROUP BY TMP.IDPRODUTO,TMP.IDCONDICAODEPAGAMENTO,TMP.IDTABELADEPRECO,IPMS.IDITEMPEDIDOMULTISELECAO ORDER BY TMP.DESCRICAO";
            }
            else
            {
                // Query without per-condition prices: the table prices are returned as stored and
                // the condition id is reported as 0. The PCP join accepts a term of any existing
                // condition, so it only drops every row when no term is valid on the service date.
                // The order-item join still matches on TMP's condition.
                query = $@"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    {campoDescricao} AS DESCRICAO,
                                         	    TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                         	    TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                         	    TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                TMP.PRECOITEMTABELADEPRECO AS PRECOTABELAPRECO,
                                                TMP.PRECOMAXIMOTABELADEPRECO AS PRECOMAXIMOTABELADEPRECO,
                                                TMP.PRECOMINIMOITEMTABELADEPRECO AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                    	    
                                                0 AS IDCONDICAODEPAGAMENTO,
                                         	    NULL AS DESCRICAOCONDICAODEPAGAMENTO,
                                         	    TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                COALESCE( (SELECT AVG(COALESCE(PZ.DIASDEVENCIMENTO, ( julianday(date(PZ.DATAVENCIMENTO)) - julianday(date('now')) ))) AS MEDIADIASVENCIMENTO
                                                    FROM PRAZOCONDICAODEPAGAMENTO PZ WHERE (COALESCE(PZ.DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE) 
                                                    AND PZ.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                    GROUP BY PZ.IDCONDICAODEPAGAMENTO), TMP.MAXIMODIASVENCIMENTO) AS DIASDEVENCIMENTO,

                                                (COALESCE(IPMS.VALORLIQUIDOUNITARIO,0) * COALESCE(IPMS.QUANTIDADE,0))  AS TOTAL,
                                                TMP.IDTABELADEPRECO AS IDTABELADEPRECO,

                                                TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO,
                                                IPMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
                                                TMP.IDFILIAISESTOQUEVENCIDO AS IDFILIAISESTOQUEVENCIDO,
                                                TMP.FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO AS FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                 INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO IN (SELECT IDCONDICAODEPAGAMENTO FROM CONDICAODEPAGAMENTO) 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                                 LEFT JOIN ITEMPEDIDOMULTISELECAO IPMS ON IPMS.IDITEMTABELADEPRECO = TMP.IDITEMTABELADEPRECO 
                                                                                AND IPMS.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                         									    AND IPMS.IDPEDIDOMULTISELECAO = ?

                                          WHERE (TMP.IDUSUARIO = ?)
                                            AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) 
                                            AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?) 
                                            AND (TMP.DESCRICAO LIKE ? OR TMP.DESCRICAO LIKE ?)
                                          GROUP BY TMP.IDPRODUTO,TMP.IDCONDICAODEPAGAMENTO,TMP.IDTABELADEPRECO,IPMS.IDITEMPEDIDOMULTISELECAO ORDER BY TMP.DESCRICAO";
            }

            

            try
            {
                // Both query shapes share this placeholder order: service date, order id, user,
                // branch, billing location, then the two LIKE patterns.
                args.Clear();
                args.Add(dataAtendimento);
                args.Add(idPedidoMultiSelecao);
                args.Add(MobileContext.Instance.getIdUsuario());
                args.Add(MobileContext.Instance.getIdFilial());
                args.Add(idLocalFaturamento);
                // Two patterns, one upper-case and one lower-case: searching "Sab" gives "%SAB%"
                // and "%sab%". The match runs on the description alone, even when the code is
                // shown with it.
                args.Add(string.Format("%{0}%", descricaoProduto.ToUpper()));
                args.Add(string.Format("%{0}%", descricaoProduto.ToLower()));

                resultadoProduto = await SelectAsync<ItemPedidoMultiSelecao>(query, args.ToArray());
            }
            catch(Exception e)
            {
                // The match is on the exact message text. The table is built for idFilialEntrega
                // and idLocalFaturamento, and the same query and arguments are retried once. An
                // exception from the retry goes to the caller.
                if("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(e.Message))
                {
                    bool retorno = await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(idFilialEntrega,idLocalFaturamento);
                    resultadoProduto = await SelectAsync<ItemPedidoMultiSelecao>(query, args.ToArray());
                }
                else
                {
                    // Any other failure is rethrown unchanged to the caller.
                    throw e;
                }
            }

            

            if (resultadoProduto != null)
            {
                // Lifted DateTime? comparisons are false when either side is null. So a null
                // dataAtendimento, or a row without week dates, removes the row, and the list may
                // end up empty.
                resultadoProduto = resultadoProduto.Where(s => s.dataInicialSemana <= dataAtendimento && s.dataFinalSemana >= dataAtendimento).ToList();

                List<ItemPedidoMultiSelecao> resultadoProdutoProcessado = null;
                await Task.Run(() =>
                {
                    resultadoProdutoProcessado = resultadoProduto;
                });

                // The returned list is the week-filtered result.
                return resultadoProdutoProcessado;
            }

            // Reached only when the select returned null.
            return null;

        }

        /// <summary>
        /// Reduced lookup by product class. It has no order join (TOTAL is always 0) and no
        /// code-in-description option. It filters only by user and class, not by branch, location
        /// or text. It never builds the temporary table.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> getProdutosVigentesPorClasse(DateTime dataAtendimento, long idClasse)
        {
            List<ItemPedidoMultiSelecao> resultado = null;
            List<object> args = new List<object>();
            // Due days are worked out as in the first method, and the order-item id is always
            // NULL. The PCP join again acts only as a filter requiring a valid term of any
            // condition on the service date.
            String query = $@"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                                TMP.DESCRICAO AS DESCRICAO,
                                                TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                                TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                                TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                TMP.PRECOITEMTABELADEPRECO AS PRECOTABELAPRECO,
                                                TMP.PRECOMAXIMOTABELADEPRECO AS PRECOMAXIMOTABELADEPRECO,
                                                TMP.PRECOMINIMOITEMTABELADEPRECO AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,
                                                0 AS IDCONDICAODEPAGAMENTO,
                                                NULL AS DESCRICAOCONDICAODEPAGAMENTO,
                                                TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                COALESCE( (SELECT AVG(COALESCE(PZ.DIASDEVENCIMENTO, ( julianday(date(PZ.DATAVENCIMENTO)) - julianday(date('now')) ))) AS MEDIADIASVENCIMENTO
                                                    FROM PRAZOCONDICAODEPAGAMENTO PZ WHERE (COALESCE(PZ.DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE) 
                                                    AND PZ.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                    GROUP BY PZ.IDCONDICAODEPAGAMENTO), TMP.MAXIMODIASVENCIMENTO) AS DIASDEVENCIMENTO,
                                                0  AS TOTAL,
                                                TMP.IDTABELADEPRECO AS IDTABELADEPRECO,

                                                TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO,
                                                NULL AS IDITEMPEDIDOMULTISELECAO,
                                                TMP.IDFILIAISESTOQUEVENCIDO AS IDFILIAISESTOQUEVENCIDO,
                                                 TMP.FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO AS FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                 INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO IN (SELECT IDCONDICAODEPAGAMENTO FROM CONDICAODEPAGAMENTO) 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                          WHERE (TMP.IDUSUARIO = ?)
                                          AND TMP.IDCLASSEDEPRODUTO = ?
                                          GROUP BY TMP.IDPRODUTO,TMP.IDCONDICAODEPAGAMENTO,TMP.IDTABELADEPRECO ORDER BY TMP.DESCRICAO";

            // Placeholder order: service date, user, class.
            args.Add(dataAtendimento);
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(idClasse);

            try
            {
                resultado = await SelectAsync<ItemPedidoMultiSelecao>(query, args.ToArray());
            }
            catch (Exception e)
            {
                // Only this exact message is swallowed. It leaves resultado null, so the method
                // returns null, and every other exception is rethrown.
                if ("no such table: TEMP_PRODUTOSVIGENTES".Equals(e.Message))
                {
                }
                else
                {
                    throw e;
                }
            }



            if (resultado != null)
            {
                // dataAtendimento is never null here, so a row survives only if its week window
                // contains the date and both of its week dates are set.
                resultado = resultado.Where(s => s.dataInicialSemana <= dataAtendimento && s.dataFinalSemana >= dataAtendimento).ToList();
            }
            return resultado;
        }
    }
}
