/*
 * Runs the app's startup screen: it shows a logo chosen by package name with a pulsing fade,
 * brings the local database up to date, and then sends the user on to the next screen. OnCreate
 * runs the migrations on a background task and drives a horizontal progress dialog through two
 * callbacks, one that resets the bar to a new maximum and one that advances it by one. If that
 * stage fails, OnCreate opens the base-transmission screen. Next it reads the sync-version
 * setting. For version "2" it either forces a fresh sync or also runs the second sync client's
 * migrations. A stored login user then leads through EfetivaLoginAsync to the main menu; with no
 * such user the sync screen opens, and the static abrindo flag keeps a second instance from
 * repeating this flow while one is in progress.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using CRM.DAO;
using CRM.Regras.regras;
using CRMChat.ClientRocket;
using CRMSync.Client.Enums;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;
using Java.IO;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.activities.sincronizacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.cache;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.dcdbid;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.fragments.interfacebo;
using com.pelnedex.crm.utils;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static CRM.Regras.regras.UsuarioSemFilialVinculadaException;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// Declaring orientation and screen-size changes means a rotation does not recreate the
    /// activity, so the long async startup in OnCreate is not started over midway by a rotation.
    /// </summary>
    [Activity(Name = "com.pelnedex.crm.activities.SplashScreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SplashScreen : CRMActivity
    {
        // *** CONTEXTO DE SINCRONIZAÇÃO ***
        MobileContext contexto;

        // *** VARIAVEIS DE LOGIN ***
        Usuario usuario;

        /// <summary>
        /// Assigned in ExecutarAtualizacaoBancoNewSync to the sync client built from loginConfig
        /// and appConfig, and kept in this field after Migrate returns.
        /// </summary>
        private CRMSync.Client.Sincronizador.Sincronizador IniciaSincronizacaoNewSync;

        // *** VARIAVEIS DE VERSÃO DE SINCRONIZADOR ***
        private string versaosync = "1";
        /// <summary>
        /// Static, so every SplashScreen instance shares it. It is set to true before the database
        /// work and set back to false only on the last line of OnCreate, and an instance created
        /// while it is true shows the logo but skips the rest of startup.
        /// </summary>
        public static Boolean abrindo = false;
        /// <summary>
        /// Both config objects are filled in ConectarNewSync just before they are passed to the
        /// second sync client.
        /// </summary>
        public ApplicationConfig appConfig = new ApplicationConfig();
        public LoginConfig loginConfig = new LoginConfig();

        /// <summary>
        /// The constructor runs before OnCreate, so CacheRepository already has its cache
        /// implementation when the startup code below uses repositories.
        /// </summary>
        public SplashScreen() : base(Resource.String.title_splashscreen, _titulo: "")
        {
            CacheRepository._ICacheBO = new CacheBOImpl();
        }

        /// <summary>
        /// Each await here resumes on the UI thread, so code between awaits may touch views
        /// directly. Only the lambdas passed to Task.Run need RunOnUiThread.
        /// </summary>
        protected async override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity returns true, none of the setup below runs.
            if (FechandoActivity())
                return;

            // Xamarin.Essentials needs Platform.Init with the current activity before any of its
            // APIs are used later in the flow.
            Xamarin.Essentials.Platform.Init(this, bundle);

            SetContentViewNoLocale(Resource.Layout.activity_splashscreen);

            this.RequestedOrientation = ScreenOrientation.Portrait;

            // The logo animation starts before the abrindo check, so a duplicate instance still
            // shows the splash while the first one does the work.
            MostraAnimacao();

            if (abrindo)
                return;
            abrindo = true;
            // Drops the shared database connection and the mobile context before the background
            // task calls InicializaContextDatabaseApp.
            MobileConnection.CloseConnection();
            MobileContext.DestroyContext();

            // Cria Progresso
            ProgressDialog progresso = new ProgressDialog(this);
            // The dialog cannot be dismissed by the user while migrations run. It sits at the
            // bottom, raised 100 pixels, and its Max of 1 is only a starting value that each
            // PassoExterno call replaces.
            progresso.SetCancelable(false);
            progresso.SetCanceledOnTouchOutside(false);
            progresso.SetProgressStyle(ProgressDialogStyle.Horizontal);
            progresso.Window.SetGravity(GravityFlags.Bottom);
            progresso.Window.Attributes.Y = 100;
            progresso.SetMessage("Atualizando o banco de dados...");
            progresso.Progress = 0;
            progresso.Max = 1;

            // Written inside the background lambda and read after the await. Awaiting the task
            // makes that write visible here.
            Boolean atualizacaoComErro = false;
            // The database work runs on a pool thread so the splash keeps animating. Every dialog
            // change inside is posted back with RunOnUiThread because the dialog is a view.
            await Task.Run(async () =>
            {
                InicializaContextDatabaseApp();
                // Registers this screen's handler with DCUtils, so code run during the migration
                // can show or hide the "updating database" text on the splash.
                DCUtils.SetFuncaoExibeMensagemAtualizandoBanco(ExibeMensagemAtualizandoBanco);

                try
                {
                    // The pending count only decides whether the dialog appears. The same count,
                    // taken before migrating, also decides whether it is hidden afterwards. With
                    // zero pending the dialog is never shown, but AtualizaBanco still runs.
                    List<string> migracoesExecutadas = AtualizacaoDB.ListExecutedMigrations();
                    List<string> migrationsPendentes = AtualizacaoDB.ListPendingMigrations(migracoesExecutadas);
                    if (migrationsPendentes.Count > 0)
                        this.RunOnUiThread(() => progresso.Show());

                    // The first callback takes a message and a total and resets the bar. For
                    // example, ("Tabelas", 12) shows 0 of 12. The second callback adds one step. A
                    // null message in either callback keeps the text already shown.
                    await AtualizaBanco((msg, max) => this.RunOnUiThread(() =>
                    {
                        if (msg != null) progresso.SetMessage(msg);
                        progresso.Progress = 0;
                        progresso.Max = max;
                    }), (msg) => this.RunOnUiThread(() =>
                    {
                        if (msg != null) progresso.SetMessage(msg);
                        progresso.Progress += 1;
                    }));

                    if (migrationsPendentes.Count > 0)
                        this.RunOnUiThread(() => progresso.Hide());

                }
                catch (System.Exception ex)
                {
                    // AtualizaBanco catches failures of the migration itself. So this block sees
                    // errors from listing migrations, from initializing Insights, or from
                    // AtualizaBanco's own error handling. The flag makes OnCreate stop right after
                    // the await.
                    atualizacaoComErro = true;
                    MostraMensagem(ex.Message, GravityFlags.Bottom);
                    // The alert is awaited, so the transmission screen opens only after the user
                    // closes it.
                    await Show_Dialog.Alert("Atualização", "Houve um problema ao concluir a atualização, por favor efetue a transmissão da base e contate o administrador.", false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE, null, false);
                    Intent esperarAtualizacao = new Intent(this, typeof(SincronizacaoEnviarBaseDadosActivity));
                    StartActivity(esperarAtualizacao);
                    return;
                }

                // This user is overwritten further down by findUsuarioDaBaseLoginAsync; in between
                // it is the one ConectarNewSync reads login and password from in the sync version
                // 2 branch.
                usuario = await UsuarioRepository.Instance.findUsuarioDaBaseAsync();
            });
            if (atualizacaoComErro)
            {
                return;
            }

            // A missing setting or a null valor falls back to "1". For example, with no row
            // stored, versaosync is "1" and the whole version-2 block is skipped.
            Configuracao versaoSinc = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.VERSAO_SINCRONIZADOR);
            versaosync = versaoSinc?.valor ?? "1";

            if (versaosync == "2")
            {
                // When the second client reports that no sync has completed, the device is sent to
                // a fresh sync. It waits one second on a pool thread, opens the sync screen marked
                // as a new base with an empty user, and stores the encoded empty password in the
                // context. OnCreate then stops.
                var sincronizou = ConfiguracaoRepository.Instance.GetControleSincronizacaoNewSync();
                if (sincronizou == false)
                {
                    await Task.Run(() => { System.Threading.Thread.Sleep(1000); });
                    Intent sincronizacao1 = new Intent(this, typeof(SincronizacaoActivity));
                    sincronizacao1.PutExtra("novaBase", true);
                    sincronizacao1.PutExtra("usuario", "");
                    MobileContext.Instance.setUsuarioSenha(Criptografia.CodificaSenha("", null));
                    StartActivity(sincronizacao1);
                    return;
                }


                DCUtils.SetFuncaoExibeMensagemAtualizandoBanco(ExibeMensagemAtualizandoBanco);

                // The pending count is taken again so the dialog is shown and hidden around the
                // second client's migration in the same way as before.
                List<string> migracoesExecutadas = AtualizacaoDB.ListExecutedMigrations();
                List<string> migrationsPendentes = AtualizacaoDB.ListPendingMigrations(migracoesExecutadas);
                if (migrationsPendentes.Count > 0)
                    this.RunOnUiThread(() => progresso.Show());

                // The sync field adjustment is awaited on a pool thread so it finishes before the
                // second client's migration starts.
                await Task.Run(async () => await new SincronizacaoBO().SetAjusteCamposSincronizacao());

                // The same two progress callbacks are passed on. AtualizaBancoDeDadosNewSync
                // checks versaosync again before it connects.
                await Task.Run(async () => await AtualizaBancoDeDadosNewSync((msg, max) => this.RunOnUiThread(() =>
                {
                    if (msg != null) progresso.SetMessage(msg);
                    progresso.Progress = 0;
                    progresso.Max = max;
                }), (msg) => this.RunOnUiThread(() =>
                {
                    if (msg != null) progresso.SetMessage(msg);
                    progresso.Progress += 1;
                })));

                DCUtils.GetSQLite_foreign_keys(true);

                if (migrationsPendentes.Count > 0)
                    this.RunOnUiThread(() => progresso.Hide());
            }
            // This reload decides the route. A non-null user is logged in; null sends the device
            // to the sync screen as a new base.
            usuario = await UsuarioRepository.Instance.findUsuarioDaBaseLoginAsync();

            if (usuario != null)
            {
                // The dbid is put on the shared context before ContextoFilialAsync and the login,
                // which both work on MobileContext.Instance.
                MobileContext.Instance.setDbid(usuario.dbid);
                await ContextoFilialAsync(MobileContext.Instance, usuario);

                // EfetivaLoginAsync starts the main menu and finishes this activity. The version-2
                // steps below still run on this instance after that.
                await EfetivaLoginAsync(usuario);

                if (versaosync == "2")
                {
                    // For version 2 the transmission state is updated first. Then the ID range
                    // flag is checked, which can open the sync screen after the main menu has been
                    // started.
                    DCDbidRepository.Instance.updateTrasmisacaoFinalizada(false, true);
                    await SolicitarFaixaAutomaticoAsync();
                }
            }
            else
            {
                // The one-second pause runs on a pool thread so the UI thread and the animation
                // are not blocked.
                await Task.Run(() => { System.Threading.Thread.Sleep(1000); });
                Intent sincronizacao = new Intent(this, typeof(SincronizacaoActivity));
                sincronizacao.PutExtra("novaBase", true);
                sincronizacao.PutExtra("usuario", "");
                MobileContext.Instance.setUsuarioSenha(Criptografia.CodificaSenha("", null));
                StartActivity(sincronizacao);
            }

            Log("=>> Inicializa() <<=");

            // These handlers are registered with DCUtils only when OnCreate reaches its end. The
            // early returns above skip this registration and the reset of abrindo.
            DCUtils.SetMetodoTraduzir(GetStringTraduzido);
            DCUtils.SetActivityAcessada(GetActivityAcessada);
            DCUtils.SetFuncaoExibeMensagemAtualizandoBanco(ExibeMensagemAtualizandoBanco);

            abrindo = false;
        }

        /// <summary>
        /// Reads the flag straight through the shared connection. Any value other than "1" leaves
        /// the ID range alone and opens nothing.
        /// </summary>
        private async Task SolicitarFaixaAutomaticoAsync()
        {
            // The DRALATRA flag "1" means the local ID sequence has run out of its range. The
            // flag is updated before the sync screen opens, and only a new sync can supply a new
            // range.
            if (MobileConnection.connection.ExecuteScalar<string>("SELECT SOLICITAFAIXA FROM DRALATRA") == "1")
            {
                // The message is shown before the flag is updated and before the sync screen is
                // started.
                DCUtils.MostraMensagem("Sequencia do ID fora da faixa. Favor realizar uma nova sincronização para receber uma nova faixa de IDs.");
                DCDbidRepository.Instance.updateSolicitarFaixa();

                await Task.Run(() => { System.Threading.Thread.Sleep(1000); });
                Intent sincronizacao = new Intent(this, typeof(SincronizacaoActivity));
                this.StartActivity(sincronizacao);
            }
        }

        /// <summary>
        /// Passes the progress callbacks on to AtualizacaoDB and removes unneeded tables only after
        /// the migration returns without error. Any exception from those two steps is logged,
        /// shown, sent to Insights and not rethrown, so OnCreate carries on. InicializaInsights
        /// sits outside the try, so its failures reach OnCreate's catch.
        /// </summary>
        private async Task AtualizaBanco(Action<String, int> PassoExterno = null, Action<String> PassoInterno = null)
        {
            await DroidUtils.InicializaInsights();
            try
            {
                AtualizacaoDB.AtualizaBancoDeDados(PassoExterno, PassoInterno);
                AtualizacaoDB.RemoveTabelasDesnecessarias();
            }
            catch (System.Exception ex)
            {

                Log("# catch do AtualizaBanco()");
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex, "AtualizaBanco()");

                if (!DCExtension.IsNullOrEmpty(ex.Message))
                {
                    // The comparison is case-insensitive. A message containing "syntax error" or
                    // "values for" opens the error dialog. The check below can open it a second
                    // time for the same exception.
                    if (ex.Message.ToLower().Contains("syntax error") || ex.Message.ToLower().Contains("values for"))
                        await ExibeMensagemAtualizandoBancoAsync(true, ex.Message);

                    // Reads the installed package's version name. For example, "3.2.100" ends with
                    // ".100" and matches, while "3.2.10" does not.
                    var versionName = Start.currentActivity.PackageManager.GetPackageInfo(Start.currentActivity.PackageName, PackageInfoFlags.MetaData).VersionName;  // android.content.pm.PackageInfo.versionName

                    if (DCUtils.isDebug() || versionName.EndsWith(".100"))
                        await ExibeMensagemAtualizandoBancoAsync(true, ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds the login context, sets up the session, decides whether a sync is needed, and
        /// optionally builds the temporary product table. It then passes the user data to
        /// MenuPrincipalActivity, starts the menu and finishes the splash.
        /// </summary>
        private async Task EfetivaLoginAsync(Usuario usuario)
        {
            Boolean retornoContexto = ContextoLogin(MobileContext.Instance, usuario);

            await Contexto.Instance.SetContextoSessaoAsync();

            // The singleton flag is cleared first so that a true value left by an earlier run does
            // not carry over when ContextoLogin succeeds.
            DCSincronizacao.Instance.sincronizacaoNecesaria = false;
            if (!retornoContexto)
            {
                DCSincronizacao.Instance.sincronizacaoNecesaria = true;
                MostraMensagem(string.Empty, this.GetString(Resource.String.mensagem_sincronizacao_necessaria), GravityFlags.Center);
                MostraMensagem(string.Empty, this.GetString(Resource.String.mensagem_sincronizacao_necessaria), GravityFlags.Center);
            }

            // The temporary product table is built only when it is both allowed and needed.
            // Convert.ToInt16 turns "1" or "2" into 1 or 2, and a non-numeric versaosync would
            // throw FormatException here.
            if (DroidUtils.PermiteUsarTabelaTempProduto())
                if (ProdutoRepository.Instance.NecessitaMontarTempProdutos())
                    ProdutoRepository.Instance.montaTEMP_ProdutoComTabelaDePrecoViaCondicaoDePagamento(Convert.ToInt16(versaosync));

            // The static fields the menu reads are all assigned before its intent is started
            // below. The contracted-user lookup is awaited inside the pool task.
            await Task.Run(async () =>
            {
                MenuPrincipalActivity.versaosync = versaosync;
                MenuPrincipalActivity.usuario = usuario;
                MenuPrincipalActivity.usuarioContratado = await new UsuarioContratadoBO().GetFirstAsync();
            });
            Intent menuPrincipal = new Intent(this, typeof(MenuPrincipalActivity));
            // Finishing right after starting the menu removes the splash from the back stack, so
            // Back from the menu does not return here.
            this.StartActivityForResult(menuPrincipal, 1);
            this.Finish();
        }

        /// <summary>
        /// Picks a background color and a logo from the running package's name. Any package that
        /// matches no case keeps the defaults, primary and logo_clover.
        /// </summary>
        private void MostraAnimacao()
        {

            RelativeLayout telaSplash = FindViewById<RelativeLayout>(Resource.Id.fundoSplash);
            int corDeFundo = Resource.Color.primary;
            int drawableDeFundo = Resource.Drawable.logo_clover;
            switch (Start.currentActivity.PackageName)
            {
                case "com.pelnedex.clovercrm":
                case "com.pelnedex.cloverarq":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_clover;
                        break;
                    }
                case "com.pelnedex.crmslc":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_valvivel;
                        break;
                    }
                case "com.pelnedex.dortefen":
                    {
                        corDeFundo = Resource.Color.backgroundSplashSydara;
                        drawableDeFundo = Resource.Drawable.logo_sydara;
                        break;
                    }
                case "com.pelnedex.norlenixvip":
                    {
                        corDeFundo = Resource.Color.background_splash_norlenix;
                        drawableDeFundo = Resource.Drawable.logo_norlenix;
                        break;
                    }
                case "com.pelnedex.cloverafv":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_cloverafv;
                        break;
                    }
                case "com.pelnedex.crmeldario":
                    {
                        corDeFundo = Resource.Color.backgroundSplashSydara;
                        drawableDeFundo = Resource.Drawable.logo_eldario;
                        break;
                    }
                case "com.pelnedex.garvotra":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_garvotra;
                        break;
                    }
                case "com.pelnedex.crmcamda":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_solvemex;
                        break;
                    }
                case "com.pelnedex.crmrenridex":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_renridex;
                        break;
                    }

                case "com.pelnedex.kurosucrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_garvovia;
                        break;
                    }

                case "com.pelnedex.torrodorcrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_torrodor;
                        break;
                    }

                case "com.pelnedex.crmquarotro":
                    {
                        corDeFundo = Resource.Color.primary_crmquarotro;
                        drawableDeFundo = Resource.Drawable.logo_teldavik;
                        break;
                    }

                case "com.pelnedex.crmshark":
                    {
                        corDeFundo = Resource.Color.backgroundSplashSydara;
                        drawableDeFundo = Resource.Drawable.logo_shark;
                        break;
                    }
                case "com.pelnedex.crmelbefen":
                    {
                        corDeFundo = Resource.Color.primary_elbefen;
                        drawableDeFundo = Resource.Drawable.logo_elbefen;
                        break;
                    }
                case "com.pelnedex.consultorprivitro":
                    {
                        corDeFundo = Resource.Color.primary_consultorprivitro;
                        drawableDeFundo = Resource.Drawable.logo_consultorprivitro;
                        break;
                    }
                case "com.pelnedex.crmcocari":
                    {
                        corDeFundo = Resource.Color.primary; //para deixar como a logo
                        drawableDeFundo = Resource.Drawable.logo_calterel;
                        break;
                    }
                case "com.pelnedex.crmlavoro":
                    {
                        corDeFundo = Resource.Color.primary; //para deixar como a logo
                        drawableDeFundo = Resource.Drawable.logo_welbelio;
                        break;
                    }
                case "com.pelnedex.somaxcrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_solnoren;
                        break;
                    }
                case "com.pelnedex.quavifencrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_quavifen;
                        break;
                    }
                case "com.pelnedex.rotaacrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_fenravo;
                        break;
                    }
                case "com.pelnedex.crmac":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_cmac;
                        break;
                    }
                case "com.pelnedex.crmcotram":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_ixnodex;
                        break;
                    }
                case "com.pelnedex.crmevnonix":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_evnonix;
                        break;
                    }
                case "com.pelnedex.ixmeriocrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_ixmerio;
                        break;
                    }
                case "com.pelnedex.sellenixcrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_sellenix;
                        break;
                    }
                case "com.pelnedex.loydercrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_lorrotec;
                        break;
                    }
                case "com.pelnedex.bionatcrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_belviza;
                        break;
                    }
                case "com.pelnedex.draveniacrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_dravenia;
                        break;
                    }
                case "com.pelnedex.zalnetocrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_lara;
                        break;
                    }
                case "com.pelnedex.talnorocrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_plantar;
                        break;
                    }
                case "com.pelnedex.zaldetraagrocrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_alfa;
                        break;
                    }
                case "com.pelnedex.iriedicrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_zalbeto;
                        break;
                    }
                case "com.pelnedex.velberia":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_comigo;
                        break;
                    }
                case "com.pelnedex.grupovittiacrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_zallazo;
                        break;
                    }
                case "com.pelnedex.crmmellano":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_mellano;
                        break;
                    }
                case "com.pelnedex.clovercrmessencial":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_essencial;
                        break;
                    }
                case "com.pelnedex.crmgalvalor":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_galvalor;
                        break;
                    }
                case "com.pelnedex.zecaocrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_torvilio;
                        break;
                    }
                case "com.pelnedex.galrinix":
                    {
                        corDeFundo = Resource.Color.white; //para deixar como a logo
                        drawableDeFundo = Resource.Drawable.logo_galrinix;
                        break;
                    }
                case "com.pelnedex.crmevretro":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_clover;
                        break;
                    }
                case "com.pelnedex.somaxbrasil":
                    {
                        corDeFundo = Resource.Color.primary_crmquarotro;
                        drawableDeFundo = Resource.Drawable.logo_solnoren;
                        break;
                    }
                case "com.pelnedex.pelnolor":
                    {
                        corDeFundo = Resource.Color.primary_pelnolor;
                        drawableDeFundo = Resource.Drawable.logo_pelnolor;
                        break;
                    }
                case "com.pelnedex.calvonixcrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_clover;
                        break;
                    }
                case "com.pelnedex.norratracrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_norratra;
                        break;
                    }
                case "com.pelnedex.dallatocrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_dallatol;
                        break;
                    }
                case "com.pelnedex.crmvelvetec":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_velvetec;
                        break;
                    }
                case "com.pelnedex.crmobmera":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_obmera;
                        break;
                    }
                case "com.pelnedex.crmsyritix":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_syritix;
                        break;
                    }
                case "com.pelnedex.larpycrm":
                    {
                        corDeFundo = Resource.Color.primary;
                        drawableDeFundo = Resource.Drawable.logo_sydalin;
                        break;
                    }
            }

            // The chosen logo and color are applied to views from activity_splashscreen, so this
            // method needs SetContentViewNoLocale to have run first.
            ImageView logoCooperAgro = FindViewById<ImageView>(Resource.Id.logoCooperAgro);
            logoCooperAgro.SetImageResource(drawableDeFundo);
            telaSplash.SetBackgroundColor(this.Resources.GetColor(corDeFundo));
            // The fade-in animation repeats forever with reversed playback, so the logo keeps
            // fading in and out until the screen goes away.
            Android.Views.Animations.Animation animation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);
            animation.RepeatMode = RepeatMode.Reverse;
            animation.RepeatCount = Animation.Infinite;

            logoCooperAgro.StartAnimation(animation);
        }

        /// <summary>
        /// Passed to DCUtils as a callback and also called directly by
        /// ExecutarAtualizacaoBancoNewSync. The view is looked up on the calling thread and every
        /// visibility change is posted to the UI thread. A non-empty error message also opens a
        /// confirmation whose handler finishes the activity.
        /// </summary>
        public void ExibeMensagemAtualizandoBanco(Boolean exibir, string mensagemErro)
        {
            TextView imvg = FindViewById<TextView>(Resource.Id.mensagemAtualizandoBanco);
            if (exibir)
                RunOnUiThread(() =>
                {
                    imvg.Visibility = ViewStates.Visible;
                    if (mensagemErro != null && !string.IsNullOrEmpty(mensagemErro))
                        this.abreConfirmacao(Resource.String.aviso, this.GetString(Resource.String.mensagem_houve_erro_finalizar_o_app) + System.Environment.NewLine + "(" + mensagemErro + ")", (s1, e1) => this.Finish(), true);
                });
            else
                RunOnUiThread(() => imvg.Visibility = ViewStates.Gone);
        }

        /// <summary>
        /// Unlike the void version, this awaits the confirmation, so the caller waits for the user.
        /// With an empty message the text is hidden even when exibir is true. For example, (true,
        /// "") posts Visible and then Gone, and it ends hidden.
        /// </summary>
        public async Task ExibeMensagemAtualizandoBancoAsync(Boolean exibir, string mensagemErro)
        {
            TextView imvg = this.FindViewById<TextView>(Resource.Id.mensagemAtualizandoBanco);
            if (exibir)
                this.RunOnUiThread(() => imvg.Visibility = ViewStates.Visible);

            if (!string.IsNullOrEmpty(mensagemErro))
                await this.abreConfirmacaoAsync(Resource.String.aviso, this.GetString(Resource.String.mensagem_houve_erro_finalizar_o_app) + System.Environment.NewLine + "(" + mensagemErro + ")", true);

            else
                this.RunOnUiThread(() => imvg.Visibility = ViewStates.Gone);
        }

        // não esta em uso
        public async Task PararTelaAsync()
        {
            // Blocks the calling thread for ten seconds, then finishes the activity and kills the
            // process. The method has no await, so it runs synchronously. The token source is
            // cancelled only if those calls throw.
            CancellationTokenSource cts = new CancellationTokenSource();
            try
            {
                System.Threading.Thread.Sleep(10000);
                this.Finish();
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            }
            catch
            {
                try
                {
                    cts.Cancel();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Registered with DCUtils as its translation callback. TOP and BOTTOM map to the matching
        /// gravity, and any other position is shown centered. The message is translated with
        /// formatArgs and, when any args are given, formatted again with String.Format before the
        /// toast is shown.
        /// </summary>
        public void GetStringTraduzido(Object message, DCMessagePosition gravityFlags, params Object[] formatArgs)
        {
            GravityFlags gravityFlagsAndroid = GravityFlags.Center;
            switch (gravityFlags)
            {
                case DCMessagePosition.TOP:
                    gravityFlagsAndroid = GravityFlags.Top;
                    break;
                case DCMessagePosition.BOTTOM:
                    gravityFlagsAndroid = GravityFlags.Bottom;
                    break;
                default:
                    gravityFlagsAndroid = GravityFlags.Center;
                    break;
            }

            string mandarMensagem = DroidUtils.Traduz(message, formatArgs);
            if (formatArgs != null && formatArgs.Length > 0)
                mandarMensagem = String.Format(mandarMensagem, formatArgs);

            MostraMensagem(mandarMensagem, gravityFlagsAndroid);
        }

        /// <summary>
        /// The title is ignored; only the message is shown.
        /// </summary>
        Toast MostraMensagem(string titulo, string message, GravityFlags gravityFlags = GravityFlags.Center)
        {
            return MostraMensagem(message, gravityFlags);
        }

        /// <summary>
        /// The toast is built inside a RunOnUiThread action. On the UI thread that action runs at
        /// once, so the returned toast is set. From another thread it may still be null when this
        /// method returns. An empty message, or one equal to the error_sem_resultado string, shows
        /// nothing.
        /// </summary>
        Toast MostraMensagem(string message, GravityFlags gravityFlags = GravityFlags.Center)
        {
            Toast toast = null;
            RunOnUiThread(() =>
            {
                if (DCExtension.IsNullOrEmpty(message) || message == this.GetString(Resource.String.error_sem_resultado))
                {
                    toast = new Toast(this);
                    toast.Cancel();
                    return;
                }

                Log("TOAST 1| \"" + message + "\"");
                // Removes the "ex.Message: " prefix that the catch blocks in this class add. A
                // bottom toast is raised 100 pixels, matching the progress dialog.
                toast = Toast.MakeText(this, message.Replace("ex.Message: ", string.Empty), ToastLength.Long);
                toast.SetGravity(gravityFlags, 0, gravityFlags == GravityFlags.Bottom ? 100 : 0);
                toast.Show();
            });
            return toast;
        }

        /// <summary>
        /// Closes the shared database connection before the default Back handling leaves the
        /// screen.
        /// </summary>
        public override void OnBackPressed()
        {
            MobileConnection.CloseConnection();
            base.OnBackPressed();
        }

        /// <summary>
        /// The version check is repeated here, so calling this with any version other than "2" does
        /// nothing.
        /// </summary>
        private async Task AtualizaBancoDeDadosNewSync(Action<String, int> PassoExterno = null, Action<String> PassoInterno = null)
        {
            if (versaosync == "2")
            {
                await ConectarNewSync(PassoExterno, PassoInterno);
            }

        }

        /// <summary>
        /// Builds the second client's settings. The database file is database.db inside the local
        /// storage path, and the credentials are the stored user's login and decoded password. Any
        /// exception, including one from a null usuario, is caught here and not rethrown, so
        /// OnCreate goes on to the login step.
        /// </summary>
        private async Task ConectarNewSync(Action<String, int> PassoExterno = null, Action<String> PassoInterno = null)
        {
            try
            {
                appConfig.ConnectionString = $"Filename={DCUtils.GetLocalStorage().Path}" + "/database.db";
                appConfig.RootPath = DCUtils.GetLocalStorage().Path;

                loginConfig.User = usuario.login;
                loginConfig.Password = Criptografia.DecodificaSenha(usuario.senha);
                loginConfig.Url = "http://localhost:5000/graphql";

                await ExecutarAtualizacaoBancoNewSync(loginConfig, appConfig, PassoExterno, PassoInterno);
            }

            catch (System.Exception ex)
            {

                // Prefers the inner exception's message when there is one; the value is only
                // stored in a local.
                var result = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

            }
        }

        /// <summary>
        /// Initializes Insights outside the try, then shows the "updating database" text. It runs
        /// the client's Migrate synchronously with the host info and progress callbacks. Its catch
        /// handles errors in the same way as AtualizaBanco.
        /// </summary>
        private async Task ExecutarAtualizacaoBancoNewSync(LoginConfig loginConfig, ApplicationConfig appConfig, Action<String, int> PassoExterno = null, Action<String> PassoInterno = null)
        {
            await DroidUtils.InicializaInsights();
            try
            {
                this.ExibeMensagemAtualizandoBanco(true, null);
                IniciaSincronizacaoNewSync = new CRMSync.Client.Sincronizador.Sincronizador(loginConfig, appConfig);
                IniciaSincronizacaoNewSync.Migrate(DroidUtils.GetHostInfoNewSync(this), PassoExterno, PassoInterno);
            }
            catch (System.Exception ex)
            {
                Log("# catch do AtualizaBanco()");
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex, "AtualizaBanco()");

                if (!DCExtension.IsNullOrEmpty(ex.Message))
                {
                    if (ex.Message.ToLower().Contains("syntax error") || ex.Message.ToLower().Contains("values for"))
                        await ExibeMensagemAtualizandoBancoAsync(true, ex.Message);

                    var versionName = Start.currentActivity.PackageManager.GetPackageInfo(Start.currentActivity.PackageName, PackageInfoFlags.MetaData).VersionName;  // android.content.pm.PackageInfo.versionName

                    if (DCUtils.isDebug() || versionName.EndsWith(".100"))
                        await ExibeMensagemAtualizandoBancoAsync(true, ex.Message);
                }
            }
            finally
            {
                // The finally block hides the text whether Migrate succeeded or failed, including
                // after an error dialog was awaited in the catch.
                this.ExibeMensagemAtualizandoBanco(false, null);
            }
        }
    }
}
