/*
 * Decides whether the item screen shows its margin traffic-light row, and in which color. A value
 * is picked by the configurator's ExibirSemaforoPor mode: under Markup it is the sum of discount
 * percentages, otherwise a margin from BuscarMargem. It is rounded to two places and matched
 * against min/max bands. The band lists are cached on configuradorGeralDePedido and fetched only
 * while empty. A matching band tints the bullet background and sets TextoValorSemaforo; otherwise
 * the row is hidden.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;
using Rect = Android.Graphics.Rect;
using TipoPedido = CRM.Entidades.enums.TipoPedido;
using View = Android.Views.View;

namespace com.pelnedex.crm.activities.pvpedido
{
	public partial class PVPedidoItemActivity : CRMActivity
	{
		/// <summary>
		/// Reads the discount text fields, produto, classeDeProduto, pvTabelaPreco and the order
		/// held by PVPedidoController, so it should run after those are set for the current item.
		/// </summary>
		public async Task VerificarSemaforoMargemAsync()
		{
			// With the feature off, the row is hidden and no margin or band data is loaded.
			if (!configuradorGeralDePedido.UtilizaSemaforoIndicativoMargem)
			{
				ovTR_SemaforoItem.Visibility = ViewStates.Gone;
				return;
			}

			// Both start empty; the default case leaves configuradorGeralDePedidoSemaforo null,
			// which hides the row below.
			ConfiguradorGeralDePedidoSemaforo configuradorGeralDePedidoSemaforo = null;
			decimal valor = 0;
			switch (configuradorGeralDePedido.ExibirSemaforoPor)
			{
				case ExibirSemaforoPor.Goal:
					// Under Markup the two discount fields are added, and text that does not parse
					// counts as 0 (5 and 2.5 give 7.5). Otherwise BuscarMargem is awaited and this
					// product's margin is used, falling back to 0 when there is no result or
					// entry.
					valor = configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.Markup ? ovTXT_DescontoComercialPercentual.Text.ToDecimal(null, false).GetValueOrDefault() + ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal(null, false).GetValueOrDefault() : (await BuscarMargem())?.ContainerCalculaMargemGeral?.ListaItens.Where(x => x.Item.IDProduto == produto.IDProduto).FirstOrDefault()?.ValorMargem ?? 0;
					// Bands are compared inclusively on both ends against this rounded value, so
					// 7.499 becomes 7.50 and falls into a band that starts at 7.50.
					valor = Math.Round(valor, 2);
					// An empty list is treated as not loaded, so an empty result from the load is
					// fetched again on every call.
					if (configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoProduto.Count == 0)
					{
						configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoProduto = await (new ConfiguradorGeralDePedidoSemaforoBO()).GetListByIDConfiguradorGeralDePedidoProdutoAsync(configuradorGeralDePedido.IDConfiguradorGeralDePedido);
					}
					// The first band whose range contains the value wins when ranges overlap; a
					// value outside every band leaves the result null.
					configuradorGeralDePedidoSemaforo = configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoProduto.Where(x => valor >= x.ValorMinimo && valor <= x.ValorMaximo).FirstOrDefault();
					break;
				case ExibirSemaforoPor.ClasseDeProduto:
					// Under Markup this also adds the discounts of the order's other items in the
					// same class, excluding this product because its own values come from the
					// fields. For example, fields 5 and 2 plus other items at 3+0 and 1+1 give 11.
					// Otherwise the class's margin entry is used.
					valor = configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.Markup ? ovTXT_DescontoComercialPercentual.Text.ToDecimal(null, false).GetValueOrDefault() + ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal(null, false).GetValueOrDefault() + PVPedidoController.pvPedido.Itens.Where(x => x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto && x.IDProduto != produto.IDProduto).Sum(x => x.DescontoComercialPercentual.GetValueOrDefault() + x.DescontoIncondicionalPercentual.GetValueOrDefault()) : (await BuscarMargem())?.ContainerCalculaMargemGeral?.ListaClasseDeProduto.Where(x => x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto)?.FirstOrDefault()?.ValorMargem ?? 0;
					valor = Math.Round(valor, 2);
					if (configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoClasseDeProduto.Count == 0)
					{
						configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoClasseDeProduto = await (new ConfiguradorGeralDePedidoSemaforoBO()).GetListByIDConfiguradorGeralDePedidoClasseDeProdutoAsync(configuradorGeralDePedido.IDConfiguradorGeralDePedido);
					}
					configuradorGeralDePedidoSemaforo = configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoClasseDeProduto.Where(x => valor >= x.ValorMinimo && valor <= x.ValorMaximo).FirstOrDefault();
					break;
				case ExibirSemaforoPor.TabelaDePreco:
					valor = configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.Markup ? ovTXT_DescontoComercialPercentual.Text.ToDecimal(null, false).GetValueOrDefault() + ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal(null, false).GetValueOrDefault() : (await BuscarMargem())?.ContainerCalculaMargemGeral?.ListaItens.Where(x => x.Item.IDProduto == produto.IDProduto).FirstOrDefault()?.ValorMargem ?? 0;
					valor = Math.Round(valor, 2);
					// -1 marks that no price table is selected; the lookup is then skipped and the
					// row ends hidden.
					long IDTabelaPrecoProduto = pvTabelaPreco?.IDPVTabelaPreco ?? -1;
					if (IDTabelaPrecoProduto != -1)
					{
						if (configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoProduto.Count == 0)
						{
							configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoProduto = await (new ConfiguradorGeralDePedidoSemaforoTabelaPrecoBO()).GetListByIDConfiguradorGeralDePedidoGeralAsync(configuradorGeralDePedido.IDConfiguradorGeralDePedido, true, 0, 1);
						}
						// Only the band set tied to the current price table is used; if there is
						// none, the result stays null.
						ConfiguradorGeralDePedidoSemaforoTabelaPreco configuradorGeralDePedidoSemaforoTabelaPreco = configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoProduto.Where(x => x.IDTabelaPreco == IDTabelaPrecoProduto).FirstOrDefault();
						if (configuradorGeralDePedidoSemaforoTabelaPreco != null)
						{
							configuradorGeralDePedidoSemaforo = configuradorGeralDePedidoSemaforoTabelaPreco.ListConfiguradorGeralDePedidoSemaforoGeral.Where(x => valor >= x.ValorMinimo && valor <= x.ValorMaximo).FirstOrDefault();
						}
						// When the table has bands but none contain the value, the configurator is
						// refreshed for this table and product and replaced on the activity. The
						// range search is then repeated on the entry fetched before the refresh.
						if (configuradorGeralDePedidoSemaforoTabelaPreco != null && configuradorGeralDePedidoSemaforo == null)
						{
							long pIDProduto = produto.IDProduto;
							this.configuradorGeralDePedido = await (new ConfiguradorGeralDePedidoBO()).AtualizarSemaforoGeralTabelaPrecoProdutoAsync(configuradorGeralDePedido, pvTabelaPreco.IDPVTabelaPreco, (int)pIDProduto);
							configuradorGeralDePedidoSemaforo = configuradorGeralDePedidoSemaforoTabelaPreco.ListConfiguradorGeralDePedidoSemaforoGeral.Where(x => valor >= x.ValorMinimo && valor <= x.ValorMaximo).FirstOrDefault();
						}
					}
					break;
				// The value is worked out as in ClasseDeProduto, but bands come from the per-table
				// class list, with no refresh retry.
				case ExibirSemaforoPor.TabelaDePrecoEClasse:
					valor = configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.Markup ? ovTXT_DescontoComercialPercentual.Text.ToDecimal(null, false).GetValueOrDefault() + ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal(null, false).GetValueOrDefault() + PVPedidoController.pvPedido.Itens.Where(x => x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto && x.IDProduto != produto.IDProduto).Sum(x => x.DescontoComercialPercentual.GetValueOrDefault() + x.DescontoIncondicionalPercentual.GetValueOrDefault()) : (await BuscarMargem())?.ContainerCalculaMargemGeral?.ListaClasseDeProduto.Where(x => x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto)?.FirstOrDefault()?.ValorMargem ?? 0;
					valor = Math.Round(valor, 2);
					long IDTabelaPrecoClasseProduto = pvTabelaPreco?.IDPVTabelaPreco ?? -1;
					if (IDTabelaPrecoClasseProduto != -1)
					{
						if (configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoClasseDeProduto.Count == 0)
						{
							configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoClasseDeProduto = await (new ConfiguradorGeralDePedidoSemaforoTabelaPrecoBO()).GetListByIDConfiguradorGeralDePedidoGeralAsync(configuradorGeralDePedido.IDConfiguradorGeralDePedido, true, 1, 0);
						}
						ConfiguradorGeralDePedidoSemaforoTabelaPreco configuradorGeralDePedidoSemaforoTabelaPrecoClasse = configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoClasseDeProduto.Where(x => x.IDTabelaPreco == IDTabelaPrecoClasseProduto).FirstOrDefault();
						if (configuradorGeralDePedidoSemaforoTabelaPrecoClasse != null)
						{
							configuradorGeralDePedidoSemaforo = configuradorGeralDePedidoSemaforoTabelaPrecoClasse.ListConfiguradorGeralDePedidoSemaforoGeral.Where(x => valor >= x.ValorMinimo && valor <= x.ValorMaximo).FirstOrDefault();
						}
					}
					break;
				default:
					break;
			}

			if (configuradorGeralDePedidoSemaforo != null)
			{
				ovTR_SemaforoItem.Visibility = ViewStates.Visible;
				var drawable = GetDrawable(Resource.Drawable.default_bullet_background);
				// The band's Cor is trimmed and parsed as a color string, which Color.ParseColor
				// rejects by throwing.
				drawable.SetTint(Color.ParseColor(configuradorGeralDePedidoSemaforo.Cor.Trim()));
				ovLL_SemaforoItem.Background = drawable;
				// The configured nomenclature is used when non-empty; otherwise the
				// TXT_SEMAFORO_ITEM text.
				TextoValorSemaforo = string.IsNullOrEmpty(configuradorGeralDePedido.NomenclaturaSemaforoItem) ? TZ.TXT_SEMAFORO_ITEM() : configuradorGeralDePedido.NomenclaturaSemaforoItem ?? "";
				if (configuradorGeralDePedido?.ExibirValoresDasFaixasNoPedido == true)
				{
					// Adds the rounded value in F2 format for the current culture, so 7.5 becomes
					// " (7.50%)".
					TextoValorSemaforo += " (" + valor.ToString("F2") + "%)";
				}
			}
			else
			{
				// TextoValorSemaforo is not cleared here, so it keeps whatever was set before.
				ovTR_SemaforoItem.Visibility = ViewStates.Gone;
			}
		}
	}
}
