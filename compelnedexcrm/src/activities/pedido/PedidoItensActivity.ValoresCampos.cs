/*
 * Shows or hides the prize (premiação) fields according to a configuration value, and copies the
 * order-item form into itemPedido with validation before it is saved. It also recomputes the
 * monetary fields when the net unit price or unit freight changes. AssociaValoresCampos is the
 * central step: it reads the ov* views and the selected produto, itemTabelaPreco, branch, harvest,
 * agent and type selections. It checks them through RegraItemPedido, validouDescontos and the
 * credit-limit rules. It returns false whenever the item must not be saved yet, and it shares the
 * RegraPedido controller state with the rest of the order screens.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Content.PM;
using Android.Widget;
using Android.Views.InputMethods;

using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using DralaTra = com.pelnedex.crm.arquitetura.cm.geral.DralaTra;

namespace com.pelnedex.crm.activities.pedido
{
    public partial class PedidoItensActivity : CRMActivity
    {
        #region Métodos de preenchimento e validação dos campos do layout

        /// <summary>
        /// 1- Exibe Campo Percentual e Valor Premiacao
        /// 2- Exibe Campo Percentual Premiacao
        /// 3- Exibe Campo Valor Premiacao
        /// </summary>
        private void controlaCamposPremiacao(bool recebePremiacao)
        {
            // A missing configuration or a null Valor counts as "0". For example, "1" shows both
            // the percentage and the value, "2" shows only the percentage, and "3" shows only the
            // value. Any other value, or recebePremiacao false, hides the whole row.
            var layoutPremiacao = (ConfiguracoesDAO.GetConfiguracao(global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.EXIBIR_PREMIACAO_ITEMPEDIDO)?.Valor) ?? "0";

            if (((layoutPremiacao == "2") || (layoutPremiacao == "1")) && recebePremiacao)
            {
                // Defaults are filled before the fields become visible. RecuperaPremiacao writes
                // only for new items, so an item being edited keeps its stored figures.
                RecuperaPremiacao();
                ovTR_Premiacao.Visibility = ViewStates.Visible;
                ovLL_PercentualPremiacao.Visibility = ViewStates.Visible;
                if (layoutPremiacao == "1")
                {
                    ovLL_ValorPremiacao.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovLL_ValorPremiacao.Visibility = ViewStates.Gone;
                    // AssociaValoresCampos parses the prize value only when this text is
                    // non-empty, so clearing it stops a hidden value from being read back into
                    // itemPedido.
                    ovTXT_ValorPremiacao.Text = null;
                }
            }
            else if ((layoutPremiacao == "3") && recebePremiacao)
            {
                RecuperaPremiacao();
                ovTR_Premiacao.Visibility = ViewStates.Visible;
                ovLL_ValorPremiacao.Visibility = ViewStates.Visible;
                ovLL_PercentualPremiacao.Visibility = ViewStates.Gone;
                // Clearing the hidden percentage keeps stale text from being read back into
                // itemPedido.percentualPremiacao when the item is saved.
                ovTXT_PercentualPremiacao.Text = null;
            }
            else
            {
                // Only the row is hidden here; the texts keep whatever they held, and
                // AssociaValoresCampos still reads both fields.
                ovTR_Premiacao.Visibility = ViewStates.Gone;
            }
        }

        private void RecuperaPremiacao()
        {
            // Only a new item takes its prize defaults from the price table item.
            if (!itemPedido.novo)
                return;

            if (itemTabelaPreco != null)
            {
                // A null percentage or value leaves the field empty instead of showing zero.
                ovTXT_PercentualPremiacao.Text = itemTabelaPreco.percentualPremiacao != null ? itemTabelaPreco.percentualPremiacao.Value.ToPercentual() : null;
                ovTXT_ValorPremiacao.Text = itemTabelaPreco.valorPremiacao != null ? String.Format(configMonetaria, "{0:C}", itemTabelaPreco.valorPremiacao.Value) : null;
            }
            else
            {
                ovTXT_PercentualPremiacao.Text = null;
                ovTXT_ValorPremiacao.Text = null;
            }
        }

        /// <summary>
        /// Returns true without touching itemPedido when the order cannot be edited. With validar
        /// false, the form, quantity, price, discount, delivery-date, item and credit checks are
        /// skipped. Even then, it still returns false on a one-shot deveSalvar skip, an empty
        /// quantity, a missing delivery branch or a past forecast date.
        /// </summary>
        private Boolean AssociaValoresCampos(bool validar = true)
        {
            if (!RegraPedido.PedidoPodeSerEditado(false))
                return true;

            if (validar)
            {
                if (!fv.Validate(FormElements))
                    return false;
                // Moves focus off the field being edited before the field-specific checks run.
                ovTL_Parent.RequestFocus();

                if (!RegraItemPedido.ValidaCampoQuantidade(ovTXT_Quantidade.Text, produto))
                {
                    ovTXT_Quantidade.RequestFocus();
                    MostrarMensagens();
                    return false;
                }

                // Only Item1 of the returned tuple, the pass flag, is used here.
                if (!RegraItemPedido.ValidaCampoValorLiquidoUnitario(ovTXT_ValorLiquidoUnitario.Text, itemTabelaPreco, RegraAtendimento.atendimento.dataInicio).Item1)
                {
                    ovTXT_ValorLiquidoUnitario.RequestFocus();
                    MostrarMensagens();
                    return false;
                }

                // validouDescontos shows its own message, so MostrarMensagens is not called on
                // this path.
                if (!validouDescontos(ovTXT_PercentualDescontoFornecedor.Text, ovTXT_PercentualDesconto.Text, ovTXT_PercentualDescontoAdicional.Text))
                {
                    return false;
                }
            }     

            // deveSalvar works as a one-shot skip: when false it is reset to true and this call
            // returns false before copying anything, so the next call goes through.
            if (!RegraPedido.deveSalvar)
            {
                RegraPedido.deveSalvar = true;
                return false;
            }

            // Product fields are copied only when a product is selected; otherwise itemPedido
            // keeps what it had. A null peso becomes 0.
            if (produto != null)
            {
                itemPedido.idProduto = produto.idProduto;
                itemPedido.codigo_produto = produto.codigo;
                itemPedido.produto = produto.descricao;
                itemPedido.sigla = produto.um_sigla;
                itemPedido.peso = produto.peso ?? 0;
                itemPedido.volume = produto.volumeCubico;
                itemPedido.TipoFrete = produto.tipoFrete;
                itemPedido.industrializado = produto.industrializado;
                itemPedido.idFilialOrigem = produto.idFilialOrigem;
            }

            // With no price table item, the ids become null and the descriptions become "". Both
            // description fields take the same itemTabelaPreco.descricao.
            itemPedido.idTabelaDePreco = itemTabelaPreco?.IDTabelaDePreco;
            itemPedido.tabelaDePreco = itemTabelaPreco?.descricao ?? "";
            itemPedido.idItemTabelaDePreco = itemTabelaPreco?.IDItemTabelaDePreco;
            itemPedido.itemTabelaDePreco = itemTabelaPreco?.descricao ?? "";
            itemPedido.valorPremiacaoItemTabelaDePreco = itemTabelaPreco?.valorPremiacao;
            itemPedido.percentualPremiacaoItemTabelaDePreco = itemTabelaPreco?.percentualPremiacao;
            itemPedido.descontoMaximo = itemTabelaPreco?.descontoMaximo;

            // Campos Item pedido
            if (string.IsNullOrEmpty(ovTXT_Quantidade.Text))
                return false;

            // By this point the product and price fields have already been written, so a later
            // false return leaves itemPedido partly updated.
            itemPedido.quantidade = ovTXT_Quantidade.Text.ToDecimal().Value;

            itemPedido.taxaPostergacaoAntecipacao = RegraPedido.taxa ?? 0;

            // When ToDecimal yields null, GetValueOrDefault turns it into 0 before ajustaValor
            // runs. The same holds for the other percentage fields below.
            itemPedido.percentualDescontoFornecedor = RegraGeral.ajustaValor(ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault());
            itemPedido.percentualDescontoAdicional = RegraGeral.ajustaValor(ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault());
            itemPedido.percentualComissao = RegraGeral.ajustaValor(ovTXT_PercentualComissao.Text.ToDecimal().GetValueOrDefault());

            // The commission value is parsed with the configured currency format and rounded to
            // its decimal digits. Empty text leaves the previous valorComissao unchanged.
            if (!string.IsNullOrEmpty(ovTXT_ValorComissao.Text))
                itemPedido.valorComissao = RegraGeral.ajustaValor(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorComissao.Text, configMonetaria), configMonetaria.CurrencyDecimalDigits);

            itemPedido.percentualPremiacao = RegraGeral.ajustaValor(ovTXT_PercentualPremiacao.Text.ToDecimal().GetValueOrDefault());
            if (!string.IsNullOrEmpty(ovTXT_ValorPremiacao.Text))
                itemPedido.valorPremiacao = RegraGeral.ajustaValor(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorPremiacao.Text, configMonetaria), configMonetaria.CurrencyDecimalDigits);

            itemPedido.observacao = ovTXT_Observacao.Text;

            itemPedido.percentualDescontoPontualidade = RegraGeral.ajustaValor(ovTXT_PercentualDescontoPontualidade.Text.ToDecimal().GetValueOrDefault());

            // An idFilial of -1 means no branch was chosen; the harvest and agent blocks below use
            // the same -1 sentinel.
            if (filialDeEntrega != null && filialDeEntrega.idFilial != -1)
            {
                // The branch is stored on the shared controller item, and itemPedido then reads
                // its id and description back from there.
                RegraPedido.regraPedidoControle.item.dataFilialEntrega = filialDeEntrega;

                itemPedido.idFilialEntrega = RegraPedido.regraPedidoControle.item.dataFilialEntrega.idFilial;
                itemPedido.filialEntrega = RegraPedido.regraPedidoControle.item.dataFilialEntrega.descricao;
            }
            else
            {
                // Without a branch, VerificaDataEntrega decides whether the item may go on. If
                // not, the message is only queued with AddMensagemValidacao and this method does
                // not display it.
                if (!itemPedidoDAO.VerificaDataEntrega(this.itemPedido))
                {
                    RegraGeral.AddMensagemValidacao(GetString(Resource.String.filial_de_entrega_nao_definida));
                    return false;
                }
                RegraPedido.regraPedidoControle.item.dataFilialEntrega = null;
                itemPedido.idFilialEntrega = -1;
                itemPedido.filialEntrega = null;
            }

            // Datas
            itemPedido.dataEntrega = ovTXT_DataDeEntrega.Text.ParseDateTime();

            if (safra != null && safra.idSafra != -1)
            {
                itemPedido.idSafra = safra.idSafra;
                itemPedido.safra = safra.descricao;
            }
            else
            {
                itemPedido.idSafra = null;
                itemPedido.safra = null;
            }

            if (agente != null && agente.idAgente != -1)
            {
                itemPedido.idAgente = agente.idAgente;
                itemPedido.agente = agente.nome;
            }
            else
            {
                itemPedido.idAgente = null;
                itemPedido.agente = null;
            }

            if (!String.IsNullOrEmpty(ovTXT_DataPrevisaoDeEntrega.Text))
            {
                // A forecast date earlier than today is rejected even when validar is false. For
                // example, with today the 10th, the 9th fails and the 10th passes.
                DateTime? data = ovTXT_DataPrevisaoDeEntrega.Text.ParseDateTime();

                if (data.HasValue && data.GetValueOrDefault() < DateTime.Today)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.data_maior_que_hoje, DCMessagePosition.BOTTOM);

                    return false;
                }
            }

            // Imprescindiveis
            if (tipoDeVenda != null && ovTR_TipoDeVenda.Visibility == ViewStates.Visible)
                itemPedido.IDTipoDeVenda = tipoDeVenda.IdTipoDeVenda;
            else if (itemPedido.IDTipoDeVenda != null)
                itemPedido.IDTipoDeVenda = null;

            // Each optional selection, like the sale type just above, is stored only while its row
            // is visible. A hidden row clears any id stored earlier, so the value is dropped on
            // save.
            if (!String.IsNullOrEmpty(ovTXT_DataPrevisaoDeEntrega.Text) && ovTR_DataPrevisaoEntrega.Visibility == ViewStates.Visible)
                itemPedido.DataPrevisaoEntrega = ovTXT_DataPrevisaoDeEntrega.Text.ParseDateTime();
            else if (itemPedido.DataPrevisaoEntrega != null)
                itemPedido.DataPrevisaoEntrega = null;

            if (tipoDeOrdem != null && ovTR_TipoDeOrdem.Visibility == ViewStates.Visible)
                itemPedido.IDTipoDeOrdem = tipoDeOrdem.IdTipoDeOrdem;
            else if (itemPedido.IDTipoDeOrdem != null)
                itemPedido.IDTipoDeOrdem = null;

            // The professional's name and project number are kept or cleared together with the
            // professional type.
            if (tipoDeProfissional != null && ovTR_TipoDeProfissional.Visibility == ViewStates.Visible)
            {
                itemPedido.IDTipoDeProfissional = tipoDeProfissional.IdTipoDeProfissional;
                itemPedido.NomeDoProfissional = ovTXT_NomeDoProfissional.Text;
                itemPedido.NumeroDoProjeto = ovTXT_NumeroDoProjeto.Text;
            }
            else if (itemPedido.IDTipoDeProfissional != null)
            {
                itemPedido.IDTipoDeProfissional = null;
                itemPedido.NomeDoProfissional = null;
                itemPedido.NumeroDoProjeto = null;
            }

            if (tipoDePagamento != null && ovTR_TipoDePagamento.Visibility == ViewStates.Visible)
                itemPedido.IDTipoDePagamento = tipoDePagamento.IdTipoDePagamento;
            else if (itemPedido.IDTipoDePagamento != null)
                itemPedido.IDTipoDePagamento = null;

            // The delivery-date rule takes itemPedido itself, so it runs only after all the dates
            // and selections have been copied.
            if (validar && !RegraItemPedido.ValidaDataEntregaItemPedido(itemPedido))
            {
                MostrarMensagens();
                return false;
            }

            itemPedido.ReceituarioAgronomico = ovTXT_ReceituarioAgronomico.Text;

            itemPedido.valorComissaoAgente = null;
            // A zero or negative amount leaves valorComissaoAgente at the null set just above.
            var valorComissaoAgente = RegraGeral.ajustaValor(ovTXT_ValorComissaoAgente.Text.ToDecimal().GetValueOrDefault());
            if (valorComissaoAgente > 0)
                itemPedido.valorComissaoAgente = valorComissaoAgente;

            // An id of -1 marks an item with no id yet; the first call takes one from
            // getNextID("ITEMPEDIDO"). Later calls, including retries after a failed check below,
            // reuse it.
            itemPedido.idItemPedido = itemPedido.idItemPedido == -1 ? DralaTra.getInstance().getNextID("ITEMPEDIDO") : itemPedido.idItemPedido;

            if (validar)
            {

                if (!RegraItemPedido.ValidaItemPedido(itemPedido, null))
                {
                    MostrarMensagens();
                    return false;
                }

                // Valida limite de crédito
                if (!RegraItemPedido.ValidaLimiteDeCredito(itemPedido))
                {
                    // The order is flagged as blocked by credit limit before deciding whether the
                    // item itself is refused.
                    RegraPedido.regraPedidoControle.bloqueadoPorLimiteDeCredito = true;
                
                    bool limiteDeCreditoBloqueia = false;
                
                    try
                    {
                        // A missing parameter counts as "0", and any exception leaves the flag
                        // false, so only the exact value "1" blocks the item.
                        limiteDeCreditoBloqueia = (DCParametro.getParameterValue("LIMITECREDITO_BLOQUEIA_ITEMPEDIDO") ?? "0").Equals("1");
                    }
                    catch { }
                
                    if (limiteDeCreditoBloqueia)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.risco_operacional_nao_permite_efetuar_esta_operacao, DCMessagePosition.BOTTOM);
                        return false;
                    }

                    // If the order is already blocked, the item is accepted as it is.
                    if (RegraPedido.pedido.bloqueado)
                        return true;

                    // This call returns false whatever the user answers; the confirm callback only
                    // blocks the order and does not save the item.
                    abreConfirmacao(Resource.String.confirmar_resgatar, Resource.String.deseja_bloquear_o_pedido, (s , a) =>
                    {
                        RegraPedido.BloquearPedido();
                    } , null, false , false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs only when deveValidarDescontos is set, and then needs itemTabelaPreco to be
        /// non-null. It works out the discount implied by the list price and the net unit price,
        /// and requires the three typed percentages to add up to it. Both sides are formatted as
        /// currency, so they match after rounding to the currency digits. For example, a computed
        /// 12.5 against 5 + 5 + 2.5 passes. A computed value of 0 or less skips the check.
        /// </summary>
        public Boolean validouDescontos(string percentualdescontoFornecedorTxt, string percentualdescontoAlcadaTxt, string percentualdescontoAdicionalTxt)
        {
            if (deveValidarDescontos)
            {
                var percentualdescontoFornecedor = ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault();
                var percentualdescontoAlcada = ovTXT_PercentualDesconto.Text.ToDecimal().GetValueOrDefault();
                var percentualdescontoAdicional = ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault();

                var percentualCalculodAlcada = RegraItemPedido.CalcularPercentualDescontoAlcada(itemTabelaPreco.preco, ovTXT_ValorLiquidoUnitario.Text.ToDecimal().GetValueOrDefault());
                var percentualInformado = percentualdescontoFornecedor + percentualdescontoAlcada + percentualdescontoAdicional;

                if(percentualCalculodAlcada > 0)
                {
                    if (!String.Format(configMonetaria, "{0:C}", percentualCalculodAlcada).Equals(String.Format(configMonetaria, "{0:C}", percentualInformado)))
                    {
                        DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.desconto_altera_preco_descontadoalcada), String.Format(configMonetaria, "{0:C}", percentualCalculodAlcada)), DCMessagePosition.BOTTOM);
                        return false;
                    }                   
                }
            }

            return true;
        }

        /// <summary>
        /// Recomputes every value from the current texts and writes the results back. The
        /// postergação field receives valorLiquidoUnitario, and the net field receives that amount
        /// minus the unit discount. The commission is computed last because it reads the total text
        /// written just before it.
        /// </summary>
        private void atualizaValoresParaValorLiquidoUnitario()
        {
            var valores = RegraItemPedido.AtualizaValoresParaValorLiquidoUnitario(ovTXT_Quantidade.Text, ovTXT_ValorLiquidoUnitario.Text,
                                ovTXT_PercentualDesconto.Text, ovTXT_ValorFreteUnitario.Text, ovTXT_ValorPostergacaoAntecipacao.Text, itemTabelaPreco);

            ovTXT_ValorPostergacaoAntecipacao.Text = String.Format(configMonetaria, "{0:C}", valores.valorLiquidoUnitario);
            ovTXT_ValorLiquidoUnitario.Text = String.Format(configMonetaria, "{0:C}", (valores.valorLiquidoUnitario - valores.valorDescontoUnitario));
            ovTXT_PercentualDesconto.Text = valores.percentualDesconto.ToPercentual();

            ovTXT_PercentualDescontoFornecedor.Text = valores.percentualDescontoFornecedor.ToPercentual();
            ovTXT_PercentualDescontoAdicional.Text = valores.percentualDescontoAdicional.ToPercentual();

            ovTXT_ValorDesconto.Text = String.Format(configMonetaria, "{0:C}", valores.valorDesconto);
            ovTXT_SubTotal.Text = String.Format(configMonetaria, "{0:C}", valores.totalSemDesconto);
            ovTXT_Total.Text = String.Format(configMonetaria, "{0:C}", valores.total);

            ovTXT_ValorComissao.Text = RegraItemPedido.CalculaValorComissao(ovTXT_Total.Text, ovTXT_PercentualComissao.Text);
        }

        /// <summary>
        /// Uses the same calculation as the net-price update. Here the net field shows the amount
        /// minus the unit freight, and the postergação, supplier and additional percentages are
        /// left untouched. The commission again reads the freshly written total.
        /// </summary>
        private void atualizaValoresParaValorFreteUnitario()
        {
            var valores = RegraItemPedido.AtualizaValoresParaValorLiquidoUnitario(ovTXT_Quantidade.Text, ovTXT_ValorLiquidoUnitario.Text, ovTXT_PercentualDesconto.Text,
                                                                                  ovTXT_ValorFreteUnitario.Text, ovTXT_ValorPostergacaoAntecipacao.Text, itemTabelaPreco);

            ovTXT_ValorLiquidoUnitario.Text = String.Format(configMonetaria, "{0:C}", (valores.valorLiquidoUnitario - valores.valorFreteUnitario));
            ovTXT_PercentualDesconto.Text = valores.percentualDesconto.ToPercentual();
            ovTXT_ValorDesconto.Text = String.Format(configMonetaria, "{0:C}", valores.valorDesconto);
            ovTXT_SubTotal.Text = String.Format(configMonetaria, "{0:C}", valores.totalSemDesconto);
            ovTXT_Total.Text = String.Format(configMonetaria, "{0:C}", valores.total);

            ovTXT_ValorComissao.Text = RegraItemPedido.CalculaValorComissao(ovTXT_Total.Text, ovTXT_PercentualComissao.Text);
        }

        /// <summary>
        /// On failure it only displays the queued messages; it changes no field and returns nothing
        /// to the caller.
        /// </summary>
        public void validaCampoPercentualDesconto()
        {
            if (!RegraItemPedido.ValidaCampoPercentualDesconto(itemTabelaPreco
                                                , ovTXT_PercentualDesconto.Text
                                                , ovTXT_PercentualDescontoFornecedor.Text
                                                , ovTXT_PercentualDescontoAdicional.Text
                                                , ovTXT_PercentualDescontoPontualidade.Text))
            {
                MostrarMensagens();
                return;
            }
        }

        #endregion
    }
}
