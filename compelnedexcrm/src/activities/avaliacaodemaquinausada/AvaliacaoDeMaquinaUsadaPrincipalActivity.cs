/*
 * Hosts a one-page view pager that shows the used-machine evaluation fragment, with menu items to
 * finalize the evaluation or open its images. Both actions use whatever evaluation the static
 * property of AvaliacaoDeMaquinaUsadaController holds at that moment. Finalizing loads the
 * technical evaluation and its configurator and validates them. When the configurator has an
 * approval rule, it also saves the evaluation and checks whether approval is required. It
 * finalizes only when validation passes and no approval blocks it, and the callback closes the
 * activity when it reports success. Visualizar switches to read-only by hiding the finalize item,
 * which also makes image viewing read-only.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.fragments.avaliacaomaquinausada;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using Drarator.Commom;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    [Activity(Label = "AvaliacaoMaquinaUsadaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class AvaliacaoDeMaquinaUsadaPrincipalActivity :  CRMActivity
    {
        internal CustomViewPager viewPager;
        internal ViewPagerAdapter viewPagerAdapter;
        internal IMenu iMenu = null;

        /// <summary>
        /// These initializers copy the current static references from CRMActivity when the instance
        /// is built, so later reassignment of those statics is not seen here.
        /// </summary>
        internal List<ItemForm> elementForm = CRMActivity.FormElements;
        internal ElementsLayout elementsLayout = CRMActivity.el;
        internal FormValidation formValidation = CRMActivity.fv;

        /// <summary>
        /// This is a separate instance from the fragment that OnCreate adds to the adapter.
        /// </summary>
        internal Android.Support.V4.App.Fragment currentFragment = new AvaliacaoDeMaquinaUsadaFragment();
        /// <summary>
        /// Read by OnCreateOptionsMenu each time the menu is built, so once Visualizar clears it
        /// the finalize item stays hidden after the menu is recreated.
        /// </summary>
        internal bool FinalizarAvaliarVisivel = true;
        

        public AvaliacaoDeMaquinaUsadaPrincipalActivity() : base(Resource.String.AvaliacaoTecnica,"")
        {

        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.viewpager_activity);

            viewPager = FindViewById<CustomViewPager>(Resource.Id.viewpager);
            viewPagerAdapter = new ViewPagerAdapter(this.SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;
            // The adapter gets exactly one page, so the pager never swipes to another fragment.
            viewPagerAdapter.AddFragment(new AvaliacaoDeMaquinaUsadaFragment(), GetString(Resource.String.AvaliacaoTecnica));

            // Tells the pager that the page added after the adapter was attached now exists.
            viewPagerAdapter.NotifyDataSetChanged();
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false keeps Android from showing any menu while the activity is closing.
            if (this.FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.atendimento_calendar_activity, menu);
            // Kept so Visualizar can change item visibility after the menu has been built.
            this.iMenu = menu;

            menu.FindItem(Resource.Id.item_finalizar_atendimento).SetVisible(FinalizarAvaliarVisivel);
            menu.FindItem(Resource.Id.item_calenvent_duvidas).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public void Visualizar()
        {
            FinalizarAvaliarVisivel = false;
            
            // Uses the stored menu reference, so this works only after OnCreateOptionsMenu has
            // run.
            iMenu.FindItem(Resource.Id.item_finalizar_atendimento).SetVisible(FinalizarAvaliarVisivel);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.item_finalizar_atendimento:
                    // Finalizar is async void, so the switch breaks and the base call runs before
                    // finalization finishes; Finish happens later, inside the callback.
                    this.Finalizar((salvou) =>
                    {
                        if(salvou)
                            Finish();
                    });
                    break;
                case Resource.Id.item_calenvent_duvidas:
                    AbrirImagem();
                    break;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void AbrirImagem()
        {
            var it = new Android.Content.Intent(this, typeof(AvaliacaoDeMaquinaUsadaConsultaImagemActivity));
            it.PutExtra("idAvaliacaoMaquinaAplicada", AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada);
            // The image screen opens read-only if the launching intent asked for view mode, if the
            // finalize item was hidden, or if the evaluation is Finalizada or
            // FinalizadaDispensada.
            if ("1".Equals(this.Intent.GetStringExtra("visualizar")) || !FinalizarAvaliarVisivel
                || AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.Finalizada || AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.FinalizadaDispensada)
                it.PutExtra("visualizar", "1");
            DroidUtils.AbreActivity(it, 2);
        }

        public override void OnBackPressed()
        {
            // The dialog is dismissed in finally, so it closes whether the base back handling
            // succeeds or throws.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.clover_loading_bar);
            tpd.Show();
            try
            {
                base.OnBackPressed();
            }
            catch (RegraNegocioException ex)
            {
                // Only business-rule exceptions are caught and shown; any other exception
                // propagates.
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Keeps the action bar's selected navigation item in step with the pager position.
        /// </summary>
        public class ViewPageListenerForActionBar : ViewPager.SimpleOnPageChangeListener
        {
            // the action bar
            ActionBar _bar;
            // constructor
            public ViewPageListenerForActionBar(ActionBar bar)
            {
                _bar = bar;
            }
            // select the correct action bar page indicator when the view pager page changes
            public override void OnPageSelected(int position)
            {
                _bar.SetSelectedNavigationItem(position);
            }
        }

        private async void Finalizar(Action<bool> callback = null)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.clover_loading_bar);
            tpd.Show();
            string retorno = string.Empty;
            bool result = true;
            try
            {
                AvaliacaoTecnicaAplicada avaliacaoTecnicaAplicada = new AvaliacaoTecnicaAplicada();
                ConfiguradorAvaliacao ConfiguradorAvaliacao = new ConfiguradorAvaliacao();
                AvaliacaoTecnicaAplicadaBO AvaliacaoTecnicaAplicadaBO = new AvaliacaoTecnicaAplicadaBO(null, null);
                // Both lookups use IDs from the shared evaluation, so the technical evaluation and
                // configurator always belong to that evaluation.
                avaliacaoTecnicaAplicada = await AvaliacaoTecnicaAplicadaBO.GetPorAvaliacaoMaquinaAsync(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDAvaliacaoMaquinaAplicada, true);

                ConfiguradorAvaliacao = await new ConfiguradorAvaliacaoBO(null, null).GetAsync(AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDConfiguradorAvaliacao, true);
                string validacao = AvaliacaoTecnicaAplicadaBO.ValidarFinalizacao(avaliacaoTecnicaAplicada, ConfiguradorAvaliacao);


                bool bloqueiaAprovacao = false;

                // The technical evaluation is saved and checked for approval only when the
                // configurator has an approval rule; otherwise bloqueiaAprovacao stays false.
                if (ConfiguradorAvaliacao.IDRegraAprovacaoTecnica != null)
                {
                    AvaliacaoTecnicaAplicadaBO.Salvar(avaliacaoTecnicaAplicada);

                    bloqueiaAprovacao = await (new AvaliacaoMaquinaAplicadaBO(null,null)).VerficarNecessidadeAprovacaoAvaliacaoTecnicaAsync(avaliacaoTecnicaAplicada);

                    if (bloqueiaAprovacao)
                        retorno = TZ.MSG_AVALIACAODEMAQUINAUSADAREQUERAPROVACAO();
                }

                // A non-null validation string means finalization is refused; it is split on "|".
                // With three or more parts, the third is a zero-based questionnaire index: for
                // "a|b|2" the message shows questionnaire 3 and confirming opens the questionnaire
                // screen with INDICE "2". With fewer parts, the second part is shown as the
                // message.
                if (validacao != null)
                {
                    if (validacao.ToString().Split("|").Length >= 3)
                    {
                        int indiceQuestionario = Int32.Parse(validacao.ToString().Split("|")[2]);
                        CRMActivity.abreConfirmacao(this.Title, String.Format(this.GetString(Resource.String.Questionario_nao_respondido), indiceQuestionario+1), (s1, e1) =>
                        {
                            var it = new Android.Content.Intent(this, typeof(AvaliacaoDeMaquinaUsadaQuestionarioActivity));
                            it.PutExtra("INDICE", indiceQuestionario.ToString());
                            DroidUtils.AbreActivity(it, 0);
                        }, (s1, e1) =>
                        {

                        });
                    }
                    else
                        DroidUtils.MostraMensagem(validacao.ToString().Split("|")[1]);
                    // Only this branch sets result to false, which keeps the caller's callback
                    // from finishing the activity.
                    result = false;
                }
                else if (!bloqueiaAprovacao)
                    AvaliacaoTecnicaAplicadaBO.Finalizar(avaliacaoTecnicaAplicada, ConfiguradorAvaliacao);
                
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
            // The approval message is shown after the progress dialog closes. Finalization was
            // skipped in that case, but result is still true, so the callback closes the activity.
            if (retorno != "")
                DroidUtils.MostraMensagem(retorno);

            // The callback runs after the message, on every path including exceptions, with
            // whatever result holds.
            callback?.Invoke(result);
            
        }

        
    }
}
