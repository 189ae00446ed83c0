using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Lists the consultancies of the partner held by RegraParceiro with
    /// ConsultaParceiroConsultoriaAdapter. The partner's consultancy list is read from the
    /// repository while it is not loaded yet; entries deleted in memory are left out.
    /// </summary>
    [Activity(Label = "ConsultaConsultoriaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaConsultoriaActivity : CRMActivity
    {
        ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        ListView ovLV_Consultoria => FindViewById<ListView>(Resource.Id.ovLV_Consultoria);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.frm_parceiro_consultoria_cabec);
            preencheListConsultoria();
        }

        public void preencheListConsultoria()
        {
            if (RegraParceiro.parceiro.listConsultoria == null)
                RegraParceiro.parceiro.listConsultoria = parceiroDAO.GetParceiroConsultoria(RegraParceiro.parceiro.idParceiro);

            var consultorias = RegraParceiro.parceiro.listConsultoria.Where(s => !s.excluido).ToList();
            if (consultorias.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Consultoria.Adapter = new ConsultaParceiroConsultoriaAdapter(this, consultorias);
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            preencheListConsultoria();
        }
    }
}
