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
			internal PVPedidoItemActivity afvd;
			internal object sender;
			internal long? IDClasseDeProdutoMaisEspecifica;

			internal async void OnItemClickProduto(object s1, AdapterView.ItemClickEventArgs e1)
			{
				afvd.produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
				// Replacing the stored entry with the current instance keeps the order list
				// pointing at the object this screen edits. It also moves that entry to the end of
				// the list.
				if (PVPedidoController.pvPedido.Itens.Any(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem))
				{
					// Primeiro remove o item e depois reinsere.
					PVPedidoController.pvPedido.Itens.Remove(PVPedidoController.pvPedido.Itens.Where(x => x.IDPVPedidoItem == pvPedidoItem.IDPVPedidoItem).FirstOrDefault());
					PVPedidoController.pvPedido.Itens.Add(pvPedidoItem);
				}
				if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermitirPVPedidoItemRepetido == false)
				{
					// The line being edited is left out so it does not count as its own duplicate.
					// The newly picked product is then added. For example, other lines [3, 7] plus
					// pick 7 gives [3, 7, 7], which has 2 distinct values against 3 entries, so
					// the pick is rejected.
					List<long> listaProdutos = PVPedidoController.pvPedido.Itens.Where(x => x.IDPVPedidoItem != pvPedidoItem.IDPVPedidoItem).Select(y => y.ProdutoEntidade.IDProduto).ToList();
					listaProdutos.Add(afvd.produto.IDProduto);
					if (listaProdutos.Distinct().Count() != listaProdutos.Count())
					{
						DroidUtils.MostraMensagem(string.Format(afvd.GetString(Resource.String.MSG_PVPEDIDO_NAO_PERMITE_PRODUTO_REPETIDO), afvd.produto.Descricao), GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
						// The pick is undone in full, so no pricing or class data from the
						// rejected product stays on the line.
						afvd.produto = null;
						((EditText)sender).Text = string.Empty;
						afvd.LimparValoresCampos();
						return;
					}
				}

				((EditText)sender).Text = afvd.produto.Descricao;
				afvd.ValidarRegraFobComFrete();

				// Related entities are loaded only when missing, so picking the same product again
				// does not repeat the lookups.
				if (afvd.produto.ProdutoClasse == null)
					afvd.produto.ProdutoClasse = await ProdutoClasseBO.GetListPorIDProdutoAsync(afvd.produto.IDProduto, true);

				if (afvd.produto.UnidadeDeMedidaVendaEntidade == null && afvd.produto.IDUnidadeDeMedidaVenda.HasValue)
					afvd.produto.UnidadeDeMedidaVendaEntidade = await UnidadeDeMedidaBO.GetAsync(afvd.produto.IDUnidadeDeMedidaVenda.Value);

				if (afvd.produto.RegistranteEntidade == null && afvd.produto.IDRegistrante.HasValue)
					afvd.produto.RegistranteEntidade = await RegistranteBO.GetAsync(afvd.produto.IDRegistrante.Value);

				if (afvd.ovTR_ClasseDeProduto.Visibility == ViewStates.Visible)
				{
					// Se esta aparecendo o campo de pesquisa de classe de produto porque o produto não tinha uma classe atrelada.
					afvd.classeDeProduto = afvd.produto.ProdutoClasse.Select(s => s.ClasseDeProdutoEntidade).FirstOrDefault();
					afvd.ovTXT_ClasseDeProduto.Text = afvd.classeDeProduto?.Descricao;

					await afvd.VerificaSeClasseMostraRecomposicao();
				}
				else
				{
					afvd.AtribuirClasses(afvd.produto.IDClasseDeProduto, afvd.produto?.IDProduto);
				}
				if (afvd.produto.IDProdutoSuperior != null)
				{
					afvd.produtoSuperior = await ProdutoBO.GetAsync(afvd.produto.IDProdutoSuperior.Value, false, true);
					afvd.ovTXT_Produto_Superior.Text = afvd.produtoSuperior.Descricao;
				}

				afvd.LimparValoresCampos();

				PVPedidoItemBO.LimparInformacoesEntrega(pvPedidoItem);
				pvPedidoItem.FreteModalidadeCobranca = PVPedidoController.pvPedido.PVFreteModalidade;
				pvPedidoItem.FreteTipo = PVPedidoController.pvPedido.PVFreteTipo;

				if (afvd.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.OBRIGATORIO_COM_ESTOQUE)
				{
					if (afvd.listProdutoChassi == null || afvd.listProdutoChassi.Count == 0)
					{
						afvd.listProdutoChassi = new ProdutoChassiBO().GetListByIDProduto(afvd.produto.IDProduto);
						if (afvd.listProdutoChassi.Count == 0)
							DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_MAQUINARIO_SEM_CHASSI(), GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
					}
				}

				// The previous product's price table is cleared before the product data and totals
				// are recalculated, so the calculation cannot price the new product from the old
				// table.
				afvd.pvTabelaPreco = null;
				afvd.ovTXT_TabelaPreco.Text = string.Empty;

				await afvd.PreencheDadosProduto(afvd.produto.IDProduto);
				try
				{
					// A calculation failure is only shown. Commission, stock and offers are still
					// computed afterwards.
					await afvd.CalculaValorUnitarioETotal(false, false, false, false, true, true, false, false, decimal.Zero, false, false, null, true);
				}
				catch (Exception ex)
				{
					DroidUtils.MostraMensagem(ex.Message, GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
				}

				await afvd.CalculaComissao();
				await afvd.MostraSaldoDisponivelFilial(afvd.produto.IDProduto);
				await afvd.VerificaHabilitaCampanhaOferta();

				// When RequerSafra is null, crop and harvest are never required. Otherwise they
				// are required if the rule is Sempre, or if it is SomenteQdoProdutoRequerSafra and
				// the product has RequerSafra == 1.
				if (afvd.produto.RequerSafra != null)
					if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null && (
						PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ObrigatorioSafraECulturaPedido == PVTipoNegociacaoObrigatorioSafraECulturaPedido.Sempre
						|| (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ObrigatorioSafraECulturaPedido == PVTipoNegociacaoObrigatorioSafraECulturaPedido.SomenteQdoProdutoRequerSafra && afvd.produto.RequerSafra.Value == 1))
						)
					{
						afvd.ovTXT_Cultura.attr_isRequired = true;
						afvd.ovTXT_Safra.attr_isRequired = true;
						// Validation is prepared again with reset after the required flags change,
						// so the new flags take effect.
						fv.PrepareValidation(FormElements, afvd.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, reset: true, pvMoedaEntidade: PVPedidoController.pvPedido.PVMoedaEntidade);
					}
					else
					{
						afvd.ovTXT_Cultura.attr_isRequired = false;
						afvd.ovTXT_Safra.attr_isRequired = false;
						fv.PrepareValidation(FormElements, afvd.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, reset: true, pvMoedaEntidade: PVPedidoController.pvPedido.PVMoedaEntidade);
					}
				else
				{
					afvd.ovTXT_Cultura.attr_isRequired = false;
					afvd.ovTXT_Safra.attr_isRequired = false;
					fv.PrepareValidation(FormElements, afvd.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, reset: true, pvMoedaEntidade: PVPedidoController.pvPedido.PVMoedaEntidade);
				}

				// The first price table is auto-selected unless the payment date base is
				// FATURAMENTO and the negotiation category is machinery.
				if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.DataBaseModalidadeEnum != ModalidadeDataBase.FATURAMENTO || !PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
					await afvd.OvTXT_TabelaPreco_SelecionaPrimeiro();
			}

			internal async Task<IList> BuscaProdutoPorNome(string nome)
			{
				try
				{
					List<Produto> listProduto = await DroidUtils.EditText<List<Produto>>(() =>
					{
						return BuscaProduto(IDClasseDeProdutoMaisEspecifica, -1, nome, null, afvd.produtoSuperior?.IDProduto, false);
					}, sender, true);
					afvd.listProduto = listProduto;
				}
				catch (Exception ex)
				{
					DroidUtils.MostraMensagem(ex.Message, GravityFlags.CenterVertical | GravityFlags.CenterHorizontal);
				}
				// On failure the previously loaded list is returned unchanged.
				return afvd.listProduto;
			}
		}

		private async Task<List<ClasseDeProduto>> BuscaClasseDeProduto(long? IDClasseDeProduto, long? IDProduto)
		{
			return await ClasseDeProdutoBO.GetClasseDeProdutoPorNivelAsync(nivelMaquinario, IDClasseDeProduto, IDProduto);
		}

		private Task<ContainerBuscaPrecoRetorno> BuscaPrecoTabelaRestringida(long IDPVTabelaPrecoRestringida)
		{
			return BuscaPreco(IDPVTabelaPrecoRestringida, PVPedidoController.pvPedido?.PVConfiguradorTipoNegociacaoEntidade?.RestrigirApenasUmaTabelaDePreco);
		}

		private Task<ContainerBuscaPrecoRetorno> BuscaPrecoSemTabela()
		{
			// -1 is passed as the table id when no price table is used.
			return BuscaPreco(-1L, null);
		}

		private Task<ContainerBuscaPrecoRetorno> BuscaPrecoTabelaSelecionada()
		{
			return BuscaPreco(pvTabelaPreco.IDPVTabelaPreco, null);
		}

		private bool SemaforoProdutoContemValor(ConfiguradorGeralDePedidoSemaforo x, decimal valor)
		{
			// A margin inside the band matches when FaixaInicio <= valor <= FaixaFim. A zero or
			// negative margin below FaixaInicio also matches, but only when MargemNegativa is
			// true. The upper bound FaixaFim always applies. For example, with a band of 5..10 and
			// a margin of -2, the row matches only if MargemNegativa is true. A margin of 12 never
			// matches.
			return x.IDProduto == produto?.IDProduto
				&& (valor >= x.FaixaInicio || (valor <= decimal.Zero && x.MargemNegativa.HasValue ? x.MargemNegativa.Value : false))
				&& valor <= x.FaixaFim;
		}

		private bool SemaforoClasseDeProdutoContemValor(ConfiguradorGeralDePedidoSemaforo x, decimal valor)
		{
			// This uses the same band rule as the product check, but matches on the selected class
			// of product instead of the product.
			return x.IDClasseDeProduto == classeDeProduto?.IDClasseDeProduto
				&& (valor >= x.FaixaInicio || (valor <= decimal.Zero && x.MargemNegativa.HasValue ? x.MargemNegativa.Value : false))
				&& valor <= x.FaixaFim;
		}
	}
}
