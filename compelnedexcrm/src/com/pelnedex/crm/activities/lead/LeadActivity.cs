/*
 * Runs the screen for one lead as two swipeable pages, main data and timeline, each tied to an
 * action-bar tab. Its state lives in LeadController: ContainerCadastroLead holds the lead being
 * edited, and IsVisualizar decides which menu actions appear. Convert, service and scheduling
 * first call Salvar on the main-data fragment, then set an IsConverter or AtualizarLinhaDoTempo
 * flag and start a child activity. OnActivityResult reads those flags to close this screen or
 * refill the timeline. PreparaFragments uses both fragment fields, so it can only run after
 * OnCreate has created them. OnDestroy calls LeadController.CleanUp.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Java.IO;
using Drarator.Commom;
using TZ = Drarator.Commom.TZ;
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using com.pelnedex.crm.com.pelnedex.crm.fragments.lead;
using static CRM.DAO.Contexto;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    [Android.App.Activity(Label = "LeadActivity")]
    public class LeadActivity : CRMActivity
    {
        /// <summary>
        /// Page indexes follow the order of AddFragment in OnCreate: 0 is main data and 1 is the
        /// timeline.
        /// </summary>
        CustomViewPager viewPager;
        internal ViewPagerAdapter viewPagerAdapter;

        /// <summary>
        /// These fragment references are kept so that menu actions, OnActivityResult and
        /// PreparaFragments can call the fragments directly.
        /// </summary>
        DadosPrincipaisFragment _dadosPrincipaisFragment;
        LinhaDoTempoFragment _linhaDoTempoFragment;

        public IMenu iMenu;

        public LeadActivity() : base(Resource.String.Search, string.Empty, false, false) { }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.LeadActivity);
            // The orientation is set on Start.currentActivity, not through this activity, and
            // OnDestroy calls DroidUtils.DesbloquearRotacao.
            Start.currentActivity.RequestedOrientation = ScreenOrientation.Portrait;
            // Tab navigation mode is set before the AddTab calls below.
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

            viewPager = this.FindViewById<CustomViewPager>(Resource.Id.main_view_pager);

            //Pager Listener for ActionBar
            viewPager.AddOnPageChangeListener(new ViewPageListenerForActionBar(ActionBar, () =>
            {
                // Position 1 is the timeline page, so it is refilled each time the user swipes to
                // it.
                if (ActionBar.SelectedTab != null && ActionBar.SelectedTab.Position == 1)
                {
                    _linhaDoTempoFragment.PreencheLinhaDoTempo();
                }
            }));
            // Fragments and tabs are added in the same order, so tab i matches page i. Changing
            // one order without the other would put the wrong page behind a tab.
            viewPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;

            _dadosPrincipaisFragment = new DadosPrincipaisFragment();
            viewPagerAdapter.AddFragment(_dadosPrincipaisFragment, TZ.TXT_DADOSPRINCIPAIS());

            _linhaDoTempoFragment = new LinhaDoTempoFragment();
            viewPagerAdapter.AddFragment(_linhaDoTempoFragment, TZ.TXT_LINHA_DO_TEMPO());

            viewPagerAdapter.NotifyDataSetChanged();

            ActionBar.AddTab(viewPager.GetViewPageTab(ActionBar, TZ.TXT_DADOSPRINCIPAIS()));
            ActionBar.AddTab(viewPager.GetViewPageTab(ActionBar, TZ.TXT_LINHA_DO_TEMPO()));

            // The listener above updates the action bar, and this handler also calls
            // DroidUtils.SelectTab with the same position.
            viewPager.PageSelected += (sender, e) => Tab_Click(sender, e, e.Position);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // No menu is built while FechandoActivity reports that the activity is closing.
            if (FechandoActivity()) return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.CadastroDados, menu);
            // When IsVisualizar is set, every editing action is hidden. Attachments and notes stay
            // visible in all modes.
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!LeadController.IsVisualizar);
            menu.FindItem(Resource.Id.action_converter).SetVisible(!LeadController.IsVisualizar);
            menu.FindItem(Resource.Id.action_deletar).SetVisible(!LeadController.IsVisualizar);

            menu.FindItem(Resource.Id.action_anexos).SetVisible(true);
            menu.FindItem(Resource.Id.action_notas).SetVisible(true);

            menu.FindItem(Resource.Id.action_atendimento).SetVisible(!LeadController.IsVisualizar);
            menu.FindItem(Resource.Id.action_agendamento).SetVisible(!LeadController.IsVisualizar);

            ConfiguradorLead configuradorLead = new ConfiguradorLeadBO().GetByIDGrupoEmpresarial();
            // The product action is hidden only when the group's ProdutosExibir setting equals
            // Ambos. The setting is read again each time the menu is built.
            menu.FindItem(Resource.Id.action_AdicionarProduto).SetVisible(configuradorLead.ProdutosExibir != CRM.Entidades.enums.ConfiguracaoExibicaoSeletor.Ambos);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_salvar:
                    // Salvar(false) also calls LeadController.SalvarLead. On success the shared
                    // container is cleared before returning Ok to the caller.
                    RunOnUiThread(async () =>
                    {
                        if (await Salvar(false))
                        {
                            LeadController.ContainerCadastroLead = null;
                            SetResult(Result.Ok);
                            Finish();
                        }
                    });
                    break;

                case Resource.Id.action_anexos:
                    var intent = new Intent(this, typeof(LeadAnexoListagemActivity));
                    StartActivityForResult(intent, 0);
                    break;

                case Resource.Id.action_AdicionarProduto:
                    intent = new Intent(this, typeof(LeadProdutoListagemActivity));
                    StartActivityForResult(intent, 0);
                    break;

                case Resource.Id.action_notas:
                    intent = new Intent(this, typeof(LeadNotasListagemActivity));
                    StartActivityForResult(intent, 0);
                    break;

                case Resource.Id.action_converter:
                    RunOnUiThread(async () =>
                    {
                        // If the main-data fragment's Salvar returns false, tab 0 is selected so
                        // the user sees that page, and conversion does not start.
                        if (!await _dadosPrincipaisFragment.Salvar())
                        {
                            ActionBar.SelectTab(ActionBar.GetTabAt(0));
                            return;
                        }
                        // This flag makes OnActivityResult finish this screen whatever result
                        // LeadConverterActivity returns.
                        LeadController.IsConverter = true;
                        intent = new Intent(this, typeof(LeadConverterActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;

                case Resource.Id.action_deletar:
                    abreConfirmacao(Resource.String.titulo_pergunta_exclusao, Resource.String.MSG_EXCLUSAO, delegate (object s1, DialogClickEventArgs e1)
                    {
                        // A lead whose IDLead is -1 is closed with Ok without calling Excluir. Any
                        // other lead is deleted first, and the screen closes only if that
                        // succeeds.
                        if (LeadController.ContainerCadastroLead.Lead.IDLead == -1)
                        {
                            SetResult(Result.Ok);
                            Finish();

                        }
                        else
                        {
                            RunOnUiThread(async () =>
                            {
                                if(await Excluir())
                                {
                                    SetResult(Result.Ok);
                                    Finish();
                                }
                            });
                        }
                    }, delegate (object s1, DialogClickEventArgs e1)
                    {
                        return;
                    });
                    break;

                case Resource.Id.action_atendimento:
                    // Service records need an IDLead other than -1. Otherwise a message is shown
                    // and nothing is saved.
                    if (LeadController.ContainerCadastroLead.Lead.IDLead == -1)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_LEADOBRIGATORIOSERVICO(), GravityFlags.Center);
                    }
                    else
                    {
                        RunOnUiThread(async () =>
                        {
                            if (!await _dadosPrincipaisFragment.Salvar())
                            {
                                ActionBar.SelectTab(ActionBar.GetTabAt(0));
                                return;
                            }
                            // This flag makes OnActivityResult refill the timeline even when tab 0
                            // is showing.
                            LeadController.AtualizarLinhaDoTempo = true;
                            intent = new Intent(this, typeof(AtendimentoActivity));
                            // The partner id comes from the branch in Contexto.Instance.IDFilial.
                            // It and the lead id are passed as strings.
                            var filial = new FilialBO().Get(CRM.DAO.Contexto.Instance.IDFilial);
                            intent.PutExtra("idParceiro", filial.IDParceiro.ToString());
                            intent.PutExtra("IDLead", LeadController.ContainerCadastroLead.Lead.IDLead.ToString());
                            StartActivityForResult(intent, 0);
                        });
                    }
                    break;
                case Resource.Id.action_agendamento:
                    // Scheduling follows the same steps as service and also passes the lead's
                    // name.
                    if (LeadController.ContainerCadastroLead.Lead.IDLead == -1)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_LEADOBRIGATORIOAGENDA(), GravityFlags.Center);
                    }
                    else
                    {
                        RunOnUiThread(async () =>
                        {
                            if (!await _dadosPrincipaisFragment.Salvar())
                            {
                                ActionBar.SelectTab(ActionBar.GetTabAt(0));
                                return;
                            }
                            LeadController.AtualizarLinhaDoTempo = true;
                            intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.agenda.AgendaActivity));
                            var filial = new FilialBO().Get(CRM.DAO.Contexto.Instance.IDFilial);
                            intent.PutExtra("idParceiro", filial.IDParceiro.ToString());
                            intent.PutExtra("IDLead", LeadController.ContainerCadastroLead.Lead.IDLead.ToString());
                            intent.PutExtra("Nome", LeadController.ContainerCadastroLead.Lead.Nome.ToString());
                            StartActivityForResult(intent, 0);
                        });
                    }
                    break;
            }
            // The base handler still runs for every item, including the ones handled above.
            return base.OnOptionsItemSelected(item);
        }

        void Tab_Click(object sender, ViewPager.PageSelectedEventArgs e, int position)
        {
            DroidUtils.SelectTab(this, ActionBar, position);

        }

        /// <summary>
        /// With Memoria true, only the fragment's data goes into the in-memory container. With
        /// Memoria false, LeadController.SalvarLead also runs. Exceptions become a message and a
        /// false return, and the finally block closes the progress dialog on every path, including
        /// the early return.
        /// </summary>
        public async Task<bool> Salvar(bool Memoria = true)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();

            try
            {
                if (!await _dadosPrincipaisFragment.Salvar())
                {
                    ActionBar.SelectTab(ActionBar.GetTabAt(0));
                    return false;
                }

                Lead Lead = LeadController.ContainerCadastroLead.Lead;

                if (!Memoria)
                {
                    await LeadController.SalvarLead();
                }

                return true;
            }
            catch (Exception sqle)
            {
                DroidUtils.MostraMensagem(sqle.Message, GravityFlags.Center);
                return false;
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Deletes the lead inside its own transaction. Any exception rolls the transaction back,
        /// shows its message and returns false. The progress dialog is closed after the transaction
        /// is disposed.
        /// </summary>
        public async Task<bool> Excluir()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();
            try
            {
                using (ITransactionDB transactionDB = Util.TransactionDBNewInstance())
                {
                    try
                    {
                        var Lead = LeadController.ContainerCadastroLead.Lead;
                        transactionDB.BeginTransaction();
                        new LeadBO(transactionDB).Excluir(Lead.IDLead);
                        transactionDB.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        transactionDB.Rollback();
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                        return false;
                    }

                }
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Loads the container for LeadController.LeadSelecionado and then fills both fragments. If
        /// IDParceiro is set, a converted-lead message is shown. The callback runs in finally, so
        /// it also runs after a failure, before the dialog closes.
        /// </summary>
        public async Task PreparaFragments(Action callback = null)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();
            try
            {
                await LeadController.CarregaContainer(LeadController.LeadSelecionado);
                await _dadosPrincipaisFragment.PreparaTela();
                _linhaDoTempoFragment.PreencheLinhaDoTempo();
                if (LeadController.ContainerCadastroLead.Lead.IDParceiro != null)
                {
                    DroidUtils.MostraMensagem(TZ.MSG_LEAD_CONVERTIDO(), GravityFlags.Center);
                }

            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                return;
            }
            finally
            {
                if(callback != null) callback();
                tpd.Dismiss();
            }

        }

        /// <summary>
        /// Every child activity is started with request code 0, so every result is handled the same
        /// way. Because &amp;&amp; binds tighter than ||, the timeline refills when tab 1 is
        /// selected or when AtualizarLinhaDoTempo is set.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (LeadController.IsConverter)
            {
                SetResult(Result.Ok);
                Finish();
            }

            if (ActionBar.SelectedTab != null && ActionBar.SelectedTab.Position == 1 || LeadController.AtualizarLinhaDoTempo)
            {
                _linhaDoTempoFragment.PreencheLinhaDoTempo();
            }
        }



        /// <summary>
        /// In edit mode, leaving needs confirmation in the discard dialog, and cancelling it keeps
        /// the screen open. In view mode, leaving is immediate. Both paths return Canceled.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!LeadController.IsVisualizar)
            {
                abreConfirmacao(Resource.String.titulo_pergunta_exclusao, Resource.String.MSG_DESCARTARMUDANCAS, delegate (object s1, DialogClickEventArgs e1)
                {
                    SetResult(Result.Canceled);
                    base.OnBackPressed();
                }, delegate (object s1, DialogClickEventArgs e1)
                {
                    return;
                });
            }
            else
            {
                SetResult(Result.Canceled);
                base.OnBackPressed();
            }


        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Controller state is cleared after the base teardown.
            LeadController.CleanUp();
            DroidUtils.DesbloquearRotacao();
        }


    }

    /// <summary>
    /// Keeps the action bar's selected tab in step with the pager. On each page change it sets the
    /// matching navigation item and then runs the callback. The callback is called unconditionally,
    /// so it must not be null.
    /// </summary>
    public class ViewPageListenerForActionBar : ViewPager.SimpleOnPageChangeListener
    {
        private ActionBar _bar;
        private System.Action _callback;

        public ViewPageListenerForActionBar(ActionBar bar, System.Action Callback)
        {
            _bar = bar;
            _callback = Callback;
        }

        public override void OnPageSelected(int position)
        {
            _bar.SetSelectedNavigationItem(position);
            _callback();
        }
    }


}
