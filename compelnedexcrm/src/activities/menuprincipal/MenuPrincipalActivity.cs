using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.agendatrabalho;
using com.pelnedex.crm.activities.acaocorretiva;
using com.pelnedex.crm.activities.acompanhamentocomissoes;
using com.pelnedex.crm.activities.acompanhamentosafra;
using com.pelnedex.crm.activities.aniversariantes;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.activities.basededados;
using com.pelnedex.crm.activities.configuracoes;
using com.pelnedex.crm.activities.consultapedido;
using com.pelnedex.crm.activities.correiomensagem;
using com.pelnedex.crm.activities.croqui;
using com.pelnedex.crm.activities.formulador;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.activities.precoestoque;
using com.pelnedex.crm.activities.propriedade;
using com.pelnedex.crm.activities.sincronizacao;
using com.pelnedex.crm.activities.viagem;
using com.pelnedex.crm.activities.login;
using com.pelnedex.crm.activities.cargaentregue;
using com.pelnedex.crm.activities.simulacaotroca;
using com.pelnedex.crm.activities.titulos;
using com.pelnedex.crm.activities.planejamentoagenda;
using com.pelnedex.crm.activities.maquinasavenda;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.activities.solicitacaovisita;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.login;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.activities.servicoatendimento;
using com.pelnedex.crm.activities.ordemcarregamento;
using com.pelnedex.crm.activities.avaliacaodemaquinausada;
using Android.Content.PM;
using com.pelnedex.crm.activities.campodemonstrativo;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.activities.dashboard;
using CRM.Entidades.enums;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas;
using com.pelnedex.crm.com.pelnedex.crm.activities.RelatorioDePedidosEmAberto;
using com.pelnedex.crm.com.pelnedex.crm.activities.centralnotificacoes;
using com.pelnedex.crm.activities.consultas;
using global::com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.activities.escoamentoProduto;
using com.pelnedex.crm.activities.atendimentoviachat;
using com.pelnedex.crm.activities.informacoesparceiro;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;
using com.pelnedex.crm.services;
using com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas;
using Android.Animation;
using com.pelnedex.crm.Services;
using Android.Locations;
using Android.Support.V4.Content;
using com.pelnedex.crm.Services.Messages;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using Entidades = CRM.Entidades.entidades;
using Interfaces = CRM.DAO.interfaces;
using Xamarin.Essentials;
using Android.Provider;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO;
using CRM.Regras;
using CRM.Regras.regras;
using CRMChat.ClientRocket.Chat;

namespace com.pelnedex.crm.activities.menuprincipal
{
    /// <summary>
    /// This is the main grid menu. It builds items from permissions, routes clicks by icon id, runs
    /// startup alerts and starts location collection.
    /// </summary>
    [Activity(Label = "MenuPrincipalActivity")]
    public class MenuPrincipalActivity : CRMActivity, View.IOnTouchListener, ViewTreeObserver.IOnGlobalLayoutListener, IRecipient<ConfigServiceMessage>, IRecipient<StartServiceMessage>, IRecipient<StopServiceMessage>, IRecipient<LocationMessage>, IRecipient<LocationErrorMessage>, IRecipient<InformationMessage>
    {
        /// <summary>
        /// These repositories are static singletons shared by all instances of the activity.
        /// </summary>
        private static readonly ConfiguracaoRepository ConfiguracaoDAO = ConfiguracaoRepository.Instance;
        /// <summary>
        /// Supplies the ID-range request flag, the transmission-finished update and the end time of
        /// the last transmission, which MontaMenu compares with the device clock under sync version
        /// "2".
        /// </summary>
        private static readonly arquitetura.repository.dcdbid.DCDbidRepository DCDBIDDAO = arquitetura.repository.dcdbid.DCDbidRepository.Instance;

        /// <summary>
        /// Becomes true on the first call to MostraMensagemOportunidadeDesatualizada, so the
        /// overdue-opportunity dialog is offered at most once per activity instance; every later
        /// call takes the cleanup branch instead.
        /// </summary>
        private bool isNotificouOportunidadesDesatualizadas = false;
        private bool isNotificouOportunidadesCompraFutura = false;
        /// <summary>
        /// Starts false and turns true only in MontaMenu's fallback branch outside demo mode or
        /// when UsuarioEstaLicenciado succeeds. The pending-order, blocked-partner, approval,
        /// future-purchase and lead prompts all read it, so MontaMenu has to run before any of
        /// them.
        /// </summary>
        private bool permiteNotificarUsuario = false;

        /// <summary>
        /// Looked up with FindViewById on every access, so it only returns the grid after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private Android.Widget.GridView ovGV_ItemMenu => FindViewById<GridView>(Resource.Id.ovGV_ItemMenu);

        /// <summary>
        /// Evaluated in the constructor's base call, so Start.currentActivity must already be set
        /// when Android instantiates this activity.
        /// </summary>
        private static int titleRes => DroidUtils.GetApplicationName(Start.currentActivity.PackageName);

        /// <summary>
        /// Passed into the contract validation in MontaMenu and into UsuarioEstaLicenciado, which
        /// reads its contracted-user list, so it must be assigned before the menu is built.
        /// </summary>
        public static UsuarioContratado usuarioContratado { get; set; }

        /// <summary>
        /// Used only to load the branches of the logged-in user, which become a filter for the
        /// order-approval rules in MontaNotificacaoPVPedidos.
        /// </summary>
        private global::com.pelnedex.crm.contracts.usuario.IUsuarioRepository UsuarioDAO = arquitetura.repository.usuario.UsuarioRepository.Instance;

        /// <summary>
        /// Reloaded from the repository at the start of every tap, so a block stored since the
        /// previous tap already applies to the next one.
        /// </summary>
        private global::com.pelnedex.crm.domain.usuariobloqueioacesso.UsuarioBloqueioAcesso UsuarioBloqueioAcesso;

        /// <summary>
        /// Stays false unless OnCreate ran with a branch chosen and the parameter read there was
        /// exactly "1"; MenuClick reads it on every tap.
        /// </summary>
        private bool isAcompanhamentoSafraObrigatorio = false;

        /// <summary>
        /// Drives the chat polling loop: OnGlobalLayout sets it, a grid tap and OnDestroy clear it,
        /// and VerificaMensagensNaoLidasChat reschedules itself only while it is true.
        /// </summary>
        private bool NotificaTotalMsgChat = false;
        /// <summary>
        /// Holds the single pending chat poll. Every reschedule first removes all of its callbacks
        /// and messages, so at most one poll is queued at any time.
        /// </summary>
        private Handler handlerChat = new Handler();
        /// <summary>
        /// "2" selects the new sync flow in MontaMenu, AcessoLog and the ID-range check on click.
        /// </summary>
        public static string versaosync = "1";
        /// <summary>
        /// Assigned in OnCreateOptionsMenu; while it is still null, ColocarNumeroNoSino does
        /// nothing, which can happen when OnStart runs before the options menu has been created.
        /// </summary>
        private TextView ovTXT_NumerosNaoLidas;
        /// <summary>
        /// The inflated action view of the bell item; ColocarNumeroNoSino hides its badge layout
        /// through this reference.
        /// </summary>
        private Android.Views.View viewSino;

        /// <summary>
        /// Used for the automatic-sync interval and the point-collection URL; the other methods
        /// that need configuration create their own ConfiguracoesBO.
        /// </summary>
        private readonly ConfiguracoesBO ConfiguracoesBO;

        /// <summary>
        /// MontaMenu and UsuarioEstaLicenciado read idUsuario from this, so it must be set before
        /// the activity is created.
        /// </summary>
        public static global::com.pelnedex.crm.domain.usuario.Usuario usuario = null;

        /// <summary>
        /// The title resource is produced by titleRes from the current package name, before any
        /// instance field of this class is used.
        /// </summary>
        public MenuPrincipalActivity() : base(titleRes, "MenuPrincipal", false)
        {
            ConfiguracoesBO = new ConfiguracoesBO();
        }

        /// <summary>
        /// This is async void, so Android continues the lifecycle at the first await; the startup
        /// prompts below therefore finish after OnCreate has returned and can run alongside OnStart
        /// and OnResume.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Read once, before the layout is set; it decides both the action bar texts and
            // whether any startup prompt, sync offer or location work runs.
            var hasUsuario_Preencheu = Contexto.Instance.preencheuFilialSmart;
            SetContentView(Resource.Layout.activity_menu_principal);
            // Records an access event named "ACESSOS" through DCUtils on every creation of this
            // screen.
            arquitetura.cm.geral.DCUtils.MobileCenterTrack("ACESSOS");
            ActionBar.SetIcon(DroidUtils.GetIconeDoTema(Start.currentActivity.PackageName));


            if (hasUsuario_Preencheu)
            {
                // Branch description and user name come from MobileContext and are written again
                // on resume and after every returned result.
                ActionBar.Title = MobileContext.Instance.getFilialDescricao();
                ActionBar.Subtitle = MobileContext.Instance.getUsuarioNome();
            }

            // Runs before the prompts below because it sets permiteNotificarUsuario, which every
            // startup prompt checks.
            MontaMenu();

            // Taps go through ovGV_ItemMenu_ItemClick, which may stop them with the ID-range check
            // before MenuClick sees them.
            ovGV_ItemMenu.ItemClick += ovGV_ItemMenu_ItemClick;
            // Each layout pass of the grid calls OnGlobalLayout, which redraws the badge counters
            // on the tiles.
            ovGV_ItemMenu.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            // The answers arrive in OnRequestPermissionsResult, which afterwards also requests
            // background location.
            DroidUtils.SolicitaPermissoes(this);

            if (hasUsuario_Preencheu)
            {
                // Awaited first: declining the pending-order prompt, or having no pending orders,
                // leads into the overdue-opportunity step.
                await MontaMensagemPedido();
                // Shows the blocked-partner notice only when a block-reason filter is configured
                // and matching partners exist.
                await MontaMensagemParceirosBloqueados();

                // Confirms the login with the user name formatted into the localized message.
                DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.message_user_logged_in), MobileContext.Instance.getUsuarioNome()));

                // The approval notice needs the open-sales-orders report permission plus an access
                // profile.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_Relatorio_PedidosVendaAberto)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    // MontaNotificacaoPVPedidos is async void, so OnCreate does not wait for it
                    // and its dialogs can appear while the following alerts are shown.
                    MontaNotificacaoPVPedidos();
                }

                // Offered only when the repository reports lost opportunities with a
                // future-purchase flag and notifications are allowed.
                await MostraMensagemOportunidadeComAlertaPretencaoCompra();
                // Each lead is checked against its stage tolerance before at most one OK notice is
                // shown.
                await MostraMensagemLeadsEtapaExcedeDiasTolerancia();

                // Crop monitoring is mandatory only when the parameter is exactly "1".
                isAcompanhamentoSafraObrigatorio = "1".Equals
                     (DataUtils.GetParameterValue
                     ("ACOMPANHAMENTOSAFRA_OBRIGATORIO"
                     , null
                     , true));

                // The trips-with-missing-attachments alert runs only for this one package name.
                if (Start.currentActivity.PackageName == @"com.pelnedex.bribemexcrm")
                {
                    await MostraMensagemViagensComDespesaSemAnexoObrigatorio();
                }

                ovGV_ItemMenu.ViewTreeObserver.AddOnGlobalLayoutListener(this);
                // Runs after the awaited prompts above, so the automatic-sync offer comes last in
                // the startup sequence.
                VerificaSincronizacaoAutomatica();

                // Read through the instance ConfiguracoesBO; StartAndroidLocationService reads the
                // same setting again when it builds the service parameters.
                var urlApi = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.URL_API_COLETAPONTO, null);
                // Location collection starts only when a collection API URL is configured.
                if (!string.IsNullOrEmpty(urlApi))
                {
                    RegisterForMessaging();
                    StartGetLocationService();
                }
            }
        }

        /// <summary>
        /// Offers a sync once the configured number of minutes has passed since the last finished
        /// sync. It runs at startup and again after every return handled by OnActivityResult.
        /// </summary>
        void VerificaSincronizacaoAutomatica()
        {
            // Demo mode never gets the automatic offer.
            if (DCSincronizacao.Instance.modoDemonstracao)
                return;
            // Without a network connection the offer is skipped, since the sync screen would have
            // nothing to reach.
            if (!DroidUtils.IsNetworkConnected(this))
                return;
            // A missing setting becomes -1. Both -1 and 0 turn the automatic prompt off. A value
            // that is not numeric throws a FormatException.
            var intervaloConfigurado = Convert.ToInt32(ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.SINCRONIZACAO_TEMPO_INTERVALOTENTATIVASSINCRONIZACAO, null) ?? "-1");

            if (intervaloConfigurado == -1 || intervaloConfigurado == 0) return;

            // Comes from the local state log, reading the end time of the most recent
            // synchronization.
            var dtUltimaSinc = global::com.pelnedex.crm.arquitetura.repository.dclogstate.DCLogStateRepository.Instance.findDataHoraFimUltimaSincronizacao();
            // If no sync has ever finished, there is no reference time, so the prompt is skipped.
            if (dtUltimaSinc == null) return;

            // The interval is in minutes. For example, with an interval of 30 and a last sync 40
            // minutes ago, 40 is not less than 30, so the prompt is shown. At 20 minutes it
            // returns early.
            if ((CRM.DAO.Contexto.Instance.DataHoraAtual - dtUltimaSinc.Value).TotalMinutes < intervaloConfigurado) return;

            // The confirmation text names the application with the same resource lookup that
            // titleRes uses for the activity title.
            this.abreConfirmacao(Resource.String.label_sinchronize, string.Format(GetString(Resource.String.label_automatic_synchronization), GetString(DroidUtils.GetApplicationName(Start.currentActivity.PackageName))),
            (s1, e1) =>
            {
                var novaTela = new Intent(this, typeof(SincronizacaoActivity));
                // The sync screen receives SyncAutomatica = true, so it can tell this launch apart
                // from one the user started from another place.
                novaTela.PutExtra("SyncAutomatica", true);
                // Request code 3 matches none of the codes handled in OnActivityResult. A
                // successful result still rebuilds the menu and runs this check again.
                this.StartActivityForResult(novaTela, 3);
                return;
            },
             (s1, e1) => { return; });
        }
        /// <summary>
        /// Async void. The result is handed to Xamarin.Essentials first, because its pending
        /// permission requests, including the LocationAlways request below, complete only through
        /// this call.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // The same result then goes to the app's own permission handling in DroidUtils.
            DroidUtils.OnRequestPermissionsResult(this, requestCode, permissions, grantResults);

            // Background location is requested after every permission result. A denied status
            // sends the user to the app settings screen.
            var status = await Permissions.RequestAsync<Permissions.LocationAlways>();

            if(status == PermissionStatus.Denied)
            {
                AppInfo.ShowSettingsUI();
            }
            
            // Base handling runs last, after the background-location request has been awaited.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Read twice with different roles: the startup alert in
        /// MostraMensagemOportunidadeDesatualizada, and, together with the system-block setting,
        /// the tap block in MenuClick.
        /// </summary>
        private async Task<bool> GetValidarOportunidadesDesatualizadas()
        {
            var configOportunidadesEmBranco =
                await ConfiguracaoRepository.Instance.GetConfiguracaoBoolAsync(
                                                DCConfiguracao.OPORTUNIDADE_DESATUALIZADA_ALERTA, "1", null, "0");//desativado

            return configOportunidadesEmBranco;
        }

        /// <summary>
        /// Consulted only after the alert setting is on, so turning on this setting alone never
        /// blocks a tile.
        /// </summary>
        private async Task<bool> GetValidarBloqueioSistemaOportunidades()
        {
            var configBloqueioSistemaOportunidadesDesatualizadas =
                await ConfiguracaoRepository.Instance.GetConfiguracaoBoolAsync
                (DCConfiguracao.OPORTUNIDADE_BLOQUEAR_SISTEMA,
                "1", null, "0");//Desativado

            return configBloqueioSistemaOportunidadesDesatualizadas;
        }

        /// <summary>
        /// Returns true when it has redirected the user to the sync screen, which tells the caller
        /// to drop the tap.
        /// </summary>
        private bool SolicitarFaixaAutomatico()
        {
            // A SOLICITAFAIXA of "1" means new IDs would fall outside the assigned range. The flag
            // is updated and a sync is started to fetch a new range.
            if (MobileConnection.connection.ExecuteScalar<string>("SELECT SOLICITAFAIXA FROM DRALATRA") == "1")
            {
                DCUtils.MostraMensagem("Sequencia do ID fora da faixa. Favor realizar uma nova sincronização para receber uma nova faixa de IDs.", DCMessagePosition.Bottom);
                // The repository updates the range-request flag before the sync screen opens.
                DCDBIDDAO.updateSolicitarFaixa();
                var novaTela = new Intent(this, typeof(SincronizacaoActivity));
                // Started without a request code, so OnActivityResult does not run and the menu is
                // not rebuilt when this sync ends.
                this.StartActivity(novaTela);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on the UI thread for each tap; the version check and the range check happen here,
        /// and all other gates run in MenuClick.
        /// </summary>
        private void ovGV_ItemMenu_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // When no configuration exists, the sync version is "1". Only version "2" checks the
            // ID range.
            string versaoSincronizador = ConfiguracaoDAO.GetConfiguracao(DCConfiguracao.VERSAO_SINCRONIZADOR)?.valor?? "1";
            // Setting this flag to false stops the chat polling loop in
            // VerificaMensagensNaoLidasChat. OnGlobalLayout turns it back on.
            NotificaTotalMsgChat = false;

            if (versaoSincronizador == "2")
            {
                // Under version "2" every tap first runs the transmission-finished update and only
                // then checks the ID range.
                DCDBIDDAO.updateTrasmisacaoFinalizada();
                // When the ID range has run out, a sync screen opens instead of the chosen item.
                if (SolicitarFaixaAutomatico()) return;
            }

            // The grid adapter is filled only by MontaMenu with ItemMenu objects, so the item at
            // the tapped position can be cast to ItemMenu.
            var selectedItem = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.itemmenu.ItemMenu>(e.Parent.GetItemAtPosition(e.Position));

            // MenuClick is async void, so this handler returns before the access checks and the
            // navigation have finished.
            MenuClick(selectedItem);
        }
        /// <summary>
        /// Applies four gates in order (access block, mandatory crop monitoring,
        /// overdue-opportunity block, then the icon switch); a gate that fails shows a message and
        /// returns without opening any screen.
        /// </summary>
        private async void MenuClick(global::com.pelnedex.crm.domain.itemmenu.ItemMenu itemMenu)
        {
            // Queried afresh on every tap rather than cached from startup.
            UsuarioBloqueioAcesso = await global::com.pelnedex.crm.arquitetura.repository.usuario.UsuarioRepository.Instance.findUsuarioBloqueioAcessoAsync();
            // "Base de Dados" stays open even when access is blocked. The match is on the display
            // text, so renaming or translating that label changes the rule.
            if (UsuarioBloqueioAcesso.bloqueado && itemMenu.Descricao != "Base de Dados")
            {
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem("", Resource.String.message_access_blocked);
                return;
            }
            // When crop monitoring is mandatory, every other screen needs a crop-monitoring record
            // for today by the logged-in user. Only the database screen and the monitoring screen
            // itself stay open.
            if (isAcompanhamentoSafraObrigatorio && itemMenu.Descricao != "Base de Dados" && itemMenu.Descricao != "Acomp. de Safra" &&
                !arquitetura.repository.acompanhamentosafra.AcompanhamentoSafraRepository.Instance.findAcompanhamentoSafraData(Contexto.Instance.DataHoraAtual.Date, MobileContext.Instance.getIdUsuario()))
            {
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem("", Resource.String.message_requires_safra_accompaniment, DCMessagePosition.Bottom);
                return;
            }

            // The block applies only when both the overdue alert setting and the system-block
            // setting are "1". Both default to "0".
            var possuiOportunidadesAtrasadas = await GetValidarOportunidadesDesatualizadas();
            // Example: with the alert setting "1" and the block setting "0", the startup alert
            // still appears but every tile stays usable.
            if (possuiOportunidadesAtrasadas)
            {
                var configBloqueioSistemaOportunidadesDesatualizadas = await GetValidarBloqueioSistemaOportunidades();

                if (configBloqueioSistemaOportunidadesDesatualizadas)
                {
                    // The opportunities are scanned again on every tap while the block is enabled;
                    // only the text of the returned item is shown here.
                    var itemSeletorAcao = await PossuiOportunidadesPendentesParaBloqueioAsync();
                    // The opportunities screen and the database screen stay reachable while the
                    // block is active, so the user can still update the late opportunities or
                    // sync.
                    if (itemSeletorAcao != null && itemMenu.idIcone != Resource.Drawable.reps_oportunidades && itemMenu.idIcone != Resource.Drawable.reps_backup)
                    {
                        arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.label_atention), itemSeletorAcao.texto, DCMessagePosition.Bottom);
                        return;
                    }
                }
            }

            // Routing uses the drawable id, not the item Id. Two items with the same icon open the
            // same screen.
            switch (itemMenu.idIcone)
            {
                // Request code 2 makes a successful return reset and reload the pending-agenda
                // badge.
                case Resource.Drawable.reps_agenda:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAgendaActivity)), 2);
                    break;
                case Resource.Drawable.reps_cronograma:
                    // Also code 2, so returning OK from the work schedule reloads the agenda badge
                    // as well.
                    DroidUtils.AbreActivity(new Intent(this, typeof(AgendaTrabalhoActivity)), 2);
                    break;
                case Resource.Drawable.reps_solicitacao_visita:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaSolicitacaoVisitaActivity)));
                    break;
                case Resource.Drawable.reps_plano_de_agenda:
                    // Request code 0 gets no special case in OnActivityResult; an OK result still
                    // rebuilds the menu.
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPlanejamentoAgendaActivity)), 0);
                    break;
                case Resource.Drawable.reps_atendimento:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAtendimentoActivity)), 0);
                    break;
                case Resource.Drawable.reps_pa:
                    DroidUtils.AbreActivity(new Intent(this, typeof(AtendimentoProdutorActivity)), 0);
                    break;
                case Resource.Drawable.reps_croqui:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaCroquiActivity)), 0);
                    break;
                case Resource.Drawable.reps_comunicado_mensagem:
                    // Request code 1 makes a successful return reset and reload the unread-mail
                    // badge.
                    DroidUtils.AbreActivity(new Intent(this, typeof(CorreioMensagemActivity)), 1);
                    break;
                case Resource.Drawable.reps_cadastro_de_propriedades:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPropriedadeActivity)), 0);
                    break;
                case Resource.Drawable.reps_relatorio_viagem:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaViagemActivity)), 0);
                    break;
                case Resource.Drawable.ic_parceiros:
                    // The partner list and the partner information tiles use different icons and
                    // open different screens.
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaParceiroActivity)), 0);
                    break;
                case Resource.Drawable.reps_cadastro_de_parceiro:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaInformacoesDoParceiroActivity)), 0);
                    break;
                case Resource.Drawable.parceiro_cadastro:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaCadastroParceiroActivity)), 0);
                    break;
                case Resource.Drawable.icon_acao_corretiva:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAcaoCorretivaActivity)), 0);
                    break;
                case Resource.Drawable.icon_acompanhamento_safra:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAcompanhamentoSafraActivity)), 0);
                    break;
                case Resource.Drawable.reps_consulta_preco_estoque:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPrecoEstoqueActivity)), 0);
                    break;
                case Resource.Drawable.reps_consulta_pedidos:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaVendasActivity)), 0);
                    break;
                case Resource.Drawable.reps_configuracoes:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConfiguracoesActivity)), 0);
                    break;
                case Resource.Drawable.reps_backup:
                    // Code 2 here too, so an OK return from the database screen also reloads the
                    // agenda badge.
                    DroidUtils.AbreActivity(new Intent(this, typeof(BaseDeDadosActivity)), 2);
                    break;
                case Resource.Drawable.reps_solmera:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.relatorio.SOLMERAActivity)), 0);
                    break;
                case Resource.Drawable.reps_solmera_pecuaria:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.relatorio.SOLMERAPecuariaActivity)), 0);
                    break;
                case Resource.Drawable.reps_consultar_comissao:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAcompanhamentoComissoesActivity)), 0);
                    break;
                case Resource.Drawable.icon_aniversariante:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAniversariantesActivity)), 0);
                    break;
                case Resource.Drawable.reps_oportunidades:
                    // The opportunities tile opens the funnel screen, which stays reachable while
                    // the overdue-opportunity block is active.
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaFunil)), 0);
                    break;
                case Resource.Drawable.reps_cargaentregue:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaCargaEntregueActivity)), 0);
                    break;
                case Resource.Drawable.reps_simulacao_troca:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaSimulacaoTrocaActivity)), 0);
                    break;
                // The orders-to-invoice screen opens only when a service type is configured for
                // multi-selection orders; otherwise MostrarMensagens is called with centred
                // gravity.
                case Resource.Drawable.reps_pedido_faturar:
                    
                    if(RegraPedidoMultiSelecao.ExisteTipoDeAtendimentoConfigurado())
                    {
                        // The extras mark the order as made outside a service and set
                        // PodeEnviarAutomatico to 1 for the multi-selection screen.
                        DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.pedidomultiselecao.ConsultaMultiSelecaoSalvoActivity)).
                            PutExtra("pedidoMultiForaDoAtendimento", true).PutExtra("PodeEnviarAutomatico", 1), 0);
                    }
                    else
                    {
                        MostrarMensagens(GravityFlags.Center);
                    }
                    
                    break;
                case Resource.Drawable.reps_atendimento_multi_pedido:
                    // This tile opens the multi-selection product screen directly, with no
                    // configuration check.
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.pedidomultiselecao.ConsultaProdutoMultiSelecaoActivity)), 0);
                    break;
                case Resource.Drawable.icon_titulos:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaTitulosActivity)), 0);
                    break;
                case Resource.Drawable.reps_pedido_servico:
                    // Request code 99 makes OnActivityResult clear the in-memory service and order
                    // whatever the result; the screen gets pedidoForaDoAtendimento = true.
                    DroidUtils.AbreActivity(new Intent(this, typeof(PedidoActivity)).PutExtra("pedidoForaDoAtendimento", true), 99);
                    break;
                case Resource.Drawable.reps_formulador:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaFormuladorActivity)), 0);
                    break;
                case Resource.Drawable.reps_cotacao:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.cotacao.CotacaoConsultaActivity)), 0);
                    break;
                case Resource.Drawable.frequenciadeatividades:
                    // This icon belongs to the tile added under the Campanha_Cadastrar permission.
                    DroidUtils.AbreActivity(new Intent(this, typeof(frequenciadeatividades.ConsultaFrequenciaDeAtividadesActivity)), 0);
                    break;
                case Resource.Drawable.reps_pedido_substituicao:
                    // This icon opens nothing.
                    break;
                case Resource.Drawable.reps_externo:
                    // This icon belongs to the sales-order tile added under the
                    // Pedidos_IncluirPedido permission.
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.pedidovendaporprofissional.PedidoVendaPorProfissionalActivity)), 0);
                    break;
                case Resource.Drawable.reps_diagnostico:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.obra.ConsultaObraActivity)), 0);
                    break;
                case Resource.Drawable.icon_chamado:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.sincronizacao.solicitacao.ConsultaSolicitacaoActivity)), 0);
                    break;
                case Resource.Drawable.reps_maquina_a_venda:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.maquinasavenda.ConsultaMaquinasAVendaActivity)), 0);
                    break;
                case Resource.Drawable.reps_pv_pedido:
                    // This tile is opened through a different AbreActivity call that takes no
                    // request code argument.
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPVPedidoPrincipalActivity)));
                    break;
                case Resource.Drawable.reps_servicos_obrigatorios:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaServicosObrigatoriosActivity)), 0);
                    break;
                case Resource.Drawable.icon_maq_avaliada:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaAvaliacaoDeMaquinaUsadaActivity)), 0);
                    break;
                case Resource.Drawable.reps_campo_demonstrativo:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaCampoDemonstrativoActivity)), 0);
                    break;
                case Resource.Drawable.reps_escoamento:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaEscoamentoParceiroActivity)), 0);
                    break;
                case Resource.Drawable.reps_ordemcarregamento:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaOrdemCarregamentoActivity)), 0);
                    break;
                case Resource.Drawable.reps_pv_pedido_substituicao:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPVPedidoSubstituicaoItensActivity)), 0);
                    break;
                case Resource.Drawable.sinal_rosa:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity)), 0);
                    break;
                case Resource.Drawable.icon_dashboard:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaDashboardPrincipalActivity)), 0);
                    break;
                case Resource.Drawable.icon_preco_estoque_nova:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaDePrecoEEstoqueDeProdutosActivity)), 0);
                    break;
                case Resource.Drawable.reps_go:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.execucaodeservicos.ConsultaExecucaoDeServicosActivity)), 0);
                    break;
                case Resource.Drawable.reps_campo_demonstrativo_avaliacao:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaCampoDemonstrativoAvaliacoesActivity)), 0);
                    break;
                case Resource.Drawable.icon_formulario_personalizado:
                    // This icon belongs to the chat tile, whose badge NotificarContadorChatIcone
                    // fills from the chat client's conversation list.
                    DroidUtils.AbreActivity(new Intent(this, typeof(AtendimentoViaChatPrincipalActivity)), 0);
                    break;
                case Resource.Drawable.reps_questionario_geral:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral.ConsultaQuestionarioGeralActivity)), 0);
                    break;
                case Resource.Drawable.icon_comissao:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.consultacomissao.ConsultaComissaoActivity)), 0);
                    break;
                case Resource.Drawable.icon_relatorio_de_pedidos_em_aberto:
                    DroidUtils.AbreActivity(new Intent(this, typeof(PedidosEmAbertoActivity)), 0);
                    break;
                case Resource.Drawable.iconmapa:
                    // Maps and weather need a live connection and stop here when none is found.
                    if (!DroidUtils.IsNetworkConnected(this))
                    {
                        DroidUtils.MostraMensagem("Esta funcionalidade requer conexão ativa à Internet e, no momento, não é possível detectar uma conexão. Conecte-se à Inernet para continuar.", GravityFlags.Center);
                        return;
                    }
                    // Reached only after a live connection has been detected just above.
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.mapas.MapasActivity)), 0);
                    break;
                case Resource.Drawable.icon_previsaotempo:
                    if (!DroidUtils.IsNetworkConnected(this))
                    {
                        DroidUtils.MostraMensagem("Esta funcionalidade requer conexão ativa à Internet e, no momento, não é possível detectar uma conexão. Conecte-se à Inernet para continuar.", GravityFlags.Center);
                        return;
                    }
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.clima.ClimaActivity)), 0);
                    break;
                case Resource.Drawable.lead:
                    DroidUtils.AbreActivity(new Intent(this, typeof(LeadListagemActivity)), 0);
                    break;
                case Resource.Drawable.icon_gestaodeeventos:
                    DroidUtils.AbreActivity(new Intent(this, typeof(global::com.pelnedex.crm.activities.gestaodeeventos.GestaoDeEventosListagemActivity)), 0);
                    break;
                case Resource.Drawable.reembolso_despesas:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ReembolsoDespesasListagemActivity)), 0);
                    break;
                case Resource.Drawable.icon_realizaratividadesplanejadas:
                    DroidUtils.AbreActivity(new Intent(this, typeof(RealizarAtividadesPlanejadasListagemActivity)), 0);
                    break;
                // Reached for any tile whose icon has no case above, and it reports that no action
                // was found.
                default:                     
                    arquitetura.cm.geral.DCUtils.MostraMensagem("", "Nenhuma ação encontrada", DCMessagePosition.Bottom);
                    break;
            }
        }

        /// <summary>
        /// Fades a Button to half opacity on press and back to full on release, each fade taking
        /// 250 ms.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            var alphaNegative = ObjectAnimator.OfFloat(v as Button, "alpha", 0.5f, 1).SetDuration(250);
            var alphaPositive = ObjectAnimator.OfFloat(v as Button, "alpha", 1, 0.5f).SetDuration(250);

            // Only Down and Up start an animation; Move and Cancel leave the current opacity as it
            // is.
            if (e.Action == MotionEventActions.Down)
            {
                alphaPositive.Start();
            }
            else if (e.Action == MotionEventActions.Up)
            {
                alphaNegative.Start();
            }
            // Returning false lets the touch continue, so the click still fires after the fade
            // animation.
            return false;
        }

        /// <summary>
        /// Time in milliseconds of the last back press that showed the toast; 0 until the first
        /// press.
        /// </summary>
        private long countVoltar = 0;
        private Toast toast = null;
        /// <summary>
        /// Never calls base, so Back never finishes this activity directly; only the confirmed
        /// dialog closes the app.
        /// </summary>
        public override void OnBackPressed()
        {
            // countVoltar starts at 0, so the first press always shows the toast. A second press
            // within 4000 ms asks for exit confirmation, and after that the toast shows again.
            if (countVoltar < (Java.Lang.JavaSystem.CurrentTimeMillis() - 4000))
            {
                toast = Toast.MakeText(this, GetString(Resource.String.label_repeat_exit), ToastLength.Short);
                toast.Show();
                // Example: a press at 10000 ms stores 10000; a press at 12000 finds 10000 < 8000
                // false and opens the confirmation; a press at 15000 finds 10000 < 11000 true and
                // shows the toast again.
                countVoltar = Java.Lang.JavaSystem.CurrentTimeMillis();
            }
            else
            {
                // Only the positive button closes the app through FechaAplicacao; the negative
                // button only dismisses the dialog.
                this.abreConfirmacao(Resource.String.label_attention, Resource.String.alert_confirm_exit,
                    (s1, e1) => { FechaAplicacao(); return; },
                     (s1, e1) => { return; }, false, false);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        void MensagemSincronize_Click(object sender, EventArgs e)
        {
            arquitetura.cm.geral.DCUtils.MostraMensagem(Resource.String.msg_erro, null, DCMessagePosition.Bottom);
        }

        const int REQUESTCODE_CANDRAWOVERLAYS = 5469;

        /// <summary>
        /// Cached badge counts, where null means query on the next layout pass. OnActivityResult
        /// resets the mail and agenda counts; nothing in this class resets the birthday count, so
        /// it is loaded once per instance.
        /// </summary>
        private int? numeroMensagensNaoLidas = null;
        private int? numeroAgendasPendentes = null;
        private int? numeroAniversariantes = null;
        private AlertDialog.Builder builder;
        /// <summary>
        /// Static, so the static StartAndroidLocationService flow and the instance Receive handlers
        /// share one intent; it stays null until StartGetLocationService assigns it.
        /// </summary>
        private static Intent AndroidLocationServiceIntent = null;

        /// <summary>
        /// Callers pass only views from their is TextView filter, so the cast succeeds; the badge
        /// text is updated before its visibility.
        /// </summary>
        private void ExibeTotaldeNotificacoes(Android.Views.View item, int total)
        {
            var textView = (TextView)item;
            textView.Text = total.ToString();
            // A total of zero hides the badge instead of showing "0".
            textView.Visibility = total > 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Async void. The work is immediately posted back with RunOnUiThread, so the view search
        /// and the badge update run on the UI thread.
        /// </summary>
        private async void VerificaMensagensNaoLidas()
        {            
            await Task.Run(delegate
            {
                RunOnUiThread(async () =>
                {
                    // A null count means it has not been loaded yet, or it was reset in
                    // OnActivityResult. In that case it is queried once, and later layouts reuse
                    // the cached value.
                    if (numeroMensagensNaoLidas == null)
                    {
                        // Badges are found by a TextView whose Tag holds the item's drawable id as
                        // a string. The adapter must set that tag for the badge to appear.
                        var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                        s.Tag != null && s.Tag.ToString() == Resource.Drawable.reps_comunicado_mensagem.ToString());


                        foreach (var item in itensMenu)
                        {
                            // The count is queried inside the loop, once for each matching badge;
                            // with a single mail tile it is queried once.
                            var numeroNaoLidas = await arquitetura.repository.correiomensagem.CorreioMensagemRepository.Instance.countCorreioMensagemEntradaNaoLida();
                            numeroMensagensNaoLidas = numeroNaoLidas;
                            ExibeTotaldeNotificacoes(item, numeroMensagensNaoLidas.Value);
                        }
                    }
                    else
                    {
                        // Cached path: the badges are found again because a layout pass can
                        // recreate the tile views.
                        var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                        s.Tag != null && s.Tag.ToString() == Resource.Drawable.reps_comunicado_mensagem.ToString());

                        foreach (var item in itensMenu)
                        {
                            ExibeTotaldeNotificacoes(item, numeroMensagensNaoLidas.Value);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Each pass redraws the chat badge only when the chat client has raised its flag, and
        /// queues the next pass while polling is on.
        /// </summary>
        private async void VerificaMensagensNaoLidasChat()
        {
            if (NotificaTotalMsgChat)
            {
                if (DDPClient.ClientRocketStart.NotificarTelaInicial)
                {
                    DDPClient.ClientRocketStart.NotificarTelaInicial = false;
                    NotificarContadorChatIcone();
                }
                // The check runs again every 2.5 s as long as NotificaTotalMsgChat stays true. The
                // counter is only redrawn when the chat client raises NotificarTelaInicial, and
                // that flag is then reset.
                handlerChat.RemoveCallbacksAndMessages(null);
                handlerChat.PostDelayed(VerificaMensagensNaoLidasChat, 2500);
            }
        }

        /// <summary>
        /// Sums MsgNaoLidas across every conversation held by the chat client and writes the total
        /// on each chat badge; only users with UsaChat get this.
        /// </summary>
        private void NotificarContadorChatIcone()
        {
            if (CRM.DAO.Contexto.Instance.Usuario != null && CRM.DAO.Contexto.Instance.Usuario.UsaChat)
            {
                var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                s.Tag != null && s.Tag.ToString() == Resource.Drawable.icon_formulario_personalizado.ToString());

                foreach (var item in itensMenu)
                {
                    // An empty conversation list sums to 0, which hides the badge.
                    var total = DDPClient.ClientRocketStart.ListAtendimentoViaChatConversa.Sum(x => x.MsgNaoLidas);
                    ExibeTotaldeNotificacoes(item, total);
                }

                // Restarting the 2.5 s poll here means each layout pass and each chat redraw
                // pushes the next poll back.
                handlerChat.RemoveCallbacksAndMessages(null);
                handlerChat.PostDelayed(VerificaMensagensNaoLidasChat, 2500);
            }
        }

        /// <summary>
        /// Same caching pattern as the mail badge, applied to the agenda tile.
        /// </summary>
        private async void VerificaAgendasPendente()
        {
            await Task.Run(delegate
            {
                RunOnUiThread(async () =>
                {
                    if (numeroAgendasPendentes == null)
                    {
                        var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                        s.Tag != null && s.Tag.ToString() == Resource.Drawable.reps_agenda.ToString());

                        foreach (var item in itensMenu)
                        {
                            // The extra SQL filter keeps agendas whose REALIZADA and CANCELADA are
                            // both NULL or 0, so NULL counts the same as not done and not
                            // cancelled.
                            var numeroAgendasPendente = await arquitetura.repository.agenda.AgendaRepository.Instance.countAgendasDoUsuarioDiaAsync(" AND (REALIZADA IS NULL OR REALIZADA = 0) AND (CANCELADA IS NULL OR CANCELADA = 0) ");
                            numeroAgendasPendentes = numeroAgendasPendente;
                            ExibeTotaldeNotificacoes(item, numeroAgendasPendentes.Value);
                        }
                    }
                    else
                    {
                        var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                        s.Tag != null && s.Tag.ToString() == Resource.Drawable.reps_agenda.ToString());

                        foreach (var item in itensMenu)
                        {
                            ExibeTotaldeNotificacoes(item, numeroAgendasPendentes.Value);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Same caching pattern, applied to the birthday tile, counting partners from the birthdays
        /// repository.
        /// </summary>
        private async void VerificaAniversariantes()
        {
            await Task.Run(delegate
            {
                RunOnUiThread(async () =>
                {
                    if (numeroAniversariantes == null)
                    {
                        var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                        s.Tag != null && s.Tag.ToString() == Resource.Drawable.icon_aniversariante.ToString());

                        foreach (var item in itensMenu)
                        {
                            var numeroAniversariante = await arquitetura.repository.aniversariantes.AniversariantesRepository.Instance.countParceirosAniversariantesAsync();
                            numeroAniversariantes = numeroAniversariante;
                            ExibeTotaldeNotificacoes(item, numeroAniversariantes.Value);
                        }
                    }
                    else
                    {
                        var itensMenu = new utils.ElementsLayout().GetAllChildren(ovGV_ItemMenu).Where(s => s is TextView &&
                                        s.Tag != null && s.Tag.ToString() == Resource.Drawable.icon_aniversariante.ToString());

                        foreach (var item in itensMenu)
                        {
                            ExibeTotaldeNotificacoes(item, numeroAniversariantes.Value);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Runs on a thread-pool thread started by MontaMenu, so it only reads device data and
        /// writes the log and never touches views.
        /// </summary>
        private void AcessoLog(string VersionSync)
        {
            string DeviceVersionRelease, DevicePlatform, DeviceModel;

            // Version "2" reads the structured host info used by the new sync; other versions
            // parse the legacy JSON below.
            if (VersionSync == "2")
            {
                var hostInfo = DroidUtils.GetHostInfoNewSync(this);
                DeviceVersionRelease = hostInfo.Device.VersionRelease;
                DevicePlatform = hostInfo.App.Plataforma;
                DeviceModel = hostInfo.Device.Model;
            }
            else
            {
                // The legacy device info is a JSON string read dynamically. Without a Device node,
                // no access log is written.
                dynamic userData = Newtonsoft.Json.JsonConvert.DeserializeObject(DroidUtils.AndroidInfo(this));

                if (userData.Device == null)
                    return;

                DeviceVersionRelease = userData.Device.Version.Release;
                // On the legacy path the platform is always written as "Android" rather than read
                // from the device data.
                DevicePlatform = "Android";
                DeviceModel = userData.Device.Model;
            }

            // All three values go into one access-log record through RegraAcesso.
            RegraAcesso.GravaLogAcesso(DeviceVersionRelease, DevicePlatform, DeviceModel);
        }

        /// <summary>
        /// Rebuilds the grid from an empty list on each call, so calling it again after a returning
        /// screen shows the current permissions and sync state. It runs from OnCreate and after
        /// every OK result.
        /// </summary>
        private void MontaMenu()
        {
            var ItensMenu = new List<global::com.pelnedex.crm.domain.itemmenu.ItemMenu>();
            // If the device clock is earlier than the end of the last transmission, the clock is
            // treated as rolled back. A dialog that cannot be dismissed then offers only closing
            // the app. The menu is still built behind it.
            if (versaosync == "2" && Contexto.Instance.DataHoraAtual < DCDBIDDAO.findFimUltimaTransmissao())
            {
                // The dialog is built and shown before the menu, and it stays above the grid
                // because it cannot be cancelled.
                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);
                alert.SetTitle(GetString(Resource.String.msg_erro));
                alert.SetMessage(GetString(Resource.String.msg_erro_bloqueio_acesso));
                alert.SetPositiveButton("OK", (sender, args) =>
                {
                    FechaAplicacao();
                });

                alert.Create().Show();
            }

            // The access log is written on the thread pool so device-info gathering does not delay
            // the menu.
            System.Threading.Tasks.Task.Run(() => AcessoLog(versaosync));

            try
            {
                // Without a chosen branch no feature tile is added; only the database tile is
                // appended below.
                if (Contexto.Instance.preencheuFilialSmart)
                {
                    // Demo mode skips licence validation. A failed tolerance/contact validation
                    // goes to the else branch, which still shows the menu.
                    if (!DCSincronizacao.Instance.modoDemonstracao && new UsuarioContratadoBO().ValidaDataToleranciaInicialETempoSemContatoComACentral(usuarioContratado: usuarioContratado, usuarioID: usuario.idUsuario))
                    {
                        // Reached only when the contract validation succeeded outside demo mode;
                        // an unlicensed user then sees the message and only the database tile.
                        if (UsuarioEstaLicenciado(usuarioContratado))
                        {
                            MostrarItensMenu(ItensMenu);
                        }
                        else
                        {
                            DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_USUARIOSEMLICENCA(), DCMessagePosition.Bottom);
                        }
                    }
                    else
                    {
                        // In that branch, startup notifications are allowed unless the app is in
                        // demo mode.
                        permiteNotificarUsuario = !DCSincronizacao.Instance.modoDemonstracao;
                        MostrarItensMenu(ItensMenu);
                    }
                }
            }
            catch (CRM.Regras.exception.RegraNegocioException erroContratado)
            {
                // The business exception message is expected to be pipe-separated. Only the text
                // after the first '|' is shown.
                DCUtils.MostraMensagem(erroContratado.Message.Split("|", System.StringSplitOptions.None)[1], DCMessagePosition.Bottom);
            }

            // The database item is appended last in every mode except demo, even when no other
            // item passed the permission checks.
            if (!DCSincronizacao.Instance.modoDemonstracao)
                ItensMenu.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Sair, idIcone = Resource.Drawable.reps_backup, Descricao = GetString(Resource.String.header_wizard_database_title) });

            // The adapter receives the list in insertion order, so the grid shows tiles in the
            // order of the checks in MostrarItensMenu, with the database tile last.
            ovGV_ItemMenu.Adapter = new global::com.pelnedex.crm.adapters.itemmenu.ItemMenuAdapter(this, ItensMenu);
        }

        /// <summary>
        /// Also reads the static usuario field, so both the parameter and usuario must be set.
        /// Example: a user missing from the contracted list whose Licenciado decodes to "1" passes;
        /// "0" or an empty string fails.
        /// </summary>
        private bool UsuarioEstaLicenciado(UsuarioContratado ConfigLicenciamento)
        {
            // Users listed in the contracted-user list count as licensed right away. Everyone else
            // needs a decoded Licenciado value that is neither empty nor "0".
            if (!ConfigLicenciamento.UsuarioContratadoUsuarioCRMList.Select(x => x.IDUsuario).Contains(usuario.idUsuario))
            {
                // Licenciado is stored encoded, and only the decoded text is compared.
                var licenciado = new CRM.Regras.utils.CryptographyUtils().DecodificaCampo(usuario.Licenciado);
                if (string.IsNullOrEmpty(licenciado))
                {
                    return false;
                }
                else if ("0".Equals(licenciado))
                {
                    return false;
                }
            }

            // Only a licensed user enables the startup notifications on this path.
            permiteNotificarUsuario = true;
            return true;
        }

        /// <summary>
        /// Appends to the caller's list instead of returning a new one. Each block pairs a
        /// permission check, usually combined with RegraLogin.possuiPerfilAcesso, with one ItemMenu
        /// whose idIcone is the key MenuClick routes on.
        /// </summary>
        private void MostrarItensMenu(List<global::com.pelnedex.crm.domain.itemmenu.ItemMenu> itensMenuResources)
        {
            // While a sync is required, no feature item is added, and only the database item is
            // appended by MontaMenu.
            if (!DCSincronizacao.Instance.sincronizacaoNecesaria)
            {

                // AFV builds list the orders/grain item first. Other builds add the same item
                // further down, so its position in the grid depends on the build type.
                if (tipoCompilacao == DroidUtils.TipoCompilacao.AFV)
                {
                    // This tile needs the stock-freeze report permission and an access profile;
                    // unlike the non-AFV variant further down, debug builds get no shortcut here.
                    if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_Relatorio_CongelamentoEstoque) && RegraLogin.possuiPerfilAcesso)
                    {
                        itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                        {
                            Id = Resource.Id.ovGV_MontarNotas,
                            idIcone = Resource.Drawable.reps_pedido_servico,
                            Descricao = GetString(Resource.String.message_orders_and_grain_plots),
                            textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                        });
                    }
                }

                // The agenda tile carries the reps_agenda icon, which is also the tag
                // VerificaAgendasPendente looks for.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Agenda_Consultar)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Agenda, idIcone = Resource.Drawable.reps_agenda, Descricao = GetString(Resource.String.messagem_schedule_of_visits) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Agenda_PlanoAgenda)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_PlanoDeAgenda, idIcone = Resource.Drawable.reps_plano_de_agenda, Descricao = GetString(Resource.String.message_day_planning) }); }

                // In debug builds the quotation tile appears regardless of permissions; the same
                // isDebug shortcut applies to several tiles below, which then show "DEBUG" as
                // their indicator.
                if (DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView((DCPermissao.CadastroParceiro_Agenda_ConsultarPlanejamento)) && RegraLogin.possuiPerfilAcesso))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_Cotacao,
                        idIcone = Resource.Drawable.reps_cotacao,
                        Descricao = GetString(Resource.String.messagem_quotes),
                        textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                    });
                }

                // The partner term comes from the configured producer nomenclature. If none is
                // set, the default string resource is used.
                var nomenclaturaParceiros = MobileContext.Instance.getNomenclaturaProdutor("Parceiro") != null
                                                        ? MobileContext.Instance.getNomenclaturaProdutor("Parceiro")
                                                        : GetString(Resource.String.message_partners);

                // The partner term fills the placeholder of the partner-information label.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_InformacoesDoParceiro) && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_InformacoesParceiro, idIcone = Resource.Drawable.reps_cadastro_de_parceiro, Descricao = string.Format(GetString(Resource.String.message_partners_informations), nomenclaturaParceiros) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_AgendaTrabalho)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Cronograma, idIcone = Resource.Drawable.reps_cronograma, Descricao = GetString(Resource.String.message_work_schedule) }); }

                // Debug builds always get the services tile; other builds need the query
                // permission and an access profile.
                if (DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Atendimento_Consultar)
                    && RegraLogin.possuiPerfilAcesso))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_Atendimento,
                        idIcone = Resource.Drawable.reps_atendimento,
                        Descricao = GetString(Resource.String.message_consultings)
                    });
                }

                if (DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_PAEPresciScontrole) && RegraLogin.possuiPerfilAcesso))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_PA,
                        idIcone = Resource.Drawable.reps_pa,
                        Descricao = GetString(Resource.String.messagem_control_prescriptions_and_inputs),
                        textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                    });
                }

                // The orders-to-invoice tile routes to the check on a configured multi-selection
                // service type in MenuClick.
                if (DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_RealizarCompras)
                    && RegraLogin.possuiPerfilAcesso))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_PedidoFaturar,
                        idIcone = Resource.Drawable.reps_pedido_faturar,
                        Descricao = GetString(Resource.String.message_orders_to_be_invoiced),
                        textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                    });
                }

                if ((DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_AtendimentoDeItens)
                    && RegraLogin.possuiPerfilAcesso)))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_AtendimentoMultiselecao,
                        idIcone = Resource.Drawable.reps_atendimento_multi_pedido,
                        Descricao = GetString(Resource.String.menu_atendimento_de_itens),
                        textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Viagem_Historico) && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Viagem, idIcone = Resource.Drawable.reps_relatorio_viagem, Descricao = GetString(Resource.String.message_travel_report) }); }

                // The partner list tile uses the partner term itself as its label.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Visualizar_Consultar)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_CadastroParceiro, idIcone = Resource.Drawable.ic_parceiros, Descricao = nomenclaturaParceiros }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_SAC_Parceiro)
                   && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_CadastroCliente,
                        idIcone = Resource.Drawable.parceiro_cadastro,
                        Descricao = string.Format(GetString(Resource.String.menu_partner_registration), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.message_partners)))
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_CadastroPropriedade) && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_CadastroPropriedade, idIcone = Resource.Drawable.reps_cadastro_de_propriedades, Descricao = GetString(Resource.String.message_properties_registration) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ContaCorrente_TrocaProdutos)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_SimulacaoTroca, idIcone = Resource.Drawable.reps_simulacao_troca, Descricao = GetString(Resource.String.message_hotplate_simulation) }); }

                // Besides routing to the funnel, this icon is one of the two that stay open under
                // the overdue-opportunity block.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CRM_GestaoOportunidades_Funil_AlterarStatus) && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Funil, idIcone = Resource.Drawable.reps_oportunidades, Descricao = GetString(Resource.String.messagem_opportunities) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_AcompanhamentoSafra_GerarPA)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.botao_acompanhamento_safra,
                        idIcone = Resource.Drawable.icon_acompanhamento_safra,
                        Descricao = GetString(Resource.String.message_grain_plot_monitoring)
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Croqui)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Croqui, idIcone = Resource.Drawable.reps_croqui, Descricao = GetString(Resource.String.message_sketches) }); }

                // The birthday tile carries the icon tag that VerificaAniversariantes looks for.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Aniversariantes) && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Contatos, idIcone = Resource.Drawable.icon_aniversariante, Descricao = GetString(Resource.String.menu_partner_birthdays) }); }

                // The mail tile carries the icon tag that VerificaMensagensNaoLidas looks for.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Informativos_CorreioMensagem)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_CorreioMensagem, idIcone = Resource.Drawable.reps_comunicado_mensagem, Descricao = GetString(Resource.String.message_mail_message) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Atendimento_GerarPA)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.botao_acao_corretiva,
                        idIcone = Resource.Drawable.icon_acao_corretiva,
                        Descricao = GetString(Resource.String.sac_atendimentoPos_acao_corretiva)
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Listar)
                   && RegraLogin.possuiPerfilAcesso)
                {
                    // Routing goes by icon, so this tile opens the price-and-stock query screen
                    // whatever its Id is.
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_DashboardNovoGrafico,
                        idIcone = Resource.Drawable.reps_consulta_preco_estoque,
                        Descricao = GetString(Resource.String.messagem_PrecoEstoqueProduto)
                    });
                }

                if ((DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_Relatorio_ExtratoPedidos))
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_ConsultaVendas, idIcone = Resource.Drawable.reps_consulta_pedidos, Descricao = GetString(Resource.String.message_sales_extract) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ContaCorrente_RelatorioAceitePisotecnico)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_CargaEntregue, idIcone = Resource.Drawable.reps_cargaentregue, Descricao = GetString(Resource.String.messagem_delivered_cargo) }); }

                // An empty configured SOLMERA name falls back to the default resource label.
                var nomenclaturaBD = new ConfiguradorRTRBO().GetNomenclatura();
                // Example: an empty configured name gives the resource label, and a configured
                // name replaces it as the tile text.
                var nomenclatura = !string.IsNullOrEmpty(nomenclaturaBD) ? nomenclaturaBD : GetString(Resource.String.message_solmera);
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.InformacoesGerenciais_SOLMERA) && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_SOLMERA, idIcone = Resource.Drawable.reps_solmera, Descricao = nomenclatura });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.InformacoesGerenciais_SOLMERAPecuaria) && RegraLogin.possuiPerfilAcesso)
                {
                    // The livestock tile takes its label straight from the configurator record of
                    // the business group, with no fallback text.
                    var solmera = new ConfiguradorSOLMERAPecuariaBO().GetByIDGrupoEmpresarial();
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_SOLMERAPecuaria, idIcone = Resource.Drawable.reps_solmera_pecuaria, Descricao = solmera.NomenclaturaSOLMERAPecuaria });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ContaCorrente_AcompanhamentoComissoes)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Geral, idIcone = Resource.Drawable.reps_consultar_comissao, Descricao = GetString(Resource.String.message_checking_commissions) }); }

                // This tile needs no access profile; with the settings icon, MenuClick routes it
                // to ConfiguracoesActivity.
                if (DroidUtils.isDebug() || DroidUtils.VerificaMenuPermissaoView(DCPermissao.FormPersonalizado_Visualizar))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_FormPerso,
                        idIcone = Resource.Drawable.reps_configuracoes,
                        Descricao = GetString(Resource.String.messagem_Dashboard)
                    });
                }

                // Non-AFV builds add the orders and grain plots tile here, after the others above,
                // and debug builds get it without the permission.
                if (tipoCompilacao != DroidUtils.TipoCompilacao.AFV)
                {
                    if (DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_Relatorio_CongelamentoEstoque) && RegraLogin.possuiPerfilAcesso))
                    {
                        itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                        {
                            Id = Resource.Id.ovGV_MontarNotas,
                            idIcone = Resource.Drawable.reps_pedido_servico,
                            Descricao = GetString(Resource.String.message_orders_and_grain_plots),
                            textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                        });
                    }
                }

                // Titles need only the view permission. Unlike most items, it does not require
                // possuiPerfilAcesso.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Titulos)) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Titulo, idIcone = Resource.Drawable.icon_titulos, Descricao = GetString(Resource.String.messagem_title) }); }

                // The formulator tile is gated by the sales-order permission, and debug builds
                // always get it.
                if ((DroidUtils.isDebug() || (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_PedidoVenda) && RegraLogin.possuiPerfilAcesso)))
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_PedidoVenda,
                        idIcone = Resource.Drawable.reps_formulador,
                        Descricao = GetString(Resource.String.messagem_formulator),
                        textoIndicador = DroidUtils.isDebug() ? "DEBUG" : ""
                    });
                }

                // The reps_externo icon routes this tile to the sales-order-by-professional
                // screen.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_IncluirPedido)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_PedidoServico, idIcone = Resource.Drawable.reps_externo, Descricao = GetString(Resource.String.message_sales_order) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Obra)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Diagnostico, idIcone = Resource.Drawable.reps_diagnostico, Descricao = GetString(Resource.String.message_diagnosis) }); }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Solicitacao)
                    && RegraLogin.possuiPerfilAcesso) { itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu() { Id = Resource.Id.ovGV_Chamado, idIcone = Resource.Drawable.icon_chamado, Descricao = GetString(Resource.String.message_requests) }); }

                if ((DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_AtendimentoCompraAVendaJaCadastrada))
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_MaquinasAVenda,
                        idIcone = Resource.Drawable.reps_maquina_a_venda,
                        Descricao = string.Format(GetString(Resource.String.atendimento_compraavendajacadastrada_titulo_para_atendimento))
                    });
                }

                // Uses the same permission that gates the approval notices started from OnCreate.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Pedidos_Relatorio_PedidosVendaAberto)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_PVPedido,
                        idIcone = Resource.Drawable.reps_pv_pedido,
                        Descricao = string.Format(GetString(Resource.String.messagem_pricing_and_sales))
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_SolicitacaoVisita)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_SolicitacaoVisita,
                        idIcone = Resource.Drawable.reps_solicitacao_visita,
                        Descricao = string.Format(GetString(Resource.String.messagem_visit_requests))
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_ServicosObrigatorios)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_ServicosObrigatorios,
                        idIcone = Resource.Drawable.reps_servicos_obrigatorios,
                        Descricao = string.Format(GetString(Resource.String.messagem_Mandatory_services))
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_AvaliacaoDeMaquinaUsada)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_AvaliacaoMaquinaUsada,
                        idIcone = Resource.Drawable.icon_maq_avaliada,
                        Descricao = string.Format(GetString(Resource.String.atendimento_AvaliacaoMaquinaUsada_titulo_para_atendimento))
                    });
                }

                // Unlike most checks here, this one passes an explicit second argument of null to
                // VerificaMenuPermissaoView.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Visualizar, null)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_CampoDemonstrativoConsulta,
                        idIcone = Resource.Drawable.reps_campo_demonstrativo,
                        Descricao = Drarator.Commom.TZ.TXT_CAMPODEMONSTRATIVO()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuEscoamento)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGv_EscoamentoProduto,
                        idIcone = Resource.Drawable.reps_escoamento,
                        Descricao = Drarator.Commom.TZ.MENU_ESCOAMENTO_DE_PRODUTOS()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuOrdemDeCarregamento)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGv_OrdemcarregamentoProduto,
                        idIcone = Resource.Drawable.reps_ordemcarregamento,
                        Descricao = Drarator.Commom.TZ.MENU_ORDEMDECARREFAMENTO()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuSubstituicaoItens)
                        && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_ConsultarPVPedidoSubstituicao,
                        idIcone = Resource.Drawable.reps_pv_pedido_substituicao,
                        Descricao = Drarator.Commom.TZ.MENU_SUBSTITUICAODEITENS()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuFluxoAcompanhamento)
                            && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_FluxoAcompanhamento,
                        idIcone = Resource.Drawable.sinal_rosa,
                        Descricao =  Drarator.Commom.TZ.MENU_FLUXODEATIVIDADE_FLUXODEATIVIDADE()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_Dashboard)
                    && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_Dashboard,
                        idIcone = Resource.Drawable.icon_dashboard,
                        Descricao = Drarator.Commom.TZ.MENU_DASHBOARD()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuConsultaPrecoEstoqueProdutos)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_DashboardNovoGraficoPrecoOfertaDinamico,
                        idIcone = Resource.Drawable.icon_preco_estoque_nova,
                        Descricao = Drarator.Commom.TZ.MENU_CONSULTADEPRECOEESTOQUEDEPRODUTOS()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuExecucaoServico)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_ExecucaoDeServicosNovo,
                        idIcone =  Resource.Drawable.reps_go,
                        Descricao = Drarator.Commom.TZ.MENU_EXECUCAODESERVICOS()
                    });
                }


                // The campaign registration permission gates the activity-frequency tile, which
                // routes by its frequenciadeatividades icon.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Campanha_Cadastrar, null)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_FormPersoConsulta,
                        idIcone = Resource.Drawable.frequenciadeatividades,
                        Descricao = GetString(Resource.String.frequenciadeatividades)
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_CampoDemonstrativoAvaliacao)
                       && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_CampoDemonstrativoAvaliacao,
                        idIcone = Resource.Drawable.reps_campo_demonstrativo_avaliacao,
                        Descricao = GetString(Resource.String.message_demonstration_field_evaluations)
                    });
                }

                // The chat tile's badge is the one NotificarContadorChatIcone updates on every
                // layout pass.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuAtendimentoChat)
                      && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_AtendimentoViaChat,
                        idIcone = Resource.Drawable.icon_formulario_personalizado,
                        Descricao = Drarator.Commom.TZ.MENU_ATENDIMENTOVIACHAT()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.Campanha_Cadastrar_VisualizacaoQuestionario)
                      && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_QuestionarioGeral,
                        idIcone = Resource.Drawable.reps_questionario_geral,
                        Descricao = Drarator.Commom.TZ.TXT_VISUALIZACAODEQUESTIONARIO()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuConsultaComissao)
                           && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_ConsultaComissao,
                        idIcone = Resource.Drawable.icon_comissao,
                        Descricao = Drarator.Commom.TZ.MENU_CONSULTA_COMISSAO()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuRelatorioDePedidosEmAberto)
                               && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_RelPedidosAberto,
                        idIcone = Resource.Drawable.icon_relatorio_de_pedidos_em_aberto,
                        Descricao = Drarator.Commom.TZ.MENU_RELATORIODEPEDIDOSEMABERTO()
                    });
                }

                // Maps and weather tiles are added without a network check; the connection is
                // checked only when they are tapped.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuMapas)
                              && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_Mapa,
                        idIcone = Resource.Drawable.iconmapa,
                        Descricao = Drarator.Commom.TZ.MENU_MAPAS()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuClima)
                              && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGV_Clima,
                        idIcone = Resource.Drawable.icon_previsaotempo,
                        Descricao = Drarator.Commom.TZ.MENU_CLIMA()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuLead)
                              && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGv_Lead,
                        idIcone = Resource.Drawable.lead,
                        Descricao = Drarator.Commom.TZ.MENU_LEAD()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuGestaoEventos)
                              && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGv_GestaoEventos,
                        idIcone = Resource.Drawable.icon_gestaodeeventos,
                        Descricao = Drarator.Commom.TZ.MENU_GESTAODEEVENTOS()
                    });
                }

                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuReembolsoDeDespesas)
                              && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGv_ReembolsoDespesas,
                        idIcone = Resource.Drawable.reembolso_despesas,
                        Descricao = Drarator.Commom.TZ.MENU_REEMBOLSO_DESPESAS()
                    });
                }

                // Last tile in the list; MontaMenu appends only the database tile after it.
                if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroParceiro_MenuRealizarAtiviadesPlanejadas)
                               && RegraLogin.possuiPerfilAcesso)
                {
                    itensMenuResources.Add(new global::com.pelnedex.crm.domain.itemmenu.ItemMenu()
                    {
                        Id = Resource.Id.ovGv_RealizarActPlanejadas,
                        idIcone = Resource.Drawable.icon_realizaratividadesplanejadas,
                        Descricao = Drarator.Commom.TZ.MENU_REALIZARATIVIDADESPLANEJADAS()
                    });
                }
            }
        }

        #region Funções de Apoio

        /// <summary>
        /// This fires on every layout pass of the grid. Badge counts that are already cached are
        /// redrawn from memory, and only null counts go back to the repository.
        /// </summary>
        public void OnGlobalLayout()
        {
            // Turns the chat poll back on after a tap switched it off, once the grid is laid out
            // again.
            NotificaTotalMsgChat = true;

            // Runs the chat check from DroidChat on every layout pass.
            DroidChat.VerificaChatSplashScrean();

            VerificaMensagensNaoLidas();
            VerificaAgendasPendente();
            VerificaAniversariantes();
            // The chat total is recomputed on every pass, unlike the three cached counts above.
            NotificarContadorChatIcone();
        }

        #endregion Funções de Apoio

        /// <summary>
        /// The request code identifies the screen that returned; OK results rebuild the screen
        /// state, and codes 98 and 99 have extra steps whatever the result.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == REQUESTCODE_CANDRAWOVERLAYS)
            {
                // The overlay request code is 5469. Its result only triggers a fresh
                // CanDrawOverlays check here.
                Settings.CanDrawOverlays(this);
            }
            // Base handling runs before the menu rebuild below.
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a successful result rebuilds the menu and repeats the order and blocked-partner
            // prompts.
            if (resultCode == Result.Ok)
            {
                // Rebuilding the menu also repeats the device-clock check and writes a new access
                // log.
                MontaMenu();
                DroidChat.VerificaChatSplashScrean();

                // Code 1 comes from the mail screen and code 2 from the agenda, work-schedule and
                // database screens. Only those reset and reload their cached badge.
                if (requestCode == 1)
                {
                    numeroMensagensNaoLidas = null;
                    VerificaMensagensNaoLidas();
                }
                if (requestCode == 2)
                {
                    numeroAgendasPendentes = null;
                    VerificaAgendasPendente();
                }
                // Not awaited here, so the pending-order and blocked-partner prompts are started
                // without waiting for each other.
                MontaMensagemPedido();
                MontaMensagemParceirosBloqueados();

            }
            // Code 99 comes from the order screens. The in-memory service and order are cleared so
            // the next order starts empty. This happens whether the result is OK or not.
            if(requestCode == 99)
            {
                // Clearing both in-memory objects means a new order screen does not see data left
                // from the previous order.
                RegraAtendimento.atendimento = null;
                RegraPedido.LimparMemoria();

            }
            else if (requestCode == 98)
            {
                // Code 98 comes from the screens opened by the startup alerts. Returning from one
                // moves on to the next alert step.
                MostraMensagemOportunidadeDesatualizada();
            }

            // Runs after every returned result, whether it was OK or not.
            VerificaSincronizacaoAutomatica();

            ActionBar.Title = MobileContext.Instance.getFilialDescricao();
            ActionBar.Subtitle = MobileContext.Instance.getUsuarioNome();
        }

        /// <summary>
        /// The GPS helper is created and started once and then shared through DroidUtils.crm_Gps;
        /// later resumes only rebind its controls to this activity.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // When FechandoActivity returns true, the GPS setup and the title update are skipped.
            if (FechandoActivity())
            {
                return;
            }

            if (DroidUtils.crm_Gps == null)
            {
                DroidUtils.crm_Gps = new services.location.CRM_GPS();
                DroidUtils.crm_Gps.Start(this);
            }
            else
            {
                services.location.CRM_GPS.SetControles(this);
            }
            ActionBar.Title = MobileContext.Instance.getFilialDescricao();
            ActionBar.Subtitle = MobileContext.Instance.getUsuarioNome();
        }

        protected override void OnPause()
        {
            base.OnPause();
            FechandoActivity();
        }

        /// <summary>
        /// Clearing the flag and the queued callbacks keeps the chat poll from running after the
        /// activity is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            NotificaTotalMsgChat = false;
            handlerChat.RemoveCallbacksAndMessages(null);
            base.OnDestroy();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Returns false without inflating anything when the activity is closing, so no options
        /// menu is shown.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.menu_principal, menu);

            // The SQL entry is hidden by default in the inflated menu and is only made visible
            // here.
            var executeSQL = false;
            var executeSQLConfig = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_EXECUTESQL);
            if (executeSQLConfig != null)
            {
                // The SQL menu entry shows only when the setting's value is exactly "1".
                executeSQL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_EXECUTESQL).valor.Equals("1");
                if (executeSQL)
                {
                    menu.FindItem(Resource.Id.executeSQL).SetVisible(true);
                }
            }
           

            // The bell is always shown; tapping it opens the notification centre, and its badge
            // exists only after inflation, which is why the count is set here.
            menu.FindItem(Resource.Id.notificacao_sino).SetVisible(true);
            var itemSino = menu.FindItem(Resource.Id.notificacao_sino);
            viewSino = itemSino.ActionView;
            ovTXT_NumerosNaoLidas = viewSino.FindViewById<TextView>(Resource.Id.notificacao_sino_numeroAvisos);
            ColocarNumeroNoSino();
            viewSino.Click += ClickSino;

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.executeSQL)
            {
                Intent telaNovaExecuteSQL = new Intent(this, typeof(ExecutarSQLActivity));
                this.StartActivity(telaNovaExecuteSQL);
            }
            // The about popup opens with a null argument.
            if (item.ItemId == Resource.Id.about)
            {
                DroidUtils.AbrePopupSobre(null);
            }
            // Base handling runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
        }

        /// <summary>
        /// Sits at the end of the pending-order step and is also reached on every return with code
        /// 98, where it only cleans up.
        /// </summary>
        private async Task MostraMensagemOportunidadeDesatualizada()
        {
            // The overdue-opportunity alert runs only once per activity instance. Later calls only
            // clear the pending activity action and the window.
            if (!isNotificouOportunidadesDesatualizadas)
            {
                isNotificouOportunidadesDesatualizadas = true;
                // With the alert setting off, the flag is still set, so later calls only clean up.
                var isValidarOportunidadesDesatualizadas = await GetValidarOportunidadesDesatualizadas();
                if (isValidarOportunidadesDesatualizadas)
                {
                    await PossuiOportunidadesPendentesAsync();
                }
            }
            else
            {
                // Reached, for example, when the user comes back with code 98 from a screen opened
                // by a startup alert.
                CRMActivity.acaoActivity = null;
                limpaJanela();
            }
        }

        /// <summary>
        /// A YES opens the funnel with situacaoPerdida = true and request code 98, so the return
        /// continues with the overdue-opportunity step.
        /// </summary>
        private async Task MostraMensagemOportunidadeComAlertaPretencaoCompra()
        {
            if (arquitetura.repository.oportunidade.OportunidadeRepository.Instance.MostrarAlertaPretendeComprarNoFuturo() && permiteNotificarUsuario)
            {
                var nomenclaturaParceiros = MobileContext.Instance.getNomenclaturaProdutor("Parceiro") != null
                                                        ? MobileContext.Instance.getNomenclaturaProdutor("Parceiro")
                                                        : GetString(Resource.String.message_partners);
                // The partner term, or the default partners string when none is configured, fills
                // the placeholder of the alert text.
                var mensagem = string.Format(GetString(Resource.String.message_alerta_parceiro_marcou_compra_futura_em_oportunidade_perdida)
                                            , nomenclaturaParceiros);
                var resultado = await Show_Dialog.Alert(GetString(Resource.String.label_attention)
                    , mensagem, false, false, Show_Dialog.MessageResult.YES, Show_Dialog.MessageResult.NO
                   , null, false);

                if (resultado == Show_Dialog.MessageResult.YES)
                {
                    var novaTela = new Intent(this, typeof(ConsultaFunil)).PutExtra("situacaoPerdida", true);
                    DroidUtils.AbreActivity(novaTela, 98);
                }
            }
        }

        /// <summary>
        /// The open, unfinished orders are loaded before the notification check, so the query runs
        /// even when no prompt will be shown.
        /// </summary>
        private async Task MontaMensagemPedido()
        {
            // The user and branch ids come from MobileContext, so only this user's orders on the
            // current branch are counted.
            var Pedidos = await System.Threading.Tasks.Task.Run(() => PedidoRepository.Instance.GetPedidosEmAbertoENaoFinalizadoAsync(MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial()));
            if (!permiteNotificarUsuario)
                return;

            if (Pedidos != null && Pedidos.Count > 0)
            {
                // The shared builder is passed by reference, so this prompt and the
                // blocked-partner prompt reuse one dialog builder.
                this.abreConfirmacao(ref builder, Resource.String.label_attention,
                string.Format(GetString(Resource.String.message_exists_pending_order_do_you_want_to_resume_order), Pedidos.Count),
                (s1, e1) =>
                {
                    var novaTela = new Intent(this, typeof(ConsultaPedidosEmAbertoNaoFinalizadoAcitivity)).PutExtra("pedidoForaDoAtendimento", true);
                    DroidUtils.AbreActivity(novaTela, 98);
                },
                 async (s1, e1) =>
                 {
                     // Declining the pending-order prompt moves on to the late-opportunity check.
                     // Accepting leaves it for the return with code 98.
                     await MostraMensagemOportunidadeDesatualizada();
                 }, false, false);
            }
            else
            {
                await MostraMensagemOportunidadeDesatualizada();
            }
        }

        /// <summary>
        /// Accepting opens the block-reason screen with code 98; declining does nothing further.
        /// </summary>
        private async Task MontaMensagemParceirosBloqueados()
        {
            var configBloqueioParceiro = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO, null);
            // A missing setting turns this notice off. The configured value is passed through as
            // the block-reason filter.
            if (configBloqueioParceiro != null)
            {
                // Only partners whose block reason matches the configured value are counted.
                var parceirosBloqueados = await new MotivoBloqueioParceiroBO().GetListMotivoBloqueioParceiroAsync(configBloqueioParceiro);
                if (parceirosBloqueados != null && parceirosBloqueados.Count > 0 && permiteNotificarUsuario)
                {
                    this.abreConfirmacao(ref builder, Resource.String.label_attention
                                                        , string.Format(GetString(Resource.String.message_send_blockpartner_notification), parceirosBloqueados.Count),
                    (s1, e1) =>
                    {
                        var novaTela = new Intent(this, typeof(ConsultaMotivoBloqueioParceiroAcitivity)).PutExtra("MotivoBloqueioParceiro", true);
                        DroidUtils.AbreActivity(novaTela, 98);
                    },
                     async (s1, e1) =>
                     {
                     }, false, false);
                }
            }
        }

        /// <summary>
        /// Walks the candidates until it finds the first one past its tolerance, then shows one
        /// YES/NO dialog and stops.
        /// </summary>
        private async Task PossuiOportunidadesPendentesAsync()
        {
            var Oportundades = await arquitetura.repository.oportunidade.OportunidadeRepository.Instance.GetOportunidadesDesatualizadasAsync();
            // A configurator record overrides both the label shown in the message and the date
            // format; without one the label is the default resource and the format is Normal.
            var configGestaoOportunidadesDataFechamentoBO = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfigExisteNomenclaturaAsync();
            var nomenclatura = GetString(Resource.String.message_time_for_outcome);
            FormatoData formatoData = FormatoData.Normal;
            if (configGestaoOportunidadesDataFechamentoBO != null)
            {
                nomenclatura = configGestaoOportunidadesDataFechamentoBO.Nomenclatura;
                formatoData = configGestaoOportunidadesDataFechamentoBO.FormatoData;
            }

            if (Oportundades != null && Oportundades.Count > 0)
            {
                foreach (var oportundade in Oportundades)
                {
                    // Opportunities without a tolerance value are never treated as overdue.
                    if (oportundade.DiasTolerancia.HasValue)
                    {
                        // A missing expected closing date counts as today. Such an opportunity is
                        // overdue only when its tolerance is negative, because today plus zero or
                        // more days is never before today.
                        var dataOportunidade = oportundade.DataFechamentoEsperada ?? DateTime.Today;

                        var intDiasTolerancia = oportundade.DiasTolerancia.GetValueOrDefault();
                        // With the Real format the date moves to the first day of the following
                        // month. For example, 15 March becomes 1 April, and with 5 days of
                        // tolerance it becomes overdue only once today is after 6 April.
                        if (formatoData == FormatoData.Real)
                        {
                            dataOportunidade = new DateTime(dataOportunidade.Year, dataOportunidade.Month, 1);
                            dataOportunidade = dataOportunidade.AddMonths(1);
                        }

                        // The comparison is strict, so on the last tolerance day itself the
                        // opportunity is not yet overdue.
                        if (dataOportunidade.AddDays(intDiasTolerancia) < DateTime.Today)
                        {
                            var result = await Show_Dialog.Alert(GetString(Resource.String.label_attention),
                             string.Format(GetString(Resource.String.message_existem_oportunidade_atrasadas_deseja_ver), nomenclatura),
                                false, false, Show_Dialog.MessageResult.YES,
                                Show_Dialog.MessageResult.NO
                                , null, false);

                            // Only the first overdue opportunity produces a dialog. The loop ends
                            // after it whether the user answers yes or no.
                            if (result != Show_Dialog.MessageResult.YES)
                            {
                                break;
                            }
                            else
                            {
                                // Passes situacaoPerdida = false, where the future-purchase alert
                                // passes true, and uses code 98 so the return runs the cleanup
                                // step.
                                var novaTela = new Intent(this, typeof(ConsultaFunil)).PutExtra("situacaoPerdida", false);
                                DroidUtils.AbreActivity(novaTela, 98);
                            }
                            
                            return;
                        }
                    }
                }
            }
        }

        private async Task<ItemSeletorAcao> PossuiOportunidadesPendentesParaBloqueioAsync()
        {
            var Oportundades = await arquitetura.repository.oportunidade.OportunidadeRepository.Instance.GetOportunidadesDesatualizadasAsync();
            var configGestaoOportunidadesDataFechamentoBO = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfigExisteNomenclaturaAsync();
            var nomenclatura = GetString(Resource.String.message_time_for_outcome);
            FormatoData formatoData = FormatoData.Normal;
            if (configGestaoOportunidadesDataFechamentoBO != null)
            {
                nomenclatura = configGestaoOportunidadesDataFechamentoBO.Nomenclatura;
                formatoData = configGestaoOportunidadesDataFechamentoBO.FormatoData;
            }

            // Returns null when nothing is overdue. MenuClick reads null as "do not block".
            ItemSeletorAcao itemSeletorAcao = null;
            if (Oportundades != null && Oportundades.Count > 0)
            {
                foreach (var oportundade in Oportundades)
                {
                    if (oportundade.DiasTolerancia.HasValue)
                    {
                        var dataOportunidade = oportundade.DataFechamentoEsperada ?? DateTime.Today;

                        var intDiasTolerancia = oportundade.DiasTolerancia.GetValueOrDefault();
                        if (formatoData == FormatoData.Real)
                        {
                            dataOportunidade = new DateTime(dataOportunidade.Year, dataOportunidade.Month, 1);
                            dataOportunidade = dataOportunidade.AddMonths(1);
                        }

                        // This uses the same overdue rule as PossuiOportunidadesPendentesAsync, so
                        // the startup alert and the menu block agree on which opportunities count.
                        if (dataOportunidade.AddDays(intDiasTolerancia) < DateTime.Today)
                        {
                            // Code 98 and an action that opens the funnel are packed into the
                            // result, while MenuClick itself uses only the text.
                            itemSeletorAcao = new ItemSeletorAcao()
                            {
                                requestCode = 98,
                                texto = string.Format(GetString(Resource.String.message_existem_oportunidade_atrasadas_deseja_ver), nomenclatura),
                                acao = (requestCode) =>
                                {
                                    var novaTela = new Intent(this, typeof(ConsultaFunil));
                                    this.StartActivityForResult(novaTela, requestCode);
                                }
                            };
                            break;
                        }
                    }
                }
            }

            return itemSeletorAcao;
        }

        private async Task<ItemSeletorAcao> PossuiOportunidadesPerdidasComIntecaoDeCompraFuturaAsync()
        {
            var result = await new CRM.Regras.regras.OportunidadeBO().GetOportunidadesComAlertaCompraFuturaAsync();
            var nomenclaturaParceiros = MobileContext.Instance.getNomenclaturaProdutor("Parceiro") != null
                                        ? MobileContext.Instance.getNomenclaturaProdutor("Parceiro")
                                        : GetString(Resource.String.message_partners);
            if (result.Any())
            {
                return new ItemSeletorAcao()
                {
                    requestCode = 98,
                    texto = string.Format(GetString(Resource.String.message_alerta_parceiro_marcou_compra_futura_em_oportunidade_perdida)
                                            , nomenclaturaParceiros),
                    acao = (requestCode) =>
                    {
                        var novaTela = new Intent(this, typeof(ConsultaFunil)).PutExtra("situacaoPerdida", true);
                        this.StartActivityForResult(novaTela, requestCode);
                    }
                };
            }
            return null;
        }

        #region Notificação Pedidos em correção

        /// <summary>
        /// Async void, started from OnCreate without await. It loads orders in correction, approved
        /// or rejected, the user's branches and the approval rules that apply, then shows the
        /// notices per rule.
        /// </summary>
        private async void MontaNotificacaoPVPedidos()
        {
            var pedidosNotificar = await Task.Run(() => new PVPedidoBO().GetPVPedidosEmCorrecaoAprovadoReprovadoAsync());
            var listaRegras = new List<RegraEtapaPapelProcesso>();
            // The HashSet removes duplicate creators before they are passed as a filter.
            var idsUsuariosPedidos = new HashSet<long>(pedidosNotificar.Select(x => x.IDUsuarioCadastro).ToList());
            // The user's branches become the branch filter for the approval-rule query.
            var filiais = await Task.Run(() => UsuarioDAO.findFiliaisDoUsuarioAsync(MobileContext.Instance.getIdUsuario()));

            #region vamo buscar qual dos pedidos de pvpedido esta em correcao e apresentar a quantidade total

            try
            {
                listaRegras = await Task.Run(() => new ContainerBuscaAprovacaoPendenteBO().GetListParaPedidoNotificacao(new ContainerBuscaAprovacaoPendenteParam()
                {
                    Origem = ContainerBuscaAprovacaoPendenteOrigem.Outros,
                    IDUsuario = MobileContext.Instance.getIdUsuario(),
                    IDsPVPedido =( pedidosNotificar.Select(x => x.IDPVPedido).ToList()),
                    IDsUsuariosPedidoCadastro = (idsUsuariosPedidos).ToList(),
                    IDsFiliaisUsuario = (filiais.Select(x => x.idFilial).ToArray()),
                }));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            #endregion

            // The queries above always run; this check only decides whether any dialog appears.
            if (!permiteNotificarUsuario)
                return;

            // With no approval rules, only orders created by the logged-in user are reported.
            if (listaRegras.Count==0)
            {
                await MontaNotificacoesPedidosDoUsuario(pedidosNotificar, true);
                return; 
            }

            // Each rule shows its own set of dialogs. Several rules can therefore report the same
            // orders more than once.
            foreach (var item in listaRegras)
            {
                // ApenasTodos shows every fetched order and ApenasCadastradopodePapelProcesso only
                // the user's own; a rule with any other value adds no dialog.
                if (item.NotificarReprovacao == RegraEtapaNotificarReprovacao.ApenasTodos)
                {
                    await MontaNotificacoesPedidosDoUsuario(pedidosNotificar, false);
                }
                else if ( item.NotificarReprovacao == RegraEtapaNotificarReprovacao.ApenasCadastradopodePapelProcesso)
                {
                    await MontaNotificacoesPedidosDoUsuario(pedidosNotificar, true);
                }
            }
        }

        /// <summary>
        /// With apensaPedidosDoUsuario true only the user's own orders are kept; with false, all
        /// fetched orders are kept.
        /// </summary>
        private async Task MontaNotificacoesPedidosDoUsuario(IEnumerable<Entidades.PVPedido> pedidosNotificar, bool apensaPedidosDoUsuario)
        {
            var pedidosEnviadosPeloUsuarioLogado = new List<PVPedido>();
            if (apensaPedidosDoUsuario)
            {
                // When true, only orders whose creator is the logged-in user are kept. Otherwise
                // all fetched orders are kept.
                pedidosEnviadosPeloUsuarioLogado = pedidosNotificar.Where(x => x.IDUsuarioCadastro == MobileContext.Instance.getIdUsuario()).ToList();
            }
            else
            {
                pedidosEnviadosPeloUsuarioLogado = pedidosNotificar.ToList();
            }

            // Orders in any other situation are dropped. Example: 2 approved, 1 rejected and none
            // in correction give an approved dialog with 2, a rejected dialog with 1 and no
            // correction dialog.
            var pedidosEmCorrecao = pedidosEnviadosPeloUsuarioLogado.Select(x => x).Where(y => y.Situacao == PVPedidoSituacao.EmCorrecao).ToList();
            var pedidosReprovado = pedidosEnviadosPeloUsuarioLogado.Select(x => x).Where(y => y.Situacao == PVPedidoSituacao.Reprovado).ToList();
            var pedidosAprovados = pedidosEnviadosPeloUsuarioLogado.Select(x => x).Where(y => y.Situacao == PVPedidoSituacao.Aprovado).ToList();

            // The dialogs are awaited in sequence: approved first, then rejected, then under
            // correction.
            if (pedidosAprovados.Count > 0)
            {
                await MostraMensagemPedidosAprovados(pedidosAprovados);
            }

            if (pedidosReprovado.Count > 0)
            {
                await MostraMensagemPedidosReprovados(pedidosReprovado);
            }

            if (pedidosEmCorrecao.Count > 0)
            {
                await MostraMensagemPedidosEmCorrecao(pedidosEmCorrecao);
            }

        }

        /// <summary>
        /// A YES opens the PV order screen on its correction tab with code 99, which clears the
        /// in-memory service and order on return.
        /// </summary>
        private async Task MostraMensagemPedidosEmCorrecao(List<Entidades.PVPedido> pedidosDoUsuarioLogadoEmCorrecao)
        {
            var resultado = await Show_Dialog.Alert(GetString(Resource.String.label_attention)
                                    , string.Format(GetString(Resource.String.pedido_em_correcao_amount), pedidosDoUsuarioLogadoEmCorrecao.Count())
                                    , false, false, Show_Dialog.MessageResult.YES, Show_Dialog.MessageResult.NO);

            if (resultado == Show_Dialog.MessageResult.YES)
            {
                DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPVPedidoPrincipalActivity)).
                                    PutExtra("abaEmCorrecao", true), 99);

                MostraMensagemOportunidadeDesatualizada();
            }
        }

        /// <summary>
        /// A notice with only an OK button; the answer does not change what happens next.
        /// </summary>
        private async Task MostraMensagemPedidosAprovados(List<Entidades.PVPedido> pedidosDoUsuarioLogadoEmCorrecao)
        {
            var resultado = await Show_Dialog.Alert(GetString(Resource.String.label_attention)
                                  , string.Format(GetString(Resource.String.pedido_aprovado_amount), pedidosDoUsuarioLogadoEmCorrecao.Count())
                                  , false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE);
        }

        private async Task MostraMensagemPedidosReprovados(List<Entidades.PVPedido> pedidosDoUsuarioLogadoEmCorrecao)
        {
            var resultado = await Show_Dialog.Alert(GetString(Resource.String.label_attention)
                                  , string.Format(GetString(Resource.String.pedido_reprovado_amount), pedidosDoUsuarioLogadoEmCorrecao.Count())
                                  , false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE);
        }

        #endregion

        private void SolicitarSincronizacao()
        {
            Intent telaNovaSincronizacao = new Intent(this, typeof(SincronizacaoActivity));
            telaNovaSincronizacao.PutExtra("EnviarDados", false);
            telaNovaSincronizacao.PutExtra("EnviarAutomatico", "0");
            this.StartActivity(telaNovaSincronizacao);
        }

        /// <summary>
        /// Opens the notification centre without a request code, so its return does not rebuild the
        /// menu.
        /// </summary>
        private void ClickSino(object sender, EventArgs e)
        {            
            Intent telaNotificacoes = new Intent(this, typeof(CentralNotificacoesActivity));            
            this.StartActivity(telaNotificacoes);
        }

        /// <summary>
        /// Refreshes the bell count each time the activity becomes visible, before base.OnStart
        /// runs.
        /// </summary>
        protected override void OnStart()
        {
            ColocarNumeroNoSino();
            base.OnStart();
        }

        private void ColocarNumeroNoSino()
        {
            if (ovTXT_NumerosNaoLidas != null)
            {
                // A zero count hides the whole bell badge layout. A later non-zero count does not
                // make it visible again here.
                if (NumeroNaoLida.Equals("0"))
                {
                    viewSino.FindViewById<LinearLayout>(Resource.Id.ic_notification).Visibility = ViewStates.Gone;
                }
                // The text is written even when it is "0", while the surrounding layout stays
                // hidden.
                ovTXT_NumerosNaoLidas.Text = NumeroNaoLida;
            }            
        }

        /// <summary>
        /// Each read runs a new query against unread notifications.
        /// </summary>
        private string NumeroNaoLida
        {
            get
            {
                return new NotificacaoBO().GetListNaoLida(Contexto.Instance.IDUsuario).Count.ToString();
            }
        }

        

        /// <summary>
        /// Checks every lead of the user one at a time, each with its own awaited call, then shows
        /// one OK notice if any lead's stage is past its tolerance.
        /// </summary>
        public async Task MostraMensagemLeadsEtapaExcedeDiasTolerancia()
        {
            // Leads are loaded with TipocCadastroLeadEnum.Nenhum for the current user from
            // Contexto.
            var ListaLeads = await new LeadBO().GetLeadsAsync(TipocCadastroLeadEnum.Nenhum, Contexto.Instance.IDUsuario);

            if (ListaLeads != null && ListaLeads.Count > 0)
            {
                LeadBO LeadBO = new LeadBO();
                foreach (var lead in ListaLeads)
                {
                    // Each lead is checked one at a time. The result is stored on the lead so the
                    // filter below can read it.
                    lead.VerificaEtapaVencida = await LeadBO.VerificaEtapaVencidaAsync(lead);
                }
                var LeadsExcedeTolerancia = ListaLeads.Where(x => x.VerificaEtapaVencida).ToList();
                if (LeadsExcedeTolerancia != null && LeadsExcedeTolerancia.Count > 0 && permiteNotificarUsuario)
                {
                    await Show_Dialog.Alert(GetString(Resource.String.label_attention),
                            Drarator.Commom.TZ.MSG_EXISTEM_LEADS_EXCEDERAM_DIAS_TOLERANCIA(),
                                false, false, Show_Dialog.MessageResult.OK,
                                Show_Dialog.MessageResult.NONE
                                , null, false);

                }
            }
        }

        public async Task MostraMensagemViagensComDespesaSemAnexoObrigatorio()
        {
            // The three named flags ask the repository to include all users, the quantity still to
            // sync, and the later-date comparison.
            var ListaViagen = await new ViagemBO().GetViagensComDespesasSemAnexoObrigatorioAsync(notificaTodosUsuarios: true,
                                                                                                 retornarQuantASerSincronizada: true,
                                                                                                 comparaDataMaior: true);
            if (ListaViagen != null && ListaViagen.Count > 0)
            {
                // The message gets one line per trip with its departure date.
                string msg = $@"As viagens a seguir possuem despesas com lançamento de anexos pendentes:";
                foreach (var viagem in ListaViagen)
                {
                    // A trip with no departure date still gets a line, with nothing after the
                    // label, because the null-conditional gives null.
                    msg += $"\n- Data Saída: {viagem.DataSaida?.Date.ToShortDateString()}";
                }

                var resultado = await Show_Dialog.Alert(GetString(Resource.String.label_attention),
                                                                                                            msg,
                    false, false, Show_Dialog.MessageResult.OK,
                    Show_Dialog.MessageResult.NONE
                    , null, true);
            }
        }

        #region Envia coleta de Pontos de Mapa para API

        private void StartGetLocationService()
        {
            // The intent has to exist before StartAndroidLocationService runs, because the Receive
            // handlers read it. Those handlers run in response to the config and start messages
            // sent there.
            MenuPrincipalActivity.AndroidLocationServiceIntent = new Intent(this, typeof(AndroidLocationService));
            MenuPrincipalActivity.StartAndroidLocationService();
        }

        /// <summary>
        /// Notifications from the location service are logged only to the console.
        /// </summary>
        private void RegisterForMessaging()
        {
            if (DCSincronizacao.Instance.modoDemonstracao)
                return;
            // Messages reach this activity only after these registrations. In demo mode nothing is
            // registered, so sending from StartAndroidLocationService has no receiver here.
            WeakReferenceMessenger.Default.Register<ConfigServiceMessage>(this);
            WeakReferenceMessenger.Default.Register<StartServiceMessage>(this);
            WeakReferenceMessenger.Default.Register<StopServiceMessage>(this);
            WeakReferenceMessenger.Default.Register<LocationMessage>(this);
            WeakReferenceMessenger.Default.Register<LocationErrorMessage>(this);
            WeakReferenceMessenger.Default.Register<InformationMessage>(this);
        }

        /// <summary>
        /// Static, so it reaches the activity only through the messenger.
        /// WeakReferenceMessenger.Send delivers synchronously to registered recipients, so the
        /// config handler finishes before the start message is sent.
        /// </summary>
        private static void StartAndroidLocationService()
        {
            var configuracoesBO = new ConfiguracoesBO();
            // Read again here rather than passed in from OnCreate.
            string urlApi = configuracoesBO.GetValorConfiguracao(DCConfiguracao.URL_API_COLETAPONTO, null);
            // If the setting is missing, the value falls back to "60". A value that is not numeric
            // makes Convert.ToInt32 throw a FormatException.
            Int32 intervaloColetaSegundos = Convert.ToInt32(configuracoesBO.GetValorConfiguracao(DCConfiguracao.TEMPO_COLETA_PONTO_USUARIO, null) ?? "60");
            // Capture runs from 08:00 to 18:18, with a pause from 12:00 to 13:30. These times are
            // fixed here and are not read from configuration.
            var configMessage = new ConfigServiceMessage("params")
            {
                Interval = TimeSpan.FromMinutes(intervaloColetaSegundos),
                BeginCapture = new TimeSpan(8, 0, 0),
                LunchStartTime = new TimeSpan(12, 0, 0),
                LunchEndTime = new TimeSpan(13, 30, 0),
                EndCapture = new TimeSpan(18, 18, 0),
                IDUsuario = MobileContext.Instance.getIdUsuario(),
                APIUrl = urlApi,
            };
            // The config message goes out before the start message, so the intent already carries
            // "parameters" when the service is first launched.
            WeakReferenceMessenger.Default.Send(configMessage);

            WeakReferenceMessenger.Default.Send(new StartServiceMessage("start"));
            // This preference only records that a start was requested. The actual running state is
            // checked through DroidUtils.IsServiceRunning.
            Xamarin.Essentials.Preferences.Set("AndroidLocationServiceRunning", true);
            // Writes the start to the console only; nothing checks that the service actually
            // started.
            System.Console.WriteLine($"[{DateTime.Now.ToLongTimeString()}] Location Service has been started!");
        }

        private void StopAndroidLocationService()
        {
            WeakReferenceMessenger.Default.Send(new StopServiceMessage("stop"));
            Xamarin.Essentials.Preferences.Set("AndroidLocationServiceRunning", false);
        }

        public void Receive(ConfigServiceMessage message)
        {
            // The service settings travel as JSON in the "parameters" extra of the shared intent.
            // A service that is already running is stopped and started again so it reads the new
            // values. A service that is not running only gets the extra, and it takes effect on
            // the next StartServiceMessage. AndroidLocationServiceIntent must already be assigned
            // before this handler runs, or the call fails on null.
            MenuPrincipalActivity.AndroidLocationServiceIntent.PutExtra("parameters", JsonConvert.SerializeObject(message));
            if (DroidUtils.IsServiceRunning(typeof(AndroidLocationService)))
            {
                StopService(AndroidLocationServiceIntent);
                // From API 26 (Android 8.0) on, a background app must start this service with
                // StartForegroundService. Older versions use plain StartService.
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    StartForegroundService(AndroidLocationServiceIntent);
                }
                else
                {
                    StartService(AndroidLocationServiceIntent);
                }
            }
        }

        /// <summary>
        /// Starts the service only when it is not already running, so repeated start messages never
        /// launch it twice; the intent carries whatever parameters the last config message stored.
        /// </summary>
        public void Receive(StartServiceMessage message)
        {
            if (!DroidUtils.IsServiceRunning(typeof(AndroidLocationService)))
            {
                // API 26 and later use StartForegroundService, as in the config handler.
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    StartForegroundService(AndroidLocationServiceIntent);
                }
                else
                {
                    StartService(AndroidLocationServiceIntent);
                }
            }
        }

        /// <summary>
        /// Stops the service only when it is running; the preference flag is handled by the sender,
        /// not here.
        /// </summary>
        public void Receive(StopServiceMessage message)
        {
            if (DroidUtils.IsServiceRunning(typeof(AndroidLocationService)))
            {
                StopService(AndroidLocationServiceIntent);
            }
        }

        /// <summary>
        /// Example: latitude -23.5505199, longitude -46.6333094 and no altitude print as "-23.551,
        /// -46.633309, ?", after the time; latitude keeps 3 decimals and the other two keep up to
        /// 6.
        /// </summary>
        public void Receive(global::com.pelnedex.crm.Services.Messages.LocationMessage message)
        {
            RunOnUiThread(() =>
            {
                System.Console.WriteLine(string.Format("[{0}] {1:0.###}, {2:0.######}, {3}",
                    DateTime.Now.ToLongTimeString(),
                    message.Latitude,
                    message.Longitude,
                    message.Altitude?.ToString("0.######") ?? "?"));
            });
        }

        /// <summary>
        /// The message content is not printed; only the time and a fixed error text go to standard
        /// error.
        /// </summary>
        public void Receive(LocationErrorMessage message)
        {
            RunOnUiThread(() =>
            {
                System.Console.Error.WriteLine(System.Environment.NewLine + $"[{DateTime.Now.ToLongTimeString()}] There was an error updating location!");
            });
        }

        /// <summary>
        /// Prints the service's informational text after a blank line, with the current time as a
        /// prefix.
        /// </summary>
        public void Receive(InformationMessage message)
        {
            RunOnUiThread(() =>
            {
                System.Console.WriteLine(System.Environment.NewLine + $"[{DateTime.Now.ToLongTimeString()}] {message.Message}");
            });
        }

        #endregion
    }
}
