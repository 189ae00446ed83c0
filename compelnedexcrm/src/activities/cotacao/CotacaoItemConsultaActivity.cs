/*
 * Lists the selected quote's items that have a product ID and are not of record type
 * FUNCIONALIDADE. The list and its empty-state message are rebuilt in PreencheLista from
 * CotacaoBO.DBCotacaoItens, first at creation and again after any child activity returns. Tapping
 * a row stores that item as the quote's current item and then opens CotacaoItemActivity to edit
 * it. The add menu entry opens the same screen in "new" mode. Both paths tag the request with
 * TipoItem "ITEM". The static currency formatter is refreshed in OnCreate, so it follows whichever
 * quote is selected at that moment.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using com.pelnedex.crm.adapters.cotacao;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Globalization;

namespace com.pelnedex.crm.activities.cotacao
{
    [Activity(Label = "CotacaoItemConsultaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CotacaoItemConsultaActivity : CRMActivity
    {
        /// <summary>
        /// Set only after the layout is inflated, so PreencheLista never looks up views that do not
        /// exist yet; a result arriving before then leaves the list untouched.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Static, so the item adapter can read it; it is rebuilt in OnCreate from the currency of
        /// the quote selected then.
        /// </summary>
        public static NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CRM.Regras.regras.CotacaoBO.CotacaoSelecionada.Moeda));

        /// <summary>
        /// Each access calls FindViewById again, so the view is only available after SetContentView
        /// has run.
        /// </summary>
        private ListView ovLV_Lista
        {
            get { return (ListView)FindViewById(Resource.Id.ovLV_Lista); }
        }

        private LinearLayout ovEmptyMessage
        {
            get { return (LinearLayout)FindViewById(Resource.Id.ovEmptyMessage); }
        }

        public CotacaoItemConsultaActivity() : base(Resource.String.act_cotacao_item_consulta, string.Empty, true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before any layout or handler setup when FechandoActivity reports true, so
            // loaded stays false and nothing is filled.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ls_cotacao_itens);

            ovLV_Lista.ItemClick += OvLV_Lista_ItemClick;
            // Recomputed here because the static initializer ran once, with whatever quote was
            // selected when the class was first used.
            configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CRM.Regras.regras.CotacaoBO.CotacaoSelecionada.Moeda));

            loaded = true;

            PreencheLista();
        }

        private void OvLV_Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked row's item is selected on the quote before the intent is sent, so
            // CotacaoItemActivity finds it as the current item.
            CotacaoBO.CotacaoSelecionada.Item.Selecionar(e.Parent.GetItemAtPosition(e.Position).Cast<CotacaoItem>());

            Intent abrirDialog = new Intent(this, typeof(CotacaoItemActivity));
            abrirDialog.PutExtra("novo", false);
            abrirDialog.PutExtra("TipoItem", "ITEM");
            DroidUtils.AbreActivity(abrirDialog);
        }

        private void PreencheLista()
        {
            if (!loaded)
                return;

            // The filter matches the one the adapter gets: a list holding only FUNCIONALIDADE rows
            // or only rows with a null IDProduto shows the empty message.
            ovEmptyMessage.Visibility = CotacaoBO.DBCotacaoItens.Where(w => w.IDProduto != null && w.TipoRegistro != CotacaoItem.EnumTipoRegistro.FUNCIONALIDADE).Count() > 0 ? ViewStates.Gone : ViewStates.Visible;

            // A new adapter over a fresh ToList snapshot is built on every call, so later changes
            // to DBCotacaoItens appear only after the next refill.
            ovLV_Lista.Adapter = new CotacaoItemListaAdapter(this, CotacaoBO.DBCotacaoItens.Where(w => w.IDProduto != null && w.TipoRegistro != CotacaoItem.EnumTipoRegistro.FUNCIONALIDADE).ToList());
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_adicionar, menu);

            menu.FindItem(Resource.Id.mi_adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mi_adicionar)
            {
                Intent abrirDialog = new Intent(this, typeof(CotacaoItemActivity));
                abrirDialog.PutExtra("novo", true);
                abrirDialog.PutExtra("TipoItem", "ITEM");
                DroidUtils.AbreActivity(abrirDialog);
            }
            // The base result is returned even after the add entry was handled here.
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The list is rebuilt after every result, whatever the request or result code, so
            // edits and additions show up on return.
            PreencheLista();
        }
    }
}
