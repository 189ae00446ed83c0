namespace com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral
{
    using System;
    using System.Collections.Generic;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;

    using global::com.pelnedex.crm.activities;
    using global::com.pelnedex.crm.adapters._geral;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    using global::com.pelnedex.crm.com.pelnedex.crm.fragments.questionariogeral;

    using CRM.Entidades.container;
    using CRM.Regras.regras;

    /// <summary>
    /// Answers one general questionnaire, the one set in ConsultaQuestionarioGeral before the
    /// screen opens: a page with its information and a page with its questions. The menu saves
    /// the answers, saves and goes back, or reads them again from the database.
    /// </summary>
    [Activity(Label = "QuestionarioGeralActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class QuestionarioGeralActivity : CRMActivity
    {
        /// <summary>
        /// The questionnaire to answer; the screens that open this one set it first.
        /// </summary>
        public static ConsultaQuestionarioGeral ConsultaQuestionarioGeral { get; set; }

        internal CustomViewPager viewPager;
        internal ViewPagerAdapter viewPagerAdapter;
        internal IMenu iMenu = null;

        internal List<ItemForm> elementForm = CRMActivity.FormElements;
        internal ElementsLayout elementsLayout = CRMActivity.el;
        internal FormValidation formValidation = CRMActivity.fv;

        private QuestionarioGeralQuestionarioFragment questionarioFragment;

        public QuestionarioGeralActivity() : base(Resource.String.questionario_geral_titulo, "") { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.viewpager_activity);
            if (ConsultaQuestionarioGeral != null)
                Title = ConsultaQuestionarioGeral.DescricaoQuestionarioGeral;

            // The questionnaire is read from the database for this screen, editable until a
            // fragment finds it cannot be answered.
            QuestionarioGeralController.emMemoria = false;
            QuestionarioGeralController.ModoVisualizacao = false;

            viewPager = FindViewById<CustomViewPager>(Resource.Id.viewpager);
            viewPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;
            viewPagerAdapter.AddFragment(new QuestionarioGeralInformacoesFragment(), GetString(Resource.String.questionario_geral_informacoes));
            questionarioFragment = new QuestionarioGeralQuestionarioFragment();
            viewPagerAdapter.AddFragment(questionarioFragment, GetString(Resource.String.questionario_geral_titulo));
            viewPagerAdapter.NotifyDataSetChanged();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_questionario_geral, menu);
            iMenu = menu;
            menu.FindItem(Resource.Id.ovMnItemGravar).SetVisible(!QuestionarioGeralController.ModoVisualizacao);
            menu.FindItem(Resource.Id.ovMnItemGravarVoltar).SetVisible(!QuestionarioGeralController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMnItemGravar)
            {
                Gravar(false);
                return true;
            }
            if (item.ItemId == Resource.Id.ovMnItemGravarVoltar)
            {
                Gravar(true);
                return true;
            }
            if (item.ItemId == Resource.Id.ovMnItemRestaurarDados)
            {
                // Drops the answers held in memory and reads the saved ones again.
                QuestionarioGeralController.emMemoria = false;
                questionarioFragment?.PreencheTelaAvaliacao();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Gravar(bool voltar)
        {
            if (QuestionarioGeralController.QuestionarioGeralAplicado == null) return;
            var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();
            try
            {
                await new QuestionarioGeralAplicadoBO().SalvarAsync(QuestionarioGeralController.QuestionarioGeralAplicado);
                DroidUtils.MostraMensagem(GetString(Resource.String.questionario_geral_gravado));
                if (voltar)
                {
                    SetResult(Result.Ok);
                    Finish();
                }
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
    }
}
