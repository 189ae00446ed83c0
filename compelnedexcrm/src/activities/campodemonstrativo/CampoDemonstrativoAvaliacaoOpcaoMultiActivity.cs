using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Answers a multiple-choice question ("IDQuestionarioGeralQuestao") of the evaluation held by
    /// CampoDemonstrativoAvaliacaoController: a tap ticks or unticks an option, and the question's
    /// chosen options follow at once (not in view-only mode).
    /// </summary>
    [Activity(Label = "CampoDemonstrativoAvaliacaoOpcaoMultiActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoAvaliacaoOpcaoMultiActivity : CRMActivity
    {
        private ListView ovLV_Opcoes => FindViewById<ListView>(Resource.Id.ovLV_OpcoesMulti);

        public CampoDemonstrativoAvaliacaoOpcaoMultiActivity() : base(Resource.String.questionario_opcoes_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.questionario_opcao_multi);

            long IDQuestao = Intent.GetLongExtra("IDQuestionarioGeralQuestao", -1);
            var questao = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado?.QuestionarioGeralEntidade?.listaQuestionarioGeralQuestao?
                .FirstOrDefault(q => q.IDQuestionarioGeralQuestao == IDQuestao);
            if (questao == null)
            {
                Finish();
                return;
            }
            Title = questao.Descricao;

            var opcoes = questao.listaQuestionarioGeralQuestaoOpcao ?? new List<QuestionarioGeralQuestaoOpcao>();
            var respostas = questao.ContainerQuestionarioGeralPreVisualizacao.ListRespostaOpcao;
            foreach (var opcao in opcoes)
                opcao.check = respostas.Any(r => r.IDQuestionarioGeralQuestaoOpcao == opcao.IDQuestionarioGeralQuestaoOpcao);
            ovLV_Opcoes.Adapter = new CampoDemonstrativoAvaliacaoOpcaoMultiAdapter(this, opcoes);

            ovLV_Opcoes.ItemClick += (sender, e) =>
            {
                if (CampoDemonstrativoAvaliacaoController.ModoVisualizacao) return;
                var opcao = opcoes[e.Position];
                opcao.check = !opcao.check;
                respostas.RemoveAll(r => r.IDQuestionarioGeralQuestaoOpcao == opcao.IDQuestionarioGeralQuestaoOpcao);
                if (opcao.check)
                    respostas.Add(opcao);
                CampoDemonstrativoAvaliacaoController.AlterouRegistro = true;
                (ovLV_Opcoes.Adapter as CampoDemonstrativoAvaliacaoOpcaoMultiAdapter).NotifyDataSetChanged();
            };
            SetResult(Result.Ok);
        }
    }
}
