/*
 * Searches the rows for one product, or for the products under it, that are valid for the current
 * user and branch on an attendance date, and prices each row into a list for the multi-selection
 * order. The method first settles and caches whether more than one price table applies, reading
 * two optional parameters along the way. It then picks one of two queries, runs it against a
 * temporary table, and rebuilds that table and retries if it does not exist yet. Rows are then
 * de-duplicated per product and price-table item and priced on a worker thread while temporary
 * parameters are set. Any failure is reported and whatever was priced so far is returned.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.condicaopagamento;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Only the product id, the similarity flag and the attendance date shape the query here;
        /// user and branch come from MobileContext. The result is null when the query yields
        /// nothing, when no row could be priced, or when an error occurs before pricing starts.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> PesquisaProdutoMultiSelecaoAsync(
            long idProdutoPesquisa, 
            bool pesquisaPorSimilaridade, 
            DateTime dataAtendimento,
            long idClassePesquisa, 
            long idTabelaPreco, 
            long idCondicaoPagamento, 
            long idPedidoMultiSelecao, 
            long idFilialEntrega, 
            long idLocalFaturamento)
        {
            // Holds the raw query rows; resultadoProduto holds only the rows priced by the rule
            // and is what the method returns.
            List<ItemPedidoMultiSelecao> resultado = null;
            List<ItemPedidoMultiSelecao> resultadoProduto = null;

            List<Object> parametro = new List<object>();
            string sql = string.Empty;

            // The count of price tables is worked out only while ConsultaMaisDeUmaTabela has no
            // value; once set, later calls reuse it and skip both counts.
            if (!ConsultaMaisDeUmaTabela.HasValue)
            {
                sql = @"SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT
                           FROM TABELADEPRECO TMP";

                // The first count covers every price table, so a single table overall settles the
                // answer as false without the narrower query.
                ConsultaMaisDeUmaTabela = ExecuteScalar<int>(sql, parametro.ToArray()) > 1;

                // With several tables overall, the second count keeps only those whose payment
                // conditions have a due date not before the attendance date (a missing date counts
                // as today) and whose branch and location are empty or match. For example, three
                // tables overall but one valid here gives false.
                if (ConsultaMaisDeUmaTabela.GetValueOrDefault())
                {
                    sql = @"SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT
                               FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                              INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                                     AND (COALESCE(DATAVENCIMENTO, CURRENT_DATE) >= DATE(?))
                              WHERE (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) 
                                AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?)";
                    // The three values fill the three placeholders in order: date, branch,
                    // location.
                    parametro.Add(dataAtendimento);
                    parametro.Add(MobileContext.Instance.getIdFilial());
                    parametro.Add(MobileContext.Instance.getIdLocalFilial());

                    ConsultaMaisDeUmaTabela = ExecuteScalar<int>(sql, parametro.ToArray()) > 1;
                }
            }

            // Stays false if the parameter is missing or its lookup throws, since the exception is
            // swallowed.
            bool habilitarPrecos = false;
            try
            {
                if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO", null, true)))
                {
                    habilitarPrecos = true;
                }
            }
            catch { }

            // Default product description column; the next block may swap it for code plus
            // description, so a code 123 shows as "123 - " followed by the description.
            string descricaoProduto = "TMP.DESCRICAO";

            try
            {
                //Codigo no Material-  CU03.02.1 Selecionar Produto
                try
                {
                    if ("1".Equals(DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO", null, true)))
                    {
                        descricaoProduto = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
                    }
                }
                catch { }

                //Por Codigo de Produto
                string and_IdProduto = String.Format(" TMP.IDPRODUTO = {0} ", idProdutoPesquisa);

                //Por Similaridade
                if (pesquisaPorSimilaridade)
                {
                    // Similarity search matches the products whose IDPRODUTOSUPERIOR is the
                    // searched id, not the searched id itself.
                    and_IdProduto = String.Format(" TMP.IDPRODUTO IN(SELECT P.IDPRODUTO FROM PRODUTO P WHERE P.IDPRODUTOSUPERIOR = {0}) ", idProdutoPesquisa);
                }

                // Starts a fresh parameter list so the values from the price table count do not
                // shift the placeholders of the search query.
                parametro = new List<object>();

                // When several tables apply or per-table pricing is enabled, payment condition id
                // and description are real columns, so a product can return one row per condition.
                // Each price is scaled by the condition's correction: price 10 with 5 percent
                // gives ROUND(10 * 105 / 100, 3) = 10.5; a null percentage leaves the price
                // unchanged. The *1.0 keeps the division from being done on integers.
                if (ConsultaMaisDeUmaTabela.GetValueOrDefault() || habilitarPrecos)
                {
                    sql = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    " + descricaoProduto + @" AS DESCRICAO,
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
                                                --AND TMP.IDCLASSEDEPRODUTO = ?
                                                AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)) AND
                                                /*(NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                                   FROM PRAZOCONDICAODEPAGAMENTO
                                                                                   WHERE DATAVENCIMENTO IS NOT NULL
                                                                                   AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                                   AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO)) AND*/
                                                " + and_IdProduto + @"    
                                          GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,11 ORDER BY TMP.DESCRICAO ";
                }
                else
                {
                    // The condition columns are constants here, and since column 11 is part of
                    // GROUP BY 1 to 11, rows that differ only in payment condition collapse into
                    // one per product and price item.
                    sql = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    " + descricaoProduto + @" AS DESCRICAO,
                                         	    TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                         	    TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                         	    TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                ROUND(TMP.PRECOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOTABELAPRECO,
                                                ROUND(TMP.PRECOMAXIMOTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMAXIMOTABELADEPRECO,
                                                ROUND(TMP.PRECOMINIMOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                    	    
                                                0 AS IDCONDICAODEPAGAMENTO,
                                         	    '' AS DESCRICAOCONDICAODEPAGAMENTO,
                                         	    TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,
                                                TMP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                                TMP.DESCRICAOCLASSEDEPRODUTO AS DESCRICAOCLASSEDEPRODUTO
                                           FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                                                 INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO 
                                                                                                AND (DATAVENCIMENTO IS NULL OR DATE(DATAVENCIMENTO) >= DATE(?))              
                                          WHERE (TMP.IDUSUARIO = ? 
                                                --AND TMP.IDCLASSEDEPRODUTO = ?
                                                AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?)) AND
                                                /*(NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                                   FROM PRAZOCONDICAODEPAGAMENTO
                                                                                   WHERE DATAVENCIMENTO IS NOT NULL
                                                                                   AND DATE(DATAVENCIMENTO) < DATE(?)
                                                                                   AND IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO)) AND*/
                                                " + and_IdProduto + @"    
                                          GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,11 ORDER BY TMP.DESCRICAO ";
                }

                try
                {
                    parametro.Add(dataAtendimento);
                    parametro.Add(MobileContext.Instance.getIdUsuario());
                    parametro.Add(MobileContext.Instance.getIdFilial());

                    resultado = await SelectAsync<ItemPedidoMultiSelecao>(sql, parametro.ToArray());
                }
                //Codigo no Material-  CU03.04 Selecionar Classe de Produto - Tabela Temporario nao foi criado Recriar e Executar sql novamente
                catch (Exception ex)
                {
                    // Only this exact message triggers the rebuild; any other error is rethrown to
                    // the outer handler. The retry reuses the same SQL and parameters and runs
                    // once.
                    if ("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(ex.Message))
                    {
                        //idUsuario = -1 e idFilial = -1 Executar Criacao de tabelas com todas as classes e itens de tabela de preco porem sem vendedor especifico (padro 5443605354435760172001131032535204162351)
                        await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1, -1);

                        resultado = await SelectAsync<ItemPedidoMultiSelecao>(sql, parametro.ToArray());
                    } else throw;
                }

                parametro = null;

                if (resultado != null)
                {
                    // Pricing runs on a worker thread and is awaited, so resultadoProduto is
                    // complete before it is returned.
                    await System.Threading.Tasks.Task.Run(() => {

                        Repository repositoryJoin = new Repository();
                        // Temporary parameters are cleared first so values left from a previous
                        // run cannot leak into this one, and the order type is set for the pricing
                        // rule.
                        DCParametro.RemoverParametrosTemporarios();
                        DCParametro.SetParametroTemporario(-2, "TIPO_PEDIDO", "PM");
                        // Maps product id to the price-table item ids already handled, so only the
                        // first row of each pair in description order is priced.
                        Dictionary<long, Dictionary<long, string>> controle = new Dictionary<long, Dictionary<long, string>>();
                        
                        foreach (var item in resultado)
                        {
                            if (controle.ContainsKey(item.idProduto) && controle[item.idProduto].ContainsKey((long)item.idItemTabelaDePreco))
                            {
                                continue;
                            }

                            // Relies on the lookup returning null when absent: after the clear
                            // above, the first row handled stores its condition id as the default
                            // (0 in the branch without conditions).
                            if (DCParametro.getParameterValue("_PEDIDO_PM_CONDICAO_PAGAMENTO_PADRAO_") == null)
                            {
                                DCParametro.SetParametroTemporario(-2, "_PEDIDO_PM_CONDICAO_PAGAMENTO_PADRAO_", "" + item.idCondicaoDePagamento);
                            }

                            if (controle.ContainsKey(item.idProduto))
                            {
                                controle[item.idProduto].Add((long)item.idItemTabelaDePreco, "ok");
                            }
                            else
                            {
                                controle.Add(item.idProduto, new Dictionary<long, string>());
                                controle[item.idProduto].Add((long)item.idItemTabelaDePreco, "ok");
                            }

                            // Every call shares one Repository instance; a null result means the
                            // row could not be priced and it is left out.
                            ItemPedidoMultiSelecao aux = RegraPedidoMultiSelecao.CalcularPrecoItemDeAcordoComTabela(item, dataAtendimento, null, repositoryJoin);
                            if (aux != null)
                            {
                                if (resultadoProduto == null) resultadoProduto = new List<ItemPedidoMultiSelecao>();

                                aux.descricaoCondicaoDePagamento += " - preco minimo: " + aux.precoMinimoTabelaDePreco?.ToString("n") + " preco maximo " + aux.precoMaximoTabelaDePreco?.ToString("n");
                                item.descricaoCondicaoDePagamento += " - preco minimo: " + item.precoMinimoTabelaDePreco?.ToString("n") + " preco maximo " + item.precoMaximoTabelaDePreco?.ToString("n");

                                resultadoProduto.Add(aux);
                            }
                        }

                        // The temporary parameters are removed again so the order type and default
                        // condition do not stay set for later code.
                        controle.Clear();
                        DCParametro.RemoverParametrosTemporarios();
                    });

                    // Still null if every row was skipped or could not be priced.
                    return resultadoProduto;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Errors from the queries, the table rebuild or the pricing loop are reported
                // instead of thrown; the list may hold the rows priced before the failure.
                DCUtils.EnviaInsights(ex, null, null, null);

                return resultadoProduto;
            }
        }      
     }
}
