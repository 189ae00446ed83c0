/*
 * Handles the product part of an order item screen: picking crop, harvest, agent and product,
 * fetching the item's price through a web service, filling the price and discount fields, and
 * deciding which of those fields are shown or editable. The methods share the current order held
 * in PVPedidoController.pvPedido and activity fields such as produto, cultura, safra and
 * pvTabelaPreco. Picking a single product runs PreencheDadosProduto, which sets
 * IDProdutoSelecionado. BuscaPreco then reads that id, stores the matching price table in
 * pvTabelaPreco and reapplies the discount field layout through ControlaCamposTipoDesconto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.enums;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.consulta;
using Drarator.Commom;
using CRM.DAO;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
	public partial class PVPedidoItemActivity : CRMActivity
	{
		//Seta quais campos serão visíveis ou não dependendo do tipo de desconto da tabela de preço
		private void ControlaCamposTipoDesconto(PVTabelaPreco pvTabelaPreco)
        {
			// True only when the order has an exchange campaign that does not show currency values
			// by conversion factor. Without a campaign it is false, so prices stay visible.
			var ocultaValoresMonetarios = (((PVPedidoController.pvPedido.PVCampanhaTrocaEntidade != null) && (!(PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibirValoresMoeda && PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibeMoedaPor == PVCampanhaTrocaExibeMoedaPor.FatorDeConversao))));

			// The commercial discount row needs three things: a commercial or
			// commercial-plus-offer table, no hiding by the exchange campaign, and no hiding by
			// the negotiation type configuration.
			if ((pvTabelaPreco != null && (pvTabelaPreco.TipoDescontoPadraoComercial || pvTabelaPreco.TipoDescontoPadraoComercialOferta) && !ocultaValoresMonetarios && !PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.OcultarValoresMonetarios))
			{
				ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Visible;
			}
			else
            {
				ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Gone;
			}


			// An unconditional-discount table shows its discount row together with the three
			// expected-discount totals. Any other table, or no table, hides all four rows.
			if (pvTabelaPreco != null && pvTabelaPreco.TipoDescontoPadraoIncondicional)
            {
				ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Visible;
				ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Visible;
				ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Visible;
				ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Visible;
			}
			else
			{
				ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Gone;
				ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Gone;
				ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Gone;
				ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Gone;
			}			

			if (pvTabelaPreco != null && pvTabelaPreco.TipoDescontoPadraoComercialOferta)
            {
				ovTR_DescontoOfertaPercentual.Visibility = ViewStates.Visible;
			}
			else
			{
				ovTR_DescontoOfertaPercentual.Visibility = ViewStates.Gone;
			}

			// Offer tables and percentage-decimal tables label the fields as commercial discount.
			// Every other case, including a null table, gets the generic percent and value labels.
			if (pvTabelaPreco != null && (pvTabelaPreco.TipoDescontoPadraoComercialOferta || pvTabelaPreco.TipoDescontoPadrao == TipoDescontoPadrao.PercentualDecimal))
			{
				ovLBL_DescontoComercialPercentual.Text = "% " + TZ.TXT_PVPEDIDO_DESCONTOCOMERCIAL();
				ovLBL_DescontoComercialValor.Text = TZ.TXT_VALOR_DESCONTO_COMERCIAL();
			}
			else
            {
				ovLBL_DescontoComercialPercentual.Text = TZ.TXT_PERCENTUALDESCONTO();
				ovLBL_DescontoComercialValor.Text = TZ.TXT_VALORDESCONTO();
			}

			// With a monetary-value discount type, the unit price and the commercial discount
			// fields are locked. The user cannot edit the price or the discount there.
			if (pvTabelaPreco != null && pvTabelaPreco.TipoDescontoPadrao == TipoDescontoPadrao.ValorMonetario)
            {
				ovTXT_ValorUnitarioItem.Enabled = false;			
				ovTXT_DescontoComercialPercentual.Enabled = false;
				ovTXT_DescontoComercialValor.Enabled = false;
			}
			else
            {
				ovTXT_ValorUnitarioItem.Enabled = true;
				ovTXT_DescontoComercialPercentual.Enabled = true;
				ovTXT_DescontoComercialValor.Enabled = true;
			}

			// Offer discount fields become editable only when the current price table item carries
			// a positive offer discount and the table is of the commercial-offer type. For
			// example, DescontoOferta = 0 keeps both fields disabled.
			if (pvTabelaPreco != null && pvTabelaPrecoItem != null && pvTabelaPrecoItem.DescontoOferta > 0 && pvTabelaPreco.TipoDescontoPadraoComercialOferta)
			{
				ovTXT_DescontoOfertaPercentual.Enabled = true;
				ovTXT_DescontoOfertaValor.Enabled = true;
			}
			else
			{
				ovTXT_DescontoOfertaPercentual.Enabled = false;
				ovTXT_DescontoOfertaValor.Enabled = false;
			}
		}

		private async void OvTXT_Cultura_Click(object sender, EventArgs e)
		{
			// Loads the active crops while the tapped field shows its loading state, then offers
			// them in a popup.
			var list = await DroidUtils.EditText(() => new CulturaBO().GetListAtivas(), sender);

			abreSeletorPopup(GetString(Resource.String.ovTXT_Cultura), list, (View)sender, (s1, e1) =>
			{
				cultura = ObjectTypeHelper.Cast<Cultura>(e1.Parent.GetItemAtPosition(e1.Position));
				((EditText)sender).Text = cultura.Descricao;

				// A harvest belongs to a crop, so choosing another crop drops any harvest already
				// picked.
				safra = null;
				ovTXT_Safra.Text = string.Empty;
			}, () => DBNull.Value, null, (ev, ar) =>
			{
				// Clearing the crop also clears the harvest, which keeps the pair consistent.
				cultura = null;
				safra = null;
				ovTXT_Safra.Text = string.Empty;
			});
		}

		private async void OvTXT_Safra_Click(object sender, EventArgs e)
		{
			// Harvests are limited to the current ones unless the general order configuration
			// allows harvests outside their validity period.
			bool apenasVigentes = true;
			if (cultura == null)
			{
				// A harvest cannot be listed without a crop, because the query filters by
				// cultura.IDCultura.
				DCUtils.MostraMensagem(GetString(Resource.String.exception_01, GetString(Resource.String.ovTXT_Cultura)), DCMessagePosition.Bottom);
				return;
			}

			if (configuradorGeralDePedido.PermitirExibirSafraForaVigencia)
			{
				apenasVigentes = false;
			}

			var list = await DroidUtils.EditText(() => new SafraBO().GetListAtivasPorCulturaAsync(cultura.IDCultura, apenasVigentes), sender);

			abreSeletorPopup(GetString(Resource.String.ovTXT_Safra), list, (View)sender, async (s1, e1) =>
			{
				safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
				((EditText)sender).Text = safra.Descricao;

				// Expected discounts are recalculated only once a product exists, using the
				// order's exchange table item.
				if(produto != null)
				{
					await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);
				}
			}, () => DBNull.Value, null, (ev, ar) =>
			{
				safra = null;
			});
		}

		private async Task<ContainerBuscaPrecoRetorno> BuscaPreco(long IDPVTabelaPreco = -1, bool? RestringeUnicaTabelaPreco = default)
		{
			// The default -1 means no particular table was requested, so no table filter is added
			// to the query.
			string QueryIDPVTabelaPreco = IDPVTabelaPreco == -1 ? null : " and a.IDPVTabelaPreco = @p1 ";

			// The restriction flag is dropped unless the requested table matches the last cached
			// price result. It is also dropped when the cache list is null, since the comparison
			// then runs against null.
			if (IDPVTabelaPreco != PVPedidoController.listaContainerBuscaPrecoRetorno?.LastOrDefault()?.IDPVTabelaPreco)
				RestringeUnicaTabelaPreco = null;

			var container = new ContainerBuscaPrecoPorPedidoOuContacaoPreco
			{
				IDFilial = Contexto.Instance.IDFilial,
				IDUsuario = Contexto.Instance.IDUsuario,
				IDProduto = IDProdutoSelecionado,
				QueryIDProduto = " a.IDProduto = @p0 ",
				IDPVTabelaPreco = IDPVTabelaPreco,
				QueryIDPVTabelaPreco = QueryIDPVTabelaPreco,
				RestringeUltimaTabelaPreco = RestringeUnicaTabelaPreco,
				PVCampanha = PVPedidoController.pvPedido.PVCampanhaEntidade,
				PVTipoPedidoResumo = PVPedidoController.pvPedido.PVTipoPedidoEntidade
			};
			var cont = new ContainerBuscaPrecoPorPedidoOuContacaoParametro
			{
				ListConteiner = new List<ContainerBuscaPrecoPorPedidoOuContacaoPreco> { container },
				IDIdentificadorUnico = PVPedidoController.pvPedido.IDPVPedido,
				preenchedados = false
			};

			ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS retorno = await new BuscaPrecoWS().BuscaPrecoPorPedidoOuContacaoAsync(cont);
			// Takes the first linked commercial condition across all returned containers. A null
			// reply or an empty list leads to the exception below.
			ContainerBuscaPrecoRetorno buscaPreco = retorno?.ListConteiner?.SelectMany(x => x.ListCondicaoComercialVinculada).FirstOrDefault();

			if (buscaPreco != null)
			{
				variaveisModuloServer = new WriteVariaveisModuloServerBO(null, null).GetVariaveisModuloServer(PVPedidoController.pvPedido.IDPVTipoPedido);
				// When the server module variable is "S", case ignored, the table must have a
				// branch condition for the order type, branch, seller's state and client.
				// Otherwise the price is rejected.
				if (("S".Equals(variaveisModuloServer["FN_FILTRA_UF_TABELA_PRECO_COND_COMERCIAL"], StringComparison.OrdinalIgnoreCase))
					&& (!new PVCondicaoPVFilialBO(null, null).PecFimLoad(PVPedidoController.pvPedido.IDPVTipoPedido, buscaPreco.IDPVTabelaPreco, retorno.Filial.IDFilial, retorno.EmpresaSistemaParametro.RegionalidadeVendedor?.UF, PVPedidoController.pvPedido.IDCliente).Any()))
				{
					throw new Exception(TZ.MSG_TABELAPRECONAOENCONTRADATIPOPEDIDO_01());
				}
				PVTabelaPreco tabela = new PVTabelaPrecoBO(null, null).GetEntity(buscaPreco.IDPVTabelaPreco, buscaPreco.DataModificacao);
				if (tabela == null)
					throw new Exception("Não foi possível encontrar a Tabela de Preço informada.\nPor favor, sincronize e confira se a Filial atual tem acesso a mesma e/ou se ela está Vigente e Ativa.");

				// A specific table requested with the restriction set discards all cached price
				// results and blanks every recorded last-change value.
				if (IDPVTabelaPreco != -1 && (RestringeUnicaTabelaPreco ?? false))
				{
					PVPedidoController.listaContainerBuscaPrecoRetorno = new List<ContainerBuscaPrecoRetorno>();
					PVPedidoController.listUltimaAlteracao.ForEach(it => it.Valor = null);
				}
				if (PVPedidoController.listaContainerBuscaPrecoRetorno != null)
				{
					// A cached result for the same table takes the place of the web service result
					// and is removed from the cache. For example, with cached tables [5, 7, 5] and
					// a request for 5, index 2 is used and the cache becomes [5, 7].
					int posicao = PVPedidoController.listaContainerBuscaPrecoRetorno.FindLastIndex(fi => fi.IDPVTabelaPreco == IDPVTabelaPreco);
					if (posicao != -1)
					{
						buscaPreco = PVPedidoController.listaContainerBuscaPrecoRetorno[posicao];
						PVPedidoController.listaContainerBuscaPrecoRetorno.RemoveAt(posicao);
					}
				}
				// The table is stored before the layout update, because ControlaCamposTipoDesconto
				// also reads pvTabelaPrecoItem and the order state.
				pvTabelaPreco = tabela;
				ControlaCamposTipoDesconto(pvTabelaPreco);
			}
			else
				throw new Exception("Não foi possível buscar o preço unitário.");

			return buscaPreco;
		}

		private void PreencheValoresProduto()
		{
			// Valores Brutos																					
			ovTXT_ValorUnitarioItem.Text = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase.ToNumero(casasDecimais, corta: CortaValorCalculoEExibicao);
			// The base price seeds both the editable unit price and the reference table price.
			// Later discount calculations start from the same value.
			ValorUnitario = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase;
			ovTXT_PrecoTabela.Text = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase.ToNumero(casasDecimais, corta: CortaValorCalculoEExibicao);
			ValorUnitarioTabelaPreco = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase;

			ovTXT_DescontoIncondicionalPercentual.Text = containerBuscaPrecoPorPedidoOuContacaoRetorno.PercentualDescontoIncondicional?.ToNumero(casasDecimaisPercentual, corta: CortaValorCalculoEExibicaoPercentual);
			// The unconditional discount value is calculated before it is displayed, from the
			// percentage just filled in.
			CalcularDescontoIncondicionalValor();
			ovTXT_DescontoIncondicionalValor.Text = GetDescontoIncondicionalValor(containerBuscaPrecoPorPedidoOuContacaoRetorno.PercentualDescontoIncondicional).ToNumero(casasDecimaisPercentual, corta: CortaValorCalculoEExibicaoPercentual);

			// The punctuality percentage is shown with two decimals and never truncated. The
			// conditional field uses the configured decimals and truncation.
			ovTXT_DescontoPontualidadePercentual.Text = containerBuscaPrecoPorPedidoOuContacaoRetorno.Pontualidadecondicional?.ToNumero(2, corta: false);
			ovTXT_PontualidadeCondicional.Text = containerBuscaPrecoPorPedidoOuContacaoRetorno.Pontualidadecondicional?.ToNumero(casasDecimaisPercentual, corta: CortaValorCalculoEExibicaoPercentual);

			ovTXT_DescontoComercialPercentual.Text = containerBuscaPrecoPorPedidoOuContacaoRetorno.PercentualDescontoComercial.GetValueOrDefault().ToNumero(casasDecimaisPercentual, corta: CortaValorCalculoEExibicaoPercentual);

			if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.OcultarValoresMonetarios)
			{
				// With monetary values hidden, the order stores the commercial percentage after
				// the same display rounding or truncation. That way the saved value matches what
				// the user sees; a missing percentage becomes 0.
				PVPedidoController.pvPedido.PercentualDeDesconto = containerBuscaPrecoPorPedidoOuContacaoRetorno.PercentualDescontoComercial.GetValueOrDefault().ToNumero(casasDecimaisPercentual, corta: CortaValorCalculoEExibicaoPercentual).ToDecimal().GetValueOrDefault();
			}
		}

		private async void OvTXT_Agente_Click(object sender, EventArgs e)
		{
			var list = await DroidUtils.EditText(() => new AgenteBO().GetListAtivos(), sender);

			abreSeletorPopup(GetString(Resource.String.ovTXT_Agente), list, (View)sender, (s1, e1) =>
			{
				agente = ObjectTypeHelper.Cast<Agente>(e1.Parent.GetItemAtPosition(e1.Position));
				((EditText)sender).Text = agente.Nome;
			}, () => DBNull.Value, null, (ev, ar) =>
			{
				agente = null;
			});
		}

		private async Task OvTXT_Produto_SelecionaPrimeiro()
		{
			// Products are searched under the superior product, if there is one, and the field is
			// cleared before the class-based search.
			listProduto = await BuscaProduto(IDProdutoSuperior: produtoSuperior?.IDProduto);
			ovTXT_Produto.Text = string.Empty;

			var containerBuscaProdutoParametro = new ContainerBuscaProdutoParametro
			{
				IDFilial = Contexto.Instance.IDFilial,
				IDUsuario = Contexto.Instance.IDUsuario,
				IDClasseDeProduto = classeDeProduto.IDClasseDeProduto,
				BuscaProdutosDeClasseInferiores = true
			};

			// Searches the product class and every class below it for the current branch and user.
			listProduto = await DroidUtils.EditText(() => new BuscaProdutoBO().BuscaProdutoAsync(containerBuscaProdutoParametro), ovTXT_Produto, false);

			// Auto-selection happens only when exactly one product matches. With none or several,
			// the field stays empty for the user to choose.
			if (listProduto?.Count == 1)
			{
				//seleciona o primeiro produto da lista
				produto = listProduto.FirstOrDefault();
				ovTXT_Produto.Text = produto.Descricao;

				// The order below matters. PreencheDadosProduto sets IDProdutoSelecionado, which
				// price lookup needs, and the price table is reset before the first table is
				// selected again.
				LimparValoresCampos();

				//preenche o qtFrac, casas decimais, ucp e ucvenda. Não verifica se o produto pode reencomendado
				await PreencheDadosProduto(produto.IDProduto);

				//calcula o valorUnitario e valorUnitario líquido
				await CalculaValorUnitarioETotal();

				//Seleciona primeiro tabela preco
				pvTabelaPreco = null;
				ovTXT_TabelaPreco.Text = string.Empty;
				await OvTXT_TabelaPreco_SelecionaPrimeiro();
				await CalculaComissao();
				await MostraSaldoDisponivelFilial(produto.IDProduto);
			}
		}

		private async Task PreencheDadosProduto(long IDProduto)
		{
			// Recorded first so later price lookups through BuscaPreco query this product.
			IDProdutoSelecionado = IDProduto;

			//Capturando as unidades de medida
			ovTXT_UnidadeMedidaComercial.Text = produto.UnidadeDeMedidaVendaEntidade?.Descricao;

			// A missing fraction quantity counts as 1, so null shows "1". Zero or a negative value
			// shows 0 and warns that the product's fraction is inconsistent.
			if (produto.QuantidadeFracao.GetValueOrDefault(1) > 0)
			{
				ovTXT_Quantidade.Text = produto.QuantidadeFracao.GetValueOrDefault(1).ToNumero(4, false);
			}
			else
            {
				ovTXT_Quantidade.Text = "0";
				DroidUtils.MostraMensagem(produto.Descricao + " " + GetString(Resource.String.mensagem_fracao_inconsistente_produto), GravityFlags.Center);
			}

			// Price table fields are shown or hidden according to whether the product may be sold
			// without a price.
			MostraCamposTabelaPreco(await PodeVenderProdutoSemPreco());
			await CarregaCotaProduto();

			// Validation is prepared in view mode only when the item is being viewed and the order
			// is not in substitution mode.
			fv.PrepareValidation(FormElements, ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, true, PVPedidoController.pvPedido.PVMoedaEntidade);

			//Habilitando os botões
			ovBTN_InformacoesDeEntrega.Enabled = true;

			OcultarValoresMonetarios();
		}

		//Carregar Cotas do produto caso ele possua alguma cotas sem ter preenchido a qt. do item
		//Carregar Cotas do produto caso ele possua alguma cota preenchida na aba de cota Sem informa o campo produto na Dados Gerais

		private async Task CarregaCotaProduto()
		{
			// Fetches every quota of this order for the grammage quota type. Quota product ids are
			// strings, so the id is converted before filtering.
			var cotas = await new BuscaCotaPorIDPVPedidoBO().ExecuteAsync(0, PVPedidoController.IDCotaTipoGramatura, PVPedidoController.pvPedido.IDPVPedido);
			// An item being edited takes its product from carregaItem; a new item takes it from
			// the selected produto.
			string idProduto = PVPedidoController.carregaItem == null ? produto.IDProduto.ToString() : PVPedidoController.carregaItem.IDProduto.ToString();
			var cotasDoProduto = cotas.Where(x => x.IDProduto == idProduto).ToList();

			// Quotas are carried into the item only for a new item; this product's quota ids are
			// queued for removal.
			if (PVPedidoController.carregaItem == null && cotasDoProduto.Any())
			{
				PVPedidoController.listCotaParaOEditar = cotasDoProduto;
				// Each matching quota must carry an IDPVPedidoHLEntidade, because its Value is
				// read here.
				PVPedidoController.listIDCotaRemover.AddRange(cotasDoProduto.Select(x => x.IDPVPedidoHLEntidade.Value).ToList());
				globalValues.Add(PVPedidoCotaActivity.PVPEDIDO_ITEM__COTA, PVPedidoController.listCotaParaOEditar);
			}
		}

		private void MostraCamposTabelaPreco(bool podeVenderSemPreco)
		{
			// Selling without a price, or a negotiation type that shows no billing, due-date or
			// closing data, removes the whole price-table block. The table then stops being
			// required.
			if (podeVenderSemPreco || PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Nenhum)
			{
				ovTR_TabelaPreco.Visibility = ViewStates.Gone;
				ovTR_PrecoTabela.Visibility = ViewStates.Gone;
				ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Gone;
				ovTR_DescontoPontualidadePercentualCondicional.Visibility = ViewStates.Gone;
				ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Gone;
				ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Gone;
				ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Gone;

				ovTXT_TabelaPreco.attr_isRequired = false;

				// Leftover table and discount texts are cleared so hidden fields keep no values
				// from an earlier product.
				ovTXT_TabelaPreco.Text = string.Empty;
				ovTXT_DescontoIncondicionalPercentual.Text = string.Empty;
				ovTXT_DescontoIncondicionalValor.Text = string.Empty;
				ovTXT_DescontoPontualidadePercentual.Text = string.Empty;
				ovTXT_PontualidadeCondicional.Text = string.Empty;
				ovTXT_TotalDescontosPrevistos.Text = string.Empty;
				ovTXT_ValorUnitarioItemDescPrevistos.Text = string.Empty;
				ovTXT_ValorTotalItemDescontosPrevistos.Text = string.Empty;				
				// Without a table, the commercial discount and net unit price rows are the ones
				// left to enter and show the price.
				ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Visible;
				ovTR_ValorUnitarioLiquidoItem.Visibility = ViewStates.Visible;
			}
			else
			{
				ovTXT_TabelaPreco.attr_isRequired = true;
				
				// Same campaign rule as in ControlaCamposTipoDesconto. When it hides values, the
				// row visibility set earlier is left unchanged.
				var ocultaValoresMonetarios = (((PVPedidoController.pvPedido.PVCampanhaTrocaEntidade != null) && (!(PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibirValoresMoeda && PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibeMoedaPor == PVCampanhaTrocaExibeMoedaPor.FatorDeConversao))));

				if (PVPedidoController.pvPedido.PVCampanhaTrocaEntidade == null || !ocultaValoresMonetarios)
				{
					ovTR_TabelaPreco.Visibility = ViewStates.Visible;
					ovTR_PrecoTabela.Visibility = ViewStates.Visible;
					ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Visible;
					ovTR_DescontoPontualidadePercentualCondicional.Visibility = ViewStates.Visible;
					ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Visible;
					ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Visible;
					ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Visible;
					ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Gone;
					ovTR_ValorUnitarioLiquidoItem.Visibility = ViewStates.Gone;
				}
			}

			// Runs after either branch so that any monetary-value hiding overrides the visibility
			// set above.
			OcultarValoresMonetarios();
		}
	}
}
