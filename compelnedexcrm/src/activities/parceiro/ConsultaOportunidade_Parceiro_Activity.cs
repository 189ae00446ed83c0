/*
 * Shows the Oportunidade records of the partner id from the idParceiro extra, with an empty-state
 * layout when none are found. The records are read synchronously through OportunidadeRepository.
 * Loading happens once in OnCreate, and the screen has no menu and no item click.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.adapters.oportunidade;
using Android.Views;
using Android.Content.PM;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using System;

namespace com.pelnedex.crm.activities.parceiro {
    [Activity(Label = "ConsultaOportunidade_Parceiro_Activity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaOportunidade_Parceiro_Activity : CRMActivity {

        private ListView ovLV_Oportunidades => FindViewById<ListView>(Resource.Id.LV_Oportunidades);
        private LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.LO_Vazio);
        List<Oportunidade> listOportunidades;
        /// <summary>
        /// Stays -1 when the idParceiro extra is absent or empty. A non-numeric value makes
        /// Convert.ToInt64 throw.
        /// </summary>
        long idParceiro = -1;

        public ConsultaOportunidade_Parceiro_Activity() : base(Resource.String.titleConsultaOportunidades, "", true, false)
        {

        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_consultaOportunidades);

            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            PreencheList();
        }

        /// <summary>
        /// Runs on the calling thread, so the repository read completes inside OnCreate before the
        /// screen is drawn.
        /// </summary>
        public void PreencheList() {
            listOportunidades = OportunidadeRepository.Instance.GetOportunidadesPorParceiro(idParceiro);
            // Cleared before the count check, so an empty result shows only the empty layout.
            ovLV_Oportunidades.Adapter = null;

            if (listOportunidades.Count > 0) {
                ovLV_empty.Visibility = ViewStates.Gone;
                ovLV_Oportunidades.Adapter = new ListaDeOportunidadeAdapter(this, listOportunidades);
            } else {
                ovLV_empty.Visibility = ViewStates.Visible;
            }
        }
    }
}
