/*
 * Loads the product rows a multi-selection order can offer, reading the per-user table
 * TEMP_PRODUTOSVIGENTESPORUSUARIO joined with payment-term installments that are still due on the
 * service date. Both methods first fill the shared flag ConsultaMaisDeUmaTabela, which stays null
 * until a call computes it and is then reused by later calls of either method. That flag, or the
 * HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO parameter set to "1", picks the
 * query variant that keeps the payment condition id and description on each row; otherwise those
 * come back as 0 and empty text. When a select fails because the temporary table is missing, each
 * method has RegraPedidoMultiSelecao create it and tries again, and any other exception is
 * rethrown. One method filters by product class, the other by one product id or code.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Returns the rows of one product class for the logged user and branch, with the
        /// payment-condition correction applied to prices in both query variants. dataAtendimento
        /// drives the installment due-date filter, and idClasse is matched against
        /// IDCLASSEDEPRODUTO.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> BuscaItensPedidoPorClasseAsync(DateTime dataAtendimento, long idClasse)
        {
            List<ItemPedidoMultiSelecao> resultado = null;

            // The same list is used for the count queries and is then recreated for the product
            // select, so the two never share parameters.
            var parametros = new List<object>();

            var strQuery = string.Empty;

            /**
             *  Checa se existem mais de 1 tabela de preco para a pessoa
             */
            if (ConsultaMaisDeUmaTabela == null)
            {
                // This first count runs over the whole TABELADEPRECO table and has no
                // placeholders, so the still-empty parameter list fits it.
                strQuery = "SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT"
                    + " FROM TABELADEPRECO TMP";

                // ExecuteScalar runs synchronously here and is not awaited. A count of 0 or 1
                // stores false, and the narrower count below is skipped.
                ConsultaMaisDeUmaTabela = ExecuteScalar<int>(strQuery, parametros.ToArray()) > 1;

                // The narrower count runs only when the global count is above one.
                if (ConsultaMaisDeUmaTabela.GetValueOrDefault())
                {
                    // Counts the distinct price tables the current branch and local can reach
                    // through a payment condition that has an installment due on or after the
                    // service date. A null due date is treated as today through COALESCE with
                    // CURRENT_DATE. A null branch or local on a row matches any value. Example:
                    // TABELADEPRECO holds 3 tables, but only 1 is reachable here, so the flag ends
                    // false.
                    strQuery = @"SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT
                               FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                              INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                                     AND (COALESCE(DATAVENCIMENTO, CURRENT_DATE) >= DATE(?))
                              WHERE (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) 
                                AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?)";

                    // Bound in the order of the three placeholders: service date, branch, then
                    // local.
                    parametros.Add(dataAtendimento);
                    parametros.Add(MobileContext.Instance.getIdFilial());
                    parametros.Add(MobileContext.Instance.getIdLocalFilial());

                    // The flag is true only when both counts exceed one. Once it holds true or
                    // false, this whole block is skipped on later calls until something sets it
                    // back to null, as the product search's recovery does.
                    ConsultaMaisDeUmaTabela = ExecuteScalar<int>(strQuery, parametros.ToArray()) > 1;
                }
            }

            // The parameter read sits in an empty catch, so a lookup that throws simply leaves
            // this false. Only the exact text "1" turns it on; "true" or " 1" do not.
            var considerarDVCLista = false;
            try
            {
                if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO")))
                {
                    considerarDVCLista = true;
                }
            }
            catch
            {
            }

            // The only two texts ever spliced into the SQL are these fixed column expressions.
            // With the parameter at "1", code 123 and description Widget show as "123 - Widget". A
            // failed lookup keeps the plain description.
            var colunasDescricao = "TMP.DESCRICAO";
            try
            {
                if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO")))
                {
                    colunasDescricao = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
                }
            }
            catch
            {
            }

            // Starts a fresh list so the count's three values do not come before the select's four
            // placeholders.
            parametros = new List<object>();

            // Both branches read the same table, filters and grouping. They differ only in whether
            // the payment condition id and description are real or blanked.
            if (ConsultaMaisDeUmaTabela.GetValueOrDefault() || considerarDVCLista)
            {
                // Each price is multiplied by (100 + percentage)/100 and rounded to three
                // decimals; the *1.0 keeps an integer percentage from truncating in integer
                // division. Example: price 20 with 7.5 gives 20*107.5/100 = 21.5, and a null
                // percentage gives a factor of 1. The join yields one row per matching
                // installment, and grouping on the first eleven output columns merges those
                // repeats. Rows are ordered by the raw description, not by the code-prefixed text.
                strQuery = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    " + colunasDescricao + @" AS DESCRICAO,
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
                                                TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,
                                                TMP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                                TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                          WHERE (TMP.IDUSUARIO = ? 
                                             AND TMP.IDCLASSEDEPRODUTO = ? 
                                             AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)) 
                                             /*AND (NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                                           FROM PRAZOCONDICAODEPAGAMENTO
                                                                                           WHERE DATAVENCIMENTO IS NOT NULL
                                                                                             AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                                             AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO))*/
                                          GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,11 ORDER BY TMP.DESCRICAO";
            }
            else
            {
                // Same select, but column 11 is the constant 0, so rows of one item under
                // different conditions merge whenever their corrected prices are equal. Callers
                // see condition 0 with an empty description.
                strQuery = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    " + colunasDescricao + @" AS DESCRICAO,
                                         	    TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                         	    TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                         	    TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                ROUND(TMP.PRECOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOTABELAPRECO,
                                                ROUND(TMP.PRECOMAXIMOTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMAXIMOTABELADEPRECO,
                                                ROUND(TMP.PRECOMINIMOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                    	    
                                                --TMP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                                0 AS IDCONDICAODEPAGAMENTO,
                                         	    --TMP.DESCRICAOCONDICAODEPAGAMENTO AS DESCRICAOCONDICAODEPAGAMENTO,
                                         	    '' AS DESCRICAOCONDICAODEPAGAMENTO,
                                         	    TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,
                                                TMP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                                TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                           AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                          WHERE (TMP.IDUSUARIO = ? 
                                             AND TMP.IDCLASSEDEPRODUTO = ? 
                                             AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)) 
                                             /*AND (NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                                           FROM PRAZOCONDICAODEPAGAMENTO
                                                                                           WHERE DATAVENCIMENTO IS NOT NULL
                                                                                             AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                                             AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO))*/
                                          GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,11 ORDER BY TMP.DESCRICAO";
            }

            try
            {
                // Bound in placeholder order: service date for the installment join, user, class,
                // branch. Unlike the count above, no local filter is applied.
                parametros.Add(dataAtendimento);
                parametros.Add(MobileContext.Instance.getIdUsuario());
                parametros.Add(idClasse);
                parametros.Add(MobileContext.Instance.getIdFilial());

                // Only this select sits inside the try, so only its failure can trigger the
                // recovery below.
                resultado = await SelectAsync<ItemPedidoMultiSelecao>(strQuery, parametros.ToArray());
            }
            catch (Exception e)
            {
                // The message is compared as exact text. Any other wording, including another
                // message for the same failure, goes to the rethrow.
                if (e.Message.Equals("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO"))
                {
                    // Builds the temporary table before the retry, passing -1L for both arguments.
                    await com.pelnedex.crm.arquitetura.regras.pedido.RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1L, -1L);
                    // Retried once with the same SQL and parameters; a second failure propagates
                    // to the caller.
                    resultado = await SelectAsync<ItemPedidoMultiSelecao>(strQuery, parametros.ToArray());
                }
                else
                {
                    throw e;
                }
            }

            // A null from the select returns null, not an empty list.
            if (resultado != null)
            {
                List<ItemPedidoMultiSelecao> resultadoProduto = null;

                // Task.Run only copies the reference, so the caller receives the same list object
                // the select produced.
                await Task.Run(() => {
                    resultadoProduto = resultado;
                });

                return resultadoProduto;
            }
            else return null;
        }
        
        /// <summary>
        /// Returns the rows for one product, matched on IDPRODUTO when pesquisaPorSimilaridade is
        /// false and on CODIGO when true, with idProdutoPesquisa bound in both cases. Unlike the
        /// class search, the count queries are inside the try, so a missing temporary table during
        /// the count is recovered too.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> BuscaProdutoMultiSelecaoPorIdAsync(DateTime dataAtendimento, long idProdutoPesquisa, bool pesquisaPorSimilaridade)
        {
            List<ItemPedidoMultiSelecao> resultado = null;

            var parametros = new List<object>();

            var strQuery = string.Empty;

            try
            {
                /**
                 *  Checa se existem mais de 1 tabela de preco para a pessoa
                 */
                if (ConsultaMaisDeUmaTabela == null)
                {
                    strQuery = "SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT"
                        + " FROM TABELADEPRECO TMP";

                    // Same two-step count as the class search: the global count first, then the
                    // branch-and-local count only when the first exceeds one.
                    ConsultaMaisDeUmaTabela = ExecuteScalar<int>(strQuery, parametros.ToArray()) > 1;

                    if (ConsultaMaisDeUmaTabela.GetValueOrDefault())
                    {
                        strQuery = @"SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT
                               FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                              INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                                     AND (COALESCE(DATAVENCIMENTO, CURRENT_DATE) >= DATE(?))
                              WHERE (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) 
                                AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?)";

                        parametros.Add(dataAtendimento);
                        parametros.Add(MobileContext.Instance.getIdFilial());
                        parametros.Add(MobileContext.Instance.getIdLocalFilial());

                        ConsultaMaisDeUmaTabela = ExecuteScalar<int>(strQuery, parametros.ToArray()) > 1;
                    }
                }

                var considerarDVCLista = false;
                // These reads are not guarded by their own catch. A lookup that throws reaches the
                // outer catch and is rethrown unless its message is the missing-table one. The
                // non-empty check gives the same outcome as comparing with "1" directly.
                if (!string.IsNullOrEmpty(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO")))
                {
                    if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO")))
                    {
                        considerarDVCLista = true;
                    }
                }

                var colunasDescricao = "TMP.DESCRICAO";
                // Picks the description column as in the class search; each parameter is fetched
                // twice.
                if (!string.IsNullOrEmpty(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO")))
                {
                    if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO")))
                    {
                        colunasDescricao = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
                    }
                }

                // Fresh list, so the select's placeholders start with the service date.
                parametros = new List<object>();

                // This branch keeps the real payment condition id and description on each row.
                if (ConsultaMaisDeUmaTabela.GetValueOrDefault() || considerarDVCLista)
                {
                    // The text ends with the WHERE clause's opening parenthesis still open. It is
                    // valid SQL only after the product filter and the closing suffix are appended.
                    strQuery = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                        TMP.CODIGO AS CODIGOPRODUTO,
                                     	" + colunasDescricao + @" AS DESCRICAO,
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
                                        TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,
                                        TMP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                        TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO
                                   FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                        INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                   AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                  WHERE (TMP.IDUSUARIO = ? 
                                     AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)";
                }
                else
                {
                    // Unlike the class search, this variant returns the raw prices with no
                    // condition correction. A price of 20 with a 10 percent correction comes back
                    // as 20 here and as 22 in the other variant.
                    strQuery = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                     	TMP.CODIGO AS CODIGOPRODUTO,
                                     	" + colunasDescricao + @" AS DESCRICAO,
                                     	TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                     	TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                     	TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                     	TMP.PRECOITEMTABELADEPRECO AS PRECOTABELAPRECO,
                                     	TMP.PRECOMAXIMOTABELADEPRECO AS PRECOMAXIMOTABELADEPRECO,
                                     	TMP.PRECOMINIMOITEMTABELADEPRECO AS PRECOMINIMOTABELADEPRECO,
                                        TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                  
                                        --TMP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                        0 AS IDCONDICAODEPAGAMENTO,
                                     	--TMP.DESCRICAOCONDICAODEPAGAMENTO AS DESCRICAOCONDICAODEPAGAMENTO,
                                     	'' AS DESCRICAOCONDICAODEPAGAMENTO,
                                        TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                        TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,
                                        TMP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                        TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO
                                   FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                        INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                   AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                  WHERE (TMP.IDUSUARIO = ? 
                                     AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)";
                }

                // These three values match the placeholders already in the text. The fourth is
                // added together with the product filter, which keeps the values in the same order
                // as the placeholders.
                parametros.Add(dataAtendimento);
                parametros.Add(MobileContext.Instance.getIdUsuario());
                parametros.Add(MobileContext.Instance.getIdFilial());

                // Example: 1500 with false finds the product whose id is 1500. With true, the same
                // 1500 is compared to CODIGO instead.
                if (pesquisaPorSimilaridade == false)
                {
                    strQuery = strQuery + " AND TMP.IDPRODUTO = ?";
                    parametros.Add(idProdutoPesquisa);
                }
                else
                {
                    strQuery = strQuery + " AND TMP.CODIGO = ?";
                    parametros.Add(idProdutoPesquisa);
                }

                // The leading parenthesis closes the one opened after WHERE. The grouping then
                // merges the repeats from the installment join as in the class search.
                strQuery = strQuery + @" ) GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,11 ORDER BY TMP.DESCRICAO";

                // Both the count queries and this select are covered by the catch below.
                resultado = await SelectAsync<ItemPedidoMultiSelecao>(strQuery, parametros.ToArray());
            }
            catch (Exception e)
            {
                // The message is matched as exact text, and every other exception is rethrown.
                if (e.Message.Equals("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO"))
                {
                    // Builds the temporary table with -1L for both arguments, as the class search
                    // does.
                    await com.pelnedex.crm.arquitetura.regras.pedido.RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1L, -1L);
                    // The table may have been missing at the count, whose text and parameters are
                    // not the product select's, so the count is taken again and the search rerun.
                    ConsultaMaisDeUmaTabela = null;
                    resultado = await BuscaProdutoMultiSelecaoPorIdAsync(dataAtendimento, idProdutoPesquisa, pesquisaPorSimilaridade);
                }
                else
                {
                    throw e;
                }
            }

            // Returns the select's own list, or null when the select gave null.
            if (resultado != null)
            {
                List<ItemPedidoMultiSelecao> resultadoProduto = null;

                await Task.Run(() => {
                    resultadoProduto = resultado;
                });

                return resultadoProduto;
            }
            else return null;
        }
    }
}
