/*
 * Lists the Propriedade records of the partner from the idParceiro extra and offers one menu
 * action that opens ConsultaPropriedadeActivity with the partner's id and nome. The list is read
 * in OnCreate and again in OnRestart, so it is refreshed each time the activity returns to the
 * foreground after being stopped. Emptiness is judged from the attached adapter's Count rather
 * than from the list itself.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.propriedade;
using Android.Content.PM;
using Android.Views;
using com.pelnedex.crm.activities.propriedade;
using Android.Content;
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;

namespace com.pelnedex.crm.activities.parceiro {
    [Activity(Label = "ConsultaPropriedade_Parceiro_Activity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaPropriedade_Parceiro_Activity : CRMActivity {

        private ListView ovLV_Propriedade => FindViewById<ListView>(Resource.Id.LV_Propriedade);
        private LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.LO_Vazio);
        

        List<Propriedade> listPropriedade;
        IMenu menu;
        /// <summary>
        /// Stays -1 when the idParceiro extra is missing or empty. The menu action refuses to
        /// proceed on that value.
        /// </summary>
        long idParceiro = -1;

        public ConsultaPropriedade_Parceiro_Activity() : base(Resource.String.title_pesquisar_propriedades, "", true, false) {
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_propriedade_list);

            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            PreencheListPropriedades();
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_consulta_propriedade_parceiro, menu);
            this.menu = menu;
            // The item is always made visible here. Unlike the other list screens, bloquearEdicao
            // is not consulted.
            menu.FindItem(Resource.Id.acaoConsulta_propriedade_inserir_visita_objetivas).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            // The action needs both the matching item id and fv.Validate(FormElements) returning
            // true. Otherwise only the base handler runs.
            if (item.ItemId == Resource.Id.acaoConsulta_propriedade_inserir_visita_objetivas && fv.Validate(FormElements)) {
                if (idParceiro == -1) {
                    DCUtils.MostraMensagem(Resource.String.labelParceiroNaoInformado, DCMessagePosition.Bottom);
                } else {
                    var intent = new Intent(this, typeof(ConsultaPropriedadeActivity));
                    // Both extras come from RegraParceiro.parceiro rather than from the idParceiro
                    // field tested above. The id is turned into a string by concatenation.
                    intent.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro + "");
                    intent.PutExtra("nomeParceiro", RegraParceiro.parceiro.nome);
                    StartActivityForResult(intent, 0);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        public void PreencheListPropriedades() {
            // The adapter is built and attached even for an empty result, so no older adapter
            // stays on the list view.
            listPropriedade = PropriedadeRepository.Instance.findPropriedadesDoParceiro(idParceiro, true, true);
            PropriedadeListViewAdapter adapterPropriedade = new PropriedadeListViewAdapter(this, listPropriedade);
            ovLV_Propriedade.Adapter = adapterPropriedade;

            // Reads the count back from the adapter just attached. With three records the empty
            // layout is hidden; with zero it is shown.
            if (ovLV_Propriedade.Adapter.Count > 0) {
                ovLV_empty.Visibility = ViewStates.Gone;
            }else {
                ovLV_empty.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Called after the activity was stopped and comes back, such as on return from
        /// ConsultaPropriedadeActivity, so the list is read again.
        /// </summary>
        protected override void OnRestart() {
            base.OnRestart();
            PreencheListPropriedades();
        }
    }
}
