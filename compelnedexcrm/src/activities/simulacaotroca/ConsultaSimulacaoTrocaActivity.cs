using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.simulacaotroca;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// The barter simulations on the device, newest first, with SimulacaoTrocaAdapter; a touch
    /// opens the simulation.
    /// </summary>
    [Activity(Label = "ConsultaSimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaSimulacaoTrocaActivity : CRMActivity
    {
        private ListView ovLV_SimulacaoTroca => FindViewById<ListView>(Resource.Id.ovLV_SimulacaoTroca);
        private LinearLayout ovLL_Empty => FindViewById<LinearLayout>(Resource.Id.ovLL_SimulacaoTroca_Empty);

        private List<SimulacaoTroca> listSimulacaoTroca = new List<SimulacaoTroca>();

        public ConsultaSimulacaoTrocaActivity() : base(Resource.String.message_hotplate_simulation, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_consulta_simulacaotroca);
            ovLV_SimulacaoTroca.ItemClick += OvLV_SimulacaoTroca_ItemClick;
            PreencheLista();
        }

        private void PreencheLista()
        {
            listSimulacaoTroca = SimulacaoTrocaRepository.Instance.Select()
                .OrderByDescending(s => s.DataCadastro)
                .ToList();
            ovLV_SimulacaoTroca.Adapter = new SimulacaoTrocaAdapter(this, listSimulacaoTroca);
            ovLL_Empty.Visibility = listSimulacaoTroca.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OvLV_SimulacaoTroca_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(SimulacaoTrocaActivity));
            intent.PutExtra("IDSimulacaoTroca", listSimulacaoTroca[e.Position].IDSimulacaoTroca.ToString());
            StartActivityForResult(intent, 0);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
        }
    }
}
