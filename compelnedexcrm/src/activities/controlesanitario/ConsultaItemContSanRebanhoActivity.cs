/*
 * Lists the items of one herd sanitary-control record, whose id arrives as the string extra
 * IDControleSanitarioRebanho. OnCreate loads that record, then PreencheTela queries its items,
 * binds them to the list and toggles the empty-state panel. Tapping an item opens
 * ItemContSanRebanhoActivity for that item. The new-item menu opens the same screen with the
 * parent record id. Any activity result makes PreencheTela reload from the repository.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.controlesanitario;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.controlesanitario
{
    [Activity(Label = "ConsultaItemContSanRebanhoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]

    public class ConsultaItemContSanRebanhoActivity : CRMActivity
    {
        private ListView ovLV_ItemContSanRebanho { get { return FindViewById<ListView>(Resource.Id.ovLV_ItemContSanRebanho); } }
        private LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovEmpty); } }

        /// <summary>
        /// This field is set only when the intent carries the id extra. PreencheTela and the
        /// new-item menu both read its id, so both depend on that extra being present.
        /// </summary>
        private ControleSanitarioRebanho controleSanitarioRebanho;
        private List<ItemContSanRebanho> listItemContSanRebanho = new List<ItemContSanRebanho>();
        private ControleSanitarioRebanhoRepository controleSanitarioRebanhoDAO = new ControleSanitarioRebanhoRepository();
        private ItemContSanRebanhoRepository itemContSanRebanhoDAO = new ItemContSanRebanhoRepository();
        /// <summary>
        /// Computed once at construction from the shared atendimento; it controls only the
        /// visibility of the new-item menu entry.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaItemContSanRebanhoActivity() : base(Resource.Layout.fcm_item_cont_san_rebanho, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                if (FechandoActivity())
                    return;

                this.SetContentView(Resource.Layout.dcs_list_view);
                ovLV_ItemContSanRebanho.ItemClick += ovLV_ItemContSanRebanho_ItemClick;

                // The extra is a string converted with Convert.ToInt64. A non-numeric value throws
                // and is reported by the catch below.
                if (!String.IsNullOrEmpty(this.Intent.GetStringExtra("IDControleSanitarioRebanho")))
                {
                    controleSanitarioRebanho = controleSanitarioRebanhoDAO.GetPorID(Convert.ToInt64(this.Intent.GetStringExtra("IDControleSanitarioRebanho")));
                }
                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }

        }

        private void ovLV_ItemContSanRebanho_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ItemContSanRebanho item = ObjectTypeHelper.Cast<ItemContSanRebanho>(e.Parent.GetItemAtPosition(e.Position));

                Intent intent = new Intent(this, typeof(ItemContSanRebanhoActivity));
                // Only the item id is passed, as a string.
                intent.PutExtra("IDItemContSanRebanho", item.IDItemContSanRebanho.ToString());
                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            // forca exibicao dos itens do menu de opcoes
            MenuInflater.Inflate(Resource.Menu.fcm_itemcontsanrebanho_menu, menu);
            // The new-item entry appears only when the retroactive-edit rule allows it.
            menu.FindItem(Resource.Id.menuNovoitemContSanRebanho).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        // clicou em um item do menu de opcoes
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuNovoitemContSanRebanho:
                    Intent intent = new Intent(this, typeof(ItemContSanRebanhoActivity));
                    // The new item is tied to the parent record through its id, passed as a string
                    // like the other ids in these screens.
                    intent.PutExtra("IDControleSanitarioRebanho", controleSanitarioRebanho.IDControleSanitarioRebanho.ToString());
                    DroidUtils.AbreActivity(intent);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void PreencheTela()
        {
            // Each call replaces the list field with a fresh query, so changes saved in the item
            // screen appear when the user returns.
            listItemContSanRebanho = itemContSanRebanhoDAO.GetPorIDControleSanitarioRebanho(controleSanitarioRebanho.IDControleSanitarioRebanho);
            ovLV_ItemContSanRebanho.Adapter = new ItemContSanRebanhoAdapter(this, listItemContSanRebanho);
            // The empty-state panel shows only for an adapter with zero rows. One or more rows
            // hide it.
            ovEmpty.Visibility = ovLV_ItemContSanRebanho.Adapter == null || ovLV_ItemContSanRebanho.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Refreshes before the base call and regardless of request or result code, so a
            // cancelled edit also triggers a reload.
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
