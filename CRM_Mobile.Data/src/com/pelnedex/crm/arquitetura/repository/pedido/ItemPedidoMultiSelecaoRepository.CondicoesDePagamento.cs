/*
 * Reads rows of ITEMPEDIDOMULTISELECAO with EXCLUIDO = 0 from the SQLite store, joined with
 * product, unit, price table, price-table item, client-branch, progressive-discount and
 * payment-condition data. It then regroups the flat rows into per-product trees of payment
 * condition, then price table, then price-table item. Both methods run the same two-branch UNION
 * query, bind the same three positional parameters in the same order and map rows the same way.
 * The async method returns a deduplicated, sorted list of payment conditions. The synchronous one
 * also reads CP.FINANCIAMENTOOBRIGATORIO, counts matching items per price-table item and returns
 * one ItemPedidoMultiSelecao per product. In both, the comma-separated IDFILIAL list that the
 * query builds per payment condition decides which results are dropped for idFilialEntrega.
 */
using System;
using System.Data.Common;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository;
using System.Data;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.estoque;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
	public partial class ItemPedidoMultiSelecaoRepository : Repository
	{
		/// <summary>
		/// Builds the payment conditions available for the current rows in four steps: it runs the
		/// query, maps every result row to an ItemPedidoMultiSelecao, nests the rows per product
		/// into condition, price-table and item lists, then flattens those conditions. It keeps
		/// only the conditions whose branch list does not name idFilialEntrega, keeps one per
		/// idCondicaoPagamento, and sorts by diasDeVencimento, then descricao. An empty query
		/// result gives an empty list.
		/// </summary>
		public async Task<List<CondicaoDePagamento>> BuscarListaCondicoesDePagamentoPorProdutoAsync(long idFilialEntrega, long idLocalFaturamento, DateTime dataAtendimento) {
			// The first UNION branch keeps items whose payment condition has no
			// condicaopagamentofilial row flagged MOSTRARAPENASSEFORFILIALCADASTRADA = 1. A
			// missing CP row also gives a count of 0, so those items pass. The second branch keeps
			// items whose condition has a flagged CONDICAOPAGAMENTOFILIAL row for the given
			// IDLOCALFATURAMENTO. For a condition present in CONDICAOPAGAMENTO the two branches
			// exclude each other. UNION also collapses the identical rows that several matching
			// CONDIFILIAL rows would produce, because no CONDIFILIAL column is selected. Several
			// DESCONTOPROGRESSIVO rows for one product still yield one row each.
			var cmd = PrepareCommand(@"SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS ID,
										IPMS.idPedidoMultiSelecao AS idPedidoMultiSelecao,
										P.IDPRODUTO AS idProduto,
										P.DESCRICAO AS descricaoProduto,
										P.CODIGO AS codigoProduto,
										P.MARCA AS marcaProduto,
										P.CATEGORIA AS categoriaProduto,
										P.PESOBRUTOLITRAGEM AS pesoBrutoLitragemProduto,
										P.PESOLIQUIDO AS pesoLiquidoProduto,
										P.IPP AS ippProduto,
										P.IPPOBSERVACAO AS observacaoIppProduto,
										P.CODIGOBARRAS AS codigoBarrasProduto,
										U.DESCRICAO AS descricaoUnidade,
										U.CODIGO as codigoUnidade,
										ITPR.IDITEMTABELADEPRECO as idItemTabelaDePreco,
										ITPR.VALOR as valorItemTabelaPreco,
										ITPR.OBSERVACAO as observacaoItemTabelaDePreco,
										CPI.IDCLIENTEFILIAL as idConfiguracaoCompraMinimaIdealDoCliente,
										CPI.DESCRICAO as descricaoConfiguracaoCompraMinimaIdealDoCliente,
										DESCONTOPROGRESSIVO.IDDESCONTOPROGRESSIVO as idDescontoProgressivo,
										IPMS.IDTABELADEPRECO as idTabelaDePreco,
										TP.DESCRICAO as descricaoTabelaDePreco,
										(
										SELECT GROUP_CONCAT(CPF.IDFILIAL,',') from condicaopagamentofilial cpf WHERE cpf.IDCONDICAOPAGAMENTO = CP.IDCONDICAOPAGAMENTO and cpf.MOSTRARAPENASSEFORFILIALCADASTRADA = 1
										) idFiliaisEstoqueVencido,
										IPMS.IDCONDICAODEPAGAMENTO as idCondicaoDePagamento,
										CP.DESCRICAO as descricaoCondicaoDePagamento,
										CP.DIASDEVENCIMENTO as diasDeVencimento,
										1 as quantidadeEstoque
									FROM ITEMPEDIDOMULTISELECAO IPMS
										INNER JOIN PRODUTO P ON P.IDPRODUTO = IPMS.IDPRODUTO
										LEFT JOIN UNIDADE U ON U.IDUNIDADE = P.IDUNIDADE
										LEFT JOIN DESCONTOPROGRESSIVO ON DESCONTOPROGRESSIVO.IDPRODUTO = P.IDPRODUTO
										LEFT JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
										LEFT JOIN CONDICAOPAGAMENTO CP ON CP.IDCONDICAOPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO
										LEFT JOIN ITEMTABELADEPRECO ITPR ON ITPR.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
											AND ITPR.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO
								
										LEFT JOIN CLIENTEFILIAL CPI ON CPI.IDCLIENTE = IPMS.IDCLIENTE
											AND CPI.IDFILIAL = ?
											AND CPI.IDPRODUTO = P.IDPRODUTO
										WHERE IPMS.EXCLUIDO = 0
										AND (
										SELECT COUNT(*) from condicaopagamentofilial cpf WHERE cpf.IDCONDICAOPAGAMENTO = CP.IDCONDICAOPAGAMENTO and cpf.MOSTRARAPENASSEFORFILIALCADASTRADA = 1
										) = 0
										UNION
										SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS ID,
										IPMS.idPedidoMultiSelecao AS idPedidoMultiSelecao,
										P.IDPRODUTO AS idProduto,
										P.DESCRICAO AS descricaoProduto,
										P.CODIGO AS codigoProduto,
										P.MARCA AS marcaProduto,
										P.CATEGORIA AS categoriaProduto,
										P.PESOBRUTOLITRAGEM AS pesoBrutoLitragemProduto,
										P.PESOLIQUIDO AS pesoLiquidoProduto,
										P.IPP AS ippProduto,
										P.IPPOBSERVACAO AS observacaoIppProduto,
										P.CODIGOBARRAS AS codigoBarrasProduto,
										U.DESCRICAO AS descricaoUnidade,
										U.CODIGO as codigoUnidade,
										ITPR.IDITEMTABELADEPRECO as idItemTabelaDePreco,
										ITPR.VALOR as valorItemTabelaPreco,
										ITPR.OBSERVACAO as observacaoItemTabelaDePreco,
										CPI.IDCLIENTEFILIAL as idConfiguracaoCompraMinimaIdealDoCliente,
										CPI.DESCRICAO as descricaoConfiguracaoCompraMinimaIdealDoCliente,
										DESCONTOPROGRESSIVO.IDDESCONTOPROGRESSIVO as idDescontoProgressivo,
										IPMS.IDTABELADEPRECO as idTabelaDePreco,
										TP.DESCRICAO as descricaoTabelaDePreco,
										(
										SELECT GROUP_CONCAT(CPF.IDFILIAL,',') from condicaopagamentofilial cpf WHERE cpf.IDCONDICAOPAGAMENTO = CP.IDCONDICAOPAGAMENTO and cpf.MOSTRARAPENASSEFORFILIALCADASTRADA = 1
										) idFiliaisEstoqueVencido,
										IPMS.IDCONDICAODEPAGAMENTO as idCondicaoDePagamento,
										CP.DESCRICAO as descricaoCondicaoDePagamento,
										CP.DIASDEVENCIMENTO as diasDeVencimento,
										1 as quantidadeEstoque
									FROM ITEMPEDIDOMULTISELECAO IPMS
										INNER JOIN PRODUTO P ON P.IDPRODUTO = IPMS.IDPRODUTO
										LEFT JOIN UNIDADE U ON U.IDUNIDADE = P.IDUNIDADE
										LEFT JOIN DESCONTOPROGRESSIVO ON DESCONTOPROGRESSIVO.IDPRODUTO = P.IDPRODUTO
										LEFT JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
										LEFT JOIN CONDICAOPAGAMENTO CP ON CP.IDCONDICAOPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO
										LEFT JOIN ITEMTABELADEPRECO ITPR ON ITPR.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
											AND ITPR.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO
									
										LEFT JOIN CONDICAOPAGAMENTOFILIAL CONDIFILIAL
										ON CONDIFILIAL.IDCONDICAOPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO
										AND CONDIFILIAL.IDLOCALFATURAMENTO = ?
										LEFT JOIN CLIENTEFILIAL CPI ON CPI.IDCLIENTE = IPMS.IDCLIENTE
											AND CPI.IDFILIAL = ?
											AND CPI.IDPRODUTO = P.IDPRODUTO
										WHERE IPMS.EXCLUIDO = 0 and CONDIFILIAL.MOSTRARAPENASSEFORFILIALCADASTRADA = 1", true);
			// Placeholders bind by position across the whole UNION. The first is CPI.IDFILIAL in
			// branch one, the second is CONDIFILIAL.IDLOCALFATURAMENTO in branch two, and the
			// third is CPI.IDFILIAL in branch two. Reordering these calls or the joins silently
			// swaps branch and billing-location ids.
			cmd.AddParameter(idFilialEntrega);
			// Only the second branch filters on the billing location, so idLocalFaturamento has no
			// effect on items whose condition has no flagged branch rows.
			cmd.AddParameter(idLocalFaturamento);
			cmd.AddParameter(idFilialEntrega);
			// Rows are read asynchronously in the order SQLite returns them. That order decides
			// which row becomes the representative in every FirstOrDefault grouping below.
			System.Data.Common.DbDataReader reader = await base.ExecuteReaderAsync(cmd);
			// Holds one object per result row, not one per item. An item joined to several
			// progressive discounts therefore appears more than once.
			List<ItemPedidoMultiSelecao> resultado = new List<ItemPedidoMultiSelecao>();
			while (await reader.ReadAsync()) {
					// Every key read here must match a column alias in the SELECT above. Renaming
					// an alias on one side only breaks the mapping for that column.
					// quantidadeEstoque comes from the constant 1 in the query, not from stock
					// data.
					resultado.Add(new ItemPedidoMultiSelecao {
						ID = AsInt(reader["id"]),
						idPedidoMultiSelecao = AsLong(reader["idPedidoMultiSelecao"]),
						idProduto = AsLong(reader["idProduto"]),
						descricaoProduto = AsString(reader["descricaoProduto"]),
						codigoProduto = AsString(reader["codigoProduto"]),
						marcaProduto = AsString(reader["marcaProduto"]),
						categoriaProduto = AsString(reader["categoriaProduto"]),
						pesoBrutoLitragemProdutoDecimal = AsDecimal(reader["pesoBrutoLitragemProduto"]),
						pesoLiquidoProdutoDecimal = AsDecimal(reader["pesoLiquidoProduto"]),
						ippProduto = AsString(reader["ippProduto"]),
						observacaoIppProduto = AsString(reader["observacaoIppProduto"]),
						codigoBarrasProduto = AsString(reader["codigoBarrasProduto"]),
						descricaoUnidade = AsString(reader["descricaoUnidade"]),
						codigoUnidade = AsString(reader["codigoUnidade"]),
						idItemTabelaDePreco = AsLong(reader["idItemTabelaDePreco"]),
						valorItemTabelaPreco = AsDecimal(reader["valorItemTabelaPreco"]),
						observacaoItemTabelaDePreco = AsString(reader["observacaoItemTabelaDePreco"]),
						idConfiguracaoCompraMinimaIdealDoCliente = AsLong(reader["idConfiguracaoCompraMinimaIdealDoCliente"]),
						descricaoConfiguracaoCompraMinimaIdealDoCliente = AsString(reader["descricaoConfiguracaoCompraMinimaIdealDoCliente"]),
						idDescontoProgressivo = AsLong(reader["idDescontoProgressivo"]),
						idTabelaDePreco = AsLong(reader["idTabelaDePreco"]),
						descricaoTabelaDePreco = AsString(reader["descricaoTabelaDePreco"]),
						idFiliaisEstoqueVencido = AsString(reader["idFiliaisEstoqueVencido"]),
						idCondicaoDePagamento = AsLong(reader["idCondicaoDePagamento"]),
						descricaoCondicaoDePagamento = AsString(reader["descricaoCondicaoDePagamento"]),
						diasDeVencimento = AsDecimal(reader["diasDeVencimento"]),
						quantidadeEstoque = AsDecimal(reader["quantidadeEstoque"])
					});
			}
				// GroupBy keeps first-occurrence order, and FirstOrDefault returns the first row
				// of each product. Each element of resultadoProduto is therefore the same instance
				// as a row in resultado, so fields assigned below are also visible through
				// resultado.
				var resultadoProduto = resultado.GroupBy(s => new { s.idProduto }).Select(s => s.FirstOrDefault()).ToList();
				foreach (var item in resultadoProduto) {
					// Sums total over every row of the product, including the representative row
					// itself. The sum is computed before the assignment, so rows A and B give
					// A.total = A.total + B.total.
					item.total = resultado.Where(s2 => s2.idProduto == item.idProduto).Sum(s => s.total);
					// Conditions are gathered from all rows, not only this product's rows, so
					// every product receives the same condition and price-table set. Only
					// listItemTabelaPreco is narrowed to the current product, and it may be empty
					// for a table the product is not in. Each nesting level rescans the full
					// resultado list. The rows reaching the table step are expected to carry
					// idTabelaDePreco, because .Value is read. A null diasDeVencimento becomes -1,
					// so such conditions sort ahead of all others. Missing prices become -1 and a
					// missing item id becomes 0. The condition's idFiliaisEstoqueVencido is copied
					// here because the final filter needs it.
					item.listCondicaoPagamento = resultado.Where(s => s.idCondicaoDePagamento.HasValue)
						.GroupBy(s => s.idCondicaoDePagamento)
						.Select(s => s.FirstOrDefault())
						.Select(s1 => new CondicaoDePagamento {
							idCondicaoPagamento = s1.idCondicaoDePagamento.Value,
							descricao = s1.descricaoCondicaoDePagamento,
							diasDeVencimento = s1.diasDeVencimento ?? -1,
							idFiliaisEstoqueVencido = s1.idFiliaisEstoqueVencido,
							listTabelaPreco = resultado.Where(s2 => s2.idCondicaoDePagamento == s1.idCondicaoDePagamento)
								.GroupBy(s2 => s2.idTabelaDePreco)
								.Select(s2 => s2.FirstOrDefault())
								.Select(s3 => new TabelaDePreco {
									IDTabelaDePreco = s3.idTabelaDePreco.Value,
									Descricao = s3.descricaoTabelaDePreco,
									listItemTabelaPreco = resultado.Where(s4 => s4.idCondicaoDePagamento == s3.idCondicaoDePagamento && s4.idTabelaDePreco == s3.idTabelaDePreco && s4.idProduto == item.idProduto)
										.Select(s5 => new ItemTabelaPreco() {
											IDTabelaDePreco = s5.idTabelaDePreco.Value,
											IDItemTabelaDePreco = s5.idItemTabelaDePreco ?? 0,
											descricao = s5.descricaoItemTabelaPreco,
											preco = s5.valorItemTabelaPreco ?? -1,
											precoMaximo = s5.precoMaximoTabelaDePreco ?? -1,
											precoMinimo = s5.precoMinimoTabelaDePreco ?? -1,
											descontoMaximo = s5.descontoMaximoTabelaDePreco,
											idCondicaoDePagamento = s5.idCondicaoDePagamento ?? -1,
											descricaoCondicaoDePagamento = s5.descricaoCondicaoDePagamento,
											quantidadeEstoque = s5.quantidadeEstoque,
											diasDeVencimento = s5.diasDeVencimento ?? -1
										}).ToList()
								}).ToList()
						}).OrderBy(s => s.diasDeVencimento).ThenBy(s => s.descricao).ToList();
				}
				// Drops a condition when its comma-separated branch list contains idFilialEntrega
				// as a whole token. For example, "3,7" splits into "3" and "7": branch 7 is
				// excluded, while branch 37 is kept because matching is exact, not by substring.
				// Since all products share the same conditions, GroupBy by id keeps the first copy
				// before the final sort by due days, then description.
				return resultadoProduto.SelectMany(s => s.listCondicaoPagamento)
					.Where(s => s.idFiliaisEstoqueVencido == null || !s.idFiliaisEstoqueVencido.Split(',').Contains(idFilialEntrega.ToString()))
					.GroupBy(s => s.idCondicaoPagamento).Select(s => s.FirstOrDefault()).OrderBy(s => s.diasDeVencimento).ThenBy(s => s.descricao).ToList();
			}
		/// <summary>
		/// Synchronous counterpart that returns products instead of conditions. Each returned
		/// ItemPedidoMultiSelecao is a representative row carrying the product total,
		/// idFilialEntrega and its condition tree. Each item in that tree holds a count of rows
		/// that belong to the given idPedidoMultiSelecao.
		/// </summary>
		public List<ItemPedidoMultiSelecao> BuscarListaPorProdutoSemErrorHandling(long idFilialEntrega, long idLocalFaturamento, long idPedidoMultiSelecao, List<long> listCondicoesDePagamentoSelecionadas)
		{
			// Same two-branch query as the async method, plus CP.FINANCIAMENTOOBRIGATORIO in both
			// SELECT lists. The UNION needs both branches to keep the same column count and order.
			var cmd = PrepareCommand(@"SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS ID,
										IPMS.idPedidoMultiSelecao AS idPedidoMultiSelecao,
										P.IDPRODUTO AS idProduto,
										P.DESCRICAO AS descricaoProduto,
										P.CODIGO AS codigoProduto,
										P.MARCA AS marcaProduto,
										P.CATEGORIA AS categoriaProduto,
										P.PESOBRUTOLITRAGEM AS pesoBrutoLitragemProduto,
										P.PESOLIQUIDO AS pesoLiquidoProduto,
										P.IPP AS ippProduto,
										P.IPPOBSERVACAO AS observacaoIppProduto,
										P.CODIGOBARRAS AS codigoBarrasProduto,
										U.DESCRICAO AS descricaoUnidade,
										U.CODIGO as codigoUnidade,
										ITPR.IDITEMTABELADEPRECO as idItemTabelaDePreco,
										ITPR.VALOR as valorItemTabelaPreco,
										ITPR.OBSERVACAO as observacaoItemTabelaDePreco,
										CPI.IDCLIENTEFILIAL as idConfiguracaoCompraMinimaIdealDoCliente,
										CPI.DESCRICAO as descricaoConfiguracaoCompraMinimaIdealDoCliente,
										DESCONTOPROGRESSIVO.IDDESCONTOPROGRESSIVO as idDescontoProgressivo,
										IPMS.IDTABELADEPRECO as idTabelaDePreco,
										TP.DESCRICAO as descricaoTabelaDePreco,
										(
										SELECT GROUP_CONCAT(CPF.IDFILIAL,',') from condicaopagamentofilial cpf WHERE cpf.IDCONDICAOPAGAMENTO = CP.IDCONDICAOPAGAMENTO and cpf.MOSTRARAPENASSEFORFILIALCADASTRADA = 1
										) idFiliaisEstoqueVencido,
										IPMS.IDCONDICAODEPAGAMENTO as idCondicaoDePagamento,
										CP.DESCRICAO as descricaoCondicaoDePagamento,
										CP.DIASDEVENCIMENTO as diasDeVencimento, 
										CP.FINANCIAMENTOOBRIGATORIO as financiamentoObrigatorioCondicaoDePagamento,
										1 as quantidadeEstoque
									FROM ITEMPEDIDOMULTISELECAO IPMS
										INNER JOIN PRODUTO P ON P.IDPRODUTO = IPMS.IDPRODUTO
										LEFT JOIN UNIDADE U ON U.IDUNIDADE = P.IDUNIDADE
										LEFT JOIN DESCONTOPROGRESSIVO ON DESCONTOPROGRESSIVO.IDPRODUTO = P.IDPRODUTO
										LEFT JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
										LEFT JOIN CONDICAOPAGAMENTO CP ON CP.IDCONDICAOPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO
										LEFT JOIN ITEMTABELADEPRECO ITPR ON ITPR.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
											AND ITPR.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO
									
										LEFT JOIN CLIENTEFILIAL CPI ON CPI.IDCLIENTE = IPMS.IDCLIENTE
											AND CPI.IDFILIAL = ?
											AND CPI.IDPRODUTO = P.IDPRODUTO
										WHERE IPMS.EXCLUIDO = 0
										AND (
										SELECT COUNT(*) from condicaopagamentofilial cpf WHERE cpf.IDCONDICAOPAGAMENTO = CP.IDCONDICAOPAGAMENTO and cpf.MOSTRARAPENASSEFORFILIALCADASTRADA = 1
										) = 0
										UNION
										SELECT IPMS.IDITEMPEDIDOMULTISELECAO AS ID,
										IPMS.idPedidoMultiSelecao AS idPedidoMultiSelecao,
										P.IDPRODUTO AS idProduto,
										P.DESCRICAO AS descricaoProduto,
										P.CODIGO AS codigoProduto,
										P.MARCA AS marcaProduto,
										P.CATEGORIA AS categoriaProduto,
										P.PESOBRUTOLITRAGEM AS pesoBrutoLitragemProduto,
										P.PESOLIQUIDO AS pesoLiquidoProduto,
										P.IPP AS ippProduto,
										P.IPPOBSERVACAO AS observacaoIppProduto,
										P.CODIGOBARRAS AS codigoBarrasProduto,
										U.DESCRICAO AS descricaoUnidade,
										U.CODIGO as codigoUnidade,
										ITPR.IDITEMTABELADEPRECO as idItemTabelaDePreco,
										ITPR.VALOR as valorItemTabelaPreco,
										ITPR.OBSERVACAO as observacaoItemTabelaDePreco,
										CPI.IDCLIENTEFILIAL as idConfiguracaoCompraMinimaIdealDoCliente,
										CPI.DESCRICAO as descricaoConfiguracaoCompraMinimaIdealDoCliente,
										DESCONTOPROGRESSIVO.IDDESCONTOPROGRESSIVO as idDescontoProgressivo,
										IPMS.IDTABELADEPRECO as idTabelaDePreco,
										TP.DESCRICAO as descricaoTabelaDePreco,
										(
										SELECT GROUP_CONCAT(CPF.IDFILIAL,',') from condicaopagamentofilial cpf WHERE cpf.IDCONDICAOPAGAMENTO = CP.IDCONDICAOPAGAMENTO and cpf.MOSTRARAPENASSEFORFILIALCADASTRADA = 1
										) idFiliaisEstoqueVencido,
										IPMS.IDCONDICAODEPAGAMENTO as idCondicaoDePagamento,
										CP.DESCRICAO as descricaoCondicaoDePagamento,
										CP.DIASDEVENCIMENTO as diasDeVencimento, 
										CP.FINANCIAMENTOOBRIGATORIO as financiamentoObrigatorioCondicaoDePagamento,
										1 as quantidadeEstoque
									FROM ITEMPEDIDOMULTISELECAO IPMS
										INNER JOIN PRODUTO P ON P.IDPRODUTO = IPMS.IDPRODUTO
										LEFT JOIN UNIDADE U ON U.IDUNIDADE = P.IDUNIDADE
										LEFT JOIN DESCONTOPROGRESSIVO ON DESCONTOPROGRESSIVO.IDPRODUTO = P.IDPRODUTO
										LEFT JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
										LEFT JOIN CONDICAOPAGAMENTO CP ON CP.IDCONDICAOPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO
										LEFT JOIN ITEMTABELADEPRECO ITPR ON ITPR.IDTABELADEPRECO = IPMS.IDTABELADEPRECO
											AND ITPR.IDITEMTABELADEPRECO = IPMS.IDITEMTABELADEPRECO
									
										LEFT JOIN CONDICAOPAGAMENTOFILIAL CONDIFILIAL
										ON CONDIFILIAL.IDCONDICAOPAGAMENTO = IPMS.IDCONDICAODEPAGAMENTO
										AND CONDIFILIAL.IDLOCALFATURAMENTO = ?
										LEFT JOIN CLIENTEFILIAL CPI ON CPI.IDCLIENTE = IPMS.IDCLIENTE
											AND CPI.IDFILIAL = ?
											AND CPI.IDPRODUTO = P.IDPRODUTO
										WHERE IPMS.EXCLUIDO = 0 and CONDIFILIAL.MOSTRARAPENASSEFORFILIALCADASTRADA = 1", true);
			// Same positional order as the async method: delivery branch, billing location, then
			// delivery branch again.
			cmd.AddParameter(idFilialEntrega);
			cmd.AddParameter(idLocalFaturamento);
			cmd.AddParameter(idFilialEntrega);
			// Reads on the calling thread, so a call from the UI thread waits until the whole
			// result is consumed.
			System.Data.Common.DbDataReader reader = base.ExecuteReader(cmd);
			List<ItemPedidoMultiSelecao> resultado = new List<ItemPedidoMultiSelecao>();
			while (reader.Read()) {
					// Mapping matches the async method, plus
					// financiamentoObrigatorioCondicaoDePagamento, which is carried through to
					// each ItemTabelaPreco below.
					resultado.Add(new ItemPedidoMultiSelecao {
						ID = AsInt(reader["id"]),
						idPedidoMultiSelecao = AsLong(reader["idPedidoMultiSelecao"]),
						idProduto = AsLong(reader["idProduto"]),
						descricaoProduto = AsString(reader["descricaoProduto"]),
						codigoProduto = AsString(reader["codigoProduto"]),
						marcaProduto = AsString(reader["marcaProduto"]),
						categoriaProduto = AsString(reader["categoriaProduto"]),
						pesoBrutoLitragemProdutoDecimal = AsDecimal(reader["pesoBrutoLitragemProduto"]),
						pesoLiquidoProdutoDecimal = AsDecimal(reader["pesoLiquidoProduto"]),
						ippProduto = AsString(reader["ippProduto"]),
						observacaoIppProduto = AsString(reader["observacaoIppProduto"]),
						codigoBarrasProduto = AsString(reader["codigoBarrasProduto"]),
						descricaoUnidade = AsString(reader["descricaoUnidade"]),
						codigoUnidade = AsString(reader["codigoUnidade"]),
						idItemTabelaDePreco = AsLong(reader["idItemTabelaDePreco"]),
						valorItemTabelaPreco = AsDecimal(reader["valorItemTabelaPreco"]),
						observacaoItemTabelaDePreco = AsString(reader["observacaoItemTabelaDePreco"]),
						idConfiguracaoCompraMinimaIdealDoCliente = AsLong(reader["idConfiguracaoCompraMinimaIdealDoCliente"]),
						descricaoConfiguracaoCompraMinimaIdealDoCliente = AsString(reader["descricaoConfiguracaoCompraMinimaIdealDoCliente"]),
						idDescontoProgressivo = AsLong(reader["idDescontoProgressivo"]),
						idTabelaDePreco = AsLong(reader["idTabelaDePreco"]),
						descricaoTabelaDePreco = AsString(reader["descricaoTabelaDePreco"]),
						idFiliaisEstoqueVencido = AsString(reader["idFiliaisEstoqueVencido"]),
						idCondicaoDePagamento = AsLong(reader["idCondicaoDePagamento"]),
						descricaoCondicaoDePagamento = AsString(reader["descricaoCondicaoDePagamento"]),
						diasDeVencimento = AsDecimal(reader["diasDeVencimento"]),
						financiamentoObrigatorioCondicaoDePagamento = AsBool(reader["financiamentoObrigatorioCondicaoDePagamento"]),
						quantidadeEstoque = AsDecimal(reader["quantidadeEstoque"])
					});
			}
				// As above, the representative row of each product is the same instance held in
				// resultado.
				var resultadoProduto = resultado.GroupBy(s => new { s.idProduto }).Select(s => s.FirstOrDefault()).ToList();
				foreach (var item in resultadoProduto) {
					item.total = resultado.Where(s2 => s2.idProduto == item.idProduto).Sum(s => s.total);
					// Records the branch used for the query on each product row returned to the
					// caller.
					item.idFilialEntrega = idFilialEntrega;
						// Built like the async tree, but the conditions do not carry
						// idFiliaisEstoqueVencido and the items carry no diasDeVencimento.
						// quantidadeItens counts rows of this product with the same condition and
						// price-table item whose idPedidoMultiSelecao is non-zero and equals the
						// argument. With an argument of 0 every count is 0. With an argument of 5
						// and two matching rows in order 5, the count is 2, and a duplicated
						// discount row would also count.
						item.listCondicaoPagamento = resultado.Where(s => s.idCondicaoDePagamento.HasValue)
						.GroupBy(s => s.idCondicaoDePagamento)
						.Select(s => s.FirstOrDefault())
						.Select(s1 => new CondicaoDePagamento {
							idCondicaoPagamento = s1.idCondicaoDePagamento.Value,
							descricao = s1.descricaoCondicaoDePagamento,
							diasDeVencimento = s1.diasDeVencimento ?? -1,
							listTabelaPreco = resultado.Where(s2 => s2.idCondicaoDePagamento == s1.idCondicaoDePagamento)
								.GroupBy(s2 => s2.idTabelaDePreco)
								.Select(s2 => s2.FirstOrDefault())
								.Select(s3 => new TabelaDePreco {
									IDTabelaDePreco = s3.idTabelaDePreco.Value,
									Descricao = s3.descricaoTabelaDePreco,
									listItemTabelaPreco = resultado.Where(s4 => s4.idCondicaoDePagamento == s3.idCondicaoDePagamento && s4.idTabelaDePreco == s3.idTabelaDePreco && s4.idProduto == item.idProduto)
										.Select(s5 => new ItemTabelaPreco() {
											IDTabelaDePreco = s5.idTabelaDePreco.Value,
											IDItemTabelaDePreco = s5.idItemTabelaDePreco ?? 0,
											descricao = s5.descricaoItemTabelaPreco,
											preco = s5.valorItemTabelaPreco ?? -1,
											precoMaximo = s5.precoMaximoTabelaDePreco ?? -1,
											precoMinimo = s5.precoMinimoTabelaDePreco ?? -1,
											descontoMaximo = s5.descontoMaximoTabelaDePreco,
											quantidadeItens = resultado.Where(sq =>
											   sq.idProduto == item.idProduto &&
											   sq.idCondicaoDePagamento == s5.idCondicaoDePagamento &&
											   sq.idItemTabelaDePreco == s5.idItemTabelaDePreco &&
											   sq.idPedidoMultiSelecao != 0 &&
											   sq.idPedidoMultiSelecao == idPedidoMultiSelecao
											).Count(),
											idCondicaoDePagamento = s5.idCondicaoDePagamento ?? -1,
											descricaoCondicaoDePagamento = s5.descricaoCondicaoDePagamento,
											financiamentoObrigatorioCondicaoDePagamento = s5.financiamentoObrigatorioCondicaoDePagamento,
											quantidadeEstoque = s5.quantidadeEstoque
										}).ToList()
								}).ToList()
						}).OrderBy(s => s.diasDeVencimento).ThenBy(s => s.descricao).ToList();
				}
				// Filters on the representative row's own idFiliaisEstoqueVencido. That value is
				// the branch list of the payment condition on the product's first row, so whether
				// a product survives depends on which of its rows came first. Token matching is
				// exact, as in the async method.
				return resultadoProduto.Where(s => s.idFiliaisEstoqueVencido == null || !s.idFiliaisEstoqueVencido.Split(',').Contains(idFilialEntrega.ToString())).ToList();
			}
		}
}
