/*
 * Sets up the order item screen and computes its price fields. ControlaComponentes sets
 * visibility, required flags, enabled state, icon glyphs and decimal places using the general
 * order configurator, the negotiation type configurator, the order held in
 * PVPedidoController.pvPedido, parameters and configurations. It then calls ControlaCamposChassi,
 * ValidarRegraFobComFrete and ControleCamposValores in that order, and reassigns FormElements
 * last. InicializaSeletores pre-fills culture/harvest, product class and superior product when the
 * lookup yields a single option. The menu handlers save through Salvar, and
 * RecalcularValorDescontoItem and GetValorUnitarioLiquidoCOMTabela work through BO classes and the
 * shared fields produto, pvTabelaPreco and pvPedidoItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SQLite;

using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Support.V7.Widget;


using CRM.Regras.regras;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.utils;
using CRM.Entidades.enums;
using static Drarator.Commom.TZ;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm;
using Android.App;
using Android.OS;
using Android.Util;
using CRM.Entidades.utils;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        #region CONTROLE DA TELA
        /// <summary>
        /// Controlar os componentes da tela
        /// </summary>
        async Task ControlaComponentes()
        {
            // The observation row is hidden only for Ocultar; every other configurator value shows
            // it.
            ovTR_ObservacaoItem.Visibility = this.configuradorGeralDePedido.PermitirInformarObservacaoNoItemDoPedido == ConfiguracaoExibicaoSeletor.Ocultar ? ViewStates.Gone : ViewStates.Visible;
            // Either source alone makes the field required: the configurator set to Obrigatorio,
            // or requerObservacaoPedidoItem equal to 1.
            ovTXT_ObservacaoItem.attr_isRequired = this.configuradorGeralDePedido.PermitirInformarObservacaoNoItemDoPedido == ConfiguracaoExibicaoSeletor.Obrigatorio || requerObservacaoPedidoItem == 1;
            // The calculator button gets its glyph and font only when the negotiation type enables
            // it; otherwise only its container is hidden.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.HabilitarCalculadoraDeQuantidade)
            {
                // The glyph returned by GetCheatSheet renders only with the icon font set on the
                // next line, so each button's icon name and font file must stay paired.
                this.ovBT_Calculadora.Text = FAUtil.GetCheatSheet("calculator");
                this.ovBT_Calculadora.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                this.ovLL_Calculadora.Visibility = ViewStates.Visible;
            }
            else
            {
                this.ovLL_Calculadora.Visibility = ViewStates.Gone;
            }

            // The cube, history and percent icons use the solid font file, while the calculator
            // and pencil icons use the webfont file.
            this.ovBT_SaldoDisponivelParaFilial.Text = FAUtil.GetCheatSheet("cube");
            this.ovBT_SaldoDisponivelParaFilial.SetTypeface(Typefaces.get(this, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);

            this.ovBT_Chassi.Text = FAUtil.GetCheatSheet("pencil");
            this.ovBT_Chassi.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);


            this.ovBT_SelectChassi.Text = FAUtil.GetCheatSheet("pencil");
            this.ovBT_SelectChassi.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            this.ovBT_SaidaPrevista.Text = FAUtil.GetCheatSheet("cube");
            this.ovBT_SaidaPrevista.SetTypeface(Typefaces.get(this, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);

            this.ovBT_SaldoDisponivelFisico.Text = FAUtil.GetCheatSheet("cube");
            this.ovBT_SaldoDisponivelFisico.SetTypeface(Typefaces.get(this, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);

            this.ovBT_ExibirHistorico.Text = FAUtil.GetCheatSheet("history");
            this.ovBT_ExibirHistorico.SetTypeface(Typefaces.get(this, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);

            this.ovBT_ExibirMargem.Text = FAUtil.GetCheatSheet("percent");
            this.ovBT_ExibirMargem.SetTypeface(Typefaces.get(this, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);

            this.ovBT_CotaQuantidade.Text = FAUtil.GetCheatSheet("calculator");
            this.ovBT_CotaQuantidade.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            // Only trade negotiations show the quantity-to-deliver row. Its label is the resource
            // string plus a space plus the symbol loaded asynchronously for the order, such as
            // "text" + " " + symbol.
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.Troca)
            {
                ovTR_QuantidadeParaEntregaItem.Visibility = ViewStates.Visible;
                this.ovLBL_QuantidadeTotalParaEntrega.Text = GetString(Resource.String.quantidade_total_para_entregar) + " " + (await new PVCampanhaTrocaProdutoAgricolaValorBO().GetSimboloAsync(PVPedidoController.pvPedido));
            }
            else
            {
                this.ovTR_QuantidadeParaEntregaItem.Visibility = ViewStates.Gone;
            }


            // The guarantee section appears only for the Garantia category.
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.Categoria == CategoriaTipoDeNegociacao.Garantia)
            {
                this.ovLL_Garantia.Visibility = ViewStates.Visible;
                // The start date and guarantee value are opened only when the field text exactly
                // matches the localized "yes" label, using a case-sensitive comparison. For any
                // other text these fields keep whatever state they already have.
                if (this.ovTXT_PossuiGarantia.Text.Equals(GetString(Resource.String.label_sim)))
                {
                    ovLL_DataInicioGarantia.Visibility = ovTXT_DataInicioGarantia.Visibility = ViewStates.Visible;
                    ovTXT_ValorGarantia.Enabled = ovTXT_DataInicioGarantia.Enabled = true;
                }
            }
            else
            {
                // A chained assignment hides the section, the start date container and the start
                // date field together.
                this.ovLL_Garantia.Visibility = ovLL_DataInicioGarantia.Visibility = ovTXT_DataInicioGarantia.Visibility = ViewStates.Gone;
            }

            // In item view mode outside substitution, the guarantee value is locked, while the
            // delivery info, calculator, margin and branch stock buttons are forced on so they can
            // still be consulted.
            if (this.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao)
            {
                this.ovTXT_ValorGarantia.Enabled = false;
                this.ovBTN_InformacoesDeEntrega.Enabled =
                this.ovBT_Calculadora.Enabled =
                this.ovBT_ExibirMargem.Enabled =
                this.ovBT_SaldoDisponivelParaFilial.Enabled = true;
            }

            // The same DesativarCampos extra hides the save action in OnCreateOptionsMenu. Here it
            // keeps only the delivery information button enabled.
            if (this.Intent.GetBooleanExtra("DesativarCampos", false))
            {
                this.ovBTN_InformacoesDeEntrega.Enabled = true;
            }

            // Obrigatorio makes both culture and harvest required, and Desabilitar disables both.
            // Any other value leaves both fields as they were.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ObrigatorioSafraECulturaPedido == PVTipoNegociacaoObrigatorioSafraECulturaPedido.Obrigatorio)
            {
                this.ovTXT_Cultura.attr_isRequired = this.ovTXT_Safra.attr_isRequired = true;
            }
            else
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ObrigatorioSafraECulturaPedido == PVTipoNegociacaoObrigatorioSafraECulturaPedido.Desabilitar)
            {
                this.ovTXT_Cultura.Enabled = this.ovTXT_Safra.Enabled = false;
            }

            ((CustomFormEditText)this.ovTXT_ValorUnitarioItem).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_PrecoTabela).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_DescontoComercialValor).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_DescontoIncondicionalValor).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_AcrescimoValor).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_ValorPremiacao).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_ValorComissao).SetCasasDecimais(this.casasDecimais);
            ((CustomFormEditText)this.ovTXT_DescontoComercialPercentual).SetCasasDecimais(this.casasDecimais);

            ((CustomFormEditText)this.ovTXT_DescontoPontualidadePercentual).SetCasasDecimais(this.casasDecimaisPercentual);
            ((CustomFormEditText)this.ovTXT_DescontoOfertaPercentual).SetCasasDecimais(this.casasDecimaisPercentual);
            ((CustomFormEditText)this.ovTXT_DescontoIncondicionalPercentual).SetCasasDecimais(this.casasDecimaisPercentual);
            ((CustomFormEditText)this.ovTXT_AcrescimoPercentual).SetCasasDecimais(this.casasDecimaisPercentual);
            ((CustomFormEditText)this.ovTXT_ComissaoPercentual).SetCasasDecimais(this.casasDecimaisPercentual);
            ((CustomFormEditText)this.ovTXT_DescontoComercialPercentual).SetCasasDecimais(this.casasDecimaisPercentual);
            ((CustomFormEditText)this.ovTXT_ValorRecomposição).SetCasasDecimais(this.casasDecimais);
            #region DESCRIÇÃO PRODUTO SUPERIOR
            // The superior product label comes from the NOMENCLATURA_PRODUTO_SUPERIOR parameter
            // and falls back to TXT_PRODUTO_SUPERIOR() when that value is null or empty.
            nomenclaturaProdutoSuperior = DCParametro.getParameterValue("NOMENCLATURA_PRODUTO_SUPERIOR", null, false);
            if (nomenclaturaProdutoSuperior.IsNullOrEmpty())
                nomenclaturaProdutoSuperior = TXT_PRODUTO_SUPERIOR();
            this.ovLBL_ProdutoSuperior.Text = nomenclaturaProdutoSuperior;
            #endregion

            #region BLOQUeAR VALOR PARA PLANO SAFRA
            // A missing configuration or null Valor becomes "0", which keeps quantity editing
            // enabled. Locking needs the value to be exactly "1" and a non-zero IDPlanoDeInsumo on
            // the order. For example, a value of "1" with plan 0 still enables editing.
            string obterValor = ConfiguracoesBO.GetConfiguracao(global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.PLANOSAFRA_BLOQUEAREDICAOQUANTIDADEPRODUTOPEDIDO, null)?.Valor ?? "0";
            if (!string.IsNullOrEmpty(obterValor) && obterValor.Equals("1") &&
                PVPedidoController.pvPedido.IDPlanoDeInsumo.HasValue &&
                PVPedidoController.pvPedido.IDPlanoDeInsumo != 0)
            {
                this.ovBT_Mais.Enabled =
                    this.ovBT_Menos.Enabled =
                    this.ovTXT_Quantidade.Enabled = false;
            }
            else
            {
                this.ovBT_Mais.Enabled =
                   this.ovBT_Menos.Enabled =
                   this.ovTXT_Quantidade.Enabled = true;
            }
            #endregion

            #region QUANTIDADE PARA SERVIÇOS
            // This runs after the plan-harvest block, so service orders always lose the plus and
            // minus buttons. The quantity text field keeps the state set just above.
            if (PVPedidoController.pvPedido.IDServicoAtendimento.HasValue)
            {
                this.ovBT_Mais.Enabled =
                this.ovBT_Menos.Enabled = false;
            }
            #endregion

            #region TIPO DE PREMIAÇÃO POR CLIENTE PARAMETRO GERAL
            // The award row needs two things: the partner flag, and the
            // EXIBIR_PREMIACAO_ITEMPEDIDO parameter for the current branch equal to "1". Calling
            // "1".Equals also returns false when the parameter is null.
            if (PVPedidoController.pvPedido.ParceiroEntidade.Recebepremiacao && "1".Equals(DCParametro.getParameterValue("EXIBIR_PREMIACAO_ITEMPEDIDO", CRM.DAO.Contexto.Instance.IDFilial, true)))
            {
                this.ovTR_ValorPremiacao.Visibility = ViewStates.Visible;
            }
            else
            {
                this.ovTR_ValorPremiacao.Visibility = ViewStates.Gone;
            }
            #endregion

            #region EXIBIR CAMPO DE RECOMPOSIÇÃO DE ACORDO COM O CONFIGURADOR DE TIPO DE NEGOCIAÇÃO
            // This only hides the row. With Mostrar, the row keeps its layout or earlier
            // visibility.
            if (this.configuradorGeralDePedido.PermitirVendaComRecomposicao != ExibirVendaReposicao.Mostrar)
            {
                this.ovTR_Recomposicao.Visibility = ViewStates.Gone;
            }
            #endregion

            // The chassis, freight and value rules run after the general rules above, so they can
            // override visibility set there.
            ControlaCamposChassi();

            ValidarRegraFobComFrete();

            ControleCamposValores();

            // FormElements is reassigned only after every visibility and required-flag change in
            // this method.
            PVPedidoItemActivity.FormElements = el.ItensMenu(this.ovTL_Parent);
        }

        private void ValidarRegraFobComFrete()
        {
            // When PedidoFobComCobrancaFrete returns true for the current produto, the freight
            // value row is hidden; when it returns false, the row is shown.
            var liberarCampoFrete = PVPedidoController.PedidoFobComCobrancaFrete(produto);
            this.ovLL_ValorFreteItem.Visibility = liberarCampoFrete ? ViewStates.Gone : ViewStates.Visible;
        }

        private void ControlaCamposChassi()
        {
            #region Configurador visibilidade Chassi
            // Non-machinery negotiation types hide both chassis buttons and leave the chassis rows
            // untouched. A null negotiation type skips this branch and goes to the configurator
            // checks.
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade != null && !PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
            {
                this.ovBT_Chassi.Visibility =
                    this.ovBT_SelectChassi.Visibility = ViewStates.Gone;
            }
            else
            if (this.configuradorGeralDePedido.ProdutosComChassi != PRODUTOS_COM_CHASSI.Exibir &&
                this.configuradorGeralDePedido.ProdutosComChassi != PRODUTOS_COM_CHASSI.SelecionarOuInformar)
            {
                // For every mode except Exibir and SelecionarOuInformar, both buttons are hidden.
                // The rows are then set per mode, and any mode not matched below changes nothing
                // more.
                this.ovBT_Chassi.Visibility =
                    this.ovBT_SelectChassi.Visibility = ViewStates.Gone;

                if (this.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.ExibirObrigatorio)
                {

                    // ExibirObrigatorio shows only the typed chassis row and makes it required.
                    ovTXT_Chassi.attr_isRequired = true;
                    this.ovTR_Chassi.Visibility = ViewStates.Visible;
                    this.ovTR_SelectChassi.Visibility = ViewStates.Gone;
                }
                else
                 if (this.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.SelecionarObrigatorio)
                {
                    // SelecionarObrigatorio shows only the selection row and makes it required.
                    ovTXT_SelectChassi.attr_isRequired = true;
                    this.ovTR_SelectChassi.Visibility = ViewStates.Visible;
                    this.ovTR_Chassi.Visibility = ViewStates.Gone;
                }
                else
                 if (this.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.Selecionar)
                {
                    // Selecionar shows the selection row without marking it required.
                    this.ovTR_Chassi.Visibility = ViewStates.Gone;
                    this.ovTR_SelectChassi.Visibility = ViewStates.Visible;
                }
                else
                if (this.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.Informar)
                {
                    // Informar shows the typed row without marking it required.
                    this.ovTR_Chassi.Visibility = ViewStates.Visible;
                    this.ovTR_SelectChassi.Visibility = ViewStates.Gone;
                }

            }
            else
            if (this.configuradorGeralDePedido.ProdutosComChassi == PRODUTOS_COM_CHASSI.SelecionarOuInformar)
            {
                // The row that is visible at this moment becomes required and the other does not,
                // so the result depends on visibility set before this call. Exibir matches no
                // branch and changes nothing.
                if (this.ovTR_SelectChassi.Visibility == ViewStates.Visible)
                {
                    ovTXT_SelectChassi.attr_isRequired = true;
                    ovTXT_Chassi.attr_isRequired = false;
                }
                else
                {
                    ovTXT_Chassi.attr_isRequired = true;
                    ovTXT_SelectChassi.attr_isRequired = false;
                }
                // Validation is prepared again because the required flags just changed. The
                // read-only flag is view mode outside substitution, and it uses the FormElements
                // value current at this point, before ControlaComponentes reassigns it.
                PVPedidoItemActivity.fv.PrepareValidation(PVPedidoItemActivity.FormElements, this.ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao, true, PVPedidoController.pvPedido.PVMoedaEntidade);
            }
            #endregion
        }
        /// <summary>
        /// With true, the surcharge fields are locked, recomposition and the unit value are opened,
        /// the discount rows are hidden, and the method returns early. With false, recomposition is
        /// hidden and cleared, and ControlaCamposTipoDesconto re-applies the discount field rules
        /// for pvTabelaPreco.
        /// </summary>
        private void ControlaCamposRecompicao(bool MostraPercentual)
        {
            if (MostraPercentual)
            {
                this.ovTXT_AcrescimoPercentual.Enabled = ovTXT_AcrescimoValor.Enabled = false;
                // The recomposition container is shown here and hidden again only by a call with
                // false.
                this.ovLL_ValorRecomposição.Visibility = ViewStates.Visible;
                //Precisa ficar aberto se tiver aguma alteração no campo de recomposição
                this.ovTXT_ValorUnitarioItem.Enabled = true;
                #region ESCONDE OS CAMPOS QUE NÃO VALEM PARA ESTA EXIBIÇÃO
                this.ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Gone;
                this.ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Gone;
                this.ovTR_DescontoPontualidadePercentualCondicional.Visibility = ViewStates.Gone;
                this.ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Gone;
                this.ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Gone;
                this.ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Gone;
                this.ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Gone;
                #endregion
                // The early return skips ControlaCamposTipoDesconto, which could otherwise make
                // the rows hidden above visible again.
                return;
            }
            else
            {
                this.ovLL_ValorRecomposição.Visibility = ViewStates.Gone;
                // Clearing the text keeps a stale recomposition value out of the hidden field.
                this.ovTXT_ValorRecomposição.Text = string.Empty;
            }
            ControlaCamposTipoDesconto(pvTabelaPreco);
        }

        private void ControleCamposValores()
        {
            // With an exchange campaign, the price rows are hidden and the method returns unless
            // currency values are shown and the display is by CampanhaTroca. For example,
            // ExibirValoresMoeda true with a different ExibeMoedaPor still hides them. Without a
            // campaign, the rows below are shown.
            if (PVPedidoController.pvPedido.PVCampanhaTrocaEntidade != null)
            {
                if (!PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibirValoresMoeda || PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibeMoedaPor != PVCampanhaTrocaExibeMoedaPor.CampanhaTroca)
                {
                    this.ovTR_PrecoTabela.Visibility = ViewStates.Gone;
                    this.ovTR_ValorUnitarioLiquidoItem.Visibility = ViewStates.Gone;
                    this.ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Gone;
                    this.ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Gone;
                    this.ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Gone;
                    this.ovTR_DescontoOfertaPercentual.Visibility = ViewStates.Gone;
                    this.ovTR_DescontoPontualidadePercentualCondicional.Visibility = ViewStates.Gone;
                    this.ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Gone;
                    this.ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Gone;
                    this.ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Gone;
                    this.ovTR_ValorUnitarioItem.Visibility = ViewStates.Gone;
                    this.ovTR_AcrescimoPercentual.Visibility = ViewStates.Gone;
                    this.ovTR_ValorTotalItem.Visibility = ViewStates.Gone;
                    return;
                }
            }

            // From here on, rows are only made visible, which undoes a hide from an earlier call.
            this.ovTR_PrecoTabela.Visibility = ViewStates.Visible;
            this.ovTR_ValorUnitarioLiquidoItem.Visibility = ViewStates.Visible;

            #region DESCONTO PV CAMPANHA OFERTA
            // The campaign offer row is only ever shown here, and only when the item has an offer
            // discount value. A null item or a missing value leaves it as it was.
            if (pvPedidoItem != null)
            {
                if (pvPedidoItem.DescontoPVCampanhaOfertaValor.HasValue)
                {
                    this.ovTR_DescontoPVCampanhaOferta.Visibility = ViewStates.Visible;
                }
            }
            #endregion

            #region DESCONTO COMERCIAL E INCONDICIONAL
            this.ovTR_DescontoComercialPercentualValor.Visibility = ViewStates.Visible;
            this.ovTR_DescontoIncondicionalPercentualValor.Visibility = ViewStates.Visible;
            #endregion
            #region DESCONTO OFERTA
            // The offer discount row is shown only when the price table uses the standard
            // commercial offer discount; otherwise it is left as it was.
            if (pvTabelaPreco != null && pvTabelaPreco.TipoDescontoPadraoComercialOferta)
            {
                this.ovTR_DescontoOfertaPercentual.Visibility = ViewStates.Visible;
            }

            #endregion
            #region DESCONTO PONTUALIDADE
            this.ovTR_DescontoPontualidadePercentualCondicional.Visibility = ViewStates.Visible;
            #endregion
            #region DESCONTOS PREVISTOS
            this.ovTR_ValorTotalItemDescontosPrevistos.Visibility = ViewStates.Visible;
            this.ovTR_ValorUnitarioItemDescPrevistos.Visibility = ViewStates.Visible;
            this.ovTR_TotalDescontosPrevistos.Visibility = ViewStates.Visible;
            #endregion
            #region ACRESCIMOS

            this.ovTR_ValorUnitarioItem.Visibility = ViewStates.Visible;
            this.ovTR_AcrescimoPercentual.Visibility = ViewStates.Visible;
            this.ovTR_ValorTotalItem.Visibility = ViewStates.Visible;
            #endregion
        }

        #endregion
        /// <summary>
        /// Culture/harvest is filled before product class. An exception from either step is shown
        /// as a message, and a failure in the first step also skips the second.
        /// </summary>
        async Task InicializaSeletores()
        {
            try
            {
                await this.ovTXT_CulturaSafra_SelecionaPrimeiro();

                await this.ovTXT_ClasseDeProduto_SelecionaPrimeiro();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        async Task ovTXT_ClasseDeProduto_SelecionaPrimeiro()
        {
            // The previous class and text are cleared before loading, so with zero or several
            // active classes the field stays empty for the user to choose.
            classeDeProduto = null;
            this.ovTXT_ClasseDeProduto.Text = String.Empty;

            // The lookup runs through DroidUtils.EditText, using the active classes for the
            // current user.
            List<ClasseDeProduto> classeDeProdutoList = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListAtivasByUsuarioAsync(Contexto.Instance.IDUsuario), this.ovTXT_ClasseDeProduto);

            // Only a single active class is auto-selected, and it then triggers the superior
            // product pre-selection.
            if (classeDeProdutoList.Count == 1)
            {
                classeDeProduto = classeDeProdutoList.FirstOrDefault();
                this.ovTXT_ClasseDeProduto.Text = classeDeProduto.Descricao;
                // This method is async void, so the call is not awaited. This Task can complete
                // before the superior product lookup finishes, and that method handles its own
                // lookup errors.
                this.ovTXT_Produto_Superior_SelecionaPrimeiro();
            }
        }

        async void ovTXT_Produto_Superior_SelecionaPrimeiro()
        {
            // Clears the current superior product first, so a lookup that fails or is ambiguous
            // leaves the field empty.
            produtoSuperior = null;
            this.ovTXT_Produto_Superior.Text = String.Empty;

            List<Produto> listProdutoFiltrados = new List<Produto>();
            try
            {
                // The listProduto field is replaced with the BuscaProduto result. Products without
                // IDProdutoSuperior are skipped, and the remaining superior IDs are passed on as
                // an array that may repeat an ID.
                listProduto = await DroidUtils.EditText(() => BuscaProduto(), this.ovTXT_Produto);
                listProdutoFiltrados = await ProdutoBO.GetListProdutoByListaIDProdutoAsync(listProduto.Where(x => x.IDProdutoSuperior.HasValue).Select(x => x.IDProdutoSuperior.Value).ToArray());
            }
            catch (Exception ex)
            {
                // After a failure listProdutoFiltrados is still the empty list created above, so
                // nothing is selected.
                DroidUtils.MostraMensagem(ex.Message);
            }

            // A superior product is filled in only when the lookup returns exactly one.
            if (listProdutoFiltrados.Count == 1)
            {
                produtoSuperior = listProdutoFiltrados.FirstOrDefault();
                this.ovTXT_Produto_Superior.Text = produtoSuperior.Descricao;
            }
        }

        async Task ovTXT_CulturaSafra_SelecionaPrimeiro()
        {
            // This acts only when the harvest field is missing or empty, so a harvest already
            // chosen is never overwritten.
            if (this.ovTXT_Safra == null || string.IsNullOrEmpty(this.ovTXT_Safra.Text))
            {
                // Without a product, ID 0 is passed to the plan lookup.
                long IDProduto = produto?.IDProduto ?? 0;
                // When no price table is loaded yet, the branch's global price table parameter is
                // used. A non-numeric or zero value leaves pvTabelaPreco null, and the plan lookup
                // is then skipped.
                if (pvTabelaPreco == null)
                {
                    string parametroGLOBALIDTabelaPreco = DCParametro.getParameterValue(Contexto.GLOBALIDTabelaPreco, Contexto.Instance.IDFilial);
                    long idTabela = 0;
                    if (long.TryParse(parametroGLOBALIDTabelaPreco, out idTabela))
                    {
                        if (idTabela != 0)
                        {
                            pvTabelaPreco = await new PVTabelaPrecoBO().GetEntidadeAsync(x => x.PVTabelaPreco, x => x.IDTabelaPreco == idTabela);
                        }
                    }
                }

                if (pvTabelaPreco != null)
                {
                    // The lookup receives the table, the order branch and partner, the product ID,
                    // whether the product uses layout version 2 (false without a product), and the
                    // exchange campaign's product group, if any.
                    List<CRM.Entidades.wrappers.PlanoDeInsumo> plano = await new CRM.Regras.regras.PlanoDeInsumoBO().GetOrigemPlanDeInsumo(
                        pvTabelaPreco.IDTabelaPreco,
                        PVPedidoController.pvPedido.IDFilial,
                        IDProduto,
                        PVPedidoController.pvPedido.IDParceiro,
                        produto?.VersaoLayout == 2,
                        PVPedidoController.pvPedido.PVCampanhaTrocaEntidade?.GrupoProduto);

                    // With exactly one plan, the harvest or culture selection handler is raised
                    // directly with the plan as sender. With zero or several plans, both fields
                    // stay empty.
                    if (plano.Count == 1 && plano[0].Tipo == PlanoDeInsumoTipo.Safra)
                    {
                        ovTXT_Safra_SelectedEvent(plano[0], EventArgs.Empty);
                    }
                    else if (plano.Count == 1 && plano[0].Tipo == PlanoDeInsumoTipo.Cultura)
                    {
                        ovTXT_Cultura_SelectedEvent(plano[0], EventArgs.Empty);
                    }
                }
            }
        }

        /*** MENU ***/
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // No menu is created while the activity is closing.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.activityitempedido, menu);
            // Save is hidden when the DesativarCampos extra is true, and the config item is always
            // hidden.
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!base.Intent.GetBooleanExtra("DesativarCampos", false)); // desativa o botão de salvar caso o parametro seja true
            menu.FindItem(Resource.Id.action_config).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Confirming finishes the activity without saving, and cancelling does nothing.
                case Resource.Id.action_config:
                    this.abreConfirmacao(Resource.String.msg_cancelar_info, Resource.String.label_sair,
                        (s1, e1) => Finish(), (s1, e1) => { }, false, false);
                    break;
                case Resource.Id.action_salvar:
                    // The save item is disabled until Salvar's callback runs, which blocks
                    // repeated taps. It is re-enabled whatever the outcome, and a successful save
                    // also sets Result.Ok and finishes the activity.
                    item.SetEnabled(false);
                    Salvar((salvou) =>
                    {
                        if (salvou)
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                        item.SetEnabled(true);
                    });
                    break;
            }

            // The base handler is called for every item, including the ones handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Esse método foi duplicado para acessar o valor total do pedido.
        /// Poderia acessar o da entidade, mas como os valores são incluidos dentro dele, quando havia substituição substituindo os valores.
        /// </summary>
        async Task RecalcularValorDescontoItem()
        {
            // Nothing happens when there is no item or its net unit value is null.
            if (pvPedidoItem != null && pvPedidoItem.ValorUnitarioLiquidoItem != null)
            {
                // Without a product, the discount fields are left unchanged, but the unit total
                // and the taxed total are still recomputed.
                if (this.produto != null)
                {
                    #region Verificar moeda do produto com origem de pedido
                    // The product's currency quote is loaded first so the recalculation below uses
                    // it.
                    await this.produto.CarregarCotacaoDaMoedaDoProduto(PVPedidoController.pvPedido);
                    #endregion

                    // The stored net unit value is the base; the surrounding null check means the
                    // fallback to 0 never applies.
                    decimal valorUnitarioItem = pvPedidoItem.ValorUnitarioLiquidoItem ?? 0;

                    // The BO returns the commercial, unconditional, surcharge and campaign-offer
                    // amounts, and these are written into their fields below.
                    ValorDescontoCalculado valorDescontoCalculado = await new PVPedidoItemBO().RecalcularValorDescontoItemAsync(valorUnitarioItem, this.pereccIcms, pvPedidoItem, this.produto, PVPedidoController.pvPedido);

                    #region TXT_DescontoComercialValor
                    this.ovTXT_DescontoComercialValor.SetDecimal(valorDescontoCalculado.DescontoComercialCalculo);
                    #endregion


                    #region ValorDescontoIncondicionalValor
                    this.ovTXT_DescontoIncondicionalValor.SetDecimal(valorDescontoCalculado.DescontoIncondicionalCalculo);
                    #endregion

                    #region TXT_AcrescimoValor
                    this.ovTXT_AcrescimoValor.SetDecimal(valorDescontoCalculado.ValorAcrescimoPercentual);
                    #endregion

                    #region TXT_DescontoPVCampanhaOfertaPVP
                    this.ovTXT_DescontoPVCampanhaOfertaPVP.SetDecimal(valorDescontoCalculado.DescontoPVCampanhaOfertaCalculado);
                    #endregion

                    // Carregar valor de comscisao, valor de premiação.
                    await this.LiquidarPvPedidoItem(valorUnitarioItem);
                }

                // This runs whether or not a product is loaded, as long as the item has a net unit
                // value.
                this.RecarregarValorTotalUnitario();

                // The taxed total uses the IVA and ICMS percentages stored on the item. It is
                // formatted as currency using the format returned by GetMoedaPadraoAplicacao for
                // the order's currency.
                ValorDescontoCalculado valorDescontoCalculadoImposto = await new PVPedidoItemBO().RecalcularValorTotalItemComImpostoAsync(pvPedidoItem, pvPedidoItem.IVAPercentualUtilizado, pvPedidoItem.PereccIcmsUtilizado, pvPedido);
                this.ovLBL_ValorTotalItemImposto.Text = valorDescontoCalculadoImposto.ValorTotalItemImposto12.ToString("C", CRM.Regras.BO.BusinessBase.GetMoedaPadraoAplicacao(PVPedidoController.pvPedido.PVMoedaEntidade));
            }
        }

        /// <summary>
        /// Calcula o valor unitário do pedido com impostos e liquidacao.
        /// </summary>
        /// <param name="cortaValor">Se é para cortar o valor (true) ou não (false)</param>
        /// <param name="CarregaPrecoTabela">Se é para carregar o preço de tabela do produto (true) ou não (false)</param>
        async Task<decimal> GetValorUnitarioLiquidoCOMTabela(bool cortaValor = true, bool CarregaPrecoTabela = true)
        {
            // Without a product, the result stays 0, and 0 is still written into the taxed unit
            // value field.
            decimal ValorUnitarioLiquidoItemCOMIMPOSTO = 0;
            if (this.produto != null)
            {
                PVGlobalBO pVGlobalBO = new PVGlobalBO();
                //carregar o alicota do produto em cada pedido
                await pVGlobalBO.CarregarAliquotasParaProduto(produto);

                // With CarregaPrecoTabela false, the current table price field is used as it
                // stands, and the branch-exit lookup is skipped.
                if (CarregaPrecoTabela)
                {
                    // For branch-exit conditional products, the order's CondicionalSaida is set to
                    // the consignment code, or to null when none is found.
                    if (produto.IsCondicionalFilialSaida())
                    {
                        // CONDICIONAL CASO FILIAL DE SAÍDA=1
                        var pCondicional = await new PCondicionalBO().GetConsignacaoPorProdutoSaida(produto.IDProduto, PVPedidoController.pvPedido.IDParceiro);
                        PVPedidoController.pvPedido.CondicionalSaida = pCondicional?.Codigo;
                    }
                    #region Carrega o preço de tabela
                    // Without a price table, the price field is not updated, and the calculation
                    // below reads whatever value it already has.
                    if (pvTabelaPreco != null)
                    {

                        // TX_PRECO_PRODUTO takes pvTabelaPreco and produto by ref, so it can
                        // replace both fields. A null price is written as 0.
                        this.ovTXT_PrecoTabela.SetDecimal(TX_PRECO_PRODUTO(PVPedidoController.pvPedido, ref pvTabelaPreco, ref produto, cortaValor, true) ?? 0);
                    }
                    #endregion
                }

                // Each percentage and the table price are read from the screen fields, and empty
                // fields count as 0. The tax rate arguments are null, and the dollar purchase
                // quote type is used.
                ValorUnitarioLiquidoItemCOMIMPOSTO = this.pvPedidoItemBO.ObterValorUnitarioLincenca(
                    PVPedidoController.pvPedido,
                    this.produto,
                    this.ovTXT_PrecoTabela.GetDecimal() ?? 0,
                    this.ovTXT_DescontoComercialPercentual.GetDecimal() ?? 0,
                    this.ovTXT_DescontoOfertaPercentual.GetDecimal() ?? 0,
                    this.ovTXT_DescontoPontualidadePercentual.GetDecimal() ?? 0,
                    this.ovTXT_DescontoIncondicionalPercentual.GetDecimal() ?? 0,
                    this.ovTXT_AcrescimoPercentual.GetDecimal() ?? 0,
                    this.ovTXT_DescontoPVCampanhaOfertaEmValor.GetDecimal() ?? 0,
                    percentualAlicotaPisCofins: null,
                    PercentualAlicotaIPI: null,
                    PercentualAlicotaICMS: null,
                    PVPedidoController.pvPedido, pvPedidoItem, TipoCotacaoDolar.TipoCotacaoDolarCompra);
            }

            #region valor unitario do item com imposto
            // The taxed unit value field is always overwritten, including with 0 when there is no
            // product.
            this.ovTXT_ValorUnitarioItemImposto.SetDecimal(ValorUnitarioLiquidoItemCOMIMPOSTO);
            #endregion

            return ValorUnitarioLiquidoItemCOMIMPOSTO;
        }
    }
}
