using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;

namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>
    /// Lists, from the visit screen, the business areas of the partner in the extra "idParceiro"
    /// (as text) with AtendimentoAreaDeNegocioAdapter.
    /// </summary>
    [Activity(Label = "ConsultaAreaNegocio_Atendimento_Activity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaAreaNegocio_Atendimento_Activity : CRMActivity
    {
        ListView ovLV_AreaNegocio => FindViewById<ListView>(Resource.Id.ovLV_AreaNegocio);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.frm_parceiro_areanegocio_cabec);

            var idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro") ?? "0");
            var areas = ParceiroRepository.Instance.GetAreasNegocioParceiro(idParceiro);
            if (areas != null && areas.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_AreaNegocio.Adapter = new AtendimentoAreaDeNegocioAdapter(this, areas);
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }
    }
}
