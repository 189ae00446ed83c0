using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.avaliacaodemaquinausada;
using CRM.DAO.dao;

namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    /// <summary>
    /// Pictures recorded in the technical evaluation of the used-machine appraisal being edited
    /// (AvaliacaoDeMaquinaUsadaController); "visualizar" = "1" opens it read-only.
    /// </summary>
    [Activity(Label = "AvaliacaoDeMaquinaUsadaConsultaImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AvaliacaoDeMaquinaUsadaConsultaImagemActivity : CRMActivity
    {
        private ListView ovLV_Imagens => FindViewById<ListView>(Resource.Id.listViewObraAnexo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.emptyListView);

        public AvaliacaoDeMaquinaUsadaConsultaImagemActivity() : base(Resource.String.imagens, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraAnexoLista);
            await PreencheLista();
        }

        private async Task PreencheLista()
        {
            long idAvaliacaoTecnica = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada?.AvaliacaoTecnicaAplicada?.IDAvaliacaoTecnicaAplicada ?? -1;
            var imagens = await new AvaliacaoTecnicaImagemAplicadaDAO(null, null).GetListPoAvaliacaoTecnicaAsync(idAvaliacaoTecnica);
            ovLV_Imagens.Adapter = new AvaliacaoDeMaquinaUsadaImagemAdapter(this, imagens);
            empty.Visibility = imagens.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
