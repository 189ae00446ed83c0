using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.container;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// The questionnaires applied to the demonstration fields the user created or is responsible
    /// for. A tap opens the evaluation in CampoDemonstrativoAvaliacaoPrincipalActivity.
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoAvaliacoesActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaCampoDemonstrativoAvaliacoesActivity : CRMActivity
    {
        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_ListagemAvaliacoesCampoDemonstrativo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyAvaliacoesCampoDemonstrativo);

        private List<ContainerListaResponderAvaliacaoCampoDemonstrativo> lista = new List<ContainerListaResponderAvaliacaoCampoDemonstrativo>();

        public ConsultaCampoDemonstrativoAvaliacoesActivity() : base(Resource.String.consulta_campo_demonstrativo_avaliacoes_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_campodemonstrativo_avaliacoes);
            ovLV_Listagem.ItemClick += (sender, e) =>
            {
                var item = lista[e.Position];
                // The evaluation screen reads the applied questionnaire again from these ids.
                CampoDemonstrativoAvaliacaoController.emMemoria = false;
                var intent = new Intent(this, typeof(CampoDemonstrativoAvaliacaoPrincipalActivity));
                intent.PutExtra("IDCampoDemonstrativo", item.IDCampoDemonstrativo);
                intent.PutExtra("IDQuestionarioGeralAplicado", item.IDQuestionarioGeralAplicado);
                intent.PutExtra("IDQuestionarioGeral", item.IDQuestionarioGeral);
                DroidUtils.AbreActivity(intent, 2);
            };
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            try
            {
                // Situacao 0 and no partner or product: every evaluation of the user's fields.
                var filtro = new ContainerFiltroResponderAvaliacaoCampoDemonstrativo
                {
                    IDsUsuariosHierarquia = new List<long>(),
                    FiltrarPorUsuarioCadastro = true,
                    Situacao = 0
                };
                lista = await new QuestionarioGeralAplicadoDAO().GetListResponderAvaliacaoCampoDemonstrativoAsync(filtro) ?? new List<ContainerListaResponderAvaliacaoCampoDemonstrativo>();
                ovLV_Listagem.Adapter = new ConsultaCampoDemonstrativoAvaliacoesAdapter(this, lista);
                empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
