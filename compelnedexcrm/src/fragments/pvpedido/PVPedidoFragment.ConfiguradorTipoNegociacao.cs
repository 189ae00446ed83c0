/*
 * Applies the negotiation type's configuration to the sales order screen. It loads the
 * configuration for the chosen negotiation type and branch, then sets the visibility, required
 * flags and default values of the billing, payment condition, currency, freight, validity and
 * delivery date, harvest and crop, observation, credit notice and exchange table fields. If no
 * configuration is found, it shows a message, resets those fields and stops early. Order state is
 * shared through PVPedidoController.pvPedido and fragment fields such as pvMoeda, pvFreteTipo,
 * pvFreteModalidade, safra and cultura. The form validator is prepared again once all required
 * flags are set.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.fragments.pvpedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using CRM.Regras.regras;
using Java.Util;
using static Android.Graphics.Paint;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {

        /// <summary>
        /// When PreenchendoTela is true, the currency and freight fields and their backing values
        /// are left as they are. The rest of the configuration is still applied.
        /// </summary>
        private async System.Threading.Tasks.Task PreencheValoresDoConfiguradorTipoNegociacao(PVTipoDeNegociacao pvTipoDeNegociacao, long idFilial, bool PreenchendoTela = false)
        {
            // The lookup uses the negotiation type id and the branch id. It goes through
            // DroidUtils.EditText along with the currency, freight, delivery date and payment
            // condition fields. The result is kept in pvConfiguradorTipoNegociacao, which every
            // later step reads.
            pvConfiguradorTipoNegociacao = await DroidUtils.EditText(() => new PVConfiguradorTipoNegociacaoBO().GetParaPedidoVendaAsync(pvTipoDeNegociacao.IDPVTipoDeNegociacao, idFilial), new object[] { ovTXT_Moeda, ovTXT_FreteTipo, ovTXT_FreteModalidade, ovTXT_DataFinalEntrega, ovTXT_CondicaoPagamento });
            // Caso o configurador esteja nulo, limpa todos campos que poderiam ter valores vindo do configurador
            if (pvConfiguradorTipoNegociacao == null)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.cliente_vigencia_expirada_msg));
                // This return also skips fv.PrepareValidation at the end of the method. The
                // clearing method prepares validation only when the observation field was
                // required.
                LimpaValoresDoConfiguradorTipoNegociacao();
                ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                return;
            };
            // The currency entity is loaded separately and attached to the configuration, because
            // the currency field below reads PVMoedaEntidade.Descricao.
            pvConfiguradorTipoNegociacao.PVMoedaEntidade = await new PVMoedaBO().GetAsync(pvConfiguradorTipoNegociacao.IDPVMoeda);
            ovTXT_CalculaICMSNosItens.Text = pvConfiguradorTipoNegociacao.CalculaICMSNosItens.GetEnumDescription();
            ControlaCampoICMS();
            if (pvConfiguradorTipoNegociacao.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Nao)
            {
                // With billing data switched off, the order's document application type is cleared
                // so no stale value is saved with the hidden fields.
                PVPedidoController.pvPedido.TipoAplicacaoDocCobrancaEnum = null;
                EscondeOuMostraCamposCobranca(false); // Esconde campos para preenchimento de antecipação/planejamento/fechamento do pedido
            }
            else
            {
                // The application type is set from RetornaAplicacaoDocumentoCobranca only when
                // IDPVPedido is -1. Any other order keeps its stored value.
                if (PVPedidoController.pvPedido.IDPVPedido == -1)
                {
                    PVPedidoController.pvPedido.TipoAplicacaoDocCobrancaEnum = pvConfiguradorTipoNegociacao != null ? RetornaAplicacaoDocumentoCobranca() : PVTipoAplicacaoDocCobranca.Cobranca;
                }
                EscondeOuMostraCamposCobranca(true);

                // Caso a base de vencimento for pelo pedido, addiciona a validação dos campos
                if (pvConfiguradorTipoNegociacao.VencimentoAPartirDoPedido != VencimentoAPartirDoPedidoEnum.Desabilitado)
                {
                    ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;
                    ovTXT_DataBaseVencimento.attr_isRequired = true;

                    if (pvConfiguradorTipoNegociacao.VencimentoAPartirDoPedido == VencimentoAPartirDoPedidoEnum.Obrigatorio)
                    {
                        ovLBL_CondicaoPagamento.Visibility = ViewStates.Gone;
                        ovTR_CondicaoPagamento.Visibility = ViewStates.Gone;
                        ovTXT_CondicaoPagamento.Visibility = ViewStates.Gone;
                        ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Gone;
                    }

                    // The payment condition stops being required here because the due date base
                    // replaces it. This holds for both the enabled and the Obrigatorio settings.
                    ovTXT_CondicaoPagamento.attr_isRequired = false;

                    ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                }
                else
                {
                    // Caso pedido a partir da condição de pagamento, esconde os campos de boleto
                    // Caso parcelados na carteira, mostra os campos de boleto
                    if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade != null &&
                        (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum == ModalidadeDataBase.CondicaoPagamentoAntecipado &&
                        PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.TipoCalculoDiasEnum == TipoCalculoDias.SomaInicioDoMes ||
                        PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum == ModalidadeDataBase.CondicaoPagamentoAntecipado &&
                        PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.TipoCalculoDiasEnum == TipoCalculoDias.InicioParaUltimoDiaDoMes))
                    {
                        ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;
                        ovTXT_CondicaoPagamento.attr_isRequired = false;
                        ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                    }
                    else
                    {
                        // In every other case the base date text is cleared and the payment
                        // condition becomes required. The condition rows are shown only when the
                        // order already has a condition.
                        ovTXT_DataBaseVencimento.Text = null;
                        if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade != null)
                        {
                            ovTR_DataBaseVencimento.Visibility = ViewStates.Gone;
                            ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Visible;
                            ovLBL_CondicaoPagamento.Visibility = ViewStates.Visible;
                            ovTR_CondicaoPagamento.Visibility = ViewStates.Visible;
                            ovTXT_CondicaoPagamento.Visibility = ViewStates.Visible;
                        }
                        ovTXT_CondicaoPagamento.attr_isRequired = true;
                    }
                }
            }


            if (!PreenchendoTela)
            {
                pvMoeda = pvConfiguradorTipoNegociacao.PVMoedaEntidade;
                ovTXT_Moeda.Text = pvConfiguradorTipoNegociacao.PVMoedaEntidade?.Descricao;
                pvFreteTipo = pvConfiguradorTipoNegociacao.FreteTipo;
                ovTXT_FreteTipo.Text = pvConfiguradorTipoNegociacao.FreteTipo.GetEnumDescription();
                // Both branches set the same freight modality. The only difference is that the
                // mandatory freight options leave the modality field's enabled state untouched,
                // while the others disable it for SemFrete.
                if (pvConfiguradorTipoNegociacao.UtilizaFreteTipo == PVUtilizaFreteTipo.ObrigatorioDefinirServicoDeTerceiros ||
                    pvConfiguradorTipoNegociacao.UtilizaFreteTipo == PVUtilizaFreteTipo.ObrigatorioDefinirPorDentro)
                {
                    pvFreteModalidade = pvConfiguradorTipoNegociacao.FreteModalidadeCobranca;
                }
                else
                {
                    if (pvFreteTipo == PVFreteTipo.SemFrete)
                    {
                        ovTXT_FreteModalidade.Enabled = false;
                    }
                    else
                    {
                        ovTXT_FreteModalidade.Enabled = true;
                    }
                    pvFreteModalidade = pvConfiguradorTipoNegociacao.FreteModalidadeCobranca;
                }
                ovTXT_FreteModalidade.Text = pvFreteModalidade.GetEnumDescription();
            }

            // An order without a validity date gets now plus NumeroDiasValidadePedido, with null
            // counted as 0. For example, day 10 with 15 days shows day 25.
            if (!PVPedidoController.pvPedido.DataValidade.HasValue)
            {
                ovTXT_DataValidade.Text = Contexto.Instance.DataHoraAtual.AddDays(Convert.ToDouble(pvConfiguradorTipoNegociacao.NumeroDiasValidadePedido ?? 0)).ToShortDateString();
            }

            // An existing delivery end date wins. Otherwise a positive NumeroDiasParaEntrega is
            // added to today's date, and null, zero or a negative value give today.
            if (PVPedidoController.pvPedido.DataFimEntrega.HasValue)
            {
                ovTXT_DataFinalEntrega.Text = PVPedidoController.pvPedido.DataFimEntrega.Value.ToShortDateString();
            }
            else
            {
                if (pvConfiguradorTipoNegociacao.NumeroDiasParaEntrega != null && pvConfiguradorTipoNegociacao.NumeroDiasParaEntrega > 0)
                {
                    ovTXT_DataFinalEntrega.Text = Contexto.Instance.DataHoraAtual.Date.AddDays((double)pvConfiguradorTipoNegociacao.NumeroDiasParaEntrega).ToShortDateString();
                }

                else
                {
                    ovTXT_DataFinalEntrega.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
                }
            }

            // The harvest and crop row appears only for the Cultura category when the
            // EXIBIR_SAFRA_PEDIDO parameter for the order's branch is "1". Otherwise safra and
            // cultura are cleared, so the text lines further down write nulls.
            if (pvTipoDeNegociacao.Categoria == CategoriaTipoDeNegociacao.Cultura &&
                "1".Equals(DCParametro.getParameterValue("EXIBIR_SAFRA_PEDIDO", PVPedidoController.pvPedido.IDFilial, true)))
            {
                ovTR_SafraCultura.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_SafraCultura.Visibility = ViewStates.Gone;
                safra = null;
                cultura = null;
            }
            // The required and enabled states of harvest and crop are set after the visibility
            // decision, since both depend on it.
            RequiredSafraECultura();
            await EnabledSafraECultura();

            // A field counts as required when any observation entry for it has the obligation Sim.
            requerObservacaoPedido = pvConfiguradorTipoNegociacao.ListaObservacao.Where(x => x.Campo == PVConfiguradorTipoDeNegociacaoCampoObservacao.ObservacaoPedido).Any(y => y.Obrigatoriedade == PVConfiguradorTipoDeNegociacaoObservacaoObrigatoriedade.Sim);

            requerInformacoesComplementares = pvConfiguradorTipoNegociacao.ListaObservacao.Where(x => x.Campo == PVConfiguradorTipoDeNegociacaoCampoObservacao.InformacoesComplementaresNotaFiscal).Any(y => y.Obrigatoriedade == PVConfiguradorTipoDeNegociacaoObservacaoObrigatoriedade.Sim);


            // If several entries target the same field, the last one sets its label. A null or
            // empty label becomes "", which makes the lines below fall back to the default text.
            foreach (var item in pvConfiguradorTipoNegociacao.ListaObservacao)
            {
                if (item.Campo == PVConfiguradorTipoDeNegociacaoCampoObservacao.ObservacaoPedido)
                {
                    NomenclaturaObservacaoDoPedido = item.Nomenclatura != null && item.Nomenclatura != "" ? item.Nomenclatura.Trim() : "";
                }

                if (item.Campo == PVConfiguradorTipoDeNegociacaoCampoObservacao.InformacoesComplementaresNotaFiscal)
                {
                    NomenclaturaInformacoesComplementares = item.Nomenclatura != null && item.Nomenclatura != "" ? item.Nomenclatura.Trim() : "";
                }
            }


            ovTV_ObservacaoDoPedido.Text = NomenclaturaObservacaoDoPedido.ToString() != null && NomenclaturaObservacaoDoPedido.ToString() != "" ? NomenclaturaObservacaoDoPedido : Drarator.Commom.TZ.TXT_OBSERVACAO(); ;
            ovTV_InformacoesComplementares_NotaFiscal.Text = NomenclaturaInformacoesComplementares.ToString() != null && NomenclaturaInformacoesComplementares.ToString() != "" ? NomenclaturaInformacoesComplementares : Drarator.Commom.TZ.TXT_PVPEDIDO_INFONOTAFISCAL();

            // The observation line only ever sets required to true and never resets it, so a
            // required flag from an earlier type stays until LimpaValoresDoConfiguradorTipoNegociacao
            // clears the observation. The complementary information flag follows the current type and
            // the general order configuration.
            if ((pvConfiguradorTipoNegociacao.ObrigatorioObservacaoPedido || requerObservacaoPedido))
            {
                ovTXT_Observacao.attr_isRequired = true;
            }

            // When the negotiation type does not require complementary invoice information, the
            // requirement comes from the general order configuration. A null general configuration
            // gives false.
            if (requerInformacoesComplementares)
            {
                ovTXT_NotaFiscal.attr_isRequired = true;
            }
            else
            {
                ovTXT_NotaFiscal.attr_isRequired = ConfiguradorGeralDePedido?.ExibirInformacoesComplementaresDaNotaFiscal == ExibirInformacoesComplementaresDaNotaFiscal.ExibirObrigatorio;
            }

            // Harvest and crop texts are written only when the order has no IDPlanoDeInsumo,
            // either null or 0.
            if (PVPedidoController.pvPedido.IDPlanoDeInsumo == null || PVPedidoController.pvPedido.IDPlanoDeInsumo == 0)
            {
                ovTXT_Safra.Text = safra?.Descricao.ToString();
                ovTXT_Cultura.Text = cultura?.Descricao.ToString();
            }

            // The validity date stays editable unless the configuration sets
            // BloquearDiasValidadeDoPedido.
            ovTXT_DataValidade.Enabled = !pvConfiguradorTipoNegociacao.BloquearDiasValidadeDoPedido;

            
            // The unavailable credit limit notice needs the configuration flag, the controller's
            // credit container and its message. The message is formatted with the producer
            // nomenclature for "Parceiro".
            if (pvConfiguradorTipoNegociacao.NotificarVendedorLimiteCreditoIndisponivel && PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito != null)
            {
                if(PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.MenssagemLimiteIndisponivel != null)
                {
                    DroidUtils.MostraMensagem(PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.MenssagemLimiteIndisponivel.format(MobileContext.Instance.getNomenclaturaProdutor("Parceiro")), GravityFlags.Center);
                }
            }

            RequiredoTipoFreteELocalEntrega(pvConfiguradorTipoNegociacao);
            ControlaSeUtilizaFilialEntrega(pvConfiguradorTipoNegociacao);


            // Validation is prepared only after every attr_isRequired change above, using the
            // controller's view mode.
            fv.PrepareValidation(formElements, PVPedidoController.ModoVisualizacao);
            ovBT_InformacoesAprovacao.Enabled = true;
            if (pvConfiguradorTipoNegociacao.PermitirConversaoMoedaPedido)
            {
                ovTR_TabelaDeCambio.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_TabelaDeCambio.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows or hides the three billing rows together. When hiding them, the base date texts
        /// and pvCondicaoPagamento are cleared, unless PermiteAdicionarParcelasFechamento returns
        /// true, in which case the values are kept.
        /// </summary>
        private void EscondeOuMostraCamposCobranca(bool Mostra)
        {
            ovTR_DataBaseVencimento.Visibility = Mostra ? ViewStates.Visible : ViewStates.Gone;
            ovTR_CondicaoPagamento.Visibility = Mostra ? ViewStates.Visible : ViewStates.Gone;
            ovTR_DataBaseVencimentoDaCondicao.Visibility = Mostra ? ViewStates.Visible : ViewStates.Gone;

            if ((Mostra == false) && (PermiteAdicionarParcelasFechamento() == false))
            {
                ovTXT_DataBaseVencimento.Text = null;
                pvCondicaoPagamento = null;
                ovTXT_DataBaseVencimentoCondicao.Text = null;
            }
        }

        /// <summary>
        /// Resets what the configuration would have filled. Currency and texts become empty,
        /// freight tipo and modality take their type defaults, and both the validity and delivery
        /// dates show today.
        /// </summary>
        private void LimpaValoresDoConfiguradorTipoNegociacao()
        {
            ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;
            ovTXT_CalculaICMSNosItens.Text = String.Empty;
            pvMoeda = null;
            ovTXT_Moeda.Text = string.Empty;
            pvFreteTipo = CRM.Entidades.DCUtils.GetDefaultValue<PVFreteTipo>();
            ovTXT_FreteTipo.Text = string.Empty;
            pvFreteModalidade = CRM.Entidades.DCUtils.GetDefaultValue<PVFreteModalidade>();
            ovTXT_FreteModalidade.Text = string.Empty;
            ovTXT_DataValidade.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
            ovTXT_DataFinalEntrega.Text = ovTXT_DataValidade.Text;
            ovTR_SafraCultura.Visibility = ViewStates.Gone;
            // Validation is prepared again only when the observation field actually changes from
            // required to not required.
            if (ovTXT_Observacao.attr_isRequired)
            {
                ovTXT_Observacao.attr_isRequired = false;
                fv.PrepareValidation(formElements, false, true);
            }
        }

    }
}
