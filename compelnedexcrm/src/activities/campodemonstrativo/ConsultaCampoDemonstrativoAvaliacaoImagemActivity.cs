using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using CRM.DAO.dao;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Pictures recorded with the plot evaluation being answered
    /// (CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado).
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoAvaliacaoImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaCampoDemonstrativoAvaliacaoImagemActivity : CRMActivity
    {
        private ListView ovLV_Imagens => FindViewById<ListView>(Resource.Id.listViewObraAnexo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.emptyListView);

        public ConsultaCampoDemonstrativoAvaliacaoImagemActivity() : base(Resource.String.imagens, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraAnexoLista);
            await PreencheLista();
        }

        private async Task PreencheLista()
        {
            long idQuestionario = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado?.IDQuestionarioGeralAplicado ?? -1;
            var imagens = await new QuestionarioGeralAplicadoImagemDAO(null, null).GetListPorQuestionarioGeralAplicadoAsync(idQuestionario);
            ovLV_Imagens.Adapter = new ConsultaCampoDemonstrativoAvaliacaoImagemAdapter(this, imagens);
            empty.Visibility = imagens.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
