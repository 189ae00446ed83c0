using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaoanexo;
using com.pelnedex.crm.domain.solicitacaoanexo;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>Lists the attachments of the current request (RegraSolicitacao.solicitacao).</summary>
    [Activity(Label = "ConsultaSolicitacaoAnexoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoAnexoActivity : CRMActivity
    {
        private ListView ovLV_Anexo { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoAnexo); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public ConsultaSolicitacaoAnexoActivity() : base(Resource.String.solicitacao_anexos_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_consulta_solicitacao_anexo);
            await PreencheListAnexos();
        }

        private async Task PreencheListAnexos()
        {
            var anexos = await SolicitacaoAnexoRepository.Instance.GetSolicitacaoAnexosAsync(RegraSolicitacao.solicitacao.IDSolicitacao);
            RunOnUiThread(() =>
            {
                ovLV_Anexo.Adapter = new SolicitacaoAnexoAdapter(this, anexos ?? new List<SolicitacaoAnexo>());
                empty.Visibility = ovLV_Anexo.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheListAnexos();
        }
    }
}
