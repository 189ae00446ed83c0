using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.utils;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Freight summary of the order in PVPedidoController: one group per freight calculation
    /// (registrant, destination, modality, distance, totals) with its items, in
    /// PVPedidoResumoFreteAdapter.
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoResumoFreteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoResumoFreteActivity : CRMActivity
    {
        private ExpandableListView ovELV_ResumoFrete => FindViewById<ExpandableListView>(Resource.Id.ovELV_ResumoFrete);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        public ConsultaPVPedidoResumoFreteActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_resumo_frete);

            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            try
            {
                var fretes = await new PVPedidoBO().GetResumoCalculaFreteAsync(PVPedidoController.pvPedido);

                RunOnUiThread(() =>
                {
                    ovELV_ResumoFrete.SetAdapter(new PVPedidoResumoFreteAdapter(this, fretes));
                    empty.Visibility = fretes.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
