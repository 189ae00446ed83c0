using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.com.pelnedex.crm.adapters.avaliacaomaquinausada;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;

namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    /// <summary>
    /// The corrections requested in the approval steps of the used-machine evaluation held by
    /// AvaliacaoDeMaquinaUsadaController.
    /// </summary>
    [Activity(Label = "ConsultaDadosCorrecaoAvaliadaoDeMaquinaUsadaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaDadosCorrecaoAvaliadaoDeMaquinaUsadaActivity : CRMActivity
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_ListagemCorrecaoAvaliacaoMaquinaUsada);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyCorrecaoAvaliacaoMaquinaUsada);

        public ConsultaDadosCorrecaoAvaliadaoDeMaquinaUsadaActivity() : base(Resource.String.consulta_correcao_avaliacao_maquina_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.consulta_correcao_avaliacaomaquinausada);
            PreencheTela();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private async void PreencheTela()
        {
            try
            {
                var list = await new AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO().GetListJustificativaCorrecao(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada);
                if (list != null)
                {
                    ovLV_Listagem.Adapter = new ConsultaAvaliacaoMaquinaUsadaCorrecaoDesejadaAdapter(this, list);
                    empty.Visibility = list.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
