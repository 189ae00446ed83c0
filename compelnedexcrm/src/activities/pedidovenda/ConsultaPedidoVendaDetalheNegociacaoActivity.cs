/*
 * Shows the negotiation details of the sales order held in RegraPedidoVendaNegociacao.pedidoVenda:
 * a paged list of its items plus money totals, commission and margin. On create it loads the first
 * page of items, puts currency symbols into the labels, then fills the totals. A long press on an
 * item opens a dialog to edit its unit value or discount percentage, unless the order is approved
 * or blocked. Confirming recalculates that item, saves it, reruns campaign rules and margins over
 * every item, rebuilds due dates, then reloads the list and totals. Order data is read from static
 * members of the rule classes, and campaign state lives in the shared CampanhaBO.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM_Mobile.Domain.com.pelnedex.cm.domain;
using CRM.Entidades.container;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using ItemPedidoVenda = com.pelnedex.crm.domain.pedidovenda.ItemPedidoVenda;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.produto;
using System.Linq;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.endless;
using Android.Views;
using System.IO;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.interfacebo;
using System.Runtime.CompilerServices;
using Produto = com.pelnedex.crm.domain.produto.Produto;

namespace com.pelnedex.crm.activities.pedidovenda
{

    /// <summary>
    /// Orientation, keyboard and screen size changes are handled by the activity instead of
    /// recreating it, so rotating the device does not rerun the loading in OnCreate.
    /// </summary>
    [Activity (Label = "ConsultaPedidoVendaDetalhesNegociacaoActivity", ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize))]
    public class ConsultaPedidoVendaDetalheNegociacaoActivity : CRMActivity
	{
        #region [ IMPLEMENTAÇÃO_DE_EVENTOS_/_VARIAVEIS ]


        /// <summary>
        /// Paging arguments from the last SelecionaRegistrosAsync call, whether it was the first
        /// load or a page request. The same array is handed to InfinitoAdapterAsync as its starting
        /// arguments.
        /// </summary>
        object[] parametros;

        /// <summary>
        /// Created in the constructor and used only by RecalcularRegrasCampanha to read the base
        /// unit cost of each item's price table entry.
        /// </summary>
        private ItemTabelaDePrecoBO ItemTabelaDePrecoBO;

        /// <summary>
        /// Each view property looks the view up again on every access, so none of them can be used
        /// before SetContentView runs in OnCreate.
        /// </summary>
        private LinearLayout ovLL_Parent
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.ovLL_Parent);
            }
        }

        private LinearLayout empty
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.empty);
            }
        }


        private LinearLayout ovLL_TotalComissao
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.ovLL_TotalComissao) as LinearLayout;
            }
        }

        private LinearLayout ovLL_Margem
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.ovLL_Margem) as LinearLayout;
            }
        }

        private ListView ovLV_PedidoVendaDetalheNegociacao
        {
            get
            {
                return FindViewById<ListView>(Resource.Id.ovLV_PedidoVendaDetalheNegociacao);
            }
        }

        private TextView ovTV_TotalSemDesconto
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_TotalSemDesconto);
            }
        }

        private TextView ovTV_TotalDeDesconto
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_TotalDeDesconto);
            }
        }

        private TextView ovTV_TotalFinanceiro
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_TotalFinanceiro);
            }
        }

        private TextView ovTV_TotalComissao
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_TotalComissao);
            }
        }

        private TextView ovTV_ValorMargem
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_ValorMargem);
            }
        }

        private EditText ovTXT_TotalSemDesconto
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_TotalSemDesconto) as EditText;
            }
        }

        private EditText ovTXT_TotalDeDesconto
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_TotalDeDesconto) as EditText;
            }
        }

        private EditText ovTXT_TotalFinanceiro
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_TotalFinanceiro) as EditText;
            }
        }

        private EditText ovTXT_LocalDeFaturamento
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_LocalDeFaturamento) as EditText;
            }
        }

        private EditText ovTXT_LocalDeEntrega
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_LocalDeEntrega) as EditText;
            }
        }

        private EditText ovTXT_PercentualMargem
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_PercentualMargem) as EditText;
            }
        }

        private EditText ovTXT_ValorMargem
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_ValorMargem) as EditText;
            }
        }

        private ImageButton ovIB_InfoTotalComissao
        {
            get
            {
                return FindViewById<ImageButton>(Resource.Id.ovIB_InfoTotalComissao) as ImageButton;
            }
        }

        private EditText ovTXT_TotalComissao
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_TotalComissao) as EditText;
            }
        }

        /// <summary>
        /// Goes through the static RegraPedidoVendaProduto.CampanhaBO, so campaign lists loaded or
        /// cleared here are the same ones other code using that static member sees.
        /// </summary>
        private ICampanhaBO CampanhaBO { get { return RegraPedidoVendaProduto.CampanhaBO; } }

        /// <summary>
        /// Field initializers run when the instance is built and read the current static order. The
        /// dollar symbol is chosen only when the order is in dollars and is not a trade (troca); a
        /// dollar trade order gets the real symbol. The value is kept for the activity's lifetime.
        /// </summary>
        private String simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar && !RegraPedidoVendaNegociacao.pedidoVenda.troca ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        /// <summary>
        /// Same rule as the symbol above, so a value is always formatted with the format that
        /// matches its label symbol.
        /// </summary>
        private NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar && !RegraPedidoVendaNegociacao.pedidoVenda.troca ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;
        /// <summary>
        /// Commission is always shown in reais, even on dollar orders.
        /// </summary>
        String simboloMonetarioComissao = RegraPedidoVendaNegociacao.simboloMonetarioReal;
        private NumberFormatInfo configMonetariaComissao
        {
            get
            {

                // Pattern 1 in .NET currency formatting puts the minus sign before the symbol, so
                // a negative commission shows as a signed value rather than the format's default
                // negative form.
                NumberFormatInfo nfi = RegraPedidoVendaNegociacao.configMonetariaReal;
                nfi.CurrencyNegativePattern = 1;
                return nfi;
            }
        }

        /// <summary>
        /// Creates the shared CampanhaBO only if none exists yet, so campaign state already loaded
        /// elsewhere is kept.
        /// </summary>
        public ConsultaPedidoVendaDetalheNegociacaoActivity() : base(Resource.String.pedidoVenda, string.Empty, false, false)
        {
            // INSTANCIANDO CAMPANHA_BO
            if (RegraPedidoVendaProduto.CampanhaBO == null)
                RegraPedidoVendaProduto.CampanhaBO = new CampanhaBOImpl();

            ItemTabelaDePrecoBO = new ItemTabelaDePrecoBO();
        }

        /// <summary>
        /// Async void because Android lifecycle methods cannot return a Task; the awaits let the
        /// list load without blocking the UI thread.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity reports true, the layout is never set and no view property may
            // be touched.
            if (FechandoActivity()) { return ; }
            SetContentView(Resource.Layout.consultaPedidoVendaDetalhesNegociacao);

            SetProgressBarIndeterminateVisibility(true);

            // The list is loaded first, then the labels get their currency symbols, then the
            // totals. The click handlers below are attached only after this, so taps during
            // loading do nothing.
            await PreencheListDetalheNegociacao();
            ControlaComponentes();
            PreencheTotalizadores();

            SetProgressBarIndeterminateVisibility(false);

            // From here on the commission/margin toggle and the item long press are live.
            ovIB_InfoTotalComissao.Click += OvIB_InfoTotalComissao_Click;
            ovLV_PedidoVendaDetalheNegociacao.ItemLongClick += OvLV_PedidoVendaDetalheNegociacao_ItemLongClick;
        }

        /// <summary>
        /// Toggles the commission and margin panels together and reloads the list so each row shows
        /// margin only while the panels are visible.
        /// </summary>
        private async void OvIB_InfoTotalComissao_Click(object sender, EventArgs e)
        {
            bool _visivel = ovLL_TotalComissao.Visibility == ViewStates.Visible;
            
            // Invisible rather than Gone, so the panels keep their space and the layout does not
            // shift when toggled.
            ovLL_TotalComissao.Visibility = _visivel ? ViewStates.Invisible : ViewStates.Visible;
            ovLL_Margem.Visibility = _visivel ? ViewStates.Invisible : ViewStates.Visible;

            // Passes the new state: panels that were hidden are now visible, so true asks the
            // adapter to show the margin on each item.
            await PreencheListDetalheNegociacao(!_visivel);
            return;
        }

        private void OvLV_PedidoVendaDetalheNegociacao_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Takes the object at the pressed position and converts it to the domain item the
            // dialog edits.
            var ItemPedidoVenda = (e.Parent.GetItemAtPosition(e.Position)).Cast<ItemPedidoVenda>();
            abreConfirmacaoCustom(GetString(Resource.String.pedidoVenda), ItemPedidoVenda);
        }

        /// <summary>
        /// ABRE JANELA PARA CONFIRMAÇÃO CUSTOMIZADA
        /// </summary>
        public void abreConfirmacaoCustom(string Title, ItemPedidoVenda Item)
        {
            // An approved or blocked order cannot be edited here; the long press then has no
            // effect.
            if(RegraPedidoVendaNegociacao.pedidoVenda.aprovado || RegraPedidoVendaNegociacao.pedidoVenda.bloqueado)
            {
                return;
            }

            // Built on Start.currentActivity rather than this, so the dialog attaches to whatever
            // activity is current.
            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);


            alertBuilder.SetCancelable(true);
            alertBuilder.SetTitle(Title);


            using (View view = LayoutInflater.Inflate(Resource.Layout.mensagemAlert, null))
            {
                RadioButton ovCB_ValorUnitario = view.FindViewById<RadioButton>(Resource.Id.ovCB_ValorUnitario);
                RadioButton ovCB_PercentualDesconto = view.FindViewById<RadioButton>(Resource.Id.ovCB_PercentualDesconto);

                TextView ovTV_LabelValor = view.FindViewById<TextView>(Resource.Id.ovTV_LabelValor);
                EditText ovTXT_PercentualDesconto = view.FindViewById<EditText>(Resource.Id.ovTXT_PercentualDesconto);
                EditText ovTXT_ValorUnitario = view.FindViewById<EditText>(Resource.Id.ovTXT_ValorUnitario);

                TableRow ovTR_ValorUnitario = view.FindViewById<TableRow>(Resource.Id.ovTR_ValorUnitario);
                TableRow ovTR_PercentualDesconto = view.FindViewById<TableRow>(Resource.Id.ovTR_PercentualDesconto);

                // The dialog opens in unit value mode: the percentage row is hidden and the value
                // row shown. Both labels get the order's currency symbol.
                ovTR_PercentualDesconto.Visibility = ViewStates.Gone;
                ovCB_ValorUnitario.Text = GetString(Resource.String.valorTotal)
                                            .ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
                ovTV_LabelValor.Text = GetString(Resource.String.valorTotal)
                                            .ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
                ovCB_PercentualDesconto.Text = GetString(Resource.String.percentualDesconto);

                // The percentage is shown with six decimal places so small discounts are not
                // rounded away on display.
                ovTXT_PercentualDesconto.Text = Item.percentualDesconto.ToNumero(decimalParts: 6);
                ovTXT_ValorUnitario.Text = String.Format(configMonetaria, "{0:C}", Item.valorUnitario);

                // Either radio button swaps which row is visible. Both fields are then reset to
                // the item's stored values, so switching mode drops any typed but unconfirmed
                // value.
                ovCB_ValorUnitario.CheckedChange += delegate
                {
                    if (ovCB_ValorUnitario.Checked)
                    {
                        ovTR_PercentualDesconto.Visibility = ViewStates.Gone;
                        ovTR_ValorUnitario.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ovTR_PercentualDesconto.Visibility = ViewStates.Visible;
                        ovTR_ValorUnitario.Visibility = ViewStates.Gone;
                    }

                    ovTXT_PercentualDesconto.Text = Item.percentualDesconto.ToNumero(decimalParts: 6);
                    ovTXT_ValorUnitario.Text = String.Format(configMonetaria, "{0:C}", Item.valorUnitario);
                };

                ovCB_PercentualDesconto.CheckedChange += delegate
                {
                    if (ovCB_PercentualDesconto.Checked)
                    {
                        ovTR_PercentualDesconto.Visibility = ViewStates.Visible;
                        ovTR_ValorUnitario.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        ovTR_PercentualDesconto.Visibility = ViewStates.Gone;
                        ovTR_ValorUnitario.Visibility = ViewStates.Visible;
                    }

                    ovTXT_PercentualDesconto.Text = Item.percentualDesconto.ToNumero(decimalParts: 6);
                    ovTXT_ValorUnitario.Text = String.Format(configMonetaria, "{0:C}", Item.valorUnitario);
                };

                alertBuilder.SetView(view);

                // Cancel only closes the dialog; the item is not changed.
                alertBuilder.SetNeutralButton(Resource.String.cancel, (sender, args) =>
                {
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                });

                // The two delegates are combined with +, so on confirm they run in order: first
                // the dialog is closed, then the async delegate recalculates and reloads.
                alertBuilder.SetPositiveButton(Resource.String.confirm, (EventHandler<DialogClickEventArgs>)delegate (object sender, DialogClickEventArgs args)
                {
                    ((AlertDialog)sender).GetButton((int)DialogButtonType.Negative).Enabled = false;
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                } + async delegate (object sender1, DialogClickEventArgs args)
                {
                    SetProgressBarIndeterminateVisibility(true);

                    // A percentage that cannot be parsed becomes 0, while a unit value that cannot
                    // be parsed keeps the item's current value.
                    Item.percentualDesconto = ovTXT_PercentualDesconto.Text.ToDecimal().GetValueOrDefault();
                    Item.valorUnitario = ovTXT_ValorUnitario.Text.ToDecimal(configMonetaria) ?? Item.valorUnitario;

                    // The checked radio button picks which field drives the recalculation:
                    // "ValorUnitario" when editing the value, "PercentualDesconto" otherwise. Both
                    // fields were already written to the item above.
                    await RecalculaTotaisAsync(ovCB_ValorUnitario.Checked ? "ValorUnitario" : "PercentualDesconto", Item);
                    await PreencheListDetalheNegociacao();
                    await PreencheTotalizadores();

                    SetProgressBarIndeterminateVisibility(false);
                    
                });

            }

            alertBuilder.Create().Show();
        }

        /// <summary>
        /// Loads the first page of items, lets the rules adjust it, and binds it to the list. The
        /// flag is passed to the adapter to show or hide the per-item margin.
        /// </summary>
        private async Task PreencheListDetalheNegociacao(bool apresentarMargemNaListaDeItens = false)
        {
            IListAdapter adapter = null;

            // Called with no arguments, so parametros is reset to the first page.
            var listItemPedidoVenda = await SelecionaRegistrosAsync();
            listItemPedidoVenda = await RegraPedidoVendaProduto.AjustaListaDetalhesNegociacao(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, listItemPedidoVenda, RegraPedidoVendaNegociacao.pedidoVenda.troca, RegraPedidoVendaNegociacao.pedidoVenda.campanha);

            if (listItemPedidoVenda != null)
            {
                adapter = new PedidoVendaDetalheNegociacaoAdapter(this, listItemPedidoVenda, apresentarMargemNaListaDeItens);

                var qtdListPedidoVendaDetalheNegociacaoFaturamento = listItemPedidoVenda.Count;
                // Lists with more than 40 items are wrapped in an endless adapter that loads
                // further pages of 50 through SelecionaRegistrosAsync. A full page of 50 gets the
                // wrapper; a list of 30 stays plain.
                if (qtdListPedidoVendaDetalheNegociacaoFaturamento > 40)
                {
                    adapter = new InfinitoAdapterAsync<ItemPedidoVenda>(adapter, 50, SelecionaRegistrosAsync, parametros);
                }

                // Adapter binding and the empty view are changed on the UI thread, since this can
                // resume after an await.
                RunOnUiThread(() =>
                {
                    ovLV_PedidoVendaDetalheNegociacao.Adapter = adapter;

                    // The empty view shows only when the bound adapter has no rows. When the list
                    // is null, neither the adapter nor the empty view is touched.
                    if (ovLV_PedidoVendaDetalheNegociacao.Adapter.Count > 0)
                    {
                        empty.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        empty.Visibility = ViewStates.Visible;
                    }
                });
            }

            // The billing and delivery places come straight from the order and are filled even
            // when no item list was returned.
            ovTXT_LocalDeFaturamento.Text = RegraPedidoVendaNegociacao.pedidoVenda.localFaturamento;
            ovTXT_LocalDeEntrega.Text = RegraPedidoVendaNegociacao.pedidoVenda.localEntrega;
        }

        /// <summary>
        /// Asks the rules for the order totals and writes them into the fields. Commission uses its
        /// own real-currency format; the margin percentage uses two decimals.
        /// </summary>
        private async Task PreencheTotalizadores()
        {
            var totalizadorDetalhesNegociacao = await RegraPedidoVendaProduto.
                        GetTotalizadorDetalhesNegociacao(
                            RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                            RegraPedidoVendaNegociacao.pedidoVenda.troca,
                            RegraPedidoVendaNegociacao.pedidoVenda.campanha);

            ovTXT_TotalSemDesconto.Text = String.Format(configMonetaria, "{0:C}", totalizadorDetalhesNegociacao.totalSemDesconto);
            ovTXT_TotalDeDesconto.Text = String.Format(configMonetaria, "{0:C}", totalizadorDetalhesNegociacao.totalDescontos);
            ovTXT_TotalFinanceiro.Text = String.Format(configMonetaria, "{0:C}", totalizadorDetalhesNegociacao.totalFinanceiro);
            ovTXT_TotalComissao.Text = String.Format(configMonetariaComissao, "{0:C}", totalizadorDetalhesNegociacao.totalComissao);

            ovTXT_PercentualMargem.Text = totalizadorDetalhesNegociacao.totalPercentualMargem.ToNumero(decimalParts: 2);
            ovTXT_ValorMargem.Text = String.Format(configMonetaria, "{0:C}", totalizadorDetalhesNegociacao.totalValorMargem);  

        }

        /// <summary>
        /// With no arguments it starts a fresh list at 0. Otherwise it keeps the endless adapter's
        /// arguments. Either way they are saved in parametros.
        /// </summary>
        private async Task<List<ItemPedidoVenda>> SelecionaRegistrosAsync(params object[] param)
        {
            if (param == null || param.Length == 0)// INICIAL DA LISTA
            {
                parametros = new object[] { 0 }; //INICIALMENTE
            }
            else// PAGINAÇÃO
            {
                parametros = param;
            }

                
            // The first paging argument is converted to int and the page size is fixed at 50,
            // matching the endless adapter's page size.
            return await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, null, Convert.ToInt32(parametros[0]), 50);

        }

        /// <summary>
        /// Puts currency symbols into the total labels, which contain the SIMBOLO_MONETARIO token.
        /// It runs once, after SetContentView.
        /// </summary>
        private void ControlaComponentes()
        {
            //CONTROLA SIMBOLO MONETARIO QUE VAI APARECER EM TOTAL DE DESCONTO
            var cifrao = RegraPedidoVendaNegociacao.pedidoVenda.troca ? "SC" : simboloMonetario;
            ovTV_TotalSemDesconto.Text = ovTV_TotalSemDesconto.Text.ReplaceDC("SIMBOLO_MONETARIO", cifrao);
            ovTV_TotalDeDesconto.Text = ovTV_TotalDeDesconto.Text.ReplaceDC("SIMBOLO_MONETARIO", cifrao);
            ovTV_TotalFinanceiro.Text = ovTV_TotalFinanceiro.Text.ReplaceDC("SIMBOLO_MONETARIO", cifrao);
            ovTV_TotalComissao.Text = ovTV_TotalComissao.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetarioComissao);
            ovTV_ValorMargem.Text = ovTV_ValorMargem.Text.ReplaceDC("SIMBOLO_MONETARIO", cifrao);
        }

        /// <summary>
        /// Recalculates one edited item from its product and current values, saves it, then
        /// recalculates the whole order. The tipo string tells GetValoresAsync which input changed.
        /// </summary>
        private async Task RecalculaTotaisAsync(string tipo, ItemPedidoVenda Item)
        {
            // The product must exist; the next line dereferences it without a null check.
            Produto prod = ProdutoRepository.Instance.GetPorID(Item.idProduto);
            // Copies the item's price table entry onto the product so the calculation prices it by
            // the entry this item was sold with.
            prod.idItemTabelaDePreco = Item.idItemTabelaDePreco;

            // All recalculated fields, including dose, quantity, discount value, total,
            // commission, margin and unit cost, are copied back. The item is saved with the full
            // set so no field is left stale.
            var pedidoVendaValores = await RegraPedidoVendaProduto.GetValoresAsync(RegraPedidoVendaNegociacao.pedidoVenda, prod, Item.valorUnitarioProduto, Item.percentualDesconto, Item.valorDesconto, Item.dose, Item.areaPedido, Item.numeroAplicacao, Item.valorUnitario, Item.quantidade, tipo);
            Item.dose = pedidoVendaValores.dose;
            Item.valorUnitario = pedidoVendaValores.valorUnitario;
            Item.quantidade = pedidoVendaValores.quantidade;
            Item.totalSemDesconto = pedidoVendaValores.totalSemDesconto;
            Item.percentualDesconto = pedidoVendaValores.percentualDesconto;
            Item.valorDesconto = pedidoVendaValores.valorDesconto;
            Item.valorTotal = pedidoVendaValores.valorTotal;
            Item.comissao = pedidoVendaValores.comissao;
            Item.margem = pedidoVendaValores.margem;
            Item.CustoUnitario = pedidoVendaValores.custoUnitario;


            await RegraPedidoVendaProduto.SalvarItemPedidoVenda(Item);  

            // Runs after the item is saved, so the whole-order pass reads the new values from the
            // repository.
            await RecalcularPedidoDeVenda();
        }

        /// <summary>
        /// Reruns campaigns and margins over every item, then the item and due date reprocessing,
        /// with a separate path for trade orders.
        /// </summary>
        private async Task RecalcularPedidoDeVenda()
        {
            // Campaign rules need both a price table and a payment condition; if either is null,
            // campaigns are skipped but items and due dates are still reprocessed.
            if (RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco != null && RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento != null)
            {
                // The 900000 limit loads the order's items in one call instead of by page, so
                // every item takes part in the campaign pass.
                await RecalcularRegrasCampanha(await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, null, 0, 900000), (long)RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco, (long)RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento, RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido);
            }
            await RegraPedidoVendaProduto.ReprocessarItensEVencimentos();
            // Trade orders first recompute the quantity to deliver and then rebuild their due
            // dates with the trade routine. Other orders use the standard due date rebuild.
            if(RegraPedidoVendaNegociacao.pedidoVenda.troca)
            {
                await RegraPedidoVendaNegociacaoTroca.ReprocessarQuantidadeEntregar();
                await global::com.pelnedex.crm.arquitetura.regras.pedidovenda.RegraPedidoVendaVencimento.RemontarVencimentoTroca(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, false);
            }
            else
            {
                await global::com.pelnedex.crm.arquitetura.regras.pedidovenda.RegraPedidoVendaVencimento.RemontarVencimento(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, false);
            }
        }

        /// <summary>
        /// Clears all campaign state in CampanhaBO, then fills it for each campaign valid for the
        /// price table and payment condition, by campaign type. Campaign types not listed in the
        /// switch are ignored.
        /// </summary>
        protected async Task CarregaRegrasCampanhaAsync(List<ItemPedidoVenda> listItemPedidoVenda, long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            //LIMPANDO OS DADOS DO CAMPANHABO
            CampanhaBO.IDCampanha = -1;
            CampanhaBO.ListaItensPedidoVendaCampanhaPadrao = new List<Object>();

            CampanhaBO.ListaCampanhaProdutoSuperior = new List<Object>();
            CampanhaBO.ListaCampanhaProdutoSuperiorComplementar = new List<Object>();
            CampanhaBO.ListaCampanhaProdutoSuperiorQtdMin = new List<Object>();

            CampanhaBO.ListaItensPedidoVendaCampanhaBayer = new List<Object>();
            CampanhaBO.ProdutoGatilho = null;
            CampanhaBO.ListaFaixasDesconto = new List<Object>();

            CampanhaBO.ListaProdutos = new List<Object>();
            CampanhaBO.ListaItensPedidoVendaCampanhaCorteva = new List<Object>();
            CampanhaBO.ListaRegrasDesconto = new List<Object>();

            List<object> listCampanhas = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
            // With no campaigns, CampanhaBO is left in its cleared state.
            if (listCampanhas == null || listCampanhas.Count == 0) { return; }
            foreach (Object objCampanha in listCampanhas)
            {
                Campanha Campanha = (Campanha)objCampanha;
                TipoCampanha idTipoCampanha = Campanha.TipoCampanha;

                // CARREGAR DADOS DO PEDIDO SESSIONBEAN
                switch (idTipoCampanha)
                {
                    // CAMPANHA PADRAO
                    case TipoCampanha.Padrao:
                        foreach (ItemPedidoVenda item in listItemPedidoVenda)
                        {
                            // Only items that have a superior product take part in the standard
                            // campaign; items whose idProdutoSuperior is 0 are skipped.
                            if (item.idProdutoSuperior == 0) // SE NÃO FOR ITEM SUPERIOR
                                continue;

                            // The campaign id is looked up again for each eligible item from the
                            // price table and payment condition, not taken from the loop's
                            // campaign.
                            long IDCampanha = await CampanhaBO.GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
                            await CampanhaBO.ListaItensCampanhaProdutoSuperior_ComplementarAsync(item.idProdutoSuperior, item.quantidade, 0, IDCampanha, 0);
                            await CampanhaBO.ItensCampanhaProdutoSuperiorQtdMinAsync();
                        }
                        break;

                    // CAMPANHA BAYER
                    case TipoCampanha.Bayer:
                        // The Bayer rules are loaded before the items are added, and each item
                        // enters that campaign with its total value.
                        CampanhaBO.CarregaRegrasCampanhaBayer(Campanha);
                        foreach (ItemPedidoVenda item in listItemPedidoVenda)
                        {

                            ContainerItemPedidoVenda ItemPedidoVenda = new ContainerItemPedidoVenda
                            {
                                IDProduto = item.idProduto,
                                IDProdutoSuperior = item.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                ValorTotal = (decimal?)item.valorTotal
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaBayer(ItemPedidoVenda);
                        }
                        break;

                    // CAMPANHA CORTEVA
                    case TipoCampanha.Corteva:
                        await CampanhaBO.CarregaRegrasCampanhaCorteva(Campanha);
                        foreach (ItemPedidoVenda item in listItemPedidoVenda)
                        {
                            // Corteva counts quantity in presentation units. The multiplier is 1
                            // when the product or its presentation quantity is missing, or when
                            // that quantity is 0. For example, 4 units with a presentation
                            // quantity of 5 enter as 20.
                            Produto Produto = ProdutoRepository.Instance.GetPorID(item.idProduto);
                            Decimal? quantidadeApresentacao = Produto?.quantidadeApresentacao;
                            Decimal multiplicador = quantidadeApresentacao.HasValue ? quantidadeApresentacao.GetValueOrDefault() : 1;
                            if (multiplicador == 0) { multiplicador = 1; }

                            ContainerItemPedidoVenda ItemPedidoVenda = new ContainerItemPedidoVenda
                            {
                                IDProduto = item.idProduto,
                                IDProdutoSuperior = item.idProdutoSuperior,
                                IDCampanha = Campanha.IDCampanha,
                                Quantidade = item.quantidade * multiplicador
                            };

                            CampanhaBO.AdicionarItemListaItensPedidoVendaCampanhaCorteva(ItemPedidoVenda);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Loads campaign state, then recomputes margin, cost and campaign discounts for every item
        /// and saves each one. It does nothing when the price table and payment condition have no
        /// campaigns.
        /// </summary>
        protected async Task RecalcularRegrasCampanha(List<ItemPedidoVenda> listItemPedidoVenda, long IDTabelaDePreco, long IDCondicaoDePagamento, DateTime? DataVencimentoPedido)
        {
            List<Object> Campanhas = await CampanhaBO.GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
            if (Campanhas == null || Campanhas.Count == 0) { return; }

            // Loading must run before the item loop, since margin and campaign calculation read
            // the state it fills in CampanhaBO.
            await CarregaRegrasCampanhaAsync(listItemPedidoVenda, IDTabelaDePreco, IDCondicaoDePagamento);

            // The item loop runs once per campaign, so with two campaigns each item is
            // recalculated and saved twice, and the last pass's values remain.
            foreach (Object objCampanha in Campanhas)
            {
                Campanha Campanha = (Campanha)objCampanha;
                foreach (ItemPedidoVenda item in listItemPedidoVenda)
                {
                    ItemTabelaDePreco ItemTabelaDePreco = await ItemTabelaDePrecoBO.GetAsync(item.idItemTabelaDePreco);
                    // A price table entry with no unit cost is treated as cost 0.
                    Decimal CustoUnitarioBase = (Decimal)(ItemTabelaDePreco.CustoUnitario == null ? 0 : ItemTabelaDePreco.CustoUnitario);


                    // The margin and campaign calculation works from the item's current unit
                    // value, total and quantity, so these must already hold the recalculated
                    // values.
                    var pedidoVendaCalculoMargemECusto = await RegraPedidoVendaProduto.GetMargemECustoAsync(item.idProduto, item.idProdutoSuperior, IDCondicaoDePagamento, IDTabelaDePreco, CustoUnitarioBase, DataVencimentoPedido, item.valorUnitario, item.valorTotal, item.quantidade);

                    item.margem = pedidoVendaCalculoMargemECusto.Margem;
                    item.CustoUnitarioBase = CustoUnitarioBase;
                    item.CustoUnitario = pedidoVendaCalculoMargemECusto.CustoUnitario;
                    item.campanha = pedidoVendaCalculoMargemECusto.Campanha;
                    item.IDCampanha = pedidoVendaCalculoMargemECusto.IDCampanha;
                    item.IDCampanhaRegraDesconto = pedidoVendaCalculoMargemECusto.IDCampanhaRegraDesconto;
                    item.QuantidadeExcedente = pedidoVendaCalculoMargemECusto.QuantidadeExcedente;
                    item.percentualDescontoCampanha = pedidoVendaCalculoMargemECusto.PercentualDescontoCampanha;
                    item.valorDescontoCampanha = pedidoVendaCalculoMargemECusto.ValorDescontoCampanha;
                    item.percentualDescontoCampanhaComplementar = pedidoVendaCalculoMargemECusto.PercentualDescontoCampanhaComplementar;
                    item.valorDescontoCampanhaComplementar = pedidoVendaCalculoMargemECusto.ValorDescontoCampanhaComplementar;

                    // Each item is saved right after its campaign fields are set, so the totals
                    // read afterwards by PreencheTotalizadores reflect them.
                    await RegraPedidoVendaProduto.SalvarItemPedidoVenda(item);
                }
                
            }
        }

        #endregion
    }
}
