using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacao;
using com.pelnedex.crm.domain.itemquestionariosolicitacao;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The prioritisation questionnaire of the current request (RegraSolicitacao.solicitacao):
    /// the items of its request type in force, each rated by the user; the adapter shows the
    /// priority level the weighted ratings reach. Leaving the screen puts that level on the
    /// request, which the request screen saves.
    /// </summary>
    [Activity(Label = "SolicitacaoPriorizacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class SolicitacaoPriorizacaoActivity : CRMActivity
    {
        private ListView ovLV_Priorizacao => FindViewById<ListView>(Resource.Id.ovLV_Priorizacao);
        private EditText ovETX_DescricaoTEMP => FindViewById<EditText>(Resource.Id.ovETX_DescricaoTEMP);

        private List<ItemQuestionarioSolicitacao> itens = new List<ItemQuestionarioSolicitacao>();

        public SolicitacaoPriorizacaoActivity() : base(Resource.String.solicitacao_priorizacao_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_solicitacao_priorizacao);
            ovETX_DescricaoTEMP.Enabled = false;

            SetProgressBarIndeterminateVisibility(true);
            await PreencheQuestionario();
            SetProgressBarIndeterminateVisibility(false);
        }

        private async Task PreencheQuestionario()
        {
            var solicitacao = RegraSolicitacao.solicitacao;
            itens = await ItemQuestionarioSolicitacaoRepository.Instance.GetItemQuestionarioSolicitacao(solicitacao.IDTipoSolicitacao, solicitacao.IDSolicitacao)
                    ?? new List<ItemQuestionarioSolicitacao>();
            // The stored answers count from the start, so the level is the one they reach.
            itens.ForEach(i => { i.ValorMarcado = i.ValorInformado; i.Valor = i.Peso * i.ValorInformado; });

            var nivel = await ItemQuestionarioSolicitacaoRepository.Instance.GetNivelPriorizacaoSolicitacao(solicitacao.IDSolicitacao, solicitacao.IDTipoSolicitacao);

            RunOnUiThread(() =>
            {
                ovLV_Priorizacao.Adapter = new SolicitacaoPriorizacaoAdapter(this, itens);
                ovETX_DescricaoTEMP.Text = nivel?.Descricao ?? string.Empty;
            });
        }

        public override async void OnBackPressed()
        {
            var solicitacao = RegraSolicitacao.solicitacao;
            if (itens.Count > 0 && solicitacao != null)
            {
                var nivel = await ItemQuestionarioSolicitacaoRepository.Instance.GetDescricaoNivelPriorizacao(itens.Sum(i => i.Valor), solicitacao.IDTipoSolicitacao);
                if (nivel != null)
                    solicitacao.IdSolicitacaoNivelPriorizacao = nivel.IdSolicitacaoNivelPriorizacao;
            }
            SetResult(Result.Ok);
            base.OnBackPressed();
        }
    }
}
