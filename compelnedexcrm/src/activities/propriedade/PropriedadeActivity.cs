/*
 * Android screen for creating or editing a rural property and the producer's link to it: areas,
 * state and city, service location, reservoir, fuel tanks, GPS coordinates and sketch polygons
 * (croquis). OnCreate reads configuration and intent extras, initPage loads lookup lists and fills
 * the form either from an existing link or from the partner's defaults, and the event handlers
 * keep partner, location, state and city consistent as the user picks values. salvar validates the
 * form, then inserts or updates the property, the link and its ownership or lease record. The menu
 * actions call salvar before opening related screens. The current property lives in the static
 * RegraPropriedade.propriedade, shared with those screens. GPS reads come from the static CRM_GPS,
 * retried every 5 seconds by a timer until coordinates exist.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using CommunityToolkit.Mvvm.Messaging;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.propriedade;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.reservatorio;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.reservatorio;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.usina;
using OsmSharp;
using OsmSharp.Math.Geo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Dialog = Android.App.Dialog;
using DCConfiguracao = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;
using DCParametro = com.pelnedex.crm.arquitetura.cm.geral.DCParametro;
using Propriedade = com.pelnedex.crm.domain.propriedade.Propriedade;
using Drarator.Commom;
using com.pelnedex.crm.activities.croqui;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.unidadefederativa;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.contracts.vinculoimobiliario;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.utils.maps;
using CRM.Regras.regras;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using com.pelnedex.crm.services.location;
using Cidade = com.pelnedex.crm.domain.cidade.Cidade;
using Local = com.pelnedex.crm.domain.local.Local;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using UnidadeFederativa = com.pelnedex.crm.domain.unidadefederativa.UnidadeFederativa;

namespace com.pelnedex.crm.activities.propriedade
{
    /// <summary>
    /// Declaring ScreenSize and Orientation as handled configuration changes means rotating the
    /// device does not recreate the activity. The loaded lists, the running timers and the typed
    /// values therefore survive rotation without OnCreate and initPage running again.
    /// </summary>
    [Activity(Label = "PropriedadeActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PropriedadeActivity : CRMActivity, Api.IApiOptions
    {
        /// <summary>
        /// Zero default used to fill area fields through ToMetros(false): the producer area on a
        /// new record, the total and cultivable areas when croqui areas are in use, and the
        /// producer area when total area is left empty.
        /// </summary>
        private decimal valorAreaInicial = 0;
        /// <summary>
        /// Only assigned in the edit branch of initPage, from the partner received in the intent,
        /// so it stays 0 while creating a new record. It feeds the per-producer area queries in
        /// validaAreasPropriedade and the partner id passed to the consult screens.
        /// </summary>
        private long idParceiro;

        /// <summary>
        /// idPropriedade comes only from the intent. idVinculoImobiliario comes from the intent,
        /// from the lookup in initPage, or from the insert in salvar. Once it has a value, salvar
        /// updates instead of inserting, and the Selecionar and Limpar buttons refuse to act.
        /// </summary>
        private long? idPropriedade, idVinculoImobiliario;

        /// <summary>
        /// Each of these properties calls FindViewById on every read instead of keeping a
        /// reference, so they only return views after SetContentView has run in OnCreate.
        /// </summary>
        private EditText ovTXT_Local { get { return FindViewById<EditText>(Resource.Id.TXT_Local); } }
        private AutoCompleteTextView ovTXT_Produtor { get { return FindViewById<AutoCompleteTextView>(Resource.Id.TXT_Produtor); } }
        private EditText ovTXT_Estado { get { return FindViewById<EditText>(Resource.Id.TXT_Estado); } }
        private EditText ovTXT_Cidade { get { return FindViewById<EditText>(Resource.Id.TXT_Cidade); } }
        private CustomFormEditText ovTXT_Endereco { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Endereco); } }
        private EditText ovTXT_AreaTotal { get { return FindViewById<EditText>(Resource.Id.TXT_AreaTotal); } }
        private EditText ovTXT_AreaProdutor { get { return FindViewById<EditText>(Resource.Id.TXT_AreaProdutor); } }
        private CustomFormEditText ovTXT_AreaCultivavel { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_AreaCultivavel); } }
        private EditText ovTXT_Propriedade { get { return FindViewById<EditText>(Resource.Id.TXT_Propriedade); } }
        private ImageButton ovBTN_Limpar { get { return FindViewById<ImageButton>(Resource.Id.BTN_Limpar); } }
        private ImageButton ovBTN_Selecionar { get { return FindViewById<ImageButton>(Resource.Id.BTN_Selecionar); } }
        private EditText ovTXT_CapacidadeSilo { get { return FindViewById<EditText>(Resource.Id.TXT_CapacidadeSilo); } }
        private EditText ovTXT_DistanciaFilial { get { return FindViewById<EditText>(Resource.Id.TXT_DistanciaFilial); } }
        private TextView ovTV_DistanciaFilial { get { return FindViewById<TextView>(Resource.Id.TV_DistanciaFilial); } }
        private EditText ovTXT_AreaDap { get { return FindViewById<EditText>(Resource.Id.TXT_AreaDap); } }
        private EditText ovTXT_AreaReflorest { get { return FindViewById<EditText>(Resource.Id.TXT_AreaReflorest); } }
        private EditText ovTXT_AreaPotreiro { get { return FindViewById<EditText>(Resource.Id.TXT_AreaPotreiro); } }
        private EditText ovTXT_DataTermino { get { return FindViewById<EditText>(Resource.Id.TXT_DataTermino); } }
        private RadioButton ovRB_Arrendatario { get { return FindViewById<RadioButton>(Resource.Id.RB_Arrendatario); } }
        private RadioButton ovRB_Proprietario { get { return FindViewById<RadioButton>(Resource.Id.RB_Proprietario); } }
        private EditText ovTXT_AreaIrrigada { get { return FindViewById<EditText>(Resource.Id.TXT_AreaIrrigada); } }
        private EditText ovTXT_NumTanques { get { return FindViewById<EditText>(Resource.Id.TXT_NumTanques); } }
        private EditText ovTXT_CapTanques { get { return FindViewById<EditText>(Resource.Id.TXT_CapTanques); } }
        private EditText ovTXT_FornecedorCombustivel { get { return FindViewById<EditText>(Resource.Id.TXT_FornecedorCombustivel); } }
        private RadioButton ovRB_Proprio { get { return FindViewById<RadioButton>(Resource.Id.RB_Proprio); } }
        private RadioButton ovRB_Terceiro { get { return FindViewById<RadioButton>(Resource.Id.RB_Terceiro); } }
        private RadioButton ovRB_Bombeado { get { return FindViewById<RadioButton>(Resource.Id.RB_Bombeado); } }
        private RadioButton ovRB_Gravidade { get { return FindViewById<RadioButton>(Resource.Id.RB_Gravidade); } }
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.TABLE_PROPRIEDADE); } }
        private TextView ovLBL_Produtor { get { return FindViewById<TextView>(Resource.Id.LBL_Produtor); } }
        private TextView ovLBL_AreaPotreiro { get { return FindViewById<TextView>(Resource.Id.LBL_AreaPotreiro); } }
        private TextView ovLBL_AreaCultivavel { get { return FindViewById<TextView>(Resource.Id.LBL_AreaCultivavel); } }
        private CustomFormEditText ovTXT_Latitude { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Latitude); } }
        private CustomFormEditText ovTXT_Longitude { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Longitude); } }
        private ProgressBar ovTR_LatitudeLongitude { get { return FindViewById<ProgressBar>(Resource.Id.TR_LatitudeLongitude); } }
        private ProgressBar ovPB_Latitude { get { return FindViewById<ProgressBar>(Resource.Id.PB_Latitude); } }
        private ProgressBar ovPB_Longitude { get { return FindViewById<ProgressBar>(Resource.Id.PB_Longitude); } }
        private CustomFormEditText ovTXT_Reservatorio { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Reservatorio); } }
        private LinearLayout ovLL_AreaCultivavel { get { return FindViewById<LinearLayout>(Resource.Id.LL_AreaCultivavel); } }
        //ImageViews
        private ImageView ovIV_CaptarLocalizacao { get { return FindViewById<ImageView>(Resource.Id.IV_CaptarLocalizacao); } }
        private ImageView ovIV_Rota { get { return FindViewById<ImageView>(Resource.Id.IV_Rota); } }
        private ImageView ovIV_Mapa { get { return FindViewById<ImageView>(Resource.Id.IV_Mapa); } }
        private ImageView ovIV_CapturarCroqui { get { return FindViewById<ImageView>(Resource.Id.IV_CapturarCroqui); } }
        private CustomFormEditText ovTXT_CAR { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_CAR); } }
        private TableRow ovTR_CAR { get { return FindViewById<TableRow>(Resource.Id.TR_CAR); } }

        private string _descricaoUnidadeMedidaArea;
        /// <summary>
        /// Lazily loads the area unit description from MobileContext on the first read and caches
        /// it. An empty or null result is not cached, so the lookup runs again on the next read.
        /// </summary>
        private string descricaoUnidadeMedidaArea
        {
            get
            {
                if (string.IsNullOrEmpty(_descricaoUnidadeMedidaArea))
                {
                    _descricaoUnidadeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig(null);
                }
                return _descricaoUnidadeMedidaArea;
            }
            set
            {
                _descricaoUnidadeMedidaArea = value;
            }
        }

        // ==== Status da Localizacao GPS//
        private TableRow ovTR_StatusGPS { get { return FindViewById<TableRow>(Resource.Id.TR_StatusGPS); } }
        /// <summary>
        /// Status row and text used by IniciaGps to show the captured coordinates, or the GPS error
        /// plus the last-position notice.
        /// </summary>
        private TextView ovTXT_StatusGPS { get { return FindViewById<TextView>(Resource.Id.TXT_StatusGPS); } }
        //Controles
        private bool coletaPontoObrigatorio = false;
        /// <summary>
        /// Set in OnCreate from PossuiTipoUsina for the partner. When true, the property select and
        /// clear buttons are disabled, the Usina menu item is shown, ValidaUsina applies its area
        /// checks and salvar stores the usina group.
        /// </summary>
        private bool Usina = false;
        /// <summary>
        /// When true, total and cultivable areas are locked and filled from the croqui polygons
        /// (AjustaCamposArea, AtualizaValoresAreaPorCroqui), and salvar skips validaAreas entirely.
        /// </summary>
        private bool UsarAreaDoCroqui = false;
        public GrupoUsina DadosGrupoUsina { get; set; }
        private AlertDialog.Builder builder;
        private Cidade cidade;
        /// <summary>
        /// Background thread that fills listaCroquis and listaPontos. This class only reads it: the
        /// croqui button blocks until it is no longer alive before using those lists.
        /// </summary>
        public static Thread ThreadCroquis { get; internal set; }
        /// <summary>
        /// Evaluated once when the activity object is built, from the module name. For that module,
        /// initPage hides the location, branch distance, tank and coordinate rows and makes the
        /// address required. Saving a new link then offers to create a physical plot, and salvar
        /// also updates the location's address and city.
        /// </summary>
        bool crmProdutor = "CRM_PRODUTOR".Equals(DCProperties.getInstance()?.getModulo());
        /// <summary>
        /// Turned off only when the parameter VALIDA_AREA_TALHAOFISICO is exactly "0". It gates the
        /// plot-versus-form check in validaAreasPropriedade.
        /// </summary>
        bool validaAreaTalhaoFisico = true;
        private Dictionary<string, string> Configuracoes;
        private List<Cidade> listCidade;
        /// <summary>
        /// Static croqui areas and their points, which this class only reads. PreparaListaCroquis
        /// attaches each area's points, keeps the areas close to the capture position and stores
        /// the result, sorted by nearest point, in listaFinal. listaFinal is reused on later croqui
        /// clicks while it is non-empty.
        /// </summary>
        public static List<Croquiarea> listaCroquis;
        public static List<Croquiareaponto> listaPontos;
        public static List<Croquiarea> listaFinal;
        private List<Local> listLocal;
        private List<Parceiro> listParceiro;
        private List<Reservatorio> listReservatorio;
        private List<UnidadeFederativa> listUnidadeFederativa;
        private Local local;
        private Reservatorio reservatorio;
        private UnidadeFederativa unidadeFederativa;
        private VinculoImobiliario vinculoImobiliario;
        private IMenu menu;
        /// <summary>
        /// Makes the "enable GPS" dialog appear once per capture attempt. AtualizarCoordenadas and
        /// the croqui button reset it before starting. The croqui button reads it right after
        /// IniciaGpsCapturaCroqui to tell whether the user was just warned.
        /// </summary>
        private bool abriuAvisoGps = false;
        /// <summary>
        /// Shared retry timer for GPS capture. timerGpsInit records whether it is running, so
        /// repeated calls do not start it twice. Both GPS methods stop it once coordinates exist.
        /// </summary>
        private System.Timers.Timer timerGps;
        private bool timerGpsInit = false;
        /// <summary>
        /// Repository singletons used throughout. Reads and writes go straight through them, with
        /// no local caching beyond the lists held in fields.
        /// </summary>
        private ILocalRepository localDao = arquitetura.repository.local.LocalRepository.Instance;
        private IParceiroRepository parceiroDao = arquitetura.repository.parceiro.ParceiroRepository.Instance;
        private IPropriedadeRepository propDao = arquitetura.repository.propriedade.PropriedadeRepository.Instance;
        private IReservatorioRepository reservatorioDao = CRM_Mobile.Data.com.pelnedex.arquitetura.repository.reservatorio.ReservatorioRepository.Instance;
        private IVinculoImobiliarioRepository vinculoImobiliarioRep = arquitetura.repository.vinculoimobiliario.VinculoImobiliarioRepository.Instance;
        private CidadeRepository cidadeDao = CidadeRepository.Instance;
        private LocalRepository localDAO = LocalRepository.Instance;
        //Objetos
        private Parceiro parceiro = new Parceiro();
        /// <summary>
        /// Delays the producer search: started on a non-empty producer text, it fires once after
        /// 1000 ms and stops itself in TimerConsulta_Elapsed.
        /// </summary>
        private System.Timers.Timer timerConsulta = new System.Timers.Timer();
        private UnidadeFederativaRepository unidFedDao = UnidadeFederativaRepository.Instance;

        /// <summary>
        /// Passes the title string resource and two flags to the CRMActivity base constructor. All
        /// setup happens in OnCreate.
        /// </summary>
        public PropriedadeActivity() : base(Resource.String.CameraModuleActivity_Propriedade, "", false, false)
        {

        }
        /// <summary>
        /// Builds the screen in a fixed order: configuration flags, intent extras, the usina check,
        /// then initPage. Event handlers are attached only after initPage finishes, so the many
        /// Text assignments made while filling the form do not fire the TextChanged handlers. Those
        /// handlers would otherwise clear the location field and start producer searches.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops before inflating the layout when the base class reports the activity is
            // closing.
            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.propriedade);

            // Clears the property shared through the static RegraPropriedade, so a property left
            // over from an earlier screen cannot be mistaken for this one by salvar or the alterou
            // checks.
            RegraPropriedade.propriedade = null;
            bool BloquearCampoCidade = false;
            // Each configuration read is wrapped on its own. A failure leaves that flag at its
            // default (false) and does not stop the others from loading.
            try
            {
                coletaPontoObrigatorio = "1".Equals(DataUtils.GetParameterValue("COLETA_PONTO_PROPRIEDADE_OBRIGATORIO", CRM.DAO.Contexto.Instance.IDFilial));
            }
            catch { }
            try
            {
                BloquearCampoCidade = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PROPRIEDADE_BLOQUEARINFORMACAOEDICAOCIDADE, "1");
            }
            catch { }
            try
            {
                // Reads the "compute area from croqui" setting asynchronously, with "0" as the
                // fallback value; any exception is treated as false.
                bool b = await arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBoolAsync(DCConfiguracao.PROPRIEDADE_CALCULARARECROQUI, "1", null, "0");
                UsarAreaDoCroqui = b;
            }
            catch
            {
                UsarAreaDoCroqui = false;
            }
            // Locks or unlocks state and city together, because the city picker depends on the
            // chosen state.
            if (BloquearCampoCidade)
            {
                ovTXT_Cidade.Enabled = false;
                ovTXT_Estado.Enabled = false;
            }
            else
            {
                ovTXT_Cidade.Enabled = true;
                ovTXT_Estado.Enabled = true;
            }
            // Intent extras arrive as strings. Empty ones are skipped, and non-empty ones go
            // through Convert.ToInt64, which throws on non-numeric text.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
            {
                parceiro.idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("nomeParceiro")))
            {
                parceiro.descricao = Intent.GetStringExtra("nomeParceiro");
            }
            if (!Intent.GetStringExtra("idPropriedade").IsNullOrEmpty())
            {
                idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade"));
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idVinculoImobiliario")))
            {
                idVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("idVinculoImobiliario"));
            }
            // Any non-empty atualizarCoordenadas extra opens the GPS confirmation right away,
            // before the rest of the page is loaded.
            if (!Intent.GetStringExtra("atualizarCoordenadas").IsNullOrEmpty())
            {
                AtualizarCoordenadas();
            }
            // When editing an existing property, its name and the select/clear buttons are locked
            // so the link cannot be moved to another property.
            if (Intent.GetBooleanExtra("editaPropriedade", false))
            {
                ovTXT_Propriedade.Enabled = false;
                ovBTN_Selecionar.Enabled = false;
                ovBTN_Limpar.Enabled = false;
            }

            // Uses the partner id from the intent, or 0 when the extra was absent, so it must run
            // after the extras are read.
            Usina = PossuiTipoUsina();

            this.SetProgressBarIndeterminateVisibility(true);
            // initPage loads lookup lists and fills fields; the indeterminate progress indicator
            // stays on until it returns.
            await initPage();

            this.SetProgressBarIndeterminateVisibility(false);

            // Repeats the button lock after initPage, because a usina partner must not pick or
            // clear the property.
            if (Usina)
            {
                ovBTN_Selecionar.Enabled = false;
                ovBTN_Limpar.Enabled = false;
            }
            ovTXT_Produtor.ItemClick += ovTXT_Produtor_ItemClick;
            ovTXT_Produtor.TextChanged += ovTXT_Produtor_TextChanged;
            // Together with TimerConsulta_Elapsed, this makes the producer search run about one
            // second after typing starts, rather than on every change.
            timerConsulta.Interval = 1000;
            timerConsulta.Elapsed += TimerConsulta_Elapsed;
            ovTXT_Local.TextChanged += ovTXT_Local_TextChanged;
            ovTXT_Estado.TextChanged += ovTXT_Estado_TextChanged;
            ovTXT_AreaTotal.FocusChange += ovTXT_AreaTotal_FocusChange;
            ovTXT_Estado.Click += ovTXT_Estado_Click;
            ovTXT_Cidade.Click += ovTXT_Cidade_Click;

            ovTXT_Local.Click += ovTXT_Local_Click;
            ovTXT_Propriedade.AfterTextChanged += ovTXT_Propriedade_AfterTextChanged;

            ovBTN_Limpar.Click += ovBTN_Limpar_Click;
            ovBTN_Selecionar.Click += ovBTN_Selecionar_Click;

            ovIV_CaptarLocalizacao.Click += ovIV_CaptarLocalizacao_Click;
            ovIV_Rota.Click += ovIV_Rota_Click;
            ovIV_Mapa.Click += ovIV_Mapa_Click;
            // Wrapped in an async lambda so the awaited croqui flow can be attached to a plain
            // Click event.
            ovIV_CapturarCroqui.Click += async (s1, e1) =>
            {
                await OvIV_CapturarCroqui_Click(s1, e1);
            };
            ovTXT_Reservatorio.Click += ovTXT_Reservatorio_Click;
        }
        /// <summary>
        /// Croqui capture flow. It waits for the background croqui load, saves the form (a property
        /// id is needed to attach points), gets a GPS position if no filtered list exists yet,
        /// builds the list of nearby croquis and opens a selector. Picking an item calls
        /// VincularCroquiSelecionado.
        /// </summary>
        async Task OvIV_CapturarCroqui_Click(object sender, EventArgs e)
        {
            var progress = new TransparentProgressDialog(this, Resource.Drawable.animated_progress);
            progress.Show();
            // Polls every 500 ms until the static loading thread has finished, so listaCroquis and
            // listaPontos are complete before PreparaListaCroquis reads them.
            while (ThreadCroquis.IsAlive)
            {
                Thread.Sleep(500);
            }
            progress.Dismiss();
            // Nothing continues unless the full save succeeds; validation messages come from
            // salvar itself.
            if (salvar())
            {
                // IniciaGpsCapturaCroqui fills latitudeCaptura and longitudeCaptura when CRM_GPS
                // has coordinates. When it has to show the GPS warning instead, the flow stops
                // here and the user taps again once GPS is on.
                if (listaFinal == null || listaFinal.Count == 0)
                {
                    abriuAvisoGps = false;
                    IniciaGpsCapturaCroqui();
                    if (abriuAvisoGps)
                        return;
                }
                progress = new TransparentProgressDialog(this, Resource.Drawable.animated_progress);
                progress.Show();
                try
                {
                    // The nearby list is only computed once. Later taps reuse listaFinal as long
                    // as it is not empty.
                    if (listaFinal == null || listaFinal.Count == 0)
                        await PreparaListaCroquis();
                    abreSeletorPopupColetarCroqui(TZ.TXT_CROQUISSEMPROPRIEDADE(),
                    listaFinal, (View)sender, VincularCroquiSelecionado, () => { return DBNull.Value; }, null, null, true);
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    progress.Dismiss();
                }
            }
        }
        /// <summary>
        /// Keeps the croquis with at least one point within the configured distance of the capture
        /// position, sorted by their nearest point. Example with a limit of 500 m: croqui A nearest
        /// point 120 m, B 40 m, C all points beyond 500 m gives [B, A]. When the setting is missing
        /// or empty the limit is 0, so only a point exactly on the position qualifies. If the
        /// capture coordinates are null or unparsable, double.Parse throws and the caller shows the
        /// message.
        /// </summary>
        public async Task PreparaListaCroquis()
        {
            var loc = new Location(double.Parse(latitudeCaptura, CultureInfo.InvariantCulture), double.Parse(longitudeCaptura, CultureInfo.InvariantCulture));
            var distanciaConfig = await new CRM.Regras.regras.ConfiguracoesBO(null).GetConfiguracaoAsync(CRM.DAO.utils.DCConfiguracao.PROPRIEDADE_CAPTARCROQUI);
            if (distanciaConfig == null)
                distanciaConfig = new Configuracao() { Valor = "0" };
            var distanciaConvertida = Convert.ToDouble(string.IsNullOrEmpty(distanciaConfig.Valor) ? "0" : distanciaConfig.Valor);
            // Points are grouped by idcroquiarea and their distances computed with up to four
            // concurrent workers per level.
            await listaCroquis.ParallelForEachAsync(async c =>
            {
                c.Pontos = listaPontos.Where(x => x.idcroquiarea == c.idcroquiarea).ToList();
                await c.Pontos.ParallelForEachAsync(async p =>
                {
                    // CalculateDistance is asked for kilometres, and multiplying by 1000 turns it
                    // into metres, matching the unit of the distance setting. Coordinates are
                    // parsed with the invariant culture, so they must use a dot as decimal
                    // separator.
                    p.Distancia = Location.CalculateDistance(loc, new Location(double.Parse(p.Latitude, CultureInfo.InvariantCulture), double.Parse(p.Longitude, CultureInfo.InvariantCulture)), DistanceUnits.Kilometers) * 1000;
                }, 4);
            }, 4);
            listaFinal = listaCroquis
                        .Where(c => c.Pontos.Any(p => p.Distancia <= distanciaConvertida))
                        .OrderBy(c => c.Pontos.Min(p => p.Distancia)).ToList();
            await listaFinal.ParallelForEachAsync(async c =>
            {
                // For each kept croqui, the polygon area is computed from its point coordinates
                // and converted to alqueires into Halqueire, which the selector can show.
                var area = arquitetura.regras.croqui.RegraCroqui.Area(
                    c.Pontos.Select(s => double.Parse(s.Latitude, CultureInfo.InvariantCulture)).ToList(),
                    c.Pontos.Select(s => double.Parse(s.Longitude, CultureInfo.InvariantCulture)).ToList());
                c.Halqueire = arquitetura.regras.croqui.RegraCroqui.CalculaAreaAlqueire(area);
            }, 4);
        }
        /// <summary>
        /// Fires on both gaining and losing focus. It only acts while the producer area is empty,
        /// copying the total area into it, or the zero default when total area is also empty.
        /// </summary>
        private void ovTXT_AreaTotal_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_AreaProdutor.Text))
            {
                ovTXT_AreaProdutor.Text = string.IsNullOrEmpty(ovTXT_AreaTotal.Text)
                    ? valorAreaInicial.ToMetros(false)
                    : ovTXT_AreaTotal.Text;
            }
        }

        /// <summary>
        /// Emptying the property name drops the selected property, so the next salvar inserts a new
        /// property instead of updating the old one.
        /// </summary>
        private void ovTXT_Propriedade_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(((EditText)sender).Text))
            {
                RegraPropriedade.propriedade = null;
            }
        }

        /// <summary>
        /// Lets the user attach the link to an existing property of the partner. It is refused when
        /// a link already exists, because the property of a saved link cannot change here.
        /// </summary>
        private async void ovBTN_Selecionar_Click(object sender, EventArgs e)
        {
            if (idVinculoImobiliario.HasValue)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.erro_editar, DCMessagePosition.Bottom);
                return;
            }

            IPropriedadeRepository propDao = arquitetura.repository.propriedade.PropriedadeRepository.Instance;
            // Loads the partner's properties off the UI thread.
            List<Propriedade> listPropriedade = await DroidUtils.ExecuteTask<List<Propriedade>>(() => 
                            {
                                return propDao.findPropriedades(" PARCEIRO.NOME ", this.parceiro.idParceiro);
                            });
            // Builds display-only copies holding just the id and a three-line description (name;
            // total and cultivable area; unit and city). The full objects stay in listPropriedade.
            List<Propriedade> l = listPropriedade.Select(prop => new Propriedade()
            {
                idPropriedade = prop.idPropriedade,
                descricao = string.Format("{0}\nÁrea: {1} Cultivável: {2}\nUn: {3} Cidade: {4}", prop.descricao, prop.areaTotal, prop.vi_areaCultivavel ?? 0, prop.uma_sigla, prop.cidade_descricao),
            }).ToList();
            abreSeletorPopup<DBNull>(Resource.String.CameraModuleActivity_Propriedade, l, (View)sender,
                (s1, e1) =>
                {
                    // The picked item is a display copy, so it is swapped for the full Propriedade
                    // from listPropriedade by id before being stored in the static holder.
                    RegraPropriedade.propriedade = ObjectTypeHelper.Cast<Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));
                    RegraPropriedade.propriedade = listPropriedade.Where(s => s.idPropriedade == RegraPropriedade.propriedade.idPropriedade).FirstOrDefault();
                    ovTXT_Propriedade.Text = RegraPropriedade.propriedade.descricao;
                    ovTXT_Propriedade.Enabled = false;
                }, () => { return DBNull.Value; });
        }

        /// <summary>
        /// Unlinks the selected property so a new one can be typed. Like Selecionar, it is refused
        /// for an existing link.
        /// </summary>
        private void ovBTN_Limpar_Click(object sender, EventArgs e)
        {
            if (idVinculoImobiliario.HasValue)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.erro_editar, DCMessagePosition.Bottom);
                return;
            }

            ovTXT_Propriedade.Text = null;
            ovTXT_Propriedade.Enabled = true;
            RegraPropriedade.propriedade = null;
        }

        /// <summary>
        /// Selecting a location sets the field and the location text. That text change then runs
        /// ovTXT_Local_TextChanged, which fills state and city from the location.
        /// </summary>
        private void ovTXT_Local_Click(object sender, EventArgs e)
        {
            abreSeletorPopup<DBNull>(Resource.String.local, listLocal, (View)sender,
                (s1, e1) =>
                {
                    var o = e1.Parent.GetItemAtPosition(e1.Position);
                    local = ObjectTypeHelper.Cast<Local>(o);
                    ovTXT_Local.Text = local.descLocal;
                }, () => { return DBNull.Value; });
        }

        /// <summary>
        /// The last callback is the selector's clear action: it removes the reservoir, so
        /// alterouPropriedade sees the empty field and salvar sends a null reservoir id.
        /// </summary>
        private void ovTXT_Reservatorio_Click(object sender, EventArgs e)
        {
            abreSeletorPopup<DBNull>(Resource.String.reservatorio, listReservatorio, (View)sender,
                (s1, e1) =>
                {
                    var o = e1.Parent.GetItemAtPosition(e1.Position);
                    reservatorio = ObjectTypeHelper.Cast<Reservatorio>(o);
                    ovTXT_Reservatorio.Text = reservatorio.descricao;
                }, () => { return DBNull.Value; }, null, (s2, e2) =>
                {
                    reservatorio = null;
                    ovTXT_Reservatorio.Text = string.Empty;
                });

        }

        /// <summary>
        /// The state is assigned before its text is set, because setting the text synchronously
        /// runs ovTXT_Estado_TextChanged, which reloads the city list for the new state. The city
        /// is cleared because it belonged to the previous state.
        /// </summary>
        private void ovTXT_Estado_Click(object sender, EventArgs e)
        {
            abreSeletorPopup<DBNull>(Resource.String.estado, listUnidadeFederativa, (View)sender,
                (s1, e1) =>
                {
                    var o = e1.Parent.GetItemAtPosition(e1.Position);
                    unidadeFederativa = ObjectTypeHelper.Cast<UnidadeFederativa>(o);
                    ovTXT_Estado.Text = unidadeFederativa.descricao;
                    ovTXT_Cidade.Text = null;
                    this.cidade = null;
                }, () => { return DBNull.Value; }, null, null);
        }

        /// <summary>
        /// The city list depends on the chosen state. Without one, the user is told the state is
        /// missing and focus moves to the state field.
        /// </summary>
        private void ovTXT_Cidade_Click(object sender, EventArgs e)
        {
            if (unidadeFederativa != null)
            {
                abreSeletorPopup<DBNull>(Resource.String.cidade, listCidade, (View)sender,
                    (s1, e1) =>
                    {
                        var o = e1.Parent.GetItemAtPosition(e1.Position);
                        this.cidade = ObjectTypeHelper.Cast<Cidade>(o);
                        ovTXT_Cidade.Text = this.cidade.cidade;
                    }, () => { return DBNull.Value; }, null, null);
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.Falta_campo_preencher) + ": " + GetString(Resource.String.estado), DCMessagePosition.Bottom);
                ovTXT_Estado.RequestFocus();
            }
        }

        /// <summary>
        /// Runs on every text change of the state field and reloads listCidade synchronously for
        /// the selected state, or sets it to null when no state is selected.
        /// </summary>
        private void ovTXT_Estado_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.unidadeFederativa != null)
            {
                this.listCidade = cidadeDao.GetPorUF(this.unidadeFederativa.idUnidadeFederativa);
            }
            else
            {
                this.listCidade = null;
            }
        }

        /// <summary>
        /// When the chosen location's state is in the loaded list, the state text is set first.
        /// That synchronously reloads listCidade through ovTXT_Estado_TextChanged, so the following
        /// lookup finds the location's city in the correct state.
        /// </summary>
        private void ovTXT_Local_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.local != null && listUnidadeFederativa.Any(s => s.idUnidadeFederativa == this.local.idUnidadeFederativa))
            {
                unidadeFederativa = listUnidadeFederativa.Where(s => s.idUnidadeFederativa == this.local.idUnidadeFederativa).FirstOrDefault();
                ovTXT_Estado.Text = unidadeFederativa.sigla;

                if (listCidade.Any(s => s.idCidade == this.local.idCidade))
                {
                    this.cidade = listCidade.Where(s => s.idCidade == this.local.idCidade).FirstOrDefault();
                    ovTXT_Cidade.Text = cidade.descricao;
                }
            }
        }

        /// <summary>
        /// Fills location, address and suggested property name from the partner's default service
        /// location. A single location is used directly. Otherwise the partner's idLocalPadrao is
        /// looked up. When neither applies, the empty Local (id 0) leaves the fields blank.
        /// </summary>
        private async Task CarregaLocalParceiro()
        {
            if (this.parceiro == null)
                return;

            ovTXT_Endereco.Text = string.Empty;
            ovTXT_Local.Text = string.Empty;
            ovTXT_Propriedade.Text = string.Empty;
            // This local list shadows the field of the same name. Later, this.listLocal refers to
            // the field loaded by the caller, not to this result.
            List<Local> listLocal = await localDAO.GetLocalPadraoParceiroAtendimentoAsync(this.parceiro.idParceiro, true, arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA, "1"));
            Local local = new Local();

            if (listLocal.Count == 1)
            {
                local = listLocal[0];
            }
            else if (this.parceiro.idLocalPadrao.HasValue)
            {
                local = listLocal.Where(c => c.idLocal == this.parceiro.idLocalPadrao.Value).FirstOrDefault();
            }

            if (local != null && local.idLocal != 0)
            {
                ovTXT_Local.Text = local.descLocal;
                ovTXT_Endereco.Text = local.endereco;
                ovTXT_Propriedade.Text = localDAO.SugestaoDePropriedade(local.idLocal);

                // The stored location keeps only the id. State and city are taken from the field
                // list, so they end up null when the location is not in it.
                this.local = new Local() { idLocal = local.idLocal };
                this.local.idUnidadeFederativa = this.listLocal.Where(x => x.idLocal == this.local.idLocal).FirstOrDefault()?.idUnidadeFederativa;
                this.local.idCidade = this.listLocal.Where(x => x.idLocal == this.local.idLocal).FirstOrDefault()?.idCidade;

                if (this.local != null && listUnidadeFederativa.Any(s => s.idUnidadeFederativa == this.local.idUnidadeFederativa))
                {
                    unidadeFederativa = listUnidadeFederativa.Where(s => s.idUnidadeFederativa == this.local.idUnidadeFederativa).FirstOrDefault();
                    ovTXT_Estado.Text = unidadeFederativa.sigla;
                    // Cities are fetched only when no list is loaded yet, so an existing list for
                    // another state would be kept.
                    if (listCidade == null || listCidade.Count == 0)
                        listCidade = await cidadeDao.GetPorUFAsync(unidadeFederativa.idUnidadeFederativa);

                    if (listCidade.Any(s => s.idCidade == this.local.idCidade))
                    {
                        cidade = listCidade.Where(s => s.idCidade == this.local.idCidade).FirstOrDefault();
                        ovTXT_Cidade.Text = cidade.descricao;
                    }
                }
            }
        }

        /// <summary>
        /// Searches the partner list only when the trimmed text has more than two characters, then
        /// replaces the adapter. The dropdown is opened only while the field is editable.
        /// </summary>
        private void PreencheProdutor()
        {
            string value = ovTXT_Produtor.Text.Trim();

            if (value.Length > 2)
            {
                ovTXT_Produtor.Adapter = getArrayAdapter(this, ParceiroRepository.Instance.findParceirosDoUsuarioSuperior(null, value, true, null, 100, false), null);

                if (ovTXT_Produtor.Enabled)
                {
                    ovTXT_Produtor.ShowDropDown();
                }
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread. The timer is stopped so it fires
        /// once, and the search is marshalled to the UI thread because it touches the adapter.
        /// </summary>
        private void TimerConsulta_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerConsulta.Stop();

            RunOnUiThread(() => { PreencheProdutor(); });
        }

        /// <summary>
        /// Runs on every producer text change. It reloads the current partner's locations and
        /// clears the location field, because a different producer makes the old location invalid.
        /// The one-second search timer is then started, or stopped when the text is blank.
        /// </summary>
        private void ovTXT_Produtor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.parceiro != null)
            {
                listLocal = localDao.findLocaisPorParceiro_Propriedade(this.parceiro.idParceiro,
                    true, false, false, true, false, arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA, "1"));
                if (listLocal.Count == 0)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.SemLocaisCadastrados, DCMessagePosition.Bottom);
                }
                this.ovTXT_Local.Text = null;
                ovTXT_Local.Enabled = true;
            }
            else
            {
                this.ovTXT_Local.Text = null;
                ovTXT_Local.Enabled = false;
            }
            if (((AutoCompleteTextView)sender).Text.Trim().Length >= 1)
            {
                timerConsulta.EndInit();
                timerConsulta.Start();
            }
            else
            {
                timerConsulta.Stop();
            }
        }

        /// <summary>
        /// Only choosing an item from the dropdown replaces the partner; typing alone keeps the
        /// previous one.
        /// </summary>
        private void ovTXT_Produtor_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            var o = e.Parent.GetItemAtPosition(e.Position);
            this.parceiro = ObjectTypeHelper.Cast<Parceiro>(o);
        }

        /// <summary>
        /// Loads everything the form needs and fills it. It applies parameter-driven row
        /// visibility, resolves unit placeholders in labels, and loads reservoirs and states. With
        /// a link or property id it fills every field from the saved link; otherwise it fills the
        /// producer and default location from the partner. Form validation is prepared last.
        /// </summary>
        private async Task initPage()
        {
            // The branch-distance label is formatted with the configured name for a branch.
            ovTV_DistanciaFilial.Text = string.Format(GetString(Resource.String.distancia_filial), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.Filial)));
            #region Ajusta Campos CRM Produtor

            // For this module, rows that don't apply are hidden, and the address becomes mandatory
            // because salvar writes it back to the location.
            if (crmProdutor)
            {
                FindViewById<TableRow>(Resource.Id.TR_LOCAL).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_DISTANCIAFILAL).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_NUM_TANQUES).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_COORDENADAS).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_LOCATION).Visibility = ViewStates.Visible;
                ovTXT_Endereco.attr_isRequired = true;
            }

            if (crmProdutor)
            {
                FindViewById<TableRow>(Resource.Id.TR_LOCAL).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_DISTANCIAFILAL).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_NUM_TANQUES).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_COORDENADAS).Visibility = ViewStates.Gone;
                FindViewById<TableRow>(Resource.Id.TR_LOCATION).Visibility = ViewStates.Visible;
            }
            #endregion
            #region Ajustes das exibicoes dos campos

            try
            {
                // Only an explicit "0" switches off the physical plot check; a missing parameter
                // or any other value keeps it on.
                if (DataUtils.GetParameterValue("VALIDA_AREA_TALHAOFISICO", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                    DataUtils.GetParameterValue("VALIDA_AREA_TALHAOFISICO", CRM.DAO.Contexto.Instance.IDFilial).Equals("0"))
                {
                    validaAreaTalhaoFisico = false;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }
            try
            {
                // Each EXIBIR_* parameter shows its row only when it is exactly "1". A failure
                // shows the error and carries on with the next parameter.
                if (DataUtils.GetParameterValue("EXIBIR_CAPACIDADESILO_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                    DataUtils.GetParameterValue("EXIBIR_CAPACIDADESILO_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial).Equals("1"))
                {
                    FindViewById<TableRow>(Resource.Id.TR_CAPACIDADESILO).Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }
            try
            {
                if (DataUtils.GetParameterValue("EXIBIR_CAMPO_AREAIRRIGADA_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                    DataUtils.GetParameterValue("EXIBIR_CAMPO_AREAIRRIGADA_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial).Equals("1"))
                {
                    FindViewById<TableRow>(Resource.Id.TR_AREA_IRRIGADA).Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }
            try
            {
                if (DataUtils.GetParameterValue("EXIBIR_CAMPO_AREADAP", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                DataUtils.GetParameterValue("EXIBIR_CAMPO_AREADAP", CRM.DAO.Contexto.Instance.IDFilial).Equals("1"))
                {
                    FindViewById<TableRow>(Resource.Id.TR_AREA_DAP).Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }
            try
            {
                if (DataUtils.GetParameterValue("EXIBIR_CAMPO_AREARESERVA", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                DataUtils.GetParameterValue("EXIBIR_CAMPO_AREARESERVA", CRM.DAO.Contexto.Instance.IDFilial).Equals("1"))
                {
                    FindViewById<TableRow>(Resource.Id.TR_AREA_RESERVA).Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }
            try
            {
                if (DataUtils.GetParameterValue("EXIBIR_CAMPO_AREAPASTAGEM", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                DataUtils.GetParameterValue("EXIBIR_CAMPO_AREAPASTAGEM", CRM.DAO.Contexto.Instance.IDFilial).Equals("1"))
                {
                    FindViewById<TableRow>(Resource.Id.TR_AREAPASTAGEM).Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }
            try
            {
                if (DataUtils.GetParameterValue("EXIBIR_DADOSCOMBUSTIVEL_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial) != null &&
                DataUtils.GetParameterValue("EXIBIR_DADOSCOMBUSTIVEL_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial).Equals("1"))
                {
                    // The fuel parameter shows the tank, silo, supplier, capacity and both
                    // tank-type rows at once.
                    FindViewById<TableRow>(Resource.Id.TR_NUM_TANQUES).Visibility = ViewStates.Visible;
                    FindViewById<TableRow>(Resource.Id.TR_CAPACIDADESILO).Visibility = ViewStates.Visible;
                    FindViewById<TableRow>(Resource.Id.TR_FORN_COMB).Visibility = ViewStates.Visible;
                    FindViewById<TableRow>(Resource.Id.TR_CAP_TANQUES).Visibility = ViewStates.Visible;
                    FindViewById<TableRow>(Resource.Id.TR_TANQUE_BOM).Visibility = ViewStates.Visible;
                    FindViewById<TableRow>(Resource.Id.TR_TANQUE_EQUIP).Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.erro, ex.Message, DCMessagePosition.Bottom);
            }

            #endregion
            #region Ajuste das labels

            // Collects the form elements of the table, then replaces the unit tokens in each label
            // with litres, kilometres, the configured area unit and the productivity unit.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            foreach (var t in FormElements.Where(s => s.Label != null))
            {
                t.Label.Text = t.Label.Text.ReplaceDC("MEDIDA_L", "L");
                t.Label.Text = t.Label.Text.ReplaceDC("MEDIDA_KM", "KM");
                t.Label.Text = t.Label.Text.ReplaceDC("MEDIDA_AREA", descricaoUnidadeMedidaArea);
                t.Label.Text = t.Label.Text.ReplaceDC("MEDIDA_AREAP", MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla);
            }

            #endregion
            // Reservoirs and states must be loaded before the edit branch below, which picks the
            // saved reservoir and state from these lists.
            listReservatorio = await reservatorioDao.getListaReservatoriosAtivosAsync();
            listUnidadeFederativa = await unidFedDao.findUnidadeFederativaAsync();

            ovLBL_Produtor.Text = MobileContext.Instance.getNomenclaturaProdutorAT(GetString(Resource.String.produtor));
            // A configured label for the pasture field replaces the default and shows the area
            // unit in parentheses.
            string labelAreaImprodutiva = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.PROPRIEDADE_DESCRICAOCAMPOPASTAGEM);
            if (!string.IsNullOrEmpty(labelAreaImprodutiva))
            {
                ovLBL_AreaPotreiro.Text = string.Format("{0} ({1})", labelAreaImprodutiva, descricaoUnidadeMedidaArea);
            }
            else
            {
                ovLBL_AreaPotreiro.Text = Start.currentActivity.GetString(Resource.String.area_pasto); ;
            }
            string labelAreaCultivavel = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.PROPRIEDADE_AREACULTIVAVEL);
            // The cultivable area setting ("0", "1" or "2") controls whether that field is shown
            // and required; validaAreas reads the same setting.
            AjustaCampo(ovLBL_AreaCultivavel, ovTXT_AreaCultivavel, ovLL_AreaCultivavel, labelAreaCultivavel);
            AjustaCamposArea();
            ovTXT_AreaProdutor.Text = valorAreaInicial.ToMetros(false);
            // Edit mode is entered with either id. A property id alone is resolved to the group's
            // non-blocked link for that property.
            if (idVinculoImobiliario.HasValue || idPropriedade.HasValue)
            {
                if (idVinculoImobiliario.HasValue)
                {
                    vinculoImobiliario = await propDao.findVinculoDoGrupoNaoBloqueadasAsync(idVinculoImobiliario.Value);
                }
                else
                {
                    vinculoImobiliario = await propDao.findPropriedadeDoGrupoNaoBloqueadasAsync(idPropriedade.Value);
                }

                if (vinculoImobiliario != null)
                {
                    // Keeps the found link id, so salvar later updates this link instead of
                    // inserting a new one.
                    if (!idVinculoImobiliario.HasValue)
                        idVinculoImobiliario = vinculoImobiliario.idVinculoImobiliario;
                    RegraPropriedade.propriedade = await propDao.GetPorIDAsync(vinculoImobiliario.idPropriedade);
                    // The only place idParceiro is set: the partner passed in the intent.
                    idParceiro = this.parceiro.idParceiro;
                    ovTXT_Produtor.Text = this.parceiro.descricao;
                    // During OnCreate the handlers that load listLocal have not run, so the field
                    // is normally null here and the link's own location is loaded by id. When a
                    // list does exist and lacks the link's location, the load stops with an error.
                    if (listLocal != null && listLocal.Count > 0)
                    {
                        if (listLocal.Where(x => x.idLocal == vinculoImobiliario.idLocal).FirstOrDefault() == null)
                        {
                            DCUtils.MostraMensagem(Resource.String.erro, Resource.String.propriedade_sem_local, DCMessagePosition.Bottom);
                            return;
                        }
                    }
                    else
                    {
                        listLocal = new List<Local>();
                        listLocal.Add(await arquitetura.repository.local.LocalRepository.Instance.GetPorIDAsync(vinculoImobiliario.idLocal));
                    }
                    this.local = listLocal.Where(x => x.idLocal == vinculoImobiliario.idLocal).FirstOrDefault();
                    ovTXT_Local.Text = this.local.descLocal;
                    ovTXT_Endereco.Text = this.local.endereco;
                    ovTXT_CAR.Text = RegraPropriedade.propriedade.CAR;
                    // State and cities come from the property record, not from the location.
                    if (vinculoImobiliario.propriedade_idUnidadeFederativa.HasValue && listUnidadeFederativa.Any(x => x.idUnidadeFederativa == vinculoImobiliario.propriedade_idUnidadeFederativa))
                    {
                        unidadeFederativa = listUnidadeFederativa.Where(x => x.idUnidadeFederativa == vinculoImobiliario.propriedade_idUnidadeFederativa).FirstOrDefault();
                        ovTXT_Estado.Text = unidadeFederativa.sigla;
                        listCidade = cidadeDao.GetPorUF(unidadeFederativa.idUnidadeFederativa);
                    }

                    if (listCidade != null)
                    {
                        if (vinculoImobiliario.propriedade_idCidade.HasValue && listCidade.Any(x => x.idCidade == vinculoImobiliario.propriedade_idCidade))
                        {
                            cidade = listCidade.Where(x => x.idCidade == vinculoImobiliario.propriedade_idCidade).FirstOrDefault();
                            ovTXT_Cidade.Text = cidade.descricao;
                        }
                    }

                    // In croqui mode the areas come from the polygons; otherwise from the saved
                    // link and property.
                    if (!UsarAreaDoCroqui)
                    {
                        ovTXT_AreaTotal.Text = vinculoImobiliario.propriedade_areaTotal.ToMetros();
                        ovTXT_AreaCultivavel.Text = vinculoImobiliario.areaCultivavel.HasValue ? vinculoImobiliario.areaCultivavel.Value.ToMetros() : null;
                    }
                    else
                    {
                        AtualizaValoresAreaPorCroqui();
                    }

                    ovTXT_AreaProdutor.Text = vinculoImobiliario.area.ToMetros();
                    ovTXT_Propriedade.Text = vinculoImobiliario.propriedade_descricao;
                    ovTXT_CapacidadeSilo.Text = vinculoImobiliario.capacidadeSilo.HasValue ? vinculoImobiliario.capacidadeSilo.Value.ToNumero(2) : "";
                    ovTXT_DistanciaFilial.Text = vinculoImobiliario.propriedade_distanciaFilial.HasValue ? vinculoImobiliario.propriedade_distanciaFilial.Value.ToNumero(3) : "";
                    ovTXT_AreaDap.Text = vinculoImobiliario.areaDap.HasValue ? vinculoImobiliario.areaDap.Value.ToMetros() : "";
                    ovTXT_AreaReflorest.Text = vinculoImobiliario.areaReserva.HasValue ? vinculoImobiliario.areaReserva.Value.ToMetros() : "";
                    ovTXT_AreaPotreiro.Text = vinculoImobiliario.areaPastagem.HasValue ? vinculoImobiliario.areaPastagem.Value.ToMetros() : "";
                    // A lease fills the end date. When there is also an ownership record, its sale
                    // date overwrites the lease date.
                    if (vinculoImobiliario.idArrendamento != null)
                    {
                        if (vinculoImobiliario.arrendamento_dataTermino != null)
                        {
                            ovTXT_DataTermino.Text = vinculoImobiliario.arrendamento_dataTermino.Value.ToString("d");
                        }
                    }
                    if (vinculoImobiliario.idPosse != null)
                    {
                        if (vinculoImobiliario.posse_dataVenda != null)
                        {
                            ovTXT_DataTermino.Text = vinculoImobiliario.posse_dataVenda.Value.ToString("d");
                        }
                    }
                    // The tenure type is fixed after creation, so both radios are shown but
                    // locked.
                    ovRB_Proprietario.Checked = vinculoImobiliario.idPosse != null;
                    ovRB_Arrendatario.Checked = vinculoImobiliario.idArrendamento != null;
                    ovRB_Proprietario.Enabled = false;
                    ovRB_Arrendatario.Enabled = false;

                    ovTXT_AreaIrrigada.Text = vinculoImobiliario.areaIrrigada != null ? vinculoImobiliario.areaIrrigada.Value.ToMetros() : "";
                    ovTXT_NumTanques.Text = vinculoImobiliario.numeroTanques != null ? vinculoImobiliario.numeroTanques.ToNumero(0) : "";
                    ovTXT_CapTanques.Text = vinculoImobiliario.capacidadeTanques != null ? vinculoImobiliario.capacidadeTanques.ToNumero(0) : "";
                    ovTXT_FornecedorCombustivel.Text = vinculoImobiliario.fornecedorCombustivel != null ? vinculoImobiliario.fornecedorCombustivel.ToString() : "";
                    ovRB_Bombeado.Checked = vinculoImobiliario.tanqueBombeado != null && vinculoImobiliario.tanqueBombeado.Value;
                    ovRB_Gravidade.Checked = vinculoImobiliario.tanqueBombeado != null && !vinculoImobiliario.tanqueBombeado.Value;
                    ovRB_Proprio.Checked = vinculoImobiliario.tanqueProprio != null && vinculoImobiliario.tanqueProprio.Value;
                    ovRB_Terceiro.Checked = vinculoImobiliario.tanqueProprio != null && !vinculoImobiliario.tanqueProprio.Value;

                    // The coordinate fields show the saved values, and the private latitude,
                    // longitude and altitude fields are also set, because salvar writes the points
                    // from those fields.
                    ovTXT_Latitude.Text = RegraPropriedade.propriedade.latitude;
                    ovTXT_Longitude.Text = RegraPropriedade.propriedade.longitude;
                    this.altitude = RegraPropriedade.propriedade.altitude;
                    this.latitude = RegraPropriedade.propriedade.latitude;
                    this.longitude = RegraPropriedade.propriedade.longitude;
                    // The saved reservoir is picked from the active list by id.
                    if (RegraPropriedade.propriedade.idReservatorio != null && listReservatorio.Any())
                    {
                        reservatorio = listReservatorio.First(x => x.idReservatorio == RegraPropriedade.propriedade.idReservatorio);
                        ovTXT_Reservatorio.Text = reservatorio.descricao;
                    }
                }
            }
            else
            {
                //Trazer os dados padrão do parceiro.
                listParceiro = await this.parceiroDao.FindParceirosDoUsuarioSuperiorAsync(this.parceiro.idParceiro, "", true, null, 0, false, false, false);
                this.parceiro = this.listParceiro.First();
                ovTXT_Produtor.Text = this.parceiro.nome;
                ovTXT_AreaProdutor.Text = this.valorAreaInicial.ToMetros(false);
                // Runs the producer search for the name just filled; the dropdown appears only for
                // names longer than two characters.
                PreencheProdutor();

                // Loads the partner's locations on a background task before CarregaLocalParceiro
                // needs them in this.listLocal.
                listLocal = await DroidUtils.ExecuteTask<List<Local>>(() =>
                {
                    return localDao.findLocaisPorParceiro_Propriedade(this.parceiro.idParceiro, true, false, false, true, false, arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA, "1"));
                });
                try
                {
                    await CarregaLocalParceiro();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                //Selecionar o primeiro local do parceiro.
                if (listLocal.Count == 1)
                {
                    this.local = listLocal.FirstOrDefault();
                    ovTXT_Local.Text = this.local.descLocal;
                    if (this.local != null && this.cidade == null && listUnidadeFederativa.Any(s => s.idUnidadeFederativa == this.local.idUnidadeFederativa))
                    {
                        unidadeFederativa = listUnidadeFederativa.Where(s => s.idUnidadeFederativa == this.local.idUnidadeFederativa).FirstOrDefault();
                        ovTXT_Estado.Text = unidadeFederativa.sigla;

                        listCidade = cidadeDao.GetPorUF(unidadeFederativa.idUnidadeFederativa);

                        if (listCidade.Any(s => s.idCidade == this.local.idCidade))
                        {
                            cidade = listCidade.Where(s => s.idCidade == this.local.idCidade).FirstOrDefault();
                            ovTXT_Cidade.Text = cidade.descricao;
                        }
                    }
                }
            }
            // Validation is prepared last, so it sees the required flags set by crmProdutor and
            // AjustaCampo.
            CRMActivity.fv.PrepareValidation(FormElements, false, true, null);
        }

        /// <summary>
        /// Asks the business layer for croqui-based areas of the current link, using -1 when none
        /// exists yet. The entries whose TipoArea contains TOTAL and CULTIVAVEL fill the two
        /// fields.
        /// </summary>
        private void AtualizaValoresAreaPorCroqui()
        {
            var valoresAreas = new VinculoImobiliarioBO(null).GetValorAreaTotaleCultivavelPorCroqui(this.idVinculoImobiliario.HasValue ? this.idVinculoImobiliario.Value : -1);
            ovTXT_AreaTotal.Text = valoresAreas.FirstOrDefault(x => x.TipoArea.Contains("TOTAL")).ValorArea.ToMetros(false) ?? "0";
            ovTXT_AreaCultivavel.Text = valoresAreas.FirstOrDefault(x => x.TipoArea.Contains("CULTIVAVEL")).ValorArea.ToMetros(false) ?? "0";
        }

        /// <summary>
        /// Only in croqui mode: both area fields are locked and reset to the zero default until
        /// croqui values arrive.
        /// </summary>
        private void AjustaCamposArea()
        {
            if (!UsarAreaDoCroqui) return;
            ovTXT_AreaTotal.Enabled = false;
            ovTXT_AreaTotal.Text = valorAreaInicial.ToMetros(false);

            ovTXT_AreaCultivavel.Enabled = false;
            ovTXT_AreaCultivavel.Text = valorAreaInicial.ToMetros(false);
        }

        /// <summary>
        /// Asks before capturing. On confirmation the warning flag is reset so the GPS-off dialog
        /// may appear again, then capture starts.
        /// </summary>
        private void AtualizarCoordenadas()
        {
            abreConfirmacao(Resource.String.aviso, GetString(Resource.String.msg_GPS_localizacao_CRM), (s, a) =>
            {
                abriuAvisoGps = false;
                IniciaGps();
            });
        }

        /// <summary>
        /// Compares each link field on the form with the loaded link and returns at the first
        /// difference. Empty fields parse to null and are compared with the nullable saved values.
        /// It needs vinculoImobiliario, this.local and the shared property to be loaded; salvar
        /// calls it only in the update branch.
        /// </summary>
        private bool alterouVinculoImobiliario()
        {
            if (ovTXT_AreaProdutor.Text.ToDecimal().Value.Equals(vinculoImobiliario.area) == false) return true;
            if (ovTXT_AreaCultivavel.Text.ToDecimal().Equals(vinculoImobiliario.areaCultivavel) == false) return true;
            if (ovTXT_AreaDap.Text.ToDecimal().Equals(vinculoImobiliario.areaDap) == false) return true;
            if (ovTXT_AreaPotreiro.Text.ToDecimal().Equals(vinculoImobiliario.areaPastagem) == false) return true;
            if (ovTXT_AreaReflorest.Text.ToDecimal().Equals(vinculoImobiliario.areaReserva) == false) return true;
            if (ovTXT_DistanciaFilial.Text.ToDecimal().Equals(RegraPropriedade.propriedade.distanciaFilial) == false) return true;
            if (this.local.idLocal.Equals(vinculoImobiliario.idLocal) == false) return true;
            if (RegraPropriedade.propriedade.idPropriedade.Equals(vinculoImobiliario.idPropriedade) == false) return true;
            if (ovTXT_CapacidadeSilo.Text.Trim().ToDecimal().Equals(vinculoImobiliario.capacidadeSilo) == false) return true;
            if (ovTXT_AreaIrrigada.Text.Trim().ToDecimal().Equals(vinculoImobiliario.areaIrrigada) == false) return true;
            if (ovTXT_NumTanques.Text.Trim().ToDecimal().Equals(vinculoImobiliario.numeroTanques) == false) return true;
            if (ovTXT_CapTanques.Text.Trim().ToDecimal().Equals(vinculoImobiliario.capacidadeTanques) == false) return true;
            // The supplier counts as changed when it was cleared, newly filled, or differs from
            // the saved text.
            if (((ovTXT_FornecedorCombustivel.Text.Equals("")) && (vinculoImobiliario.fornecedorCombustivel != null)) ||
                ((!ovTXT_FornecedorCombustivel.Text.Trim().Equals("") && (vinculoImobiliario.fornecedorCombustivel == null)) || (vinculoImobiliario.fornecedorCombustivel != null) && (!ovTXT_FornecedorCombustivel.Text.Trim().Equals(vinculoImobiliario.fornecedorCombustivel))))
                return true;
            // Tank type and ownership are nullable: pumped/own is true, gravity/third-party is
            // false, and no choice is null. Each radio is checked against that tri-state value.
            if (ovRB_Bombeado.Checked != vinculoImobiliario.tanqueBombeado) return true;
            if ((ovRB_Gravidade.Checked && vinculoImobiliario.tanqueBombeado == null) || (!ovRB_Gravidade.Checked && vinculoImobiliario.tanqueBombeado != null && vinculoImobiliario.tanqueBombeado == false)) return true;
            if (ovRB_Proprio.Checked != vinculoImobiliario.tanqueProprio) return true;
            if ((ovRB_Terceiro.Checked && vinculoImobiliario.tanqueProprio == null) || (!ovRB_Terceiro.Checked && vinculoImobiliario.tanqueProprio != null && vinculoImobiliario.tanqueProprio == false)) return true;

            return false;
        }

        /// <summary>
        /// Returns false when no property is loaded, so a new property never counts as changed.
        /// Otherwise it compares total area, name, CAR, branch distance, coordinates, city and
        /// reservoir with the stored property.
        /// </summary>
        private bool alterouPropriedade()
        {
            if (RegraPropriedade.propriedade != null)
            {
                if (ovTXT_AreaTotal.Text.ToDecimal().Equals(RegraPropriedade.propriedade.areaTotal) == false) return true;
                if (ovTXT_Propriedade.Text.Equals(RegraPropriedade.propriedade.descricao) == false) return true;
                    // CAR is compared only when either side has a value, so a null stored CAR and
                    // an empty field count as equal.
                    if (RegraPropriedade.propriedade.CAR != null || ovTXT_CAR.Text != string.Empty)
                        if (ovTXT_CAR.Text.Equals(RegraPropriedade.propriedade.CAR) == false) return true;
                if (ovTXT_DistanciaFilial.Text.ToDecimal().Equals(RegraPropriedade.propriedade.distanciaFilial) == false) return true;
                if (ovTXT_Latitude.Text.Equals(RegraPropriedade.propriedade.latitude ?? string.Empty) == false) return true;
                if (ovTXT_Longitude.Text.Equals(RegraPropriedade.propriedade.longitude ?? string.Empty) == false) return true;
                // The city is compared only when one is selected.
                if (cidade != null)
                {
                    if (cidade.idCidade.Equals(RegraPropriedade.propriedade.idCidade) == false) return true;
                }
                // The reservoir counts as changed when a different one is chosen, or when the
                // field was cleared while the property still had one.
                if (reservatorio != null && !reservatorio.idReservatorio.Equals(RegraPropriedade.propriedade.idReservatorio) ||
                    RegraPropriedade.propriedade.idReservatorio != null && ovTXT_Reservatorio.Text.Equals("")) return true;
            }

            return false;
        }

        /// <summary>
        /// An owner's date is compared with the ownership sale date, and a tenant's with the lease
        /// end date. Without a loaded link there is nothing to compare.
        /// </summary>
        private bool alterouDataTermino()
        {
            if (vinculoImobiliario != null)
            {
                if ((ovRB_Proprietario.Checked && ovTXT_DataTermino.Text.Trim().ParseDateTime().Equals(vinculoImobiliario.posse_dataVenda) == false))
                    return true;
                if (((ovRB_Proprietario.Checked == false) && ovTXT_DataTermino.Text.ParseDateTime().Equals(vinculoImobiliario.arrendamento_dataTermino) == false))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Used only for the producer module to push address and city back to the location. It
        /// compares the selected city with the location's city id, and the address text with the
        /// saved location description.
        /// </summary>
        private bool alterouLocal()
        {
            if (cidade != null && vinculoImobiliario != null)
            {
                if (cidade.idCidade.Equals(vinculoImobiliario.local_idCidade.Value) == false) return true;
                if (ovTXT_Endereco.Text.Equals(vinculoImobiliario.local_descricao) == false) return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the areas on the form in a fixed order and stops at the first failure, sometimes
        /// clearing the offending field. Example: total 100 and producer 120 fails at once.
        /// Producer 80 with cultivable 90 fails and clears cultivable. Cultivable 60, reserve 15
        /// and pasture 10 against producer 80 give 85 available when pasture counts, which fails
        /// and sets producer to "0".
        /// </summary>
        private bool validaAreas()
        {
            bool retorno = true;
            decimal areaTotal = 0, areaCultivavel = 0, areaProdutorTotal = 0, areaAtualProdutor = 0, areaDap = 0, areaReflorest = 0, areaPotreiro = 0;
            // For an existing property, the cross-producer and physical plot checks of
            // validaAreasPropriedade run first.
            if (RegraPropriedade.propriedade != null)
            {
                retorno = validaAreasPropriedade();
            }
            if (!retorno)
            {
                return false;
            }
            // Blank fields count as 0 for the checks below.
            if (!string.IsNullOrEmpty(ovTXT_AreaTotal.Text.Trim()))
                areaTotal = ovTXT_AreaTotal.Text.ToDecimal().Value;
            if (!string.IsNullOrEmpty(ovTXT_AreaCultivavel.Text.Trim()))
                areaCultivavel = ovTXT_AreaCultivavel.Text.ToDecimal().Value;
            if (!string.IsNullOrEmpty(ovTXT_AreaProdutor.Text.Trim()))
                areaAtualProdutor = ovTXT_AreaProdutor.Text.ToDecimal().Value;
            if (!string.IsNullOrEmpty(ovTXT_AreaDap.Text.Trim()))
                areaDap = ovTXT_AreaDap.Text.ToDecimal().Value;
            if (!string.IsNullOrEmpty(ovTXT_AreaReflorest.Text.Trim()))
                areaReflorest = ovTXT_AreaReflorest.Text.ToDecimal().Value;

            if (!string.IsNullOrEmpty(ovTXT_AreaPotreiro.Text.Trim()))
                areaPotreiro = ovTXT_AreaPotreiro.Text.ToDecimal().Value;

            if (!string.IsNullOrEmpty(ovTXT_AreaTotal.Text.Trim()) && areaAtualProdutor > areaTotal)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.exception_areatotal_inv, DCMessagePosition.Bottom);
                return false;
            }
            if (areaAtualProdutor == 0)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.erro_area_0, DCMessagePosition.Bottom);
                return false;
            }
            // A zero cultivable area is only rejected when the cultivable setting is "1", the same
            // value that makes the field required in AjustaCampo.
            if (areaCultivavel == 0)
            {
                if (Convert.ToInt32(arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.PROPRIEDADE_AREACULTIVAVEL)) == 1)
                {
                    DCUtils.MostraMensagem(Resource.String.erro, Resource.String.exception_areacultivavel, DCMessagePosition.Bottom);
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(ovTXT_AreaProdutor.Text.Trim()) && areaCultivavel > areaAtualProdutor)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.exception_areaprodutocultivavel_inv, DCMessagePosition.Bottom);
                ovTXT_AreaCultivavel.Text = "";
                return false;
            }
            if (!string.IsNullOrEmpty(ovTXT_AreaCultivavel.Text.Trim()) && areaDap > areaCultivavel)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.exception_dap_inv, DCMessagePosition.Bottom);
                ovTXT_AreaDap.Text = "";
                return false;
            }
            // Pasture is added to the space the producer needs unless
            // PROPRIEDADE_NAOVALIDARAREAPASTAGEM is on.
            decimal areaDisponivelProdutor = areaCultivavel + areaReflorest;
            if (!arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PROPRIEDADE_NAOVALIDARAREAPASTAGEM, "1"))
            {
                areaDisponivelProdutor += areaPotreiro;
            }
            if (!string.IsNullOrEmpty(ovTXT_AreaProdutor.Text.Trim()) && areaAtualProdutor < areaDisponivelProdutor)
            {
                DCUtils.MostraMensagem(Resource.String.erro, Resource.String.exception_areaproducao_invalida, DCMessagePosition.Bottom);
                ovTXT_AreaProdutor.Text = "0";
                return false;
            }
            return retorno;
        }

        /// <summary>
        /// Applies only to usina partners. It needs a property and a usina group, taken from memory
        /// or looked up by property id. The usina total area may not exceed the property total
        /// typed on the form, and the planted area may not exceed the usina total.
        /// </summary>
        private bool ValidaUsina()
        {
            #region Validações

            if (Usina && RegraPropriedade.propriedade == null)
            {
                DCUtils.MostraMensagem(string.Empty, "Preencha as informações da aba Usina.", DCMessagePosition.Bottom);
                return false;
            }
            if (Usina && RegraPropriedade.propriedade.grupoUsina == null)
            {
                var grupoUsina = RegraPropriedade.BuscaGrupoUsina(RegraPropriedade.propriedade.idPropriedade);
                if (grupoUsina == null)
                {
                    DCUtils.MostraMensagem(string.Empty, "Preencha as informações da aba Usina.", DCMessagePosition.Bottom);
                    return false;
                }
                decimal? areaUsina = grupoUsina.Areatotal;
                // The typed total area is read with .Value, so it must hold a number here.
                decimal AreaTotal = (ovTXT_AreaTotal.Text.ToDecimal()).Value;
                if (areaUsina > AreaTotal)
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_area_total_usina_maior_area_propriedade), DCMessagePosition.Bottom);
                    return false;
                }
                if (grupoUsina.AreaUsina > grupoUsina.Areatotal)
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_area_plantada_usina_maior_area_talhao), DCMessagePosition.Bottom);
                    return false;
                }

            }
            if (Usina && RegraPropriedade.propriedade.grupoUsina != null)
            {
                decimal? areaUsina = RegraPropriedade.propriedade.grupoUsina.Areatotal;
                decimal AreaTotal = (ovTXT_AreaTotal.Text.ToDecimal()).Value;
                if (areaUsina > AreaTotal)
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_area_total_usina_maior_area_propriedade), DCMessagePosition.Bottom);
                    return false;
                }
                if ((RegraPropriedade.propriedade.grupoUsina.AreaUsina > RegraPropriedade.propriedade.grupoUsina.Areatotal))
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_area_plantada_usina_maior_area_talhao), DCMessagePosition.Bottom);
                    return false;
                }

            }
            #endregion
            return true;
        }

        /// <summary>
        /// Checks this producer's area against the property and its physical plots. Example: total
        /// 200, findAreaTotalProdutores returns 150 and this producer enters 60, so 210 &gt; 200
        /// and the save fails. The message shows the stored total area and 210, and the cultivable
        /// field is reset to the producer's plot total.
        /// </summary>
        private bool validaAreasPropriedade()
        {
            decimal areaTotal = 0, areaTotalPropriedade = 0, areaTotalTalhao = 0, areaCultivavelTotalPropriedade = 0, areaCultivavelTotal = 0, areaProdutorTotal = 0, areaAtualProdutor = 0;
            if (!string.IsNullOrEmpty(ovTXT_AreaTotal.Text.Trim()))
                areaTotal = ovTXT_AreaTotal.Text.ToDecimal().Value;

            // The current link id is passed along with the property id.
            areaTotalPropriedade = propDao.findAreaTotalProdutores(RegraPropriedade.propriedade.idPropriedade, idVinculoImobiliario);
            areaTotalTalhao = propDao.findAreaTotalTalhao(RegraPropriedade.propriedade.idPropriedade);
            if (!string.IsNullOrEmpty(ovTXT_AreaCultivavel.Text.Trim()))
                areaCultivavelTotalPropriedade = ovTXT_AreaCultivavel.Text.ToDecimal().Value;

            areaCultivavelTotal = propDao.findAreaCultivavelTotalTalhaoProdutor(RegraPropriedade.propriedade.idPropriedade, idParceiro);
            if (!string.IsNullOrEmpty(ovTXT_AreaProdutor.Text.Trim()))
                areaAtualProdutor = ovTXT_AreaProdutor.Text.ToDecimal().Value;

            areaProdutorTotal = propDao.findAreaTotalTalhaoProdutor(RegraPropriedade.propriedade.idPropriedade, idParceiro);

            string v = "";
            if (areaTotalPropriedade + areaAtualProdutor > areaTotal)
            {
                v = GetString(Resource.String.valida_area_producao, RegraPropriedade.propriedade.areaTotal.Value.ToMetros(false), (areaTotalPropriedade + areaAtualProdutor).ToMetros(false));
                DCUtils.MostraMensagem(Resource.String.erro, v, DCMessagePosition.Bottom);
                ovTXT_AreaCultivavel.Text = areaCultivavelTotal.ToMetros(false);
                return false;
            }
            // When enabled, the plot totals may not exceed the typed total, cultivable and
            // producer areas; empty fields skip their own comparison.
            if (validaAreaTalhaoFisico)
            {
                if ((areaTotalTalhao > areaTotal && !ovTXT_AreaTotal.Text.Equals(""))
                || (areaCultivavelTotal > areaCultivavelTotalPropriedade && !ovTXT_AreaCultivavel.Text.Equals(""))
                || (areaProdutorTotal > areaAtualProdutor && !ovTXT_AreaProdutor.Text.Equals("")))
                {
                    v = GetString(Resource.String.valida_area_registrada_talhao, areaTotalTalhao.ToMetros(false), areaProdutorTotal.ToMetros(false), areaCultivavelTotal.ToMetros(false));
                    DCUtils.MostraMensagem(Resource.String.erro, v, DCMessagePosition.Bottom);
                    ovTXT_AreaCultivavel.Text = areaCultivavelTotal.ToString("", MobileContext.Instance.getRegionalSettings().NumberFormat);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the form and returns true only when everything is stored. Order: form validation,
        /// required coordinates, areas (skipped in croqui mode) and usina. Then the property is
        /// inserted or updated, the points updated, the link inserted or updated with its ownership
        /// or lease, and the usina group saved. Finally the cached property and link are refreshed
        /// for later change checks.
        /// </summary>
        private bool salvar()
        {
            if (CRMActivity.fv.Validate(CRMActivity.FormElements))
            {
                // With the parameter on, a save without both coordinates is refused and points the
                // user to the capture button.
                if (coletaPontoObrigatorio && 
                    ovTXT_Longitude.Text.IsNullOrEmpty() &&
                    ovTXT_Latitude.Text.IsNullOrEmpty())
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_erro_coleta_ponto_obrigatoria) +
                        System.Environment.NewLine + 
                        GetString(Resource.String.BTN_CaptarLocalizacao), 
                        DCMessagePosition.Bottom);
                    return false;
                }
                if(!UsarAreaDoCroqui && !validaAreas() )
                {
                    return false;
                }
                if (!ValidaUsina())
                {
                    return false;
                }
                // This local shadows the idPropriedade field, so the field keeps the intent value
                // whatever is saved here.
                long? idPropriedade = null;

                // No selected property, or one with id 0, means a new property must be inserted.
                if (RegraPropriedade.propriedade == null || RegraPropriedade.propriedade.idPropriedade == 0)
                {
                    try
                    {
                        // Area unit resolution: the AREA configuration first, then the AREA
                        // parameter, then the unit from MobileContext. The same sequence is
                        // repeated for the link insert and for plot creation.
                        string configArea = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                        long TipoAreaConfig;
                        if (string.IsNullOrEmpty(configArea))
                        {
                            string AreaPadrao = DCParametro.getParameterValue("AREA");
                            if (string.IsNullOrEmpty(AreaPadrao))
                            {
                                TipoAreaConfig = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                            }
                            else
                            {
                                TipoAreaConfig = Convert.ToInt64(AreaPadrao);
                            }
                        }
                        else
                        {
                            TipoAreaConfig = Convert.ToInt64(configArea);
                        }

                        // The name is stored trimmed and upper-cased, and an empty branch distance
                        // is stored as null. cidade must be selected, since its id is read
                        // directly.
                        idPropriedade = propDao.insertPropriedade(ovTXT_AreaTotal.Text.ToDecimal().Value, ovTXT_Propriedade.Text.Trim().ToUpper(), ovTXT_DistanciaFilial.Text.Trim().Equals("") ? (decimal?)null : ovTXT_DistanciaFilial.Text.ToDecimal(), TipoAreaConfig, cidade.idCidade, ovTXT_Latitude.Text, ovTXT_Longitude.Text, this.altitude, ovTXT_CAR.Text, reservatorio?.idReservatorio);
                    }
                    catch (Exception ex)
                    {
                        DCUtils.EnviaInsights(ex);
                        DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                    }
                    // Without a new id the save stops before any link is written; the exception
                    // message has already been shown.
                    if (!idPropriedade.HasValue)
                        return false;
                    else
                        DCStatics.salvouRegistro = true;
                }
                else
                {
                    idPropriedade = RegraPropriedade.propriedade.idPropriedade;
                    // Only changed properties are written back.
                    if (alterouPropriedade())
                    {
                        arquitetura.repository.propriedade.PropriedadeRepository.Instance.updatePropriedade(RegraPropriedade.propriedade.idPropriedade, ovTXT_AreaTotal.Text.ToDecimal().Value,
                            ovTXT_Propriedade.Text.Trim().ToUpper(), ovTXT_DistanciaFilial.Text.Trim().Equals("") ? (decimal?)null :
                            ovTXT_DistanciaFilial.Text.ToDecimal(),
                            cidade.idCidade, ovTXT_Latitude.Text, ovTXT_Longitude.Text, this.altitude, reservatorio?.idReservatorio, ovTXT_CAR.Text);
                    }
                }

                // Writes the current coordinate fields as the property's points whenever a saved
                // property is held. A freshly inserted property received its coordinates in the
                // insert instead.
                if ((RegraPropriedade.propriedade?.idPropriedade ?? 0) != 0)
                    propDao.updatePontosPropriedade(RegraPropriedade.propriedade.idPropriedade, this.longitude, this.latitude, this.altitude);
                // No link yet: one is inserted with every form value. Empty text becomes null, and
                // the radios map to true, false or null for tank ownership and supply.
                if (!idVinculoImobiliario.HasValue)
                {
                    try
                    {

                        string configArea = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                        long TipoAreaConfig;
                        if (string.IsNullOrEmpty(configArea))
                        {
                            string AreaPadrao = DCParametro.getParameterValue("AREA");
                            if (string.IsNullOrEmpty(AreaPadrao))
                            {
                                TipoAreaConfig = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                            }
                            else
                            {
                                TipoAreaConfig = Convert.ToInt64(AreaPadrao);
                            }
                        }
                        else
                        {
                            TipoAreaConfig = Convert.ToInt64(configArea);
                        }

                        this.idVinculoImobiliario = propDao.insertVinculoImobiliario(ovTXT_AreaProdutor.Text.ToDecimal().Value,
                            ovTXT_AreaCultivavel.Text.Equals("") ? (decimal?)null : ovTXT_AreaCultivavel.Text.ToDecimal(),
                            idPropriedade.Value, TipoAreaConfig, this.local.idLocal,
                            ovTXT_AreaDap.Text.Equals("") ? (decimal?)null : ovTXT_AreaDap.Text.ToDecimal(),
                            ovTXT_AreaReflorest.Text.Equals("") ? (decimal?)null : ovTXT_AreaReflorest.Text.ToDecimal(),
                            ovTXT_AreaPotreiro.Text.Equals("") ? (decimal?)null : ovTXT_AreaPotreiro.Text.ToDecimal(),
                            ovTXT_CapacidadeSilo.Text.Trim().Equals("") ? (decimal?)null :
                            ovTXT_CapacidadeSilo.Text.ToDecimal(),
                            ovTXT_AreaIrrigada.Text.Equals("") ? (decimal?)null : ovTXT_AreaIrrigada.Text.ToDecimal(),
                            ovTXT_NumTanques.Text.Equals("") ? (decimal?)null : ovTXT_NumTanques.Text.ToDecimal(),
                            ovTXT_CapTanques.Text.Equals("") ? (decimal?)null : ovTXT_CapTanques.Text.ToDecimal(),
                            ovTXT_FornecedorCombustivel.Text.Equals("") ? null : ovTXT_FornecedorCombustivel.Text,
                            ovRB_Proprio.Checked ? true : ovRB_Terceiro.Checked ? (bool?)false : (bool?)null,
                            ovRB_Bombeado.Checked ? true : ovRB_Gravidade.Checked ? (bool?)false : (bool?)null);
                    }
                    catch (Exception ex)
                    {
                        DCUtils.EnviaInsights(ex);
                        DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                    }
                    // If the link insert failed, the new property is loaded into the static
                    // holder. A retry then updates it instead of inserting the property a second
                    // time.
                    if (!idVinculoImobiliario.HasValue)
                    {
                        if (RegraPropriedade.propriedade == null || alterouPropriedade())
                        {
                            RegraPropriedade.propriedade = propDao.GetPorID(idPropriedade.Value);
                        }
                        return false;
                    }
                    // Ownership or lease is inserted according to the radio, with the end date
                    // only when one was typed.
                    if (ovRB_Proprietario.Checked)
                        propDao.insertPosse(idVinculoImobiliario.Value, (!string.IsNullOrEmpty(ovTXT_DataTermino.Text) ? ovTXT_DataTermino.Text.ParseDateTime() : (DateTime?)null));
                    else
                        propDao.insertArrendamento(idVinculoImobiliario.Value, (!string.IsNullOrEmpty(ovTXT_DataTermino.Text) ? ovTXT_DataTermino.Text.ParseDateTime() : (DateTime?)null));
                    // The tenure type is locked once the link exists, matching edit mode.
                    ovRB_Arrendatario.Enabled = false;
                    ovRB_Proprietario.Enabled = false;
                }
                else
                {
                    // Existing link: it is updated only when a field differs, and the ownership or
                    // lease date only when it changed.
                    if (alterouVinculoImobiliario())
                    {
                        propDao.updateVinculoImobiliario(idVinculoImobiliario.Value, ovTXT_AreaProdutor.Text.ToDecimal().Value, ovTXT_AreaCultivavel.Text.Equals("") ? (decimal?)null : ovTXT_AreaCultivavel.Text.ToDecimal(),
                            this.local.idLocal, ovTXT_AreaDap.Text.Equals("") ? (decimal?)null : ovTXT_AreaDap.Text.ToDecimal(),
                            ovTXT_AreaPotreiro.Text.Equals("") ? (decimal?)null : ovTXT_AreaPotreiro.Text.ToDecimal(),
                            ovTXT_AreaReflorest.Text.Equals("") ? (decimal?)null : ovTXT_AreaReflorest.Text.ToDecimal(),
                            ovTXT_CapacidadeSilo.Text.Trim().Equals("") ? (decimal?)null :
                            ovTXT_CapacidadeSilo.Text.ToDecimal(),
                            ovTXT_AreaIrrigada.Text.Equals("") ? (decimal?)null : ovTXT_AreaIrrigada.Text.ToDecimal(),
                            ovTXT_NumTanques.Text.Equals("") ? (decimal?)null : ovTXT_NumTanques.Text.ToDecimal(),
                            ovTXT_CapTanques.Text.Equals("") ? (decimal?)null : ovTXT_CapTanques.Text.ToDecimal(),
                            ovTXT_FornecedorCombustivel.Text.Equals("") ? null : ovTXT_FornecedorCombustivel.Text,
                            ovRB_Proprio.Checked ? true : ovRB_Terceiro.Checked ? (bool?)false : (bool?)null,
                            ovRB_Bombeado.Checked ? true : ovRB_Gravidade.Checked ? (bool?)false : (bool?)null);
                    }
                    if (alterouDataTermino())
                    {
                        if (ovRB_Proprietario.Checked)
                            propDao.updatePosse(idVinculoImobiliario.Value, (!string.IsNullOrEmpty(ovTXT_DataTermino.Text) ? ovTXT_DataTermino.Text.ParseDateTime() : (DateTime?)null));
                        else
                            propDao.updateArrendamento(idVinculoImobiliario.Value, (!string.IsNullOrEmpty(ovTXT_DataTermino.Text) ? ovTXT_DataTermino.Text.ParseDateTime() : (DateTime?)null));
                    }

                    if (crmProdutor && alterouLocal())
                    {
                        propDao.updateLocal(this.local.idLocal, ovTXT_Endereco.Text, cidade.idCidade);
                    }
                }

                //Salva Grupo Usina
                if (Usina && RegraPropriedade.propriedade.grupoUsina != null)
                {
                    RegraPropriedade.SalvarGrupoUsina(RegraPropriedade.propriedade.grupoUsina, false, idPropriedade);
                }

                // The cached property and link are reloaded, so later change checks (for example
                // on back press) compare against what was just stored.
                if (RegraPropriedade.propriedade == null || alterouPropriedade())
                {
                    RegraPropriedade.propriedade = propDao.GetPorID(idPropriedade.Value);
                }
                if (vinculoImobiliario == null || alterouDataTermino() || alterouVinculoImobiliario())
                {
                    vinculoImobiliario = propDao.findVinculoDoGrupoNaoBloqueadas(idVinculoImobiliario.Value);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Asks whether to create a physical plot named after the property, using the cultivable
        /// area and the resolved area unit, and links it to the current link. It needs
        /// idVinculoImobiliario, so it is only called after a successful salvar. Failures are
        /// reported and sent to Insights.
        /// </summary>
        public void salvarTalhaoFisico()
        {
            abreConfirmacao(ref builder, Resource.String.aviso, "Cadastrar um talhão Físico para a propriedade?", (s1, e1) =>
            {
                long? idTalhao = null;
                try
                {
                    string configArea = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                    long TipoAreaConfig;
                    if (string.IsNullOrEmpty(configArea))
                    {
                        string AreaPadrao = DCParametro.getParameterValue("AREA");
                        if (string.IsNullOrEmpty(AreaPadrao))
                        {
                            TipoAreaConfig = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                        }
                        else
                        {
                            TipoAreaConfig = Convert.ToInt64(AreaPadrao);
                        }
                    }
                    else
                    {
                        TipoAreaConfig = Convert.ToInt64(configArea);
                    }

                    idTalhao = propDao.insertTalhao(
                        ovTXT_Propriedade.Text.Trim(),
                        ovTXT_AreaCultivavel.Text.ToDecimal().Value,
                        TipoAreaConfig, null, 1
                        );

                    if(idTalhao.HasValue)
                        propDao.insertVinculoImobiliarioTalhao(idTalhao.Value, idVinculoImobiliario.Value);
                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex);
                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                }
            }, (s1, e1) =>
            {
            }, false, false);
        }

        /// <summary>
        /// Keeps the menu so a cancelled GPS capture can re-run the save item. Save is shown and
        /// delete hidden; the consult items depend on permissions, and the usina item on the Usina
        /// flag.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.save_del_menu, menu);
            menu.FindItem(Resource.Id.action_save).SetVisible(true);
            menu.FindItem(Resource.Id.action_delete).SetVisible(false);
            menu.FindItem(Resource.Id.action_consultaAreaTalhao).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CONSULTA_ANALISE_SOLO));
            menu.FindItem(Resource.Id.action_consultaAreaCroqui).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CONSULTA_AREA_CROQUI));
            menu.FindItem(Resource.Id.action_vistoriaRebanhoLeiteiro).SetVisible(GetPermissaoPropriedadeRebanho());
            menu.FindItem(Resource.Id.action_acao_usina).SetVisible(Usina);
            menu.FindItem(Resource.Id.action_vistoriaRebanhoPotencial).SetVisible(GetPermissaoPropriedadeRebanhoPotencial());
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Handles the menu. Save validates the location rule and calls salvar; the consult and
        /// usina items save first when no property id came in the intent, then open their screens
        /// with the ids as string extras.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_save:
                    // While GPS capture is running, saving first asks to cancel it. On
                    // confirmation the progress bar is hidden and the save item is handled again.
                    if (ovPB_Latitude.Visibility == ViewStates.Visible)
                    {
                        abreConfirmacao(Resource.String.alerta, GetString(Resource.String.msg_GPS_localizacao_CRM_cancelar),
                        (e, a) =>
                        {
                            ovPB_Latitude.Visibility = ViewStates.Gone;
                            OnOptionsItemSelected(menu.FindItem(Resource.Id.action_save));
                        }, null, false, false);
                        break;
                    }
                    #region Validações
                    // Only a new link is checked against the rule. When
                    // PERMITIR_MULTIPLAS_PROPRIEDADES_POR_LOCAL is "0" and the location already
                    // has a property for this partner, the save is refused. A location must be
                    // selected, because local.idLocal is read.
                    Boolean local_permite_mais_de_uma_propriedade = idVinculoImobiliario == null;
                    String parametro = DCParametro.getParameterValue("PERMITIR_MULTIPLAS_PROPRIEDADES_POR_LOCAL", MobileContext.Instance.getIdFilial());
                    Boolean vincValido = arquitetura.repository.propriedade.PropriedadeRepository.Instance.ExisteLocalPropriedade(local.idLocal, parceiro.idParceiro, -1);

                    if (local_permite_mais_de_uma_propriedade && parametro == "0")
                    {
                        if (vincValido)
                        {
                            DroidUtils.MostraMensagem(TZ.MSG_LOCAL_VINCULADO_OUTRA_PROPRIEDADE());
                            return false;
                        }
                    }
                    #endregion
                    if (salvar())
                    {
                        // For a new link in the producer module, the user is asked whether to
                        // create a physical plot. The screen closes after either answer.
                        if (local_permite_mais_de_uma_propriedade)
                        {
                            if (crmProdutor)
                            {
                                abreConfirmacao(ref builder, Resource.String.aviso, "Cadastrar um talhão físico para a propriedade?",
                                (s1, e1) =>
                                {
                                    long? idTalhao = null;
                                    string configArea = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                                    long TipoAreaConfig;
                                    if (string.IsNullOrEmpty(configArea))
                                    {
                                        string AreaPadrao = DCParametro.getParameterValue("AREA");
                                        if (string.IsNullOrEmpty(AreaPadrao))
                                        {
                                            TipoAreaConfig = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                                        }
                                        else
                                        {
                                            TipoAreaConfig = Convert.ToInt64(AreaPadrao);
                                        }
                                    }
                                    else
                                    {
                                        TipoAreaConfig = Convert.ToInt64(configArea);
                                    }

                                    idTalhao = propDao.insertTalhao(
                                        ovTXT_Propriedade.Text.Trim(),
                                        ovTXT_AreaCultivavel.Text.ToDecimal().Value,
                                        TipoAreaConfig, null, 1
                                        );

                                    if (idTalhao.HasValue)
                                        propDao.insertVinculoImobiliarioTalhao(idTalhao.Value, idVinculoImobiliario.Value);

                                    this.Finish();
                                }, (s1, e1) =>
                                {
                                    this.Finish();
                                }, false, false);
                            }
                            else
                            {
                                this.Finish();
                            }
                        }
                        else
                        {
                            this.Finish();
                        }
                    }
                    break;
                case Resource.Id.action_delete:
                    if (idVinculoImobiliario.HasValue && RegraPropriedade.propriedade != null)
                    {
                        // Deletes property and link after confirmation, then closes the screen and
                        // clears the link id and the shared property.
                        abreConfirmacao(ref builder, Resource.String.aviso, Resource.String.confirm_delete, (s1, e1) =>
                        {
                            try
                            {
                                propDao.deletePropriedade(RegraPropriedade.propriedade.idPropriedade, idVinculoImobiliario.Value);
                                this.Finish();
                                idVinculoImobiliario = null;
                                RegraPropriedade.propriedade = null;
                            }
                            catch (System.Exception ex)
                            {
                                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                            }
                        }, (s1, e1) =>
                        {

                        }, false, false);
                    }
                    break;
                case Resource.Id.action_consultaAreaTalhao:
                    // The idPropriedade field holds only the intent value, so on a screen opened
                    // without it each of these actions calls salvar again. Once a link exists,
                    // that goes through the update branch.
                    if (idPropriedade.GetValueOrDefault(-1) != -1 || salvar())
                    {
                        Intent i = new Intent(this, typeof(ConsultaTalhaoActivity));
                        // Coordinates are sent with dot decimal separators.
                        i.PutExtra("idVinculoImobiliario", idVinculoImobiliario.Value.ToString()).PutExtra("idParceiro", idParceiro.ToString())
                                    .PutExtra("idPropriedade", RegraPropriedade.propriedade.idPropriedade.ToString())
                                    .PutExtra("latitude", !string.IsNullOrEmpty(this.latitude) ? this.latitude.Replace(",", ".") : "")
                                    .PutExtra("longitude", !string.IsNullOrEmpty(this.longitude) ? this.longitude.Replace(",", ".") : "");
                        StartActivityForResult(i, 0);
                    }
                    break;
                case Resource.Id.action_consultaAreaCroqui:
                    // Recorded before salvar creates the link, so the plot prompt only appears on
                    // the first save.
                    bool isFirstSalvar = !idVinculoImobiliario.HasValue;
                    if (idPropriedade.GetValueOrDefault(-1) != -1 || salvar())
                    {
                        if (isFirstSalvar && crmProdutor)
                        {
                            salvarTalhaoFisico();
                        }
                        Intent i = new Intent(this, typeof(ConsultaCroquiActivity));

                        // The property id is also sent as the croqui id, and the table names tell
                        // the croqui screen where the polygon and its points are stored.
                        i.PutExtra("idPropriedade", RegraPropriedade.propriedade.idPropriedade.ToString())
                              .PutExtra("idCroqui", RegraPropriedade.propriedade.idPropriedade.ToString())
                              .PutExtra("descricao", RegraPropriedade.propriedade.descricao.ToString())
                              .PutExtra("tableCroqui", "PROPRIEDADE")
                              .PutExtra("idParceiro", idParceiro.ToString())
                              .PutExtra("tableCroquiPonto", "PROPRIEDADEPONTO")
                              .PutExtra("croquiArea", true.ToString())
                              .PutExtra("idVinculoImobiliario", idVinculoImobiliario.ToString());

                        StartActivityForResult(i, 0);
                    }
                    break;
                case Resource.Id.action_vistoriaRebanhoLeiteiro:
                    // Opens the dairy herd inspections for this property, link and partner, marked
                    // as coming from the property screen.
                    var intentConsulta = new Intent(this, typeof(ConsultaVistoriaRebanhoLeiteiroActivity));
                    intentConsulta.PutExtra("idParceiro", idParceiro.ToString())
                          .PutExtra("IDPropriedade", RegraPropriedade.propriedade.idPropriedade.ToString())
                          .PutExtra("OrigemPropriedade", "1")
                          .PutExtra("idVinculoImobiliario", this.idVinculoImobiliario.ToString());
                    StartActivityForResult(intentConsulta, 0);
                    break;
                case Resource.Id.action_vistoriaRebanhoPotencial:
                    var intentConsultaVistoriaPotencial = new Intent(this, typeof(global::com.pelnedex.crm.activities.rebanhopotencial.ConsultaRebanhoPotencialActivity));
                    intentConsultaVistoriaPotencial.PutExtra("IDPropriedade", RegraPropriedade.propriedade.idPropriedade.ToString());
                    intentConsultaVistoriaPotencial.PutExtra("IDParceiro", RegraPropriedade.propriedade.vi_idParceiro.ToString());
                    intentConsultaVistoriaPotencial.PutExtra("IDVinculoImobiliario", idVinculoImobiliario.ToString());
                    StartActivityForResult(intentConsultaVistoriaPotencial, 0);
                    break;

                case Resource.Id.action_acao_usina:
                    // Only the form is validated here, without saving. When no property exists, a
                    // transient one holding the typed total area is stored in the shared holder
                    // and its id 0 is sent to the usina screen.
                    if (idPropriedade.GetValueOrDefault(-1) != -1 || CRMActivity.fv.Validate(CRMActivity.FormElements))
                    {
                        if (RegraPropriedade.propriedade == null)
                        {
                            RegraPropriedade.propriedade = new Propriedade();
                            RegraPropriedade.propriedade.areaTotal = ovTXT_AreaTotal.Text.ToDecimal().Value;
                        }
                        Intent i = new Intent(this, typeof(UsinaActivity));
                        i.PutExtra("idParceiro", idParceiro.ToString())
                                    .PutExtra("IDPropriedade", RegraPropriedade.propriedade != null ? RegraPropriedade.propriedade.idPropriedade.ToString() : null);
                        StartActivityForResult(i, 0);
                    }

                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Form elements are collected again after any child screen returns. In croqui mode, the
        /// areas are reloaded because the polygons may have changed.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);

            if (UsarAreaDoCroqui)
            {
                AtualizaValoresAreaPorCroqui();
            }
        }
        /// <summary>
        /// With coordinates available, they are copied on the UI thread with dot decimal
        /// separators, for example "-23,5505" becomes "-23.5505". They are then normalised to
        /// thirteen decimals by PropriedadeBO and put in the fields, and the retry timer stops.
        /// Otherwise the error is shown, the enable-GPS dialog opens once, the timer retries every
        /// 5 s and the progress bars are shown.
        /// </summary>
        private void IniciaGps()
        {
            if (CRM_GPS.coordenadas != null)
            {
                RunOnUiThread(() =>
                {
                    ovPB_Latitude.Visibility = ViewStates.Gone;
                    ovPB_Longitude.Visibility = ViewStates.Gone;
                    SetProgressBarIndeterminateVisibility(false);
                    this.latitude = CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".");
                    this.longitude = CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".");
                    this.altitude = (CRM_GPS.coordenadas.Altitude != null) ? CRM_GPS.coordenadas.Altitude.Value.ToString().Replace(",", ".") : null;
                    // The status line with latitude, longitude and altitude is only shown for a
                    // property already saved.
                    if ((RegraPropriedade.propriedade?.idPropriedade ?? 0) != 0)
                    {
                        ovTR_StatusGPS.Visibility = ViewStates.Visible;
                        ovTXT_StatusGPS.Text = GetString(Resource.String.location) + ":\n" + this.latitude + "/" + this.longitude + "/" + this.altitude;
                    }

                    PropriedadeBO propBO = new PropriedadeBO(null);
                    this.longitude = propBO.GetLocalizacaoComTrezeCasaDecimais(this.longitude);
                    this.latitude = propBO.GetLocalizacaoComTrezeCasaDecimais(this.latitude);

                    ovTXT_Latitude.Text = this.latitude;
                    ovTXT_Longitude.Text = this.longitude;
                    if (timerGps != null)
                    {
                        timerGps.Stop();
                        timerGpsInit = false;
                    }
                });
            }
            else
            {
                if (!CRM_GPS.GPS_ativo || CRM_GPS.coordenadas == null)
                {
                    ovTXT_StatusGPS.Text = GetString(Resource.String.erro_GPS) + "\n" + GetString(Resource.String.UltimoPosicionamento);
                    ovTR_StatusGPS.Visibility = ViewStates.Visible;
                    if (!abriuAvisoGps)
                    {
                        abreConfirmacao(Resource.String.gps, Resource.String.msg_ativar_gps, null, null, false, false);
                        abriuAvisoGps = true;
                    }
                    if (!timerGpsInit)
                    {
                        if (timerGps == null)
                        {
                            timerGps = new System.Timers.Timer();
                            timerGps.Interval = 5000;
                            // The handler is attached only when the timer is created, so the
                            // method that creates timerGps first decides which capture method the
                            // retries call.
                            timerGps.Elapsed += (s1, e1) =>
                            {
                                TimerGps_Elapsed(s1, e1);
                            };
                        }
                        timerGps.Start();
                        timerGpsInit = true;
                    }

                    RunOnUiThread(() =>
                    {
                        SetProgressBarIndeterminateVisibility(true);
                        ovPB_Latitude.Visibility = ViewStates.Visible;
                        ovPB_Longitude.Visibility = ViewStates.Visible;
                    });
                }
            }
        }
        /// <summary>
        /// Routes a timer tick to the croqui capture when origem is CAPTURAR_CROQUI, and otherwise
        /// to the normal capture.
        /// </summary>
        private void TimerGps_Elapsed(object sender, ElapsedEventArgs e, string origem = "PADRAO")
        {
            if (origem == "CAPTURAR_CROQUI")
            {
                IniciaGpsCapturaCroqui();
            }
            else
            {
                IniciaGps();
            }
        }
        /// <summary>
        /// Capture used only for finding nearby croquis. It fills latitudeCaptura and
        /// longitudeCaptura without touching the form fields. Called from the UI thread,
        /// RunOnUiThread runs the block at once, so the croqui flow can read the values right after
        /// this call.
        /// </summary>
        private void IniciaGpsCapturaCroqui()
        {
            if (CRM_GPS.coordenadas != null)
            {
                RunOnUiThread(() =>
                {
                    SetProgressBarIndeterminateVisibility(false);
                    this.latitudeCaptura = CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".");
                    this.longitudeCaptura = CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".");

                    if (timerGps != null)
                    {
                        timerGps.Stop();
                        timerGpsInit = false;
                    }
                });
            }
            else
            {
                if (!CRM_GPS.GPS_ativo || CRM_GPS.coordenadas == null)
                {
                    if (!abriuAvisoGps)
                    {
                        abreConfirmacao(Resource.String.gps, Resource.String.msg_ativar_gps, null, null, false, false);
                        abriuAvisoGps = true;
                    }
                    if (!timerGpsInit)
                    {
                        if (timerGps == null)
                        {
                            timerGps = new System.Timers.Timer();
                            timerGps.Interval = 5000;
                            timerGps.Elapsed += (s1, e1) =>
                            {
                                TimerGps_Elapsed(s1, e1, "CAPTURAR_CROQUI");
                            };
                        }
                        timerGps.Start();
                        timerGpsInit = true;
                    }

                    RunOnUiThread(() =>
                    {
                        SetProgressBarIndeterminateVisibility(true);
                    });
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Registers this activity with CRM_GPS each time it comes to the foreground.
            CRM_GPS.SetControles(this);
        }

        /// <summary>
        /// A running GPS capture must be cancelled first. Leaving with property or date changes
        /// offers to save. Only property and date changes are checked, so edits to link fields
        /// alone leave without a prompt. When the user chooses to save, the screen closes whatever
        /// salvar returns.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ovPB_Latitude.Visibility == ViewStates.Visible)
            {
                abreConfirmacao(Resource.String.alerta, GetString(Resource.String.msg_GPS_localizacao_CRM_cancelar),
                    (e, a) =>
                    {
                        ovPB_Latitude.Visibility = ViewStates.Gone;
                        OnBackPressed();
                    },
                    null, false, false);
                return;
            }
            if (alterouPropriedade() || alterouDataTermino())
            {
                abreConfirmacao(Resource.String.aviso, string.Format(GetString(Resource.String.msg_sair_salvar), GetString(Resource.String.CameraModuleActivity_Propriedade)), (s, a) =>
                {
                    salvar();
                    base.OnBackPressed();
                }, (s, a) =>
                {
                    base.OnBackPressed();
                }
                );
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public void SalvarUsinaa()
        {


        }
        /// <summary>
        /// Shown when the user may consult potential herd inspections.
        /// </summary>
        bool GetPermissaoPropriedadeRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHOPOTENCIAL_ME_CONSULTAR, null))
                return true;
            return false;
        }
        /// <summary>
        /// The dairy herd menu appears when any one of seven consult, insert, change or delete
        /// permissions is granted.
        /// </summary>
        bool GetPermissaoPropriedadeRebanho()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ME_CONSULTAR, null))
                return true;
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ME_INSERIR, null))
                return true;
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ME_ALTERAR, null))
                return true;
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ME_EXCLUIR, null))
                return true;
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ACHO_INSERIR, null))
                return true;
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ACHO_ALTERAR, null))
                return true;
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.PROPRIEDADEREBANHO_ACHO_EXCLUIR, null))
                return true;
            return false;

        }


        /// <summary>
        /// Uses the partner id held when it runs; OnCreate calls it with the id from the intent.
        /// </summary>
        private bool PossuiTipoUsina()
        {
            return arquitetura.repository.propriedade.PropriedadeRepository.Instance.PossuiTipoUsina(parceiro.idParceiro);
        }

        private void ovIV_CaptarLocalizacao_Click(object sender, EventArgs e)
        {
            AtualizarCoordenadas();
        }

        /// <summary>
        /// Coordinate strings with dot separators. The first three come from GPS or the saved
        /// property and are what salvar writes. The capture pair is only for croqui proximity.
        /// </summary>
        private string latitude, longitude, altitude, latitudeCaptura, longitudeCaptura;
        /// <summary>
        /// Keeps at most x characters. Example: "-23.55051999" (12 characters) with x = 11 gives
        /// "-23.5505199".
        /// </summary>
        public string ToXCharacters(string value, int x)
        {
            if (value.Length <= x) return value;
            return value.Substring(0, x);
        }
        /// <summary>
        /// After confirmation, the route target is chosen in order: the coordinates on the form,
        /// then the location's stored coordinates (a lone "." counts as missing), then the
        /// location's address. With no location at all, an error toast is shown.
        /// </summary>
        private void ovIV_Rota_Click(object sender, EventArgs e)
        {
            abreConfirmacao(Resource.String.aviso, GetString(Resource.String.confirmaRota), async (s, a) =>
            {
                string coordenadasPropriedade = ovTXT_Latitude.Text;
                string coordenadasLat2 = ovTXT_Longitude.Text;
                string label = GetString(Resource.String.parceiro) + ": " + parceiro.descricao;

                if (!string.IsNullOrEmpty(coordenadasPropriedade) && !string.IsNullOrEmpty(coordenadasLat2))
                {
                    string coordenadas = ToXCharacters(coordenadasPropriedade, 11) + "," + ToXCharacters(coordenadasLat2, 11);
                    ChamaRota(label, coordenadas);
                }
                else if (this.local != null)
                {
                    var localRota = await this.localDAO.GetPorIDAsync(this.local.idLocal);
                    if (!string.IsNullOrEmpty(localRota.latitude) && !string.IsNullOrEmpty(localRota.longitude) && localRota.latitude != "." && localRota.longitude != ".")
                    {
                        string coordenadas = ToXCharacters(localRota.latitude, 11) + "," + ToXCharacters(localRota.longitude, 11);
                        ChamaRota(label, coordenadas);
                    }
                    else
                    {
                        // Each part is preceded by ", " only when it is non-empty. Example:
                        // address "Rua A", empty district, city "X", state "PR" and empty postal
                        // code give "Rua A, X, PR".
                        string endereco = ((string.IsNullOrEmpty(localRota.endereco)) ? "" : localRota.endereco) +
                        (string.IsNullOrEmpty(localRota.bairro) ? "" : ", ") + localRota.bairro +
                        (string.IsNullOrEmpty(localRota.cidadeDescricao) ? "" : ", ") + localRota.cidadeDescricao +
                        (string.IsNullOrEmpty(localRota.siglaUF) ? "" : ", ") + localRota.siglaUF +
                        (string.IsNullOrEmpty(localRota.cep) ? "" : ", ") + localRota.cep;
                        ChamaRota(label, string.Empty, endereco);
                    }
                }
                else
                {
                    Toast.MakeText(this, this.GetString(Resource.String.erro_local), ToastLength.Long).Show();
                }
            }, null, false, false);
        }

        /// <summary>
        /// Opens the property map only when both coordinate fields are filled, sending them with
        /// dot separators.
        /// </summary>
        private void ovIV_Mapa_Click(object sender, EventArgs e)
        {
            abreConfirmacao(Resource.String.aviso, GetString(Resource.String.confirm_Mapa), (s, a) =>
            {
                var latitude = ovTXT_Latitude.Text;
                var longitude = ovTXT_Longitude.Text;
                if (string.IsNullOrEmpty(latitude) || string.IsNullOrEmpty(longitude))
                {
                    Toast.MakeText(this, GetString(Resource.String.mapaNao), ToastLength.Long).Show();
                    return;
                }
                var intent = new Intent(this, typeof(VisualizarPropriedadeMapsActivity));
                intent.PutExtra("latitude", latitude.Replace(",", "."));
                intent.PutExtra("longitude", longitude.Replace(",", "."));
                StartActivity(intent);
            }, null, false, false);
        }

        /// <summary>
        /// Builds an Android geo URI and opens it with ACTION_VIEW. Coordinates "-23.55,-46.63"
        /// with label L give "geo:-23.55,-46.63?q=-23.55,-46.63(L)?z=14". An address gives
        /// "geo:0,0?q=" plus the text without accents and with spaces as "+". Without coordinates
        /// and with an address of one character or less, a toast is shown instead.
        /// </summary>
        private void ChamaRota(string sLabelRota = "", string coordenadas = "", string endereco = "")
        {
            if (string.IsNullOrEmpty(coordenadas))
            {
                if (string.IsNullOrEmpty(endereco) || endereco.Length <= 1)
                {
                    Toast.MakeText(this, this.GetString(Resource.String.erro_local), ToastLength.Long).Show();
                    return;
                }
            }

            Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("geo:" + (!string.IsNullOrEmpty(coordenadas) ? coordenadas + "?q=" + coordenadas + "(" + sLabelRota + ")?z=14" : "0,0?q=" + DroidUtils.RemoveAccents(endereco).Replace(" ", "+")));
            StartActivity(new Intent(Intent.ActionView, gmmIntentUri));
        }
        /// <summary>
        /// Applies a display setting to a field: "0" shows it as optional, "1" shows it and
        /// requires it only while enabled, and "2" hides it and drops the requirement. Any other
        /// value leaves the field unchanged.
        /// </summary>
        private void AjustaCampo(TextView ovLBL, CustomFormEditText ovTXT, LinearLayout ovLL, string keyExibicao)
        {
            switch (keyExibicao)
            {
                case "0":
                    ovLL.Visibility = ViewStates.Visible;
                    ovTXT.attr_isRequired = false;
                    break;
                case "1":
                    ovLL.Visibility = ViewStates.Visible;
                    if (ovTXT.Enabled)
                        ovTXT.attr_isRequired = true;
                    break;
                case "2":
                    ovLL.Visibility = ViewStates.Gone;
                    ovTXT.attr_isRequired = false;
                    break;
            }
        }

        /// <summary>
        /// Moves the chosen croqui onto the property after confirmation. It checks that enough
        /// local ids remain and that the new polygon does not overlap polygons already on the
        /// property. Then, in one transaction, it saves the points as property points and removes
        /// the croqui's user links, points and area. Any failure rolls back and the message is
        /// shown.
        /// </summary>
        private async void VincularCroquiSelecionado(object s1, AdapterView.ItemClickEventArgs e1, Action FecharModal)
        {
            Croquiarea croqui = ObjectTypeHelper.Cast<Croquiarea>(e1.Parent.GetItemAtPosition(e1.Position));
            var desejaVincular = await abreConfirmacaoAsync(
                Resource.String.aviso, TZ.MSG_DESEJAVINCULARESTECROQUICOMESTAPROPRIEDADE());
            if (desejaVincular)
            {
                var tpd = new TransparentProgressDialog(this, Resource.Drawable.animated_progress);
                tpd.Show();
                try
                {
                    // Each point needs an id from the local range, plus a margin of 20. Example:
                    // 35 points with 50 ids left gives 55 > 50, so the user is asked to sync for a
                    // new range. The finally block still dismisses the dialog.
                    if (croqui.Pontos.Count + 20 >  DralaTraController.Instance.GetNumeroIDsSmart())
                    {
                        DCUtils.MostraMensagem("Sequencia do ID fora da faixa. Favor realizar uma nova sincronização para receber uma nova faixa de IDs.", DCMessagePosition.Bottom);
                        return;
                    }
                    bool PossuiIntersection = false;
                    // The property's existing polygons, each a list of points; a null result
                    // counts as none. If any exist, the user must confirm adding another.
                    var listCroquisDaPropriedade = (await new PropriedadePontoBO(null).GetListPorIdProrpriedadePoligonosAsync(RegraPropriedade.propriedade.idPropriedade)) ?? new List<List<PropriedadePonto>>();

                    if (listCroquisDaPropriedade.Any())
                    {
                        var desejaVincularAListaExistente = await abreConfirmacaoAsync(
                            Resource.String.aviso, TZ.MSG_PROPRIEDADEJAPOSSUICROQUIVINCULADODESEJAPROSSEGUIR());
                        if (desejaVincularAListaExistente == false)
                        {
                            return;
                        }

                        foreach (var lCroquisExistente in listCroquisDaPropriedade)
                        {
                            var listExistenteLatLongMaps = lCroquisExistente.ConvertAll(
                                x => new LatLngMaps(
                                    double.Parse(x.Latitude, CultureInfo.InvariantCulture),
                                    double.Parse(x.Longitude, CultureInfo.InvariantCulture),
                                    x.PontoInicio == (decimal)1)).ToList();

                            foreach (var pontoNovo in croqui.Pontos)
                            {
                                // Overlap is found when any new point lies inside an existing
                                // polygon.
                                PossuiIntersection = PolyUtil.ContainsLocation(
                                    new LatLngMaps(double.Parse(pontoNovo.Latitude,CultureInfo.InvariantCulture),double.Parse(pontoNovo.Longitude, CultureInfo.InvariantCulture)),
                                    listExistenteLatLongMaps, true);
                                if (PossuiIntersection) break;
                            }
                            //Tive que fazer o for para verificar a parte inversa do contains 
                            //(um poligono dentro do outro), pois o PolyUtil estava com o calculo incorreto
                            if (PossuiIntersection) break;
                            foreach (var pontoExistente in listExistenteLatLongMaps)
                            {
                                PossuiIntersection = PolyUtil.ContainsLocation(
                                    pontoExistente,
                                    croqui.Pontos.ConvertAll(
                                        x => new LatLngMaps(
                                            double.Parse(x.Latitude, CultureInfo.InvariantCulture),
                                            double.Parse(x.Longitude, CultureInfo.InvariantCulture),
                                            x.Pontoinicio == (decimal)1)).ToList(), true);
                                if (PossuiIntersection) break;
                            }
                            if (PossuiIntersection) break;
                        }

                        if (PossuiIntersection)
                        {
                            DroidUtils.MostraMensagem(TZ.MSG_AREAS_SOBREPOSTAS_ERRO());
                            tpd.Dismiss();
                            return;
                        }
                    }
                    // Every write from here to Commit shares one transaction, so a failure in any
                    // step rolls all of them back. The exception is then rethrown to the outer
                    // catch, which shows its message.
                    using (ITransactionDB TransactionDB = Contexto.Util.TransactionDBNewInstance())
                        try
                        {
                            var idusuario = Contexto.Instance.IDUsuario;
                            var poligono = (croqui.Pontos.ConvertAll(
                                  ponto =>
                                  {
                                      // Each croqui point becomes a property point that keeps
                                      // altitude, order and start flag, with the croqui's
                                      // description and note, the current user and the property
                                      // id.
                                      return new PropriedadePonto()
                                      {
                                          Altitude = ponto.Altitude,
                                          Ordem = ponto.Ordem,
                                          PontoInicio = ponto.Pontoinicio,
                                          Descricao = croqui.Descricao.ParseASCII_TO_UTF8(),
                                          Observacao = croqui.Observacao,
                                          Latitude = ponto.Latitude,
                                          Longitude = ponto.Longitude,
                                          IDUsuario = idusuario,
                                          IDPropriedadePonto = -1,
                                          IDPropriedade = RegraPropriedade.propriedade.idPropriedade,
                                      };
                                  }
                              )) ?? new List<PropriedadePonto>();
                            List<List<PropriedadePonto>> listPontos = new List<List<PropriedadePonto>>();
                            // Lists longer than 40 points are split into chunks of 40. All chunks
                            // are still saved one point at a time inside the same transaction.
                            if(poligono.Count > 40)
                            {
                                listPontos = poligono.Chunck(40);
                            }
                            else
                            {
                                listPontos.Add(poligono);
                            }
                            TransactionDB.BeginTransaction();

                            PropriedadePontoBO PropriedadePontoBO = new PropriedadePontoBO(TransactionDB);
                            foreach (var itema in listPontos)
                            {
                                foreach (var item in itema)
                                {
                                    await PropriedadePontoBO.SalvarAsync(item);
                                }
                            }

                            // After the points are copied, the croqui's user links, its points and
                            // the croqui area itself are removed, so it no longer appears as an
                            // unlinked croqui.
                            CroquiAreaUsuarioBO CroquiAreaUsuarioBO = new CroquiAreaUsuarioBO(TransactionDB);
                            var CroquiAreaUsuarios = (await CroquiAreaUsuarioBO.GetListByIDCroquiAreaAsync(croqui.idcroquiarea)) ?? new List<CroquiAreaUsuario>();
                            if (CroquiAreaUsuarios.Any())
                            {
                                CroquiAreaUsuarios.ForEach((cua) =>
                                    CroquiAreaUsuarioBO.Remover(cua.IDCroquiAreaUsuario)
                                );
                            }

                            CroquiAreaPontoBO CroquiAreaPontoBO = new CroquiAreaPontoBO(TransactionDB);
                            croqui.Pontos.ForEach(x =>CroquiAreaPontoBO.Remover(x.idcroquiareaponto));

                            new CroquiAreaBO(TransactionDB).Remover(croqui.idcroquiarea, false);

                            TransactionDB.Commit();
                            // Closes the selector and reloads the croqui list of the property
                            // consult screen after the commit.
                            FecharModal();
                            ConsultaPropriedadeActivity.BuscaCroquis();
                        }
                        catch (Exception ex)
                        {
                            TransactionDB.Rollback();
                            throw ex;
                        }

                    // Reached only when the transaction committed, since any failure inside it is
                    // rethrown to the catch below.
                    DroidUtils.MostraMensagem(TZ.MSG_CROQUIVINCULADOCOMSUCESSO());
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
}
