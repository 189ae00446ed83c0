/*
 * Lists the selected quote's formulator rows, meaning items with no product ID whose record type
 * is not FUNCIONALIDADE. It mirrors the product item list, which uses the same layout logic with
 * the opposite IDProduto test. Tapping a row selects that item on the quote and opens
 * CotacaoItemActivity to edit it. The add menu opens the same screen for a new item. Both tag the
 * request with TipoItem "FORMULADOR". The list is rebuilt in PreencheLista at creation and after
 * any child activity returns. Unlike the product list, this screen sets no currency formatter
 * itself.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.cotacao;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.cotacao
{
    [Activity(Label = "CotacaoItemFormuladorConsultaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CotacaoItemFormuladorConsultaActivity : CRMActivity
    {
        /// <summary>
        /// Guards PreencheLista until SetContentView has run, so the view lookups below have a
        /// layout to search.
        /// </summary>
        bool loaded = false;

        private ListView ovLV_Lista
        {
            get { return (ListView)FindViewById(Resource.Id.ovLV_Lista); }
        }

        private LinearLayout ovEmptyMessage
        {
            get { return (LinearLayout)FindViewById(Resource.Id.ovEmptyMessage); }
        }

        public CotacaoItemFormuladorConsultaActivity() : base(Resource.String.act_cotacao_formulador_consulta, string.Empty, true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A true result from FechandoActivity ends creation before the layout is set and
            // before loaded is raised.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ls_cotacao_itens_formulador);

            ovLV_Lista.ItemClick += OvLV_Lista_ItemClick;

            loaded = true;

            PreencheLista();
        }

        private void OvLV_Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item is stored on the quote first, because the edit screen reads the current
            // item rather than an intent extra.
            CotacaoBO.CotacaoSelecionada.Item.Selecionar(e.Parent.GetItemAtPosition(e.Position).Cast<CotacaoItem>());

            Intent abrirDialog = new Intent(this, typeof(CotacaoItemActivity));
            abrirDialog.PutExtra("novo", false);
            // "FORMULADOR" tells the shared item screen which kind of row it is editing; the
            // product list sends "ITEM" to the same activity.
            abrirDialog.PutExtra("TipoItem", "FORMULADOR");
            DroidUtils.AbreActivity(abrirDialog);
            
        }

        private void PreencheLista()
        {
            if (!loaded)
                return;

            // Example: three rows, one with a product, one FUNCIONALIDADE row without a product,
            // and one plain row without a product. Only the last passes, so the count is 1 and the
            // empty message is hidden.
            ovEmptyMessage.Visibility = CotacaoBO.DBCotacaoItens.Where(w => w.IDProduto == null && w.TipoRegistro != CotacaoItem.EnumTipoRegistro.FUNCIONALIDADE).Count() > 0 ? ViewStates.Gone : ViewStates.Visible;

            ovLV_Lista.Adapter = new CotacaoItemListaAdapter(this, CotacaoBO.DBCotacaoItens.Where(w => w.IDProduto == null && w.TipoRegistro != CotacaoItem.EnumTipoRegistro.FUNCIONALIDADE).ToList());
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_adicionar, menu);

            // The add entry is made visible unconditionally; no quote state is checked here.
            menu.FindItem(Resource.Id.mi_adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mi_adicionar)
            {
                Intent abrirDialog = new Intent(this, typeof(CotacaoItemActivity));
                abrirDialog.PutExtra("novo", true);
                abrirDialog.PutExtra("TipoItem", "FORMULADOR");
                DroidUtils.AbreActivity(abrirDialog);
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Refills after any returning activity, without looking at requestCode or resultCode.
            PreencheLista();
        }
    }
}
