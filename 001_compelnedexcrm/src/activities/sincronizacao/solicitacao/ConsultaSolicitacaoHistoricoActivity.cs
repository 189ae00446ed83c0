using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.solicitacaonota;
using com.pelnedex.crm.arquitetura.repository.solicitacaostatus;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The history of the current request (RegraSolicitacao.solicitacao, set before this screen
    /// opens): its statuses, newest first, and its notes. The request screen refills itself when
    /// this one closes.
    /// </summary>
    [Activity(Label = "ConsultaSolicitacaoHistoricoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoHistoricoActivity : CRMActivity
    {
        private ListView ovLV_Historico => FindViewById<ListView>(Resource.Id.ovLV_SolicitacaoHistorico);
        private ListView ovLV_Notas => FindViewById<ListView>(Resource.Id.ovLV_SolicitacaoNotas);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        public ConsultaSolicitacaoHistoricoActivity() : base(Resource.String.solicitacao_historico_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_consulta_solicitacao_historico);

            SetProgressBarIndeterminateVisibility(true);
            await PreencheHistorico();
            SetProgressBarIndeterminateVisibility(false);
        }

        private async Task PreencheHistorico()
        {
            long idSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao;
            var status = await SolicitacaoStatusRepository.Instance.GetSolicitacaoStatusPorSolicitacaoAsync(idSolicitacao) ?? new System.Collections.Generic.List<domain.solicitacaostatus.SolicitacaoStatus>();
            var notas = await SolicitacaoNotaRepository.Instance.GetSolicitacaoNotaPorSolicitacaoAsync(idSolicitacao) ?? new System.Collections.Generic.List<domain.solicitacaonota.SolicitacaoNota>();

            RunOnUiThread(() =>
            {
                ovLV_Historico.Adapter = new SolicitacaoHistoricoAdapter(this, status);
                ovLV_Notas.Adapter = new SolicitacaoNotaAdapter(this, notas);
                empty.Visibility = status.Count + notas.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }
    }
}
