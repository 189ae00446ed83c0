using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.plantio;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO.dao;

namespace com.pelnedex.crm.activities.plantio
{
    /// <summary>
    /// Lists the productivity split of a planting (extra "IDPlantio"): per silo, the share of the
    /// volume and the delivery forecast, with PlantioProdutividadeAdapter. The planting screen
    /// opens it after saving.
    /// </summary>
    [Activity(Label = "ConsultaPlantioProdutividadeActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPlantioProdutividadeActivity : CRMActivity
    {
        private ListView ovLV_Produtividade => FindViewById<ListView>(Resource.Id.ovLV_Produtividade);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaPlantioProdutividade);

            try
            {
                var produtividades = new PlantioProdutividadeDAO().GetListPorPlantioColheita(Intent.GetLongExtra("IDPlantio", -1));
                if (produtividades != null && produtividades.Count > 0)
                {
                    ovEmpty.Visibility = ViewStates.Gone;
                    ovLV_Produtividade.Adapter = new PlantioProdutividadeAdapter(this, produtividades);
                }
                else
                    ovEmpty.Visibility = ViewStates.Visible;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
