/*
 * Drives the synchronization screen that connects the device database to a server, in either the
 * legacy sync (version 1) or the newer one (version 2). OnCreate loads the layout and runs
 * Inicializa, which copies the intent extras into the shared DCSincronizacao flags, picks the sync
 * version and fills host and port from DCProperties. A sync then starts from the button, from an
 * automatic flag, or from a menu item. The button handler blocks reentry, copies the database,
 * prepares the connection and either runs the demonstration setup or calls IniciarSincronizacao.
 * That method may ask for confirmation before ExecutarSync sends control down the path matching
 * idVersaoSync.
 */
#region

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.maps;
using com.pelnedex.crm.adapters.sincronizacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.dcdatabaselog;
using com.pelnedex.crm.arquitetura.repository.dcdbid;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.sincronizacao;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.dcdatabaselog;
using com.pelnedex.crm.domain.dcdbid;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.services;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using HtmlAgilityPack;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Xml.Linq;
using Drarator.Commom;

#endregion

using Microcharts.Droid;
using System.Net.Http.Headers;
using System.Text.Json;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;
using System.Diagnostics;

namespace com.pelnedex.crm.activities.sincronizacao
{
    [Activity(Label = "Sincronização", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public partial class SincronizacaoActivity : CRMActivity, IOnMapReadyCallback
    {

        #region Constructor and Init

        /// <summary>
        /// Passes the screen title resource and an empty second argument to the CRMActivity base.
        /// </summary>
        public SincronizacaoActivity() : base(Resource.String.titleSincronizacao, string.Empty)
        {
        }

        /// <summary>
        /// Set to true by the demonstration path just before SincronizacaoFinalizada is called.
        /// </summary>
        private bool finalizadoOK;
        /// <summary>
        /// Starts at -1 until a real sync id is known.
        /// </summary>
        private long lastSyncid { get; set; } = -1;
        private bool CanceladoOK;
        private AlertDialog.Builder builder;
        private Sincronizador IniciaSincronizacaoNewSync;
        private Sincronizador IniciaValidarDadosSincronizacaoNewSync;
        private Sincronizador IniciaEnviarBaseSincronizacaoNewSync;
        private Usuario usuario;


        private bool EnvioBaseRealizada;

        /// <summary>
        /// enviarAutomatico is set in Inicializa from the presence of the "EnviarAutomatico" extra.
        /// When set, the sync starts straight away without the button.
        /// </summary>
        private bool enviarBase { get; set; }

        private bool enviarAutomatico { get; set; }
        private SocketClient socket { get; set; }
        private bool alive { get; set; }
        private XElement xmlDoc { get; set; } = new XElement("DOC");
        private XElement xmlLog { get; set; } = new XElement("DOC");
        private IEnumerable<XElement> nodeList { get; set; }
        private bool sincOK { get; set; }
        private int insert { get; set; }
        private int update { get; set; }
        private int delete { get; set; }
        private int comandoDDL { get; set; }
        private string? consultaComErro { get; set; }

        private Usuario? _userLogado { get; set; }

        private string _databasePath { get; set; } = null!;

        /// <summary>
        /// _novaBase and deveInicializarNovaBase become true when a fresh database is being
        /// downloaded. jaPossuiBase only suppresses the intro messages in that case.
        /// </summary>
        private bool _novaBase { get; set; }
        private bool deveInicializarNovaBase { get; set; }
        private bool jaPossuiBase { get; set; }

        /// <summary>
        /// Whether the local log table has entries. IniciarSincronizacao uses it to decide whether
        /// to ask before replacing the database.
        /// </summary>
        private bool temLog { get; set; }

        /// <summary>
        /// Shared mobile context singleton. It supplies the database path and the stored login and
        /// password.
        /// </summary>
        private MobileContext contexto = MobileContext.Instance;

        /// <summary>
        /// Sincronização Repositoy
        /// </summary>
        private SincronizacaoRepository SincronizacaoDAO = SincronizacaoRepository.Instance;

        /// <summary>
        /// Usuario Repositoy
        /// </summary>
        private UsuarioRepository UsuarioDAO = UsuarioRepository.Instance;

        /// <summary>
        /// Arquitetura Repositoy
        /// </summary>
        private ArquiteturaRepository ArquiteturaDAO = ArquiteturaRepository.Instance;

        /// <summary>
        /// DcBid Repositoy
        /// </summary>
        private DCDbidRepository DCDbidRepositoryDAO = DCDbidRepository.Instance;

        /// <summary>
        /// Parceiro Repositoy
        /// </summary>
        private ParceiroRepository ParceiroDAO = ParceiroRepository.Instance;

        /// <summary>
        /// Agenda Repositoy
        /// </summary>
        private AgendaRepository AgendaDAO = AgendaRepository.Instance;

        /// <summary>
        /// Produto Repositoy
        /// </summary>
        private ProdutoRepository ProdutoDAO = ProdutoRepository.Instance;

        /// <summary>
        /// Servico de Atendimento Repositoy
        /// </summary>
        private ServicoAtendimentoRepository ServicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;

        /// <summary>
        /// Local Repositoy
        /// </summary>
        private LocalRepository LocalDAO = LocalRepository.Instance;

        /// <summary>
        /// Set when the sync button starts a run.
        /// </summary>
        private bool iniciouSinc { get; set; }
        private int bytesRecebidos { get; set; }
        private decimal bytesEnviados { get; set; }
        private long lastClientC { get; set; }
        private long syncID { get; set; }
        private string consulta { get; set; }
        private XElement dcLogStateNode { get; set; }
        private XElement erroNode { get; set; }
        private XElement syncidNode { get; set; }
        private XElement campoNode { get; set; }
        private string senha { get; set; }
        private string login { get; set; }
        private int porta { get; set; }
        private string remoteHost { get; set; } = "";

        /// <summary>
        /// idVersaoSync is the version in use for this run and changes when the user picks one in
        /// the selector. idVersaoSync_old keeps the version that was stored when the screen opened.
        /// </summary>
        private long idVersaoSync { get; set; } = 1;
        private long idVersaoSync_old { get; set; } = 1;
        private decimal contRec { get; set; } = 0;
        private decimal contTotal { get; set; } = 0;
        private List<DCDataBaseLog> listDCDataBaseLog { get; set; }
        private bool finalizado { get; set; } = false;
        private SincronizacaoAdapter sincronizacaoAdapter { get; set; }

        public ApplicationConfig appConfig = new ApplicationConfig();

        public LoginConfig loginConfig = new LoginConfig();

        /// <summary>
        /// Fixed cap of 10 send attempts.
        /// </summary>
        private readonly int NUMERO_MAXIMO_TENTATIVAS_ENVIO = 10;
        private int numeroMaxTentativas { get; set; }
        /// <summary>
        /// Guard that stops a second button press from starting a parallel sync. It can only be set
        /// from inside this class.
        /// </summary>
        public bool emExecucao { get; private set; }
        public VersaoSync utilizaVersaoSync { get; set; }
        /// <summary>
        /// Sync mode code passed to SincronizarNewSync. It stays 0 by default, becomes 3 when
        /// sending data on version 2, and becomes 8 from the sync menu item.
        /// </summary>
        private int tipoSync { get; set; } = 0;

        private List<string> tabelasQueEuRecebiNaSincronizacaoMasQueEuNaoTenhoNoMeuBanco = new List<string>();
        /// <summary>
        /// Packet sizes in bytes: 262144 is 256 KiB, so the doubled constants are 524288, 1048576
        /// and 2097152.
        /// </summary>
        public const int TAMANHO_PACOTE = 262144; // 256kb
        public const int TAMANHO_PACOTE_X2 = 262144 * 2;
        public const int TAMANHO_PACOTE_X4 = 262144 * 2 * 2;
        public const int TAMANHO_PACOTE_X8 = 262144 * 2 * 2 * 2;
        private bool contextoVelhoInstanciado;
        private bool contextoNovoInstanciado;
        /// <summary>
        /// Keyed by string, so one entry is kept per key.
        /// </summary>
        private Dictionary<string, ErroCorrigido> errosCorrigidos { get; set; } = new Dictionary<string, ErroCorrigido>();
        private VersaoSync utilizaSync;
        /// <summary>
        /// Wall-clock milliseconds taken when the activity object is constructed.
        /// </summary>
        private long original = Java.Lang.JavaSystem.CurrentTimeMillis();

        /// <summary>
        /// Each of these view properties calls FindViewById again on every access. They only
        /// resolve after SetContentView has run in OnCreate.
        /// </summary>
        private RadioGroup ovRadioGroup_Ip => FindViewById<RadioGroup>(Resource.Id.ovRadioGroup_Ip);
        private RadioButton ovCheckBox_IpExterno => FindViewById<RadioButton>(Resource.Id.ovCheckBox_IpExterno);
        private RadioButton ovCheckBox_IpInterno => FindViewById<RadioButton>(Resource.Id.ovCheckBox_IpInterno);
        private EditText ovTXT_Host => FindViewById<EditText>(Resource.Id.ovTXT_Host);
        private EditText ovTXT_Porta => FindViewById<EditText>(Resource.Id.ovTXT_Porta);
        private CustomFormEditText ovTXT_Usuario => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Usuario);
        private CustomFormEditText ovTXT_Senha => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Senha);
        private ListView ovLV_Processamento => FindViewById<ListView>(Resource.Id.ovLV_Processamento);
        private Button ovBTN_Sincronizar => FindViewById<Button>(Resource.Id.ovBTN_Sincronizar);
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private TableRow ovRow_Login => FindViewById<TableRow>(Resource.Id.ovRow_Login);
        private CustomFormEditText ovSP_VersaoSync => FindViewById<CustomFormEditText>(Resource.Id.ovSP_VersaoSync);
        private TextView ovLB_VersaoSync => FindViewById<TextView>(Resource.Id.ovLB_VersaoSync);

        /// <summary>
        /// Sets up the screen and wires the events. It may start a sync on its own when the shared
        /// flag or the "SyncAutomatica" extra asks for it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops here if the base activity reports it is closing, so no layout or handlers are
            // set up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.SincronizacaoActivity);
            //Travar orientação da tela em vertical
            RequestedOrientation = ScreenOrientation.Portrait;

            // Called from the UI thread, RunOnUiThread runs the action at once. So Inicializa and
            // the map setup finish before the handlers below are attached and before the
            // automatic-sync check reads the flags Inicializa sets.
            RunOnUiThread(() => Inicializa());
            RunOnUiThread(() => InicializaMaps());
            // Both radio buttons share one handler, so a change on either goes through the same
            // code.
            ovCheckBox_IpExterno.CheckedChange += ovCheckBox_IpExterno_Checked;
            ovCheckBox_IpInterno.CheckedChange += ovCheckBox_IpExterno_Checked;
            ovBTN_Sincronizar.Click += ovBTN_Sincronizar_Click;
            ovSP_VersaoSync.Click += ovSP_VersaoSync_Click;

            ovTXT_Usuario.FocusChange += OvTXT_Usuario_FocusChange;
            ovTXT_Senha.FocusChange += OvTXT_Senha_FocusChange;

            DroidUtils.SolicitaPermissoes(this);

            // sincronizarDados has just been set by Inicializa from the "sincronizarDados" extra
            // key. PerformClick runs the same guarded handler as a user tap.
            if (DCSincronizacao.Instance.sincronizarDados || Intent.GetBooleanExtra("SyncAutomatica", false))
            {
                ovBTN_Sincronizar.PerformClick();
            }

            // Stops CRMService while this screen is open.
            @StopService(new Intent(this, typeof(CRMService)));
            // Appends the app version and the logged-in login to the title. The null-conditional
            // means a missing context adds nothing after the version.
            Title += " - " + DroidUtils.VersaoAplicativo(this) + " " + MobileContext.Instance?.getUsuarioLogin();
        }

        /// <summary>
        /// Re-checks demonstration mode whenever the password field loses focus.
        /// </summary>
        private void OvTXT_Senha_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                VerificarModoDemonstracao();
            }
        }

        /// <summary>
        /// An exact, case-sensitive match of both fields against the demonstration credentials
        /// locks the connection fields and version selector and relabels the button. Any other
        /// input unlocks them and restores the normal sync label.
        /// </summary>
        private void VerificarModoDemonstracao()
        {
            var user = ovTXT_Usuario.Text;
            var senha = ovTXT_Senha.Text;

            if (user.Equals("user01") && senha.Equals("<demo-password>"))
            {
                ovTXT_Host.Enabled = false;
                ovTXT_Porta.Enabled = false;
                ovCheckBox_IpExterno.Enabled = false;
                ovCheckBox_IpInterno.Enabled = false;
                ovSP_VersaoSync.Enabled = false;

                ovBTN_Sincronizar.Text = TZ.BTN_ACESSAR();
            }
            else
            {
                ovTXT_Host.Enabled = true;
                ovTXT_Porta.Enabled = true;
                ovCheckBox_IpExterno.Enabled = true;
                ovCheckBox_IpInterno.Enabled = true;
                ovSP_VersaoSync.Enabled = true;

                ovBTN_Sincronizar.Text = Resources.GetText(Resource.String.statusSincronizar);
            }
        }

        /// <summary>
        /// Same check as the password field, run when the user field loses focus.
        /// </summary>
        private void OvTXT_Usuario_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                VerificarModoDemonstracao();
            }
        }


        /// <summary>
        /// Prepares form validation, chooses the sync version and reads the intent extras into the
        /// shared flags. It then configures either a first download (new base) or a sync for the
        /// logged-in user, and finally defaults the port and registers the finish delegate.
        /// </summary>
        private void Inicializa()
        {
            // Collects the form items under the parent table so PrepareValidation can enforce
            // required fields such as user and password.
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements);

            idVersaoSync_old = DroidUtils.VersaoSync();

            // A stored version of 2 selects the entry with id 2. Any other stored value falls back
            // to id 1. Both branches need UtilizaVersaoSync to contain that id, because the result
            // is dereferenced directly.
            if (DroidUtils.VersaoSync() == 2)
            {
                VersaoSync selectedItemVersion = UtilizaVersaoSync().Where(x => x.idVersaoSync == 2).FirstOrDefault();
                utilizaVersaoSync = selectedItemVersion;
                ovSP_VersaoSync.Text = selectedItemVersion.descricao;
                idVersaoSync = selectedItemVersion.idVersaoSync;
            }
            else
            {
                VersaoSync selectedItemVersion = UtilizaVersaoSync().Where(x => x.idVersaoSync == 1).FirstOrDefault();
                utilizaVersaoSync = selectedItemVersion;
                ovSP_VersaoSync.Text = selectedItemVersion.descricao;
                idVersaoSync = selectedItemVersion.idVersaoSync;
            }


            // Only novaBase is read as a boolean value. The other flags count as true when the key
            // is present at all, so an extra "EnviarDados" set to false still turns sending on.
            if (Intent.Extras is not null)
            {
                DCSincronizacao.Instance.novaBase = Intent.Extras.GetBoolean("novaBase");
                DCSincronizacao.Instance.enviarDados = Intent.Extras.ContainsKey("EnviarDados");
                DCSincronizacao.Instance.enviarLogs = Intent.Extras.ContainsKey("EnviarLogs");
                enviarAutomatico = Intent.Extras.ContainsKey("EnviarAutomatico");
                jaPossuiBase = Intent.Extras.ContainsKey("jaPossuiBase");
                DCSincronizacao.Instance.sincronizarDados = Intent.Extras.ContainsKey("sincronizarDados");
            }
            else
            {
                DCSincronizacao.Instance.novaBase = false;
                DCSincronizacao.Instance.enviarDados = false;
                DCSincronizacao.Instance.enviarLogs = false;
                enviarAutomatico = false;
                DCSincronizacao.Instance.sincronizarDados = false;
            }

            // Sending data under version 2 uses mode 3. Under version 1 tipoSync keeps its value.
            if (DCSincronizacao.Instance.enviarDados && idVersaoSync == 2)
            {
                tipoSync = Convert.ToInt32(3);
            }

            _databasePath = contexto.databasePath;

            // For a fresh database, the login row is shown so credentials can be entered, and the
            // title changes. temLog is read so the later confirmation can warn about losing the
            // log.
            if (DCSincronizacao.Instance.novaBase)
            {
                // The intro messages are skipped when the caller says a base already exists.
                if (!jaPossuiBase)
                {
                    DCUtils.MostraMensagem(
                        mensagem: string.Format(Resources.GetText(Resource.String.msgObterBase), Resources.GetText(DroidUtils.GetApplicationName(Start.currentActivity.PackageName))),
                        posicao: DCMessagePosition.BOTTOM);
                    DCUtils.MostraMensagem(
                        mensagem: Resources.GetText(Resource.String.msgSincronizacaoBaixa),
                        posicao: DCMessagePosition.BOTTOM);
                }
                ovRow_Login.Visibility = ViewStates.Visible;
                _novaBase = true;
                deveInicializarNovaBase = true;
                Title = Resources.GetText(Resource.String.statusSincronizacaoInicial);
                temLog = DCDataBaseLogRepository.Instance.temLog();
                // This is async void and not awaited, so the backup restore may still be running
                // when Inicializa returns.
                VerificarBaseNewTemp();
            }
            else
            {
                //  Envia Dados
                if (DCSincronizacao.Instance.enviarDados)
                {
                    Title = Resources.GetText(Resource.String.menuSincronizacaoEnviarDados);
                }

                //  Envia Log                   
                if (DCSincronizacao.Instance.enviarLogs)
                {
                    Title = Resources.GetText(Resource.String.titleEnviarLogOS);
                }

                // The login row is hidden and its fields are filled from the stored session and
                // marked optional, so validation does not block a sync for the logged-in user.
                ovRow_Login.Visibility = ViewStates.Gone;
                ovTXT_Usuario.attr_isRequired = false;
                ovTXT_Usuario.Text = contexto.getUsuarioLogin();
                ovTXT_Senha.attr_isRequired = false;
                ovTXT_Senha.Text = contexto.getUsuarioSenha();
                _userLogado = UsuarioDAO.GetPorLogin(contexto.getUsuarioLogin());
                _novaBase = false;

                try
                {
                    // Version 1 uses the legacy port. Version 2 picks the HTTP or HTTPS port
                    // according to the configured protocol prefix.
                    if (idVersaoSync == 1)
                    {
                        ovTXT_Porta.Text = DCProperties.getInstance().getPort();
                    }
                    else
                    {
                        if (DroidUtils.TipoProtocoloNewSync() == "http://")
                        {
                            ovTXT_Porta.Text = DCProperties.getInstance().getPortHttpNewSync();
                        }
                        else
                        {
                            ovTXT_Porta.Text = DCProperties.getInstance().getPortHttpsNewSync();
                        }
                    }

                    // A host type of "IP", ignoring case and surrounding spaces, checks the
                    // internal option.
                    if (DCProperties.getInstance().getHostType() != null && DCProperties.getInstance().getHostType().Trim().ToUpper().Equals("IP"))
                        ovCheckBox_IpInterno.Checked = true;
                    else
                        ovCheckBox_IpInterno.Checked = false;

                    // Only the exact value "EXTERNA" selects the external host. Any other value,
                    // including null, selects the internal host for the chosen version.
                    if (DCProperties.getInstance().getSincDefault() != null && DCProperties.getInstance().getSincDefault().Equals("EXTERNA"))
                    {
                        ovCheckBox_IpExterno.Checked = true;
                        if (idVersaoSync == 1)
                        {
                            ovTXT_Host.Text = DCProperties.getInstance().getHostExterno();
                        }
                        else
                        {
                            ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncExterno();
                        }
                    }
                    else
                    {
                        ovCheckBox_IpInterno.Checked = true;
                        if (idVersaoSync == 1)
                        {
                            ovTXT_Host.Text = DCProperties.getInstance().getHostInterno();
                        }
                        else
                        {
                            ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncInterno();
                        }
                    }
                }
                catch (Exception ex)
                {
                    DCUtils.MostraMensagem(mensagem: Resource.String.erroConfigProperties, posicao: DCMessagePosition.CENTER);
                    DCUtils.EnviaInsights(ex, GetString(Resource.String.erroConfigProperties));
                }
            }

            // When no port was configured, a default is chosen from the running package name: two
            // specific packages get 9052 and 9061, and every other package gets 9051.
            if (System.DCExtension.IsNullOrEmpty(ovTXT_Porta.Text))
            {
                switch (Start.currentActivity.PackageName)
                {
                    case "com.pelnedex.draveniacrm":
                        ovTXT_Porta.Text = "9052";
                        break;
                    case "com.pelnedex.somaxbrasil":
                        ovTXT_Porta.Text = "9061";
                        break;
                    default:
                        ovTXT_Porta.Text = "9051";
                        break;
                }
            }


            // Automatic sending skips the button handler, so the emExecucao guard and button
            // disabling there do not apply.
            if (enviarAutomatico)
            {
                SincronizacaoIniciada();
                IniciarSincronizacao();
            }

            // Publishes GetTipoSincronizacao through a shared delegate so other code can ask for
            // the current mode and close this screen when it was opened only to send data or logs.
            DroidUtils.FinishSincronizacaoActivity = delegate
            {
                return GetTipoSincronizacao();
            };
        }


        /// <summary>
        /// A leftover backup of the new database is copied back and then deleted, so an interrupted
        /// earlier download resumes from the backup. The paths are combined with the personal
        /// folder that holds the database files.
        /// </summary>
        private async void VerificarBaseNewTemp()
        {
            string pasta = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (System.IO.File.Exists(Path.Combine(pasta, "databaseNewBackup.db")))
            {
                // The delete waits for the copy to finish, so the backup is only removed after it
                // has been written back.
                await DCUtils.CopiarArquivo(Path.Combine(pasta, "databaseNewBackup.db"), Path.Combine(pasta, "databaseNew.db"));
                System.IO.File.Delete(Path.Combine(pasta, "databaseNewBackup.db"));
            }
        }

        #endregion
        #region Eventos

        /// <summary>
        /// Builds the options menu. The SQL item appears only when the EXIBIR_EXECUTESQL setting
        /// equals "1", and the abort item always starts hidden.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.menu, menu);
            menu.FindItem(Resource.Id.exibirSQL).SetVisible(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_EXECUTESQL)?.valor == "1");
            menu.FindItem(Resource.Id.opSincronizar).SetVisible(true);
            menu.FindItem(Resource.Id.opAbortarSincronizacao).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The sync menu item sets mode 8 and calls SincronizarNewSync directly, whatever version
        /// is selected and without the button guard.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.menuSobre:
                    DroidUtils.AbrePopupSobre();
                    break;
                case Resource.Id.opSincronizar:
                    // Opens the server path dialog. Both of its button callbacks are empty here.
                    new CustomEnderecoDoMacDialog(this, GetString(Resource.String.dialogSetPathTitle),
                        (object s1, DialogClickEventArgs e1) =>
                        {
                        },
                        (object s1, DialogClickEventArgs e1) =>
                        {

                        }
                        ).Show(FragmentManager, string.Empty);
                    break;
                case Resource.Id.opSincronizacao:
                    tipoSync = 8;
                    SincronizarNewSync(tipoSync);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        #endregion
        #region Metodos

        /// <summary>
        /// Opens a selector over the available sync versions. A pick updates the displayed text and
        /// idVersaoSync, which ExecutarSync reads to choose the path.
        /// </summary>
        private void ovSP_VersaoSync_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup(
                        Resource.String.versaoSync,
                        UtilizaVersaoSync(),
                        sender as View,
                        (async (s1, e1) =>
                        {
                            VersaoSync selectedItemVersion = ObjectTypeHelper.Cast<VersaoSync>(e1.Parent.GetItemAtPosition(e1.Position));
                            utilizaSync = selectedItemVersion;
                            ovSP_VersaoSync.Text = selectedItemVersion.descricao;
                            idVersaoSync = selectedItemVersion.idVersaoSync;

                        }),
                        () => { return DBNull.Value; },
                        null,
                        null,
                        null,
                        true
                        );
        }

        /// <summary>
        /// Compares the current title with the resource strings set in Inicializa. For the
        /// send-data or send-log titles the activity is finished, and in every case the title is
        /// returned. Example: opened with "EnviarLogs", the title is the log title, so calling this
        /// closes the screen.
        /// </summary>
        private string GetTipoSincronizacao()
        {
            if (Title == Resources.GetText(Resource.String.menuSincronizacaoEnviarDados))
            {
                Finish();
            }

            if (Title == Resources.GetText(Resource.String.titleEnviarLogOS))
            {
                Finish();
            }
            return Title;
        }

        /// <summary>
        /// Verifica se deseja reiniciar a base de dados do sistema
        /// </summary>

        private void IniciarSincronizacao()
        {

            // Only a fresh download over a database that still has log entries needs confirmation.
            // A yes runs the sync and a no does nothing. Every other case syncs at once.
            if (deveInicializarNovaBase && temLog)
            {
                this.abreConfirmacao(Resource.String.msgSincronizacaoBaixaTitulo, Resource.String.msgSincronizacaoBaixa,
                    (object s1, DialogClickEventArgs e1) =>
                    {
                        ExecutarSync();
                    }, (object s1, DialogClickEventArgs e1) =>
                    {
                    });

                return;
            }
            ExecutarSync();
        }

        /// <summary>
        /// Routes by version: 1 goes to the legacy Sincronizar, and any other value goes to
        /// SincronizarNewSync with the current tipoSync.
        /// </summary>
        private void ExecutarSync()
        {
            if (idVersaoSync == 1)
            {
                Sincronizar();
            }
            else
            {
                SincronizarNewSync(tipoSync);
            }
        }

        /// <summary>
        /// For a fresh download, switches the sync connection to "databaseNew.db" and initializes
        /// the app database context if there is no connection. Otherwise, with no connection, it
        /// initializes the app context and logs in with the user stored in the database.
        /// </summary>
        private void ValidaConexaoDeInicializacao()
        {
            if (DCSincronizacao.Instance.novaBase)
            {
                DCConnectionSinc.GetConnectionSinc().ChangeDatabase("databaseNew.db");

                if (MobileConnection.connection == null)
                {
                    InicializaContextDatabaseApp();
                }
            }
            else if (MobileConnection.connection == null)
            {
                InicializaContextApp();
                ContextoLogin(contexto, UsuarioRepository.Instance.findUsuarioDaBase());
            }
        }

        /// <summary>
        /// Button handler. emExecucao and the disabled button stop a second run, and neither is
        /// cleared in this method, so the demonstration return and IniciarSincronizacao both leave
        /// them set.
        /// </summary>
        private async void ovBTN_Sincronizar_Click(object sender, EventArgs e)
        {
            if (this.emExecucao || !ovBTN_Sincronizar.Enabled)
            {
                return;
            }
            emExecucao = true;
            ovBTN_Sincronizar.Enabled = false;

            iniciouSinc = true;
            // The database copy to DCIM is awaited before the connection is prepared, so it
            // captures the file before any switch to the new database.
            await CopiarDatabaseParaDCIM();
            ValidaConexaoDeInicializacao();



            // Demonstration mode applies only to a fresh download. The user is compared ignoring
            // case and the password exactly, unlike the case-sensitive check that toggles the
            // fields.
            if (DCSincronizacao.Instance.novaBase && string.Equals("user01", ovTXT_Usuario.Text, StringComparison.OrdinalIgnoreCase) && string.Equals("<demo-password>", ovTXT_Senha.Text))
            {
                DCSincronizacao.Instance.modoDemonstracao = true;
                // Creates the demo database file in the personal folder and connects to it. That
                // file then serves as the connection string for the sync configuration below.
                DCConnectionSinc.DataBaseDemo = CRMActivity.SetupBanco(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "databaseDemo.db"), "databaseDemo.db");

                await DCSincronizacao.Instance.connectDataBaseDemo();

                ApplicationConfig appConfigDemo = new ApplicationConfig();
                appConfigDemo.ConnectionString = $"Filename={DCConnectionSinc.DataBaseDemo}";
                appConfigDemo.RootPath = DCUtils.GetLocalStorage().Path;
                var loginConfigDemo = new LoginConfig()
                {
                    User = "user01",
                    Password = Criptografia.DecodificaSenha("<demo-password>"),
                    Url = "http://localhost:5000/graphql"
                };
                // Runs the migration on the demo database with a local GraphQL address and the
                // host information for the new sync.
                new Sincronizador(loginConfigDemo, appConfigDemo).Migrate(DroidUtils.GetHostInfoNewSync(this));

                // Clears the new-base flags and points the path and logged user at the demo
                // database, so later steps treat it as an existing base.
                DCSincronizacao.Instance.novaBase = false;
                _novaBase = false;
                _databasePath = DCConnectionSinc.DataBaseDemo;
                _userLogado = UsuarioDAO.GetPorLogin("user01");

                // Marks the run as successful and completes it without going through
                // IniciarSincronizacao.
                finalizadoOK = true;
                SincronizacaoFinalizada();
                return;
            }
            // Every non-demonstration case continues through the confirmation check and the
            // version routing.
            IniciarSincronizacao();
        }


        #endregion
    }
}
