using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// The simulation's due dates with their commodity prices (NegociacaoTrocaAdapter). A touch
    /// hands the due date to NegociacaoSimulacaoTrocaActivity through vencimentoSimulacaoTroca,
    /// where the negotiated price is edited.
    /// </summary>
    [Activity(Label = "ConsultaNegociacaoSimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaNegociacaoSimulacaoTrocaActivity : CRMActivity
    {
        /// <summary>The due date being negotiated; the negotiation screen writes it back.</summary>
        public static VencimentoSimulacaoTroca vencimentoSimulacaoTroca { get; set; }

        private ListView ovLV_Vencimentos => FindViewById<ListView>(Resource.Id.ovLV_NegociacaoSimulacaoTroca);
        private LinearLayout ovLL_Empty => FindViewById<LinearLayout>(Resource.Id.ovLL_NegociacaoSimulacaoTroca_Empty);

        private string IDSimulacaoTroca;
        private string IDSilo;
        private string Status;
        private List<VencimentoSimulacaoTroca> listVencimentos = new List<VencimentoSimulacaoTroca>();

        public ConsultaNegociacaoSimulacaoTrocaActivity() : base(Resource.String.simulacao, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_consulta_negociacao_simulacaotroca);
            IDSimulacaoTroca = Intent.GetStringExtra("IDSimulacaoTroca");
            IDSilo = Intent.GetStringExtra("IDSilo");
            Status = Intent.GetStringExtra("Status");
            ovLV_Vencimentos.ItemClick += OvLV_Vencimentos_ItemClick;
            PreencheLista();
        }

        private void PreencheLista()
        {
            // Removed due dates stay in the shared list until saved, so they are left out here.
            listVencimentos = (SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico ?? new List<VencimentoSimulacaoTroca>())
                .Where(v => v.Removido != 1)
                .ToList();
            ovLV_Vencimentos.Adapter = new NegociacaoTrocaAdapter(this, listVencimentos);
            ovLL_Empty.Visibility = listVencimentos.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OvLV_Vencimentos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            vencimentoSimulacaoTroca = listVencimentos[e.Position];
            Intent intent = new Intent(this, typeof(NegociacaoSimulacaoTrocaActivity));
            intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca);
            intent.PutExtra("IDSilo", IDSilo);
            intent.PutExtra("Status", Status);
            StartActivityForResult(intent, 0);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
        }
    }
}
