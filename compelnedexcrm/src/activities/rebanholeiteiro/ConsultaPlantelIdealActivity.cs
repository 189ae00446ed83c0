/*
 * Shows a read-only list of PlantelIdeal rows for one vistoria and one animal type. OnCreate reads
 * both IDs from the launching Intent as strings, sets the layout and calls PreencheTela.
 * PreencheTela queries RebanhoLeiteiroRepository, binds the rows through PlantelIdealAdapter and
 * toggles the empty-state panel. OnActivityResult runs PreencheTela again when a returning screen
 * reports Ok, so the list is rebuilt from the repository rather than patched in place.
 */
using Android.App;
using Android.Content.PM;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{


    [Activity(Label = "ConsultaPlantelIdealActivity", ConfigurationChanges =
      ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPlantelIdealActivity : CRMActivity
    {
        /// <summary>
        /// Holds the rows from the last PreencheTela call; each reload replaces both this list and
        /// the adapter.
        /// </summary>
        private List<PlantelIdeal> listPlantelIdeal;
        RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Stays null when the Intent extra is missing or empty; PreencheTela then throws
        /// InvalidOperationException on .Value, which the catch in OnCreate reports.
        /// </summary>
        long? IDVistoriaRebanhoLeiteiro;
        long? IDTipoAnimal;
        private global::Android.Widget.ListView ovLV_PlantelIdeal
        {
            get { return this.FindViewById<global::Android.Widget.ListView>(2131302407); }
        }

        private global::Android.Widget.LinearLayout ovLL_Vazio
        {
            get { return this.FindViewById<global::Android.Widget.LinearLayout>(2131304268); }
        }

        public ConsultaPlantelIdealActivity() : base(2131558985, "", false, false)
        {
        }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                if (FechandoActivity())
                    return;

                // Extras arrive as strings; a non-numeric value makes Convert.ToInt64 throw
                // FormatException, which is caught below and shown as a message.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDTipoAnimal")))
                    IDTipoAnimal = Convert.ToInt64(this.Intent.GetStringExtra("IDTipoAnimal"));

                SetContentView(2131427846);

                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.CENTER);
            }
        }

        private void PreencheTela()
        {

            listPlantelIdeal = rebanhoLeiteiroDAO.GetPlantelIdealPorVistoriaRebanhoLeiteiroETipoAnimal(IDVistoriaRebanhoLeiteiro.Value, IDTipoAnimal.Value).ToList();

            ovLV_PlantelIdeal.Adapter = new PlantelIdealAdapter(this, listPlantelIdeal);

            // The empty panel is Visible only when the adapter has zero rows: 0 rows gives
            // Visible, 4 rows gives Gone.
            ovLL_Vazio.Visibility = ovLV_PlantelIdeal.Adapter == null || ovLV_PlantelIdeal.Adapter.Count > 0 ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;

        }

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent data)
        {
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

    }
}
