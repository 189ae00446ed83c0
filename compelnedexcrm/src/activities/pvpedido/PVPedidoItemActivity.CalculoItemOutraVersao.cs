/*
 * Recalculates an order item's unit price, quantity, total and surcharge/discount fields on the
 * item screen, using on-screen text fields as both input and output. It first awaits the freight
 * calculation. It then resolves the unit price from the price table or from the no-table formula
 * and clamps the quantity to the minimum and maximum held by the price-lookup container. The main
 * split is on comTabelaPreco. Without a table, surcharge and discount are applied to the entered
 * price. With a table, the computed price is compared to the table price to decide whether the
 * difference is a surcharge or a discount. Finally it may compute expected discounts, warns when
 * the commercial discount exceeds the maximum, and validates the item against payment-condition
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using static Android.Resource;
using static Drarator.Commom.TZ;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// The flags only choose which steps run and which fields are cleared. QuantidadeAnterior
        /// is read only for the per-partner campaign after a quantity change. CarregaPrecoTabela is
        /// passed to the table price lookup.
        /// </summary>
        public async Task TatuFaltaAsync(bool alterouValorUnitarioItem = false, bool alterouAcrescimo = false, bool alterouDescontoComercial = false, bool calcularFrete = false
                                            , bool calcularDescontosPrevistos = true, bool CalculaDescontoCamapanhaOferta = true, bool AtribuirValorUnitario = false
                                            , bool AlterouQuantidade = false, decimal QuantidadeAnterior = 0, bool voltaDasInformacoesEntrega = false, bool AlterouTabelaPreco = false, decimal? Quantidade = null, bool CarregaPrecoTabela = true)
        {
            // Freight is recalculated before anything below reads the item's freight values.
            await CalculaFrete();

            decimal valorArredondado;

            if (comTabelaPreco)
            {
                // Uses the price-table lookup; the result is kept in ValorUnitario, which later
                // steps read as the starting price.
                ValorUnitario = await GetValorUnitarioLiquidoCOMTabela(false, CarregaPrecoTabela);

                // When requested, the computed price overwrites whatever the user typed in the
                // unit price field.
                if (AtribuirValorUnitario)
                {
                    ovTXT_ValorUnitarioItem.Text = ValorUnitario.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao);
                }

                // If the computed price, formatted the same way as the field, differs from the
                // field text, the typed value wins and is parsed back into ValorUnitario;
                // unparseable text becomes 0.
                if (ValorUnitario.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao) != ovTXT_ValorUnitarioItem.Text)
                {
                    ValorUnitario = ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault();
                }
            }
            else
            {
                // Without a table, the net price is derived from surcharge, unit price and
                // commercial discount and is only displayed here.
                valorArredondado = PVPedidoItemBO.GetValorUnitarioLiquidoSemTabelaPreco(ValorAcrescimo, ValorUnitario, ValorDescontoComercial);
                ovTXT_ValorUnitarioLiquidoItem.Text = valorArredondado.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao);

            }

            decimal? valorFreteItem;

            // A negotiated per-unit freight takes precedence over the calculated one; if both are
            // null, or there is no item, the freight is null.
            valorFreteItem = pvPedidoItem?.FreteValorPorUnidadeNegociado ?? pvPedidoItem?.FreteValorUnitarioCalculado;

            ovTXT_ValorFreteItem.Text = valorFreteItem?.ToNumero(casasDecimais);

            ControleCampoValorPorTonelada(valorFreteItem);

            // A minimum from the price lookup raises a smaller quantity to that minimum, for
            // example 3 becomes 5 when the minimum is 5. The message appears only when the user
            // changed the quantity; otherwise the raise is silent.
            if (containerBuscaPrecoPorPedidoOuContacaoRetorno?.QuantidadeMinimaItem != null)
            {
                if (pvPedidoItem.Quantidade < (decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMinimaItem)
                {
                    pvPedidoItem.Quantidade = (decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMinimaItem;

                    ovTXT_Quantidade.Text = ((decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMinimaItem).ToNumero(4);
                    if (AlterouQuantidade)
                    {
                        DroidUtils.MostraMensagem(MSG_QUANTIDADE_MINIMA_PVTABELAPRECO() + " " + ((decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMinimaItem).ToNumero(4));
                    }
                }
            }
            else if (containerBuscaPrecoPorPedidoOuContacaoRetorno?.QuantidadeMinimaItem == null && !AlterouQuantidade && AlterouTabelaPreco)
            {
                // With no minimum, a price-table change that did not come from a quantity edit
                // resets the quantity to the product's fraction quantity. A null or non-positive
                // fraction resets it to 1.
                if (produto != null && produto.QuantidadeFracao.GetValueOrDefault(decimal.One) > decimal.Zero)
                {
                    ovTXT_Quantidade.Text = produto.QuantidadeFracao.GetValueOrDefault(decimal.One).ToNumero(4);
                    pvPedidoItem.Quantidade = produto.QuantidadeFracao.GetValueOrDefault(decimal.One);
                }
                else
                {
                    pvPedidoItem.Quantidade = 1;
                    ovTXT_Quantidade.Text = Convert.ToDecimal(1).ToNumero(4);
                }
            }



            if (containerBuscaPrecoPorPedidoOuContacaoRetorno?.QuantidadeMaximaItem != null)
            {
                // The maximum is enforced only on a user quantity change and only when it is
                // positive. For example, 120 with a maximum of 100 becomes 100 and a message is
                // shown.
                if (pvPedidoItem.Quantidade > (decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMaximaItem && containerBuscaPrecoPorPedidoOuContacaoRetorno?.QuantidadeMaximaItem > 0 && AlterouQuantidade)
                {
                    pvPedidoItem.Quantidade = (decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMaximaItem;
                    ovTXT_Quantidade.Text = ((decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMaximaItem).ToNumero(4);
                    DroidUtils.MostraMensagem(MSG_QUANTIDADE_MAXIMA_PVTABELAPRECO() + " " + ((decimal)containerBuscaPrecoPorPedidoOuContacaoRetorno.QuantidadeMaximaItem).ToNumero(4));
                }
            }
            else if (containerBuscaPrecoPorPedidoOuContacaoRetorno?.QuantidadeMaximaItem == null && !AlterouQuantidade && AlterouTabelaPreco)
            {
                // Same reset as for a missing minimum; when both limits are missing, both blocks
                // run and set the same value.
                if (produto != null && produto.QuantidadeFracao.GetValueOrDefault(decimal.One) > decimal.Zero)
                {
                    ovTXT_Quantidade.Text = produto.QuantidadeFracao.GetValueOrDefault(decimal.One).ToNumero(4);
                    pvPedidoItem.Quantidade = produto.QuantidadeFracao.GetValueOrDefault(decimal.One);
                }
                else
                {
                    pvPedidoItem.Quantidade = 1;
                    ovTXT_Quantidade.Text = Convert.ToDecimal(1).ToNumero(4);
                }
            }


            // The quantity is read back from the field text, so the clamps above are reflected;
            // unparseable text gives 0, which makes every total below 0.
            decimal quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();



            // A positive stored price is preferred; otherwise the field text is parsed, with 0 as
            // the fallback.
            decimal? valorUnitarioCalculo = ValorUnitario > decimal.Zero ? ValorUnitario : ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault(decimal.Zero);
            decimal? valorUnitarioLiquidoCalculo = ValorUnitarioLiquido;
            decimal? acrescimoCalculo = ValorAcrescimo;
            decimal? descontoComercialCalculo = ValorDescontoComercial;
            decimal? valorUnitarioTabelaPrecoCalculo = ValorUnitarioTabelaPreco;

            if (!ovTXT_ValorDescontoPVCampanhaOferta.Text.IsNullOrEmpty() && pvCampanhaOferta != null)
            {
                // Campaign types other than per-partner reduce the table price used for comparison
                // by the discount shown in the campaign field.
                if (pvCampanhaOferta.TipoCampanhaOferta != CRM.Entidades.enums.PVTipoCampanhaOferta.DescontoPorMetaPorTipoParceiro)
                {
                    valorUnitarioTabelaPrecoCalculo = valorUnitarioTabelaPrecoCalculo - ovTXT_ValorDescontoPVCampanhaOferta.Text.ToDecimal();
                }
            }

            if (!comTabelaPreco)
            {
                // In the no-table path, a nonzero net price replaces the starting price before
                // surcharge and discount are applied.
                if (valorUnitarioLiquidoCalculo != decimal.Zero)
                {
                    valorUnitarioCalculo = valorUnitarioLiquidoCalculo;
                }

                // Surcharge is applied first and discount second, each on the previous result;
                // when both flags are set, the discount is applied to the surcharged price.
                if (alterouAcrescimo)
                {
                    valorUnitarioCalculo = PVPedidoItemBO.GetValorUnitarioAcrescimo(valorUnitarioCalculo, acrescimoCalculo, decimal.Zero);
                }

                if (alterouDescontoComercial)
                {
                    valorUnitarioCalculo = PVPedidoItemBO.GetValorUnitarioDescontoComercial(valorUnitarioCalculo, descontoComercialCalculo, decimal.Zero);
                }

                ovTXT_ValorUnitarioLiquidoItem.Text = valorUnitarioCalculo.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao);

                // The result is stored back so the next recalculation starts from it.
                ValorUnitario = valorUnitarioCalculo.GetValueOrDefault();

                // When CortaValorCalculoEExibicao is set, the unit price is cut to casasDecimais
                // by CortaValor before multiplying, so the total matches the displayed price.
                decimal total = (CortaValorCalculoEExibicao ? valorUnitarioCalculo.GetValueOrDefault().CortaValor(casasDecimais) : valorUnitarioCalculo.GetValueOrDefault()) * quantidade;

                if (pvPedidoItem.FreteModalidadeCobranca == CRM.Entidades.enums.PVFreteModalidade.CIF)
                {
                    // CIF freight is per unit, so it is added to the line total times quantity.
                    total = total + valorFreteItem.GetValueOrDefault() * quantidade;
                }

                // When the negotiation configurator marks freight as negotiated per unit and the
                // freight field is not empty, the total becomes freight times quantity and
                // replaces the price-based total. For example, freight 2.00 and quantity 5 give
                // 10.00 regardless of the unit price.
                this.valorTotalItem = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ValorUnitarioFreteNegociado == CRM.Entidades.enums.PVValorUnitárioFreteNegociado.Unitário && ovTXT_ValorFreteItem.Text != "" ? ovTXT_ValorFreteItem.Text.ToDecimal().GetValueOrDefault() * ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault() : total;
                ovTXT_ValorTotalItem.Text = valorTotalItem.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao);

                // The exchange-quantity calculation receives the price-based total, not the
                // freight-based override.
                CalcularQuantidadeTroca(total);

                // A direct edit of the unit price clears surcharge and commercial discount in both
                // the fields and the stored values.
                if (alterouValorUnitarioItem)
                {
                    ovTXT_AcrescimoPercentual.Text = string.Empty;
                    ovTXT_AcrescimoValor.Text = string.Empty;
                    this.ValorAcrescimo = decimal.Zero;

                    ovTXT_DescontoComercialPercentual.Text = string.Empty;
                    ovTXT_DescontoComercialValor.Text = string.Empty;
                    this.PercentualDescontoComercial = decimal.Zero;
                    this.ValorDescontoComercial = decimal.Zero;

                    this.PercentualAcrescimo = decimal.Zero;
                }
            }
            else
            {

                // The table path restarts from the stored price or the field, discarding any
                // change made before the branch.
                valorUnitarioCalculo = ValorUnitario > decimal.Zero ? ValorUnitario : ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault(decimal.Zero);

                if (alterouAcrescimo)
                {
                    // Surcharge is computed from the table price after any campaign deduction,
                    // together with the current surcharge and discount.
                    valorUnitarioCalculo = PVPedidoItemBO.GetValorUnitarioAcrescimo(valorUnitarioTabelaPrecoCalculo, acrescimoCalculo, descontoComercialCalculo);
                }

                if (alterouDescontoComercial)
                {
                    // When both flags are set, this result replaces the surcharge result.
                    valorUnitarioCalculo = PVPedidoItemBO.GetValorUnitarioDescontoComercial(valorUnitarioTabelaPrecoCalculo.GetValueOrDefault(), descontoComercialCalculo, acrescimoCalculo);
                }


                if (AlterouQuantidade && pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == CRM.Entidades.enums.PVTipoCampanhaOferta.DescontoPorMetaPorTipoParceiro)
                {
                    // The per-partner campaign discount is added back per unit before comparing
                    // with the table price. After a quantity change it uses the previous quantity,
                    // because the stored discount amount was computed for that quantity. A
                    // QuantidadeAnterior of zero adds nothing back.
                    valorUnitarioCalculo = valorUnitarioCalculo + (QuantidadeAnterior == decimal.Zero ? decimal.Zero : ovTXT_ValorDescontoPVCampanhaOferta.Text.ToDecimal() / QuantidadeAnterior);
                }

                // After returning from delivery information, the campaign discount is added back
                // using the current quantity instead of the previous one.
                if (voltaDasInformacoesEntrega && pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == CRM.Entidades.enums.PVTipoCampanhaOferta.DescontoPorMetaPorTipoParceiro)
                {
                    valorUnitarioCalculo = valorUnitarioCalculo + (quantidade == decimal.Zero ? decimal.Zero : ovTXT_ValorDescontoPVCampanhaOferta.Text.ToDecimal() / quantidade);
                }

                // Prices are compared after rounding to casasDecimais. For example, table 10.00
                // and computed 10.80 take this branch, giving a surcharge of 0.80 and clearing
                // every discount.
                if (Math.Round(valorUnitarioCalculo.GetValueOrDefault(), casasDecimais) > Math.Round(valorUnitarioTabelaPrecoCalculo.GetValueOrDefault(), casasDecimais))
                {
                    decimal valorAcrescimo = this.ValorAcrescimo;

                    // The surcharge field is rewritten only when the difference changed, and it is
                    // not cut.
                    if (valorAcrescimo != (valorUnitarioCalculo - valorUnitarioTabelaPrecoCalculo).GetValueOrDefault())
                    {
                        this.ValorAcrescimo = (valorUnitarioCalculo - valorUnitarioTabelaPrecoCalculo).GetValueOrDefault();
                        ovTXT_AcrescimoValor.Text = this.ValorAcrescimo.ToNumero(casasDecimais, false, false, false);
                    }

                    ovTXT_DescontoComercialPercentual.Text = string.Empty;
                    ovTXT_DescontoComercialValor.Text = string.Empty;
                    this.PercentualDescontoComercial = decimal.Zero;
                    this.ValorDescontoComercial = decimal.Zero;

                    ovTXT_DescontoIncondicionalPercentual.Text = string.Empty;
                    ovTXT_DescontoIncondicionalValor.Text = string.Empty;
                    this.ValorDescontoIncondicional = decimal.Zero;

                    // The surcharge percentage is derived from the surcharge value just stored.
                    CalcularPercentualAcrescimo();
                }
                else if (Math.Round(valorUnitarioCalculo.GetValueOrDefault(), casasDecimais) < Math.Round(valorUnitarioTabelaPrecoCalculo.GetValueOrDefault(), casasDecimais))
                {
                    // Below the table price, the difference is treated as a discount. Forcing this
                    // flag makes the maximum-discount check at the end run even if the user did
                    // not edit the discount.
                    alterouDescontoComercial = true;
                    ovTXT_AcrescimoPercentual.Text = string.Empty;
                    ovTXT_AcrescimoValor.Text = string.Empty;
                    this.ValorAcrescimo = decimal.Zero;
                    this.PercentualAcrescimo = decimal.Zero;

                    // The table's discount-type flags select the calculators, and both can run.
                    if (pvTabelaPreco.TipoDescontoPadraoComercial || pvTabelaPreco.TipoDescontoPadraoComercialOferta)
                    {
                        CalcularDescontoComercial(valorUnitarioCalculo);
                    }

                    if (pvTabelaPreco.TipoDescontoPadraoIncondicional)
                    {
                        CalcularDescontoIncondicionalValor();
                    }
                }
                else
                {
                    // When the price equals the table price, surcharge and both discounts are
                    // cleared.
                    ovTXT_AcrescimoPercentual.Text = string.Empty;
                    ovTXT_AcrescimoValor.Text = string.Empty;
                    this.ValorAcrescimo = decimal.Zero;
                    this.PercentualAcrescimo = decimal.Zero;

                    ovTXT_DescontoComercialPercentual.Text = string.Empty;
                    ovTXT_DescontoComercialValor.Text = string.Empty;
                    this.PercentualDescontoComercial = decimal.Zero;
                    this.ValorDescontoComercial = decimal.Zero;
                    this.ValorDescontoIncondicional = decimal.Zero;

                    // The commercial discount is still recomputed with the current price for the
                    // per-partner campaign, or when a commercial discount type is used with
                    // monetary values hidden.
                    if ((pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == CRM.Entidades.enums.PVTipoCampanhaOferta.DescontoPorMetaPorTipoParceiro) || ((pvTabelaPreco.TipoDescontoPadraoComercial || pvTabelaPreco.TipoDescontoPadraoComercialOferta) && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.OcultarValoresMonetarios))
                    {
                        CalcularDescontoComercial(valorUnitarioCalculo);
                    }
                    else if (Math.Round(valorUnitarioCalculo.GetValueOrDefault(), casasDecimais) < Math.Round(valorUnitarioTabelaPrecoCalculo.GetValueOrDefault(), casasDecimais))
                    {
                        CalcularDescontoComercial(null);
                    }
                }

                if (pvCampanhaOferta != null && pvCampanhaOferta.TipoCampanhaOferta == CRM.Entidades.enums.PVTipoCampanhaOferta.DescontoPorMetaPorTipoParceiro && !string.IsNullOrEmpty(ovTXT_PorcentagemDescontoPVCampanhaOferta.Text))
                {
                    // The per-partner discount is the percentage of the gross unit price times
                    // quantity. It is then taken back off per unit. For example, 10.00 at 5% for 4
                    // units gives 2.00, and the price becomes 9.50. A quantity of 0 gives 0.00 and
                    // leaves the price as it is.
                    pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor = ((valorUnitarioCalculo * (pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem / 100)) * quantidade);
                    ovTXT_ValorDescontoPVCampanhaOferta.Text = pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor.ToNumero(casasDecimais, false, false, false);

                    valorUnitarioCalculo = valorUnitarioCalculo - (quantidade == decimal.Zero ? decimal.Zero : pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor / quantidade);
                }

                // The field's decimal setting is set to 0 while the text is written and restored
                // to casasDecimais afterwards.
                ovTXT_ValorUnitarioItem.SetCasasDecimais(0);
                ovTXT_ValorUnitarioItem.Text = valorUnitarioCalculo.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao);
                ovTXT_ValorUnitarioItem.SetCasasDecimais(casasDecimais);

                // Stores the final unit price, campaign deduction included, as the starting point
                // for the next call.
                ValorUnitario = valorUnitarioCalculo.GetValueOrDefault();

                // Same cutting rule as in the no-table branch.
                decimal totalTabelaPreco = CortaValorCalculoEExibicao ? valorUnitarioCalculo.GetValueOrDefault().CortaValor(casasDecimais) * quantidade : valorUnitarioCalculo.GetValueOrDefault() * quantidade;

                if (pvPedidoItem.FreteModalidadeCobranca == CRM.Entidades.enums.PVFreteModalidade.CIF)
                {
                    totalTabelaPreco = totalTabelaPreco + valorFreteItem.GetValueOrDefault() * quantidade;
                }

                // Same per-unit freight override as in the no-table branch.
                this.valorTotalItem = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ValorUnitarioFreteNegociado == CRM.Entidades.enums.PVValorUnitárioFreteNegociado.Unitário && ovTXT_ValorFreteItem.Text != "" ? ovTXT_ValorFreteItem.Text.ToDecimal().GetValueOrDefault() * ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault() : totalTabelaPreco;
                ovTXT_ValorTotalItem.Text = valorTotalItem.ToNumero(casasDecimais, false, false, CortaValorCalculoEExibicao);

                // As in the no-table branch, the exchange quantity uses the price-based total.
                CalcularQuantidadeTroca(totalTabelaPreco);
            }


            if (calcularDescontosPrevistos)
            {
                // Expected discounts use the order's exchange-table entity and run only after the
                // price and total are written.
                await CalcularDescontosPrevistos(PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, CalculaDescontoCamapanhaOferta, false);
            }

            if (alterouDescontoComercial && configuradorGeralDePedido != null)
            {
                bool recomposicao = false;
                // A null recomposition flag counts as false; items marked for recomposition skip
                // the maximum-discount warning.
                if (pvPedidoItem.Recomposicao != null)
                {
                    recomposicao = (bool)pvPedidoItem.Recomposicao;
                }

                //Valida desconto máximo
                if (configuradorGeralDePedido.PermiteDescontoSuperiorDescontoMaximo && recomposicao == false)
                {
                    // The item's own maximum percentage is preferred, with the table item's
                    // maximum as the fallback. Zero skips the check. For example, a maximum of 15
                    // with 18 entered shows a warning but leaves the discount unchanged.
                    if (pvPedidoItem.DescontoMaximoPercentual.GetValueOrDefault(pvTabelaPrecoItem.DescontoMaximo.GetValueOrDefault()) != decimal.Zero)
                    {
                        if (ovTXT_DescontoComercialPercentual.Text.ToDecimal().GetValueOrDefault() > pvPedidoItem.DescontoMaximoPercentual.GetValueOrDefault(pvTabelaPrecoItem.DescontoMaximo.GetValueOrDefault()))
                        {
                            DroidUtils.MostraMensagem(MSG_DESCONTOMAXATRIBUIDOSUPERIORATABELA());
                        }
                    }
                }


            }

            //Verifica se a regra de condição de pagamento permite trabalhar com o produto/ tabela preço.

            await VerificaSemaforo();
            // Payment-condition price limits are validated only when a price table is shown in the
            // field.
            if (!string.IsNullOrEmpty(ovTXT_TabelaPreco.Text))
            {
                try
                {
                    await PVPedidoItemBO.ValidarItemValorUnitarioMaximoEMinimoTabelaPrecoCondicaoPagamentoAsync(PVPedidoController.pvPedido, pvPedidoItem);
                }
                catch(CRM.Regras.exception.RegraNegocioException regraEx)
                {
                    // Business-rule messages prefixed with "ALERTA|" or "INFO|" show only the text
                    // between the first and second '|'; any other message is shown whole. For
                    // example, "INFO|Price above limit" shows "Price above limit". Exceptions of
                    // other types are not caught here.
                    if (regraEx.Message.StartsWith("ALERTA|") || regraEx.Message.StartsWith("INFO|"))
                    {
                        DroidUtils.MostraMensagem(regraEx.Message.Split('|')[1]);
                    }
                    else
                    {
                        DroidUtils.MostraMensagem(regraEx.Message);
                    }
                }
            }
        }
    }
}
