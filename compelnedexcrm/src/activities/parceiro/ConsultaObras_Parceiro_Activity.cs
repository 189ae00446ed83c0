/*
 * Shows the Obra records of the partner id taken from the idParceiro extra, read through
 * ObraRepository.GetObras, in a read-only list. An empty-state layout is shown when nothing is
 * found. The list is loaded once, from OnCreate, with no menu and no click handling.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obra;
using Android.Content.PM;
using System;
using com.pelnedex.crm.activities.obra;
using Android.Content;
using com.pelnedex.crm.utils;
using Android.Views;

namespace com.pelnedex.crm.activities.parceiro {
    [Activity(Label = "ConsultaObras_Parceiro_Activity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaObras_Parceiro_Activity : CRMActivity {

        private ListView ovLV_Obras => FindViewById<ListView>(Resource.Id.LV_Obras);
        private LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.LO_Vazio);

        List<Obra> listObras;
        /// <summary>
        /// Stays -1 when the idParceiro extra is missing or empty. A non-numeric extra makes
        /// Convert.ToInt64 throw a FormatException.
        /// </summary>
        long idParceiro = -1;

        public ConsultaObras_Parceiro_Activity() : base(Resource.String.titlePesquisarObra, "", true, false)
        {

        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_obra_list);

            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            PreencheList();
        }

        /// <summary>
        /// Because this method is async void, OnCreate returns before the list is filled. The view
        /// updates run after the await resumes.
        /// </summary>
        public async void PreencheList() {
            listObras = await ObraRepository.Instance.GetObras(null, "", 0, 50, idParceiro);
            // The previous adapter is cleared first, so an empty result leaves no old rows behind
            // the empty layout.
            ovLV_Obras.Adapter = null;

            if (listObras.Count > 0) {
                ovLV_empty.Visibility = ViewStates.Gone;
                ovLV_Obras.Adapter = new ObraAdapter(this, listObras);
            }else {
                ovLV_empty.Visibility = ViewStates.Visible;
            }
        }
    }
}
