/*
 * Handles the order item screen's buttons and its field focus changes, recalculating quantity,
 * unit value, discounts, surcharges, commission and totals from the user's input. Each focus
 * handler stores the field's text in the shared valorAtual when the field gains focus. When the
 * field loses focus with different text, it rebuilds tarefaEvent and runs the recalculations. The
 * shared state includes pvPedidoItem, pvCampanhaOferta and the order in
 * PVPedidoController.pvPedido. Because the handlers are async void, errors are shown as messages
 * instead of being propagated, and Salvar reports its outcome only through its callback.
 */
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using FFImageLoading;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// Raises the quantity by one step through ProdutoBO.MaisQuantidade, validates it, then
        /// runs the same recalculation chain as a quantity edit: unit value and total, commission,
        /// discount percentage, expected discounts, and, when editing is allowed, a second unit
        /// value pass.
        /// </summary>
        private async void OvBT_Mais_Click(object sender, EventArgs e)
        {
            // The progress dialog is dismissed in the finally block, so it closes whether the
            // recalculation succeeds or throws.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
            tpd.Show();
            try
            {
                // The previous quantity is read before the field is overwritten; text that
                // ToDecimal cannot turn into a value gives 0 here.
                decimal quantidadeAuxiliar = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
                // The new quantity is written back with 4 decimal places, so the later reads of
                // ovTXT_Quantidade see the stepped value.
                ovTXT_Quantidade.Text = ProdutoBO.MaisQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal()).ToNumero(4);
                PVPedidoItemBO.ValidarItemQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault());
                // The previous quantity goes in together with a flag that is true only when that
                // quantity was nonzero; going from an empty field to the first step passes false
                // and 0.
                await CalculaValorUnitarioETotal(false, false, false, false, false, true, false, quantidadeAuxiliar != 0 ? true : false, quantidadeAuxiliar, false, false, null, false);
                await CalculaComissao();
                CalcularPercentualDesconto();
                // Only TrocaPorProduto campaigns pass false as the second argument to
                // CalcularDescontosPrevistos; no campaign, or any other type, passes true.
                if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                {
                    await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false);
                }
                else
                {
                    await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);
                }
                // The second unit value pass runs only when the item is not in view mode, or when
                // the order is in substitution mode. It uses the quantity now in the field, and
                // its last argument is true only for TrocaPorProduto.
                if (!ModoVisualizacaoItem || PVPedidoController.pvPedido.ModoSubstituicao)
                {
                    if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                    {
                        await CalculaValorUnitarioETotal(false, false, false, false, true, false, false, false, 0, true, false, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), true);
                    }
                    else
                    {
                        await CalculaValorUnitarioETotal(false, false, false, false, true, true, false, true, 0, false, false, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), false);
                    }
                }

            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Mirrors the plus button, but steps the quantity down through ProdutoBO.MenosQuantidade;
        /// the validation and recalculation chain that follows is the same.
        /// </summary>
        private async void OvBT_Menos_Click(object sender, EventArgs e)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialog);
            tpd.Show();
            try
            {
                // The quantity is captured before MenosQuantidade replaces the field text; a blank
                // field gives 0, which makes the flag in the first recalculation false.
                decimal quantidadeAuxiliar = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
                ovTXT_Quantidade.Text = ProdutoBO.MenosQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal()).ToNumero(4);
                PVPedidoItemBO.ValidarItemQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault());
                await CalculaValorUnitarioETotal(false, false, false, false, false, true, false, quantidadeAuxiliar != 0 ? true : false, quantidadeAuxiliar, false, false, null, false);
                await CalculaComissao();
                CalcularPercentualDesconto();
                if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                {
                    await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false);
                }
                else
                {
                    await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);
                }
                if (!ModoVisualizacaoItem || PVPedidoController.pvPedido.ModoSubstituicao)
                {
                    if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                    {
                        await CalculaValorUnitarioETotal(false, false, false, false, true, false, false, false, 0, true, false, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), true);
                    }
                    else
                    {
                        await CalculaValorUnitarioETotal(false, false, false, false, true, true, false, true, 0, false, false, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), false);
                    }
                }


            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Recalculates after the unit value field loses focus with changed text. The field's value
        /// becomes ValorUnitario, then totals and commission are recomputed, and the offer discount
        /// value is derived again from the new net unit value.
        /// </summary>
        private async void OvTXT_ValorUnitarioItem_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    // A fresh TaskCompletionSource is created for each edit and completed with the
                    // sender in finally, so its Task finishes whether the recalculation succeeds
                    // or fails.
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    ValorUnitario = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
                    // The sixth argument is false only when the offer percentage field has text
                    // and the campaign is TrocaPorProduto; every other case passes true.
                    if (!string.IsNullOrEmpty(ovTXT_PorcentagemDescontoPVCampanhaOferta.Text) && pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                    {

                        await CalculaValorUnitarioETotal(true, false, false, false, true, false, false, false, 0, false, false, null, true);
                    }
                    else
                    {
                        await CalculaValorUnitarioETotal(true, false, false, false, true, true, false, false, 0, false, false, null, true);
                    }
                    await CalculaComissao();
                    decimal percentual = ovTXT_DescontoOfertaPercentual.Text.ToDecimal().GetValueOrDefault();
                    if (string.IsNullOrEmpty(ovTXT_DescontoOfertaPercentual.Text) || percentual == 0)
                    {
                        ovTXT_DescontoOfertaValor.Text = Convert.ToDecimal(0).ToNumero(casasDecimais);
                    }
                    else
                    {
                        // The offer discount value is the percentage of the net unit value; for
                        // example, ValorUnitarioLiquido 50 at 10 percent gives 5.
                        ovTXT_DescontoOfertaValor.Text = (pvPedidoItem.ValorUnitarioLiquido * percentual / 100).ToNumero(casasDecimais);
                    }
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Fills the surcharge fields when the typed unit value is above the table price. For
        /// example, ValorUnitario 110 against ValorUnitarioTabelaPreco 100 writes 10 and then
        /// derives the percentage. It returns without changes when there is no price table, when
        /// either field does not parse, or when the unit value is not higher.
        /// </summary>
        private void CalculaValorPercentualAcrescimo()
        {
            if (pvTabelaPreco == null)
            {
                return;
            }
            if (!ovTXT_ValorUnitarioItem.Text.ToDecimal().HasValue || !ovTXT_PrecoTabela.Text.ToDecimal().HasValue)
            {
                return;
            }
            if (ovTXT_ValorUnitarioItem.Text.ToDecimal().Value > ovTXT_PrecoTabela.Text.ToDecimal().Value)
            {
                // The comparison above uses the field texts, but the surcharge itself is taken
                // from the ValorUnitario and ValorUnitarioTabelaPreco properties.
                decimal acrescimo = ValorUnitario - ValorUnitarioTabelaPreco;
                ovTXT_AcrescimoValor.Text = acrescimo.ToNumero(casasDecimais);
                CalcularPercentualAcrescimo();
            }

        }

        /// <summary>
        /// Validates and recalculates after the quantity field loses focus with changed text,
        /// following the same chain as the plus and minus buttons.
        /// </summary>
        private async void OvTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    // Validation runs before any recalculation, so a quantity that the business
                    // rule rejects changes none of the computed values.
                    PVPedidoItemBO.ValidarItemQuantidade(produto, ((EditText)sender).Text.ToDecimal().GetValueOrDefault());
                    // Passes pvPedidoItem.Quantidade as the previous quantity and sets its flag to
                    // true unconditionally, unlike the buttons, which pass the field value
                    // captured before stepping.
                    await CalculaValorUnitarioETotal(false, false, false, false, false, true, false, true, pvPedidoItem.Quantidade, false, false, null, false);
                    await CalculaComissao();
                    CalcularPercentualDesconto();
                    if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                    {
                        await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false);
                    }
                    else
                    {
                        await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);
                    }
                    if (!ModoVisualizacaoItem || PVPedidoController.pvPedido.ModoSubstituicao)
                    {
                        if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == PVTipoCampanhaOferta.TrocaPorProduto)
                        {
                            await CalculaValorUnitarioETotal(false, false, false, false, true, false, false, false, 0, true, false, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), true);
                        }
                        else
                        {
                            await CalculaValorUnitarioETotal(false, false, false, false, true, true, false, true, 0, false, false, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), false);
                        }
                    }
                }
                catch (CRM.Regras.exception.RegraNegocioException RegraEx)
                {
                    // A business rule failure restores the text the field had when it gained
                    // focus. Other exceptions only show the message and leave the typed quantity
                    // in place.
                    DCUtils.MostraMensagem(RegraEx.Message);
                    ovTXT_Quantidade.Text = valorAtual;
                }
                catch (Exception ex)
                {
                    DCUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Converts the offer discount percentage into a value based on the item's net unit value;
        /// an empty field counts as 0.
        /// </summary>
        private async void OvTXT_DescontoOfertaPercentual_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var text = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(text) && !e.HasFocus)
            {
                try
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        text = "0";
                    }
                    // Convert.ToDecimal throws on text it cannot parse, and the catch then sets
                    // both offer discount fields to 0.
                    decimal percentual = Convert.ToDecimal(text);

                    tarefaEvent = new TaskCompletionSource<EditText>();
                    if (string.IsNullOrEmpty(text) || percentual == 0)
                    {
                        ovTXT_DescontoOfertaValor.Text = Convert.ToDecimal(0).ToNumero(casasDecimais);
                    }
                    else
                    {
                        // For example, a net unit value of 80 at 5 percent writes 4 into the offer
                        // discount value field.
                        ovTXT_DescontoOfertaValor.Text = (pvPedidoItem.ValorUnitarioLiquido * percentual / 100).ToNumero(casasDecimais);
                    }
                }
                catch (Exception)
                {
                    ovTXT_DescontoOfertaValor.Text = Convert.ToDecimal(0).ToNumero(casasDecimais);
                    ovTXT_DescontoOfertaPercentual.Text = Convert.ToDecimal(0).ToNumero(casasDecimaisPercentual, cutOff: CortaValorCalculoEExibicaoPercentual);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Converts the offer discount value back into a percentage of the net unit value and
        /// rejects any value larger than the item's net total.
        /// </summary>
        private async void OvTXT_DescontoOfertaValor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var text = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(text) && !e.HasFocus)
            {
                try
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        text = "0";
                    }
                    decimal value = Convert.ToDecimal(text);
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    if (string.IsNullOrEmpty(text) || value == 0)
                    {
                        ovTXT_DescontoOfertaPercentual.Text = Convert.ToDecimal(0).ToNumero(casasDecimaisPercentual, cutOff: CortaValorCalculoEExibicaoPercentual);
                    }
                    else
                    {
                        // The percentage is 100 × value / ValorUnitarioLiquido; for example, 4 on
                        // 80 gives 5. A zero net unit value with a nonzero value throws here, and
                        // the catch then sets both fields to 0.
                        ovTXT_DescontoOfertaPercentual.Text = ((100 * value) / pvPedidoItem.ValorUnitarioLiquido).ToNumero(casasDecimaisPercentual, cutOff: CortaValorCalculoEExibicaoPercentual);
                    }
                    // The limit is the item's ValorTotalLiquido, not the unit value. Exceeding it
                    // clears both fields and shows a message with the order's currency symbol and
                    // that total.
                    if (value > pvPedidoItem.ValorTotalLiquido)
                    {
                        ovTXT_DescontoOfertaValor.Text = Convert.ToDecimal(0).ToNumero(casasDecimais);
                        ovTXT_DescontoOfertaPercentual.Text = Convert.ToDecimal(0).ToNumero(casasDecimaisPercentual, cutOff: CortaValorCalculoEExibicaoPercentual);
                        DroidUtils.MostraMensagem($"{GetString(Resource.String.informeValorMenor)}  {await new PVCampanhaTrocaProdutoAgricolaValorBO(null, null).GetSimboloAsync(PVPedidoController.pvPedido)} {pvPedidoItem.ValorTotalLiquido}");
                    }
                }
                catch (Exception)
                {
                    ovTXT_DescontoOfertaPercentual.Text = Convert.ToDecimal(0).ToNumero(casasDecimaisPercentual, cutOff: CortaValorCalculoEExibicaoPercentual);
                    ovTXT_DescontoOfertaValor.Text = Convert.ToDecimal(0).ToNumero(casasDecimais);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Applies a changed commercial discount percentage, derives the discount value from it,
        /// then recomputes totals and commission.
        /// </summary>
        private async void OvTXT_DescontoComercialPercentual_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    // The stored percentage is replaced only when its 2-decimal text differs from
                    // the field. A field that only shows the rounded form of the same number keeps
                    // the unrounded property value.
                    if (!PercentualDescontoComercial.ToNumero(2).Equals(((EditText)sender).Text))
                        PercentualDescontoComercial = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
                    CalcularValorDesconto();
                    await CalculaValorUnitarioETotal(false, false, true, false, true, false, false, false, 0, false, false, null, true);
                    await CalculaComissao();
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Takes the commercial discount as a value, derives the percentage through
        /// CalcularPercentualDesconto, then recalculates with the same arguments as the percentage
        /// handler.
        /// </summary>
        private async void OvTXT_DescontoComercialValor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    ValorDescontoComercial = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
                    CalcularPercentualDesconto();
                    await CalculaValorUnitarioETotal(false, false, true, false, true, false, false, false, 0, false, false, null, true);
                    await CalculaComissao();
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Takes the surcharge as a value, derives its percentage, and recalculates with the second
        /// argument true, the surcharge counterpart of the discount handlers' third argument.
        /// </summary>
        private async void OvTXT_AcrescimoValor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    ValorAcrescimo = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
                    CalcularPercentualAcrescimo();
                    await CalculaValorUnitarioETotal(false, true, false, false, true, false, false, false, 0, false, false, null, true);
                    await CalculaComissao();
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Takes the surcharge as a percentage. The property is only overwritten when its 2-decimal
        /// text differs from the field, and then the surcharge value is derived from it before
        /// recalculating.
        /// </summary>
        private async void OvTXT_AcrescimoPercentual_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    if (!PercentualAcrescimo.ToNumero(2).Equals(((EditText)sender).Text))
                        PercentualAcrescimo = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
                    CalcularValorAcrescimo();
                    await CalculaValorUnitarioETotal(false, true, false, false, true, false, false, false, 0, false, false, null, true);
                    await CalculaComissao();
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Recomputes the item discount after the unconditional discount percentage changes. The
        /// unit value field, totals and commission are refreshed only when the price table has a
        /// default discount type other than Nenhum.
        /// </summary>
        private async void OvTXT_DescontoIncondicionalPercentual_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                try
                {
                    tarefaEvent = new TaskCompletionSource<EditText>();
                    await RecalcularValorDescontoItem();
                    if (pvTabelaPreco.TipoDescontoPadrao != TipoDescontoPadrao.Nenhum)
                    {
                        // The unit value field is written from the table-based net unit value
                        // before the recalculation, so CalculaValorUnitarioETotal works from that
                        // new figure.
                        ovTXT_ValorUnitarioItem.Text = (await GetValorUnitarioLiquidoCOMTabela(true, true)).ToNumero(casasDecimais, cutOff: CortaValorCalculoEExibicao);
                        await CalculaValorUnitarioETotal(false, false, false, false, true, false, false, false, 0, false, false, null, true);
                        await CalculaComissao();
                    }

                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tarefaEvent.TrySetResult((EditText)sender);
                }
            }
        }

        /// <summary>
        /// Opens the delivery information screen only after AssociaValoresCampos(false) accepts the
        /// current field values.
        /// </summary>
        private async void ovBTN_InformacoesDeEntrega_Click(object sender, EventArgs e)
        {
            if (await AssociaValoresCampos(false))
            {
                Intent intent = new Intent(this, typeof(PVPedidoInformacaoEntregaActivity));
                // Passes on this screen's own DesativarCampos flag, defaulting to false, so the
                // delivery screen uses the same enabled state.
                intent.PutExtra("DesativarCampos", Intent.GetBooleanExtra("DesativarCampos", false));
                DroidUtils.AbreActivity(intent, requestCode: 1);
            }
        }

        /// <summary>
        /// Copies the fields into pvPedidoItem, updates the item using the order's exchange table,
        /// finalizes it through PVPedidoItemBO, and reports the result through callBack.
        /// </summary>
        private async void Salvar(Action<bool> callBack)
        {
            try
            {
                if (await AssociaValoresCampos())
                {
                    // Runs only after AssociaValoresCampos succeeds, so the update sees the values
                    // the user entered on screen.
                    await PVPedidoItemBO.AtualizaItemPedido(pvPedidoItem, tabelaCambio: PVPedidoController.pvPedido.TabelaDeCambioEntidade);

                    PVPedidoItemBO.Finaliza();

                    callBack(true);
                }
                else
                {
                    // A failed field association returns false without saving; an exception shows
                    // its message and also returns false, so each call invokes callBack exactly
                    // once.
                    callBack(false);
                }
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                callBack(false);
            }
        }

    }
}
