/*
 * Runs the order-entry screen as three pages in one activity: the order header, its items and its
 * closing page, shown as swiped ViewPager pages with matching action-bar tabs. The order being
 * edited and its mode flags live in static PVPedidoController state, which every method here reads
 * instead of holding its own copy. OnCreate builds the pages and tabs, and both tab taps and
 * swipes go through TabPedido_Click, which checks the page being left before it allows the move.
 * The options menu, the back button and Finish then act on that same shared order: saving,
 * deleting, copying, fixing delivery dates, or restoring the billing branch before the screen
 * closes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using CRM;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.fragments.pvpedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Android.Widget.ImageView;

namespace com.pelnedex.crm.activities.pvpedido
{
    [Activity(Label = "PVPedidoActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public partial class PVPedidoPrincipalActivity : CRMActivity
    {
        /// <summary>
        /// Static, so it is shared by every instance of this activity. TabPedido_Click sets it, and
        /// OnCreateOptionsMenu reads it to decide whether the quantity calculator item is shown.
        /// </summary>
        public static CRM.Entidades.enums.PVTabTipo abaSelecionada { get; set; }

        CustomViewPager viewPager;

        internal ViewPagerAdapter viewPagerAdapter;

        /// <summary>
        /// The page the user is leaving, used to choose which page's fields to check before a move.
        /// It starts at the enum's default value and is updated only after a tab change succeeds.
        /// </summary>
        public CRM.Entidades.enums.PVTabTipo PageSelectedAnterior;

        /// <summary>
        /// Static reference to the last menu inflated by OnCreateOptionsMenu.
        /// </summary>
        public static IMenu iMenu;

        /// <summary>
        /// Public so callers outside this activity can reach the items page. Assigned only when the
        /// screen is not in substitution mode.
        /// </summary>
        public ConsultaPVPedidoItemFragment consultaPVPedidoItemFragment;

        /// <summary>
        /// Assigned only in substitution mode, in place of consultaPVPedidoItemFragment.
        /// </summary>
        ConsultaPVPedidoItemSubstituicaoFragment consultaPVPedidoItemSubstituicaoFragment;

        PVPedidoFragment pvPedidoFragment;

        public PVPedidoFechamentoFragment pvPedidoFechamentoFragment;

        /// <summary>
        /// Assigned when the await at the end of OnCreate completes, so anything that reads it
        /// before then sees null. It is used by the credit-limit menu item, the signature reminder
        /// on back and the delivery-date check.
        /// </summary>
        public CRM.Entidades.entidades.ConfiguradorGeralDePedido ConfiguradorGeralDePedido;

        /// <summary>
        /// Starts as its own new PVPedidoFragment instance, not the pvPedidoFragment created in
        /// OnCreate.
        /// </summary>
        internal Android.Support.V4.App.Fragment currentFragment = new PVPedidoFragment();

        /// <summary>
        /// Re-entry flag for TabPedido_Click. The finally block clears it, so an early return
        /// cannot leave it stuck.
        /// </summary>
        private bool executandoTabPedido;

        public PVPedidoPrincipalActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false)
        { }

        /// <summary>
        /// async void, so the caller does not wait for the configuration load. Pages and tabs are
        /// added in the same order (Pedido, Itens, Fechamento) because the code maps page positions
        /// and tab indexes straight onto PVTabTipo values.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.layout_pv_pedido_principal);

                ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

                viewPager = base.FindViewById<CustomViewPager>(Resource.Id.viewpager);
                // Keeps the action-bar tab selection in step with swipes; see
                // ViewPageListenerForActionBar.
                viewPager.AddOnPageChangeListener(new ViewPageListenerForActionBar(ActionBar));

                viewPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
                viewPager.Adapter = viewPagerAdapter;

                pvPedidoFragment = new PVPedidoFragment();
                pvPedidoFechamentoFragment = new PVPedidoFechamentoFragment();

                viewPagerAdapter.AddFragment(pvPedidoFragment, GetString(Resource.String.TXT_PVPEDIDO));

                // The substitution flag comes from the launching Intent and defaults to false. It
                // is written to static controller state, so it replaces whatever the previous
                // order screen left there.
                PVPedidoController.ModoSubstituicao = Intent.GetBooleanExtra("ModoPedidoDeSubstituicao", false);
                // Reset on every open so item editing in substitution mode starts locked.
                PVPedidoController.LiberaEdicaoItemSubstituicao = false;

                // Chooses which items page fills position 1. Only the normal branch also clears
                // the order's own ModoSubstituicao flag. The substitution branch leaves that flag
                // as it was, and PreencheTelaItens and the delete/finalize rules read it.
                if (!PVPedidoController.ModoSubstituicao)
                {
                    PVPedidoController.pvPedido.ModoSubstituicao = false;
                    consultaPVPedidoItemFragment = new ConsultaPVPedidoItemFragment();
                    viewPagerAdapter.AddFragment(consultaPVPedidoItemFragment, GetString(Resource.String.TXT_ITENS));
                }
                else
                {
                    consultaPVPedidoItemSubstituicaoFragment = new ConsultaPVPedidoItemSubstituicaoFragment();
                    viewPagerAdapter.AddFragment(consultaPVPedidoItemSubstituicaoFragment, GetString(Resource.String.TXT_ITENS));
                }

                // The closing page is added last so it sits at position 2, matching
                // PVTabTipo.Fechamento.
                viewPagerAdapter.AddFragment(pvPedidoFechamentoFragment, GetString(Resource.String.TXT_FECHAMENTO));

                // With three pages, a limit of 4 keeps every page alive while it is off screen.
                // This lets the activity call into any fragment, for example AssociaValoresCampos
                // or PreencheTela, whichever page is visible.
                viewPager.OffscreenPageLimit = 4;

                // Tells the pager that fragments were added after the adapter was attached.
                viewPagerAdapter.NotifyDataSetChanged();

                ActionBar.AddTab(ViewPagerExtensions.GetViewPageTab(viewPager, ActionBar, GetString(Resource.String.TXT_PVPEDIDO), false, null));
                // The items tab title comes from the translation helper, while the other two tabs
                // use string resources.
                ActionBar.AddTab(ViewPagerExtensions.GetViewPageTab(viewPager, ActionBar, Drarator.Commom.TZ.TXT_PVPEDIDO_ITENS(), false, null));
                ActionBar.AddTab(ViewPagerExtensions.GetViewPageTab(viewPager, ActionBar, GetString(Resource.String.TXT_FECHAMENTO), false, null));

                ((View)ActionBar.GetTabAt(0).CustomView.Parent).Click += (sender, e) => TabPedido_Click(sender, e, CRM.Entidades.enums.PVTabTipo.Pedido);

                ((View)ActionBar.GetTabAt(1).CustomView.Parent).Click += (sender, e) => TabPedido_Click(sender, e, CRM.Entidades.enums.PVTabTipo.Itens);

                ((View)ActionBar.GetTabAt(2).CustomView.Parent).Click += (sender, e) => TabPedido_Click(sender, e, CRM.Entidades.enums.PVTabTipo.Fechamento);

                // Swipes use the same handler as tab taps. The page position is cast straight to
                // PVTabTipo, which depends on the page order set above.
                viewPager.PageSelected += (sender, e) => TabPedido_Click(sender, e, (CRM.Entidades.enums.PVTabTipo)e.Position);

                // Loaded last so the pages and tabs exist even if this await fails; a failure only
                // shows the message.
                this.ConfiguradorGeralDePedido = await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync();
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem("Erro: " + e.Message, DCMessagePosition.activity);
            }
        }
        /// <summary>
        /// Fills the three pages in order, behind a progress dialog. The header and items pages are
        /// awaited. PreencheTelaFechamento returns void, so this call starts it without waiting for
        /// it. The finally block dismisses the dialog and always calls callBack with true, even
        /// after an error message.
        /// </summary>
        public async void PreencheTelas(Action<bool> callBack)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();
            try
            {
                await pvPedidoFragment.PreencheTela();

                await PreencheTelaItens();

                PreencheTelaFechamento();
            }
            catch (Exception e)
            {
                DroidUtils.MostraMensagem(e.Message);
            }
            finally
            {
                tpd.Dismiss();

                callBack(true);
            }
        }
        /// <summary>
        /// Chooses the items page from the order's own ModoSubstituicao flag, not from the
        /// controller flag, and passes a callback that does nothing.
        /// </summary>
        public async Task PreencheTelaItens()
        {
            if (PVPedidoController.pvPedido.ModoSubstituicao)
                await consultaPVPedidoItemSubstituicaoFragment.PreencheTela((preencheu) => { });
            else
                await consultaPVPedidoItemFragment.PreencheTela((preencheu) => { });
        }
        public async Task PreencheListView()
        {
            await consultaPVPedidoItemFragment.PreencheListView();
        }
        /// <summary>
        /// Forwards to the header page. RemoverItens defaults to false and is passed through
        /// unchanged.
        /// </summary>
        public async Task CarregaItensPlanoSafra(bool RemoverItens = false)
        {
            await pvPedidoFragment.CarregaItensPlanoSafraAsync(RemoverItens);
        }

        public async void PreencheTelaFechamento()
        {
            await pvPedidoFechamentoFragment.PreencheTela();
        }

        /// <summary>
        /// Central handler for tab changes. It checks the page being left, checks entry into
        /// Fechamento, may open item entry, refreshes the header, and only then selects the tab and
        /// records it. Example: on Pedido, tapping Fechamento first runs the header's
        /// AssociaValoresCampos(true). If that fails, the handler re-selects Pedido and stops. If
        /// it passes, it checks that items exist, and only then moves to Fechamento.
        /// </summary>
        private async void TabPedido_Click(object sender, EventArgs e, CRM.Entidades.enums.PVTabTipo pvTabTipo)
        {
            #region Se já estiver executando, passa direto
            // Calls that arrive while a previous one is still awaiting are dropped. Taps and
            // PageSelected both land here, so one user action can raise more than one call.
            if (this.executandoTabPedido)
                return;

            this.executandoTabPedido = true;
            #endregion

            try
            {
                #region Se todos os campos não estiverem preenchidos, não segue em frente
                // Each failed check re-selects the page being left, so the pager returns there if
                // a swipe had already moved it.
                if (PageSelectedAnterior == CRM.Entidades.enums.PVTabTipo.Pedido)
                {
                    if (!pvPedidoFragment.AssociaValoresCampos(true))
                    {
                        DroidUtils.SelectTab(this, ActionBar, Convert.ToInt32(CRM.Entidades.enums.PVTabTipo.Pedido));
                        return;
                    }
                }
                else if (PageSelectedAnterior == CRM.Entidades.enums.PVTabTipo.Fechamento)
                {
                    if (!pvPedidoFechamentoFragment.AssociaValoresCampos(true))
                    {
                        DroidUtils.SelectTab(this, ActionBar, Convert.ToInt32(CRM.Entidades.enums.PVTabTipo.Fechamento));
                        return;
                    }
                }
                else if (PageSelectedAnterior == CRM.Entidades.enums.PVTabTipo.Itens && !PVPedidoController.pvPedido.IsSubstituicao
                    && !consultaPVPedidoItemFragment.ValidateFormElements())
                {
                    DroidUtils.SelectTab(this, ActionBar, Convert.ToInt32(CRM.Entidades.enums.PVTabTipo.Itens));
                    return;
                }
                #endregion

                #region Valida itens ao acessar a aba de fechamento
                // Only entry into Fechamento needs the extra item check. A normal order asks the
                // BO whether stored items exist for the order id. Substitution mode checks the
                // selected substitution items on the in-memory order instead, without awaiting.
                if (pvTabTipo == CRM.Entidades.enums.PVTabTipo.Fechamento)
                {
                    try
                    {
                        if (!PVPedidoController.pvPedido.ModoSubstituicao)
                            await new PVPedidoBO().ValidarExistsItens(PVPedidoController.pvPedido.IDPVPedido);
                        else
                            new PVPedidoBO().ValidarExistsItensSubstituicaoSelecionados(PVPedidoController.pvPedido);
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message);
                        // On failure it returns to the page the user came from, not always Pedido.
                        DroidUtils.SelectTab(this, ActionBar, Convert.ToInt32(PageSelectedAnterior));
                        return;
                    }
                }
                #endregion

                #region Chama a inclusão de item
                // Opens item entry automatically only when all of these hold: the user is entering
                // Itens, the order has no items, it is linked to an opportunity with a non-zero
                // id, and IDPVPedido is -1, the value OnBackPressed also treats as being outside
                // an order.
                if (pvTabTipo == CRM.Entidades.enums.PVTabTipo.Itens
                    && PVPedidoController.pvPedido.Itens.IsEmpty()
                    && PVPedidoController.pvPedido.OportunidadeEntidade != null
                    && PVPedidoController.pvPedido.OportunidadeEntidade.IDOportunidade != 0
                    && PVPedidoController.pvPedido.IDPVPedido == -1)
                {
                    consultaPVPedidoItemFragment.OvBTN_AdicionarItem_Click();
                }
                #endregion

                #region Altera o cabeçalho do pedido para ficar disponível o modo de edição do pedido
                if (pvTabTipo == CRM.Entidades.enums.PVTabTipo.Pedido)
                {
                    // Going back to the header lets it update its components after items may have
                    // been added.
                    await pvPedidoFragment.ControlaComponentesAposInclusaoDeItem();
                }
                #endregion

                DroidUtils.SelectTab(this, ActionBar, Convert.ToInt32(pvTabTipo));

                // Recorded from the pager's actual position after selection, so the next call
                // checks the page that is really showing.
                this.PageSelectedAnterior = (CRM.Entidades.enums.PVTabTipo)viewPager.CurrentItem;

                abaSelecionada = pvTabTipo;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                this.executandoTabPedido = false;
            }
        }

        /// <summary>
        /// The four Habilita properties query menu permissions each time they are read; nothing is
        /// cached.
        /// </summary>
        public static bool HabilitaAssinatura
        {
            get { return DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CONSULTA_PVPEDIDO_MENU_ASSINATURA); }
        }

        public static bool HabilitaAcompanhamentoPedido
        {
            get { return DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CONSULTA_PVPEDIDO_MENU_ACOMPANHAMENTO); }
        }

        public static bool HabilitaDetalhesProdutor
        {
            get { return DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CONSULTA_PVPEDIDO_MENU_DETALHESPRODUTOR); }
        }

        public static bool HabilitaCopiarPedido
        {
            get { return DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CONSULTA_PVPEDIDO_MENU_ITEM_COPIARPEDIDO); }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false here means no menu is shown while the activity is finishing.
            if (this.FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.pvpedido, menu);
            // Stored statically so other code can reach the current menu items.
            iMenu = menu;

            menu.FindItem(Resource.Id.PVPedido_menu_itemSalvar).SetVisible(!PVPedidoController.ModoVisualizacao);
            // Finalizar stays visible in view-only mode if any release flag or substitution mode
            // is set. Salvar, by contrast, depends only on view-only mode.
            menu.FindItem(Resource.Id.PVPedido_menu_itemFinalizar)
                .SetVisible(
                                !PVPedidoController.ModoVisualizacao ||
                                PVPedidoController.LiberaFinalizar ||
                                PVPedidoController.pvPedido.ModoSubstituicao ||
                                PVPedidoController.LiberaEdicaoItemSubstituicao
                            );

            menu.FindItem(Resource.Id.menuItemExcluir)
                .SetVisible(
                                !PVPedidoController.ModoVisualizacao ||
                                PermiteExcluirSubstituicao()
                            );

            // The freight summary item is hidden for FOB orders that charge freight.
            menu.FindItem(Resource.Id.PVPedido_menu_itemResumoFrete)
                .SetVisible(!PVPedidoController.PedidoFobComCobrancaFrete());

            // The credit-limit item needs the feature switched on and a partner id present in the
            // controller's credit-limit container.
            menu.FindItem(Resource.Id.PVPedido_menu_itemConsultaLimiteCredito)
                .SetVisible(
                                PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.VerificaExibeLimiteDeCredito
                                && PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.IDParceiro.HasValue
                            );

            menu.FindItem(Resource.Id.PVPedido_menu_itemDetalhesProdutor).SetVisible(HabilitaDetalhesProdutor);
            menu.FindItem(Resource.Id.PVPedido_menu_itemAcompanhamento).SetVisible(HabilitaAcompanhamentoPedido);
            menu.FindItem(Resource.Id.PVPedido_menu_itemAssinarPedido).SetVisible(HabilitaAssinatura);
            menu.FindItem(Resource.Id.PVPedido_menu_itemCopiarPedido).SetVisible(HabilitaCopiarPedido);

            // Visibility is worked out only when this method runs. The calculator item needs a
            // negotiation-type configuration that enables it, plus Itens as the last selected tab.
            menu.FindItem(Resource.Id.PVPedido_menu_itemCalculadoraQuantidade).SetVisible(
                ((PVPedidoFragment.pvConfiguradorTipoNegociacao != null) &&
                (PVPedidoFragment.pvConfiguradorTipoNegociacao.HabilitarCalculadoraDeQuantidade) &&
                (abaSelecionada == CRM.Entidades.enums.PVTabTipo.Itens)));

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Deletion is allowed in view-only mode only for a saved substitution record (id not -1).
        /// That holds in two cases: in substitution mode, or on a substitution order that is still
        /// Aberto. A null substitution record always gives false.
        /// </summary>
        private Boolean PermiteExcluirSubstituicao()
        {
            if (PVPedidoController.pvPedido.ModoSubstituicao && PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade != null && PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.IDPVPedidoSubstituicao != -1)
                return true;
            else if (PVPedidoController.pvPedido.IsSubstituicao && PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade != null && PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.IDPVPedidoSubstituicao != -1 && PVPedidoController.pvPedido.Situacao == CRM.Entidades.enums.PVPedidoSituacao.Aberto)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Every case breaks and then falls through to the base implementation. The delete and copy
        /// actions run inside confirmation callbacks, so they happen only after the user accepts.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuItemExcluir:
                    this.abreConfirmacao(Resource.String.TXT_CONFIRMACAO, Resource.String.MSG_EXCLUIRPVPEDIDO, async (s1, e1) =>
                    {
                        TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
                        tpd.Show();
                        try
                        {
                            // Deletes the order with its exchange-rate table and closes the
                            // screen. Finish also restores the billing branch.
                            await new PVPedidoBO().Excluir(PVPedidoController.pvPedido.IDPVPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);
                            this.Finish();
                        }
                        catch (Exception ex)
                        {
                            // If the order is already gone, the error text matches the not-found
                            // message plus a period, and the screen closes instead of showing the
                            // error.
                            if (ex.Message == Drarator.Commom.TZ.TXT_PVPEDIDO_PEDIDO_NAO_ENCONTRADO() + ".")
                                this.Finish();
                            else
                                DroidUtils.MostraMensagem(ex.Message);
                        }
                        finally
                        {
                            tpd.Dismiss();
                        }

                    }, (s1, e1) => { });

                    break;

                case Resource.Id.PVPedido_menu_itemResumoFrete:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPVPedidoResumoFreteActivity)));
                    break;

                case Resource.Id.PVPedido_menu_itemConsultaLimiteCredito:
                    Intent intent = new Intent(this, typeof(ConsultaPVPedidoLimiteCreditoActivity));
                    // The configurator is sent as JSON in an Intent extra, since the object itself
                    // is not passed across activities.
                    intent.PutExtra("ConfiguradorGeralDePedido", JsonConvert.SerializeObject(this.ConfiguradorGeralDePedido));
                    DroidUtils.AbreActivity(intent);
                    break;

                case Resource.Id.PVPedido_menu_itemCalculadoraQuantidade:
                    // Copies the header fields into the shared order before the calculator opens.
                    // The validation result is ignored here.
                    pvPedidoFragment.AssociaValoresCampos(false);
                    DroidUtils.AbreActivity(new Intent(this, typeof(PVPedidoCalculadoraQuantidadeActivity)));
                    break;

                case Resource.Id.PVPedido_menu_itemAssinarPedido:
                    Intent intent_assina = new Intent(this, typeof(PVPedidoAssinaturaActivity));
                    intent_assina.PutExtra("IDPVPedido", PVPedidoController.pvPedido.IDPVPedido);
                    DroidUtils.AbreActivity(intent_assina);
                    break;

                case Resource.Id.PVPedido_menu_itemAcompanhamento:
                    DroidUtils.AbreActivity(new Intent(this, typeof(PVPedidoAcompanhamentoActivity)));
                    break;

                case Resource.Id.PVPedido_menu_itemDetalhesProdutor:
                    DroidUtils.AbreActivity(new Intent(this, typeof(PVPedidoDetalhesProdutorActivity)));
                    break;

                case Resource.Id.PVPedido_menu_itemCopiarPedido:
                    this.abreConfirmacao(Resource.String.TXT_DIALOG_MENSAGEM, Drarator.Commom.TZ.MSG_CONFIRMARCOPIARPEDIDO(PVPedidoController.pvPedido.Codigo), async (s1, e1) =>
                    {
                        TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
                        tpd.Show();
                        // The copy runs in its own transaction: commit on success, roll back and
                        // show the error on failure. The using block disposes it either way.
                        using (var transactionDB = Contexto.Util.TransactionDBNewInstance())
                        {
                            try
                            {
                                transactionDB.BeginTransaction();

                                ContainerValidaEdicaoPVPedido containerValidaEdicaoPVPedido = await new PVPedidoBO(transactionDB).CopiarPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);

                                transactionDB.Commit();

                                // The message shows the code of the new order returned by the
                                // copy, not the code of the order on screen.
                                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_COPIAFINALIZADANOVOPEDIDO(containerValidaEdicaoPVPedido.PVPedido.Codigo));
                            }
                            catch (Exception ex)
                            {
                                transactionDB.Rollback();
                                DroidUtils.MostraMensagem(ex.Message);
                            }
                            finally
                            {
                                tpd.Dismiss();
                            }
                        }
                    }, (s1, e1) => { });

                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// async void override: the system does not wait for it, so leaving happens through
        /// explicit base.OnBackPressed calls inside the awaited checks and dialogs. A
        /// RegraNegocioException from validation shows its message and keeps the user on the
        /// screen.
        /// </summary>
        public override async void OnBackPressed()
        {
            // A null order, or an id of -1, leaves at once with no checks or prompts.
            if (PVPedidoController.pvPedido == null || PVPedidoController.pvPedido.IDPVPedido == -1) //Se estiver fora do Pedido.
            {
                base.OnBackPressed();
            }
            else
            {
                TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
                tpd.Show();

                bool descartar = false;
                bool alterouRegistros = false;

                try
                {
                    // The partial-order check runs only when the order is editable.
                    if (!PVPedidoController.ModoVisualizacao)
                        await new PVPedidoBO().ValidarPedidoParcial(PVPedidoController.pvPedido);

                    // Substitution path: taken only when substitution items are selected on a
                    // saved order.
                    if (PVPedidoController.pvPedido.ModoSubstituicao && PVPedidoController.pvPedido.ItensSelecionadosSubstituicao.Count > 0 && PVPedidoController.pvPedido.IDPVPedido != -1)//Dentro da substituicao
                    {
                        alterouRegistros = await new PVPedidoSubstituicaoBO().AlterouItensSubstituidos(PVPedidoController.pvPedido);

                        if (alterouRegistros)
                        {
                            if (await abreConfirmacaoAsync(Resource.String.TXT_CONFIRMACAO, "Você tem alterações de Substituição que ainda não foram salvas. Deseja descartá-las?", false, false, true, true))
                                descartar = true;
                        }

                        // Inside this branch ModoSubstituicao is already true, so this leaves only
                        // when nothing changed. Together with the next check, exactly one back
                        // call happens, or none if the user keeps the changes.
                        if (!alterouRegistros || !PVPedidoController.pvPedido.ModoSubstituicao)
                        {
                            base.OnBackPressed();
                        }

                        // The non-short-circuit & still gives true only when both flags are true,
                        // which means changes were found and the user chose to discard them.
                        if (alterouRegistros & descartar)
                            base.OnBackPressed();
                    }
                    else // Fora da substituicao
                    {
                        // The clone is taken before AssociaValoresCampos writes the form into the
                        // shared order. This gives AlterouPedido a before-and-after pair to
                        // compare.
                        PVPedido clone = (PVPedidoController.pvPedido.Clone() as PVPedido);

                        pvPedidoFragment.AssociaValoresCampos(true);

                        // Copies the service type into the clone so a difference in that field
                        // alone does not count as a change.
                        clone.IDTipoDeAtendimento = PVPedidoController.pvPedido.IDTipoDeAtendimento;

                        if (pvPedidoFragment.AlterouPedido(clone))
                        {
                            // Yes saves, or first offers the signature. No leaves without saving.
                            this.abreConfirmacao(Resource.String.TXT_CONFIRMACAO, Resource.String.TXT_PVPEDIDO_PERGUNTA_VOLTAR_PEDIDO_PRINCIPAL, (s, a) =>
                            {
                                // If the configuration asks for a signature reminder and the order
                                // has none, the user may open the signature screen instead; in
                                // that case this screen stays open. Declining the signature saves
                                // and then leaves.
                                if (ConfiguradorGeralDePedido.LembreteColetaAssinatura && (PVPedidoController.pvPedido.Assinatura == null))
                                {
                                    this.abreConfirmacao(Resource.String.TXT_CONFIRMACAO, base.GetString(Resource.String.TXT_CONFIRM_ASSINAR_PEDIDO),
                                    (s1, e1) =>
                                    {
                                        Intent intent_assina = new Intent(this, typeof(PVPedidoAssinaturaActivity));
                                        intent_assina.PutExtra("IDPVPedido", PVPedidoController.pvPedido.IDPVPedido);
                                        DroidUtils.AbreActivity(intent_assina);
                                    },
                                    (s1, e1) =>
                                    {
                                        pvPedidoFragment.Salvar((salvou) =>
                                        {
                                            // The screen is left only if the save reports success.
                                            if (salvou)
                                                base.OnBackPressed();
                                        }, false);
                                    }, false, false);
                                }
                                else
                                {
                                    pvPedidoFragment.Salvar((salvou) =>
                                    {
                                        if (salvou)
                                            base.OnBackPressed();
                                    }, false);
                                }
                            }, (s, a) =>
                            {
                                base.OnBackPressed();
                            }, false, false);
                        }
                        else
                        {
                            // For a service-call order with no changes, the main menu is opened
                            // instead of going back.
                            if (PVPedidoController.pvPedido.IsServicoAtendimento)
                            {
                                DroidUtils.AbreActivity(new Intent(global::Android.App.Application.Context, typeof(MenuPrincipalActivity)));
                            }
                            else
                            {
                                base.OnBackPressed();
                            }
                        }



                    }
                }
                catch (RegraNegocioException ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tpd.Dismiss();
                }
            }
        }

        /// <summary>
        /// Keeps the action-bar tab in step with the pager: each page selected by a swipe selects
        /// the navigation item at the same position.
        /// </summary>
        public class ViewPageListenerForActionBar : ViewPager.SimpleOnPageChangeListener
        {
            ActionBar _bar;

            public ViewPageListenerForActionBar(ActionBar bar)
            {
                _bar = bar;
            }

            public override void OnPageSelected(int position)
            {
                _bar.SetSelectedNavigationItem(position);
            }
        }
        /// <summary>
        /// Runs only when both delivery-window dates are set. Detailed mode works on each item's
        /// detailed delivery list, and the other mode works on each item's own date. Any
        /// out-of-window date is moved to DataInicioEntrega, but only if the user confirms. The
        /// saves use the given transaction, so the caller decides whether to commit.
        /// </summary>
        public async Task ValidarDataPrevisaoEntregaItensAsync(CRM.DAO.interfaces.ITransactionDB transactionDB)
        {
            if (PVPedidoController.pvPedido.DataFimEntrega != null && PVPedidoController.pvPedido.DataInicioEntrega != null)
            {
                if (this.ConfiguradorGeralDePedido.InformarPrevisaoDeEntregaItens == CRM.Entidades.enums.InformarPrevisaoDeEntregaItens.Detalhada)
                {
                    foreach (var PVPedidoItem in PVPedidoController.pvPedido.Itens)
                    {
                        // Reloads each item's detailed entries from storage, replacing the
                        // in-memory list, so the check sees what is stored.
                        PVPedidoItem.ListaPrevisaoEntregaDetalhada = await new PVPedidoItemEntregaDetalhadaBO().GetListAsync(PVPedidoItem.IDPVPedidoItem);
                    }

                    // Takes only the out-of-window delivery entries of all items; in-window entries
                    // and entries with no date are left unchanged.
                    var itensForaDoIntervalo = PVPedidoController.pvPedido.Itens.SelectMany(x => x.ListaPrevisaoEntregaDetalhada).Where(PVPedidoItemEntrega => PVPedidoItemEntrega.DataPrevisaoEntrega.HasValue && !PVPedidoItemEntrega.DataPrevisaoEntrega.Value.Date.Between(PVPedidoController.pvPedido.DataInicioEntrega.Value.Date, PVPedidoController.pvPedido.DataFimEntrega.Value.Date)).ToList();

                    if (itensForaDoIntervalo.Count() > 0)
                    {
                        bool resp = false;

                        // Only the accept callback sets resp; declining leaves it false and
                        // nothing is saved.
                        await this.abreConfirmacaoAsync(
                            Resource.String.TXT_CONFIRMACAO,
                            Resource.String.MSG_PEDIDO_ITENS_FORA_INTERVALO_DATAS,
                            async (s, a) => { resp = true; },
                            (s, a) =>
                            {
                            });

                        // The saves run after the dialog closes, in this method's flow and on the
                        // given transaction, only if the user accepts.
                        if (resp)
                        {
                            var pVPedidoItemEntregaDetalhadaBO = new PVPedidoItemEntregaDetalhadaBO(transactionDB);
                            foreach (var item in itensForaDoIntervalo)
                            {
                                // Each entry outside the window is moved to the window's start
                                // date.
                                item.DataPrevisaoEntrega = PVPedidoController.pvPedido.DataInicioEntrega;

                                await pVPedidoItemEntregaDetalhadaBO.SalvarAsync(item);
                            }
                        }
                    }
                }
                else
                {

                    // Non-detailed mode checks the date on each item itself; items with no date
                    // are left unchanged.
                    List<PVPedidoItem> itensForaDoIntervalo = PVPedidoController.pvPedido.Itens.Where(PVPedidoItem =>
                    PVPedidoItem.DataPrevisaoEntrega.HasValue && !PVPedidoItem.DataPrevisaoEntrega.Value.Date.Between(PVPedidoController.pvPedido.DataInicioEntrega.Value.Date, PVPedidoController.pvPedido.DataFimEntrega.Value.Date)).ToList();
                    if (itensForaDoIntervalo.Count() > 0)
                    {
                        bool resp = false;

                        await this.abreConfirmacaoAsync(
                            Resource.String.TXT_CONFIRMACAO,
                            Resource.String.MSG_PEDIDO_ITENS_FORA_INTERVALO_DATAS,
                            async (s, a) => { resp = true; },
                            (s, a) =>
                            {
                            });

                        if (resp)
                        {
                            var pVPedidoItemBO = new PVPedidoItemBO(transactionDB);
                            foreach (PVPedidoItem PVPedidoItem in itensForaDoIntervalo)
                            {
                                PVPedidoItem.DataPrevisaoEntrega = PVPedidoController.pvPedido.DataInicioEntrega;
                                // Links the item back to the shared order before saving it with
                                // the order's exchange-rate table.
                                PVPedidoItem.PVPedidoEntidade = PVPedidoController.pvPedido;
                                await pVPedidoItemBO.Salvar(PVPedidoItem, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the check in a new transaction: commit after it completes, or roll back and show
        /// the message on any exception. If the user declines, it commits a transaction with
        /// nothing written.
        /// </summary>
        public async Task ValidarDataPrevisaoEntregaItensAsync()
        {
            using (var transactionDB = Contexto.Util.TransactionDBNewInstance())
            {
                try
                {
                    transactionDB.BeginTransaction();

                    await this.ValidarDataPrevisaoEntregaItensAsync(transactionDB);

                    transactionDB.Commit();
                }
                catch (Exception ex)
                {
                    transactionDB.Rollback();
                    DroidUtils.MostraMensagem(ex.Message);
                }
            }
        }
        /// <summary>
        /// Runs for every close, including after delete. The stored branch is loaded, and its id
        /// and description are written to the mobile context. The current context is then cleared
        /// and the parameters reloaded, all before base.Finish, so later screens use the restored
        /// branch.
        /// </summary>
        public override void Finish()
        {
            // Retorna para a filial original do pedido caso a alteração tenha sido realizada.
            if (PVPedidoController.IDFilialFaturamentoContexto != null)
            {
                var filial = new FilialBO().Get(PVPedidoController.IDFilialFaturamentoContexto.Value);
                MobileContext.Instance.setIdFilial(filial.IDFilial);
                MobileContext.Instance.setFilialDescricao(filial.DescricaoLocal);
                Contexto.LimparContextoAtual();
                DCParametro.atualizarParametros();
            }

            base.Finish();
        }
    }
}
