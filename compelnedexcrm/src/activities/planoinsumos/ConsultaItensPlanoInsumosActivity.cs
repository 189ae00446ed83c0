/*
 * Lists the non-deleted items of the plan held in
 * RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro, shows its gross and net totals, and opens
 * ItemPlanoDeInsumoParceiroActivity to add or edit an item. The plan must already be in that
 * static holder, because it is dereferenced without a null check. The plan's item list is loaded
 * from the repository only while it is null. After every return from the item screen, the plan is
 * refreshed, the list rebuilt and RegraItemPlanoDeInsumoParceiro.limparMemoria called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.planoinsumos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.planoinsumos
{
    [Activity(Label = "ConsultaItensPlanoInsumosActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaItensPlanoInsumosActivity : CRMActivity
    {
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private ListView ovLV_ItemPlanoDeInsumoParceiro => FindViewById<ListView>(Resource.Id.ovLV_ItemPlanoDeInsumoParceiro);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        private EditText ovTXT_ValorTotalBruto => FindViewById<EditText>(Resource.Id.ovTXT_ValorTotalBruto);
        private EditText ovTXT_ValorTotalLiquido => FindViewById<EditText>(Resource.Id.ovTXT_ValorTotalLiquido);

        List<ItemPlanoDeInsumoParceiro> listaItemPlanoDeInsumoParceiro;

        ItemPlanoDeInsumoParceiroRepository itemPlanoDeInsumoParceiroDAO = ItemPlanoDeInsumoParceiroRepository.Instance;
        /// <summary>
        /// The trimmed currency symbol from the prefixed formatter, substituted for
        /// SIMBOLO_MONETARIO in form labels.
        /// </summary>
        private string simboloMonetario => formatacaoPedidoComPrefixo.CurrencySymbol.Trim();

        NumberFormatInfo formatacaoPedidoComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao());
        /// <summary>
        /// Both formatters use the default currency and differ only in the prefix flag. The totals
        /// below use the unprefixed one.
        /// </summary>
        NumberFormatInfo formatacaoPedidoSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao());

        public ConsultaItensPlanoInsumosActivity() : base(2131560995, String.Empty, true)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (this.FechandoActivity()) return;

            // Refreshes the shared plan before the layout and list are built from it.
            RegraPlanoDeInsumoParceiro.atualizarPlanoDeInsumoParceiro();

            SetContentView(Resource.Layout.activity_plano_de_insumo_consulta_itens);

            preencheListaItemPlanoDeInsumoParceiro();

            CRMActivity.FormElements = el.ItensMenu(this.ovTL_Parent, true, false, false);

            // Only labels containing the SIMBOLO_MONETARIO placeholder are rewritten.
            foreach (ItemForm iForm in FormElements)
            {
                if (iForm.Label.Text.Contains("SIMBOLO_MONETARIO"))
                {
                    iForm.Label.Text = iForm.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
                }
            }

            ovLV_ItemPlanoDeInsumoParceiro.ItemClick += ovLV_ItemPlanoDeInsumoParceiro_ItemClick;

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.cadastro_toolbar, menu);
            // The add button shows only when permiteEditarPlanoDeInsumo allows editing the plan.
            menu.FindItem(Resource.Id.ovAddCadastro).SetVisible(RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo());
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent myIntent = null;
            switch (item.ItemId)
            {
                case Resource.Id.ovAddCadastro:
                    myIntent = new Intent(this, typeof(ItemPlanoDeInsumoParceiroActivity));
                    // Adding passes no item ID. The result comes back through OnActivityResult.
                    StartActivityForResult(myIntent, 0);
                    break;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_ItemPlanoDeInsumoParceiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = ObjectTypeHelper.Cast<ItemPlanoDeInsumoParceiro>(e.Parent.GetItemAtPosition(e.Position));

            Intent myIntent = new Intent(this, typeof(ItemPlanoDeInsumoParceiroActivity));
            // The item ID travels as a string extra.
            myIntent.PutExtra("IDItemPlanoDeInsumoParceiro", item.IDItemPlanoDeInsumoParceiro.ToString());
            DroidUtils.AbreActivity(myIntent, 0);
        }

        private void preencheListaItemPlanoDeInsumoParceiro()
        {
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro == null)
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro = itemPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
            }

            // Items flagged excluido stay in the plan's list but are hidden here. A new filtered
            // list is built on each call.
            listaItemPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Where(x => !x.excluido).ToList();

            // Totals come from the plan's own fields, not from summing the listed items.
            this.ovTXT_ValorTotalBruto.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalBruto);
            this.ovTXT_ValorTotalLiquido.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalLiquido);

            if (listaItemPlanoDeInsumoParceiro != null && listaItemPlanoDeInsumoParceiro.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                this.ovLV_ItemPlanoDeInsumoParceiro.Adapter = new ItemPlanoDeInsumoParceiroAdapter(this, listaItemPlanoDeInsumoParceiro);
            }
            else
            {
                // An empty list shows the empty-state layout and detaches any previous adapter.
                this.ovEmpty.Visibility = ViewStates.Visible;
                this.ovLV_ItemPlanoDeInsumoParceiro.Adapter = null;
            }
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Runs for every request and result code, including a cancelled child screen, so the
            // list always reflects the shared plan.
            RegraPlanoDeInsumoParceiro.atualizarPlanoDeInsumoParceiro();

            preencheListaItemPlanoDeInsumoParceiro();

            // Item-level state is cleared only after the list has been rebuilt.
            RegraItemPlanoDeInsumoParceiro.limparMemoria();

        }

    }
}
