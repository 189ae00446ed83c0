/*
 * Handles picking a product for an order item. A tap in the search list first checks the pick
 * against the repeated-product rule. It then loads the product's class, unit, registrant and
 * superior product. Finally it rebuilds the item's freight, chassis, price, commission, stock and
 * validation state in order. The search runs a product lookup filtered by the class level and the
 * superior product, and keeps the list on the activity. Helpers wrap the price lookup per table
 * and test whether a value falls in a product's or class's Semaforo range.
 */
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.pvpedido
{
	public partial class PVPedidoItemActivity : CRMActivity
	{
		private sealed partial class SelecaoProduto
		{
			// The screen, the field that opened the picker and the class level the search uses,
			// as captured by the handler that creates this object.
			internal PVPedidoItemActivity activity;
			/// <summary>
			/// The field that opened the picker; it is cast to EditText to write the chosen
			/// description back or to clear it.
			/// </summary>
			internal object sender;
			/// <summary>
			/// Passed straight to BuscaProduto as the class filter; null is forwarded as is.
			/// </summary>
			internal long? IDClasseDeProdutoMaisEspecifica;

			/// <summary>
			/// Async void item-click handler whose awaited steps run in sequence, so related data
			/// is loaded before price and commission are recalculated.
			/// </summary>
			internal async void OnItemClickProduto(object s1, AdapterView.ItemClickEventArgs e1)
			{
				activity.produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
				// When an entry with this item's id is already in the order, it is replaced by the
				// current object, which moves it to the end of the list.
				if (PVPedidoController.pvPedido.Itens.Any(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem))
				{
					// Primeiro remove o item e depois reinsere.
					PVPedidoController.pvPedido.Itens.Remove(PVPedidoController.pvPedido.Itens.Where(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem).FirstOrDefault());
					PVPedidoController.pvPedido.Itens.Add(pvPedidoItem);
				}
				if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermitirPVPedidoItemRepetido == false)
				{
					// Collects the product ids of every other item plus the new pick. For example,
					// others [5, 8] and a pick of 8 give [5, 8, 8], which has 2 distinct ids
					// against 3 entries, so the pick is rejected.
					List<long> listaProdutos = PVPedidoController.pvPedido.Itens.Where(x => x.IDPVPedidoItem != pvPedidoItem.IDPVPedidoItem).Select(y => y.ProdutoEntidade.IDProduto).ToList();
					listaProdutos.Add(activity.produto.IDProduto);
					if (listaProdutos.Distinct().Count() != listaProdutos.Count())
					{
						DroidUtils.MostraMensagem(string.Format(activity.GetString(Resource.String.MSG_PVPEDIDO_NAO_PERMITE_PRODUTO_REPETIDO), activity.produto.Descricao), GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
						// On rejection the product, the field text and the entered values are
						// cleared, and the handler returns before anything is loaded.
						activity.produto = null;
						((EditText)sender).Text = string.Empty;
						activity.LimparValoresCampos();
						return;
					}
				}

				((EditText)sender).Text = activity.produto.Descricao;
				activity.ValidarRegraFobComFrete();

				// Each related record is fetched only when the product object lacks it, so a
				// product picked again reuses what it already holds.
				if (activity.produto.ProdutoClasse == null)
					activity.produto.ProdutoClasse = await ProdutoClasseBO.GetListPorIDProdutoAsync(activity.produto.IDProduto, true);

				if (activity.produto.UnidadeDeMedidaVendaEntidade == null && activity.produto.IDUnidadeDeMedidaVenda.HasValue)
					activity.produto.UnidadeDeMedidaVendaEntidade = await UnidadeDeMedidaBO.GetAsync(activity.produto.IDUnidadeDeMedidaVenda.Value);

				if (activity.produto.RegistranteEntidade == null && activity.produto.IDRegistrante.HasValue)
					activity.produto.RegistranteEntidade = await RegistranteBO.GetAsync(activity.produto.IDRegistrante.Value);

				if (activity.ovTR_ClasseDeProduto.Visibility == ViewStates.Visible)
				{
					// Se esta aparecendo o campo de pesquisa de classe de produto porque o produto não tinha uma classe atrelada.
					activity.classeDeProduto = activity.produto.ProdutoClasse.Select(s => s.ClasseDeProdutoEntidade).FirstOrDefault();
					activity.ovTXT_ClasseDeProduto.Text = activity.classeDeProduto?.Descricao;

					await activity.VerificaSeClasseMostraRecomposicao();
				}
				else
				{
					// Without the class search field, the classes come from the product's own
					// class id.
					activity.AtribuirClasses(activity.produto.IDClasseDeProduto, activity.produto?.IDProduto);
				}
				if (activity.produto.IDProdutoSuperior != null)
				{
					activity.produtoSuperior = await ProdutoBO.GetAsync(activity.produto.IDProdutoSuperior.Value, false, true);
					activity.ovTXT_Produto_Superior.Text = activity.produtoSuperior.Descricao;
				}

				activity.LimparValoresCampos();

				// Delivery data is reset and the freight settings are copied from the order
				// header, so the new product starts from the order's freight.
				PVPedidoItemBO.LimparInformacoesEntrega(pvPedidoItem);
				pvPedidoItem.FreteModalidadeCobranca = PVPedidoController.pvPedido.PVFreteModalidade;
				pvPedidoItem.FreteTipo = PVPedidoController.pvPedido.PVFreteTipo;

				if (activity.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.OBRIGATORIO_COM_ESTOQUE)
				{
					// Chassis are loaded only when none are held yet. An empty result shows a
					// warning but does not stop the flow.
					if (activity.listProdutoChassi == null || activity.listProdutoChassi.Count == 0)
					{
						activity.listProdutoChassi = new ProdutoChassiBO().GetListByIDProduto(activity.produto.IDProduto);
						if (activity.listProdutoChassi.Count == 0)
							DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_MAQUINARIO_SEM_CHASSI(), GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
					}
				}

				// The table chosen for an earlier product is cleared, so the last step may select
				// the first table again.
				activity.pvTabelaPreco = null;
				activity.ovTXT_TabelaPreco.Text = string.Empty;

				await activity.PreencheDadosProduto(activity.produto.IDProduto);
				// A failed price calculation only shows its message; commission, stock and
				// campaign checks still run.
				try
				{
					await activity.CalculaValorUnitarioETotal(false, false, false, false, true, true, false, false, decimal.Zero, false, false, null, true);
				}
				catch (Exception ex)
				{
					DroidUtils.MostraMensagem(ex.Message, GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
				}

				await activity.CalculaComissao();
				await activity.MostraSaldoDisponivelFilial(activity.produto.IDProduto);
				await activity.VerificaHabilitaCampanhaOferta();

				// Culture and Safra become required when the negotiation requires them Sempre, or
				// SomenteQdoProdutoRequerSafra with RequerSafra equal to 1. A null RequerSafra or
				// a null configuration leaves them optional. Every branch re-prepares validation
				// with reset so the new flags apply.
				if (activity.produto.RequerSafra != null)
					if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null && (
						PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ObrigatorioSafraECulturaPedido == PVTipoNegociacaoObrigatorioSafraECulturaPedido.Sempre
						|| (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ObrigatorioSafraECulturaPedido == PVTipoNegociacaoObrigatorioSafraECulturaPedido.SomenteQdoProdutoRequerSafra && activity.produto.RequerSafra.Value == 1))
						)
					{
						activity.ovTXT_Cultura.attr_isRequired = true;
						activity.ovTXT_Safra.attr_isRequired = true;
						fv.PrepareValidation(FormElements, activity.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, reset: true, pvMoedaEntidade: PVPedidoController.pvPedido.PVMoedaEntidade);
					}
					else
					{
						activity.ovTXT_Cultura.attr_isRequired = false;
						activity.ovTXT_Safra.attr_isRequired = false;
						fv.PrepareValidation(FormElements, activity.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, reset: true, pvMoedaEntidade: PVPedidoController.pvPedido.PVMoedaEntidade);
					}
				else
				{
					activity.ovTXT_Cultura.attr_isRequired = false;
					activity.ovTXT_Safra.attr_isRequired = false;
					fv.PrepareValidation(FormElements, activity.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, reset: true, pvMoedaEntidade: PVPedidoController.pvPedido.PVMoedaEntidade);
				}

				// The first price table is auto-selected unless the payment base date is
				// FATURAMENTO and the negotiation is in the machinery category.
				if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.DataBaseModalidadeEnum != ModalidadeDataBase.FATURAMENTO || !PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
					await activity.OvTXT_TabelaPreco_SelecionaPrimeiro();
			}

			/// <summary>
			/// Runs BuscaProduto through DroidUtils.EditText with the field and the superior
			/// product's id. On failure it shows the message and returns the list kept from the
			/// previous search.
			/// </summary>
			internal async Task<IList> BuscaProdutoPorNome(string nome)
			{
				try
				{
					List<Produto> listProduto = await DroidUtils.EditText<List<Produto>>(() =>
					{
						return BuscaProduto(IDClasseDeProdutoMaisEspecifica, -1, nome, null, activity.produtoSuperior?.IDProduto, false);
					}, sender, true);
					activity.listProduto = listProduto;
				}
				catch (Exception ex)
				{
					DroidUtils.MostraMensagem(ex.Message, GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
				}
				return activity.listProduto;
			}
		}

		/// <summary>
		/// Always queries at the nivelMaquinario level, narrowed by class and product when given.
		/// </summary>
		private async Task<List<ClasseDeProduto>> BuscaClasseDeProduto(long? IDClasseDeProduto, long? IDProduto)
		{
			return await ClasseDeProdutoBO.GetClasseDeProdutoPorNivelAsync(nivelMaquinario, IDClasseDeProduto, IDProduto);
		}

		/// <summary>
		/// Only the restricted-table lookup passes the configuration's single-table restriction
		/// flag; the other two pass null.
		/// </summary>
		private Task<ContainerBuscaPrecoRetorno> BuscaPrecoTabelaRestringida(long IDPVTabelaPrecoRestringida)
		{
			return BuscaPreco(IDPVTabelaPrecoRestringida, PVPedidoController.pvPedido?.PVConfiguradorTipoNegociacaoEntidade?.RestrigirApenasUmaTabelaDePreco);
		}

		private Task<ContainerBuscaPrecoRetorno> BuscaPrecoSemTabela()
		{
			// -1L marks a lookup with no price table.
			return BuscaPreco(-1L, null);
		}

		private Task<ContainerBuscaPrecoRetorno> BuscaPrecoTabelaSelecionada()
		{
			return BuscaPreco(pvTabelaPreco.IDPVTabelaPreco, null);
		}

		/// <summary>
		/// Matches rows for the current product when the value is at most FaixaFim and either at
		/// least FaixaInicio, or zero or negative with MargemNegativa true. For example, with a
		/// range of 10–20, a value of -5 matches only when MargemNegativa is true, and 25 never
		/// matches.
		/// </summary>
		private bool SemaforoProdutoContemValor(ConfiguradorGeralDePedidoSemaforo x, decimal valor)
		{
			return x.IDProduto == produto?.IDProduto
				&& (valor >= x.FaixaInicio || (valor <= decimal.Zero && x.MargemNegativa.HasValue ? x.MargemNegativa.Value : false))
				&& valor <= x.FaixaFim;
		}

		/// <summary>
		/// Same range test as the product version, keyed on the selected class of product instead.
		/// </summary>
		private bool SemaforoClasseDeProdutoContemValor(ConfiguradorGeralDePedidoSemaforo x, decimal valor)
		{
			return x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto
				&& (valor >= x.FaixaInicio || (valor <= decimal.Zero && x.MargemNegativa.HasValue ? x.MargemNegativa.Value : false))
				&& valor <= x.FaixaFim;
		}
	}
}
