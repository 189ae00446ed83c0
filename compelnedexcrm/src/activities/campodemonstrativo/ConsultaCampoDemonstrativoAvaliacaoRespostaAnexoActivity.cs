using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Files attached to the answer given to one question ("IDQuestionarioGeralQuestao", as text)
    /// of the plot evaluation being answered (CampoDemonstrativoAvaliacaoController).
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoActivity : CRMActivity
    {
        private ListView ovLV_Anexos => FindViewById<ListView>(Resource.Id.listViewObraAnexo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.emptyListView);

        public ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoActivity() : base(Resource.String.campodemonstrativo_anexos_resposta, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraAnexoLista);
            await PreencheLista();
        }

        private async Task PreencheLista()
        {
            long.TryParse(Intent.GetStringExtra("IDQuestionarioGeralQuestao"), out long idQuestao);
            long idQuestionario = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado?.IDQuestionarioGeralAplicado ?? -1;

            var anexos = new List<QuestionarioGeralAplicadoRespostaAnexo>();
            var respostas = await new QuestionarioGeralAplicadoRespostaDAO(null, null).GetListByIDQuestionarioGeralAplicado(idQuestionario) ?? new List<QuestionarioGeralAplicadoResposta>();
            var anexoDAO = new QuestionarioGeralAplicadoRespostaAnexoDAO(null, null);
            foreach (var resposta in respostas.Where(r => r.IDQuestionarioGeralQuestao == idQuestao))
                anexos.AddRange(await anexoDAO.GetByIDQuestionarioGeralAplicadoRespostaAsync(resposta.IDQuestionarioGeralAplicadoResposta) ?? new List<QuestionarioGeralAplicadoRespostaAnexo>());

            ovLV_Anexos.Adapter = new ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoAdapter(this, anexos);
            empty.Visibility = anexos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
