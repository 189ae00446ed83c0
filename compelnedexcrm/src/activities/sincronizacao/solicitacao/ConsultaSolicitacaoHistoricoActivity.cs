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
using com.pelnedex.crm.arquitetura.repository.solicitacaonota;
using com.pelnedex.crm.arquitetura.repository.solicitacaostatus;
using com.pelnedex.crm.domain.solicitacaonota;
using com.pelnedex.crm.domain.solicitacaostatus;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// History of the current request (RegraSolicitacao.solicitacao): its statuses in the order
    /// they were recorded and its notes; a tap on a note lists the note's attachments.
    /// </summary>
    [Activity(Label = "ConsultaSolicitacaoHistoricoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoHistoricoActivity : CRMActivity
    {
        private ListView ovLV_Historico { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoHistorico); } }
        private ListView ovLV_Nota { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoNota); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public ConsultaSolicitacaoHistoricoActivity() : base(Resource.String.solicitacao_historico_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_consulta_solicitacao_historico);
            ovLV_Nota.ItemClick += OvLV_Nota_ItemClick;
            await PreencheListas();
        }

        private async Task PreencheListas()
        {
            long idSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao;
            var status = await SolicitacaoStatusRepository.Instance.GetSolicitacaoStatusPorSolicitacaoAsync(idSolicitacao);
            var notas = await SolicitacaoNotaRepository.Instance.GetSolicitacaoNotaPorSolicitacaoAsync(idSolicitacao);
            RunOnUiThread(() =>
            {
                ovLV_Historico.Adapter = new SolicitacaoHistoricoAdapter(this, status ?? new List<SolicitacaoStatus>());
                ovLV_Nota.Adapter = new SolicitacaoNotaAdapter(this, notas ?? new List<SolicitacaoNota>());
                empty.Visibility = ovLV_Historico.Adapter.Count + ovLV_Nota.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        private void OvLV_Nota_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var nota = e.Parent.GetItemAtPosition(e.Position).Cast<SolicitacaoNota>();
            var intent = new Intent(this, typeof(ConsultaSolicitacaoNotaAnexoActivity));
            intent.PutExtra("IDSolicitacaoNota", nota.IDSolicitacaoNota.ToString());
            intent.PutExtra("IDUsuario", nota.IDUsuario?.ToString());
            intent.PutExtra("IDUsuarioCriador", nota.IDUsuarioCriador?.ToString());
            intent.PutExtra("DataHoraCadastro", nota.DataHoraCadastro.ToString());
            StartActivityForResult(intent, 0);
        }

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheListas();
        }
    }
}
