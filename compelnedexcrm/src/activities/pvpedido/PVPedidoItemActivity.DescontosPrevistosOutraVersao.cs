/*
 * Recalculates the predicted discounts for the order item being edited and writes them into the
 * screen's text fields. When a price table is in use and campaign calculation is requested, the
 * work runs in a new database transaction. It places the edited item into the shared order held by
 * PVPedidoController and asks BuscaContainerBuscaCampanhaBO for the campaigns that apply. With
 * exactly one campaign, that campaign's discounts go onto the matching order items; otherwise
 * campaign discounts are stripped from items whose campaign is no longer listed, and changed items
 * are saved through PVPedidoItemBO. Finally it sums unconditional and punctuality discounts into
 * the predicted unit and total values and refreshes the punctuality, campaign and offer fields.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CommunityToolkit.Mvvm.Messaging;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using CRM.Regras.regras;
using Drarator.Commom;
using Object = Java.Lang.Object;

#endregion

namespace com.pelnedex.crm.activities.pvpedido
{
	public partial class PVPedidoItemActivity : CRMActivity
	{
		//--------------------------------------------------------
		public async Task CalcularDescontos(bool CalculaDescontoCamapanhaOferta = true, bool VemDeQuantidade = false)
		{
			// Stay null unless a campaign or the punctuality rule supplies them; the null
			// percentual later makes the display fall back to the price table item's punctuality
			// percentage.
			decimal? descontoPontualidadeTabela = null;
			decimal? descontoPontualidadeValor = null;
			decimal? descontoPontualidadePercentual = null;
			decimal? totalDescontos;

			// A missing value in the unconditional discount field becomes 0.
			ValorDescontoIncondicional = ovTXT_DescontoIncondicionalValor.Text.ToDecimal().GetValueOrDefault();
			if (comTabelaPreco)
			{
				// The unconditional discount counts towards the total unless a price table exists
				// and its default discount type is Condicional; with no price table loaded it
				// still counts.
				decimal? descontoIncondicional =
					pvTabelaPreco == null || pvTabelaPreco.TipoDescontoPadrao != TipoDescontoPadrao.Condicional
						? ValorDescontoIncondicional
						: 0M;
				// Punctuality discount derived from the price table item's percentage, the
				// unconditional discount, the unit price and the quantity; it is always added to
				// the total, whether or not campaigns are recalculated.
				descontoPontualidadeTabela = PVPedidoItemBO.GetDescontoPontualidadeValor(
					pvTabelaPrecoItem?.PontualidadeDesconto, ValorDescontoIncondicional, ValorUnitario,
					pvPedidoItem.Quantidade);
				// Set as soon as any campaign result matches an order item's product; while false,
				// the method clears stale campaign links and recomputes the conditional
				// punctuality discount itself.
				var calculouCampanha = false;
				if (CalculaDescontoCamapanhaOferta)
				{
					var progressDialog = new TransparentProgressDialog(this, 2131165882);
					progressDialog.Show();
					// Campaign search and item saves share this transaction, so a failure rolls
					// back every item saved during this pass.
					using (var transaction = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
					{
						transaction.BeginTransaction();
						try
						{
							try
							{
								// A false result returns from the whole method: the finally block
								// still dismisses the dialog, but the transaction is never
								// committed and no totals or fields below are refreshed.
								if (!await AssociaValoresCampos(false, VemDeQuantidade))
								{
									return;
								}

								var pvPedido = PVPedidoController.pvPedido;
								var existe = pvPedido.Itens.Any(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem);

								// Swaps the order's copy of the item for the instance being
								// edited, so the campaign search sees the values just typed rather
								// than the stored ones.
								if (existe)
								{
									pvPedido.Itens.Remove(pvPedido.Itens
										.Where(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem)
										.FirstOrDefault());
									pvPedido.Itens.Add(pvPedidoItem);
								}

								// An ID of -1 marks an item not yet saved; it is added only for
								// the search and removed again after the campaign pass.
								if (pvPedidoItem.IDPVPedidoItem == -1)
								{
									pvPedido.Itens.Add(pvPedidoItem);
								}

								// Resets the net unit price to the base price so campaign
								// discounts are applied from the base and not stacked on a
								// discount from an earlier run.
								pvPedidoItem.ValorUnitarioLiquido = pvPedidoItem.ValorUnitarioBase;

								// The container is built with the transaction, while validation of
								// the campaign list runs with no transaction passed.
								ContainerBuscaCampanhaOfertaParam busca =
									await new BuscaContainerBuscaCampanhaBO(transaction, null)
										.InstanciarContainerBusca(pvPedido);
								busca = await new BuscaContainerBuscaCampanhaBO(null, null)
									.GetListaPVCampanhaOfertaValidandoDados(busca);
								var pvPedidoItemBO = new PVPedidoItemBO(transaction, null);
								// Only a single applicable campaign is applied; zero or several
								// campaigns lead to the clearing branch below.
								if (busca.ListCampanhas.Count == 1)
								{
									pvPedido.PVCampanhaOfertaEntidade = busca.PVCampanhaOferta;
									pvPedido.IDPVCampanhaOferta = busca.PVCampanhaOferta.IDPVCampanhaOferta;

									// Iterates over a copy of the item list, because the list
									// itself stays the live collection of the shared order.
									foreach (PVPedidoItem item in pvPedido.Itens.ToList())
									{
										bool alterado = false;
										foreach (ContainerBuscaPVCampanhaOfertaRetorno retorno in busca.ListRetorno)
										{
											if (retorno.IDProduto != item.IDProduto)
											{
												continue;
											}

											// The three discount kinds are exclusive and checked
											// in this order: punctuality first, then a value per
											// item, then a value by partner type.
											if (retorno.DescontoPontualidade > 0M)
											{
												// For the item on screen only the fields and the
												// local punctuality values change; it is saved here
												// only when the order asks for reprocessing and the
												// item already has an ID.
												if (pvPedidoItem.IDPVPedidoItem == item.IDPVPedidoItem)
												{
													ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Gone;
													ovTXT_PontualidadeCondicional.Text =
														retorno.DescontoPontualidade.ToNumero(casasDecimais);
													ovTXT_DescontoPontualidadePercentual.Text =
														retorno.DescontoPontualidadePorcentagem.ToNumero(casasDecimais);
													descontoPontualidadePercentual = retorno.DescontoPontualidadePorcentagem;
													descontoPontualidadeValor = retorno.DescontoPontualidade;
													item.DescontoPontualidadeCondicionallValor = descontoPontualidadeValor;
													item.DescontoPontualidadeCondicionallValorOferta =
														descontoPontualidadeValor.GetValueOrDefault();
													item.DescontoPontualidadeCondicionalPercentual =
														retorno.DescontoPontualidadePorcentagem;
													item.IDPVCampanhaOferta = retorno.IDPVCamapanhaOferta;
													alterado = true;
												}
												else if (item.IDPVCampanhaOferta != busca.PVCampanhaOferta.IDPVCampanhaOferta)
												{
													// Other items get the punctuality discount only when
													// they are not already linked to the campaign just
													// found.
													ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Gone;
													item.DescontoPontualidadeCondicionallValor =
														retorno.DescontoPontualidade;
													item.DescontoPontualidadeCondicionallValorOferta =
														retorno.DescontoPontualidade.Value;
													item.DescontoPontualidadeCondicionalPercentual =
														retorno.DescontoPontualidadePorcentagem.Value;
													item.IDPVCampanhaOferta = retorno.IDPVCamapanhaOferta;
													alterado = true;
												}
											}
											else if (retorno.DescontoValorItem > 0M)
											{
												if (pvPedidoItem.IDPVPedidoItem == item.IDPVPedidoItem)
												{
													// The item-value discount is a per-unit amount: with
													// a net unit price of 50 (reset to base above) and a
													// discount of 5, the displayed unit price becomes
													// 45.
													ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Visible;
													ovTXT_ValorDescontoPVCampanhaOferta.Text =
														retorno.DescontoValorItem.ToNumero(casasDecimais);
													ovTXT_PorcentagemDescontoPVCampanhaOferta.Text =
														retorno.DescontoValorItemPorcentagem.ToNumero(
															casasDecimaisPercentual, truncar: CortaValorCalculoEExibicaoPercentual);
													this.ValorUnitario = item.ValorUnitarioLiquido -
													                     retorno.DescontoValorItem.Value;
													ovTXT_ValorUnitarioItem.Text =
														this.ValorUnitario.ToNumero(casasDecimais,
															truncar: CortaValorCalculoEExibicao);
													pvPedidoItem.DescontoPVCampanhaOfertaValor = retorno.DescontoValorItem;
													pvPedidoItem.DescontoPVCampanhaOfertaPorcentagem =
														retorno.DescontoValorItemPorcentagem;
												}
												else
												{
													item.ValorUnitarioLiquido = item.ValorUnitarioBase -
													                            retorno.DescontoValorItem.GetValueOrDefault();
													item.DescontoPVCampanhaOfertaValor = retorno.DescontoValorItem;
													item.DescontoPVCampanhaOfertaPorcentagem =
														retorno.DescontoValorItemPorcentagem;
													item.IDPVCampanhaOferta = retorno.IDPVCamapanhaOferta;
													alterado = true;
												}
											}
											else if (retorno.DescontoValorItemPorTipoParceiro > 0M)
											{
												if (pvPedidoItem.IDPVPedidoItem == item.IDPVPedidoItem)
												{
													ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Visible;
													ovTXT_ValorDescontoPVCampanhaOferta.Text =
														retorno.DescontoValorItemPorTipoParceiro.ToNumero(
															casasDecimais);
													ovTXT_PorcentagemDescontoPVCampanhaOferta.Text =
														retorno.DescontoValorItemPorTipoParceiroPorcentagem
															.ToNumero(casasDecimaisPercentual, truncar: CortaValorCalculoEExibicaoPercentual);
													// The partner-type discount is an amount for the
													// whole line, so it is divided by quantity: a
													// discount of 12 on 4 units at 50 gives 50 - 3 = 47.
													// A quantity of 0 here would throw, which the catch
													// below reports.
													this.ValorUnitario = item.ValorUnitarioLiquido -
													                     retorno.DescontoValorItemPorTipoParceiro.Value /
													                     item.Quantidade;
													ovTXT_ValorUnitarioItem.Text =
														this.ValorUnitario.ToNumero(casasDecimais,
															truncar: CortaValorCalculoEExibicao);
													pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor =
														retorno.DescontoValorItemPorTipoParceiro;
													pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem =
														retorno.DescontoValorItemPorTipoParceiroPorcentagem;
												}
												else
												{
													// Same per-unit split for other items, applied to
													// their base price so repeated runs do not
													// accumulate discounts.
													item.ValorUnitarioLiquido = item.ValorUnitarioBase -
													                            retorno.DescontoValorItemPorTipoParceiro
														                            .GetValueOrDefault() /
													                            item.Quantidade;
													item.DescontoPVCampanhaOfertaPorTipoParceiroValor =
														retorno.DescontoValorItemPorTipoParceiro;
													item.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem =
														retorno.DescontoValorItemPorTipoParceiroPorcentagem;
													item.IDPVCampanhaOferta = retorno.IDPVCamapanhaOferta;
													alterado = true;
												}
											}

											// Marks the campaign as calculated for any product
											// match, even when none of the three discount values
											// is positive.
											calculouCampanha = true;
										}

										// Every item is linked to the single campaign, including
										// items for which no campaign result matched; the campaign
										// is also kept in the field read by the display code at
										// the end.
										item.PVCampanhaOfertaEntidade = busca.PVCampanhaOferta;
										item.IDPVCampanhaOferta = busca.PVCampanhaOferta.IDPVCampanhaOferta;
										pvCampanhaOferta = busca.PVCampanhaOferta;
										if (pvPedido.ReprocessaItens)
										{
											alterado = true;
										}

										// Unsaved items (ID -1) are never saved here; they exist
										// in the list only for the search.
										if (item.IDPVPedidoItem != -1 && alterado)
										{
											item.PVPedidoEntidade = pvPedido;
											await pvPedidoItemBO.Salvar(item, TabelaDeCambioItem);
										}
									}
								}
								else
								{
									foreach (PVPedidoItem item in pvPedido.Itens.ToList())
									{
										// Items still linked to a listed campaign keep their
										// discounts; an item with no campaign compares as 0.
										if (busca.ListCampanhas
											.Where(x => x.IDPVCampanhaOferta == item.IDPVCampanhaOferta.GetValueOrDefault())
											.Any())
										{
											continue;
										}

										var alterado = false;
										// As above, only the first positive discount kind found is
										// cleared for each item.
										if (item.DescontoPontualidadeCondicionallValor > 0M)
										{
											ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Gone;
											item.DescontoPontualidadeCondicionallValor = 0M;
											item.DescontoPontualidadeCondicionallValorOferta = 0M;
											item.DescontoPontualidadeCondicionalPercentual = 0M;
											item.IDPVCampanhaOferta = null;
											descontoPontualidadeValor = 0M;
											descontoPontualidadePercentual = null;
											alterado = true;
										}
										else if (item.DescontoPVCampanhaOfertaValor > 0M)
										{
											if (item.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem)
											{
												ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Gone;
												ovTXT_ValorDescontoPVCampanhaOferta.Text = string.Empty;
												ovTXT_PorcentagemDescontoPVCampanhaOferta.Text = string.Empty;
												// The item on screen returns to its net unit price,
												// which was reset to the base price before the
												// search.
												this.ValorUnitario = item.ValorUnitarioLiquido;
												ovTXT_ValorUnitarioItem.Text =
													this.ValorUnitario.ToNumero(casasDecimais,
														truncar: CortaValorCalculoEExibicao);
												item.DescontoPVCampanhaOfertaValor = null;
												item.DescontoPVCampanhaOfertaPorcentagem = null;
											}
											else
											{
												// Other items return to their base price and are
												// saved, since their stored price included the
												// discount.
												item.ValorUnitarioLiquido = item.ValorUnitarioBase;
												item.DescontoPVCampanhaOfertaValor = null;
												item.DescontoPVCampanhaOfertaPorcentagem = null;
												alterado = true;
											}
										}
										else if (item.DescontoPVCampanhaOfertaPorTipoParceiroValor > 0M)
										{
											if (item.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem)
											{
												ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Gone;
												ovTXT_ValorDescontoPVCampanhaOferta.Text = string.Empty;
												ovTXT_PorcentagemDescontoPVCampanhaOferta.Text = string.Empty;
												this.ValorUnitario = item.ValorUnitarioLiquido;
												ovTXT_ValorUnitarioItem.Text =
													this.ValorUnitario.ToNumero(casasDecimais,
														truncar: CortaValorCalculoEExibicao);
											}
											else
											{
												item.ValorUnitarioLiquido = item.ValorUnitarioBase;
												alterado = true;
											}

											// The partner-type discount fields are cleared for
											// both the item on screen and the others.
											item.DescontoPVCampanhaOfertaPorTipoParceiroValor = null;
											item.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem = null;
										}

										if (pvPedido.ReprocessaItens)
										{
											alterado = true;
										}

										item.PVCampanhaOfertaEntidade = null;
										item.IDPVCampanhaOferta = null;
										// The item on screen is never saved in this branch; only
										// other items whose discounts changed or that the order
										// marks for reprocessing are saved.
										if (item.IDPVPedidoItem != pvPedidoItem.IDPVPedidoItem && alterado)
										{
											item.PVPedidoEntidade = pvPedido;
											await pvPedidoItemBO.Salvar(item, TabelaDeCambioItem);
										}
									}
								}

								// Takes the temporary unsaved item back out of the order so it is
								// not kept as a duplicate when it is later saved.
								if (pvPedidoItem.IDPVPedidoItem == -1)
								{
									pvPedido.Itens.Remove(pvPedidoItem);
								}

								if (!calculouCampanha)
								{
									// With no campaign applied, campaign links that no longer
									// appear in the search result are dropped from the edited item
									// and from every other item.
									if (!busca.ListCampanhas.Where(x =>
											    x.IDPVCampanhaOferta == pvPedidoItem.IDPVCampanhaOferta.GetValueOrDefault())
										    .Any())
									{
										pvPedidoItem.IDPVCampanhaOferta = null;
									}

									foreach (PVPedidoItem item in pvPedido.Itens.Where(x => x.IDPVCampanhaOferta != null))
									{
										if (!busca.ListCampanhas
											.Where(x => x.IDPVCampanhaOferta == item.IDPVCampanhaOferta.GetValueOrDefault())
											.Any())
										{
											item.IDPVCampanhaOferta = null;
										}
									}

									// The order keeps no campaign link, although its campaign
									// entity set in the single-campaign branch is not cleared
									// here.
									pvPedido.IDPVCampanhaOferta = null;

									// Without a campaign, the conditional punctuality discount is
									// computed from the percentage shown on screen, the current
									// unit price, the unconditional discount and the typed
									// quantity.
									descontoPontualidadeValor = await PVPedidoItemBO.GetDescontoPontualidadeCondicionallValor(
										pvPedido, pvTabelaPrecoItem, ovTXT_DescontoPontualidadePercentual.Text.ToDecimal(),
										ValorUnitario, ValorDescontoIncondicional, ovTXT_Quantidade.Text.ToDecimal());
								}

								transaction.Commit();
							}
							catch (Exception ex)
							{
								// Undoes the saves of this pass and removes the temporary item;
								// the error is shown but not rethrown, so the totals below are
								// still computed.
								transaction.Rollback();
								if (pvPedidoItem.IDPVPedidoItem == -1)
								{
									PVPedidoController.pvPedido?.Itens?.Remove(pvPedidoItem);
								}

								// A message containing "Busy" shows the MSG_AGUARDE_SALVANDO text
								// instead of the raw exception message.
								if (ex.Message.Contains("Busy"))
								{
									DCUtils.MostraMensagem(TZ.MSG_AGUARDE_SALVANDO(), DCMessagePosition.Bottom);
								}
								else
								{
									DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
								}
							}
						}
						finally
						{
							progressDialog.Dismiss();
						}
					}
				}

				// Example: an unconditional discount of 10, a table punctuality discount of 2 and
				// a conditional punctuality discount of 3 give 15. Both branches assign a value,
				// so the HasValue check below always holds.
				totalDescontos = descontoIncondicional.GetValueOrDefault() +
				                 descontoPontualidadeTabela.GetValueOrDefault() +
				                 descontoPontualidadeValor.GetValueOrDefault();
			}
			else
			{
				totalDescontos = 0M;
			}

			ovTXT_TotalDescontosPrevistos.Text =
				(totalDescontos.HasValue ? totalDescontos.GetValueOrDefault().ToNumero(casasDecimais) : null);
			// An empty quantity field counts as 1, and a quantity of 0 leaves the predicted unit
			// and line values unchanged to avoid dividing by zero.
			if (ovTXT_Quantidade.Text.ToDecimalOrDefault(1M) != 0M)
			{
				// The whole discount total is spread over the units: a unit price of 50, quantity
				// 4 and discounts of 15 show 50 - 3.75 = 46.25.
				ovTXT_ValorUnitarioItemDescPrevistos.Text = (ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault() -
				                                             totalDescontos /
				                                             ovTXT_Quantidade.Text.ToDecimalOrDefault(1M))
					?.ToNumero(casasDecimais);
				// Line total after discounts: with the same numbers, 50 × 4 - 15 = 185.
				ovTXT_ValorTotalItemDescontosPrevistos.Text = (ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault() *
				                                               ovTXT_Quantidade.Text.ToDecimalOrDefault(1M) -
				                                               totalDescontos)?.ToNumero(casasDecimais);
			}

			// The punctuality, campaign and offer fields are refreshed only when campaigns were
			// recalculated.
			if (CalculaDescontoCamapanhaOferta)
			{
				if (descontoPontualidadePercentual.HasValue)
				{
					ovTXT_DescontoPontualidadePercentual.Text = descontoPontualidadePercentual.ToNumero(
						casasDecimaisPercentual, truncar: CortaValorCalculoEExibicaoPercentual);
				}
				else
				{
					// Without a campaign percentage, the price table item's punctuality percentage
					// is shown, or nothing when there is no table item.
					ovTXT_DescontoPontualidadePercentual.Text = this.pvTabelaPrecoItem?.PontualidadeDesconto
						?.ToNumero(casasDecimaisPercentual, truncar: CortaValorCalculoEExibicaoPercentual);
				}

				// The computed conditional value wins over the table value, and the value stored
				// on the item wins over both when it is non-zero.
				ovTXT_PontualidadeCondicional.Text =
					(descontoPontualidadeValor?.ToNumero() ?? descontoPontualidadeTabela?.ToNumero());
				decimal? valorAtual = pvPedidoItem.DescontoPontualidadeCondicionallValor;
				if (valorAtual.HasValue && valorAtual.GetValueOrDefault() != 0M)
				{
					ovTXT_PontualidadeCondicional.Text =
						pvPedidoItem.DescontoPontualidadeCondicionallValor?.ToNumero(casasDecimais);
				}

				valorAtual = pvPedidoItem.DescontoPontualidadeCondicionalPercentual;
				if (valorAtual.HasValue && valorAtual.GetValueOrDefault() != 0M)
				{
					ovTXT_DescontoPontualidadePercentual.Text =
						pvPedidoItem.DescontoPontualidadeCondicionalPercentual?.ToNumero(casasDecimais);
				}

				// The campaign type decides which pair of item fields fills the campaign discount
				// value and percentage.
				if (this.pvCampanhaOferta != null &&
				    this.pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.PorParceiroComercialTipoParceiro)
				{
					ovTXT_ValorDescontoPVCampanhaOferta.Text =
						pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor?.ToNumero(casasDecimais);
					ovTXT_PorcentagemDescontoPVCampanhaOferta.Text =
						pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem?.ToNumero(casasDecimais);
				}
				else
				{
					ovTXT_ValorDescontoPVCampanhaOferta.Text =
						pvPedidoItem.DescontoPVCampanhaOfertaValor?.ToNumero(casasDecimais);
					ovTXT_PorcentagemDescontoPVCampanhaOferta.Text =
						pvPedidoItem.DescontoPVCampanhaOfertaPorcentagem?.ToNumero(casasDecimais);
				}

				decimal descontoOfertaPercentual = ovTXT_DescontoOfertaPercentual.Text.ToDecimalOrDefault(0M);
				// An offer percentage of 0, or an empty field, or a net unit price of 0 resets the
				// offer discount to 0 on the item and on screen.
				if (pvPedidoItem.ValorUnitarioLiquido == 0M || descontoOfertaPercentual == 0M)
				{
					pvPedidoItem.DescontoOfertaPercentual = 0M;
					ovTXT_DescontoOfertaPercentual.Text = "0";
					ovTXT_DescontoOfertaValor.Text = "0";
				}
				else
				{
					// The offer value is a percentage of the net unit price: 45 with 10 percent
					// shows 4.5.
					ovTXT_DescontoOfertaValor.Text = (pvPedidoItem.ValorUnitarioLiquido * descontoOfertaPercentual / 100)
						.ToNumero(casasDecimais);
				}
			}
		}
	}
}
