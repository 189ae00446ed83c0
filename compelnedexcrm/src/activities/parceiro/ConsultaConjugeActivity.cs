/*
 * Lists the Conjuge entries cached on RegraParceiro.parceiro.listConjuge and opens ConjugeActivity
 * to insert a new entry or edit the clicked one. The cache is read from ConjugeRepository only
 * while it is still null, and every later fill reuses it. The list is filled in OnCreate and again
 * in OnActivityResult. Inserting is refused while an entry not marked excluido exists, and the
 * insert item is hidden when bloquearEdicao is set.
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
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.conjuge;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.conjuge;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.parceiro {
    [Activity (Label = "ConsultaConjugeActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaConjugeActivity : CRMActivity {

        private ListView _Conjuge_LV => FindViewById<ListView>(Resource.Id.LV_Conjuge);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Repository singleton, used only to fill the cache when it is still null.
        /// </summary>
        private readonly ConjugeRepository ConjugeDAO = ConjugeRepository.Instance;

        public ConsultaConjugeActivity() : base(Resource.String.labelConsultarConjuges) {
        }

        protected override void OnCreate(Android.OS.Bundle bundle) {
            base.OnCreate(bundle);
            // Returns before SetContentView when FechandoActivity() reports true, so no view
            // lookup or list fill runs.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_conjuge_list);
            // The view properties call FindViewById on every access, so they only find the list
            // after SetContentView has run.
            _Conjuge_LV.ItemClick += _Conjuge_LV_ItemClick;
            preencheListConjuge();
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_acao_inserir, menu);
            // The insert item is visible only while bloquearEdicao on the shared parceiro is
            // false.
            menu.FindItem(Resource.Id.acao_inserir).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            if (item.ItemId == Resource.Id.acao_inserir)
            {
                // At most one active Conjuge is allowed. If every cached entry has excluido set,
                // or the list is empty, the insert screen opens; if any entry is active, the
                // message is shown instead.
                if (RegraParceiro.parceiro.listConjuge.Where(s => !s.excluido).FirstOrDefault() == null)
                {
                    var intent = new Intent(this, typeof(ConjugeActivity));
                    StartActivityForResult(intent, 0);
                }
                else
                    DCUtils.MostraMensagem(Resource.String.labelNaoPodeInserirMaisConjuge, DCMessagePosition.Bottom);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void _Conjuge_LV_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
            // The clicked row's item is cast to Conjuge, and its idConjuge goes to ConjugeActivity
            // as a string extra named idConjuge.
            var Conjuge = ((ListView)e.Parent).GetItemAtPosition(e.Position).Cast<Conjuge>();

            var intent = new Intent(this, typeof(ConjugeActivity));
            intent.PutExtra("idConjuge", Conjuge.idConjuge.ToString());
            StartActivityForResult(intent, 0);
        }

        public void preencheListConjuge() {
            // A null cache means nothing was loaded yet. An empty list counts as loaded and is not
            // read again.
            if (RegraParceiro.parceiro.listConjuge == null)
            {
                RegraParceiro.parceiro.listConjuge = ConjugeDAO.GetPorIDParceiro(RegraParceiro.parceiro.idParceiro);
            }

            // Emptiness is judged on the whole cached list, deleted entries included, while the
            // adapter receives only the entries whose excluido is false.
            if (RegraParceiro.parceiro.listConjuge.Count() > 0) {
                ovEmpty.Visibility = ViewStates.Gone;
                _Conjuge_LV.Adapter = new ConjugeAdapter(this, RegraParceiro.parceiro.listConjuge.Where(s => !s.excluido).ToList());
            } else {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            // Refreshes after the insert or edit screen returns, so the spouse's changes appear.
            preencheListConjuge();
        }
    }
}
