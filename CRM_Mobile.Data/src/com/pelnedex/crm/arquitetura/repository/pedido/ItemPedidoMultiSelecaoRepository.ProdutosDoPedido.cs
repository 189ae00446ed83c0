/*
 * Loads the product rows offered in a multi-selection order, and the summed net value of its
 * items, from a per-user temporary table of current products joined to payment terms and the
 * order's saved items. FindProdutosAsync reads two parameters and decides whether more than one
 * price table applies, caching that in maisDeUmaTabelaVinculadaParaUsuario. It then builds one of
 * two SQL queries and runs it with six positional parameters. If the temporary table is missing,
 * RegraPedidoMultiSelecao creates it and the query runs once more. Each returned row is then
 * linked to its conveniadas and their conditional rules on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.pedido {
	public partial class ItemPedidoMultiSelecaoRepository : Repository {

		/// <summary>
		/// Returns null if the select yields null. Otherwise each row carries prices, the saved
		/// quantity (0 when the product has no item in this order) and TOTAL as net unit value
		/// times quantity. idFilialEntrega is used only when the temporary table has to be created.
		/// </summary>
		public async Task<List<ItemPedidoMultiSelecao>> FindProdutosAsync(long idFilialEntrega, long idPedidoMultiSelecao, DateTime dataAtendimento, 
		                                                                  List<CondicaoDePagamento> filtroCondicaoDePagamentoRemovidas,
		                                                                  long idLocalFaturamento, long idClasse) {
			string campoDescricao = "TMP.DESCRICAO";
			// Any failure reading the parameter is swallowed and the plain description is kept;
			// with the parameter at "1", code 123 and description Soap become "123 - Soap".
			try {
				string exibirCodigoDaDescricao = DCParametro.getParameterValue("EXIBIR_CODIGO_DESCRICAO_PRODUTO");
				if ("1".Equals(exibirCodigoDaDescricao)) {
					campoDescricao = "TMP.CODIGO || ' - ' || TMP.DESCRICAO";
				}
			}catch{}

			string filtroCondicaoDePagamento = null;
			// A null or empty list adds no filter, while ids 3 and 7 give " AND
			// TMP.IDCONDICAODEPAGAMENTO NOT IN(3,7)". The ids are written into the SQL text rather
			// than bound, and only the first query variant appends this filter.
			if((filtroCondicaoDePagamentoRemovidas?.Count() ?? 0) > 0){
				filtroCondicaoDePagamento = " AND TMP.IDCONDICAODEPAGAMENTO NOT IN(" + String.Join(
					",", filtroCondicaoDePagamentoRemovidas.Select(s=> s.idCondicaoPagamento)) + ")";
			}

			List<Object> parameters = new List<Object>();

			string sql;
			// The cached flag is computed only while it has no value. A count of 0 or 1 distinct
			// price tables settles it as false. Above 1, a second count is taken over the
			// temporary table, limited to payment terms still due on dataAtendimento and to a
			// matching or null branch and local, and that count decides.
			if(!maisDeUmaTabelaVinculadaParaUsuario.HasValue){
				sql = @"SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT
                           FROM TABELADEPRECO TMP";
				maisDeUmaTabelaVinculadaParaUsuario = ExecuteScalar<int>(sql, parameters.ToArray(), "") > 1;

				if(maisDeUmaTabelaVinculadaParaUsuario.GetValueOrDefault()) {
					sql = @"SELECT COUNT(DISTINCT TMP.IDTABELADEPRECO) AS COUNT
                               FROM TEMP_PRODUTOSVIGENTESPORUSUARIO TMP
                              INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = TMP.IDCONDICAODEPAGAMENTO
                                                                     AND (COALESCE(DATAVENCIMENTO, CURRENT_DATE) >= DATE(?))
                              WHERE (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) 
                                AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?)";
					// These adds must follow the placeholder order of the count query: date,
					// branch, local.
					parameters.Add(dataAtendimento);
					parameters.Add(MobileContext.Instance.getIdFilial());
					parameters.Add(idLocalFaturamento);
					maisDeUmaTabelaVinculadaParaUsuario = ExecuteScalar<int>(sql, parameters.ToArray(), "") > 1;
				}
			}

			
			// A failure reading this parameter leaves the feature disabled.
			bool habilitaPrecosPorTabelaCondPagtoPedidoMultSelecao = false;
            try {
				string habilitar = DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO");
				if("1".Equals(habilitar)){
					habilitaPrecosPorTabelaCondPagtoPedidoMultSelecao = true;
				}
            }catch{}

			// With several tables or the parameter on, rows are split per payment condition and
			// their prices are corrected by its percentage. Otherwise the condition id is fixed at
			// 0 with no description, and prices come straight from the table.
			if (maisDeUmaTabelaVinculadaParaUsuario.GetValueOrDefault() || habilitaPrecosPorTabelaCondPagtoPedidoMultSelecao) {
				// Each price is scaled by (100 + percentage)/100 and rounded to three places, and
				// *1.0 keeps the division from truncating as integer. A price of 10 with 5% gives
				// 10 * 105 / 100 = 10.500, and a null percentage counts as 0, leaving the price
				// unchanged. The LEFT JOIN keeps products not yet in the order.
				sql = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    " + campoDescricao + @" AS DESCRICAO,
                                         	    TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                         	    TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                         	    TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                ROUND(TMP.PRECOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOTABELAPRECO,
                                                ROUND(TMP.PRECOMAXIMOTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMAXIMOTABELADEPRECO,
                                                ROUND(TMP.PRECOMINIMOITEMTABELADEPRECO * ((100+COALESCE(TMP.PERCENTUALCORRECAOCONDICAODEPAGAMENTO*1.0, 0))/100),3) AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                    	    
                                                TMP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                         	    TMP.DESCRICAOCONDICAODEPAGAMENTO AS DESCRICAOCONDICAODEPAGAMENTO,
                                                IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
                                                COALESCE(IPMS.QUANTIDADE, 0) AS QUANTIDADE,
                                         	    TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,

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

                                             WHERE (TMP.IDUSUARIO = ? AND TMP.IDCLASSEDEPRODUTO = ?)
                                                    AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?) 
                                                    " + filtroCondicaoDePagamento + @"
                                          GROUP BY TMP.IDPRODUTO,TMP.IDCONDICAODEPAGAMENTO,TMP.IDTABELADEPRECO,IPMS.IDITEMPEDIDOMULTISELECAO ORDER BY TMP.DESCRICAO";
            } else {
				// The PCP join here does not reference TMP, so it only requires that some payment
				// term still due on the date exists, and GROUP BY collapses the repeated rows it
				// produces. The item join still matches on TMP's condition id, even though the
				// selected condition id is 0.
				sql = @"SELECT TMP.IDPRODUTO AS IDPRODUTO,
                                                TMP.CODIGO AS CODIGOPRODUTO,
                                         	    " + campoDescricao + @" AS DESCRICAO,
                                         	    TMP.QUANTIDADEFRACAO AS QUANTIDADEFRACAOPRODUTO,
                                         	    TMP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                         	    TMP.DESCRICAOTABELADEPRECO AS DESCRICAOTABELAPRECO,
                                                TMP.PRECOITEMTABELADEPRECO AS PRECOTABELAPRECO,
                                                TMP.PRECOMAXIMOTABELADEPRECO AS PRECOMAXIMOTABELADEPRECO,
                                                TMP.PRECOMINIMOITEMTABELADEPRECO AS PRECOMINIMOTABELADEPRECO,
                                                TMP.DESCONTOMAXIMOTEMTABELADEPRECO AS DESCONTOMAXIMOTABELADEPRECO,                                    	    
                                                0 AS IDCONDICAODEPAGAMENTO,
                                         	    NULL AS DESCRICAOCONDICAODEPAGAMENTO,
                                                IPMS.IDITEMPEDIDOMULTISELECAO AS IDITEMPEDIDOMULTISELECAO,
                                                COALESCE(IPMS.QUANTIDADE, 0) AS QUANTIDADE,
                                         	    TMP.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                TMP.MAXIMODIASVENCIMENTO AS DIASDEVENCIMENTO,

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

                                          WHERE (TMP.IDUSUARIO = ? AND TMP.IDCLASSEDEPRODUTO = ?)
                                            AND (TMP.IDFILIAL IS NULL OR TMP.IDFILIAL = ?) AND (TMP.IDLOCAL IS NULL OR TMP.IDLOCAL = ?) 
                                          GROUP BY TMP.IDPRODUTO,TMP.IDCONDICAODEPAGAMENTO,TMP.IDTABELADEPRECO,IPMS.IDITEMPEDIDOMULTISELECAO ORDER BY TMP.DESCRICAO";

			}

			List<ItemPedidoMultiSelecao> resultado = null;
			try {
				// Clear drops the count query's values. The six values follow the placeholder
				// order shared by both SQL variants: date, order id, user, class, branch, local.
				parameters.Clear();
				parameters.Add(dataAtendimento);
				parameters.Add(idPedidoMultiSelecao);
				parameters.Add(MobileContext.Instance.getIdUsuario());
				parameters.Add(idClasse);
				parameters.Add(MobileContext.Instance.getIdFilial());
				parameters.Add(idLocalFaturamento);

				resultado = await SelectAsync<ItemPedidoMultiSelecao>(sql, parameters.ToArray(), "");
			} catch (Exception e) {
				// Only a missing temporary table is recovered: it is built for the delivery branch
				// and billing local, and the same query and parameters run once more. A second
				// failure propagates, and any other error is rethrown.
				if ("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(e.Message)) {
					await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(idFilialEntrega, idLocalFaturamento);
					resultado = await SelectAsync<ItemPedidoMultiSelecao>(sql, parameters.ToArray(), "");
				}else{
					throw e;
				}
			}

			// A null result goes back to the caller without any conveniadas linked.
			if (resultado == null)
				return null;

			List<ConveniadasPorProduto> resultadoProduto = null;

			// The linking runs on a worker thread and is awaited before returning. Conveniadas are
			// loaded once, and a CondicionaisProdutoRepository is created per row.
			await Task.Run(()=>{
				resultadoProduto = new ConveniadaPorProdutoRepository().FindAll();
				if (resultadoProduto !=null)
				{
					foreach (var p in resultado)
					{
						CondicionaisProdutoRepository cpr = new CondicionaisProdutoRepository();
						// Matching uses codigoProduto, so rows of the same product under different
						// conditions or tables each get their own list with the same links.
						p.conveniadaPorProdutos = resultadoProduto.Where(s => s.produto.codigoProduto == p.codigoProduto).ToList();
						if (p.conveniadaPorProdutos != null)
						{
							foreach (var c in p.conveniadaPorProdutos)
							{
								// The conditions are loaded per link and scoped to the given order
								// id, also on rows with no order item.
								c.condicionaisProdutos = cpr.FindAll<CondicionaisProduto>(idPedidoMultiSelecao: idPedidoMultiSelecao,idConveniadaPorProduto: c.getIdConveniadaPorProduto);
							}
						}
					}
				}
			});

			return resultado;
		}
				
		/// <summary>
		/// Sums VALORLIQUIDOUNITARIO times QUANTIDADE over the order's items for one class and
		/// product. When the result list is empty, FirstOrDefault yields 0.
		/// </summary>
		public async Task<decimal> GetSomaValorLiquidoItensPorPedidoAsync(long idPedidoMultiSelecao, long idClasse, long idProduto) {

			List<Object> parameters = new List<Object>();
			string sql = @"SELECT SUM(IPMS.VALORLIQUIDOUNITARIO * IPMS.QUANTIDADE) AS TOTAL
                                          FROM ITEMPEDIDOMULTISELECAO AS IPMS
                                         WHERE IDPEDIDOMULTISELECAO = ?
                                      AND IPMS.IDCLASSEPRODUTO = ? AND IPMS.IDPRODUTO = ?";

			List<ItemPedidoMultiSelecao> resultado = null;
			try {
				parameters.Clear();
				parameters.Add(idPedidoMultiSelecao);
				parameters.Add(idClasse);
				parameters.Add(idProduto);

				resultado = await SelectAsync<ItemPedidoMultiSelecao>(sql, parameters.ToArray(), "");
			} catch (Exception e) {
				// On the missing temporary table error, the table is created with -1 for branch
				// and local, and the query runs again synchronously with the same parameters.
				if ("no such table: TEMP_PRODUTOSVIGENTESPORUSUARIO".Equals(e.Message)) {
					await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1L, -1L);
					resultado = Select<ItemPedidoMultiSelecao>(sql, parameters.ToArray(), "");
				}else{
					throw e;
				}
			}

			// Only the first row's total is read, since the aggregate query returns a single row.
			return resultado.Select(s => { return s.total; }).FirstOrDefault();
		}
	}
}
