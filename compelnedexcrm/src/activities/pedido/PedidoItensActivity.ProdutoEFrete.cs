/*
 * Drives the product, stock, price table and freight parts of the order-item screen.
 * InicializaProduto sets up the fields for the chosen product. It may pick a delivery branch,
 * which starts a stock lookup, and then picks a price table. Stock, freight and net-value methods
 * read and write shared state: the fields produto, itemPedido, itemTabelaPreco, filialDeEntrega
 * and vendedor, plus RegraPedido. Freight distances are cached per origin/destination pair in
 * RegraPedido.ControleFreteDistancias. CalculaValores sets naoProcessarEventos while it writes
 * recalculated values back into the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.produto;
using Produto = com.pelnedex.crm.domain.produto.Produto;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using UsuarioFilial = com.pelnedex.crm.domain.usuariofilial.UsuarioFilial;

namespace com.pelnedex.crm.activities.pedido
{
    public partial class PedidoItensActivity : CRMActivity
    {
		#region IMPLEMENTACAO DE MÉTODOS

		/// <summary>
		/// Because this is async void, callers such as selecionaFilialEntrega cannot await it, so
		/// the availability fields update after the caller has already returned.
		/// </summary>
		private async void  recuperaDisponibilidadeEstoque()
		{
			// Reset before the null-product return, so a missing product shows zero availability.
			ovTXT_Disponibilidade.Text = "0";

			if (produto == null)
			{
				return;
			}
			// With no delivery branch chosen, stock is queried for the context branch.
			long filialEntrega = filialDeEntrega?.idFilial ?? Contexto.Instance.IDFilial;

			// The indicator is on only when the setting's value is "1"; a missing setting or null
			// value counts as "0".
			bool exibirEstoque = "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO)?.valor ?? "0");


			var checkExec = new CRM.Regras.regras.UsuarioRegistranteExcecoesTabelaBO(null, null).GetListPorUsuario(vendedor.idUsuario);

			Tuple<bool, string, decimal?, bool> result = null;

			// Reset to true on every lookup; CalculaValores reads it to decide whether quantity
			// messages may be shown.
			PodeExibirMensagemEstoque = true;

			// The seller's own flag wins. Otherwise any registrant exception disables the query,
			// and only then does the setting decide. Example: a seller without consultaEstoque,
			// with 2 exceptions and the setting at "1", gets false.
			bool consultaEstoque = vendedor.consultaEstoque ? true : checkExec != null && checkExec.Count() > 0 ? false : exibirEstoque;

			if (!consultaEstoque)
			{
				List<long?> idRegistrante = new List<long?>();

				// Despite its name, idRegistrante holds the IDs of products belonging to the
				// excepted registrants; it stays null when the user has no exceptions.
				if (checkExec != null && checkExec.Count() > 0)
				{
					var produtos = new CRM.Regras.regras.ProdutoBO(null, null).GetListIDsByIDsRegistrante(checkExec.Select(x => x.IDRegistrante).ToList());
					idRegistrante = produtos != null ? produtos.Select(x => (long?)x.IDProduto).ToList() : null;
				}
                else
                {
                    idRegistrante = null;
                }
                result = await RegraItemPedido.RecuperaDisponibilidadeEstoque(filialEntrega, produto.idProduto,consultaEstoque, idRegistrante);
			}
			else
			{
				result = await RegraItemPedido.RecuperaDisponibilidadeEstoque(filialEntrega, produto.idProduto,consultaEstoque);
			}

			// Item1 gates storing the quantity and the status text, and Item4 separately controls
			// whether the availability panels are shown.
			if (result.Item1)
			{
                // A null quantity is stored as 0, so the product then counts as unavailable.
                produto.estoque = result.Item3.GetValueOrDefault();

				// The status suffix is only maintained when stock is actually consulted.
				if (consultaEstoque)
				{
					string exbTxt = "INDISPONÍVEL";

					// Quantidade disponível 0, entao indisponivel...
					if (produto.estoque <= 0)
					{
						// The placeholder and any earlier status text are stripped before the status
						// text is appended, and the in-stock branch strips them without appending anything.
						ovTXT_Produto.Text = ovTXT_Produto.Text.Replace(" - {indisponivel}", "").Replace(" - " + exbTxt, "") + " - " + exbTxt;
					}
					else								
					{
						ovTXT_Produto.Text = ovTXT_Produto.Text.Replace(" - {indisponivel}", "").Replace(" - " + exbTxt, "");
					}

				}

				// If Item3 is null the text becomes null rather than the initial "0".
				ovTXT_Disponibilidade.Text = result.Item3?.ToMilhar();
			}

			if (!result.Item4)
			{
				// With the panels hidden, the table-value block gets width 0 and weight 1 so it
				// takes up the freed row space; the availability text is also cleared, overriding
				// whatever was set above.
				ovLL_Disponibilidade.Visibility = ViewStates.Gone;
				ovLL_SelecionarDisponibilidade.Visibility = ViewStates.Gone;
				ovLL_ValorTabela.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
				ovTXT_Disponibilidade.Text = string.Empty;
			}
			else
			{
				ovLL_Disponibilidade.Visibility = ViewStates.Visible;
				ovLL_SelecionarDisponibilidade.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// The table value is the raw price, and the unit value adds the order's rate as a
		/// fraction. Example: price 100 and taxa 0.02 give 100 + 100 × 0.02 = 102. With no price
		/// table both fields show zero.
		/// </summary>
		public void recuperaValorLiquidoUnitario()
		{
			double valorUnitario = 0;
			decimal valorTabela = default(decimal);
			if (itemTabelaPreco != null)
			{
				valorTabela = itemTabelaPreco.preco;
				valorUnitario = (double)valorTabela;
			}
			if (RegraPedido.taxa.HasValue)
			{
				valorUnitario += (valorUnitario * RegraPedido.taxa.Value);
			}
			ovTXT_ValorTabela.Text = String.Format(configMonetaria, "{0:C}", valorTabela);
			ovTXT_ValorLiquidoUnitario.Text = String.Format(configMonetaria, "{0:C}", valorUnitario);


		}

		/// <summary>
		/// The parameter shadows the produto field, so controlaCampoValorFreteUnitario still
		/// decides visibility from the field, not from this argument.
		/// </summary>
		public void InicializaProduto(Produto produto, long? idCondicaoDePagamento)
		{
			controlaCampoValorFreteUnitario();

			ovTR_Safra.Visibility = ViewStates.Gone;
			// A null product clears quantity, discount, commission and award fields but keeps the
			// crop row hidden.
			if (produto == null)
			{
				ovTXT_Quantidade.Text = null;
				ovTXT_ValorDesconto.Text = null;
				ovTXT_PercentualDesconto.Text = null;
				ovTXT_PercentualDescontoFornecedor.Text = null;
				ovTXT_PercentualDescontoAdicional.Text = null;
				ovTXT_ValorComissao.Text = null;
				ovTXT_PercentualComissao.Text = null;
				ovTXT_ValorPremiacao.Text = null;
				ovTXT_PercentualPremiacao.Text = null;
			}
			else
			{
				// PrepareValidation is rerun after each change to attr_isRequired, so the
				// validator sees the new required flag.
				if (produto.requerSafra)
				{
					ovTR_Safra.Visibility = ViewStates.Visible;
					
					ovTXT_Safra.attr_isRequired = true;
					fv.PrepareValidation(FormElements);
				}
				else
				{
					ovTR_Safra.Visibility = ViewStates.Gone;
					ovTXT_Safra.attr_isRequired = false;
					fv.PrepareValidation(FormElements);
				}

				ajustaUnidadeMedida(produto.quantidadeFracao);
				ovTXT_PercentualComissao.Text = produto.comissao.HasValue ? produto.comissao.Value.ToPercentual() : null;
			}

			// -1 on idFilialEntrega marks an item with no delivery branch yet; only then, and when
			// changes are allowed, is one selected automatically.
			if (filialDeEntrega == null && itemPedido.idFilialEntrega == -1 && permiteAlteracaoFilialEntrega)
			{
				selecionaFilialEntrega();
			}

			// The price table is chosen only when both the product and the payment condition are
			// known.
			if (produto != null && idCondicaoDePagamento.HasValue)
			{
				SelecionaTabelaDePrecoNaInicializacaoDoProduto(produto.idProduto, idCondicaoDePagamento.Value);
			}
		}

		/// <summary>
		/// A whole-number fraction gives a 0-decimal quantity field, otherwise 4 decimals. The
		/// item's existing quantity is kept and the fraction is only the default for a zero
		/// quantity. Example: a new item with fraction 2.5 shows 2.5 with four decimals.
		/// </summary>
		private void ajustaUnidadeMedida(decimal? quantFracao)
		{
			if (!quantFracao.HasValue)
			{
				return;
			}
				
			

			if (quantFracao.Value.IsInt())
			{
				ovTXT_Quantidade.attr_casasDecimais = "0";
				ovTXT_Quantidade.Text = itemPedido.quantidade != 0 ? itemPedido.quantidade.ToNumero(0) : quantFracao.HasValue ? quantFracao.Value.ToNumero(0) : null;
            }
            else
			{
				ovTXT_Quantidade.attr_casasDecimais = "4";
				ovTXT_Quantidade.Text = itemPedido.quantidade != 0 ? itemPedido.quantidade.ToNumero(4) : quantFracao.HasValue ? quantFracao.Value.ToNumero(4) : null;
			}

            ovTXT_Quantidade.Commit();
        }

		/// <summary>
		/// The delivery branch shown is the filialDeEntrega field. Stock is looked up again because
		/// the availability query depends on that branch.
		/// </summary>
		private void selecionaFilialEntrega()
		{
			ovTXT_FilialDeEntrega.Text = null;
			if (filialDeEntrega != null)
			{
				ovTXT_FilialDeEntrega.Text = filialDeEntrega.descricao;
			}
			this.recuperaDisponibilidadeEstoque();
		}

		/// <summary>
		/// The finally block writes the distance field on every exit, so each early return leaves
		/// the field empty.
		/// </summary>
		private void recuperaDistanciaEntreFilialEntregaEFilialContexto()
		{
			decimal? distanciaEntreFilialEntregaEFilialContexto = null;

			try
			{
				// Distance matters only when freight is charged on industrialized products under
				// FOB and the order is not CIF.
				if (!RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB || RegraPedido.pedido.freteCif)
				{
					return;
				}
				// A payment condition that is missing or reprocesses base prices by due date also
				// skips the distance.
				if (condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos ?? true)
				{
					return;
				}

				// This re-enabling runs before the industrialized check below, so it applies to
				// non-industrialized products that then return.
				if (!ovTXT_FilialDeEntrega.Enabled)
				{
					if ((DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO") ?? "0").Equals("1"))
					{
						if (produto != null && !produto.industrializado)
						{
							ovTXT_FilialDeEntrega.Enabled = true;
						}
					}
				}

				if (produto == null || !produto.industrializado || produto.tipoFrete.Equals(-1))
				{
					return;
				}
				// The context branch is assumed as the origin when the product has none, and the
				// user is told so.
				var idFilialOrigem = produto.idFilialOrigem ?? Contexto.Instance.IDFilial;

				if (!produto.idFilialOrigem.HasValue)
				{
					DCUtils.MostraMensagem(
						string.Empty,
						"Não há informação de " + MobileContext.Instance.getNomenclaturaFilial() + " de Origem do produto selecionado. "
						+ "Assumindo a " + MobileContext.Instance.getNomenclaturaFilial() + " do Contexto da aplicação (" + MobileContext.Instance.getFilialDescricao() + ") como sendo a " + MobileContext.Instance.getNomenclaturaFilial() + " de Origem do produto."
						);
				}

				UsuarioFilial usuarioFilialOrigem = usuarioFilialDAO.GetPorIDFilial(idFilialOrigem);

				// If the origin branch is not linked to the user, the context branch's link is
				// used instead.
				if (usuarioFilialOrigem == null)
				{
					DCUtils.MostraMensagem(string.Empty, "A filial de origem do Produto não está vinculada ao usuário!");
					usuarioFilialOrigem = usuarioFilialDAO.GetPorIDFilial(Contexto.Instance.IDFilial);
				}

				// After the returns above, the second part of this condition always holds here, so
				// the delivery branch is always set to the origin branch and locked.
				if (permiteAlteracaoFilialEntrega 
					|| (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB 
								&& !RegraPedido.pedido.freteCif 
								&& produto != null 
								&& produto.industrializado))
				{
					filialDeEntrega = usuarioFilialOrigem;
					ovTXT_FilialDeEntrega.Enabled = false;
				}

				ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Enabled = false;
				// The cache is keyed by origin branch and the local branch of the context.
				ControleFreteDistancia controleFreteDistancia = RegraPedido.ControleFreteDistancias.Where(o => o.origem == idFilialOrigem && o.destino == MobileContext.Instance.getIdLocalFilial()).FirstOrDefault();
				if (controleFreteDistancia != null && controleFreteDistancia.distancia.HasValue)
				{
					distanciaEntreFilialEntregaEFilialContexto = controleFreteDistancia.distancia;
				}
				else
				{
					distanciaEntreFilialEntregaEFilialContexto = vinculoLocalFilialDAO.findDistanciaLocalFilial(MobileContext.Instance.getIdLocalFilial(), idFilialOrigem);

					// Same-branch delivery has zero distance (new decimal() is 0), overriding the
					// looked-up value.
					if (idFilialOrigem.Equals(Contexto.Instance.IDFilial))
					{
						distanciaEntreFilialEntregaEFilialContexto = new decimal(); 
					}

					controleFreteDistancia = new ControleFreteDistancia();
					controleFreteDistancia.origem = idFilialOrigem;
					controleFreteDistancia.destino = MobileContext.Instance.getIdLocalFilial();
					controleFreteDistancia.distancia = distanciaEntreFilialEntregaEFilialContexto;

					// The result is cached for the next product with the same origin; a null
					// distance is not stored.
					salvaControleFreteDistancia(controleFreteDistancia);
				}

				// The field stays editable when the distance is unknown or the seller may change
				// freight.
				ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Enabled = !distanciaEntreFilialEntregaEFilialContexto.HasValue || vendedor.alteraFrete;
			}
			finally
			{
				ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text = distanciaEntreFilialEntregaEFilialContexto.HasValue ? distanciaEntreFilialEntregaEFilialContexto.Value.ToNumero(3) : null;
			}
		}

		/// <summary>
		/// Tables for the product and payment condition are loaded. Associated partners get the
		/// cooperative price, and tables with regraApurada set are dropped. The surviving table
		/// with the lowest addTaxaFinanceira is then selected.
		/// </summary>
		private void SelecionaTabelaDePrecoNaInicializacaoDoProduto(long idProduto, long idCondicaoDePagamento)
        {
            listSeletorTabelasDePrecos = tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(idProduto, idCondicaoDePagamento);
            if (listSeletorTabelasDePrecos != null && isParceiroAssociado)
            {
                foreach (var tabelaPreco in listSeletorTabelasDePrecos)
                {
                    // Prices are overwritten on the returned items themselves.
                    tabelaPreco.preco = tabelaPreco.precoCooperado;
                }
            }

            listSeletorTabelasDePrecos = listSeletorTabelasDePrecos?.Where(x => x.regraApurada == false).ToList();

            if (listSeletorTabelasDePrecos?.Count > 0)
            {
                // When tables are found they are copied here and the selection below chooses
                // one; otherwise the second lookup runs first.
                listSeletorTabelasDePrecos = new List<ItemTabelaPreco>(listSeletorTabelasDePrecos);
            }
            else
            {
                // An existing item with no stored table, sold by a seller allowed to sell without
                // price, keeps an empty table.
                if (!itemPedido.idItemTabelaDePreco.HasValue && vendedor.vendeProdutoSemPreco && !itemPedido.novo)
                {
                    ovTXT_TabelaDePrecos.Text = null;
                    itemTabelaPreco = null;
                    return;
                }

                // -1 is the marker for an unset product or payment condition.
                if (idProduto == -1 || idCondicaoDePagamento == -1)
                {
                    ovTXT_TabelaDePrecos.Text = null;
                    return;
                }

                // Unlike the first pass, this reload does not filter out tables with regraApurada
                // set.
                listSeletorTabelasDePrecos = new List<ItemTabelaPreco>(tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(idProduto, idCondicaoDePagamento));

                if (listSeletorTabelasDePrecos != null && isParceiroAssociado)
                {
                    foreach (var tabelaPreco in listSeletorTabelasDePrecos)
                    {
                        tabelaPreco.preco = tabelaPreco.precoCooperado;
                    }
                }
            }

            if (listSeletorTabelasDePrecos?.Count() > 0)
            {
                listSeletorTabelasDePrecos.Sort((x, y) => x.addTaxaFinanceira.CompareTo(y.addTaxaFinanceira));
                itemTabelaPreco = listSeletorTabelasDePrecos.FirstOrDefault();
                ovTXT_ValorTabela.Text = String.Format(configMonetaria, "{0:C}", itemTabelaPreco.preco);
                ovTXT_TabelaDePrecos.Text = itemTabelaPreco.descricao;
                // Postponement/anticipation value is price times rate, e.g. 100 × 0.02 = 2;
                // without a rate it is 0.
                ovTXT_ValorPostergacaoAntecipacao.Text = String.Format(configMonetaria, "{0:C}", itemTabelaPreco.preco * (decimal)RegraPedido.taxa.GetValueOrDefault());
                // Award values are recalculated only after a table has been chosen.
                RecuperaPremiacao();
            }
            else
            {
                itemTabelaPreco = null;
                ovTXT_TabelaDePrecos.Text = null;
            }
        }

		/// <summary>
		/// When the seller may sell without price and no table exists for this product and the
		/// order's condition, the table is optional and discount, commission and award fields are
		/// locked. Validation is refreshed even when there is no product.
		/// </summary>
		private void controlaCampoTabelaDePreco()
		{
			if (produto != null)
			{
				if (vendedor != null && vendedor.vendeProdutoSemPreco && !produtoDAO.ProdutoTemTabelaDePreco(RegraPedido.pedido.idCondicaoPagamento, produto.idProduto))
				{
					ovTXT_TabelaDePrecos.attr_isRequired = false;
					ovTXT_PercentualComissao.Enabled = false;
					ovTXT_ValorDesconto.Enabled = false;
					ovTXT_PercentualDesconto.Enabled = false;
					ovTXT_ValorPremiacao.Enabled = false;
					ovTXT_PercentualPremiacao.Enabled = false;

				}
				else
				{
					ovTXT_TabelaDePrecos.attr_isRequired = true;
					ovTXT_PercentualComissao.Enabled = true;
					ovTXT_ValorDesconto.Enabled = true;
					ovTXT_PercentualDesconto.Enabled = true;
					ovTXT_ValorPremiacao.Enabled = true;
					ovTXT_PercentualPremiacao.Enabled = true;
				}
			}
			fv.PrepareValidation(FormElements);
		}

        /// <summary>
        /// Read-only orders and FOB industrialized items leave the screen without a prompt. A new
        /// item (ID -1) or a changed one asks whether to save. AlterouRegistro runs only when
        /// AssociaValoresCampos succeeds.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!RegraPedido.PedidoPodeSerEditado())
            {
                base.OnBackPressed();
                return;
            }

            if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif && produto != null && produto.industrializado)
            {
                base.OnBackPressed();
                return;
            }

            if (itemPedido.idItemPedido == -1 || (AssociaValoresCampos(false) && RegraItemPedido.AlterouRegistro(itemPedido)))
            {
                this.abreConfirmacao(
                    Resource.String.salvar_dados,
                    Resource.String.confirmar_saida_pagina,
                    new System.EventHandler<DialogClickEventArgs>((s, a) =>
                        {
                            // If saving fails the screen stays open, so the user can correct it.
                            if (Salvar(true))
                            {
                                base.OnBackPressed();
                            }
                        }),
                    new System.EventHandler<DialogClickEventArgs>((s, a) => { base.OnBackPressed(); }),
                    false
                );
            }
            else
            {
                base.OnBackPressed();
            }
        }

		/// <summary>
		/// Shown under the same conditions as the freight field, and also only when the payment
		/// condition does not reprocess base prices. A missing condition counts as not reprocessing
		/// here, while recuperaDistanciaEntreFilialEntregaEFilialContexto treats it as
		/// reprocessing.
		/// </summary>
		private void controlaCampoDistanciaEntreFilialEntregaEFilialContexto()
		{
			bool exibirCampo =  RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB 
								&& !RegraPedido.pedido.freteCif 
								&& (produto != null && produto.industrializado && !produto.tipoFrete.Equals(-1));

			exibirCampo =  exibirCampo && condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos != true;

			ovTR_DistanciaEntreFilialEntregaEFilialContexto.Visibility = exibirCampo ? ViewStates.Visible : ViewStates.Gone;
			ovTXT_DistanciaEntreFilialEntregaEFilialContexto.attr_isRequired = exibirCampo;
		}

		/// <summary>
		/// The three discount percentages are applied to the net unit value, with empty fields
		/// counting as 0. A negative result is shown as zero, and the method returns true in every
		/// case.
		/// </summary>
		private bool atualizaValoresParaDescontos()
		{
			var valorLiquidoUnitarioT = RegraItemPedido.CalcularPercentualDescontos(ovTXT_ValorLiquidoUnitario.Text.ToDecimal().Value,
				itemTabelaPreco.preco,
				ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault(),
				ovTXT_PercentualDesconto.Text.ToDecimal().GetValueOrDefault(),
				ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault());
			
			ovTXT_ValorLiquidoUnitario.Text = String.Format(configMonetaria, "{0:C}", valorLiquidoUnitarioT <= 0 ? 0 : valorLiquidoUnitarioT);
			return true;

		}

		/// <summary>
		/// Visible only for FOB freight on industrialized products of a non-CIF order whose
		/// tipoFrete is not -1.
		/// </summary>
		private void controlaCampoValorFreteUnitario()
		{
			bool exibirCampo = RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB 
								&& !RegraPedido.pedido.freteCif 
								&& (produto != null && produto.industrializado && !produto.tipoFrete.Equals(-1));

			ovLL_ValorFreteUnitario.Visibility = exibirCampo ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// RegraItemPedido recalculates itemPedido from the current field texts. The results are
		/// written back with naoProcessarEventos set so field-change handlers do not trigger
		/// another recalculation. Stock messages are suppressed when PodeExibirMensagemEstoque is
		/// false.
		/// </summary>
		private void CalculaValores(string campo, bool exibeMsgQtde = true)
        {
			if (!PodeExibirMensagemEstoque)
			{
				exibeMsgQtde = false;
			}

			RegraItemPedido.ModificaValores(campo, ovTXT_Quantidade.Text, ovTXT_ValorLiquidoUnitario.Text, ovTXT_ValorTabela.Text, ovTXT_ValorPostergacaoAntecipacao.Text, ovTXT_PercentualDesconto.Text, ovTXT_ValorDesconto.Text, ovTXT_ValorFreteUnitario.Text, produto, itemTabelaPreco, itemPedido, exibeMsgQtde);
            naoProcessarEventos = true;
            // The net unit field excludes freight. Example: net 105 with freight 5 shows 100.
            ovTXT_ValorLiquidoUnitario.Text = String.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario - itemPedido.valorFreteUnitario);
			ovTXT_PercentualDesconto.Text = itemPedido.percentualDesconto.ToPercentual();
			ovTXT_ValorDesconto.Text = String.Format(configMonetaria, "{0:C}", itemPedido.valorDesconto);
			ovTXT_PercentualDescontoFornecedor.Text = itemPedido.percentualDescontoFornecedor.ToPercentual();
			ovTXT_PercentualDescontoAdicional.Text = itemPedido.percentualDescontoAdicional.ToPercentual();
			ovTXT_SubTotal.Text = String.Format(configMonetaria, "{0:C}", itemPedido.totalSemDesconto);
            ovTXT_Total.Text = String.Format(configMonetaria, "{0:C}", itemPedido.total);
            naoProcessarEventos = false;

            MostrarMensagens(GravityFlags.Center);
        }

		/// <summary>
		/// The field first shows the item's stored freight. The finally block then always replaces
		/// it with the computed value, or with 0 on any early return, and by default recalculates
		/// totals from the field texts.
		/// </summary>
		private void recuperaValorFreteUnitario(bool calculaValores = true )
		{
			ovTXT_ValorFreteUnitario.Text = String.Format(configMonetaria, "{0:C}", itemPedido?.valorFreteUnitario ?? 0);
			decimal? valorFrete = null;

			try
			{
				if (!RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB)
				{
					return;
				}
				if (RegraPedido.pedido.freteCif)
				{
					return;
				}

				if (produto == null || !produto.industrializado || produto.tipoFrete.Equals(-1))
				{
					return;
				}

				if (!AssociaValoresCampos(false))
				{
					return;
				}

				// The item's freight is restored after the rule computes it, so the new value
				// lives only in the field until CalculaValores reads it.
				var valorFreteOriginal = itemPedido.valorFreteUnitario;
				valorFrete = RegraItemPedido.recuperaValorFreteUnitario(itemPedido);
				itemPedido.valorFreteUnitario = valorFreteOriginal;
			}
			finally
			{
				ovTXT_ValorFreteUnitario.Text = String.Format(configMonetaria, "{0:C}", valorFrete.GetValueOrDefault());
				if(calculaValores)
				{
					CalculaValores("frete");
				}
			}
		}

		/// <summary>
		/// An entry the list considers equal is removed before adding, so a pair is not cached
		/// twice; entries without a distance are never added.
		/// </summary>
		private void salvaControleFreteDistancia(ControleFreteDistancia distancia)
		{
			if (RegraPedido.ControleFreteDistancias.Contains(distancia))
			{
				RegraPedido.ControleFreteDistancias.Remove(distancia);
			}
			if (distancia.distancia.HasValue)
				RegraPedido.ControleFreteDistancias.Add(distancia);
		}

		#endregion
	}
}
