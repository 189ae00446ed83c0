/*
 * Lists the PlanoDeInsumo records of the partner from the idParceiro extra and offers a search
 * action that opens ConsultaPlanoSafraActivity. Each load also stores the result in
 * RegraAtendimento.atendimento.listPlanoDeInsumo, so that shared list holds this partner's plans
 * afterwards. The list is read in OnCreate and again in OnRestart, which refreshes it when the
 * user comes back from the search screen or any other activity that stopped this one.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.planosafra;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.planodeinsumo;
using Android.Content.PM;
using Android.Views;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.utils;
using Android.Content;
using System;
using com.pelnedex.crm.activities.planosafra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;

namespace com.pelnedex.crm.activities.parceiro {
    using PlanoDeInsumo = global::com.pelnedex.crm.domain.planodeinsumo.PlanoDeInsumo;
    [Activity(Label = "ConsultaPlanoSafra_Parceiro_Activity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaPlanoSafra_Parceiro_Activity : CRMActivity {

        private ListView ovLV_Planos => FindViewById<ListView>(Resource.Id.LV_Planos);
        private LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.LO_Vazio);
        
        List<PlanoDeInsumo> listPlanoInsumo;
        IMenu menu;
        /// <summary>
        /// Stays -1 when no idParceiro extra arrives. The search action checks for that value.
        /// </summary>
        long idParceiro = -1;

        public ConsultaPlanoSafra_Parceiro_Activity() : base(Resource.String.title_pesquisar_planosDeInsumos, "", true, false) {
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_planosafra_list);

            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            PreencheList();
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_facilidades_pesquisar, menu);
            this.menu = menu;
            menu.FindItem(Resource.Id.acaoResultado_pesquisar).SetVisible(true);
            
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            // The action runs only for the search item and only when fv.Validate(FormElements)
            // returns true. Otherwise only the base handler runs.
            if (item.ItemId == Resource.Id.acaoResultado_pesquisar && fv.Validate(FormElements)) {
                // -1 means no idParceiro extra was received, so the message is shown instead of
                // the search screen.
                if (idParceiro == -1) {
                    DCUtils.MostraMensagem(Resource.String.msgPlanoDeInsumoPesquisaSemParceiro, DCMessagePosition.Bottom);
                } else {
                    var intent = new Intent(this, typeof(ConsultaPlanoSafraActivity));
                    // The id sent comes from RegraParceiro.parceiro rather than from the
                    // idParceiro field checked above. RedirectParceiro is passed as the string
                    // "true".
                    intent.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro + "");
                    intent.PutExtra("RedirectParceiro", "true");
                    StartActivityForResult(intent, 0);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        public void PreencheList() {
            // Replaces the shared list on every call, so RegraAtendimento.atendimento keeps
            // whatever the most recent caller loaded.
            RegraAtendimento.atendimento.listPlanoDeInsumo = PlanoDeInsumoRepository.Instance.findPlanoDeInsumoDoParceiro(-1, idParceiro, true);
            listPlanoInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo;
            // Cleared before the count check, so an empty result leaves no stale rows.
            ovLV_Planos.Adapter = null;

            if (listPlanoInsumo.Count > 0) {
                ovLV_empty.Visibility = ViewStates.Gone;
                ovLV_Planos.Adapter = new PlanoSafraAdapter(this, listPlanoInsumo);
            }else {
                ovLV_empty.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Runs when the activity comes back after being stopped, so returning from the search
        /// screen reloads the list and the shared list.
        /// </summary>
        protected override void OnRestart() {
            base.OnRestart();
            PreencheList();
        }
    }
}
