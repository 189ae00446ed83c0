/*
 * Lists the Filho entries cached on RegraParceiro.parceiro.listFilho and opens FilhosActivity to
 * insert a new entry or edit the clicked one. The cache is loaded through FilhoRepository only
 * while it is null. Both paths start FilhosActivity for a result, and OnActivityResult refills the
 * list from the shared cache when it returns. Inserting has no limit on the number of entries, but
 * the insert item is shown only when bloquearEdicao is false.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.repository.filho;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.filho;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.parceiro {
    [Activity (Label = "ConsultaFilhosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaFilhosActivity : CRMActivity {

        private ListView _Filhos_LV => FindViewById<ListView>(Resource.Id.LV_Filhos);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        /// <summary>
        /// Repository singleton, read only when the cached list is still null.
        /// </summary>
        private readonly FilhoRepository FilhosDAO = FilhoRepository.Instance;

        public ConsultaFilhosActivity() : base(Resource.String.labelConsultarFilhos) {
        }

        protected override void OnCreate(Android.OS.Bundle bundle) {
            base.OnCreate(bundle);
            // Returns before the layout is set when FechandoActivity() reports true, so the list
            // and its handler are never set up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_filhos_list);
            _Filhos_LV.ItemClick += _Filhos_LV_ItemClick;
            preencheListFilhos();
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_acao_inserir, menu);
            // The insert item is shown only while the shared parceiro's bloquearEdicao is false.
            menu.FindItem(Resource.Id.acao_inserir).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            if (item.ItemId == Resource.Id.acao_inserir)
            {
                // No idFilho extra is added here, unlike the item-click path below.
                var intent = new Intent(this, typeof(FilhosActivity));
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void _Filhos_LV_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
            // The row item is cast to Filho, and its idFilho is passed as a string extra.
            var filho = ((ListView)e.Parent).GetItemAtPosition(e.Position).Cast<Filho>();

            var intent = new Intent(this, typeof(FilhosActivity));
            intent.PutExtra("idFilho", filho.idFilho.ToString());
            // Opened for a result, so OnActivityResult refreshes the list after an edit.
            StartActivityForResult(intent, 0);
        }

        public void preencheListFilhos() {
            // The repository is read only while the cache is null. An empty list is kept as
            // loaded.
            if (RegraParceiro.parceiro.listFilho == null) {
                RegraParceiro.parceiro.listFilho = FilhosDAO.GetPorIDParceiro(RegraParceiro.parceiro.idParceiro);
            }

            // The empty layout is hidden when the cache has any entry, even a deleted one. The
            // adapter gets only entries whose excluido is false.
            if (RegraParceiro.parceiro.listFilho.Count() > 0) {
                ovEmpty.Visibility = ViewStates.Gone;
                _Filhos_LV.Adapter = new FilhosAdapter(this, RegraParceiro.parceiro.listFilho.Where(s => !s.excluido).ToList());
            } else {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            // Refills from the cache on every return, whatever the request or result code.
            preencheListFilhos();
        }
    }
}
