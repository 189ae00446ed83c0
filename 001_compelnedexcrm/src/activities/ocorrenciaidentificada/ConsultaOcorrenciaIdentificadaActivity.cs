using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;

namespace com.pelnedex.crm.activities.ocorrenciaidentificada
{
    /// <summary>
    /// The occurrences identified in the visit being edited (RegraAtendimento.atendimento), listed
    /// with OcorrenciaIdentificadaAdapter; a tap opens OcorrenciaIdentificadaActivity with the
    /// occurrence's "idOcorrenciaIdentificada". The list is read again when that screen returns.
    /// </summary>
    [Activity(Label = "ConsultaOcorrenciaIdentificadaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaOcorrenciaIdentificadaActivity : CRMActivity
    {
        ListView ovLV_OcorrenciaIdentificada => FindViewById<ListView>(Resource.Id.ovLV_OcorrenciaIdentificada);
        TextView ovTV_SemOcorrencias => FindViewById<TextView>(Resource.Id.ovTV_SemOcorrencias);

        OcorrenciaIdentificadaAdapter adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.consulta_ocorrencia_identificada);

            ovLV_OcorrenciaIdentificada.ItemClick += (s, e) =>
            {
                var intent = new Intent(this, typeof(OcorrenciaIdentificadaActivity));
                intent.PutExtra("idOcorrenciaIdentificada", adapter[e.Position].idOcorrenciaIdentificada);
                StartActivityForResult(intent, 0);
            };

            PreencheLista();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
        }

        void PreencheLista()
        {
            var atendimento = RegraAtendimento.atendimento;
            var lista = OcorrenciaIdentificadaRepository.Instance.findOcorrenciasSafraVigentePorProdutor(atendimento.idParceiro, null, atendimento.idAtendimento);

            adapter = new OcorrenciaIdentificadaAdapter(this, lista);
            ovLV_OcorrenciaIdentificada.Adapter = adapter;
            ovTV_SemOcorrencias.Visibility = lista.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
