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
    /// occurrence's "idOcorrenciaIdentificada", the add item opens it for a new one. The list is
    /// read again when that screen returns.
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

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_add, menu);
            menu.FindItem(Resource.Id.menu_add_registro).SetVisible(RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento));
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add_registro)
                StartActivityForResult(new Intent(this, typeof(OcorrenciaIdentificadaActivity)), 0);
            return base.OnOptionsItemSelected(item);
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
