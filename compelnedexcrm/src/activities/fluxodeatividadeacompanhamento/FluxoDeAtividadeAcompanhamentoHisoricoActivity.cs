using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// History of a followed flow ("IDFluxoDeAtividadeAcompanhamento"): each record entered,
    /// changed or removed in it, newest first; the adapter opens or deletes a record and then
    /// calls PreencheTela to reload.
    /// </summary>
    [Activity(Label = "FluxoDeAtividadeAcompanhamentoHisoricoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FluxoDeAtividadeAcompanhamentoHisoricoActivity : CRMActivity
    {
        private ListView ovLV_Historico => FindViewById<ListView>(Resource.Id.fluxoetapa_LV_Etapas);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.fluxoetapa_LL_Vazio);

        public FluxoDeAtividadeAcompanhamentoHisoricoActivity() : base(Resource.String.fluxoacompanhamento_historico, string.Empty, true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_fluxo_acompanhamento_etapa);
            await PreencheTela();
        }

        public async Task PreencheTela()
        {
            var historico = await new FluxoDeAtividadeAcompanhamentoHistoricoBO().GetListHistoricoAsync(Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1));
            ovLV_Historico.Adapter = new FluxoDeAtividadeAcompanhamentoHistoricoAdapter(this, historico);
            empty.Visibility = historico.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheTela();
        }
    }
}
