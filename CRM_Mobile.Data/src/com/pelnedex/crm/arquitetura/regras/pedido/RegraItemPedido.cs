/*
 * Holds the static rules for order items: it turns the text typed in item fields into prices,
 * discounts and totals, validates quantities, prices, discounts, stock, financing and delivery
 * dates, and saves or deletes items. Most methods work against the shared order in
 * RegraPedido.pedido and its control flags in RegraPedido.regraPedidoControle, so that order must
 * be loaded before they are called; SalvarOuAtualizar can create it first. Most failures are
 * reported by appending text to RegraGeral's validation messages and returning false, or a tuple
 * whose first element is false. Blocking and approval go through RegraPedido.BloquearPedido and
 * AprovarPedido, so several validations change the order's status as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
	/// <summary>
	/// All members are static, so the repository singletons, the monetary format and the
	/// stock-warning switch are shared by every caller.
	/// </summary>
	public class RegraItemPedido
	{
		/// <summary>
		/// Repository singletons captured once at type initialization and shared by all methods;
		/// the stock check in ValidaItemPedido calls EstoqueRepository.Instance directly instead of
		/// estoqueDAO.
		/// </summary>
		private static ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;

		private static PedidoRepository pedidoDAO = PedidoRepository.Instance;

		private static ItemPedidoMultiSelecaoRepository itemPedidoMultiSelecaoDAO = ItemPedidoMultiSelecaoRepository.Instance;
		
		private static VendedorRepository vendedorDAO = VendedorRepository.Instance;

		private static EstoqueRepository estoqueDAO = EstoqueRepository.Instance;

		private static AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;

		private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

		/// <summary>
		/// When true, ModificaValores, MaisQuantidade and MenosQuantidade add a "Quantidade Maior
		/// que a Disponível." message whenever the quantity passes produto.estoque; the message is
		/// only a warning and does not change their results.
		/// </summary>
		public static bool exibeMensagemEstoqueIndisponivel { get; set; } = false;

		/// <summary>
		/// Number format for the order monetary type in the default currency, built once; currency
		/// text fields here are parsed with it and the {0:C} results are formatted with it, and its
		/// decimal digits also drive the price-limit messages.
		/// </summary>
		private static NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.PEDIDO, null);

		/// <summary>
		/// Saves one item of the shared order: create the order if needed, bind the item to it,
		/// validate, skip the write when nothing changed, settle the discount percentage, save the
		/// order, save the item and optionally rebuild freight and due dates. Returns false when a
		/// step fails; an unchanged item returns true without any write.
		/// </summary>
		public static bool SalvarOuAtualizar(ItemPedido itemPedido, long idAtendimento, long idParceiroAtendimento, DateTime dataInicioAtendimento, bool deveRemontarFreteVencimentos = true, bool pedidoMultiSelecao = false)
		{
			// The item needs a persisted parent, so a missing order is saved first; if that fails,
			// false is returned with no message added here.
			if (!pedidoDAO.ExistePedido(itemPedido.idPedido))
			{
				if (!RegraPedido.SalvarOuAtualizar(idAtendimento, idParceiroAtendimento, dataInicioAtendimento, false, pedidoMultiSelecao))
				{
					return false;
				}
			}

			// Whatever idPedido the caller set is replaced by the shared order's id, so from here
			// the item joins RegraPedido.pedido.
			itemPedido.idPedido = RegraPedido.pedido.idPedido;
			var isItemValido = ValidaItemPedido(itemPedido);
			if (!isItemValido)
			{
				return isItemValido;
			}

			// An item identical to its stored copy reports success without touching the order, so
			// freight and due dates are not rebuilt either.
			if (!AlterouRegistro(itemPedido))
			{
				return true;
			}

			// May rewrite percentualDesconto before anything is persisted.
			ConfirmaVencimentoItemPedido(itemPedido);
			// The order is saved again here even when it was just created above, and its id is
			// read again afterwards before the item is written.
			if (!RegraPedido.SalvarOuAtualizar(idAtendimento, idParceiroAtendimento, dataInicioAtendimento, false, pedidoMultiSelecao))
			{
				RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
				return false;
			}

			itemPedido.idPedido = RegraPedido.pedido.idPedido;
			// A failed item write is reported both to the user and, through DCUtils.EnviaInsights,
			// as an exception object that is sent rather than thrown.
			if (!itemPedidoDAO.Salvar(itemPedido))
			{
				RegraGeral.AddMensagemValidacao("Não foi possível salvar o Item do Pedido.");
				DCUtils.EnviaInsights(new Exception("Não foi possível salvar o Item do Pedido."));
				return false;
			}

			// Passing false skips the rebuild, leaving freight and due dates to the caller.
			if (deveRemontarFreteVencimentos)
			{
				RegraPedido.RemontarFreteVencimento();
			}
			return true;
		}

		/// <summary>
		/// Deletes one item by id, then brings the order's freight and due dates in line with the
		/// remaining items; returns false only when the repository delete fails.
		/// </summary>
		public static bool ExcluirItemPedido(long idItemPedido)
		{
			if (!itemPedidoDAO.Excluir(idItemPedido))
			{
				return false;
			}

			// The in-memory item list is dropped after the delete, so it no longer holds the
			// removed item.
			RegraPedido.pedido.listItemPedido = null;
			// With no items left, the order's freight and due-date records are deleted outright;
			// otherwise they are rebuilt from the remaining items.
			if (!RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido))
			{
				RegraPedido.ExcluirFretes(RegraPedido.pedido.idPedido);
				RegraPedido.ExcluirVencimentos(RegraPedido.pedido.idPedido);
			}
			else
			{
				RegraPedido.RemontarFreteVencimento();
			}
			return true;
		}

		/// <summary>
		/// Keeps or lifts the credit-limit block on the shared order. It stays blocked when credit
		/// checking is on, the order is blocked and unapproved, and some item fails
		/// ValidaLimiteDeCredito; otherwise the credit-limit reason is removed from regraBloqueio
		/// and the order is approved once no reason is left.
		/// </summary>
		public static void AtualizaStatusPorLimiteCredito(List<ItemPedido> listItemPedido)
		{
			bool verificarLimiteCredito = false;
			foreach (ItemPedido item in listItemPedido)
			{
				// The flag at the start of the condition is the value stored before this call;
				// ValidaLimiteDeCredito, evaluated last, refreshes it from the
				// VERIFICAR_LIMITE_CREDITO parameter, so the first item sees the previous setting,
				// and a stored false is never refreshed here. The loop stops at the first failing
				// item.
				if ((RegraPedido.regraPedidoControle?.verificarLimiteCredito ?? false) && !RegraPedido.pedido.aprovado && RegraPedido.pedido.bloqueado && !ValidaLimiteDeCredito(item))
				{
					verificarLimiteCredito = true;
					break;
				}
			}

			if (verificarLimiteCredito)
			{
				// Re-asserting both flags keeps the order blocked; regraBloqueio is left as it is.
				RegraPedido.pedido.aprovado = false;
				RegraPedido.pedido.bloqueado = true;
			}
			else
			{
				// regraBloqueio holds one blocking reason per CRLF-separated line.
				string[] separador = new string[1]
				{
					"\r\n"
				};
				List<string> listStatus = new List<string>();
				if (!RegraPedido.pedido.regraBloqueio.IsNullOrEmpty() && RegraPedido.pedido.regraBloqueio.Trim().Length > 0)
				{
					listStatus = RegraPedido.pedido.regraBloqueio.Trim().Split(separador, StringSplitOptions.None).ToList();
				}

				// Example: "X\r\nLIMITE DE CRÉDITO EXCEDIDO" becomes "X" and the order stays
				// blocked; if the credit reason was the only line, the text becomes empty and the
				// order is approved with status APROVADO. Remove drops one occurrence, and
				// Distinct collapses repeated lines when the text is joined back.
				if (listStatus.Contains("LIMITE DE CRÉDITO EXCEDIDO"))
				{
					listStatus.Remove("LIMITE DE CRÉDITO EXCEDIDO");
					RegraPedido.pedido.regraBloqueio = string.Join(separador[0], listStatus.Distinct());
					if (listStatus == null || listStatus.Count == 0)
					{
						RegraPedido.pedido.bloqueado = false;
						RegraPedido.pedido.aprovado = true;
						RegraPedido.pedido.status = "APROVADO";
					}
				}
			}
		}

		/// <summary>
		/// Applies the profit-margin verdict of RegraPedido.AvaliarMargemDeLucro for one item and
		/// updates the order's running valorSemDesconto. Returns false when the order is already
		/// blocked and has items, or when the verdict blocks and a message is shown; otherwise
		/// true, even if the order was just blocked.
		/// </summary>
		public static bool AtualizaStatusPorMargemDeLucro(ItemPedido itemPedido, bool exibeMensagem = true)
		{
			// An order that is blocked with items is left untouched: no margin evaluation and no
			// change to valorSemDesconto. listItemPedido must not be null when the order is
			// blocked.
			if (RegraPedido.pedido.bloqueado && RegraPedido.pedido.listItemPedido.Count > 0)
			{
				return false;
			}

			// The verdict is a "|"-separated string: the first token is the action (APROVA or
			// BLOQUEIA), the second the message to show.
			string[] resultFromMargemDeLucro = RegraPedido.AvaliarMargemDeLucro(itemPedido).Split('|');
			// Swaps the item's contribution in the order total: the value kept in
			// regraPedidoControle.item is subtracted and this item's totalSemDesconto added.
			// Example: order 1000, stored 200, new 250 gives 1050.
			RegraPedido.pedido.valorSemDesconto -= RegraPedido.regraPedidoControle.item.valorSemDesconto;
			RegraPedido.pedido.valorSemDesconto += itemPedido.totalSemDesconto;

			if (resultFromMargemDeLucro != null && resultFromMargemDeLucro.Length != 0)
			{
				// Any token other than APROVA or BLOQUEIA leaves the order's status unchanged.
				switch (resultFromMargemDeLucro[0])
				{
					case "APROVA":
						RegraPedido.regraPedidoControle.bloqueadoPorItens = false;
						RegraPedido.AprovarPedido();
						break;
					case "BLOQUEIA":
						RegraPedido.regraPedidoControle.bloqueadoPorItens = true;
						RegraPedido.BloquearPedido();
						// Without a message, or with exibeMensagem false, the order is still
						// blocked but the method returns true.
						if (exibeMensagem && resultFromMargemDeLucro.Length > 1)
						{
							RegraGeral.AddMensagemValidacao(resultFromMargemDeLucro[1]);
							return false;
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Re-evaluates the whole order: margin for each item without messages, then the credit
		/// limit over all items. Nothing happens when the item list is null.
		/// </summary>
		public static void AtualizaStatusBloqueio()
		{
			if (RegraPedido.pedido.listItemPedido != null)
			{
				foreach (ItemPedido item in RegraPedido.pedido.listItemPedido)
				{
					// When the order is already blocked with items, each of these calls returns at
					// once, so only the credit-limit pass can change status.
					AtualizaStatusPorMargemDeLucro(item, false);
				}

				AtualizaStatusPorLimiteCredito(RegraPedido.pedido.listItemPedido);
			}
		}

		/// <summary>
		/// Recomputes totals after the quantity field changes, from the text of quantity, net unit
		/// price, discount percentage and unit freight. Returns the quantity's validity from
		/// ValidaCampoQuantidade, which may add messages, and a new ItemPedido carrying only
		/// percentualDesconto, valorDesconto, totalSemDesconto and total.
		/// </summary>
		public static Tuple<bool, ItemPedido> AtualizaValoresParaQuantidade(string quantidadeTxt, string valorLiquidoUnitarioTxt, string percentualDescontoTxt, string valorFreteUnitarioTxt, Produto produto, ItemTabelaPreco itemTabelaPreco)
		{
			// Convert.ToDecimal parses with the current culture and throws on non-numeric text;
			// empty text counts as zero.
			decimal quantidade = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			decimal valorLiquidoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorLiquidoUnitarioTxt, configMonetaria);
			decimal valorFreteUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorFreteUnitarioTxt, configMonetaria);
			decimal percentualDesconto = ((!string.IsNullOrEmpty(percentualDescontoTxt)) ? Convert.ToDecimal(percentualDescontoTxt) : 0m);
			decimal vTotal = RegraGeral.ajustaValor(valorLiquidoUnitario * quantidade);
			decimal vTotalSemDesconto = vTotal;
			// When the discount is taken from the table price rather than from the net unit price,
			// the gross total uses itemTabelaPreco.preco.
			if (itemTabelaPreco != null && !RegraPedido.descontoSobreValorLiquidoUnitario)
			{
				vTotalSemDesconto = RegraGeral.ajustaValor(itemTabelaPreco.preco * quantidade);
			}

			// Discount is a percentage of the gross total. Example in table-price mode: price 10,
			// net 9, quantity 5 and 10% give total 45, gross 50 and discount 5, before
			// ajustaValor.
			decimal vValorDesconto = RegraGeral.ajustaValor(vTotalSemDesconto * (percentualDesconto / 100m));
			// Only in net-unit mode is the discount subtracted here; in table-price mode the net
			// unit price already reflects it.
			if (RegraPedido.descontoSobreValorLiquidoUnitario)
			{
				vTotal -= vValorDesconto;
			}

			// Freight is added to both totals after the discount is computed, so it is not
			// discounted.
			vTotalSemDesconto += RegraGeral.ajustaValor(valorFreteUnitario * quantidade);
			vTotal += RegraGeral.ajustaValor(valorFreteUnitario * quantidade);
			decimal vValorDescontoUnitario = vValorDesconto;
			// Negative results are clamped to zero.
			ItemPedido item = new ItemPedido
			{
				percentualDesconto = percentualDesconto,
				valorDesconto = Math.Max(vValorDescontoUnitario, 0m),
				totalSemDesconto = Math.Max(vTotalSemDesconto, 0m),
				total = Math.Max(vTotal, 0m)
			};
			return new Tuple<bool, ItemPedido>(ValidaCampoQuantidade(quantidadeTxt, produto), item);
		}

		/// <summary>
		/// Recomputes the price fields of item in place after one field is edited; campo names that
		/// field: "valLiq" for the net unit price, "valDesc" for the discount amount, and any other
		/// value is handled as a percentage edit. The base price is table price plus
		/// valorPostergacaoAntecipacao, and freight is added to the unit price only after the
		/// discount is worked out.
		/// </summary>
		public static void ModificaValores(string campo, string quantidadeTxt, string valorLiquidoUnitarioTxt, string valorTabelaTxt, string valorPostergacaoantecipacaoTxt, string percentualDescontoTxt, string valorDescontoTxt, string valorFreteUnitarioTxt, Produto produto, ItemTabelaPreco itemTabelaPreco, ItemPedido item, bool exibeMsgQtde)
		{
			decimal quantidade = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			// produto must be non-null when both flags are on; the warning does not stop the
			// recalculation.
			if (exibeMsgQtde && exibeMensagemEstoqueIndisponivel && quantidade > produto.estoque)
			{
				RegraGeral.AddMensagemValidacao("Quantidade Maior que a Disponível.");
			}

			decimal valorLiquidoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorLiquidoUnitarioTxt, configMonetaria);
			decimal valorTabela = DCConfiguracoesMonetarias.ParseCurrency(valorTabelaTxt, configMonetaria);
			decimal valorPostergacaoAntecipacao = DCConfiguracoesMonetarias.ParseCurrency(valorPostergacaoantecipacaoTxt, configMonetaria);
			decimal valorFreteUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorFreteUnitarioTxt, configMonetaria);
			decimal valorBase = valorTabela + valorPostergacaoAntecipacao;
			// For edits other than the net price, the gross unit price is rebuilt by adding the
			// item's previous unit discount back onto the typed net price.
			decimal valorUnitario = valorLiquidoUnitario + item.valorDescontoUnitario;
			if (campo.Equals("valLiq"))
			{
				valorUnitario = valorLiquidoUnitario;
			}

			// valorCalculo ends up as the larger of valorUnitario and valorBase; anything above
			// the base is kept as valorAcrescimo.
			decimal valorAcrescimo = ((valorUnitario > valorBase) ? (valorUnitario - valorBase) : 0m);
			decimal valorCalculo = ((valorAcrescimo > 0m) ? valorUnitario : valorBase);
			// Editing the net price discards the typed discount amount and percentage; they are
			// derived again below.
			decimal valorDesconto = (campo.Equals("valLiq") ? 0m : DCConfiguracoesMonetarias.ParseCurrency(valorDescontoTxt, configMonetaria));
			decimal percentualDesconto = (campo.Equals("valLiq") ? 0m : (string.IsNullOrEmpty(percentualDescontoTxt) ? 0m : Convert.ToDecimal(percentualDescontoTxt)));
			// A typed net price below the base becomes a discount amount and the flow continues as
			// a discount edit. Example: base 10, typed 8, quantity 3 gives discount 6 and then
			// 20%.
			if (valorUnitario < valorCalculo && campo == "valLiq" && quantidade != 0m)
			{
				valorDesconto = (valorCalculo - valorLiquidoUnitario) * quantidade;
				campo = "valDesc";
			}

			if (campo == "valDesc")
			{
				// Decimal division throws DivideByZeroException when valorCalculo times quantity
				// is zero, as with a discount edit at quantity zero.
				percentualDesconto = valorDesconto / (valorCalculo * quantidade) * 100m;
			}
			else
			{
				valorDesconto = valorCalculo * quantidade * (percentualDesconto / 100m);
			}

			// From here valorCalculo includes freight, so the net unit prices and totalSemDesconto
			// below carry freight while the discount does not.
			valorCalculo += valorFreteUnitario;
			item.quantidade = quantidade;
			item.valorPostergacaoAntecipacao = valorPostergacaoAntecipacao;
			item.valorDesconto = valorDesconto;
			// Quantities below 1, including zero, divide by 1, so for them the unit discount
			// equals the whole discount.
			item.valorDescontoUnitario = valorDesconto / Math.Max(quantidade, 1m);
			item.valorLiquidoUnitarioVendedor = valorCalculo - item.valorDescontoUnitario;
			item.valorLiquidoUnitario = Math.Max(valorCalculo, 0m) - item.valorDescontoUnitario;
			item.percentualDesconto = percentualDesconto;
			item.valorFreteUnitario = valorFreteUnitario;
			item.valorAcrescimo = valorAcrescimo;
			item.totalSemDesconto = Math.Max(0m, (valorBase + valorFreteUnitario) * quantidade);
			item.valorItemTabelaPreco = valorTabela;
			decimal percentualDescontoAjustado = item.percentualDesconto;
			decimal valorDescontoAjustado = item.valorDesconto;
			// In table-price mode, a net price without freight below the table price re-derives
			// the discount from that gap. Example: table 10, net 9, quantity 4 gives discount 4
			// and 10%.
			if (!RegraPedido.descontoSobreValorLiquidoUnitario && valorTabela > 0m && item.valorItemTabelaPreco > item.valorLiquidoUnitario - valorFreteUnitario)
			{
				valorDescontoAjustado = (item.valorItemTabelaPreco.Value - (item.valorLiquidoUnitario - valorFreteUnitario)) * item.quantidade;
				percentualDescontoAjustado = (item.valorItemTabelaPreco.Value - (item.valorLiquidoUnitario - valorFreteUnitario)) / item.valorItemTabelaPreco.Value * 100m;
			}

			item.percentualDesconto = percentualDescontoAjustado;
			item.valorDesconto = valorDescontoAjustado;
			// Unit fields are recomputed from the possibly adjusted discount, overwriting the
			// values set just above.
			item.valorDescontoUnitario = item.valorDesconto / Math.Max(quantidade, 1m);
			item.valorLiquidoUnitarioVendedor = valorCalculo - item.valorDescontoUnitario;
			item.valorLiquidoUnitario = Math.Max(valorCalculo, 0m) - item.valorDescontoUnitario;
			item.totalSemDesconto = Math.Max(0m, valorCalculo * quantidade);
			item.total = Math.Max(0m, item.valorLiquidoUnitario * quantidade);
			// This tests the local percentage from before the table-price adjustment, so supplier
			// and additional percentages are cleared only when that original percentage was zero.
			if (percentualDesconto == 0m)
			{
				item.percentualDescontoFornecedor = 0m;
				item.percentualDescontoAdicional = 0m;
			}
		}

		/// <summary>
		/// Recomputes an item after the net unit price is typed. Freight is added to the net price
		/// and to valorCalculoTxt; with a table price in table-price mode the gross base is table
		/// price plus freight. When the net total falls below the gross total the percentage is
		/// derived from the gap, otherwise the typed one is kept. Returns a new ItemPedido with
		/// only price fields set.
		/// </summary>
		public static ItemPedido AtualizaValoresParaValorLiquidoUnitario(string quantidadeTxt, string valorLiquidoUnitarioTxt, string percentualDescontoTxt, string valorFreteUnitarioTxt, string valorCalculoTxt, ItemTabelaPreco itemTabelaPreco)
		{
			decimal quantidade = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			decimal percentualDesconto = (string.IsNullOrEmpty(percentualDescontoTxt) ? 0m : Convert.ToDecimal(percentualDescontoTxt));
			decimal valorFreteUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorFreteUnitarioTxt, configMonetaria);
			decimal valorLiquidoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorLiquidoUnitarioTxt, configMonetaria) + valorFreteUnitario;
			decimal valorTabela = 0m;
			decimal valorCalculo = DCConfiguracoesMonetarias.ParseCurrency(valorCalculoTxt, configMonetaria) + valorFreteUnitario;
			decimal valorBase = valorCalculo;
			decimal total = RegraGeral.ajustaValor(valorLiquidoUnitario * quantidade);
			decimal totalSemDesconto = total;
			if (itemTabelaPreco != null)
			{
				valorTabela = itemTabelaPreco.preco + valorFreteUnitario;
				if (!RegraPedido.descontoSobreValorLiquidoUnitario)
				{
					valorBase = valorTabela;
				}

				totalSemDesconto = RegraGeral.ajustaValor(valorBase * quantidade);
				if (total < totalSemDesconto)
				{
					// Example: table 10, no freight, net 8, quantity 5 gives total 40, gross 50
					// and 20%, before ajustaValor.
					percentualDesconto = (totalSemDesconto - total) / totalSemDesconto * 100m;
					percentualDesconto = RegraGeral.ajustaValor(percentualDesconto);
				}
			}

			// With the 20% above the discount is 10. Without a table price the typed percentage is
			// applied to the net total.
			decimal valorDesconto = RegraGeral.ajustaValor(totalSemDesconto * (percentualDesconto / 100m));
			ItemPedido itemPedido = new ItemPedido();
			itemPedido.percentualDesconto = percentualDesconto;
			if (percentualDesconto == 0m) {
				itemPedido.percentualDescontoFornecedor = 0m;
				itemPedido.percentualDescontoAdicional = 0m;
			}
			itemPedido.valorDesconto = Math.Max(valorDesconto, 0m);
			// The returned net unit price is valorCalculoTxt plus freight minus the unit discount,
			// not the typed net price; a quantity of zero makes this division throw
			// DivideByZeroException.
			valorLiquidoUnitario = valorCalculo - valorDesconto / quantidade;
			itemPedido.valorLiquidoUnitario = Math.Max(valorLiquidoUnitario, 0m);
			itemPedido.valorLiquidoUnitarioVendedor = itemPedido.valorLiquidoUnitario;
			// totalSemDesconto is stored net of the discount here, while total keeps the
			// freight-inclusive net total.
			itemPedido.totalSemDesconto = Math.Max(0m, totalSemDesconto - valorDesconto);
			itemPedido.total = Math.Max(total, 0m);
			return itemPedido;
		}

		/// <summary>
		/// Recomputes an item after a discount percentage is typed; the general, supplier and
		/// additional percentages are summed into one rate. Returns a new ItemPedido with net unit
		/// price, discount, gross total and total.
		/// </summary>
		public static ItemPedido AtualizaValoresParaPercentualDesconto(string quantidadeTxt, string valorLiquidoUnitarioTxt, string percentualDescontoTxt, string percentualDescontoFornecedorTxt, string percentualDescontoAdicionalTxt, string valorFreteUnitarioTxt, ItemTabelaPreco itemTabelaPreco)
		{
			decimal quantidade = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			decimal valorLiquidoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorLiquidoUnitarioTxt, configMonetaria);
			decimal valorFreteUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorFreteUnitarioTxt, configMonetaria);
			decimal valorBase = valorLiquidoUnitario;
			decimal percentualDesconto = ((!string.IsNullOrEmpty(percentualDescontoTxt)) ? Convert.ToDecimal(percentualDescontoTxt) : 0m);
			percentualDesconto += ((!string.IsNullOrEmpty(percentualDescontoFornecedorTxt)) ? Convert.ToDecimal(percentualDescontoFornecedorTxt) : 0m);
			percentualDesconto += ((!string.IsNullOrEmpty(percentualDescontoAdicionalTxt)) ? Convert.ToDecimal(percentualDescontoAdicionalTxt) : 0m);
			decimal valorDesconto = 0m;
			decimal totalSemDesconto = 0m;
			decimal total = 0m;
			// Net-unit mode discounts the typed net price; the returned valorLiquidoUnitario stays
			// the typed value because only valorBase is reduced.
			if (RegraPedido.descontoSobreValorLiquidoUnitario)
			{
				valorBase = RegraGeral.ajustaValor(valorBase - valorBase * (percentualDesconto / 100m));
				totalSemDesconto = RegraGeral.ajustaValor(valorLiquidoUnitario * quantidade);
				total = RegraGeral.ajustaValor(valorBase * quantidade);
			}
			else
			{
				// Table-price mode discounts the table price when there is one, else the typed net
				// price. Example: price 10, rates 5+3+2, quantity 4 gives gross 40, net unit 9,
				// total 36 and discount 4, before ajustaValor.
				if (itemTabelaPreco != null)
				{
					valorBase = itemTabelaPreco.preco;
				}

				totalSemDesconto = RegraGeral.ajustaValor(valorBase * quantidade);
				valorLiquidoUnitario = RegraGeral.ajustaValor(valorBase - valorBase * (percentualDesconto / 100m));
				total = RegraGeral.ajustaValor(valorLiquidoUnitario * quantidade);
			}

			// No discount amount is recorded when the rate is zero or negative.
			if (total < totalSemDesconto)
			{
				valorDesconto = RegraGeral.ajustaValor(totalSemDesconto - total);
			}

			// Freight is added after the discount, so it is not discounted.
			totalSemDesconto += RegraGeral.ajustaValor(valorFreteUnitario * quantidade);
			total += RegraGeral.ajustaValor(valorFreteUnitario * quantidade);
			return new ItemPedido
			{
				valorLiquidoUnitario = Math.Max(valorLiquidoUnitario, 0m),
				valorDesconto = Math.Max(valorDesconto, 0m),
				totalSemDesconto = Math.Max(totalSemDesconto, 0m),
				total = Math.Max(total, 0m)
			};
		}

		/// <summary>
		/// Recomputes an item after a discount amount is typed. valorCalculo is the unit price
		/// text, replaced by the table price in table-price mode; freight is added to the base
		/// before the amount is spread per unit. The returned percentage is what remains after the
		/// supplier and additional percentages are taken out.
		/// </summary>
		public static ItemPedido AtualizaValoresParaValorDesconto(string quantidadeTxt, string valorCalculo, string percentualDescontoFornecedorTxt, string percentualDescontoAdicionalTxt, string valorDescontoTxt, string valorFreteUnitarioTxt, ItemTabelaPreco itemTabelaPreco)
		{
			int fatorPercentual = 100;
			decimal quantidade = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			decimal valorCalculoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorCalculo, configMonetaria);
			decimal? percentualDesconto = null;
			decimal valorDesconto = DCConfiguracoesMonetarias.ParseCurrency(valorDescontoTxt, configMonetaria);
			decimal valorBase = valorCalculoUnitario;
			decimal? totalSemDesconto = null;
			decimal? total = null;
			if (!RegraPedido.descontoSobreValorLiquidoUnitario && itemTabelaPreco != null)
            {
				valorBase = itemTabelaPreco.preco;
			}
			valorBase += DCConfiguracoesMonetarias.ParseCurrency(valorFreteUnitarioTxt, configMonetaria);
			totalSemDesconto = RegraGeral.ajustaValor(valorBase * quantidade);
			// A quantity of zero makes this division throw DivideByZeroException.
			valorCalculoUnitario = RegraGeral.ajustaValor(valorBase - valorDesconto / quantidade);
			total = RegraGeral.ajustaValor(valorCalculoUnitario * quantidade);
			if (total < totalSemDesconto)
			{
				// Example: base 10, quantity 4, discount 6 gives gross 40, unit 8.5, total 34 and
				// 15%; with supplier 5 and additional 2 the result is 8. The result does not go
				// below zero, and it stays 0 when there is no discount.
				percentualDesconto = RegraGeral.ajustaValor((totalSemDesconto - total) / totalSemDesconto * fatorPercentual);
				decimal descontosFornecedorAdicional = DCExtension.ToDecimal(percentualDescontoFornecedorTxt).GetValueOrDefault() + DCExtension.ToDecimal(percentualDescontoAdicionalTxt).GetValueOrDefault();
				percentualDesconto = Math.Max((percentualDesconto - descontosFornecedorAdicional).GetValueOrDefault(), 0m);
			}
			return new ItemPedido
			{
				valorLiquidoUnitario = Math.Max(valorCalculoUnitario, 0m),
				percentualDesconto = percentualDesconto.GetValueOrDefault(),
				totalSemDesconto = Math.Max(totalSemDesconto.GetValueOrDefault(), 0m),
				total = Math.Max(total.GetValueOrDefault(), 0m)
			};
		}

		/// <summary>
		/// Checks the sum of the general, supplier, additional and pontualidade percentages against
		/// the table item's descontoMaximo. No table item, or a maximum that is null or zero, means
		/// no limit. Exceeding it adds a message, blocks the order and returns false.
		/// </summary>
		public static bool ValidaCampoPercentualDesconto(ItemTabelaPreco itemTabelaPreco, string percentualDescontoTxt, string percentualDescontoFornecedorTxt, string percentualDescontoAdicionalTxt, string percentualDecontoPontualidadeTxt)
		{
			if (itemTabelaPreco == null)
			{
				return true;
			}

			decimal? descontoMaximo = itemTabelaPreco.descontoMaximo;
			if (!descontoMaximo.HasValue || descontoMaximo.Value == 0m)
			{
				return true;
			}

			decimal? valorInformado = DCExtension.ToDecimal(percentualDescontoTxt);
			decimal percentualDesconto = RegraGeral.ajustaValor(valorInformado.GetValueOrDefault());
			valorInformado = DCExtension.ToDecimal(percentualDescontoFornecedorTxt);
			decimal comFornecedor = percentualDesconto + RegraGeral.ajustaValor(valorInformado.GetValueOrDefault());
			valorInformado = DCExtension.ToDecimal(percentualDescontoAdicionalTxt);
			decimal comAdicional = comFornecedor + RegraGeral.ajustaValor(valorInformado.GetValueOrDefault());
			valorInformado = DCExtension.ToDecimal(percentualDecontoPontualidadeTxt);
			decimal totalDescontos = comAdicional + RegraGeral.ajustaValor(valorInformado.GetValueOrDefault());
			// Example: maximum 10 with 6+3+2+0 gives 11, which fails. The message is added on
			// every failing call.
			if (totalDescontos > descontoMaximo)
			{
				RegraGeral.AddMensagemValidacao($"O Percentual de Desconto informado é superior ao Desconto Máximo definido na Tabela de Preço para este produto ({descontoMaximo}%). O Pedido será Bloqueado.");
				// bloqueadoPorDescontoMaximo makes BloquearPedido run only on the first failure.
				if (!RegraPedido.regraPedidoControle.bloqueadoPorDescontoMaximo)
				{
					RegraPedido.regraPedidoControle.bloqueadoPorDescontoMaximo = true;
					RegraPedido.BloquearPedido();
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Stock check for a multi-selection item: the requested quantity plus what is already
		/// committed for the same product, delivery branch and payment condition must not exceed
		/// the stock. Returns true when there is no stock record or no stock quantity.
		/// </summary>
		public static async Task<bool> ValidaQuantidadeEstoque(ItemPedidoMultiSelecao itemPedidoMultiSelecao, long idItemTabelaDepreco, long idFilialEntrega, decimal quantidade)
		{
			var estoque = await estoqueDAO.findEstoquePorProdutoFilialECondicaoDePagamentoAtivosAsync(itemPedidoMultiSelecao.idProduto, idFilialEntrega, (long)itemPedidoMultiSelecao.idCondicaoDePagamento);
			if (estoque?.quantidade == null)
			{
				return true;
			}

			// Quantity already in this multi-selection for the same product, branch, payment
			// condition and price table item.
			var quantidadeFromListaPedidoMultiSelecao = await itemPedidoMultiSelecaoDAO.findCountItensAdicionadosPorFilialCondicaoDePagamentoAsync(itemPedidoMultiSelecao.idPedidoMultiSelecao, itemPedidoMultiSelecao.idProduto, idFilialEntrega, (long)itemPedidoMultiSelecao.idCondicaoDePagamento, idItemTabelaDepreco);

			// Quantity of the product already in order items for the same branch and payment
			// condition.
			var quantidadeFromTableItemPedido = await itemPedidoMultiSelecaoDAO.findProdutoEstoquePedidoAsync(itemPedidoMultiSelecao.idProduto, idFilialEntrega, (long)itemPedidoMultiSelecao.idCondicaoDePagamento);

			// Both parts default to zero, so the sum is non-null and the available quantity below
			// is always computed.
			quantidadeFromListaPedidoMultiSelecao = quantidadeFromListaPedidoMultiSelecao.GetValueOrDefault() + quantidadeFromTableItemPedido.GetValueOrDefault();

			decimal? quantidadeDisponivel = null;

			if (quantidadeFromListaPedidoMultiSelecao != null)
			{
				quantidadeDisponivel = estoque.quantidade - quantidadeFromListaPedidoMultiSelecao;
			}

			// From here quantidade is the total including what is already committed.
			quantidade += quantidadeFromListaPedidoMultiSelecao.GetValueOrDefault();
			quantidade = RegraGeral.ajustaValor(quantidade);

			if (estoque?.quantidade != null)
			{
				// Zero stock fails regardless of the requested quantity.
				if (estoque?.quantidade == 0)
				{
					RegraGeral.mensagensValidacao.Add($"O Produto {estoque.descricao} não possui estoque disponível para esta Condição de Pagamento e {MobileContext.Instance.getNomenclaturaFilial("Filial")} de Entrega.");
					return false;
				}
				else if (quantidade > estoque?.quantidade)
				{
					// Example: stock 100, committed 30, request 80 gives total 110; available 70
					// is below 100, so the message shows "Disponível: 70 Total: 100". With nothing
					// committed the generic limit message is used instead.
					if (quantidadeDisponivel != null && quantidadeDisponivel < estoque?.quantidade)
					{
						RegraGeral.mensagensValidacao.Add($"A quantidade em estoque do Produto {estoque.descricao} foi ultrapassada. Disponível: {quantidadeDisponivel} Total: {estoque?.quantidade}");
					}
					else
					{
						RegraGeral.mensagensValidacao.Add($"A quantidade total do Produto {estoque.descricao} deve ser menor ou igual a {estoque?.quantidade}.");
					}
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Validates the quantity text: empty returns false with no message, zero fails with a
		/// message, and a product with quantidadeFracao requires a multiple of it as judged by
		/// RegraGeral.isMultiplo. A null product or fraction skips the multiple check.
		/// </summary>
		public static bool ValidaCampoQuantidade(string quantidadeTxt, Produto produto)
		{
			if (string.IsNullOrEmpty(quantidadeTxt))
			{
				return false;
			}

			// Non-numeric text makes Convert.ToDecimal throw FormatException.
			decimal quantidade = Convert.ToDecimal(quantidadeTxt);
			if (quantidade == 0)
			{
				RegraGeral.mensagensValidacao.Add($"A quantidade deve ser maior que 0.");
				return false;
			}

			decimal quantidadeFracao = 0;
			if (produto != null)
			{
				if (produto.quantidadeFracao != null)
				{
					quantidadeFracao = (decimal)produto.quantidadeFracao;
					if (!RegraGeral.isMultiplo(quantidade, quantidadeFracao))
					{
						RegraGeral.mensagensValidacao.Add($"A quantidade deve ser múltipla da fração {quantidadeFracao}.");
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Adds one fraction step to the quantity text. Returns false with a message when there is
		/// no product or its fraction is null or zero; otherwise true and the new value, e.g. "2"
		/// with fraction 0.5 gives 2.5. The stock warning does not change the result.
		/// </summary>
		public static Tuple<bool, decimal> MaisQuantidade(string quantidadeTxt, Produto produto, bool exibeMensagemEstoque = true)
		{
			decimal valor = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			if (produto == null)
			{
				RegraGeral.AddMensagemValidacao("Selecione um Produto.");
				return new Tuple<bool, decimal>(false, valor);
			}

			if (produto.quantidadeFracao.GetValueOrDefault() == 0m)
			{
				RegraGeral.AddMensagemValidacao("O produto selecionado não possui quantidade de fração, verifique o cadastro.");
				return new Tuple<bool, decimal>(false, valor);
			}

			valor += produto.quantidadeFracao.Value;
			if (exibeMensagemEstoque && exibeMensagemEstoqueIndisponivel && valor > produto.estoque)
			{
				RegraGeral.AddMensagemValidacao("Quantidade Maior que a Disponível.");
			}

			return new Tuple<bool, decimal>(true, valor);
		}

		/// <summary>
		/// Subtracts one fraction step without going below one step. Returns false with a message
		/// when there is no product or its fraction is null or zero.
		/// </summary>
		public static Tuple<bool, decimal> MenosQuantidade(string quantidadeTxt, Produto produto, bool exibeMensagemEstoque = true)
		{
			decimal valor = ((!string.IsNullOrEmpty(quantidadeTxt)) ? Convert.ToDecimal(quantidadeTxt) : 0m);
			if (produto == null)
			{
				RegraGeral.AddMensagemValidacao("Selecione um Produto.");
				return new Tuple<bool, decimal>(false, valor);
			}

			if (produto.quantidadeFracao.GetValueOrDefault() == 0m)
			{
				RegraGeral.AddMensagemValidacao("O produto selecionado não possui quantidade de fração, verifique o cadastro.");
				return new Tuple<bool, decimal>(false, valor);
			}

			// Zero stays zero instead of being raised to one step.
			if (valor == 0m)
			{
				return new Tuple<bool, decimal>(true, valor);
			}

			valor -= produto.quantidadeFracao.Value;
			// Example with fraction 6: "10" gives 4, which is raised to 6; with fraction 0.5, "2"
			// gives 1.5.
			if (valor < produto.quantidadeFracao.Value)
			{
				valor = produto.quantidadeFracao.Value;
			}

			if (exibeMensagemEstoque && exibeMensagemEstoqueIndisponivel && valor > produto.estoque)
			{
				RegraGeral.AddMensagemValidacao("Quantidade Maior que a Disponível.");
			}

			return new Tuple<bool, decimal>(true, valor);
		}

		/// <summary>
		/// When financed, the percentage must be above 0 and at most 100; text that yields no value
		/// counts as 0 and fails. Unfinanced items pass.
		/// </summary>
		public static bool ValidaCampoPercentualFinanciamento(bool financiado, string percentualFinanciamento)
		{
			if (!financiado)
			{
				return true;
			}

			if (DCExtension.ToDecimal(percentualFinanciamento).GetValueOrDefault() <= 0m)
			{
				RegraGeral.AddMensagemValidacao("O Percentual do Financiamento deve ser maior que 0.");
				return false;
			}

			if (DCExtension.ToDecimal(percentualFinanciamento).GetValueOrDefault() > 100m)
			{
				RegraGeral.AddMensagemValidacao("O Percentual do Financiamento deve ser menor ou igual a 100.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// The bank is required only when the item is financed.
		/// </summary>
		public static bool ValidaCampoBancoCooperativa(bool financiado, string bancoCooperativa)
		{
			if (!financiado)
			{
				return true;
			}

			if (DCExtension.IsNullOrEmpty(bancoCooperativa))
			{
				RegraGeral.AddMensagemValidacao("Informe o Banco.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// The financing modality is required only when the item is financed.
		/// </summary>
		public static bool ValidaCampoModalidadeFinanciamento(bool financiado, string modalidadeFinanciamento)
		{
			if (!financiado)
			{
				return true;
			}

			if (DCExtension.IsNullOrEmpty(modalidadeFinanciamento))
			{
				RegraGeral.AddMensagemValidacao("Informe a Modalidade de Financiamento.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same range rule as ValidaCampoPercentualFinanciamento, applied to percentualTroca when
		/// troca is true.
		/// </summary>
		public static bool ValidaCampoPercentualTroca(bool troca, string percentualTroca)
		{
			if (!troca)
			{
				return true;
			}

			if (DCExtension.ToDecimal(percentualTroca).GetValueOrDefault() <= 0m)
			{
				RegraGeral.AddMensagemValidacao("O Percentual de Troca deve ser maior que 0.");
				return false;
			}

			if (DCExtension.ToDecimal(percentualTroca).GetValueOrDefault() > 100m)
			{
				RegraGeral.AddMensagemValidacao("O Percentual do Troca deve ser menor ou igual a 100.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns (ok, message, stock quantity, show-stock flag). A payment condition of -1 on the
		/// shared order returns false and empty values without querying stock; the message slot is
		/// null in both outcomes.
		/// </summary>
		public static async Task<Tuple<bool, string, decimal?, bool>> RecuperaDisponibilidadeEstoque(long idFilialEntrega, long idProduto, bool consultaEstoque, List<long?> idsProdutosEx = null)
		{
			if (RegraPedido.pedido.idCondicaoPagamento == -1)
			{
				return new Tuple<bool, string, decimal?, bool>(false, null, null, false);
			}

			Tuple<decimal?, bool> tuple = await GetEstoque(idProduto, idFilialEntrega, RegraPedido.pedido.idCondicaoPagamento, consultaEstoque, idsProdutosEx);
			return new Tuple<bool, string, decimal?, bool>(true, null, tuple.Item1, tuple.Item2);
		}

		/// <summary>
		/// Looks stock up for the given payment condition and, when that quantity is exactly zero,
		/// again with no payment condition; a null quantity does not trigger the second lookup.
		/// Returns the quantity and exibirestoque of the record used.
		/// </summary>
		private static async Task<Tuple<decimal?, bool>> GetEstoque(long idProduto, long idFilialEntrega, long idCondicaoDePagamento, bool consultaEstoque, List<long?> idsProdutosEx = null)
		{
			Estoque estoque = await estoqueDAO.findEstoquePorProdutoFilialECondicaoDePagamentoAsync(idProduto, idFilialEntrega, idCondicaoDePagamento, consultaEstoque, idsProdutosEx);
			if (estoque.quantidade == 0m)
			{
				estoque = await estoqueDAO.findEstoquePorProdutoFilialECondicaoDePagamentoAsync(idProduto, idFilialEntrega, null, consultaEstoque, idsProdutosEx);
			}
			return new Tuple<decimal?, bool>(estoque.quantidade, estoque.exibirestoque);
		}

		/// <summary>
		/// Returns valorDesconto as a percentage of total, formatted with the currency pattern of
		/// configMonetaria. Example: total 200 and discount 30 give 15. A zero total returns a
		/// formatted zero instead of dividing.
		/// </summary>
		public static string CalculaPercentualDesconto(string totalTxt, string ValorDescontoTxt)
		{
			decimal total = DCConfiguracoesMonetarias.ParseCurrency(totalTxt, configMonetaria);
			if (total == 0m)
			{
				return string.Format(configMonetaria, "{0:C}", 0);
			}

			decimal valorDesconto = DCConfiguracoesMonetarias.ParseCurrency(ValorDescontoTxt, configMonetaria);
			return string.Format(configMonetaria, "{0:C}", valorDesconto / total * 100m);
		}

		/// <summary>
		/// Commission value is total times the percentage, formatted as currency; an empty
		/// percentage gives zero. Example: total 1000 at 2.5 gives 25.
		/// </summary>
		public static string CalculaValorComissao(string totalTxt, string percentualComissaoTxt)
		{
			decimal total = DCConfiguracoesMonetarias.ParseCurrency(totalTxt, configMonetaria);
			decimal? percentualComissao = ((!string.IsNullOrEmpty(percentualComissaoTxt)) ? new decimal?(Convert.ToDecimal(percentualComissaoTxt)) : null);
			decimal valor = 0m;
			if (percentualComissao.HasValue)
			{
				valor = RegraGeral.ajustaValor(total * (percentualComissao.Value / 100m));
			}

			return string.Format(configMonetaria, "{0:C}", valor);
		}

		/// <summary>
		/// Returns (true, null, 0) when the percentage text is empty or the product has no
		/// commission; otherwise (false, null, typed percentage). produtoComissao is only tested
		/// for presence, not compared with the typed value.
		/// </summary>
		public static Tuple<bool, decimal?, decimal> ValidaCampoPercentualComissao(string percentualComissaoTxt, decimal? produtoComissao, string totalTxt)
		{
			decimal? percentualComissao = ((!string.IsNullOrEmpty(percentualComissaoTxt)) ? new decimal?(Convert.ToDecimal(percentualComissaoTxt)) : ((decimal?)null));
			if (!percentualComissao.HasValue)
			{
				return new Tuple<bool, decimal?, decimal>(true, null, 0m);
			}

			if (!produtoComissao.HasValue)
			{
				return new Tuple<bool, decimal?, decimal>(true, null, 0m);
			}

			return new Tuple<bool, decimal?, decimal>(false, null, percentualComissao.Value);
		}

		/// <summary>
		/// Tells SalvarOuAtualizar whether the item differs from its stored copy; a missing stored
		/// copy or a repeated order counts as changed. Fields are compared one by one with Equals,
		/// stopping at the first difference, and text fields treat null as empty. A new persisted
		/// field must be added here, or edits touching only that field are reported as unchanged
		/// and not saved. valorDescontoUnitario and valorPostergacaoAntecipacao are not compared.
		/// </summary>
		public static bool AlterouRegistro(ItemPedido itemPedido)
		{
			ItemPedido itemPedidoAnterior = itemPedidoDAO.GetPorID(itemPedido.idItemPedido);
			if (itemPedidoAnterior == null || RegraPedido.pedido.repetindoPedido)
			{
				return true;
			}

			if (!itemPedidoAnterior.idProduto.Equals(itemPedido.idProduto))
			{
				return true;
			}

			if (!itemPedidoAnterior.idItemTabelaDePreco.Equals(itemPedido.idItemTabelaDePreco))
			{
				return true;
			}

			if (!itemPedidoAnterior.idSafra.Equals(itemPedido.idSafra))
			{
				return true;
			}

			if (!itemPedidoAnterior.idAgente.Equals(itemPedido.idAgente))
			{
				return true;
			}

			if (!itemPedidoAnterior.idFilialEntrega.Equals(itemPedido.idFilialEntrega))
			{
				return true;
			}

			if (!itemPedidoAnterior.quantidade.Equals(itemPedido.quantidade))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorLiquidoUnitario.Equals(itemPedido.valorLiquidoUnitario))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorLiquidoUnitarioVendedor.Equals(itemPedido.valorLiquidoUnitarioVendedor))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorFreteUnitario.Equals(itemPedido.valorFreteUnitario))
			{
				return true;
			}

			if (!itemPedidoAnterior.percentualDesconto.Equals(itemPedido.percentualDesconto))
			{
				return true;
			}

			if (!itemPedidoAnterior.percentualDescontoFornecedor.Equals(itemPedido.percentualDescontoFornecedor))
			{
				return true;
			}

			if (!itemPedidoAnterior.percentualDescontoAdicional.Equals(itemPedido.percentualDescontoAdicional))
			{
				return true;
			}

			if (!itemPedidoAnterior.percentualDescontoPontualidade.Equals(itemPedido.percentualDescontoPontualidade))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorDesconto.Equals(itemPedido.valorDesconto))
			{
				return true;
			}

			if (!itemPedidoAnterior.totalSemDesconto.Equals(itemPedido.totalSemDesconto))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorComissaoAgente.Equals(itemPedido.valorComissaoAgente))
			{
				return true;
			}

			if (!itemPedidoAnterior.percentualComissao.Equals(itemPedido.percentualComissao))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorPremiacao.Equals(itemPedido.valorPremiacao))
			{
				return true;
			}

			if (!itemPedidoAnterior.percentualPremiacao.Equals(itemPedido.percentualPremiacao))
			{
				return true;
			}

			if (!itemPedidoAnterior.valorItemTabelaPreco.Equals(itemPedido.valorItemTabelaPreco))
			{
				return true;
			}

			if (!itemPedidoAnterior.total.Equals(itemPedido.total))
			{
				return true;
			}

			if (!itemPedidoAnterior.dataEntrega.Equals(itemPedido.dataEntrega))
			{
				return true;
			}

			if (!(itemPedidoAnterior.observacao ?? string.Empty).Equals(itemPedido.observacao ?? string.Empty))
			{
				return true;
			}

			if (!itemPedidoAnterior.DataPrevisaoEntrega.Equals(itemPedido.DataPrevisaoEntrega))
			{
				return true;
			}

			if (!itemPedidoAnterior.IDTipoDeVenda.Equals(itemPedido.IDTipoDeVenda))
			{
				return true;
			}

			if (!itemPedidoAnterior.IDTipoDeOrdem.Equals(itemPedido.IDTipoDeOrdem))
			{
				return true;
			}

			if (!itemPedidoAnterior.IDTipoDeProfissional.Equals(itemPedido.IDTipoDeProfissional))
			{
				return true;
			}

			if (!(itemPedidoAnterior.NumeroDoProjeto ?? string.Empty).Equals(itemPedido.NumeroDoProjeto ?? string.Empty))
			{
				return true;
			}

			if (!(itemPedidoAnterior.NomeDoProfissional ?? string.Empty).Equals(itemPedido.NomeDoProfissional ?? string.Empty))
			{
				return true;
			}

			if (!itemPedidoAnterior.IDTipoDePagamento.Equals(itemPedido.IDTipoDePagamento))
			{
				return true;
			}

			if (!(itemPedidoAnterior.ReceituarioAgronomico ?? string.Empty).Equals(itemPedido.ReceituarioAgronomico ?? string.Empty))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks a typed net unit price against the table item's minimum and maximum. Zero fails;
		/// a null table item passes. A minimum or maximum of zero is replaced by the typed value,
		/// so that bound passes. A failure adds a message, clears RegraPedido.deveSalvar and
		/// returns the table price as the second element.
		/// </summary>
		public static Tuple<bool, decimal?> ValidaCampoValorLiquidoUnitario(string valorLiquidoUnitarioTxt, ItemTabelaPreco itemTabelaPreco, DateTime dataInicioAtendimento)
		{
			decimal? valorLiquidoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorLiquidoUnitarioTxt, configMonetaria);
			if (!valorLiquidoUnitario.HasValue)
			{
				return new Tuple<bool, decimal?>(true, null);
			}

			valorLiquidoUnitario = RegraGeral.ajustaValor(valorLiquidoUnitario.Value);
			if (valorLiquidoUnitario == 0m)
			{
				RegraGeral.mensagensValidacao.Add("O Valor Unitário informado deve ser maior do que 0.");
				RegraPedido.deveSalvar = false;
				return new Tuple<bool, decimal?>(false, null);
			}

			var vendedor = vendedorDAO.findVendedor(dataInicioAtendimento);
			if (!vendedor.vendeProdutoSemPreco || (vendedor.vendeProdutoSemPreco && itemTabelaPreco != null))
			{
				if (itemTabelaPreco == null)
				{
					return new Tuple<bool, decimal?>(true, null);
				}
				decimal precoTabelaDePreco = itemTabelaPreco.preco;
				decimal vPrecoMinimo = RegraGeral.ajustaValor(itemTabelaPreco.precoMinimo);
				if (vPrecoMinimo == 0m)
				{
					vPrecoMinimo = ((valorLiquidoUnitario.HasValue) ? valorLiquidoUnitario.GetValueOrDefault() : precoTabelaDePreco);
				}

				// Example: minimum 9.50 and typed 9 fails, with the minimum shown in the message.
				if (valorLiquidoUnitario < vPrecoMinimo)
				{
					RegraGeral.mensagensValidacao.Add($"O valor informado está abaixo do valor mínimo permitido na tabela de preço: R$ {vPrecoMinimo.ToNumero(configMonetaria.CurrencyDecimalDigits)}.");
					RegraPedido.deveSalvar = false;
					return new Tuple<bool, decimal?>(false, precoTabelaDePreco);
				}
				decimal precoMaximo = RegraGeral.ajustaValor(itemTabelaPreco.precoMaximo);
				if (precoMaximo == 0m)
				{
					precoMaximo = ((valorLiquidoUnitario.HasValue) ? valorLiquidoUnitario.GetValueOrDefault() : precoTabelaDePreco);
				}

				if (valorLiquidoUnitario > precoMaximo)
				{
					RegraGeral.mensagensValidacao.Add($"O valor informado está acima do preço máximo permitido na tabela de preço: R$ {precoMaximo.ToNumero(configMonetaria.CurrencyDecimalDigits)}.");
					RegraPedido.deveSalvar = false;
					return new Tuple<bool, decimal?>(false, precoTabelaDePreco);
				}
			}

			return new Tuple<bool, decimal?>(true, null);
		}

		/// <summary>
		/// Adjusts percentualDesconto only for items with a known table price, no discount amount,
		/// and a table price at or above the net unit price. Because the guard admits only a
		/// valorDesconto of 0, both branches set the percentage to 0; the second throws
		/// DivideByZeroException when net unit price times quantity is zero.
		/// </summary>
		public static void ConfirmaVencimentoItemPedido(ItemPedido itemPedido)
		{
			if (!itemPedido.valorItemTabelaPreco.HasValue || !(itemPedido.valorDesconto == 0m) || itemPedido.valorItemTabelaPreco < itemPedido.valorLiquidoUnitario)
			{
				return;
			}

			if (itemPedido.totalSemDesconto != 0m)
			{
				itemPedido.percentualDesconto = itemPedido.valorDesconto / itemPedido.totalSemDesconto * 100m;
			}
			else
			{
				itemPedido.percentualDesconto = itemPedido.valorDesconto / (itemPedido.valorLiquidoUnitario * itemPedido.quantidade) * 100m;
			}
		}

		/// <summary>
		/// Validates an item before it is saved and updates the shared order's blocking flags.
		/// Duplicate product, past delivery date, zero quantity, an agent without commission or the
		/// reverse, and, when pedido is given, stock at or below zero each add a message and return
		/// false. Discount, process and premium rules may block the order, but the method still
		/// returns true.
		/// </summary>
		public static bool ValidaItemPedido(ItemPedido itemPedido, Pedido pedido = null)
		{
			bool bloquearDuplicado = false;
			try
			{
				// A failing parameter read is swallowed and leaves duplicate blocking off.
				bloquearDuplicado = (DCParametro.getParameterValue("BLOQUEAR_ITEMPEDIDO_DUPLICADO") ?? "0").Equals("1");
			}
			catch
			{
			}

			if (bloquearDuplicado && itemPedidoDAO.ExisteItemPedido(itemPedido.idPedido, itemPedido.idItemPedido, itemPedido.idProduto))
			{
				RegraGeral.AddMensagemValidacao("O produto selecionado já está adicionado.");
				return false;
			}

			if (!itemPedidoDAO.VerificaDataEntrega(itemPedido, CompararComADataAtual: true))
			{
				RegraGeral.AddMensagemValidacao("A data de entrega do item não pode ser menor que a data atual.");
				return false;
			}

			if (itemPedido.quantidade == 0m)
			{
				RegraGeral.AddMensagemValidacao("A quantidade deve ser maior que 0.");
				return false;
			}

			if (itemPedido.idAgente.HasValue)
			{
				if (!itemPedido.valorComissaoAgente.HasValue)
				{
					RegraGeral.AddMensagemValidacao("Ao informar um Agente é necessário definir o Valor de sua Comissão.");
					return false;
				}
			}

			if (itemPedido.valorComissaoAgente.HasValue && !itemPedido.idAgente.HasValue)
			{
				RegraGeral.AddMensagemValidacao("Ao informar um Valor de Comissão é necessário definir o Agente.");
				return false;
			}

			if (pedido != null)
			{
				// Runs only when a pedido argument is passed; a missing record or a null quantity
				// passes.
				Estoque estoquePorProdutoFilialECondicaoDePagamentoAtivos = EstoqueRepository.Instance.findEstoquePorProdutoFilialECondicaoDePagamentoAtivos(itemPedido.idProduto, itemPedido.idFilialEntrega, pedido.idCondicaoPagamento);
				if (estoquePorProdutoFilialECondicaoDePagamentoAtivos != null)
				{
					if (estoquePorProdutoFilialECondicaoDePagamentoAtivos.quantidade.HasValue)
					{
						if (estoquePorProdutoFilialECondicaoDePagamentoAtivos.quantidade.Value <= 0m)
						{
							RegraGeral.AddMensagemValidacao("O Produto " + estoquePorProdutoFilialECondicaoDePagamentoAtivos.descricao + " não possui estoque disponível para esta Condição de Pagamento e " + MobileContext.Instance.getNomenclaturaFilial("Filial") + " de Entrega.");
							return false;
						}
					}
				}
			}

			// The flag is captured before it is recomputed, so the message and block below fire
			// only on the change from not blocked to blocked.
			bool bloqueadoPorDesconto = RegraPedido.regraPedidoControle.bloqueadoPorDesconto;
			RegraPedidoControle regraPedidoControle = RegraPedido.regraPedidoControle;
			bool bloquearPorDesconto;
			// Once set, bloqueadoPorDesconto stays true. Otherwise it is set when an approval
			// process exists and the item's percentage reaches descontoMinimo; e.g. with minimum
			// 10, both 12% and exactly 10% set it.
			if (!RegraPedido.regraPedidoControle.bloqueadoPorDesconto)
			{
				if (RegraPedido.regraPedidoControle.aprovacao.idProcesso.HasValue)
				{
					bloquearPorDesconto = itemPedido.percentualDesconto >= RegraPedido.regraPedidoControle.aprovacao.descontoMinimo;
				}
				else
				{
					bloquearPorDesconto = false;
				}
			}
			else
			{
				bloquearPorDesconto = true;
			}

			regraPedidoControle.bloqueadoPorDesconto = bloquearPorDesconto;
			if (!bloqueadoPorDesconto && RegraPedido.regraPedidoControle.bloqueadoPorDesconto && RegraPedido.regraPedidoControle.aprovacao.idProcesso.HasValue)
			{
				RegraGeral.AddMensagemValidacao("O Percentual de Desconto do Item é superior ao Desconto Mínimo configurado no Processo de Aprovação de Pedidos. O Pedido será Bloqueado.");
				RegraPedido.BloquearPedido();
			}

			// Blocks on every call while bloqueadoPorProcesso is set.
			if (RegraPedido.regraPedidoControle.bloqueadoPorProcesso)
			{
				RegraPedido.BloquearPedido();
			}

			if (RegraPedido.regraPedidoControle.aprovacao.idProcesso.HasValue)
			{
				// Premiums above the table item's value or percentage block the order on each call
				// that sees them; this check runs only when an approval process exists.
				if (itemPedido.valorPremiacao > itemPedido.valorPremiacaoItemTabelaDePreco || itemPedido.percentualPremiacao > itemPedido.percentualPremiacaoItemTabelaDePreco)
				{
					RegraGeral.AddMensagemValidacao("O Percentual ou Valor de Premiação é superior ao estipulado na Tabela de Preço selecionada. O Pedido será Bloqueado.");
					RegraPedido.regraPedidoControle.bloqueadoPorPremiacao = true;
					RegraPedido.BloquearPedido();
				}
			}

			return true;
		}

		/// <summary>
		/// Reloads the VERIFICAR_LIMITE_CREDITO parameter into the control flag on every call, any
		/// error meaning off. Passes when checking is off or valorVerificarLimiteCredito covers the
		/// item total; e.g. limit 500 and total 600 fails. Only this item's total is compared.
		/// </summary>
		public static bool ValidaLimiteDeCredito(ItemPedido itemPedido)
		{
			try
			{
				RegraPedido.regraPedidoControle.verificarLimiteCredito = (DCParametro.getParameterValue("VERIFICAR_LIMITE_CREDITO") ?? "0").Equals("1");
			}
			catch
			{
				RegraPedido.regraPedidoControle.verificarLimiteCredito = false;
			}

			if (!RegraPedido.regraPedidoControle.verificarLimiteCredito)
			{
				return true;
			}

			if (RegraPedido.regraPedidoControle.valorVerificarLimiteCredito >= itemPedido.total)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// For new or repeated orders, reloads the saved items of the shared order and fails if any
		/// delivery date falls before RegraAtendimento.atendimento.dataInicio or before today,
		/// comparing dates only; items without a date are ignored. Other orders pass.
		/// </summary>
		public static bool ValidaDataEntregaItensPedido()
		{
			if (RegraPedido.pedido.novo || RegraPedido.pedido.repetindoPedido)
			{
				List<ItemPedido> list = itemPedidoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
				if (list != null && list.Where((ItemPedido s) => s.dataEntrega.HasValue && s.dataEntrega.Value.Date < RegraAtendimento.atendimento.dataInicio.Date).Count() > 0)
				{
					RegraGeral.AddMensagemValidacao("A data de entrega do(s) item(s) não pode ser menor que a data de início do atendimento.");
					return false;
				}

				// Today comes from Contexto.Instance here, while ValidaDataEntregaItemPedido uses
				// MobileContext.Instance.
				if (list != null && list.Where((ItemPedido s) => s.dataEntrega.HasValue && s.dataEntrega.Value.Date < Contexto.Instance.DataHoraAtual.Date).Count() > 0)
				{
					RegraGeral.AddMensagemValidacao("A data de entrega do(s) item(s) não pode ser menor que a data atual.");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Checks one item's delivery date: a date before RegraAtendimento.atendimento.dataInicio
		/// fails for any order, a date before today fails only for new or repeated orders. A null
		/// date passes.
		/// </summary>
		public static bool ValidaDataEntregaItemPedido(ItemPedido itemPedido)
		{
			if (itemPedido.dataEntrega.HasValue && itemPedido.dataEntrega.Value.Date < RegraAtendimento.atendimento.dataInicio.Date)
			{
				RegraGeral.AddMensagemValidacao("A data de entrega do item não pode ser menor que a data de início do atendimento.");
				return false;
			}

			if ((RegraPedido.pedido.novo || RegraPedido.pedido.repetindoPedido) && itemPedido.dataEntrega.HasValue)
			{
				DateTime dataEntrega = itemPedido.dataEntrega.Value.Date;
				// Formatting as dd/MM/yyyy and parsing back with Convert.ToDateTime drops the
				// time; the parse reads the text under the current culture.
				dataEntrega = Convert.ToDateTime(dataEntrega.ToString("dd/MM/yyyy")).Date;
				DateTime dataAtual = MobileContext.Instance.DataHoraAtual;
				dataAtual = Convert.ToDateTime(dataAtual.ToString("dd/MM/yyyy")).Date;
				if (itemPedido.dataEntrega.HasValue && dataEntrega < dataAtual)
				{
					RegraGeral.AddMensagemValidacao("A data de entrega do item não pode ser menor que a data atual.");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns a unit price, not a percentage: the table price reduced by the summed supplier,
		/// Alcada and additional percentages, or the net unit price unchanged when the sum is zero.
		/// Example: price 100 with 5+10+2 gives 83.
		/// </summary>
		public static decimal CalcularPercentualDescontos(decimal valorLiquidoUnitario, decimal precoTabelaDePreco, decimal percentualdescontoFornecedor, decimal percentualdescontoAlcada, decimal percentualdescontoAdicional)
		{
			decimal result = percentualdescontoFornecedor + percentualdescontoAlcada + percentualdescontoAdicional;
			if (result == 0)
			{
				return valorLiquidoUnitario;
			}

			// The compound assignment only changes the local copy of the parameter.
			return precoTabelaDePreco -= precoTabelaDePreco * (result / 100m);
		}

		/// <summary>
		/// Percentage of the table price given away by the net price, floored at zero. Example:
		/// table 50 and net 45 give 10; a net above the table gives 0. A null or zero table price
		/// throws DivideByZeroException.
		/// </summary>
		public static decimal CalcularPercentualDescontoAlcada(decimal? valorItemTabelaPreco, decimal valorLiquidoUnitario)
		{
			decimal result = (valorItemTabelaPreco.GetValueOrDefault() - valorLiquidoUnitario) / valorItemTabelaPreco.GetValueOrDefault() * 100m;
			result = result > 0 ? result : 0;

			return result;
		}

		/// <summary>
		/// Applies the rate taxa to every item of the shared order and saves each one. The base is
		/// the table price when known, else the net unit price; e.g. base 100 at 0.02 stores
		/// valorPostergacaoAntecipacao 2 and raises the base to 102. A null or empty list does
		/// nothing.
		/// </summary>
		public static void aplicaTaxaEmItens(double taxa)
		{
			if (RegraPedido.pedido.listItemPedido == null || RegraPedido.pedido.listItemPedido.Count == 0)
			{
				return;
			}

			foreach (ItemPedido item in RegraPedido.pedido.listItemPedido)
			{
				decimal valorBase = ((item.valorItemTabelaPreco.HasValue) ? item.valorItemTabelaPreco.GetValueOrDefault() : item.valorLiquidoUnitario);
				item.taxaPostergacaoAntecipacao = taxa;
				item.valorPostergacaoAntecipacao = valorBase * (decimal)taxa;
				valorBase *= (decimal)(1.0 + taxa);
				// The unit discount uses valorItemUnitario as it was before this call; that field
				// is overwritten afterwards with the new base minus this discount.
				item.valorDescontoUnitario = item.valorItemUnitario * (item.percentualDesconto / 100m);
				item.valorDesconto = RegraGeral.ajustaValor(item.valorDescontoUnitario * item.quantidade);
				item.valorLiquidoUnitario = RegraGeral.ajustaValor(valorBase - item.valorDescontoUnitario);
				item.valorItemUnitario = valorBase - item.valorDescontoUnitario;
				item.total = RegraGeral.ajustaValor(item.valorItemUnitario * item.quantidade);
				item.precoBaseReprocessado = 1;
				// Each item is saved with freight and due dates rebuilt; a failed save throws,
				// leaving earlier items saved and later ones untouched.
				if (!SalvarOuAtualizar(item, RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio, deveRemontarFreteVencimentos: true))
				{
					throw new Exception();
				}
			}
		}

		/// <summary>
		/// Finds the freight RegraPedido.recuperaItemPedido would give this item: the item is put
		/// into the order's list, replacing the entry with the same id or appended, the whole list
		/// is recalculated, the item's freight is read by id, and the list is restored. Returns 0
		/// when no entry with that id comes back. listItemPedido must not be null.
		/// </summary>
		public static decimal recuperaValorFreteUnitario(ItemPedido item)
		{
			ItemPedido itemAnterior = RegraPedido.pedido.listItemPedido.FirstOrDefault((ItemPedido ip) => ip.idItemPedido.Equals(item.idItemPedido));
			bool existeNaLista = itemAnterior != null;
			bool itemNovo = !existeNaLista;
			int indice = -1;
			if (existeNaLista)
			{
				indice = RegraPedido.pedido.listItemPedido.IndexOf(itemAnterior);
				RegraPedido.pedido.listItemPedido[indice] = item;
			}
			else
			{
				RegraPedido.pedido.listItemPedido.Add(item);
			}

			// The recalculated list replaces the order's list, so the restore below works on the
			// returned list using the index and reference taken before.
			RegraPedido.pedido.listItemPedido = RegraPedido.recuperaItemPedido(RegraPedido.pedido.listItemPedido);
			ItemPedido itemRecalculado = RegraPedido.pedido.listItemPedido.Where((ItemPedido ip) => ip.idItemPedido.Equals(item.idItemPedido)).FirstOrDefault();
			if (itemNovo)
			{
				RegraPedido.pedido.listItemPedido.Remove(item);
			}
			else
			{
				RegraPedido.pedido.listItemPedido[indice] = itemAnterior;
			}

			if (itemRecalculado == null)
			{
				return 0m;
			}

			return itemRecalculado.valorFreteUnitario;
		}

		/// <summary>
		/// Formats a quantity with zero decimals when the fraction is a whole number, and four when
		/// it is not or there is no fraction. Example: fraction 1 shows 12 as a whole number;
		/// fraction 0.25 keeps four decimals.
		/// </summary>
		public static string ajustaUnidadeMedidaQuantidade(decimal quantidade, decimal? quantFracao)
		{
			if (!quantFracao.HasValue)
			{
				return quantidade.ToNumero(4);
			}

			if (quantFracao.Value.IsInt())
			{
				return quantidade.ToNumero(0);
			}

			return quantidade.ToNumero(4);
		}
	}
}
