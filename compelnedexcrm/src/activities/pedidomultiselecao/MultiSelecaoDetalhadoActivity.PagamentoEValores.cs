/*
 * Drives the payment and value inputs of the detailed multi-selection item screen. It opens
 * pickers for date, bank, financing modality, packaging and payment condition. It also reacts to
 * edits of price, quantity, discount and exchange-percentage fields. Every picker first claims the
 * shared isDialogOpen flag, so only one selection dialog can be open, and each confirm or cancel
 * callback releases it. Choosing a different payment condition recomputes the per-unit
 * postponement and freight, then the net unit price, before discounts are reapplied. Price,
 * quantity and discount edits compare the text captured on focus with the text on focus loss, and
 * recalculate only when it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.precoestoque;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.bancocooperativa;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.faixaprecofrete;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using Refractored.Controls;

using Microcharts;
using System.Net.Http;
using com.pelnedex.crm.domain.consulta;
using Newtonsoft.Json;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.repository.modalidadefinanciamento;
using com.pelnedex.crm.domain.banco;
using com.pelnedex.crm.domain.modalidadefinanciamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;
using CRM.DAO;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.faixaprecofrete;
using Java.Lang;
using com.pelnedex.crm.utils.componentes;
using Android.Graphics.Drawables;
using CRM.DAO.SQLite;
using ModalidadeFinanciamento = com.pelnedex.crm.domain.modalidadefinanciamento.ModalidadeFinanciamento;
using CondicaoDePagamento = com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento;
using FaixaPrecoFrete = com.pelnedex.crm.domain.faixaprecofrete.FaixaPrecoFrete;
using BancoCooperativa = com.pelnedex.crm.domain.banco.BancoCooperativa;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        public static event EventHandler<bool> habilitaBotaoAbrirDetalhadoActivityEvent = (a, b) => { };
        public static event EventHandler<ValoresLista> atualizaValoresListagemActivityEvent = (a, b) => { };
        /// <summary>
        /// Static, so the value is shared by every instance of this activity and outlives any
        /// single screen.
        /// </summary>
        public static bool registrosAlterados = false;

        /// <summary>
        /// Static reference to the repository singleton, taken once when the class is first used.
        /// </summary>
        private static CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;

        /// <summary>
        /// Opens a date picker seeded with the field's current date, or with the app's current date
        /// when the field does not parse. The dialog is not cancelable, so OK and Clear are the
        /// only ways to close it and release isDialogOpen.
        /// </summary>
        private void TextClickData(object sender, EventArgs e)
        {
            if (!isDialogOpen)
            {
                isDialogOpen = true;
                CustomFormEditText editText = (CustomFormEditText)sender;

                // ParseDateTime yields null for empty or invalid text, which falls back to
                // Contexto's current date and time.
                DateTime data = ((EditText)sender).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                DatePickerDialog dataPicker = new DatePickerDialog(this, (picker, arg) =>
                {
                    data = arg.Date;
                }, data.Year, data.Month - 1, data.Day);

                dataPicker.SetCancelable(false);
                dataPicker.SetButton(GetString(Resource.String.ok), (s1, s2) =>
                {
                    // Reads the picker's own date rather than the local variable set in the
                    // date-set callback.
                    editText.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                    isDialogOpen = false;
                });
                dataPicker.SetButton2(GetString(Resource.String.limpar), (s1, s2) =>
                {
                    // Clear leaves the field empty rather than resetting it to a default date.
                    editText.Text = "";
                    isDialogOpen = false;
                });

                dataPicker.Show();
            }
        }

        /// <summary>
        /// Loads the cooperative banks while the tapped field shows the load. It then opens a list
        /// popup, and the chosen bank is kept in bancoCooperativa and its code is written to the
        /// field.
        /// </summary>
        private async void TextClickBanco(object sender, EventArgs e)
        {
            if (!isDialogOpen)
            {
                // The flag is set before the await, so a second tap during the load is ignored
                // instead of stacking another popup.
                isDialogOpen = true;
                CustomFormEditText editText = (CustomFormEditText)sender;
                List<BancoCooperativa> bancoCooperativas = await DroidUtils.EditTextTask(async () => await BancoCooperativaRepository.Instance.findBancoCooperativasAsync(), (EditText)sender);
                abreSeletorPopup(Resource.Layout.custom_dialog_list_item, bancoCooperativas, (View)sender, (s1, e1) =>
                {
                    bancoCooperativa = ObjectTypeHelper.Cast<BancoCooperativa>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((TextView)sender).Text = bancoCooperativa.codigo;
                    editText.Text = bancoCooperativa.codigo;
                    isDialogOpen = false;
                }, () => DBNull.Value, (s1, e1) =>
                {
                    // Dismissing the popup without a choice leaves the previous bank and text
                    // untouched.
                    isDialogOpen = false;
                }
                        );
            }
        }

        /// <summary>
        /// Same flow as the bank picker, but the chosen modality is stored in
        /// modalidadeFinanciamento and its description is shown.
        /// </summary>
        private async void TextClickModalidadeFinanciamento(object sender, EventArgs e)
        {
            if (!isDialogOpen)
            {
                isDialogOpen = true;
                CustomFormEditText editText = (CustomFormEditText)sender;
                List<ModalidadeFinanciamento> modalidadeFinanciamentos = await DroidUtils.EditTextTask(async () => await ModalidadeFinanciamentoRepository.Instance.findModalidadeFinanciamentoAsync(), (EditText)sender);
                abreSeletorPopup(Resource.Layout.custom_dialog_list_item, modalidadeFinanciamentos, (View)sender, (s1, e1) =>
                {
                    modalidadeFinanciamento = ObjectTypeHelper.Cast<ModalidadeFinanciamento>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((TextView)sender).Text = modalidadeFinanciamento.descricao;
                    editText.Text = modalidadeFinanciamento.descricao;
                    isDialogOpen = false;
                }, () => DBNull.Value, (s1, e1) =>
                {
                    isDialogOpen = false;
                }
                        );
            }
        }

        /// <summary>
        /// Opens the price and stock lookup for the current product and payment condition. It does
        /// not touch isDialogOpen, so it can run while another picker is open.
        /// </summary>
        private async void TextClickDialogEstoque(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ConsultaPrecoEstoqueActivity));
            intent.PutExtra("idCondicaoDePagamento", idCondicaoDePagamento);
            intent.PutExtra("idProduto", itemPedidoMultiSelecao.idProduto);
            // A missing price table is sent as -1, so the extra is always a plain integer.
            intent.PutExtra("idTabelaDePreco", itemPedidoMultiSelecao.idTabelaDePreco ?? -1);
            DroidUtils.AbreActivity(intent);
        }

        private partial class ButtonListener : Java.Lang.Object, View.IOnClickListener
        {
            global::com.pelnedex.crm.domain.pedido.ItemPedidoMultiSelecao item;
            MultiSelecaoDetalhadoActivity context;
            Dialog dialog;

            /// <summary>
            /// With this constructor item stays null; only the second one sets it.
            /// </summary>
            public ButtonListener(MultiSelecaoDetalhadoActivity context) { this.context = context; }
            public ButtonListener(MultiSelecaoDetalhadoActivity context, global::com.pelnedex.crm.domain.pedido.ItemPedidoMultiSelecao item) { this.context = context; this.item = item; }
        }

        /// <summary>
        /// Match an ItemTabelaPreco against the activity's current price-table item id; the second
        /// predicate also requires the current payment condition.
        /// </summary>
        bool ItemTabelaPrecoAtual(ItemTabelaPreco s) => s.IDItemTabelaDePreco == this.idItemTabelaDePreco;
        bool ItemTabelaPrecoECondicaoAtual(ItemTabelaPreco s) => s.IDItemTabelaDePreco == this.idItemTabelaDePreco && s.idCondicaoDePagamento == this.idCondicaoDePagamento;

        private void ItemClickEmbalagem(object s1, AdapterView.ItemClickEventArgs e1)
        {
            // The popup's adapter item is cast to Embalagem and kept in the Embalagem property,
            // and its description goes into the field.
            Embalagem = ObjectTypeHelper.Cast<Embalagem>(e1.Parent.GetItemAtPosition(e1.Position));
            ovTXT_Embalagem.Text = Embalagem.Descricao;
            isDialogOpen = false;
        }

        private void CancelaDialogEmbalagem(object s1, DialogClickEventArgs e1)
        {
            isDialogOpen = false;
        }

        /// <summary>
        /// Opens the list of active packagings linked to branches; ItemClickEmbalagem takes the
        /// pick and CancelaDialogEmbalagem frees the dialog flag when it is closed.
        /// </summary>
        private async void TextClickEmbalagem(object sender, EventArgs e)
        {
            if (!isDialogOpen)
            {
                isDialogOpen = true;
                List<Embalagem> embalagens = await DroidUtils.EditTextTask(async () => await new global::CRM.Regras.regras.EmbalagemBO().GetEmbalagensAtivasEVinculadasAFiliaisAsync(), (EditText)sender);
                // The type argument is written out because a bare null callback leaves nothing to
                // infer it from.
                abreSeletorPopup<DBNull>(Resource.String.multiselecao_embalagem, embalagens, (View)sender, ItemClickEmbalagem, null, CancelaDialogEmbalagem);
            }
        }

        /// <summary>
        /// Lists only the payment conditions valid for the order's start date, billing location,
        /// price table, delivery branch and product. A pick that changes the condition rebuilds
        /// postponement, freight and the net unit price.
        /// </summary>
        private async void TextClickCondicaoDePagamento(object sender, EventArgs e)
        {
            if (!isDialogOpen)
            {
                isDialogOpen = true;
                CustomFormEditText editText = (CustomFormEditText)sender;
                List<CondicaoDePagamento> condicaoDePagamentos = await DroidUtils.EditTextTask(async () => await SeletorRepository.findCondicaoDePagamentoPorTabelaPrecoAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento, itemTabelaDePreco.IDTabelaDePreco, filialDeEntrega.idFilial, itemTabelaDePreco.idProduto), (EditText)sender);

                abreSeletorPopup(Resource.Layout.custom_dialog_list_item, condicaoDePagamentos, (View)sender, (s1, e1) =>
                {
                    // The previous id is captured before the field is overwritten, so the change
                    // check below can compare old and new.
                    var idCondicaoPagamento = condicaoDePagamento?.idCondicaoPagamento;

                    condicaoDePagamento = ObjectTypeHelper.Cast<CondicaoDePagamento>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((TextView)sender).Text = condicaoDePagamento.descricao;
                    ExibeCamposFinanciamento(condicaoDePagamento.financiamentoObrigatorio);

                    // Reselecting the same condition, or a condition with a non-positive id, skips
                    // the whole recalculation and keeps the existing postponement, freight and net
                    // values.
                    if (condicaoDePagamento.idCondicaoPagamento > 0 && idCondicaoPagamento != condicaoDePagamento.idCondicaoPagamento)
                    {
                        var CondicaoDependente = CondicaoDePagamentoRepository.Instance.GetPostergacaoAntecipacao(condicaoDePagamento.idCondicaoPagamento, itemTabelaDePreco.idProduto);
                        if (CondicaoDependente != null && !CondicaoDependente.calculoCompostoPostergacao && !CondicaoDependente.CalculoPostergacaoNaoCalcula)
                        {
                            if (CondicaoDependente.CalculoPostergacaoNaoCalcula || CondicaoDependente.calculoCompostoPostergacao)
                            {
                                itemPedidoMultiSelecao.TaxaPostergacao = 0;
                                itemPedidoMultiSelecao.ValorPostergacaoUnitario = 0;
                            }
                            else
                            {
                                // Rate precedence is condition, then class, then general. When all
                                // three are null, TaxaPostergacao keeps whatever value it already
                                // had.
                                if (CondicaoDependente.acrescimoPostergacaoCondicao != null)
                                {
                                    itemPedidoMultiSelecao.TaxaPostergacao = CondicaoDependente.acrescimoPostergacaoCondicao;
                                }
                                else if (CondicaoDependente.acrescimoPostergacaoClasse != null)
                                {
                                    itemPedidoMultiSelecao.TaxaPostergacao = CondicaoDependente.acrescimoPostergacaoClasse;
                                }
                                else if (CondicaoDependente.acrescimoPostergacao != null)
                                {
                                    itemPedidoMultiSelecao.TaxaPostergacao = CondicaoDependente.acrescimoPostergacao;
                                }

                                var mediadiasvencimento = CondicaoDePagamentoRepository.Instance.GetMediaDiasVencimento(condicaoDePagamento.idCondicaoPagamento);
                                var taxaPostergacaoTemp = itemPedidoMultiSelecao.TaxaPostergacao.GetValueOrDefault();
                                // The average days to due date become months. For example, 45 days
                                // gives 1.5.
                                decimal diaprazomescondicaoacrescimopostergacao = Convert.ToDecimal(mediadiasvencimento / Convert.ToDecimal(30));
                                // Compounds the monthly rate over those months, rounds the factor
                                // to 4 places and applies it to the table price. For example, a 2%
                                // rate over 1.5 months gives 1.02^1.5 = 1.030149, rounded to
                                // 1.0301. That is 3.01%, so a price of 100 yields 3.01 per unit.
                                decimal valorpostergacao = (System.Math.Round(Convert.ToDecimal(System.Math.Pow(Convert.ToDouble(Convert.ToDecimal((taxaPostergacaoTemp / 100) + 1)), Convert.ToDouble(diaprazomescondicaoacrescimopostergacao))), 4) - 1) * 100 * (itemTabelaDePreco.preco / Convert.ToDecimal(100));
                                itemPedidoMultiSelecao.ValorPostergacaoUnitario = valorpostergacao;

                            }
                        }

                        else
                        {
                            // Without a postponement record, or when either calculation flag is
                            // set, postponement is zeroed.
                            itemPedidoMultiSelecao.TaxaPostergacao = 0;
                            itemPedidoMultiSelecao.ValorPostergacaoUnitario = 0;
                        }


                        // Freight is only rebuilt when freight is enabled and the order has a
                        // positive delivery distance. Otherwise ValorFreteUnitario keeps its
                        // previous value.
                        if (habilitarFrete)
                        {
                            if (RegraPedidoMultiSelecao.pedidoMultiSelecao.DistanciaEntrega.GetValueOrDefault() > 0)
                            {
                                FaixaPrecoFrete faixaPrecoFrete = FaixaPrecoFreteRepository.Instance.findFaixaPrecoFretePorDistanciaLimitada(condicaoDePagamento.idCondicaoPagamento, itemTabelaDePreco.IDTabelaDePreco);
                                if (faixaPrecoFrete != null)
                                {
                                    global::com.pelnedex.crm.domain.produto.Produto produto = ProdutoRepository.Instance.GetPorID(itemTabelaDePreco.idProduto);

                                    // Only products whose tipoFrete equals 9 get distance-based
                                    // freight; any other product, or a missing product, gets zero.
                                    if (produto != null && produto.tipoFrete == 9)
                                    {
                                        // Charges the band price once per whole ValorFinal
                                        // contained in the distance, so ValorFinal must be set and
                                        // nonzero. For example, a distance of 125 with a
                                        // ValorFinal of 50 gives Truncate(2.5) = 2, and a band
                                        // price of 0.50 yields 1.00.
                                        itemPedidoMultiSelecao.ValorFreteUnitario = faixaPrecoFrete.preco * System.Math.Truncate(RegraPedidoMultiSelecao.pedidoMultiSelecao.DistanciaEntrega.Value / faixaPrecoFrete.ValorFinal.Value);
                                    }
                                    else
                                    {
                                        itemPedidoMultiSelecao.ValorFreteUnitario = 0;
                                    }
                                }
                                else
                                    itemPedidoMultiSelecao.ValorFreteUnitario = 0;
                            }
                        }

                        // The net unit price is rebuilt from scratch as table price plus
                        // postponement plus freight, with nulls counted as zero.
                        itemPedidoMultiSelecao.valorLiquidoUnitario = itemTabelaDePreco.preco + itemPedidoMultiSelecao.ValorPostergacaoUnitario.GetValueOrDefault() + itemPedidoMultiSelecao.ValorFreteUnitario.GetValueOrDefault();
                        // Passes false here, while the manual price edit passes true.
                        RecalculaDescontos(false);
                    }

                    editText.Text = condicaoDePagamento.descricao;
                    isDialogOpen = false;
                    // The payment-type row visibility is read after
                    // VerificaConfigCondicaoDePagamento runs.
                    VerificaConfigCondicaoDePagamento();

                    ovLL_TipoPagamento.Visibility = tipoDePagamentoVisivel ? ViewStates.Visible : ViewStates.Gone;
                }, () => DBNull.Value, (s1, e1) =>
                {
                    isDialogOpen = false;
                }
                        );
            }
        }


        /// <summary>
        /// valorAtual is a single field shared with the quantity and discount handlers. This works
        /// because only one field holds focus at a time, and the value is captured on gaining focus
        /// and compared on losing it.
        /// </summary>
        private void FocusChangePreco(object sender, View.FocusChangeEventArgs e)
        {
            var text = (EditText)sender;
            if (e.HasFocus)
            {
                valorAtual = text.Text;

            }
            else if (!valorAtual.Equals(text.Text))
            {
                // The typed price becomes the manual base. With alterouPrecoManualmente set,
                // CalcularPercentualDescontos returns it whenever all discounts are zero.
                valorUnitarioReal = text.Text;
                alterouPrecoManualmente = true;
                RecalculaDescontos(true);
                CalcularTotal();
                var valor = Convert.ToDecimal(string.IsNullOrEmpty(text.Text) ? "0" : text.Text);

                var precotext = string.Format(configMonetaria, "{0:C}", valor);
            }
        }

        /// <summary>
        /// Masks the price as digits with a decimal comma while typing. The handler detaches itself
        /// before writing Text, because the write would otherwise fire this handler again, and it
        /// reattaches on both exit paths.
        /// </summary>
        private void TextChangedPreco(object sender, Android.Text.TextChangedEventArgs e)
        {
            var text = (EditText)sender;
            text.TextChanged -= TextChangedPreco;
            var numDigits = configMonetaria.CurrencyDecimalDigits;
            // Separators are stripped so only digits remain, and then they are placed again from
            // scratch.
            var newText = text.Text.Replace(".", "").Replace(",", "");
            // With 2 decimal digits, "01234" (longer than 4) loses its leading zero and becomes
            // "1234".
            if (newText.Length > numDigits + 2 && newText.Substring(0, 1) == "0")
                newText = newText.Substring(1, newText.Length - 1);

            // With 2 decimal digits, rePattern0 is "0000" and rePatternEmpty is "00". These, like
            // "0" and empty text, clear the field.
            var rePattern0 = new string('0', numDigits + 1).Insert(0, "0");
            var rePatternEmpty = new string('0', numDigits);
            if (string.IsNullOrEmpty(newText) || newText.Equals("0") || newText.Equals(rePattern0) || newText.Equals(rePatternEmpty))
            {
                text.Text = string.Empty;
                text.TextChanged += TextChangedPreco;
                return;
            }

            var formattedString = new Java.Lang.StringBuilder(newText);
            // Short input is left-padded to the decimal width. With 2 digits, "5" becomes "05" and
            // then "0,05".
            if (formattedString.ToString().Length <= numDigits)
            {
                for (var i = numDigits - (formattedString.ToString().Length); i >= 1; i--)
                    formattedString.Insert(0, "0");
                formattedString.Insert(0, ",").Insert(0, "0");
            }
            else if (formattedString.ToString().Length < 4 + numDigits)
            {
                // Up to three integer digits only get the comma, so "12345" becomes "123,45".
                formattedString.Insert(formattedString.ToString().Length - numDigits, ",");
            }
            else
            {
                // Longer input gets the comma and then a single dot, counted from the end.
                // "123456" becomes "1234,56" and then "1.234,56"; only one dot is ever inserted.
                formattedString.Insert(formattedString.ToString().Length - numDigits, ",");
                formattedString.Insert(formattedString.ToString().Length - (4 + numDigits), ".");
            }
            text.Text = formattedString.ToString();
            text.TextChanged += TextChangedPreco;
            // The caret is moved to the end because replacing Text resets it.
            text.SetSelection(text.Text.Length);
            CalcularTotal();
        }

        private void CheckedChangeTroca(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Unchecking hides the percentage row and clears it, so a hidden value does not stay
            // in the field.
            ovLL_PercentualTroca.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;

            if (e.IsChecked)
                ovTXT_PercentualTroca.RequestFocus();
            else
                ovTXT_PercentualTroca.Text = null;
        }

        /// <summary>
        /// Recomputes the total on every keystroke, unlike the focus handlers that wait for focus
        /// loss.
        /// </summary>
        private void TextChangedPercentual(object sender, Android.Text.TextChangedEventArgs e)
        {
            CalcularTotal();
        }

        private void TextChangedQuantidade(object sender, Android.Text.TextChangedEventArgs e)
        {
            CalcularTotal();
        }

        private void FocusChangeQuantidade(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            else if (!valorAtual.Equals(((EditText)sender).Text))
            {
                // Empty or unparseable quantity counts as zero and is replaced by the product's
                // fraction quantity before values are recomputed.
                if ((((EditText)sender).Text).ToDecimal().GetValueOrDefault() == 0)
                {
                    ((EditText)sender).Text = itemPedidoMultiSelecao.quantidadeFracaoProduto.ToString();
                }
                AtualizaValoresParaQuantidade();
                MostrarMensagens();
                CalcularTotal();
            }
        }

        private void FocusChangePercentualDesconto(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }
            else if (!valorAtual.Equals(((EditText)sender).Text))
            {
                // Discounts are applied only when the field loses focus with a changed value, not
                // on each keystroke.
                AtualizaValoresParaDescontos();
                MostrarMensagens();
                CalcularTotal();
            }
        }

        /// <summary>
        /// Hiding the financing fields does not clear their contents. Showing them moves focus to
        /// the percentage field.
        /// </summary>
        private void ExibeCamposFinanciamento(bool exibir)
        {
            if (exibir)
            {
                ovLL_PercentualFinanciamento.Visibility = ViewStates.Visible;
                ovLL_Banco.Visibility = ViewStates.Visible;
                ovLL_ModalidadeFinanciamento.Visibility = ViewStates.Visible;
                ovLL_PercentualFinanciamento.RequestFocus();
            }
            else
            {
                ovLL_PercentualFinanciamento.Visibility = ViewStates.Gone;
                ovLL_Banco.Visibility = ViewStates.Gone;
                ovLL_ModalidadeFinanciamento.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The base back handling runs only after the listing variables have been updated, so the
        /// screen stays open until that await finishes.
        /// </summary>
        public override async void OnBackPressed()
        {
            await AtualizaVariaveisListagem();
            base.OnBackPressed();
        }

        /// <summary>
        /// Atualiza os valores de quantidade quando é alterado no componente do multiselecao
        /// </summary>
        private bool AtualizaValoresParaQuantidade()
        {
            // An empty quantity is reset to 1 before the rule runs.
            if (ovTXT_Quantidade.Text.IsNullOrEmpty())
            {
                ovTXT_Quantidade.Text = "1";
            }

            // The rule receives "0" for two of its values and a throwaway Produto that carries
            // only the fraction quantity. Only the first item of the returned tuple is used.
            var valores = RegraItemPedido.AtualizaValoresParaQuantidade(ovTXT_Quantidade.Text, valorUnitarioReal, "0", "0", new global::com.pelnedex.crm.domain.produto.Produto()
            {
                quantidadeFracao = itemPedidoMultiSelecao.quantidadeFracaoProduto
            }, itemTabelaDePreco);

            MostrarMensagens();
            return valores.Item1;
        }

        /// <summary>
        /// Atualiza os valores de desconto quando é alterado no componente do multiselecao
        /// </summary>
        private bool AtualizaValoresParaDescontos()
        {
            // Fields that do not parse count as zero discount. The manual price is passed so it
            // can win when no discount applies.
            decimal precoLiquido = CalcularPercentualDescontos(valorUnitarioReal.ToDecimal().GetValueOrDefault(), itemTabelaDePreco.preco, ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault(), ovTXT_PercentualDescontoAlcada.Text.ToDecimal().GetValueOrDefault(), ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault());
            // Negative results are clamped to zero. Formatting as currency and parsing back rounds
            // the stored net value to the currency's decimal places.
            var valorconvertido = string.Format(configMonetaria, "{0:C}", (precoLiquido > 0 ? precoLiquido : 0));

            itemPedidoMultiSelecao.valorLiquidoUnitario = DCConfiguracoesMonetarias.ParseCurrency(valorconvertido, configMonetaria);
            // The stored value is kept with 5 decimal places, and it is also the base used when the
            // price is later marked as manual. The field shows the currency's decimal places.
            valorUnitarioReal = (precoLiquido > 0 ? precoLiquido : 0).ToNumero(5);
            ovTXT_Preco.Text = (precoLiquido > 0 ? precoLiquido : 0).ToString("F" + configMonetaria.CurrencyDecimalDigits, configMonetaria);
            return true;
        }

        /// <summary>
        /// Retorna o preco liquido do produto aplicando os descontos: Fornecedor, Alcada, Adicional
        /// </summary>
        private decimal CalcularPercentualDescontos(decimal valorLiquidoUnitario, decimal precoTabelaDePreco, decimal percentualdescontoFornecedor, decimal percentualdescontoAlcada, decimal percentualdescontoAdicional)
        {
            //Incluido aqui o calculo do frete, pois se for enviado para e preco venda na tabela de preco e o valor do frete eh separado e colocado no item, ocorrera distorcao
            precoTabelaDePreco = precoTabelaDePreco + itemPedidoMultiSelecao.ValorFreteUnitario.GetValueOrDefault() + itemPedidoMultiSelecao.ValorPostergacaoUnitario.GetValueOrDefault();

            // The three percentages are added, not compounded. For example, a table price of 100
            // with freight 5 and postponement 3 gives 108, and discounts of 5, 2 and 1 give 8%, so
            // 108 - 8.64 = 99.36.
            var percentualDesconto = percentualdescontoFornecedor + percentualdescontoAlcada + percentualdescontoAdicional;
            if (percentualDesconto == 0)
            {
                // With no discount, a manual price takes precedence over the table-based price.
                // Once any discount is present, the manual price is ignored.
                if (alterouPrecoManualmente)
                {
                    return valorLiquidoUnitario;
                }
                else
                {
                    return precoTabelaDePreco;
                }
            }
            return precoTabelaDePreco - (precoTabelaDePreco * (percentualDesconto / 100));
        }
    }
}
