/*
 * Drives the Android screen where a harvest record is entered or edited for a visit. OnCreate
 * reads the ids from the intent, loads the harvest display settings into the static Configuracoes
 * dictionary, decides read-only mode and starts Inicializa. Inicializa fills the form either from
 * a stored harvest or, inside a workflow, from the workflow's season, property and plot. Selector
 * click handlers set the shared fields safraSelecionado, propriedadeSelecionado,
 * planoCultivoSelecionado, TalhaoFisicoSelecionado and VariedadeSelecionada; season, property and
 * plot picks clear the selections that depend on them and reload suggested areas. The three decade
 * fields are clamped on focus loss and drive the area-to-harvest value, and menu items save
 * through SalvarAsync, while ValidaColheita runs ordered checks and AssociaValoresCampos copies
 * the form and decade values into colheita. A PDF report of a stored harvest, with its images, can
 * be built on a separate thread and opened.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.colheita;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.cultura;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.plantiocolheitaplanosafra;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.exception;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Drarator.Commom;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;


namespace com.pelnedex.crm.activities.colheita
{
    [Activity(Label = "ColheitaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public partial class ColheitaActivity : CRMActivity
    {
        /// <summary>
        /// The harvest being shown. It stays null in insert mode until AssociaValoresCampos creates
        /// one with novo set to true; Inicializa replaces it with the stored record in edit mode.
        /// OnBackPressed, ValidaImagens, AlterouRegistro and the menu handlers all read it, and the
        /// image and productivity menu paths read colheita.idColheita.Value after a successful
        /// save.
        /// </summary>
        private global::com.pelnedex.crm.domain.colheita.Colheita colheita;
        /// <summary>
        /// Selected season. It is set by the season selector, by Inicializa from the stored
        /// harvest's idSafra, or by the workflow path from the workflow's season.
        /// AssociaValoresCampos and ValidaColheita read its members directly, so a season must be
        /// chosen before a save reaches them.
        /// </summary>
        private global::com.pelnedex.crm.domain.safra.Safra safraSelecionado;
        /// <summary>
        /// Selected property link. Most lookups key on its idVinculoImobiliario, while decade
        /// lookups and area checks use idPropriedade. In edit mode InicializaSeletores replaces it
        /// with a new object carrying only the two ids and the description.
        /// </summary>
        private global::com.pelnedex.crm.domain.vinculoimobiliario.VinculoImobiliario propriedadeSelecionado;
        /// <summary>
        /// Selected cultivation plan. While it is set, the plot and variety fields are locked and
        /// the variety comes from the plan; its idPlanoPlantio is saved as colheita.idPlanoCultivo.
        /// </summary>
        private global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio planoCultivoSelecionado;
        /// <summary>
        /// Stand for the complement record; SalvarPlantioColheitaComplemento writes its idStand,
        /// and in edit mode InicializaSeletores rebuilds it from plantioColheitaComplemento.
        /// </summary>
        private global::com.pelnedex.crm.domain.stand.Stand standSelecionado;
        /// <summary>
        /// Each repository is taken from its static Instance property when the activity object is
        /// constructed.
        /// </summary>
        private PlantioColheitaRepository colheitaRep = PlantioColheitaRepository.Instance;
        private SafraRepository safraRep = SafraRepository.Instance;
        private VinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRepository.Instance;
        private PlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;
        private AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        /// <summary>
        /// Partner id from the intent extra idParceiro; 0 means none was passed. Inicializa then
        /// takes it from the stored harvest, and the workflow path always overwrites it with the
        /// workflow's partner. AssociaValoresCampos copies it onto the harvest.
        /// </summary>
        private long IDParceiro;
        /// <summary>
        /// Visit id from the intent extra idAtendimento; 0 means none was passed, in which case
        /// Inicializa or AssociaValoresCampos takes it from the harvest.
        /// </summary>
        private long IDAtendimento;

        /// <summary>
        /// Evaluated when the activity object is constructed, from the static
        /// RegraAtendimento.atendimento, so that visit must already be set. True when retroactive
        /// editing is not allowed, and OnCreate can also turn it on for an existing harvest. It
        /// hides the save, delete, report and productivity menu items and is passed to the
        /// validation setup.
        /// </summary>
        private bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Id of the harvest being edited, or null in insert mode; menu visibility,
        /// AtualizaVariaveisDoPlanoSafra and the workflow-link checks all branch on it.
        /// </summary>
        private long? IDColheita;
        /// <summary>
        /// Planting id from the intent, or null; only ControlaColheitaPorFluxoDeAtividade reads it,
        /// to take the plot and variety from that planting.
        /// </summary>
        private long? IDPlantio;

        private bool planoSafraEmProcessamento;
        /// <summary>
        /// True only when the branch parameter ASSISTTEC_REQUER_PROPRIEDADE is the text "1"; it
        /// sets the property field's required flag.
        /// </summary>
        private bool requerPropriedade;
        /// <summary>
        /// Selected variety and physical plot. Code that builds lookup keys turns a null selection
        /// into -1.
        /// </summary>
        private CRM.Entidades.entidades.Variedade VariedadeSelecionada;
        private CRM.Entidades.entidades.Talhaofisico TalhaoFisicoSelecionado;
        /// <summary>
        /// Extra stand and plants-per-metre data of the harvest. PreenchePlantioColheitaComplemento
        /// loads it by the harvest's IDPlantioColheitaComplemento, and
        /// SalvarPlantioColheitaComplemento replaces it with a new object before saving.
        /// </summary>
        private PlantioColheitaComplemento plantioColheitaComplemento;
        /// <summary>
        /// Workflow id from the intent; -1 means the harvest is entered outside any workflow. In
        /// that case the workflow-link check runs on selection and the visit id is copied to the
        /// harvest.
        /// </summary>
        private long IDFluxoDeAtividadeAcompanhamento = -1;
        private long IDFluxoDeAtividadeEtapa;
        /// <summary>
        /// Workflow object shared through the static FluxoDeAtividadeAcompanhamentoController when
        /// one is set there; otherwise OnCreate or ControlaColheitaPorFluxoDeAtividade loads it.
        /// </summary>
        private FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento;
        /// <summary>
        /// Harvest display settings, keyed by DCConfiguracao names. It is static so the static
        /// AjustaCampo can read it, and OnCreate reloads it for each new screen. Reads use the
        /// Dictionary indexer, which throws KeyNotFoundException for an absent key; the ?? "0"
        /// fallbacks only cover null values.
        /// </summary>
        public static Dictionary<string, string> Configuracoes;
        private TalhaoFisicoBO TalhaoFisicoBO = new TalhaoFisicoBO();
        private VariedadeBO VariedadeBO = new VariedadeBO();
        /// <summary>
        /// Thread that builds and opens the report; GerarSOLMERA refuses a new report while this
        /// one is alive.
        /// </summary>
        private Thread ThreadRelatorio;
        private PlantioColheitaBO PlantioColheitaBO = new PlantioColheitaBO();
        /// <summary>
        /// Set to false by the save menu item and to true by the image menu item just before
        /// SalvarAsync is called.
        /// </summary>
        private bool adicionandoImagem;
        private bool insercao;
        /// <summary>
        /// Loaded in OnCreate. When true, the property selector is limited to the visit's place.
        /// </summary>
        private bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        /// <summary>
        /// Decade configurators. AssociaValoresDecendios pairs them with the three decade fields by
        /// their position in this list, so it starts empty and its order matters.
        /// </summary>
        private List<ConfiguradorColheitaDecendio> ConfiguradorColheitaDecendioList = new List<ConfiguradorColheitaDecendio>();
        /// <summary>
        /// Stored decade rows of the harvest. PreencheDecendios loads them, and
        /// AssociaValoresDecendios updates their values in place or appends rows with
        /// IDColheitaDecendio -1.
        /// </summary>
        private List<ColheitaDecendio> ColheitaDecendioList = new List<ColheitaDecendio>();
        /// <summary>
        /// Set to true by AjustaCampoProducaototal when the production field is locked; nothing
        /// here sets it back. AtualizaProducao only writes production while it is true.
        /// </summary>
        private bool CalculaProducaoTotal;
        private CulturaRepository culturaRep = CulturaRepository.Instance;
        /// <summary>
        /// 1 for a perennial crop, 0 otherwise. It is set on each season pick, on each validation
        /// and by the workflow path, and it chooses between inspection-based and planting-based
        /// variety lists and checks.
        /// </summary>
        private int culturaPerene;
        private List<CRM.Entidades.entidades.Variedade> listSelectorVariedade;
        private List<CRM.Entidades.entidades.Talhaofisico> listSelectorTalhaoFisico;
        private List<global::com.pelnedex.crm.domain.safra.Safra> listSelectorSafra;
        private List<global::com.pelnedex.crm.domain.vinculoimobiliario.VinculoImobiliario> listSelectorPropriedade;
        private List<global::com.pelnedex.crm.domain.stand.Stand> listSeletorStand;
        private List<CRM.Entidades.entidades.Variedade> listVariedadeSelecionada;
        /// <summary>
        /// Value of each decade field before its latest text change, indexed 0 to 2 for decades 1
        /// to 3. The three nulls mean nothing has been recorded yet, and a null never equals a
        /// number in the focus check.
        /// </summary>
        private List<decimal?> DecendioOldValues = new List<decimal?>() { null, null, null };
        private FluxoDeAtividadeAcompanhamentoAtividadeBO fluxoDeAtividadeAcompanhamentoAtividadeBO = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
        private FluxoDeAtividadeAcompanhamentoBO fluxoDeAtividadeAcompanhamentoBO = new FluxoDeAtividadeAcompanhamentoBO();
        private FluxoDeAtividadeAcompanhamentoHistoricoBO fluxoDeAtividadeAcompanhamentoHistoricoBO = new FluxoDeAtividadeAcompanhamentoHistoricoBO();
        /// <summary>
        /// Plan choices. Season and property picks set it to null, and the plan click rebuilds it
        /// on every use.
        /// </summary>
        private List<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio> listSelectorPlanoCultivo = new List<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio>();
        /// <summary>
        /// Computed on every access, so it follows the current partner nomenclature; it is used in
        /// the workflow question and as the partner label of the report.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro));
        /// <summary>
        /// Area unit description and productivity unit symbol, read once when the activity object
        /// is constructed. They replace the MEDIDA_AREA and MEDIDA_PRODUTIVIDADE label
        /// placeholders, and the area unit description is copied onto each saved harvest.
        /// </summary>
        string descricaoUnidadeDeMedida = MobileContext.Instance.getUnidadeMedidaAreaConfig(null);
        string siglaUnidadeDeMedidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;

        /// <summary>
        /// Each view property calls FindViewById on every access, so it returns null until
        /// SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        private EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.ovTXT_Safra);
        private LinearLayout ovLL_Stand => FindViewById<LinearLayout>(Resource.Id.ovLL_Stand);
        private TextView ovLBL_Stand => FindViewById<TextView>(Resource.Id.ovLBL_Stand);
        private CustomFormEditText ovTXT_Stand => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Stand);
        private CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
        private LinearLayout ovLL_PlanoCultivo => FindViewById<LinearLayout>(Resource.Id.ovLL_PlanoCultivo);
        private TextView ovLBL_PlanoCultivo => FindViewById<TextView>(Resource.Id.ovLBL_PlanoCultivo);
        private CustomFormEditText ovTXT_PlanoCultivo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PlanoCultivo);
        private LinearLayout ovLL_DataInicial => FindViewById<LinearLayout>(Resource.Id.ovLL_DataInicial);
        private TextView ovLBL_DataInicial => FindViewById<TextView>(Resource.Id.ovLBL_DataInicial);
        private CustomFormEditText ovTXT_DataInicial => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicial);
        private LinearLayout ovLL_DataFinal => FindViewById<LinearLayout>(Resource.Id.ovLL_DataFinal);
        private TextView ovLBL_DataFinal => FindViewById<TextView>(Resource.Id.ovLBL_DataFinal);
        private CustomFormEditText ovTXT_DataFinal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFinal);
        private EditText ovTXT_Plano => FindViewById<EditText>(Resource.Id.ovTXT_Plano);
        private EditText ovTXT_Area => FindViewById<EditText>(Resource.Id.ovTXT_Area);
        /// <summary>
        /// ovTXT_Producao and ovTXT_ProducaoTotal look up the same view id, so enabling or locking
        /// it through one is seen through the other. The production focus handler tests
        /// ovTXT_ProducaoTotal.Enabled and then AtualizaProducao writes through ovTXT_Producao.
        /// </summary>
        private EditText ovTXT_Producao => FindViewById<EditText>(Resource.Id.ovTXT_Producao);
        private LinearLayout ovLL_Observacao => FindViewById<LinearLayout>(Resource.Id.ovLL_Observacao);
        private TextView ovLBL_Observacao => FindViewById<TextView>(Resource.Id.ovLBL_Observacao);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        private LinearLayout ovLL_PlantasPorMetro => FindViewById<LinearLayout>(Resource.Id.ovLL_PlantasPorMetro);
        private TextView ovLBL_PlantasPorMetro => FindViewById<TextView>(Resource.Id.ovLBL_PlantasPorMetro);
        private CustomFormEditText ovTXT_PlantasPorMetro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PlantasPorMetro);
        private TextView ovTV_Plano => FindViewById<TextView>(Resource.Id.ovTV_Plano);
        private LinearLayout ovLL_AreaColhida => FindViewById<LinearLayout>(Resource.Id.ovLL_AreaColhida);
        private TextView ovTV_AreaColhida => FindViewById<TextView>(Resource.Id.ovTV_AreaColhida);
        private TextView ovTV_ProducaoTotal => FindViewById<TextView>(Resource.Id.ovTV_ProducaoTotal);
        private LinearLayout ovLL_TalhaoFisico => FindViewById<LinearLayout>(Resource.Id.ovLL_TalhaoFisico);
        private TextView ovLBL_TalhaoFisico => FindViewById<TextView>(Resource.Id.ovLBL_TalhaoFisico);
        private CustomFormEditText ovTXT_TalhaoFisico => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TalhaoFisico);
        private CustomFormEditText ovTXT_Variedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Variedade);
        private LinearLayout ovLL_ProdutividadeColhida => FindViewById<LinearLayout>(Resource.Id.ovLL_ProdutividadeColhida);
        private TextView ovLBL_ProdutividadeColhida => FindViewById<TextView>(Resource.Id.ovLBL_ProdutividadeColhida);
        private CustomFormEditText ovTXT_Produtividade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produtividade);
        private LinearLayout ovLL_ProducaoTotal => FindViewById<LinearLayout>(Resource.Id.ovLL_ProducaoTotal);
        private CustomFormEditText ovTXT_ProducaoTotal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Producao);
        /// <summary>
        /// Decade rows, labels and fields for decades 1 to 3; the fields are the ones the focus
        /// handlers clamp and PreencheDecendios fills by Tag.
        /// </summary>
        private TableRow ovTR_Decendio1 => FindViewById<TableRow>(Resource.Id.ovTR_Decendio1);
        private TableRow ovTR_Decendio2 => FindViewById<TableRow>(Resource.Id.ovTR_Decendio2);
        private TableRow ovTR_Decendio3 => FindViewById<TableRow>(Resource.Id.ovTR_Decendio3);
        private TextView ovLBL_Decendio1 => FindViewById<TextView>(Resource.Id.ovLBL_Decendio1);
        private TextView ovLBL_Decendio2 => FindViewById<TextView>(Resource.Id.ovLBL_Decendio2);
        private TextView ovLBL_Decendio3 => FindViewById<TextView>(Resource.Id.ovLBL_Decendio3);
        private CustomFormEditText ovTXT_Decendio1 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Decendio1);
        private CustomFormEditText ovTXT_Decendio2 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Decendio2);
        private CustomFormEditText ovTXT_Decendio3 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Decendio3);
        /// <summary>
        /// Area-to-harvest block: calcularAreaAColher computes the area field, and
        /// ajustaCamposAcolher shows or hides the delivery and productivity fields by their
        /// settings.
        /// </summary>
        private LinearLayout ovLL_AreaAColher => FindViewById<LinearLayout>(Resource.Id.ovLL_AreaAColher);
        private LinearLayout ovLL_ProdutividadeAreaAColher => FindViewById<LinearLayout>(Resource.Id.ovLL_ProdutividadeAreaAColher);
        private LinearLayout ovLL_EntregaAreaAColher => FindViewById<LinearLayout>(Resource.Id.ovLL_EntregaAreaAColher);
        private TextView ovLBL_AreaAColher => FindViewById<TextView>(Resource.Id.ovLBL_AreaAColher);
        private TextView ovLBL_ProdutividadeAreaAColher => FindViewById<TextView>(Resource.Id.ovLBL_ProdutividadeAreaAColher);
        private TextView ovLBL_EntregaAreaAColher => FindViewById<TextView>(Resource.Id.ovLBL_EntregaAreaAColher);
        private CustomFormEditText ovTXT_AreaAColher => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaAColher);
        private CustomFormEditText ovTXT_ProdutividadeAreaAColher => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadeAreaAColher);
        private CustomFormEditText ovTXT_EntregaAreaAColher => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_EntregaAreaAColher);

        public ColheitaActivity() : base(Resource.String.Colheita, "", false, false) { }

        /// <summary>
        /// Sets up the screen in a fixed order: intent ids, harvest settings, read-only decision,
        /// property and place settings, validation setup, label units, loading of the record, field
        /// visibility and event wiring. Because it is async void, once an await actually suspends,
        /// Android continues the lifecycle and the remaining lines run later on the UI thread.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When the base class reports the activity as closing, nothing is set up.
            if (FechandoActivity()) { return; };
            // The layout must be set before any ov* view property is read below.
            SetContentView(Resource.Layout.activity_parceiroColheita_lancamento);
            adicionandoImagem = false;
            // A zero or -1 id both mean "no harvest passed", so the screen opens in insert mode;
            // IDColheita.HasValue is the single test for edit mode everywhere below.
            IDColheita = Intent.GetLongExtra("idColheita", 0);
            if (IDColheita == -1 || IDColheita == 0) IDColheita = null;
            // Both workflow extras default to -1 when absent, the same value used throughout as
            // "no workflow".
            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);
            // -1 is the "no planting" sentinel for IDPlantio; it is turned into null so the flow
            // code can use IDPlantio ?? -1 when looking the planting up.
            IDPlantio = Intent.GetLongExtra("IDPlantio", -1);
            if (IDPlantio == -1) IDPlantio = null;
            // A missing partner or visit extra leaves 0, which later code reads as "take it from
            // the stored harvest".
            IDParceiro = Intent.GetLongExtra("idParceiro", 0);
            IDAtendimento = Intent.GetLongExtra("idAtendimento", 0);
            // Loaded before AjustaCampo or any other reader of the static dictionary runs; being
            // static, this also replaces the values any other instance sees.
            Configuracoes = PlantioColheitaBO.GetConfiguracoesColheita();
            // The controller's current workflow is reused when present, so no lookup is needed for
            // a harvest opened from a workflow.
            FluxoDeAtividadeAcompanhamento = FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento ?? null;

            // Only an editable existing harvest looks up its workflow; a deleted workflow
            // (Situacao Excluido) turns the whole screen read-only even when retroactive editing
            // is allowed.
            if (IDColheita.HasValue && !SomenteLeitura)
            {
                // The lookup uses the workflow id from the intent and, as activity key, the
                // harvest id with the harvest activity type.
                if (FluxoDeAtividadeAcompanhamento == null)
                    FluxoDeAtividadeAcompanhamento = await RecuperaFluxoDeAtividadeAcompanhamentoAsync(IDFluxoDeAtividadeAcompanhamento, new FluxoDeAtividadeAcompanhamentoAtividade()
                    {
                        Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA,
                        IDChave = IDColheita.Value
                    }, false);

                // Within this block SomenteLeitura was false, so the assignment can only switch
                // the screen to read-only.
                if (FluxoDeAtividadeAcompanhamento != null)
                    SomenteLeitura = FluxoDeAtividadeAcompanhamento?.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Excluido;
            }

            // The parameter is compared as text: only the exact value "1" makes the property
            // required, and a missing parameter falls back to "0".
            requerPropriedade = ("1").Equals(DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", Contexto.Instance.IDFilial, false) ?? "0");
            // The required flag is set before the validation setup below reads the form elements.
            ovTXT_Propriedade.attr_isRequired = requerPropriedade;
            // The result decides whether the property selector filters properties by the visit's
            // place.
            ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = await configuracaoDAO.GetConfiguracaoBoolAsync(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, "1");

            //Desabilitando campos
            CRMActivity.FormElements = el.ItensMenu(ovTBL_Parent, false, false);
            // Validation is prepared before labels are rewritten and before Inicializa runs, so
            // the read-only flag computed above must already be final here.
            fv.PrepareValidation(FormElements, SomenteLeitura, true);

            // Labels hold the placeholders MEDIDA_AREA and MEDIDA_PRODUTIVIDADE, which are
            // replaced with the configured area unit and productivity unit symbol.
            foreach (ItemForm item in FormElements)
            {
                // Both placeholders may appear in the same label, so the two checks are
                // independent.
                if (item.Label.Text.Contains("MEDIDA_AREA"))
                {
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", descricaoUnidadeDeMedida);
                }
                if (item.Label.Text.Contains("MEDIDA_PRODUTIVIDADE"))
                {
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", siglaUnidadeDeMedidaProdutividade);
                }
            }

            // Inicializa is async void and is not awaited, so the event wiring and the decade
            // lookup below can run before the stored harvest has been loaded.
            Inicializa();
            // Hides, shows and marks as required the configurable fields, and locks production
            // when its setting is "1".
            AjustaCampoConformeConfiguracoesDeColheita();

            //safra
            ovTXT_Safra.Click += ovTXT_Safra_Click;

            //propriedade
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;

            //produtividade
            ovTXT_PlanoCultivo.Click += ovTXT_PlanoCultivo_Click;

            //stand
            ovTXT_Stand.Click += ovTXT_Stand_Click;

            //variedade
            ovTXT_Variedade.Click += ovTXT_Variedade_Click;

            //talhao fisico
            ovTXT_TalhaoFisico.Click += ovTXT_TalhaoFisico_Click;

            //producao
            ovTXT_Produtividade.FocusChange += ovTXT_Produtividade_FocusChange;

            //decendios
            ovTXT_Decendio1.BeforeTextChanged += (object sender, TextChangedEventArgs e) => OvTXT_Decendio_TextChanged(sender, e, 1);
            // BeforeTextChanged records the value a decade field held before the edit, so the
            // focus handler can tell whether the user really changed it.
            ovTXT_Decendio2.BeforeTextChanged += (object sender, TextChangedEventArgs e) => OvTXT_Decendio_TextChanged(sender, e, 2);
            ovTXT_Decendio3.BeforeTextChanged += (object sender, TextChangedEventArgs e) => OvTXT_Decendio_TextChanged(sender, e, 3);
            // The decade focus handlers clamp the typed value and then recalculate the area to
            // harvest; the position argument 1..3 tells them which field raised the event.
            ovTXT_Decendio1.FocusChange += (object sender, View.FocusChangeEventArgs e) => OvTXT_DecendioFocusChange(sender, e, 1);
            ovTXT_Decendio2.FocusChange += (object sender, View.FocusChangeEventArgs e) => OvTXT_DecendioFocusChange(sender, e, 2);
            ovTXT_Decendio3.FocusChange += (object sender, View.FocusChangeEventArgs e) => OvTXT_DecendioFocusChange(sender, e, 3);
            // Leaving or entering the area field recomputes the area to harvest, since it is the
            // area minus the last decade.
            ovTXT_Area.FocusChange += OvTXT_CalcularAreaAColhe_FocusChange;

            //aba Quantidade a Colher
            ajustaCamposAcolher();
            // Decades are looked up by season and property only for a new harvest; an existing one
            // gets its decades from PreencheDecendios instead.
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                if (colheita == null || colheita.novo)
                {
                    BuscaDecendiosPorSafraEPropriedade(safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
                }
            }
            // When decades are shown, the harvested area is not typed in by hand, since the decade
            // values are checked against it.
            if ((Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_DECENDIO] ?? "0") == "1")
            {
                // Only the setting value "1" locks the area; a null value counts as "0".
                ovTXT_Area.Enabled = false;
            }

        }
        /// <summary>
        /// Runs for each decade field's BeforeTextChanged with its 1-based position; the field's
        /// text at that moment, as a decimal, becomes the old value compared on focus loss.
        /// </summary>
        void OvTXT_Decendio_TextChanged(object sender, TextChangedEventArgs e, int posicao)
        {
            // posicao is 1-based (1..3) and indexes the 0-based DecendioOldValues list.
            DecendioOldValues[posicao - 1] = ((TextView)sender).Text.ToDecimal();
        }
        /// <summary>
        /// Each decade value is an area harvested so far, so none may exceed the total harvested
        /// area; empty fields count as 0.
        /// </summary>
        bool ValidaDecendio()
        {
            // Empty fields become 0, so they never exceed the area. Example: area 80 with decades
            // 30, 90 and empty fails on 90; area 0 with every decade empty passes.
            List<decimal> areaDecendios = new List<decimal>();

            areaDecendios.Add(ovTXT_Decendio1.Text.ToDecimal().GetValueOrDefault());
            areaDecendios.Add(ovTXT_Decendio2.Text.ToDecimal().GetValueOrDefault());
            areaDecendios.Add(ovTXT_Decendio3.Text.ToDecimal().GetValueOrDefault());

            var valorColheita = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();

            if (areaDecendios.Any(d => d > valorColheita))
            {
                DroidUtils.MostraMensagem("Algum decêndio possui um valor maior que o da área, por favor verifique!", GravityFlags.Center);
                // Returning false stops ValidaColheita before production is recomputed or any
                // later check runs.
                return false;
            }
            return true;
        }
        /// <summary>
        /// When a decade field loses focus with a changed value, its value is clamped. It may not
        /// be lower than the previous decade or higher than the area, and the later fields are
        /// cleared. Example: area 100, decade 1 = 40, and 30 typed in decade 2 becomes 40.
        /// </summary>
        void OvTXT_DecendioFocusChange(object sender, View.FocusChangeEventArgs e, int posicao)
        {
            // All three decades are read at the start, so later checks use these values even after
            // a Text assignment below changes a field.
            List<decimal> areaDecendios = new List<decimal>();
            areaDecendios.Add(ovTXT_Decendio1.Text.ToDecimal().GetValueOrDefault());
            areaDecendios.Add(ovTXT_Decendio2.Text.ToDecimal().GetValueOrDefault());
            areaDecendios.Add(ovTXT_Decendio3.Text.ToDecimal().GetValueOrDefault());
            // Clamping happens only when focus leaves the field; gaining focus skips straight to
            // the recalculation.
            if (!e.HasFocus)
            {
                // Unchanged values are left alone, so just moving through a field does not clear
                // the decades after it.
                if (DecendioOldValues[posicao - 1] != areaDecendios[posicao - 1])
                {
                    // An empty area counts as 0 here.
                    var valorColheita = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
                    // Once a decade reaches the full area, the harvest is complete, so every
                    // decade after the first one equal to the area is emptied. Example: area 50
                    // with decades 50, 60, 70 leaves only the first.
                    if (areaDecendios.Any(d => d == valorColheita))
                    {
                        //apaga posicoes posteriores
                        var indice = areaDecendios.IndexOf(valorColheita) + 1;
                        // IndexOf gives the 0-based first match, and adding 1 turns it into the
                        // 1-based position GetDecendiosPosteriores takes; a match in decade 3
                        // gives 3 and clears nothing.
                        GetDecendiosPosteriores(indice).ForEach(item => item.Text = "");
                        // This return skips the area-to-harvest recalculation at the end of the
                        // method.
                        return;
                    }
                    else
                    {
                        // A changed decade makes the later ones stale, so they are cleared before
                        // the current value is clamped.
                        GetDecendiosPosteriores(posicao).ForEach(item => item.Text = "");
                        switch (posicao)
                        {
                            //decendio1
                            case 1:
                                // Decade 1 only has an upper bound. Example: area 100 and 120
                                // typed gives 100.
                                if (areaDecendios[posicao - 1] > valorColheita)
                                {
                                    (sender as EditText).Text = valorColheita.ToMetros();
                                }
                                break;

                            //decendio2
                            case 2:
                                // Decade 2 is first raised to decade 1 and then capped at the
                                // area. Both tests use the values read at the top, so when both
                                // fire, the area cap is written last. Example: decade 1 = 40 and
                                // 30 typed gives 40.
                                if (areaDecendios[0] > areaDecendios[posicao - 1])
                                {
                                    (sender as EditText).Text = areaDecendios[0].ToMetros();
                                }
                                if (areaDecendios[posicao - 1] > valorColheita)
                                {
                                    (sender as EditText).Text = valorColheita.ToMetros();
                                }
                                break;

                            //decendio3
                            case 3:
                                // Decade 3 is raised to decade 2, not decade 1, then capped at the
                                // area. Example: area 90, decade 2 = 60 and 95 typed gives 90.
                                if (areaDecendios[1] > areaDecendios[posicao - 1])
                                {
                                    (sender as EditText).Text = areaDecendios[1].ToMetros();
                                }
                                if (areaDecendios[posicao - 1] > valorColheita)
                                {
                                    (sender as EditText).Text = valorColheita.ToMetros();
                                }
                                break;
                        }
                    }
                }
            }
            // Runs on every focus change, gained or lost, so the "area to harvest" value always
            // follows the decade fields.
            OvTXT_CalcularAreaAColhe_FocusChange(sender, e);
        }
        /// <summary>
        /// Returns the decade fields after the given 1-based position. Position 3 or any other
        /// value returns an empty list.
        /// </summary>
        List<CustomFormEditText> GetDecendiosPosteriores(int posicao)
        {
            // Fields are returned in decade order: 2 and 3 for position 1, just 3 for position 2.
            List<CustomFormEditText> auxRet = new List<CustomFormEditText>();
            switch (posicao)
            {
                //decendio1
                case 1:
                    auxRet.AddRange(new List<CustomFormEditText> { ovTXT_Decendio2, ovTXT_Decendio3 });
                    break;

                //decendio2
                case 2:
                    auxRet.Add(ovTXT_Decendio3);
                    break;
                default:
                    break;
            }
            return auxRet;
        }

        /// <summary>
        /// Shared by the area field and, through OvTXT_DecendioFocusChange, the decade fields; it
        /// ignores its sender and event arguments.
        /// </summary>
        void OvTXT_CalcularAreaAColhe_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Area to harvest is the total area minus the last filled decade; see
            // calcularAreaAColher.
            calcularAreaAColher();
        }
        /// <summary>
        /// Builds the options menu from the current state, so visibility reflects SomenteLeitura
        /// and IDColheita as they are when Android asks for the menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // A closing activity gets no menu.
            if (FechandoActivity()) { return false; };
            MenuInflater.Inflate(Resource.Menu.activity_parceiroColheita_optionsmenu, menu);

            menu.FindItem(Resource.Id.menuItem_salvar).SetVisible(!SomenteLeitura);
            // Delete and report need a saved id, so both stay hidden while a new harvest is being
            // inserted.
            menu.FindItem(Resource.Id.menuItem_excluir).SetVisible(IDColheita != null && !SomenteLeitura);
            menu.FindItem(Resource.Id.menuItem_relatorio).SetVisible(IDColheita != null && !SomenteLeitura);
            // Setting value "1" shows the productivity test item; a missing value counts as "0".
            menu.FindItem(Resource.Id.menuItem_testeProdutividade).SetVisible((Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_ABAPRODUTIVIDADE] ?? "0") == "1" && !SomenteLeitura);
            // The image item follows the image setting; see AjustaMenuImagens.
            AjustaMenuImagens(menu.FindItem(Resource.Id.menuItem_imagem));
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Save, image and productivity items call SalvarAsync, whose callback receives a flag
        /// named salvou; the next step runs only when it is true. The progress dialog is created
        /// for every item but shown only on those save paths.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogHorizontal);
            switch (item.ItemId)
            {
                case Resource.Id.menuItem_salvar:
                    {
                        // Cleared here so this save is treated as a normal save, unlike the image
                        // path below, which sets it to true.
                        adicionandoImagem = false;
                        // When images are required, ValidaImagens fails for a harvest without
                        // stored images, including any unsaved one, so this item cannot save it;
                        // the image item below saves without this check.
                        if (ValidaImagens())
                        {
                            tpd.Show();
                            SalvarAsync(salvou =>
                            {
                                // The dialog is dismissed in the callback whether or not the save
                                // succeeded.
                                tpd.Dismiss();
                                if (salvou)
                                {
                                    this.Finish();
                                }
                            });
                        }
                        break;
                    }
                case Resource.Id.menuItem_excluir:
                    {
                        // The cancel handler is empty, so declining only closes the dialog.
                        abreConfirmacao(Resource.String.confirm, Resource.String.confirm_ExclusaoLiturgia, (s1, e1) =>
                        {
                            // The screen closes only when Excluir reports success.
                            if (Excluir()) { this.Finish(); }
                        }
                        , (s1, e1) =>
                        {
                        }, false, false);
                        break;
                    }
                case Resource.Id.menuItem_imagem:
                    {
                        adicionandoImagem = true;
                        tpd.Show();
                        // Images are keyed by harvest id, so the harvest is saved first; the image
                        // screen opens only when the save succeeds and an id exists.
                        SalvarAsync(
                            salvou =>
                            {
                                tpd.Dismiss();
                                if (salvou)
                                {
                                    Intent iConsultaCHI_Imagem = new Intent(this, typeof(ConsultaColheitaImagemActivity));
                                    // colheita.idColheita must hold a value after a successful
                                    // save, since .Value is read here.
                                    iConsultaCHI_Imagem.PutExtra("IDColheita", colheita.idColheita.Value);
                                    DroidUtils.AbreActivity(iConsultaCHI_Imagem, 0);
                                }
                            });
                        break;
                    }
                case Resource.Id.menuItem_relatorio:
                    {
                        // Reached only for a stored harvest, since the item is hidden while
                        // IDColheita is null.
                        GerarSOLMERA();

                        break;
                    }

                case Resource.Id.menuItem_testeProdutividade:
                    {
                        tpd.Show();

                        // The productivity screen needs a saved harvest with season, property and
                        // visit ids, so the record is saved before it opens.
                        SalvarAsync(
                            salvou =>
                            {
                                tpd.Dismiss();
                                if (salvou)
                                {
                                    // The productivity screen gets the harvest, season, property
                                    // and visit ids plus whether the harvest is new;
                                    // safraSelecionado, propriedadeSelecionado and
                                    // colheita.idAtendimento are all dereferenced here.
                                    Intent iConsultaCPT = new Intent(this, typeof(ConsultaColheitaProdutividadeActivity));
                                    iConsultaCPT.PutExtra("IDColheita", colheita.idColheita.Value);
                                    iConsultaCPT.PutExtra("IDSafra", safraSelecionado.idSafra);
                                    iConsultaCPT.PutExtra("IDPropriedade", propriedadeSelecionado.idPropriedade);
                                    iConsultaCPT.PutExtra("IDAtendimento", this.colheita.idAtendimento.Value);
                                    iConsultaCPT.PutExtra("NovaColheita", this.colheita.novo);
                                    DroidUtils.AbreActivity(iConsultaCPT, 0);
                                }
                            });
                        break;
                    }
            }
            // The base handler is called for every item, after any action has been started.
            return base.OnOptionsItemSelected(item);
        }


        /// <summary>
        /// Back has three outcomes: return to the main menu after a workflow redirect, plain back
        /// for a harvest without an id, or back only once the image rule passes.
        /// </summary>
        public override void OnBackPressed()
        {
            // When the user was sent here from the workflow screen, Back returns to the main menu
            // and resets the flag, so later screens do not think they are in that path.
            if (FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo)
            {
                Intent intent = new Intent(Application.Context, typeof(MenuPrincipalActivity));
                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                DroidUtils.AbreActivity(intent, 0);
                return;
            }

            // A harvest that was never loaded or saved has no images to check.
            if (colheita == null || colheita.idColheita == null)
            {
                base.OnBackPressed();
            }
            else
            {
                // A saved harvest cannot be left until it has the images the configuration
                // requires; ValidaImagens shows the message.
                if (ValidaImagens())
                    base.OnBackPressed();
                // The return keeps Back from doing anything else when the image check fails.
                return;
            }
        }
        /// <summary>
        /// Loads variety choices for the current plot, season and property, then opens the
        /// selector; choosing or clearing a variety reloads the suggested area.
        /// </summary>
        async void ovTXT_Variedade_Click(object sender, EventArgs e)
        {

            // -1 stands for "no plot", so the variety list is not limited to one plot.
            long IDTalhaoFisico = TalhaoFisicoSelecionado?.idtalhaofisico ?? -1;

            // Perennial crops list the varieties from inspections; other crops list them from
            // plantings. Both need a property.
            if (this.culturaPerene == 1 && propriedadeSelecionado != null)
            {
                // On the perennial path safraSelecionado is dereferenced without a null check.
                this.listSelectorVariedade = await this.VariedadeBO.GetVariedadesPorVistoriaAsync(IDTalhaoFisico, this.safraSelecionado.idSafra, this.propriedadeSelecionado.idVinculoImobiliario);
            }
            else
            if (propriedadeSelecionado != null)
            {
                // Planting-based list, read without await, unlike the inspection-based one above.
                this.listSelectorVariedade = this.VariedadeBO.GetVariedadesPorPlantio(IDTalhaoFisico, this.safraSelecionado.idSafra, this.propriedadeSelecionado.idVinculoImobiliario);
            }
            else
            {
                // Without a property the list is emptied and a message asks for the property.
                this.listSelectorVariedade = null;
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione_campo, GetString(Resource.String.TXT_PROPRIEDADE)), DCMessagePosition.CENTER);
            }

            // The selector opens on every path, including the one above where the list was set to
            // null.
            abreSeletorPopup(Resource.String.TXT_VARIEDADE, listSelectorVariedade, (View)sender
                , (s1, e1) =>
                {
                    object item = e1.Parent.GetItemAtPosition(e1.Position);

                    // The clicked row is cast to the entity type, and its Descricao is shown in
                    // the field.
                    this.VariedadeSelecionada = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Variedade>(item);

                    ((TextView)sender).Text = this.VariedadeSelecionada.Descricao;

                    // Changing the variety changes the planted-area key, so the suggested area is
                    // loaded again.
                    CarregaAreaDoPlantioOuPropriedade();
                }, () => DBNull.Value, eventoLimpar: (s1, e1) =>
                {
                    // Clearing the variety reloads the suggested area for the plot, season and
                    // property alone.
                    this.VariedadeSelecionada = null;
                    CarregaAreaDoPlantioOuPropriedade();
                });

        }
        /// <summary>
        /// Lists the property's plots that have plantings for the partner and season and opens the
        /// selector; a pick clears the variety, locks the plan and may ask about an existing
        /// workflow.
        /// </summary>
        void ovTXT_TalhaoFisico_Click(object sender, EventArgs e)
        {
            if (this.propriedadeSelecionado != null)
            {
                // The partner id here comes from RegraAtendimento.atendimento rather than from
                // IDParceiro.
                this.listSelectorTalhaoFisico = this.TalhaoFisicoBO.GetListTalhoesPropriedadePorPlantio(RegraAtendimento.atendimento.idParceiro, this.propriedadeSelecionado.idVinculoImobiliario, this.safraSelecionado.idSafra);

                abreSeletorPopup(Resource.String.TXT_TALHAOFISICO, listSelectorTalhaoFisico, (View)sender
                   , (s1, e1) =>
                   {
                       object item = e1.Parent.GetItemAtPosition(e1.Position);

                       // A new plot makes the variety out of date, so the variety is cleared along
                       // with it.
                       this.TalhaoFisicoSelecionado = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Talhaofisico>(item);
                       // The variety text and selection are cleared together so they never
                       // disagree.
                       ovTXT_Variedade.Text = "";
                       this.VariedadeSelecionada = null;

                       ((TextView)sender).Text = this.TalhaoFisicoSelecionado.Nome;

                       // A physical plot and a cultivation plan are alternatives: choosing a plot
                       // locks the plan, and clearing the plot unlocks it.
                       ovTXT_PlanoCultivo.Enabled = false;
                       // The workflow-link check only runs for a new harvest opened outside a
                       // workflow (id -1).
                       if (safraSelecionado != null && propriedadeSelecionado != null && IDColheita == null && IDFluxoDeAtividadeAcompanhamento == -1)
                       {
                           // Picking a plot repeats the workflow lookup with the plot id added.
                           GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico);
                       }
                       // Reloads the suggested area with the new plot and no variety.
                       CarregaAreaDoPlantioOuPropriedade();

                   }, () => DBNull.Value, (s1, e1) => { }, eventoLimpar: (s1, e1) =>
                   {
                       // Clearing the plot also clears the variety, unlocks the plan and drops the
                       // variety's required flag before the area is reloaded.
                       TalhaoFisicoSelecionado = null;
                       this.ovTXT_Variedade.Text = "";
                       this.VariedadeSelecionada = null;
                       ovTXT_PlanoCultivo.Enabled = true;
                       ovTXT_Variedade.attr_isRequired = false;
                       CarregaAreaDoPlantioOuPropriedade();
                   });
            }
            else
            {
                // Plots belong to a property, so a property must be chosen first.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione_campo, GetString(Resource.String.TXT_PROPRIEDADE)), DCMessagePosition.CENTER);
            }
        }

        /// <summary>
        /// Opens the season selector. A pick updates, in order, the dependent fields, the
        /// production unit label, the validation setup, the decade lookup and the perennial flag.
        /// </summary>
        async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // Seasons are loaded once, on the first click, and reused after that.
            if ((listSelectorSafra ?? new List<global::com.pelnedex.crm.domain.safra.Safra>()).Count == 0)
                listSelectorSafra = await DroidUtils.ExecuteTask(() => safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio));

            // Seasons come from the company group and the visit's start date.
            abreSeletorPopup(Resource.String.TXT_SAFRA, listSelectorSafra, (View)sender
                   , (s1, e1) =>
                   {
                       object item = e1.Parent.GetItemAtPosition(e1.Position);

                       this.safraSelecionado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.safra.Safra>(item);
                       ((TextView)sender).Text = this.safraSelecionado.descricao;
                       // The workflow question is asked only when both season and property are
                       // known, for a new harvest outside a workflow.
                       if (safraSelecionado != null && propriedadeSelecionado != null && IDColheita == null && IDFluxoDeAtividadeAcompanhamento == -1)
                       {
                           GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico);
                       }
                       // A new season makes the plan and variety stale, so they are cleared. The
                       // null check on the plan just below is therefore always true.
                       this.planoCultivoSelecionado = null;
                       // Clearing the plan list makes the next plan click reload it.
                       this.listSelectorPlanoCultivo = null;
                       ovTXT_PlanoCultivo.Text = null;
                       ovTXT_Variedade.Text = String.Empty;
                       this.VariedadeSelecionada = null;
                       if (planoCultivoSelecionado == null)
                       {
                           // Plot and variety are unlocked again because any plan that locked them
                           // was just cleared.
                           ovTXT_TalhaoFisico.Enabled = true;
                           ovTXT_Variedade.Enabled = true;
                       }
                       // Fills the plan and available area fields for the new season when the
                       // harvest is new; an existing harvest returns early there.
                       AtualizaVariaveisDoPlanoSafra();
                       // The total-production label takes its unit from the selected season's
                       // productivity unit.
                       ovTV_ProducaoTotal.Text = GetString(Resource.String.producao_totalMedProd).Replace("MEDIDA_PRODUTIVIDADE", safraSelecionado.siglaUnidMedProdutividade);
                       // Validation is prepared again because field enablement changed above; the
                       // read-only argument passed here is false.
                       fv.PrepareValidation(FormElements, false, true);
                       if (safraSelecionado != null && propriedadeSelecionado != null)
                       {
                           if (colheita == null || colheita.novo)
                           {
                               // Decades are reloaded for a new harvest each time the season
                               // changes while a property is set.
                               BuscaDecendiosPorSafraEPropriedade(safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
                           }
                       }
                       // culturaPerene is a 0/1 flag recomputed on every season pick, because it
                       // decides where varieties come from and whether an inspection or a planting
                       // is required.
                       culturaPerene = culturaRep.findCultura(safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0;
                   }, () => DBNull.Value);
        }
        /// <summary>
        /// Requires a season, then loads the partner's properties, possibly limited to the visit's
        /// place, and opens the selector. A pick resets plan, plot and variety, reloads the
        /// suggested area, pre-fills values from an earlier harvest and reloads the decades.
        /// </summary>
        async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                // -1 means "any place". The visit's place filters properties only when the
                // ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES setting is on.
                long? idLocal = -1;

                // Even with the setting on, a visit without a place keeps -1.
                if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
                {
                    if (RegraAtendimento.atendimento.idLocal != null)
                    {
                        idLocal = RegraAtendimento.atendimento.idLocal;
                    }
                }

                // The list is loaded again on every click, unlike the season list.
                listSelectorPropriedade = await DroidUtils.ExecuteTask(() => vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnica(IDParceiro, true, true, idLocal, -1));

                this.abreSeletorPopup(Resource.String.TXT_PROPRIEDADE, listSelectorPropriedade, (View)sender
                    , (s1, e1) =>
                    {
                        object item = e1.Parent.GetItemAtPosition(e1.Position);

                        this.propriedadeSelecionado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.vinculoimobiliario.VinculoImobiliario>(item);
                        ((TextView)sender).Text = this.propriedadeSelecionado.propriedade_descricao;

                        if (safraSelecionado != null && propriedadeSelecionado != null && IDColheita == null && IDFluxoDeAtividadeAcompanhamento == -1)
                        {
                            // The lookup still sees the previously picked plot, since the plot is
                            // reset only after this call.
                            GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico);
                        }

                        // The plan, plot and variety all belong to the property, so all three are
                        // reset when the property changes.
                        this.planoCultivoSelecionado = null;
                        this.listSelectorPlanoCultivo = null;
                        ovTXT_PlanoCultivo.Text = null;
                        TalhaoFisicoSelecionado = null;
                        ovTXT_TalhaoFisico.Text = "";
                        ovTXT_Variedade.Text = "";
                        this.VariedadeSelecionada = null;
                        // The plan field is unlocked because the plot that locked it is cleared.
                        ovTXT_PlanoCultivo.Enabled = true;
                        ovTXT_Variedade.attr_isRequired = false;

                        if (planoCultivoSelecionado == null)
                        {
                            ovTXT_TalhaoFisico.Enabled = true;
                            ovTXT_Variedade.Enabled = true;
                        }

                        // Runs after the plot and variety were cleared, so the suggested area is
                        // keyed by property and season with -1 for plot and variety. It is async
                        // void, so the lines after it run before the area is filled.
                        CarregaAreaDoPlantioOuPropriedade();
                        // Production, plants per metre and observation are pre-filled from an
                        // earlier harvest of the same property, partner and season.
                        PreencheAnteriores();

                        if (safraSelecionado != null && propriedadeSelecionado != null)
                        {
                            if (colheita == null || colheita.novo)
                            {
                                BuscaDecendiosPorSafraEPropriedade(safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
                            }
                        }
                    }, () => DBNull.Value, eventoLimpar: (s1, e1) =>
                    {
                        // Clearing the property resets the plan but leaves the plot and variety
                        // selections as they were, then reloads the suggested area with property
                        // -1.
                        this.propriedadeSelecionado = null;
                        this.planoCultivoSelecionado = null;
                        this.listSelectorPlanoCultivo = null;
                        ovTXT_PlanoCultivo.Text = null;
                        CarregaAreaDoPlantioOuPropriedade();
                    });
            }
            else
            {
                // The property selector needs a season first, because the pick reloads
                // season-dependent data.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione_campo, GetString(Resource.String.TXT_SAFRA)), DCMessagePosition.CENTER);
            }
        }
        /// <summary>
        /// If a workflow already covers this season, property and plot and has a harvest activity,
        /// the user can either continue inside the workflow or leave this screen. Choosing the
        /// workflow deletes a visit that has not been saved yet.
        /// </summary>
        void GetVerificaVinculoComFluxo(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico)
        {
            try
            {
                List<FluxoDeAtividadeEtapaAtividade> listFluxoDeAtividadeEtapaAtividade = new List<FluxoDeAtividadeEtapaAtividade>();
                string chave = "COLHEITA";
                var rep = new FluxoDeAtividadeEtapaAtividadeBO();
                // Looks for a workflow matching the season, property and plot; a null plot id is
                // passed through as it is.
                FluxoDeAtividadeAcompanhamento auxFluxoDeAtividadeAcompanhamento = fluxoDeAtividadeAcompanhamentoBO.VerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario, IDTalhaoFisico);

                // No matching workflow means nothing happens and the harvest stays standalone.
                if (auxFluxoDeAtividadeAcompanhamento != null)
                {
                    //Verificando se a etapa do fluxo que se deseja fazer o lançamento possui a atividade de colheita
                    int auxListFluxoDeAread = rep.GetListaAtividadesPorFluxoDeAtividade(auxFluxoDeAtividadeAcompanhamento.IDFluxoDeAtividade, chave).Count();
                    // A workflow with no "COLHEITA" activity is ignored, and the harvest stays a
                    // standalone entry.
                    if (auxListFluxoDeAread <= 0)
                    {
                        auxFluxoDeAtividadeAcompanhamento = null;
                    }
                    else
                    {
                        // Yes opens the workflow's stage screen with LancamentoAvulsoParaOFluxo
                        // set to true, the same flag OnBackPressed checks; No clears the flag and
                        // closes this screen.
                        abreConfirmacao(Resource.String.confirm, TZ.MSG_COMBINCAOJAEXISTE_FLUXO(nomenclaturaParceiro), (s1, e1) =>
                        {
                            Intent intent = new Intent(this, typeof(FluxoDeAtividadeAcompanhamentoEtapaActivity));
                            intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", auxFluxoDeAtividadeAcompanhamento.IDFluxoDeAtividadeAcompanhamento);
                            FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = true;
                            if (RegraAtendimento.atendimento.novo)
                                atendimentoDAO.Excluir(RegraAtendimento.atendimento.idAtendimento);
                            DroidUtils.AbreActivity(intent, 0);
                        }, (s1, e1) =>
                        {
                            FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                            this.Finish();
                        }, false, false);
                    }
                }
            }
            catch (Exception erro)
            {
                // Business-rule errors are shown as a message; any other exception is thrown
                // again.
                if (erro is RegraNegocioException)
                {
                    DCUtils.MostraMensagem(erro.Message, DCMessagePosition.CENTER);
                }
                else
                    throw erro;
            }
        }

        /// <summary>
        /// Needs both season and property. It loads plans for them, merges in plans held on the
        /// current visit and opens the selector; a pick fills the areas and locks plot and variety
        /// to the plan's values.
        /// </summary>
        void ovTXT_PlanoCultivo_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // The list is reset just before the count check, so plans are read from the
                // repository on every click.
                listSelectorPlanoCultivo = new List<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio>();

                // The list was just set to an empty one, so the count is always 0 and the
                // repository is always queried.
                if ((listSelectorPlanoCultivo ?? new List<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio>()).Count == 0)
                    listSelectorPlanoCultivo = planoPlantioRep.findPlanosDePlantio(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);

                //Parte que mescla os dados de cultivo do JOB com o planoCultivo criado para o atendimento em mãos.
                if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                {
                    List<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio> planoPlantioMesclado = null;

                    // Visit plans are used only when they are not deleted and match the selected
                    // season and property.
                    var planoPlantioDoAtendimentoSelecionado = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => !s.excluido && s.idSafra == safraSelecionado.idSafra && s.idVinculoImobiliario == propriedadeSelecionado.idVinculoImobiliario);

                    // With no matching visit plans, the repository list is used as loaded, without
                    // the deleted filter applied in the merge.
                    if (planoPlantioDoAtendimentoSelecionado != null && planoPlantioDoAtendimentoSelecionado.Count() > 0)
                    {
                        planoPlantioMesclado = planoPlantioDoAtendimentoSelecionado.ToList();
                        // Plans held in memory for the visit come first, so after Union and
                        // GroupBy by id the visit's copy wins over a stored one with the same id.
                        listSelectorPlanoCultivo =
                            planoPlantioMesclado
                            .Union(listSelectorPlanoCultivo.Where(s => !s.excluido))
                            .GroupBy(s => s.idPlanoPlantio)
                            .Select(s => s.FirstOrDefault())
                            .ToList();
                    }
                }

                // The selector shows the merged list, and a picked plan is displayed by its plot
                // description.
                abreSeletorPopup(Resource.String.TXT_PLANOCULTIVO, listSelectorPlanoCultivo, (View)sender
                     , (s1, e1) =>
                     {
                         object item = e1.Parent.GetItemAtPosition(e1.Position);

                         this.planoCultivoSelecionado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio>(item);

                         ((TextView)sender).Text = this.planoCultivoSelecionado.talhao_descricao;

                         //busca e preenche area sugerida pelo plano de cultivo
                         decimal? newArea = PlantioColheitaBO.GetAreaPlanoPorIDTalhao(planoCultivoSelecionado.idPlanoPlantio);
                         // The plan's area fills both the harvested and the planned area; with no
                         // area the fields show "0".
                         ovTXT_Area.Text = newArea != null ? newArea.Value.ToMetros() : "0";
                         // Example: a plan with area 25 sets both the harvested and plan fields to
                         // 25 formatted by ToMetros; a plan with no area sets both to "0".
                         ovTXT_Plano.Text = newArea != null ? newArea.Value.ToMetros() : "0";
                         //reseta talhao fisico pois este dado será vinculado ao plano insumo
                         ovTXT_TalhaoFisico.Enabled = false;
                         // The plan's variety replaces any manual one, so the variety field is
                         // locked.
                         ovTXT_Variedade.Enabled = false;

                         // A plan fixes its own variety. GetPorTalhao's result is dereferenced
                         // without a null check.
                         VariedadeSelecionada = VariedadeBO.GetPorTalhao(planoCultivoSelecionado.idPlanoPlantio);
                         ovTXT_Variedade.Text = VariedadeSelecionada.Descricao;

                     }, () => DBNull.Value, eventoLimpar: (s1, e1) =>
                     {
                         // Clearing the plan unlocks plot and variety and empties the variety, but
                         // keeps the area fields as they were.
                         this.planoCultivoSelecionado = null;
                         ovTXT_Variedade.Enabled = true;
                         ovTXT_TalhaoFisico.Enabled = true;
                         VariedadeSelecionada = null;
                         ovTXT_Variedade.Text = "";
                     });
            }
            else
            {
                // The message names the season when it is missing, otherwise the property.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione_campo, ((safraSelecionado == null) ? GetString(Resource.String.TXT_SAFRA) : GetString(Resource.String.TXT_PROPRIEDADE))), DCMessagePosition.CENTER);
            }
        }
        /// <summary>
        /// Stands do not depend on season or property, so the list is loaded from SeletorRepository
        /// on each click without checks.
        /// </summary>
        void ovTXT_Stand_Click(object sender, EventArgs e)
        {
            listSeletorStand = SeletorRepository.Instance.Stands();

            this.abreSeletorPopup(Resource.String.TXT_STAND, listSeletorStand, (View)sender
                    , (s1, e1) =>
                    {
                        object item = e1.Parent.GetItemAtPosition(e1.Position);

                        this.standSelecionado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.stand.Stand>(item);

                        ((TextView)sender).Text = this.standSelecionado.descricao;
                    }, () => DBNull.Value, eventoLimpar: (s1, e1) =>
                    {
                        // Clearing drops the selection, so no stand id goes into the complement.
                        this.standSelecionado = null;
                    });

        }
        /// <summary>
        /// Fills the harvested area from the plan's remaining area, or from RegraColheita when no
        /// plan is chosen, and then refreshes the plan variables.
        /// </summary>
        private void AtualizaAreaPlantio()
        {
            if (planoCultivoSelecionado != null)
            {
                // Available area = plan area minus the area already used by other records, with a
                // floor of 0. Example: plan 30, used 12 gives 18; used 35 gives 0.
                decimal areaUtilizada = colheitaRep.findAreaCultivavelUtilizada(TipoPlantioColheita.Plantio, planoCultivoSelecionado.idPlanoPlantio, IDColheita);
                decimal areaPlano = planoCultivoSelecionado.area;

                // A plan already fully used, or overused, gives 0 rather than a negative area.
                if (areaPlano <= areaUtilizada)
                {
                    ovTXT_Area.Text = decimal.Zero.ToMetros();
                }
                else
                {
                    ovTXT_Area.Text = (areaPlano - areaUtilizada).ToMetros();
                }
            }
            else
            {
                // Without a plan, RegraColheita decides the area from property, season, partner
                // and harvest id.
                PreencheAreaColheita();
            }
            // For a new harvest, AtualizaVariaveisDoPlanoSafra then writes the area field again,
            // with the plan data's available area or an empty value.
            AtualizaVariaveisDoPlanoSafra();
        }
        private void PreencheAreaColheita()
        {
            // The current area text is passed along with the selections.
            ovTXT_Area.Text = RegraColheita.PreencheAreaColheita(planoCultivoSelecionado, propriedadeSelecionado, safraSelecionado, IDParceiro, IDColheita, ovTXT_Area.Text);
        }
        /// <summary>
        /// Recomputes production when the productivity field loses focus.
        /// </summary>
        private void ovTXT_Produtividade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Production is recomputed only when the production field is locked, that is, when it
            // is calculated rather than typed.
            if (!e.HasFocus && !ovTXT_ProducaoTotal.Enabled)
            {
                AtualizaProducao();
            }
        }
        /// <summary>
        /// In edit mode, loads the stored harvest, fills every field and locks the identifying
        /// ones. In insert mode it clears the season and property text and, inside a workflow,
        /// fills the form from the workflow. Being async void, its callers continue once it first
        /// awaits.
        /// </summary>
        private async void Inicializa()
        {
            if (IDColheita != null)
            {
                // The progress dialog covers the whole load and is dismissed in finally.
                TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogHorizontal);
                tpd.Show();

                try
                {
                    // The harvest is first read with the default flag; if nothing comes back, it
                    // is read again with the second flag set.
                    var retorno = RegraColheita.FindColheita((long)IDColheita);

                    // Item1 is the harvest, Item2 the success flag and Item3 the message.
                    if (retorno.Item1 == null)
                        retorno = RegraColheita.FindColheita((long)IDColheita, true);

                    DCUtils.MostraMensagem(string.Empty, retorno.Item3, DCMessagePosition.CENTER);

                    // The message is shown even on failure; on failure nothing else is filled in.
                    if (!retorno.Item2) { return; } //Se o retorno não tiver sucesso, retorna.

                    // Ids missing from the intent are taken from the stored harvest, and
                    // AssociaValoresCampos later writes them back.
                    if (IDParceiro == 0)
                    {
                        if (retorno.Item1.idParceiro != null)
                            IDParceiro = (long)retorno.Item1.idParceiro;
                    }
                    if (IDAtendimento == 0)
                    {
                        if (retorno.Item1.idAtendimento != null)
                            IDAtendimento = (long)retorno.Item1.idAtendimento;
                    }

                    colheita = retorno.Item1;

                    if (colheita != null)
                    {
                        // The season object is read by id so later code has its unit and crop
                        // fields; the text shown is the stored description.
                        List<global::com.pelnedex.crm.domain.safra.Safra> auxListSafra = await SeletorRepository.SafraByIDAsync(colheita.idSafra);
                        ovTXT_Safra.Text = colheita.safra_descricao;
                        // safraSelecionado stays null when the id lookup returns nothing.
                        safraSelecionado = auxListSafra?.FirstOrDefault();

                        ovTXT_Observacao.Text = colheita.observacao;

                        if (colheita.idPropriedade == null)
                        {
                            // Example: a description "Sitio A - 12" is cut to "Sitio A " before
                            // the '-' and to "Sitio A" after removing the last character; a
                            // description with no '-' just loses its last character.
                            if (colheita.propriedade_descricao != null && colheita.propriedade_descricao != "")
                            {
                                // With no property id, the id is recovered by name: the text
                                // before the first '-' in the description, minus its last
                                // character, is used as the key.
                                Propriedade auxPropriedade = await new PropriedadeBO().GetPorDescricaoAsync(colheita.propriedade_descricao != null ? colheita.propriedade_descricao.Split('-')[0].Remove(colheita.propriedade_descricao.Split('-')[0].Length - 1, 1) : "");
                                // If no property matches the name, idPropriedade stays null and
                                // the property field is left empty.
                                if (auxPropriedade != null)
                                    colheita.idPropriedade = auxPropriedade.IDPropriedade;
                            }
                        }

                        if (colheita.idPropriedade != null)
                        {
                            ovTXT_Propriedade.Text = colheita.propriedade_descricao;

                            if (colheita.idPlanoCultivo != null)
                            {
                                // The plan is looked up among the season and property plans by its
                                // id, and its description is shown.
                                ovTXT_PlanoCultivo.Text = planoPlantioRep.findPlanosDePlantio(colheita.idSafra, colheita.idPropriedade.Value).Where(s => s.idPlanoPlantio == colheita.idPlanoCultivo).Select(s => s.descricao).FirstOrDefault();
                            }

                            // When the plan lookup finds nothing, the stored plan description is
                            // used.
                            if (string.IsNullOrEmpty(ovTXT_PlanoCultivo.Text))
                            {
                                ovTXT_PlanoCultivo.Text = colheita.PlanoCultivo_descricao;
                            }
                        }

                        // Missing ids become -1 for the plan-variables lookup.
                        long idPropriedade = colheita.idPropriedade != null ? colheita.idPropriedade.Value : -1;
                        long idVinculoImobiliario = colheita.idVinculoImobiliario != null ? colheita.idVinculoImobiliario.Value : -1;
                        global::com.pelnedex.crm.domain.variaveisparaplanoinsumo.VariaveisParaPlanoInsumo variaveisParaPlanoInsumo = PlantioColheitaPlanoSafraRepository.Instance.findVariaveisParaPlanoInsumo(TipoPlantioColheita.Plantio, IDParceiro, colheita.idSafra, idPropriedade, idVinculoImobiliario, colheita.idPlanoCultivo != null ? colheita.idPlanoCultivo.Value : -1);
                        // Without plan variables, the plan field keeps whatever it had.
                        if (variaveisParaPlanoInsumo != null)
                        {
                            ovTXT_Plano.Text = variaveisParaPlanoInsumo.areaPlano.ToMetros();
                        }
                        if (colheita.producao != null)
                        {
                            ovTXT_Producao.Text = colheita.producao.Value.ToMetros();
                        }
                        // A null area or date leaves the field empty. Dates use ToShortDateString,
                        // so their format follows the current culture.
                        ovTXT_Area.Text = colheita.area != null ? colheita.area.Value.ToMetros() : null;
                        ovTXT_DataInicial.Text = colheita.dataInicial != null ? colheita.dataInicial.Value.ToShortDateString() : null;
                        ovTXT_DataFinal.Text = colheita.dataFinal != null ? colheita.dataFinal.Value.ToShortDateString() : null;


                        // Decade fields are filled only for a stored harvest; AjustaCamposDecendio
                        // must run first because PreencheDecendios matches on the Tag of each
                        // field.
                        if (colheita.idColheita != null)
                        {
                            AjustaCamposDecendio();
                            PreencheDecendios();
                        }

                        // InicializaSeletores is async void and not awaited, so the fields below
                        // are set while the plot and variety are still loading.
                        InicializaSeletores(colheita);

                        // Identifying fields are locked for an existing harvest; only values may
                        // change.
                        ovTXT_Safra.Enabled = false;
                        ovTXT_Propriedade.Enabled = false;
                        ovTXT_PlanoCultivo.Enabled = false;
                        ovTXT_Variedade.Enabled = false;
                        ovTXT_TalhaoFisico.Enabled = false;
                        // Labels are rebuilt from the resource strings with the units stored on
                        // the harvest rather than the configured ones.
                        ovTV_Plano.Text = GetString(Resource.String.plano_area).Replace("MEDIDA_AREA", colheita.unidademedidaarea_descricao);
                        ovTV_AreaColhida.Text = GetString(Resource.String.TXT_AREACOLHIDA).Replace("MEDIDA_AREA", colheita.unidademedidaarea_descricao);
                        ovTV_ProducaoTotal.Text = GetString(Resource.String.producao_totalMedProd).Replace("MEDIDA_PRODUTIVIDADE", colheita.unidademedidaprod_descricao);
                        ovLBL_ProdutividadeColhida.Text = GetString(Resource.String.colheita_lancamento_TXT_PRODUTIVIDADECOLHIDA).Replace("MEDIDA_PRODUTIVIDADE", colheita.unidademedidaprod_descricao).Replace("MEDIDA_AREA", colheita.unidademedidaarea_descricao);

                        // The complement is read only when the harvest points to one.
                        if (colheita.IDPlantioColheitaComplemento != null)
                        {
                            PreenchePlantioColheitaComplemento();
                        }

                        // Productivity is formatted with ToKG, unlike the area fields, which use
                        // ToMetros.
                        if (colheita.ProdutividadeColheita != null)
                            ovTXT_Produtividade.Text = colheita.ProdutividadeColheita.Value.ToKG();

                        // Runs after area and productivity are set, so a computed production
                        // overrides the stored one.
                        AtualizaProducao();

                        // The area to harvest uses ToMetros, while delivery and productivity use
                        // plain ToString; null values give empty fields.
                        ovTXT_AreaAColher.Text = colheita.AreaAColher != null ? colheita.AreaAColher.Value.ToMetros() : "";
                        ovTXT_EntregaAreaAColher.Text = colheita.EntregaAreaAColher != null ? colheita.EntregaAreaAColher.Value.ToString() : "";
                        ovTXT_ProdutividadeAreaAColher.Text = colheita.ProdutividadeAreaAColher != null ? colheita.ProdutividadeAreaAColher.Value.ToString() : "";
                    }
                }
                catch (Exception erro)
                {
                    // Business errors are shown; other exceptions are dropped. Either way the
                    // method returns and the dialog is dismissed.
                    if (erro is RegraNegocioException)
                    {
                        DCUtils.MostraMensagem(erro.Message, DCMessagePosition.CENTER);
                    }
                    return;
                }
                finally { tpd.Dismiss(); }
            }
            else
            {
                // Insert mode: no harvest, and empty season and property text.
                colheita = null;
                ovTXT_Safra.Text = null;
                ovTXT_Propriedade.Text = null;
                if (IDFluxoDeAtividadeAcompanhamento != -1)
                {
                    // Inside a workflow the form is filled from the workflow instead of being left
                    // empty.
                    ControlaColheitaPorFluxoDeAtividade();
                }
            }
        }
        /// <summary>
        /// Rebuilds the selections from a loaded harvest so later checks, comparisons and saves see
        /// the stored season list, property, plan, stand, plot and variety.
        /// </summary>
        private async void InicializaSeletores(global::com.pelnedex.crm.domain.colheita.Colheita colheita)
        {
            // When the season list is still empty it is filled with the third argument true, so
            // the first season click reuses it.
            if (listSelectorSafra == null)
                listSelectorSafra = new List<global::com.pelnedex.crm.domain.safra.Safra>();

            if ((listSelectorSafra).Count == 0)
                listSelectorSafra = await safraRep.findSafrasDoGrupoAsync(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio, true);

            // The property selection is a new object with only the ids and description, enough for
            // the code that keys on them.
            propriedadeSelecionado = colheita.idPropriedade == null ? null : new global::com.pelnedex.crm.domain.vinculoimobiliario.VinculoImobiliario() { idPropriedade = colheita.idPropriedade.Value, idVinculoImobiliario = colheita.idVinculoImobiliario.Value, propriedade_descricao = colheita.propriedade_descricao };


            // The plan is found among the season and property plans by id; no match leaves it
            // null.
            planoCultivoSelecionado = colheita.idPlanoCultivo == null ? null : planoPlantioRep.findPlanosDePlantio(colheita.idSafra, colheita.idPropriedade.Value).Where(s => s.idPlanoPlantio == colheita.idPlanoCultivo).FirstOrDefault();
            // The stand comes from plantioColheitaComplemento, which
            // PreenchePlantioColheitaComplemento and SalvarPlantioColheitaComplemento set.
            standSelecionado = plantioColheitaComplemento == null || plantioColheitaComplemento.IDStand == null ? null : new global::com.pelnedex.crm.domain.stand.Stand() { idStand = plantioColheitaComplemento.IDStand.Value, descricao = plantioColheitaComplemento.StandEntidade.Descricao };

            // Plot and variety are loaded by id, and their names are shown when found.
            TalhaoFisicoSelecionado = colheita.IDTalhaoFisico != null ? await TalhaoFisicoBO.GetAsync(colheita.IDTalhaoFisico ?? -1, true) : null;
            if (TalhaoFisicoSelecionado != null)
            {
                ovTXT_TalhaoFisico.Text = TalhaoFisicoSelecionado.Nome;
            }

            VariedadeSelecionada = colheita.idVariedade != null ? await VariedadeBO.GetComDescricaoAsync(colheita.idVariedade ?? -1, false) : null;
            if (VariedadeSelecionada != null)
            {
                ovTXT_Variedade.Text = VariedadeSelecionada.Descricao;
            }
        }
        /// <summary>
        /// Pre-fills the plan area, available area and production from the plan variables of the
        /// current partner, season, property and plan, or blanks them when there are none.
        /// </summary>
        protected void AtualizaVariaveisDoPlanoSafra()
        {
            // Re-entry guard: filling the fields below fires handlers that can call back into this
            // method.
            if (this.planoSafraEmProcessamento) return;

            // A stored harvest keeps its saved areas; plan variables only pre-fill new records.
            if (IDColheita != null) return;

            // Each missing selection becomes -1 in the lookup key; IDPlanoCultivo is never null,
            // so reading its .Value cannot throw.
            long IDSafra = safraSelecionado == null ? -1 : safraSelecionado.idSafra;
            long IDPropriedade = propriedadeSelecionado == null ? -1 : propriedadeSelecionado.idPropriedade;
            long? IDPlanoCultivo = planoCultivoSelecionado == null ? -1 : planoCultivoSelecionado.idPlanoPlantio;
            long IDVinculoImobiliario = propriedadeSelecionado == null ? -1 : propriedadeSelecionado.idVinculoImobiliario;

            global::com.pelnedex.crm.domain.variaveisparaplanoinsumo.VariaveisParaPlanoInsumo vp = PlantioColheitaPlanoSafraRepository.Instance.findVariaveisParaPlanoInsumo(TipoPlantioColheita.Plantio, IDParceiro, IDSafra, IDPropriedade, IDVinculoImobiliario, IDPlanoCultivo.Value);
            // The guard is raised after the lookup and lowered after the fields are written.
            planoSafraEmProcessamento = true;

            // With no plan data, all quantity fields are blanked so that values from a previous
            // selection do not remain.
            if (vp == null)
            {
                ovTXT_Plano.Text = String.Empty;
                ovTXT_Area.Text = String.Empty;
                ovTXT_Producao.Text = String.Empty;
                ovTXT_Produtividade.Text = String.Empty;
            }
            else
            {
                // Example: plan area 40 and available 25 fill the plan field with 40 and the area
                // with 25, then production is recomputed if it is calculated.
                ovTXT_Plano.Text = vp.areaPlano.ToMetros();
                ovTXT_Area.Text = vp.areaDisponivel.ToMetros();
                AtualizaProducao();
            }

            planoSafraEmProcessamento = false;
        }
        void AtualizaProducao()
        {
            // Only when the configuration locks total production is it derived from area and
            // productivity.
            if (CalculaProducaoTotal)
            {
                // RegraColheita gets the raw area and productivity text and returns the production
                // text.
                ovTXT_Producao.Text = RegraColheita.AtualizaProducao(ovTXT_Area.Text, ovTXT_Produtividade.Text);
            }
        }

        /// <summary>
        /// Checks the typed harvested area against 0 and against the planted area for the current
        /// key, returning false with a message on the first failure.
        /// </summary>
        private async Task<bool> ValidaAreaColheita()
        {
            // Missing selections become -1 in the planted-area key.
            long IDvinculoimobiliario = propriedadeSelecionado?.idVinculoImobiliario ?? -1;
            long IDSafra = safraSelecionado?.idSafra ?? -1;
            long IDTalhaoFisico = TalhaoFisicoSelecionado?.idtalhaofisico ?? -1;
            long IDVariedade = VariedadeSelecionada?.IDVariedade ?? -1;
            // A blank area counts as 0 and fails the first check.
            decimal areaColheita = ovTXT_Area.Text.ToDecimal().GetValueOrDefault(decimal.Zero);
            // The limit is the planted area for the property, season, variety and plot; when that
            // is 0, it falls back to the property's cultivable area.
            decimal limiteMaximo = await PlantioColheitaBO.GetAreaDoPlantioChaveAsync(IDvinculoimobiliario, IDSafra, IDVariedade, IDTalhaoFisico);

            // Example: no planted area (0), a property area of 40 and 45 typed fails, with 45 and
            // 40 in the message.
            if (limiteMaximo == decimal.Zero)
                limiteMaximo = await PlantioColheitaBO.GetAreaDaPropriedadeChaveAsync(IDvinculoimobiliario, IDTalhaoFisico);

            // The first check only builds a message when the area is 0 or below.
            string msg = areaColheita <= decimal.Zero ? $"A área colhida: {areaColheita.ToMetros()} deve ser maior que 0 (zero)" : string.Empty;

            if (!msg.IsNullOrEmpty())
            {
                DCUtils.MostraMensagem(string.Empty, msg, DCMessagePosition.CENTER);
                return false;
            }

            // Example: limit 50 and 60 typed in the field fails with both values in the message.
            if (areaColheita > limiteMaximo)
                msg = $"A área colhida: {areaColheita.ToMetros()} não pode ser maior que a área cultivável disponível: {limiteMaximo.ToMetros()}";

            if (!msg.IsNullOrEmpty())
            {
                DCUtils.MostraMensagem(string.Empty, msg, DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Called only when both plot and variety are selected; compares the area with what was
        /// planted on that plot for the season and variety.
        /// </summary>
        private async Task<bool> ValidaAreaColheitaDeveSerMenorQueTalhaoFisico()
        {
            decimal? areaColheita = ovTXT_Area.Text.ToDecimal();
            decimal? areaPlantio = await PlantioColheitaBO.GetAreaPlantioPorTalhaoFisicoAsync(TalhaoFisicoSelecionado.idtalhaofisico, safraSelecionado.idSafra, VariedadeSelecionada?.IDVariedade);

            // Empty values count as 0 on both sides, so any positive area fails when the plot has
            // no planting.
            if (areaColheita.GetValueOrDefault() > areaPlantio.GetValueOrDefault())
            {
                // The message shows the area text and the plot name as they appear in the fields.
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.TXT_OPERACAOINVALIDA_AREACOLHEITAMAIORQUEPLANTIOPORTALHAO), ovTXT_Area.Text, ovTXT_TalhaoFisico.Text), DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns false only when both dates parse and the start is after the end; equal dates
        /// pass. It then sets whether the start date is required.
        /// </summary>
        private bool ValidaData()
        {
            if (DCExtension.ParseDateTime(ovTXT_DataInicial.Text) != null)
            {
                if (DCExtension.ParseDateTime(ovTXT_DataFinal.Text) != null)
                {
                    // Example: start 10/05 and end 09/05 fails; start 10/05 with no end passes.
                    if (DCExtension.ParseDateTime(ovTXT_DataInicial.Text).Value > DCExtension.ParseDateTime(ovTXT_DataFinal.Text).Value)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.DATADEINICIOMAIORQUEADATADETERMINO, DCMessagePosition.CENTER);
                        return false;
                    }
                }
            }

            // A final date without a start date makes the start date required, and validation is
            // prepared again with the new flag.
            if (DCExtension.ParseDateTime(ovTXT_DataInicial.Text) == null && DCExtension.ParseDateTime(ovTXT_DataFinal.Text) != null)
                ovTXT_DataInicial.attr_isRequired = true;

            else ovTXT_DataInicial.attr_isRequired = false;

            // The method returns true even when it has just marked the start date as required.
            fv.PrepareValidation(FormElements, false, true);

            return true;
        }
        /// <summary>
        /// Copies the form into colheita, creating it for a new harvest; ids, units, selections,
        /// texts, dates and numbers are set, and the decade rows come last.
        /// </summary>
        private void AssociaValoresCampos()
        {
            if (colheita == null)
            {
                colheita = new global::com.pelnedex.crm.domain.colheita.Colheita();
                // novo marks the record as new; the productivity menu item passes it on as
                // NovaColheita.
                colheita.novo = true;
            }

            string strRetorno;

            // An id already on the harvest is kept when none came with the intent.
            if (colheita.idAtendimento.GetValueOrDefault() != 0 && IDAtendimento == 0)
            {
                IDAtendimento = colheita.idAtendimento.GetValueOrDefault();
            }

            // A harvest launched from a workflow does not take the visit id.
            if (IDFluxoDeAtividadeAcompanhamento == -1)
            {
                // Inside a workflow the harvest keeps the visit id it had, if any.
                colheita.idAtendimento = IDAtendimento;
            }

            colheita.idParceiro = IDParceiro;


            // Area unit source order: stored configuration, then the AREA parameter, then the
            // context's default unit.
            strRetorno = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
            if (string.IsNullOrEmpty(strRetorno))
            {
                strRetorno = DCParametro.getParameterValue("AREA", null, true);
                if (string.IsNullOrEmpty(strRetorno))
                {
                    colheita.idUnidadeDeMedidaArea = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                }
                else
                {
                    // The setting is parsed with Convert.ToInt64, which throws for text that is
                    // not a whole number.
                    this.colheita.idUnidadeDeMedidaArea = Convert.ToInt64(strRetorno);
                }
            }
            else
            {
                this.colheita.idUnidadeDeMedidaArea = Convert.ToInt64(strRetorno);
            }
            // The stored description is the configured one read at construction, even when the id
            // came from the AREA parameter.
            this.colheita.unidademedidaarea_descricao = descricaoUnidadeDeMedida;
            // The productivity unit and season come from safraSelecionado, which must be set here.
            this.colheita.idUnidadeDeMedidaProd = this.safraSelecionado.idUnidMedProdutividade;
            this.colheita.unidademedidaprod_descricao = this.safraSelecionado.siglaUnidMedProdutividade;
            this.colheita.idSafra = this.safraSelecionado.idSafra;
            this.colheita.safra_descricao = this.safraSelecionado.descricao;
            // With no property selected, these three stay null.
            this.colheita.idPropriedade = this.propriedadeSelecionado?.idPropriedade;
            this.colheita.idVinculoImobiliario = this.propriedadeSelecionado?.idVinculoImobiliario;
            this.colheita.propriedade_descricao = this.propriedadeSelecionado?.propriedade_descricao;
            this.colheita.idPlanoCultivo = this.planoCultivoSelecionado?.idPlanoPlantio;
            this.colheita.PlanoCultivo_descricao = this.planoCultivoSelecionado?.descricao;

            // An empty observation is stored as null; otherwise it is trimmed.
            colheita.observacao = !ovTXT_Observacao.Text.IsNullOrEmpty() ? ovTXT_Observacao.Text.Trim() : null;
            // Text that does not parse as a date gives null.
            colheita.dataInicial = DCExtension.ParseDateTime(ovTXT_DataInicial.Text);
            colheita.dataFinal = DCExtension.ParseDateTime(ovTXT_DataFinal.Text);

            // .Value throws when the area text is not a number; validation has already required it
            // to be above 0.
            colheita.area = ovTXT_Area.Text.ToDecimal().Value;
            // A non-empty production text is read with .Value; an empty one gives ToDecimal's
            // result for empty text.
            colheita.producao = (!String.IsNullOrEmpty(ovTXT_Producao.Text)) ? ovTXT_Producao.Text.ToDecimal().Value : ovTXT_Producao.Text.ToDecimal();

            colheita.IDTalhaoFisico = TalhaoFisicoSelecionado?.idtalhaofisico;
            colheita.idVariedade = VariedadeSelecionada?.IDVariedade;
            colheita.ProdutividadeColheita = (!String.IsNullOrEmpty(ovTXT_Produtividade.Text)) ? ovTXT_Produtividade.Text.ToDecimal().Value : ovTXT_Produtividade.Text.ToDecimal();

            // The three area-to-harvest values may be null.
            colheita.AreaAColher = ovTXT_AreaAColher.Text.ToDecimal();
            colheita.EntregaAreaAColher = ovTXT_EntregaAreaAColher.Text.ToDecimal();
            colheita.ProdutividadeAreaAColher = ovTXT_ProdutividadeAreaAColher.Text.ToDecimal();

            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                // Inside a workflow the workflow id is saved on the harvest.
                colheita.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
            }

            // Must run last, after idColheita has been decided, because new decade rows copy it or
            // use -1.
            AssociaValoresDecendios();
        }
        /// <summary>
        /// Reads the season, property link and plot from colheita, not from the current selections.
        /// </summary>
        private bool VerificaExistenciaVistoriaCultPerene()
        {
            return new VistoriaBO().ChecarVistoria(this.colheita.idSafra, this.colheita.idVinculoImobiliario, this.colheita.IDTalhaoFisico);
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, which is the only message shown. The
        /// unchanged check means saving with no edits counts as failure.
        /// </summary>
        private async Task<bool> ValidaColheita()
        {
            // The form's own checks run first; only when they pass do the checks below run.
            if (fv.Validate(FormElements))
            {
                //validando datas. Data final deve ser maior ou igual a data inicial
                //Área da colheita não pode ser maior que a área do plantio
                //Área de colheita nâo pode ser maior que a área cultivada
                if (!ValidaData())
                {
                    return false;
                }

                // Area check against the planted or property area.
                if (!await ValidaAreaColheita())
                {
                    return false;
                }

                if (!ValidaDecendio())
                {
                    return false;
                }
                //atualiza produção
                AtualizaProducao();
                // The plot check needs both a plot and a variety.
                if (TalhaoFisicoSelecionado != null && VariedadeSelecionada != null)
                {
                    if (!await ValidaAreaColheitaDeveSerMenorQueTalhaoFisico())
                    {
                        return false;
                    }
                }
                // Observation length is checked only when the observation is required.
                if (!ValidaCaractersMinimoCampoObservacao())
                {
                    return false;
                }
                // An unchanged record fails without a message from this method.
                if (!AlterouRegistro())
                {
                    return false;
                }
                // Perennial crops need an inspection for the season, property and plot; other
                // crops need an existing planting.
                culturaPerene = culturaRep.findCultura(this.safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0;
                if (culturaPerene == 1)
                {
                    if (VerificaExistenciaVistoriaCultPerene() == false)
                    {
                        DCUtils.MostraMensagem(TZ.MSG_VISTORIA_NECESSARIA_CULTURAPERENE(), DCMessagePosition.CENTER);
                        return false;
                    }
                }
                else if (VerificaExistenciaPlantio() == false)
                {
                    DCUtils.MostraMensagem(TZ.MSG_ATIVIDADE_NECESSITA_PLANTIO(), DCMessagePosition.CENTER);
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes the stored harvest through RegraColheita, after recording workflow history when
        /// it is linked; shows the result message and returns whether it worked.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                // A harvest linked to a workflow records a deletion history entry before it is
                // deleted.
                if (fluxoDeAtividadeAcompanhamentoAtividadeBO.GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA", (long)IDColheita) != null)
                {
                    // History is written before the deletion, so it exists even if the deletion
                    // below fails.
                    fluxoDeAtividadeAcompanhamentoHistoricoBO.SalvarHistoricoFluxo((long)IDColheita, FluxoDeAtividadeEtapaAtividadeAtividade.FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Excluir);
                }

                var resultado = null as Tuple<bool, string>;

                // The second flag to Excluir is passed only for a harvest that is not part of a
                // workflow.
                if (IDFluxoDeAtividadeAcompanhamento != -1)
                {
                    resultado = RegraColheita.Excluir((long)IDColheita);
                }
                else
                {
                    resultado = RegraColheita.Excluir((long)IDColheita, true);
                }

                // The result message is shown before the success check, so failures also show it.
                DCUtils.MostraMensagem(string.Empty, resultado.Item2, DCMessagePosition.CENTER);
                if (!resultado.Item1) { return false; }

                this.colheita.idColheita = (long)IDColheita;

                DCUtils.MostraMensagem(string.Empty, resultado.Item2, DCMessagePosition.CENTER);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is sent to DCUtils.EnviaInsights and shown with its message, and
                // the delete counts as failed.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.CENTER);
                return false;
            }
        }
        /// <summary>
        /// Compares the form with the loaded harvest in a fixed order and returns true at the first
        /// difference; false means no compared field changed.
        /// </summary>
        private bool AlterouRegistro()
        {
            // With no loaded harvest this returns false, so ValidaColheita treats the record as
            // unchanged.
            if (colheita == null) return false;

            // Nullable Equals: two nulls match, while a null and a value differ.
            decimal? area = ovTXT_Area.Text.ToDecimal();
            if (!area.Equals(colheita.area)) return true;

            // A stored null observation is compared as an empty string, so an empty field matches
            // it.
            if (!(ovTXT_Observacao.Text).Equals(colheita.observacao ?? string.Empty)) return true;

            decimal? idPlano = planoCultivoSelecionado == null ? null : (decimal?)planoCultivoSelecionado.idPlanoPlantio;

            if (!idPlano.Equals(colheita.idPlanoCultivo)) return true;

            decimal? idPropriedade = propriedadeSelecionado == null ? null : (decimal?)propriedadeSelecionado.idPropriedade;

            if (!idPropriedade.Equals(colheita.idPropriedade)) return true;

            // The season id is compared directly, so safraSelecionado must be set here.
            if (!safraSelecionado.idSafra.Equals(colheita.idSafra)) return true;

            decimal? producao = ovTXT_Producao.Text.ToDecimal();
            if (!producao.Equals(this.colheita.producao)) return true;

            // Dates are parsed from the fields and compared as nullable values.
            if (!DCExtension.ParseDateTime(ovTXT_DataInicial.Text).Equals(colheita.dataInicial)) return true;

            if (!DCExtension.ParseDateTime(ovTXT_DataFinal.Text).Equals(colheita.dataFinal)) return true;

            producao = ovTXT_Producao.Text.ToDecimal();

            if (!producao.Equals(this.colheita.producao)) return true;

            // Plot and variety are compared only when selected; clearing either is not counted as
            // a change.
            if (TalhaoFisicoSelecionado != null)
            {
                if (!(TalhaoFisicoSelecionado.idtalhaofisico).Equals(colheita.IDTalhaoFisico)) return true;
            }
            if (VariedadeSelecionada != null)
            {
                if (!(VariedadeSelecionada.IDVariedade).Equals(colheita.IDTalhaoFisico)) return true;
            }
            // Productivity is the last field compared.
            decimal? produtividade = ovTXT_Produtividade.Text.ToDecimal();
            if (!produtividade.Equals(this.colheita.ProdutividadeColheita)) return true;

            return false;
        }
        /// <summary>
        /// Loads the complement by the harvest's complement id and shows its stand and plants per
        /// metre; a missing complement leaves both fields as they were.
        /// </summary>
        private void PreenchePlantioColheitaComplemento()
        {
            plantioColheitaComplemento = new PlantioColheitaComplementoBO().Get(this.colheita.IDPlantioColheitaComplemento.Value, true);

            if (plantioColheitaComplemento != null)
            {
                if (plantioColheitaComplemento.StandEntidade != null)
                {
                    ovTXT_Stand.Text = plantioColheitaComplemento.StandEntidade.Descricao;
                }

                if (plantioColheitaComplemento.PlantasPorMetro != null)
                {
                    // Plants per metre is shown with plain ToString.
                    ovTXT_PlantasPorMetro.Text = plantioColheitaComplemento.PlantasPorMetro.ToString();
                }
            }

        }
        /// <summary>
        /// Writes stand and plants per metre for a saved harvest and copies the complement id back
        /// onto colheita.
        /// </summary>
        private void SalvarPlantioColheitaComplemento()
        {
            // The complement is written only when a stand or plants per metre is present; the
            // stored id is reused so the existing row is updated.
            if (standSelecionado != null || !String.IsNullOrEmpty(ovTXT_PlantasPorMetro.Text))
            {
                // A new object is built each time, so only the id, stand, plants per metre and
                // harvest id are set on it.
                plantioColheitaComplemento = new PlantioColheitaComplemento();
                if (this.colheita.IDPlantioColheitaComplemento != null)
                {
                    plantioColheitaComplemento.IDPlantioColheitaComplemento = this.colheita.IDPlantioColheitaComplemento.Value;
                }
                plantioColheitaComplemento.IDStand = standSelecionado?.idStand;
                plantioColheitaComplemento.PlantasPorMetro = ovTXT_PlantasPorMetro.Text.ToDecimal();
                // colheita.idColheita must already have a value here.
                plantioColheitaComplemento.IDPlantioColheita = this.colheita.idColheita.Value;

                new PlantioColheitaComplementoBO().Salvar(plantioColheitaComplemento);

                // The id is read back from the object after Salvar, so the next save reuses the
                // same complement id.
                this.colheita.IDPlantioColheitaComplemento = plantioColheitaComplemento.IDPlantioColheitaComplemento;
            }
        }
        /// <summary>
        /// Fills production, plants per metre and observation from the last harvest of the same
        /// property link, partner and season, overwriting what the fields held; nothing changes
        /// when there is none.
        /// </summary>
        private void PreencheAnteriores()
        {
            // Called after a property is chosen; propriedadeSelecionado and safraSelecionado must
            // not be null here.
            global::com.pelnedex.crm.domain.colheita.ColheitaOPP colheitaAnterior = colheitaRep.GetColheitaAnterior(propriedadeSelecionado.idVinculoImobiliario, this.IDParceiro, safraSelecionado.idSafra);

            if (colheitaAnterior != null)
            {
                ovTXT_Producao.Text = colheitaAnterior.ProducaoTotal.ToString();
                ovTXT_PlantasPorMetro.Text = colheitaAnterior.PlantasPorMetro.ToString();
                ovTXT_Observacao.Text = colheitaAnterior.Observacao;
            }
        }
        /// <summary>
        /// Fills a new harvest from its workflow. It loads the workflow if needed, then its
        /// property, season, the planting from IDPlantio, plot, variety and partner, shows them,
        /// locks the identifying fields and loads areas and earlier values.
        /// </summary>
        private async void ControlaColheitaPorFluxoDeAtividade()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogHorizontal);
            tpd.Show();

            try
            {
                // The workflow fixes season, property, plot and partner; its values take priority
                // over the intent.
                if (FluxoDeAtividadeAcompanhamento == null)
                    FluxoDeAtividadeAcompanhamento = await fluxoDeAtividadeAcompanhamentoBO.GetAsync(IDFluxoDeAtividadeAcompanhamento, true, true, false);

                // Properties are limited to the workflow's partner and property.
                var propriedadesDoFluxo = await vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnicaAsync(FluxoDeAtividadeAcompanhamento.IDParceiro, true, false, -1, FluxoDeAtividadeAcompanhamento.PropriedadeEntidade?.IDPropriedade);
                var safrasDoFluxo = await SeletorRepository.SafraByIDAsync(FluxoDeAtividadeAcompanhamento.SafraEntidade?.IDSafra);
                // A missing planting id becomes -1, and the result may be null.
                Plantiocolheita plantio = await PlantioColheitaBO.GetAsync(IDPlantio ?? -1);

                safraSelecionado = safrasDoFluxo?.FirstOrDefault();
                // The perennial flag comes from the workflow's crop here, and from
                // CulturaRepository elsewhere.
                culturaPerene = FluxoDeAtividadeAcompanhamento.SafraEntidade?.CulturaEntidade?.Perene == true ? 1 : 0;
                propriedadeSelecionado = propriedadesDoFluxo?.FirstOrDefault();
                TalhaoFisicoSelecionado = plantio?.IDTalhaoFisico != null ? await TalhaoFisicoBO.GetAsync(plantio.IDTalhaoFisico ?? -1, true) : null;
                // The planting's plot comes first; when there is none, the workflow's own plot is
                // used.
                if (TalhaoFisicoSelecionado == null)
                    TalhaoFisicoSelecionado = await TalhaoFisicoBO.GetAsync(FluxoDeAtividadeAcompanhamento.IDTalhaoFisico ?? -1, true);
                VariedadeSelecionada = plantio?.idvariedade != null ? await VariedadeBO.GetComDescricaoAsync(plantio.idvariedade ?? -1, true) : null;

                //Prioridade para a função de preencher o dado do FluxodeAtividade.
                IDParceiro = this.FluxoDeAtividadeAcompanhamento.IDParceiro;

                // Without a season the candidate list keeps its earlier value.
                if (safraSelecionado != null)
                {
                    if (culturaPerene == 1)
                        listVariedadeSelecionada = await VariedadeBO.GetVariedadesPorVistoriaAsync(TalhaoFisicoSelecionado == null ? -1 : TalhaoFisicoSelecionado.idtalhaofisico, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                    else if (propriedadeSelecionado != null)
                        listVariedadeSelecionada = await VariedadeBO.GetVariedadesPorPlantioAsync(TalhaoFisicoSelecionado?.idtalhaofisico ?? -1, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                    else
                        listVariedadeSelecionada = null;
                }

                // A variety is chosen automatically only when exactly one candidate exists.
                VariedadeSelecionada = listVariedadeSelecionada != null && listVariedadeSelecionada.Count() == 1 ? listVariedadeSelecionada[0] : null;

                ovTXT_Safra.Text = safraSelecionado?.descricao;
                ovTXT_Propriedade.Text = propriedadeSelecionado.propriedade_descricao;
                ovTXT_TalhaoFisico.Text = TalhaoFisicoSelecionado != null ? TalhaoFisicoSelecionado.Nome : string.Empty;
                ovTXT_Variedade.Text = VariedadeSelecionada != null ? VariedadeSelecionada.Descricao : string.Empty;

                // The variety can be changed by hand only when there is no planting.
                if (plantio != null)
                {
                    ovTXT_Variedade.Enabled = false;
                }
                else
                {
                    ovTXT_Variedade.Enabled = true;
                }
                ovTXT_Safra.Enabled = false;
                ovTXT_Propriedade.Enabled = false;
                ovTXT_TalhaoFisico.Enabled = false;
                ovTXT_PlanoCultivo.Enabled = false;

                // CarregaAreaDoPlantioOuPropriedade is async void, so the check below may see the
                // area fields before it has written them.
                CarregaAreaDoPlantioOuPropriedade();

                // Plan variables are used only when both the area and the plan field are still 0;
                // otherwise only production is recomputed.
                if (ovTXT_Area.Text.ToDecimalOrDefault() == decimal.Zero && ovTXT_Plano.Text.ToDecimalOrDefault() == decimal.Zero)
                {
                    AtualizaVariaveisDoPlanoSafra();
                }
                else
                {
                    AtualizaProducao();
                }

                // Earlier values are applied after the area, as in the property pick.
                PreencheAnteriores();

                // IDFluxoDeAtividadeAcompanhamento is never -1 on this path, so the fields stay
                // locked.
                if (IDFluxoDeAtividadeAcompanhamento == -1 && IDColheita == null)
                {
                    ovTXT_Safra.Enabled = true;
                    ovTXT_Propriedade.Enabled = true;
                    ovTXT_TalhaoFisico.Enabled = true;
                    ovTXT_Variedade.Enabled = true;
                    ovTXT_PlanoCultivo.Enabled = true;
                }
            }
            catch (Exception erro)
            {
                if (erro is RegraNegocioException)
                {
                    DCUtils.MostraMensagem(erro.Message, DCMessagePosition.CENTER);
                }
                else
                    throw erro;
            }
            finally
            {
                // The dialog is dismissed in every case, including a rethrown error.
                tpd.Dismiss();
            }
        }
        /// <summary>
        /// Fills the harvested area with the planted area for the current property, season, variety
        /// and plot, falling back to the property area, and fills the plan field with the
        /// property's cultivable area. Being async void, its callers go on before the fields
        /// change.
        /// </summary>
        private async void CarregaAreaDoPlantioOuPropriedade()
        {
            // Each missing selection becomes -1 in the key.
            long IDvinculoimobiliario = propriedadeSelecionado != null ? propriedadeSelecionado.idVinculoImobiliario : -1;
            long IDSafra = safraSelecionado != null ? safraSelecionado.idSafra : -1;
            long IDTalhaoFisico = TalhaoFisicoSelecionado != null ? TalhaoFisicoSelecionado.idtalhaofisico : -1;
            long IDVariedade = VariedadeSelecionada != null ? VariedadeSelecionada.IDVariedade : -1;
            // Suggested area is the planted area for the key; when that is exactly 0 it falls back
            // to the property area. The plan field shows the property's cultivable area, or "0"
            // when none is found.
            decimal? areaPlantio = await PlantioColheitaBO.GetAreaDoPlantioChaveAsync(IDvinculoimobiliario, IDSafra, IDVariedade, IDTalhaoFisico);

            // A null property id is passed when no property is selected.
            decimal? areaCultivavelProp = await new PropriedadeBO().GetValorAreaCultivavelPropriedadeAsync(propriedadeSelecionado?.idPropriedade);

            if (areaPlantio == 0)
            {
                areaPlantio = await PlantioColheitaBO.GetAreaDaPropriedadeChaveAsync(IDvinculoimobiliario, IDTalhaoFisico);
            }
            // Example: planted area 0 and property area 30 gives 30; a null result gives "0".
            ovTXT_Area.Text = areaPlantio != null ? areaPlantio.Value.ToMetros() : "0";
            ovTXT_Plano.Text = areaCultivavelProp != null ? areaCultivavelProp.Value.ToMetros() : "0";
        }
        /// <summary>
        /// Applies the display setting of each configurable field; start and end dates share one
        /// setting, and production uses its own lock rule.
        /// </summary>
        private void AjustaCampoConformeConfiguracoesDeColheita()
        {
            AjustaCampo(ovLBL_PlanoCultivo, ovTXT_PlanoCultivo, ovLL_PlanoCultivo, DCConfiguracao.COLHEITA_EXIBICAO_PLANOCULTIVO);
            AjustaCampo(ovLBL_Stand, ovTXT_Stand, ovLL_Stand, DCConfiguracao.COLHEITA_EXIBICAO_STAND);
            AjustaCampo(ovLBL_DataInicial, ovTXT_DataInicial, ovLL_DataInicial, DCConfiguracao.COLHEITA_EXIBICAO_DATAINICIODATATERMINO);
            AjustaCampo(ovLBL_DataFinal, ovTXT_DataFinal, ovLL_DataFinal, DCConfiguracao.COLHEITA_EXIBICAO_DATAINICIODATATERMINO);
            // The last two arguments are false and the area layout, so AjustaCampo does not resize
            // that layout here.
            AjustaCampo(ovLBL_PlantasPorMetro, ovTXT_PlantasPorMetro, ovLL_PlantasPorMetro, DCConfiguracao.COLHEITA_EXIBICAO_PLANTASPORMETRO, false, ovLL_AreaColhida);
            AjustaCampo(ovLBL_Observacao, ovTXT_Observacao, ovLL_Observacao, DCConfiguracao.COLHEITA_EXIBICAO_OBSERVACAO);
            AjustaCampo(ovLBL_ProdutividadeColhida, ovTXT_Produtividade, ovLL_ProdutividadeColhida, DCConfiguracao.COLHEITA_EXIBICAO_PRODUTIVIDADE);
            AjustaCampoProducaototal(ovTXT_ProducaoTotal, DCConfiguracao.COLHEITA_EXIBICAO_PRODUCAOTOTAL);
        }
        /// <summary>
        /// Config values: "0" means shown and optional, "1" means shown and required (with a " *"
        /// on the label, only if the field is enabled), "2" means hidden. Any other value leaves
        /// the field as it is.
        /// </summary>
        public static void AjustaCampo(TextView ovLBL, CustomFormEditText ovTXT, LinearLayout ovLL, string keyExibicao, Boolean ajustarTamanhoCampo = false, LinearLayout ovLLASerAjustado = null)
        {
            // Read with the indexer, so the key must exist in Configuracoes.
            string auxRetorno = Configuracoes[keyExibicao];

            // obrigatório
            if (auxRetorno == "0")
            {
                ovLL.Visibility = ViewStates.Visible;
                ovTXT.attr_isRequired = false;
            }
            // opcional
            else if (auxRetorno == "1")
            {
                // With "1" and a disabled field nothing changes: visibility, required flag and
                // label stay as they were.
                if (ovTXT.Enabled)
                {
                    ovLL.Visibility = ViewStates.Visible;
                    ovTXT.attr_isRequired = true;
                    // The check keeps repeated calls from adding a second asterisk.
                    if (!ovLBL.Text.Contains("*"))
                    {
                        ovLBL.Text += " *";
                    }
                }
            }
            //se não é exibido
            else if (auxRetorno == "2")
            {
                // Hidden fields are never required, so validation does not block on them.
                ovLL.Visibility = ViewStates.Gone;
                ovTXT.attr_isRequired = false;
                if (ajustarTamanhoCampo)
                {
                    // When the optional field is hidden, the neighbouring layout is stretched to
                    // fill the row.
                    ovLLASerAjustado.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1);
                }
            }
        }
        public void AjustaCampoProducaototal(CustomFormEditText ovTXT, string bloqueiaCampo)
        {
            // "1" locks total production and turns on its calculation; "0" allows editing. Any
            // other value leaves both unchanged.
            string auxRetorno = Configuracoes[bloqueiaCampo];
            //permitir alteração
            if (auxRetorno == "0")
            {
                ovTXT.Enabled = true;
            }
            //bloquear para edição
            else if (auxRetorno == "1")
            {
                // Locking and calculation go together; see AtualizaProducao.
                ovTXT.Enabled = false;
                CalculaProducaoTotal = true;
            }
        }
        /// <summary>
        /// Returns false with a message when the observation is required and shorter than the
        /// configured minimum.
        /// </summary>
        public bool ValidaCaractersMinimoCampoObservacao()
        {
            if (Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_OBSERVACAO] == "1")
            {
                int observacaoLength = ovTXT_Observacao.Length();
                // The minimum length applies only while the observation is required; a missing
                // setting means 0.
                int? caracteresMinimos = (Configuracoes[DCConfiguracao.COLHEITA_OBSERVACAO_CARACTERESMINIMOS] ?? "0").ToInt();
                // Example: minimum "20" and 12 characters typed fails. If ToInt gives null, the
                // comparison is false and the check passes.
                if (observacaoLength < caracteresMinimos)
                {
                    // The message inserts the raw setting text as the minimum.
                    DCUtils.MostraMensagem(string.Empty, string.Format(TZ.TXT_FAVORPREENCHEROCAMPOOBSERVACAOCOMONUMEROMINIMODE0(), Configuracoes[DCConfiguracao.COLHEITA_OBSERVACAO_CARACTERESMINIMOS]), DCMessagePosition.CENTER);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns false with a message when images are required and the harvest has none stored.
        /// </summary>
        public bool ValidaImagens()
        {
            if (Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_IMAGEM] == "1")
            {
                // Images belong to a saved harvest, so an unsaved one always fails when images are
                // required.
                var auxImagens = (colheita != null && (colheita.idColheita.HasValue)) ? new PlantioColheitaImagemBO().GetListPorPlantioColheita(this.colheita.idColheita.Value, true) : null;
                // Example: a saved harvest with two stored images passes; one with none, or an
                // unsaved one, fails.
                if (auxImagens == null || auxImagens.Count < 1)
                {
                    DCUtils.MostraMensagem(string.Empty, TZ.MSG_ACOLHEITADEVEPOSSUIRAOMENOSUMAIMAGEM(), DCMessagePosition.CENTER);
                    return false;
                }
            }
            return true;
        }
        private void AjustaMenuImagens(IMenuItem menu)
        {
            // Values "0" and "1" both show the image item; only "2" hides it.
            if (Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_IMAGEM] != "2")
            {
                menu.SetVisible(true);
            }
            else
            {
                menu.SetVisible(false);
            }
        }


        /// <summary>
        /// Loads the report rows for the stored harvest and starts a thread that builds the PDF and
        /// opens it; it only warns when there is no data or a report is still running.
        /// </summary>
        private void GerarSOLMERA()
        {
            // IDColheita.Value is read, matching the report item being hidden for a new harvest.
            List<ContainerSOLMERAColheita> DadosColheitaSOLMERA = PlantioColheitaBO.GetSOLMERAColheita(IDColheita.Value);

            if (DadosColheitaSOLMERA == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.DadosAtendimentoNaoLocalizados), DCMessagePosition.CENTER);
                return;
            }

            // Only one report thread runs at a time; a second request while it is alive is
            // refused.
            if (ThreadRelatorio != null && ThreadRelatorio.IsAlive)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.AguardeOProcessoAtual), DCMessagePosition.CENTER);
                return;
            }

            // The visit's partner name comes first; the first report row's partner is the
            // fallback.
            string nomeParceiro = RegraAtendimento.atendimento.parceiro_nome ?? DadosColheitaSOLMERA.FirstOrDefault()?.Parceiro;

            // The thread runs an async lambda that awaits ExibeRelatorio.
            ThreadRelatorio = new Thread(async () =>
            {
                await ExibeRelatorio(nomeParceiro, DadosColheitaSOLMERA);
            });
            ThreadRelatorio.Start();
        }

        public async Task<string> EnviarRelatorioEmail(string NomeRelatorio, List<ContainerSOLMERAColheita> lista, List<PlantioColheitaImagem> imagens)
        {
            // Callers can pass images, which CriaRelatorio then uses instead of loading them.
            return await CriaRelatorio(NomeRelatorio, lista, imagens);
        }

        /// <summary>
        /// Builds the PDF and asks Android to open it through GetIntentPDF; each step has its own
        /// error message.
        /// </summary>
        private async Task ExibeRelatorio(string Produtor, List<ContainerSOLMERAColheita> lista)
        {
            string _filePath = String.Empty;
            try
            {
                _filePath = await CriaRelatorio(Produtor, lista);
            }
            catch (Exception ex)
            {
                // A creation error shows its message and stack trace, and _filePath stays empty
                // for the step below.
                DCUtils.MostraMensagem(string.Empty, ex.Message + " " + ex.StackTrace, DCMessagePosition.CENTER);
            }

            try
            {
                StartActivity(GetIntentPDF(_filePath));
            }
            catch (Exception)
            {
                // Any failure to open the file is reported as a permission message.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.Msg_SemPermissao), DCMessagePosition.CENTER);
            }
        }

        /// <summary>
        /// Pads a label with dots up to the given length and adds a colon. Example: "SAFRA", 8
        /// gives "SAFRA...:", upper-cased by default.
        /// </summary>
        private static string InserePontosParaRelatorio(string texto, int tamanho, bool Upper = true)
        {
            // Text already at or past the length gets no dots, only the colon. Example:
            // "OBSERVACAO" with length 5 gives "OBSERVACAO:".
            while (texto.Length < tamanho)
            {
                texto += ".";
            }
            texto += ":";

            if (Upper)
            {
                texto = texto.ToUpper();
            }

            return texto;
        }

        /// <summary>
        /// Writes one page per harvest row with partner, property and activity blocks, then the
        /// observation and images, and returns the value of TerminaPDF, which ExibeRelatorio uses
        /// as the file path.
        /// </summary>
        private async Task<string> CriaRelatorio(string Produtor, List<ContainerSOLMERAColheita> lista, List<PlantioColheitaImagem> imagens = null)
        {
            // Any run of characters other than letters and digits becomes '_', so the partner name
            // can be used in the file name; a timestamp keeps file names unique.
            String fileName = Regex.Replace(Produtor ?? "", "[^0-9a-zA-Z]+", "_");
            float posY;
            float posYP;
            float posYC;

            // Example: partner "Sitio A&B" becomes "Sitio_A_B", and the file name is that, an
            // underscore, the current date and time as dd-MM-yyyy_HH-mm-ss, and ".pdf".
            String rFileName = string.Format("{0}_{1}.pdf", fileName, Contexto.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss"));

            reportPDF pdf = new reportPDF(rFileName, 25, 25, 30, 30);

            pdf.IniciaPDF(TZ.TXT_SOLMERA_COLHEITA().ToUpper(), "");

            // Set after the first full row, so each later full row starts on a new page.
            bool temRegistros = false;
            foreach (ContainerSOLMERAColheita item in lista)
            {
                // Rows with IDColheita -1 skip the header block, but still get the observation and
                // image sections.
                if (item.IDColheita != -1)
                {
                    if (temRegistros)
                        pdf.NovaPagina();

                    // Both columns start at the same height; posYP tracks the partner column and
                    // posYC the contact column.
                    pdf.AdicionaTextoDestaque(GetString(Resource.String.Comunidade).ToUpper(), 9);
                    posY = pdf.PosicaoY;
                    posYP = pdf.PosicaoY;
                    posYC = pdf.PosicaoY;
                    // Long names are split into 35-character lines. Example: 80 characters gives 3
                    // lines of 35, 35 and 10.
                    if (item.Parceiro.Length > 35)
                    {
                        // Number of 35-character chunks, rounded up.
                        var partes = item.Parceiro.Length / 35;
                        int Txt = 0;
                        if (item.Parceiro.Length % 35 != 0)
                        { partes += 1; }

                        // Txt is the start of each chunk: 0, 35, 70 and so on.
                        for (int i = 1; i <= partes; i++)
                        {
                            if (i == 1)
                            {
                                // Only the first chunk gets the dotted label; later chunks are
                                // written under it with an empty label.
                                pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(nomenclaturaParceiro, 20, true), item.Parceiro.Substring(Txt, 35), 115, 0, posYP, 0, 9, false, 100);
                            }
                            else if (i > 1 && i < partes)
                            {
                                pdf.AdicionaLabelTextoXY("", item.Parceiro.Substring(Txt, 35), 115, 0, posYP, 0, 9, false, 100);
                            }
                            else
                            {
                                // The last chunk takes the remainder, or a full 35 when the length
                                // divides evenly. Example: 70 characters give two full chunks.
                                if (item.Parceiro.Length % 35 != 0)
                                {
                                    pdf.AdicionaLabelTextoXY("", item.Parceiro.Substring(Txt, item.Parceiro.Length % 35), 115, 0, posYP, 0, 9, false, 100);
                                }
                                else
                                {
                                    pdf.AdicionaLabelTextoXY("", item.Parceiro.Substring(Txt, 35), 115, 0, posYP, 0, 9, false, 100);
                                }
                            }
                            // posYP follows each written line so the next chunk goes below it.
                            posYP = pdf.PosicaoY;
                            Txt += 35;
                        }
                    }
                    else
                    {
                        pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(nomenclaturaParceiro, 20, true), item.Parceiro, 115, 0, posYP, 0, 9, false, 100);
                        posYP = pdf.PosicaoY;
                    }

                    if (item.Contato != null)
                    {
                        // Contact uses the same chunking with 20 characters. Example: 45
                        // characters give chunks of 20, 20 and 5.
                        if (item.Contato.Length > 20)
                        {
                            var partes = item.Contato.Length / 20;
                            int Txt = 0;
                            if (item.Contato.Length % 20 != 0)
                            { partes += 1; }

                            for (int i = 1; i <= partes; i++)
                            {
                                if (i == 1)
                                {
                                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_CONTATO), 18, true), item.Contato.Substring(Txt, 20), 105, 320, posYC, 0, 9, false, 100);
                                }
                                else if (i > 1 && i < partes)
                                {
                                    pdf.AdicionaLabelTextoXY("", item.Contato.Substring(Txt, 20), 105, 320, posYC, 0, 9, false, 100);
                                }
                                else
                                {
                                    if (item.Contato.Length % 20 != 0)
                                    {
                                        pdf.AdicionaLabelTextoXY("", item.Contato.Substring(Txt, item.Contato.Length % 20), 105, 320, posYC, 0, 9, false, 100);
                                    }
                                    else
                                    {
                                        pdf.AdicionaLabelTextoXY("", item.Contato.Substring(Txt, 20), 105, 320, posYC, 0, 9, false, 100);
                                    }
                                }
                                posYC = pdf.PosicaoY;
                                Txt += 20;
                            }
                        }
                        else
                        {
                            pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_CONTATO), 18, true), item.Contato, 105, 320, posYC, 0, 9, false, 100);
                            posYC = pdf.PosicaoY;
                        }
                    }
                    else
                    {
                        // A null contact still prints the label with no value.
                        pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_CONTATO), 18, true), item.Contato, 105, 320, posYC, 0, 9, false, 100);
                        posYC = pdf.PosicaoY;
                    }


                    // The next row starts below whichever column, name or contact, wrapped
                    // further.
                    posY = (posYP > posYC) ? posYP : posYC;
                    // User and visit start date share one line, with the date in the right column
                    // at x 320.
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_USUARIO), 20, true), item.Usuario, 115, 0, posY, 0, 9, false, 100);
                    // The visit start date is printed as dd/MM/yyyy.
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_DATAINICIO), 18, true), item.DataInicio != null ? item.DataInicio.ToString("dd/MM/yyyy") : "", 105, 320, posY, 0, 9, false, 100);

                    posY = pdf.PosicaoY;

                    float lbl_TipoDeAtendimento_Height = TextMeter.MeasureTextSize(item.TipoDeAtendimento, pdf.LarguraUtildaPagina, 10, "Consolas").Height;
                    // The TXT_HORAS label is printed with the visit type as its value.
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.TXT_HORAS), 20, true), item.TipoDeAtendimento, 115, 0, 9, false, 100);

                    pdf.AvancaPonteiro(15);


                    // Property block: name, address, district and city, one per line.
                    pdf.AdicionaTextoDestaque(GetString(Resource.String.TXT_PROPRIEDADE).ToUpper(), 9);

                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.TXT_PROPRIEDADE), 20, true), item.Propriedade, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.TXT_ENDERECO), 20, true), item.Endereco, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.prompt_bairro), 20, true), item.Bairro, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.prompt_municipio), 20, true), item.Cidade, 115, 0, 9, false, 100);
                    pdf.AvancaPonteiro(15);


                    pdf.AdicionaTextoDestaque(TZ.TXT_DADOSDAATIVIDADE().ToUpper(), 9);
                    posY = pdf.PosicaoY;
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.MenuColheita), 20, true), TZ.MENU_COLHEITA().ToUpper(), 115, 0, 9, false, 100);
                    // Stand is cut to 46 characters to fit the right column.
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.stand), 18, true), item.Stand?.Length > 46 ? item.Stand.Substring(0, 46) : item.Stand, 105, 320, posY, 0, 9, false, 100);

                    posY = pdf.PosicaoY;
                    // Season is cut to 46 characters.
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.TXT_SAFRA), 20, true), item.Safra?.Length > 46 ? item.Safra.Substring(0, 46) : item.Safra, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_DATA_INICIO(), 18, true), item.DataInicioColheita != null ? item.DataInicioColheita.ToString("dd/MM/yyyy") : "", 105, 320, posY, 0, 9, false, 100);

                    posY = pdf.PosicaoY;
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(TZ.TXT_TALHAO(), 20, true), item.AreaTalhao, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_DATA_TERMINO(), 18, true), item.DataFimColheita != null ? item.DataFimColheita.ToString("dd/MM/yyyy") : "", 105, 320, posY, 0, 9, false, 100);

                    posY = pdf.PosicaoY;
                    // Variety is cut to 34 characters.
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.variedade), 20, true), item.Variedade?.Length > 34 ? item.Variedade.Substring(0, 34) : item.Variedade, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_PLANTASPORMETRO), 18, true), item.PlantasPorMetro?.ToString(), 105, 320, posY, 0, 9, false, 100);

                    posY = pdf.PosicaoY;
                    // Production and area are stored as text; '.' is turned into ',' before
                    // Convert.ToDecimal, which parses with the current culture, and the result is
                    // printed with two decimals and its unit.
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(TZ.TXT_PRODUCAO(), 20, true), String.IsNullOrEmpty(item.Producao) ? "" : Convert.ToDecimal(item.Producao.Replace('.', ',')).ToString("N2") + " " + item.UM_Prod, 115, 0, 9, false, 100);
                    pdf.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_AREACOLHEITA(), 18, true), String.IsNullOrEmpty(item.AreaColheita) ? "" : Convert.ToDecimal(item.AreaColheita.Replace('.', ',')).ToString("N2") + " " + item.UM_Area, 105, 320, posY, 0, 9, false, 100);

                    posY = pdf.PosicaoY;
                    // Productivity is printed with three decimals, and its unit is written as
                    // production unit over area unit.
                    pdf.AdicionaLabelTexto(InserePontosParaRelatorio(TZ.TXT_CONFIGURADORCOLHEITA_PRODUTIVIDADE(), 20, true), String.IsNullOrEmpty(item.ProdutividadeColheita) ? "" : Convert.ToDecimal(item.ProdutividadeColheita.Replace('.', ',')).ToString("N3") + " " + item.UM_Prod + "/" + item.UM_Area, 115, 0, 9, false, 100);

                    temRegistros = true;
                }
                pdf.AvancaPonteiro(15);

                //Observação
                pdf.AdicionaTextoDestaque(GetString(Resource.String.observacao).ToUpper(), 9);
                // The observation box height is the measured text height plus 20.
                if (!string.IsNullOrEmpty(item.Observacao))
                {
                    pdf.AdicionaCaixaDeTextoXY(item.Observacao, 0, pdf.PosicaoY, pdf.LarguraUtildaPagina, TextMeter.MeasureTextSize(item.Observacao, pdf.LarguraUtildaPagina, 10, "Consolas").Height + 20);
                }

                // Images are loaded by IDColheita when none were passed; once loaded, the list is
                // reused for later rows.
                if (imagens == null || !imagens.Any())
                    imagens = new PlantioColheitaImagemBO().GetListPorPlantioColheita(this.IDColheita.Value, false);
                // On a page change, posY is set to pdf.PosicaoYAnterior.
                pdf.eventoAoMudarPagina = () =>
                {
                    posY = pdf.PosicaoYAnterior;
                };
                if (imagens != null && imagens.Any())
                {
                    pdf.AvancaPonteiro(15);
                    pdf.AdicionaTextoDestaque(GetString(Resource.String.imagens).ToUpper(), 9);

                    // The widest image, read with iTextSharp's Image.GetInstance, sets the scale
                    // for every caption column.
                    float? MaxWidthImage = imagens.Select(s => iTextSharp.text.Image.GetInstance(s.Imagem).Width).Max();
                    // Widths above 650 are capped at 600. The caption column starts at (170 /
                    // width) × 100 + 270. Example: width 400 gives about 312.5.
                    MaxWidthImage = MaxWidthImage > 650 ? 600 : MaxWidthImage;
                    int presetMaxWidthImageOver = 170;
                    float? escalaRealMaxWidthImage = (presetMaxWidthImageOver / MaxWidthImage) * 100;
                    float presetMaxWidthImage = 270;
                    float? finalMaxWidthImage = escalaRealMaxWidthImage + presetMaxWidthImage;

                    var heightPagina = pdf.GetHeightPagina();
                    float auxHeightImage = 0;
                    var auxPosNovaPagina = pdf.PosicaoY;
                    foreach (var imagem in imagens)
                    {
                        // Each image starts 6 below the current position.
                        posY = pdf.PosicaoY + 6;
                        // Caption height is measured with finalMaxWidthImage as the width
                        // argument, plus 150 for captions over 1000 characters and 15 otherwise.
                        int lbl_Observacao_Height = TextMeter.MeasureTextSize(imagem.Observacao, finalMaxWidthImage.Value, 10, "Courier").Height + (imagem.Observacao?.Length > 1000 ? 150 : 15);
                        int heightColocarNaFolha = lbl_Observacao_Height + 10;
                        // A new page is started when the caption height plus a margin no longer
                        // fits below the current position.
                        bool novaPagina = pdf.NovaPagina(heightColocarNaFolha + 18 + posY);
                        // After a page break the position moves down 15 and restarts from the new
                        // page's current Y.
                        if (novaPagina)
                        {
                            pdf.AvancaPonteiro(15);
                            posY = pdf.PosicaoY;
                        }

                        // The image is placed at the left margin; the second item of the result is
                        // used as the image height below.
                        var imagemInserida = pdf.AdicionaXYImagem(imagem.Imagem, 0, posY, 223, 160, MaxWidthImage);

                        auxHeightImage = imagemInserida.Item2;
                        var auxImagePosY = pdf.PosicaoY;
                        // The caption title is written at the caption column, level with the image
                        // top.
                        pdf.AdicionaTextoDestaqueXY(GetString(Resource.String.TXT_OBSERVACAO), finalMaxWidthImage.Value, posY, 9);
                        if (!String.IsNullOrEmpty(imagem.Observacao))
                            imagem.Observacao = imagem.Observacao;

                        posY += 15;
                        var auxPosY = posY;
                        // The caption box is as tall as the taller of the caption and the image,
                        // minus the 15 already moved down.
                        pdf.AdicionaCaixaDeTextoXY(imagem.Observacao, finalMaxWidthImage.Value + 2, posY, pdf.LarguraUtildaPagina - finalMaxWidthImage.Value, ((lbl_Observacao_Height > auxHeightImage ? lbl_Observacao_Height : auxHeightImage) - 15));
                        // The pointer moves past the image height plus 15.
                        pdf.AvancaPonteiro(auxHeightImage + 15);
                    }
                }
            }

            return pdf.TerminaPDF();
        }

        /// <summary>
        /// Sets the area-to-harvest block labels with their units and applies the display setting
        /// of each field.
        /// </summary>
        private void ajustaCamposAcolher()
        {
            //ajusta área a colher
            ovLBL_AreaAColher.Text = TZ.TXT_AREAACOLHER() + "(" + descricaoUnidadeDeMedida + ")";

            // Area to harvest has its own rule: only "1" shows it, and it is never marked
            // required.
            if (Configuracoes[DCConfiguracao.EXIBIR_AREA_A_COLHER] == "1")
            {
                ovLL_AreaAColher.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                ovLL_AreaAColher.Visibility = Android.Views.ViewStates.Gone;
            }

            //ajusta entrega área a colher
            ovLBL_EntregaAreaAColher.Text = TZ.TXT_ENTREGAAREAACOLHER();
            // Delivery and productivity use AjustaCampo's 0/1/2 rule.
            AjustaCampo(ovLBL_EntregaAreaAColher, ovTXT_EntregaAreaAColher, ovLL_EntregaAreaAColher, DCConfiguracao.EXIBIR_ENTREGA_AREA_A_COLHER);

            //ajusta produtividade Área a colher
            ovLBL_ProdutividadeAreaAColher.Text = TZ.TXT_PRODUTIVIDADEAREAACOLHER() + "(" + siglaUnidadeDeMedidaProdutividade + ")";
            AjustaCampo(ovLBL_ProdutividadeAreaAColher, ovTXT_ProdutividadeAreaAColher, ovLL_ProdutividadeAreaAColher, DCConfiguracao.EXIBIR_PRODUTIVIDADE_AREA_A_COLHER);
        }
        /// <summary>
        /// Area to harvest = area minus the last non-empty decade, checked from 3 down to 1.
        /// Example: area 100 and decade 2 = 70 gives 30. Nothing happens when decades are hidden or
        /// the area is empty.
        /// </summary>
        void calcularAreaAColher()
        {
            decimal? valorDecendio, valorArea;

            // Both start at 0, so with every decade empty the area to harvest equals the area.
            valorDecendio = 0;
            valorArea = 0;
            if ((Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_DECENDIO] ?? "0") == "1")
            {
                if (!string.IsNullOrEmpty(ovTXT_Decendio3.Text))
                {
                    // Later decades are checked first, so decade 3 wins over 2 and 2 over 1.
                    valorDecendio = ovTXT_Decendio3.Text.ToDecimal();
                }
                else if (!string.IsNullOrEmpty(ovTXT_Decendio2.Text))
                {
                    valorDecendio = ovTXT_Decendio2.Text.ToDecimal();
                }
                else if (!string.IsNullOrEmpty(ovTXT_Decendio1.Text))
                {
                    valorDecendio = ovTXT_Decendio1.Text.ToDecimal();
                }
                valorArea = ovTXT_Area.Text.ToDecimal();

                if (valorArea != null)
                {
                    // The result is not floored: area 50 with decade 60 gives -10.
                    decimal valorFinal = valorArea.Value - valorDecendio.Value;
                    // The value is written with plain ToString, not ToMetros.
                    this.ovTXT_AreaAColher.Text = valorFinal.ToString();
                }
            }
        }

        private void PreencheDecendios()
        {
            // Rows are loaded by the harvest id and replace ColheitaDecendioList, which
            // AssociaValoresDecendios later updates.
            ColheitaDecendioList = new ColheitaDecendioBO().GetListaDecendiosPorPlantioColheita(Convert.ToInt64(colheita.idColheita));

            foreach (var colheitaDecendio in ColheitaDecendioList)
            {
                // Each decade row is matched to its field through the configurator id stored in
                // the field's Tag.
                if (colheitaDecendio.IDConfiguradorColheitaDecendio == (long)ovTXT_Decendio1.Tag)
                {
                    // A null value is written as null; otherwise it is parsed and reformatted with
                    // ToMetros. Rows whose configurator matches no field Tag are ignored.
                    ovTXT_Decendio1.Text = colheitaDecendio.ValorDecendio != null ? colheitaDecendio.ValorDecendio.ToDecimal().Value.ToMetros() : colheitaDecendio.ValorDecendio;
                    // Recording the loaded value means a later focus loss without edits does not
                    // clear the decades after it.
                    DecendioOldValues[0] = ovTXT_Decendio1.Text.ToDecimal();
                }
                else if (colheitaDecendio.IDConfiguradorColheitaDecendio == (long)ovTXT_Decendio2.Tag)
                {
                    ovTXT_Decendio2.Text = colheitaDecendio.ValorDecendio != null ? colheitaDecendio.ValorDecendio.ToDecimal().Value.ToMetros() : colheitaDecendio.ValorDecendio;
                    DecendioOldValues[1] = ovTXT_Decendio2.Text.ToDecimal();
                }
                else if (colheitaDecendio.IDConfiguradorColheitaDecendio == (long)ovTXT_Decendio3.Tag)
                {
                    ovTXT_Decendio3.Text = colheitaDecendio.ValorDecendio != null ? colheitaDecendio.ValorDecendio.ToDecimal().Value.ToMetros() : colheitaDecendio.ValorDecendio;
                    DecendioOldValues[2] = ovTXT_Decendio3.Text.ToDecimal();
                }
            }
        }

        /// <summary>
        /// Configurators are matched to decade fields by position, so their order must match fields
        /// 1 to 3. Existing rows are updated; missing rows are added with id -1.
        /// </summary>
        private void AssociaValoresDecendios()
        {
            // i is the 1-based position of the configurator; a fourth or later configurator gets
            // an empty value.
            int i = 0;
            foreach (var ConfiguradorColheitaDecendio in ConfiguradorColheitaDecendioList)
            {
                i++;
                string valor = "";
                switch (i)
                {
                    case 1:
                        valor = ovTXT_Decendio1.Text;
                        break;
                    case 2:
                        valor = ovTXT_Decendio2.Text;
                        break;
                    case 3:
                        valor = ovTXT_Decendio3.Text;
                        break;
                    default:
                        break;
                }
                // Rows are matched on the configurator id.
                var ColheitaDecendio = this.ColheitaDecendioList.Where(x => x.IDConfiguradorColheitaDecendio == ConfiguradorColheitaDecendio.IdConfiguradorColheitaDecendio).ToList();
                if (ColheitaDecendio.Count > 0)
                {
                    // The count check above guarantees a match, so FirstOrDefault is not null
                    // here.
                    this.ColheitaDecendioList
                        .Where(x => x.IDConfiguradorColheitaDecendio == ConfiguradorColheitaDecendio.IdConfiguradorColheitaDecendio)
                        .ToList()
                        .FirstOrDefault()
                        .ValorDecendio = valor;
                }
                else
                {
                    // New rows use the harvest id when it exists, otherwise -1, with
                    // IDColheitaDecendio -1.
                    this.ColheitaDecendioList.Add(
                        new ColheitaDecendio()
                        {
                            IDColheitaDecendio = -1,
                            IDPlantioColheita = colheita.idColheita.HasValue ? Convert.ToInt64(this.colheita.idColheita) : -1,
                            IDConfiguradorColheitaDecendio = ConfiguradorColheitaDecendio.IdConfiguradorColheitaDecendio,
                            ValorDecendio = valor
                        }
                    );
                }
            }
        }
    }
}
