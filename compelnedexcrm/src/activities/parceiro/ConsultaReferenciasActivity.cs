/*
 * Lists the Referencia entries cached on RegraParceiro.parceiro.listReferencia and opens
 * ReferenciasActivity to add an entry or edit the clicked one. On the first load, each Referencia
 * is given its referenciabancaria and referenciacomercial, both looked up by that entry's own
 * Idreferencia. Later fills reuse the cache without any repository read. The insert action appears
 * only when bloquearEdicao is false.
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
using com.pelnedex.crm.arquitetura.repository.referencia;
using com.pelnedex.crm.arquitetura.repository.referenciabancaria;
using com.pelnedex.crm.arquitetura.repository.referenciacomercial;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.parceiro {
    [Activity (Label = "ConsultaReferenciasActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaReferenciasActivity : CRMActivity {

        private ListView _Referencias_LV => FindViewById<ListView>(Resource.Id.LV_Referencias);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Three repository singletons. The bancaria and comercial ones are read once per entry,
        /// and only on the first load.
        /// </summary>
        private readonly ReferenciaRepository ReferenciaDAO = ReferenciaRepository.Instance;
        private readonly ReferenciaBancariaRepository ReferenciaBancariaDAO = ReferenciaBancariaRepository.Instance;
        private readonly ReferenciaComercialRepository ReferenciaComercialDAO = ReferenciaComercialRepository.Instance;

        public ConsultaReferenciasActivity() : base(Resource.String.labelConsultarReferencias) {
        }

        protected override void OnCreate(Android.OS.Bundle bundle) {
            base.OnCreate(bundle);
            // Returns before the layout is set when FechandoActivity() reports true, so no handler
            // or list is set up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_referencia_list);
            _Referencias_LV.ItemClick += _Referencias_LV_ItemClick;

            preencheListReferencias();
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_acao_inserir, menu);
            // The insert item is visible only while the shared parceiro's bloquearEdicao is false.
            menu.FindItem(Resource.Id.acao_inserir).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            if (item.ItemId == Resource.Id.acao_inserir)
            {
                // No Idreferencia extra is added here, unlike the item-click path, and there is no
                // limit on how many references can be added.
                var intent = new Intent(this, typeof(ReferenciasActivity));
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void _Referencias_LV_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
            // The clicked row's item is cast to Referencia. Its Idreferencia is sent under the
            // extra name "Idreferencia", with a capital I.
            var referencia = ((ListView)e.Parent).GetItemAtPosition(e.Position).Cast<Referencia>();

            var intent = new Intent(this, typeof(ReferenciasActivity));
            intent.PutExtra("Idreferencia", referencia.Idreferencia.ToString());
            // This opens the edit screen asking for a result, so OnActivityResult refreshes the
            // list after an existing entry is edited.
            StartActivityForResult(intent, 0);
        }

        public void preencheListReferencias() {
            // Only a null cache triggers loading. An empty list counts as loaded and is not read
            // again.
            if (RegraParceiro.parceiro.listReferencia == null) {
                RegraParceiro.parceiro.listReferencia = ReferenciaDAO.GetPorIDParceiro(RegraParceiro.parceiro.idParceiro);

                // Each entry costs two more reads. With three references, the first load makes 1 +
                // 3 × 2 = 7 repository calls.
                foreach (var referencia in RegraParceiro.parceiro.listReferencia) {
                    referencia.referenciabancaria = ReferenciaBancariaDAO.GetPorID(referencia.Idreferencia);
                    referencia.referenciacomercial = ReferenciaComercialDAO.GetPorID(referencia.Idreferencia);
                }
            }

            // Emptiness is judged on all cached entries, deleted ones included. The adapter
            // receives only the entries whose excluido is false.
            if (RegraParceiro.parceiro.listReferencia != null && RegraParceiro.parceiro.listReferencia.Count() > 0) {
                ovEmpty.Visibility = ViewStates.Gone;
                _Referencias_LV.Adapter = new ReferenciasAdapter(this, RegraParceiro.parceiro.listReferencia.Where(s => !s.excluido).ToList());
            } else {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            // Runs after the insert or edit screen returns, whatever the result code, so changes to the
            // cached list appear here.
            preencheListReferencias();
        }
    }
}
