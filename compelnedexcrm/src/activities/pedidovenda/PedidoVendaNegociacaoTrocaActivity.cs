/*
 * Edits the exchange negotiation attached to the current sales order: the commodity, the prefixed
 * and net values, the PTAX rate, the delivery period, the quantity and the delivery silo. On
 * creation it loads any saved negotiation into the fields and rebuilds the selected commodity and
 * silo from its ids. Choosing a commodity, or changing the prefixed value, calls
 * RegraPedidoVendaNegociacaoTroca to recompute the derived values and writes them back to the
 * fields. Saving copies the fields into the shared pedidoVendaNegociacaoTroca object before
 * persisting it. Leaving asks for confirmation when the record fails validation or differs from
 * what is stored.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.condicaotabelaprecotroca;
using System.Linq;
using com.pelnedex.crm.utils;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.regras;
using System.Globalization;
using CRM.Regras.regras;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;

namespace com.pelnedex.crm.activities.pedidovenda
{
	[Activity(Label = "PedidoVendaNegociacaoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
    public class PedidoVendaNegociacaoTrocaActivity : CRMActivity
    {
        /// <summary>
        /// Each of these view properties calls FindViewById on every access, so they hold no state
        /// and work only after SetContentView has run.
        /// </summary>
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        LinearLayout ovLL_ValorDaCommodity => FindViewById<LinearLayout>(Resource.Id.ovLL_ValorDaCommodity);
        LinearLayout ovLL_ValorPTAXPreFixado => FindViewById<LinearLayout>(Resource.Id.ovLL_ValorPTAXPreFixado);
        TextView ovTV_ValorPreFixado => FindViewById<TextView>(Resource.Id.ovTV_ValorPreFixado);
        TextView ovTV_ValorPTAXPreFixado => FindViewById<TextView>(Resource.Id.ovTV_ValorPTAXPreFixado);
        TextView ovTV_ValorLiquido => FindViewById<TextView>(Resource.Id.ovTV_ValorLiquido);

        EditText ovTXT_Commodity => FindViewById<EditText>(Resource.Id.ovTXT_Commodity);
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_ValorPreFixado => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_ValorPreFixado);
        EditText ovTXT_ValorLiquido => FindViewById<EditText>(Resource.Id.ovTXT_ValorLiquido);
        EditText ovTXT_DataDeInicioDaEntrega => FindViewById<EditText>(Resource.Id.ovTXT_DataDeInicioDaEntrega);
        EditText ovTXT_DataDeFimDaEntrega => FindViewById<EditText>(Resource.Id.ovTXT_DataDeFimDaEntrega);
        EditText ovTXT_QuantidadeAEntregar => FindViewById<EditText>(Resource.Id.ovTXT_QuantidadeAEntregar);
        EditText ovTXT_ValorPTAXPreFixado => FindViewById<EditText>(Resource.Id.ovTXT_ValorPTAXPreFixado);
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_ValorDaCommodity => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_ValorDaCommodity);
        EditText ovTXT_LocalEntrega => FindViewById<EditText>(Resource.Id.ovTXT_LocalEntrega);

        /// <summary>
        /// Text of the prefixed value field when it gained focus, compared on focus loss to decide
        /// whether a recomputation is needed.
        /// </summary>
        string valorAtual;

        public PedidoVendaNegociacaoTrocaActivity() : base(Resource.String.act_pedido_venda_items, "", false, false)
        {
           
        }

        /// <summary>
        /// Selected commodity condition. It is set either by the picker or by InicializaSeletores
        /// from a saved negotiation, and ReprocessarValorCommodity and AssociaValoresCampos both
        /// dereference it.
        /// </summary>
        CondicaoTabelaPrecoTroca commodity;
        CRM.Entidades.entidades.Silo siloLocal;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.form_pedido_venda_negociacao_troca);

            // OnCreate is async void, so the steps below run only after the saved negotiation has
            // been loaded and written into the fields.
            await PreencheTela();

            ControlaComponetes();

            FormElements = el.ItensMenu(
                    ovTL_Parent, true, false, false
                );

            foreach (var e in FormElements)
            {
                // Labels carry a SIMBOLO_MONETARIO placeholder, replaced here by the symbol of the
                // order's currency, either dollar or real.
                e.Label.Text = e.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true);
            }

            fv.PrepareValidation(FormElements, false, true);

            // Handlers are attached after the fields are filled, so the values PreencheTela writes
            // do not trigger a focus-change recomputation.
            ovTXT_Commodity.Click += OvTXT_Commodity_Click;
            ovTXT_ValorPreFixado.FocusChange += OvTXT_ValorPreFixado_FocusChange;
            ovTXT_LocalEntrega.Click += OvTXT_LocalEntrega_Click;
        }

        List<CondicaoTabelaPrecoTroca> listSeletorCommodity;
        List<CRM.Entidades.entidades.Silo> listSeletorSiloLocal;

        async void OvTXT_Commodity_Click(object sender, EventArgs e)
        {
            // The first load sends an empty filter and asks for at most 300 conditions for the
            // order's payment condition and price table; both ids are unwrapped with Value, so the
            // order must have them.
            var objSaida = await DroidUtils.EditTextTask(
                async () =>
                {
                    return await PedidoVendaNegociacaoTrocaRepository.Instance.GetCommodity(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value, RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.Value, "",
                    0, 300);
                }, (EditText)sender);

            this.listSeletorCommodity = objSaida;

            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.pedido_venda_itens_label_selecione_commoditie), this.listSeletorCommodity, (View)sender,
                (async (s1, e1) =>
                {
                    // Picking an item stores the whole condition, shows its culture, and
                    // recomputes with no modified value, so valorOriginal is reset to the value
                    // derived from the table.
                    this.commodity = e1.Parent.GetItemAtPosition(e1.Position).Cast<CondicaoTabelaPrecoTroca>();
                    ovTXT_Commodity.Text = this.commodity.cultura;
                    await ReprocessarValorCommodity();
                })
                ,
                async (string descricao) =>
                {
                    return await PedidoVendaNegociacaoTrocaRepository.Instance.GetCommodity(RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value, RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.Value, descricao,
                    0, 300);
                }
            );
        }

        private async void OvTXT_LocalEntrega_Click(object sender, EventArgs e)
        {
            // An order with no billing location is queried with -1 instead of null.
            var IDLocalFaturamento = RegraPedidoVendaNegociacao.pedidoVenda.idLocalFaturamento ?? -1;


            this.listSeletorSiloLocal = await DroidUtils.EditTextTask(
                async () =>
                {
                    var bo = new PedidoVendaNegociacaoTrocaBO();
                    return await bo.GetSilosLocais("",IDLocalFaturamento);
                }, (EditText)sender);

            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.pedido_venda_label_seletor_local_entrega), this.listSeletorSiloLocal, (View)sender,
                (async (s1, e1) =>
                {
                    // Only the silo object is kept here; its ids reach the negotiation later, in
                    // AssociaValoresCampos.
                    this.siloLocal = e1.Parent.GetItemAtPosition(e1.Position).Cast<CRM.Entidades.entidades.Silo>();
                    ovTXT_LocalEntrega.Text = this.siloLocal.Silo_Local;
                })
                ,
                async (string descricao) =>
                {
                    var bo = new PedidoVendaNegociacaoTrocaBO();
                    return await bo.GetSilosLocais(descricao, IDLocalFaturamento);
                }
            );
        }

        private async void OvTXT_ValorPreFixado_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // Gaining focus snapshots the current text; the check below acts only on focus
                // loss.
                valorAtual = ((EditText)sender).Text;
            }

            // Recomputes only when focus is lost and the text differs from the snapshot, so
            // tabbing through the field without editing costs no call.
            if (!valorAtual.Equals(((EditText)sender).Text) && e.HasFocus == false)
            {


                // A zero or unparsable value skips the recomputation and resets every derived
                // field to zero. For example, typing "0" shows the commodity, prefixed, net and
                // PTAX values as zero in the order's currency format, and the quantity as 0 with
                // two decimals.
                if (((EditText)sender).Text.ToDecimal(configMonetaria).GetValueOrDefault() == 0)
                {
                    ovTXT_ValorDaCommodity.Text = string.Format(configMonetaria, "{0:C}", 0);
                    ovTXT_ValorPreFixado.Text = string.Format(configMonetaria, "{0:C}", 0);
                    ovTXT_ValorLiquido.Text = string.Format(configMonetaria, "{0:C}", 0);
                    ovTXT_QuantidadeAEntregar.Text = (0m).ToNumero(2);
                    ovTXT_ValorPTAXPreFixado.Text = string.Format(configMonetaria, "{0:C}", 0);
                    return;
                }

                await ReprocessarValorCommodity(((EditText)sender).Text.ToDecimal(configMonetaria));
            }
        }

        /// <summary>
        /// Asks RegraPedidoVendaNegociacaoTroca for the values of the selected condition at the
        /// order's billing location. A null valorLiquidoModificado means a fresh commodity choice;
        /// a value means the user typed a new prefixed amount. It then refreshes the fields and
        /// labels and updates the flags on pedidoVendaNegociacaoTroca, creating that object if
        /// nothing was loaded.
        /// </summary>
        async Task ReprocessarValorCommodity(decimal? valorLiquidoModificado = null)
        {
            var saida = await RegraPedidoVendaNegociacaoTroca.GetValoresNegociacaoTroca(
                        commodity.idCondicaoTabelaPrecoTroca,
                        RegraPedidoVendaNegociacao.pedidoVenda.idLocalFaturamento.Value,
                        commodity.idCultura,
                        valorLiquidoModificado
                    );

            ovTXT_ValorDaCommodity.Text = string.Format(configMonetaria, "{0:C}", saida.valorCommodity);
            ovTXT_ValorPreFixado.Text = string.Format(configMonetaria, "{0:C}", saida.valorFixaxaoReais);
            ovTXT_ValorPTAXPreFixado.Text = string.Format(configMonetaria, "{0:C}", saida.cotacaoPtax);
            ovTXT_ValorLiquido.Text = string.Format(configMonetaria, "{0:C}", saida.valorLiquido);
            ovTXT_QuantidadeAEntregar.Text = saida.quantidadeEntregar.ToNumero(2);
            // preFixadoLabel == 1 selects the dollar wording for both the prefixed and net labels;
            // the placeholder is then replaced with the order's currency symbol.
            ovTV_ValorPreFixado.Text = ((saida.preFixadoLabel == 1) ? GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado_Dollar) : GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado)).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true);
            ovTV_ValorLiquido.Text = ((saida.preFixadoLabel == 1) ? GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado_Dollar) : GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado)).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true); ;
            ovTV_ValorPTAXPreFixado.Text = ((saida.preFixadoDollar == 1) ? GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPTAXPreFixado2) : GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPTAXPreFixado));

            fv.PrepareValidation(FormElements, false, true);

            // A new order has no saved negotiation, so the object is created on the first
            // recomputation and filled on save.
            if (pedidoVendaNegociacaoTroca == null)
            {
                pedidoVendaNegociacaoTroca = new PedidoVendaNegociacaoTroca();
            }

            // valorOriginal records only the value computed from the table, never a value the user
            // typed.
            if (valorLiquidoModificado == null)
            {
                pedidoVendaNegociacaoTroca.valorOriginal = saida.valorFixaxaoReais;
            }
            // Dollar orders take the prefixed flag from preFixadoLabel, other orders from
            // preFixado.
            pedidoVendaNegociacaoTroca.preFixadoReais = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? saida.preFixadoLabel : saida.preFixado;
            pedidoVendaNegociacaoTroca.preFixadoDollar = saida.preFixadoDollar;
        }

        void ControlaComponetes()
        {
            HabilitaCamposCampanha();
            AtualizaValoresMonetarios();
        }

        void HabilitaCamposCampanha()
        {
            // Campaign orders get a read-only prefixed value, which also means its focus handler
            // never recomputes for them.
            if (RegraPedidoVendaNegociacao.pedidoVenda.campanha)
            {
                ovTXT_ValorPreFixado.Enabled = false;
                return;
            }
            else
            {
                ovTXT_ValorPreFixado.Enabled = true;
                return;
            }
        }

        /// <summary>
        /// These field initializers run at construction, before OnCreate, so
        /// RegraPedidoVendaNegociacao.pedidoVenda must already be set when the activity is started.
        /// They fix the currency, symbol and number format for the activity's whole lifetime.
        /// </summary>
        Moeda tipoMoeda = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.moedaPadraoAmericano) : DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.moedaPadraoBrasil);
        string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;

        /// <summary>
        /// Gives both custom currency fields the order's currency and commits it, before they are
        /// formatted or validated.
        /// </summary>
        void AtualizaValoresMonetarios()
        {
            ovTXT_ValorPreFixado.attr_monetarioMoeda = tipoMoeda;
            ovTXT_ValorPreFixado.Commit();

            ovTXT_ValorDaCommodity.attr_monetarioMoeda = tipoMoeda;
            ovTXT_ValorDaCommodity.Commit();
        }

        async Task PreencheTela()
        {
            // Looks up the negotiation saved for this order. When none exists, the fields stay
            // empty and commodity stays null until the user picks one.
            pedidoVendaNegociacaoTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetNegociacaoTroca(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);

            if (pedidoVendaNegociacaoTroca != null)
            {
                ovTXT_Commodity.Text = pedidoVendaNegociacaoTroca.cultura;
                ovTXT_ValorPreFixado.Text = string.Format(configMonetaria, "{0:C}", pedidoVendaNegociacaoTroca.valorFixado);
                ovTXT_ValorLiquido.Text = string.Format(configMonetaria, "{0:C}", pedidoVendaNegociacaoTroca.valorLiquido);
                // The start date is non-nullable while the end date is optional, hence the
                // null-conditional call.
                ovTXT_DataDeInicioDaEntrega.Text = pedidoVendaNegociacaoTroca.dataInicioEntrega.ToShortDateString();
                ovTXT_DataDeFimDaEntrega.Text = pedidoVendaNegociacaoTroca.dataFimEntrega?.ToShortDateString();
                ovTXT_QuantidadeAEntregar.Text = pedidoVendaNegociacaoTroca.quantidadeEntregar.ToNumero(2);
                ovTXT_ValorPTAXPreFixado.Text = string.Format(configMonetaria, "{0:C}", pedidoVendaNegociacaoTroca.valorPtax);
                ovTXT_ValorDaCommodity.Text = string.Format(configMonetaria, "{0:C}", pedidoVendaNegociacaoTroca.valorCommodity);
                ovTV_ValorPreFixado.Text = (pedidoVendaNegociacaoTroca.preFixadoReais == 1) ? GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado_Dollar).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true) : GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true);
                ovTV_ValorLiquido.Text = (pedidoVendaNegociacaoTroca.preFixadoReais == 1) ? GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado_Dollar).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true) : GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPreFixado).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true);
                ovTV_ValorPTAXPreFixado.Text = (pedidoVendaNegociacaoTroca.preFixadoDollar == 1) ? GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPTAXPreFixado2).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true) : GetString(Resource.String.pedido_venda_negociacao_label_da_ovTV_ValorPTAXPreFixado).ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, manterMaiusculoMinusculo: true);
                ovTXT_LocalEntrega.Text = pedidoVendaNegociacaoTroca.siloLocal;

                // Restores commodity and silo from the saved ids, so the record can be recomputed
                // or saved without picking them again.
                InicializaSeletores(pedidoVendaNegociacaoTroca);
            }

            ovLL_ValorDaCommodity.Visibility = RegraPedidoVendaNegociacao.pedidoVenda.exibirValorCommodity ? ViewStates.Visible : ViewStates.Gone;

            // Dollar orders hide the PTAX and commodity rows even when exibirValorCommodity asked
            // to show the commodity value.
            if (RegraPedidoVendaNegociacao.pedidoVenda.dolar)
            {
                ovLL_ValorPTAXPreFixado.Visibility = ViewStates.Gone;
                ovLL_ValorDaCommodity.Visibility = ViewStates.Gone;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            iMenu = menu;
            this.MenuInflater.Inflate(Resource.Menu.menu_item_adicionar, menu);
            menu.FindItem(Resource.Id.action_save).SetVisible(true);

            // Finalized orders, and orders with ValidarCota == 1 when the rule locks fields on
            // finalization, reload the form elements with other options, lock them and hide the
            // save action.
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado || ((RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1) && RegraPedidoVendaNegociacao.VerificaSeBloqueiaCamposAoFinalizarPedido))
            {
                FormElements = el.ItensMenu(
                    ovTL_Parent, true, true, true
                );

                fv.BloquearCampos(FormElements, true);
                iMenu.FindItem(Resource.Id.action_save).SetVisible(false);
            }


            return base.OnCreateOptionsMenu(menu);
        }

        private void InicializaSeletores(PedidoVendaNegociacaoTroca pedidoVendaNegociacaoTroca)
        {
            // Only the two ids are restored; the other condition fields are not needed for
            // recomputing or saving.
            this.commodity = new CondicaoTabelaPrecoTroca()
            {
                idCondicaoTabelaPrecoTroca = pedidoVendaNegociacaoTroca.idCondicaoTabelaPrecoTroca.Value,
                idCultura = pedidoVendaNegociacaoTroca.idCultura
            };

            // The silo is rebuilt only when both the delivery location and the silo id are stored;
            // otherwise siloLocal stays null and both ids are saved as null.
            if (pedidoVendaNegociacaoTroca.idLocalEntrega.HasValue)
            {
                if (pedidoVendaNegociacaoTroca.IDSilo.HasValue)
                {
                    this.siloLocal = new CRM.Entidades.entidades.Silo()
                    {
                        idlocal = pedidoVendaNegociacaoTroca.idLocalEntrega.Value,
                        Local = pedidoVendaNegociacaoTroca.siloLocal,
                        idsilo = pedidoVendaNegociacaoTroca.IDSilo.Value
                    };
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_save:
                    // Salvar runs asynchronously and calls back later; the activity closes only
                    // when the save reports success.
                    Salvar((salvou =>
                    {
                        if (salvou)
                        {
                            Finish();
                        }
                    }));
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async Task<bool> AssociaValoresCampos()
        {
            // Moving focus to the container first makes the prefixed field lose focus, so its
            // change handler sees the last edit.
            ovTL_Parent.RequestFocus();

            if (!fv.Validate(FormElements))
            {
                return false;
            }

            if (!ovTXT_ValorPreFixado.Text.ToDecimal(configMonetaria).Equals(pedidoVendaNegociacaoTroca.valorFixado))
            {
                await ReprocessarValorCommodity(ovTXT_ValorPreFixado.Text.ToDecimal(configMonetaria));
            }

            pedidoVendaNegociacaoTroca.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
            pedidoVendaNegociacaoTroca.idCondicaoTabelaPrecoTroca = commodity.idCondicaoTabelaPrecoTroca;
            pedidoVendaNegociacaoTroca.idCultura = commodity.idCultura;
            pedidoVendaNegociacaoTroca.valorFixado = ovTXT_ValorPreFixado.Text.ToDecimal(configMonetaria);
            pedidoVendaNegociacaoTroca.valorLiquido = ovTXT_ValorLiquido.Text.ToDecimal(configMonetaria).Value;
            
            // The start date is unwrapped with Value, so it must parse, while the end date keeps
            // the nullable result.
            pedidoVendaNegociacaoTroca.dataInicioEntrega = ovTXT_DataDeInicioDaEntrega.Text.ParseDateTime().Value;
            pedidoVendaNegociacaoTroca.dataFimEntrega= ovTXT_DataDeFimDaEntrega.Text.ParseDateTime();
            
            // Quantity is parsed without the currency format, since it is not a currency value,
            // and falls back to zero.
            pedidoVendaNegociacaoTroca.quantidadeEntregar = ovTXT_QuantidadeAEntregar.Text.ToDecimal().GetValueOrDefault();
            pedidoVendaNegociacaoTroca.valorPtax = ovTXT_ValorPTAXPreFixado.Text.ToDecimal(configMonetaria).Value;
            pedidoVendaNegociacaoTroca.valorCommodity = ovTXT_ValorDaCommodity.Text.ToDecimal(configMonetaria).Value;
            // With no silo selected, both the location id and the silo id are saved as null.
            pedidoVendaNegociacaoTroca.idLocalEntrega = this.siloLocal?.idlocal;
            pedidoVendaNegociacaoTroca.IDSilo = this.siloLocal?.idsilo;

            return true;
        }

        /// <summary>
        /// The same instance is shared by loading, recomputation, saving and the unsaved-changes
        /// check on back.
        /// </summary>
        PedidoVendaNegociacaoTroca pedidoVendaNegociacaoTroca { get; set; }
        IMenu iMenu;

        /// <summary>
        /// A finalized order, or one with ValidarCota == 1 whose fields are locked, skips saving
        /// and reports success, so the caller closes the screen without writing anything.
        /// </summary>
        async void Salvar(Action<bool> callback)
        {
            // Same rule as OnCreateOptionsMenu: a ValidarCota order skips saving only when the
            // rule locks its fields.
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado || ((RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1) && RegraPedidoVendaNegociacao.VerificaSeBloqueiaCamposAoFinalizarPedido))
            {
                callback(true); return;
            }

            if (!await AssociaValoresCampos())
            {
                callback(false); return;
            }

            // The progress indicator is shown only while the repository save is awaited; skipped
            // or invalid saves never show it.
            SetProgressBarIndeterminateVisibility(true);
            var salvou = await RegraPedidoVendaNegociacaoTroca.SalvarPedidoVendaNegociacaoTroca(pedidoVendaNegociacaoTroca);
            SetProgressBarIndeterminateVisibility(false);
            callback(salvou);
        }

        public async override void OnBackPressed()
        {
            // A form that fails validation counts as changed, so the user is asked before leaving
            // instead of losing the input silently.
            bool alterouRegistro = await AssociaValoresCampos() == false;

            if (!alterouRegistro)
                alterouRegistro = await RegraPedidoVendaNegociacaoTroca.AlterouRegistro(pedidoVendaNegociacaoTroca);

            if (alterouRegistro)
            {
                // Confirming tries to save and leaves only when the save succeeds; declining
                // leaves without saving.
                this.abreConfirmacao(Resource.String.label_cancelar,
                    Resource.String.saida_sem_salvar,
                    delegate
                    {
                        Salvar((salvou => { if (salvou) base.OnBackPressed(); }));
                    },
                    delegate
                    {
                        base.OnBackPressed();
                    }
                );
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
