/*
 * Screen for creating, viewing, editing and deleting one crop inspection, with a PDF report of it.
 * OnCreate reads the intent extras and loads the display settings, then Inicializa creates or
 * loads the inspection and, inside a workflow, fills and locks fields from that workflow. After
 * that, the click handlers fill the selection fields (season, property, plan, plot, variety and
 * descriptive choices). AtualizaVariaveisVistoria then recalculates area, yields, production,
 * harvest forecast and planting dates through RegraVistoria. Saving copies the fields into the
 * shared vistoria object through AssociaValoresCampos, stores it, and inside a workflow also
 * writes the workflow link and a history entry. Many methods depend on the same mutable flags
 * (_VALIDAAREA, alterouProdutividade, SomenteLeitura, culturaPerene), so the order in which they
 * are set before each recalculation matters.
 */
namespace com.pelnedex.crm.activities.vistoria
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using arquitetura.cm.geral;
    using arquitetura.regras.atendimento;
    using arquitetura.repository.atendimento;
    using arquitetura.repository.configuracao;
    using arquitetura.repository.ocorrenciavistoria;
    using arquitetura.repository.planoplantio;
    using contracts.ocorrenciavistoria;
    using domain.desenvolvimento;
    using domain.estadio;
    using domain.ocorrenciavistoria;
    using domain.ocorrenciavistoriaimagem;
    using domain.plantiocolheita;
    using domain.planoplantio;
    using domain.propriedade;
    using domain.safra;
    using domain.stand;
    using domain.uniformidade;
    using domain.vinculoimobiliario;
    using domain.vistoria;
    using fluxodeatividadeacompanhamento;
    using utils;
    using utils.componentes;
    using utils.enuns;
    using activities.relatorio;
    using CRM.Entidades.enums;
    using CRM.Entidades.container;
    using CRM.Entidades.entidades;
    using HelperEntidades = CRM.Entidades.DCUtils;
    using HelpDAO = CRM.DAO.Contexto;
    using regras = global::CRM.Regras.regras;
    using arquitetura.regras.vistoria;
    using global::com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
    using global::com.pelnedex.crm.arquitetura.repository.safra;
    using global::com.pelnedex.crm.contracts.safra;
    using global::com.pelnedex.crm.contracts.planoplantio;
    using global::com.pelnedex.crm.arquitetura.repository.cultura;
    using arquitetura.regras.planocultivo;
    using arquitetura.seletores;
    using Safra = global::com.pelnedex.crm.domain.safra.Safra;
    using Vistoria = global::com.pelnedex.crm.domain.vistoria.Vistoria;
    using Stand = global::com.pelnedex.crm.domain.stand.Stand;
    using Estadio = global::com.pelnedex.crm.domain.estadio.Estadio;
    using Uniformidade = global::com.pelnedex.crm.domain.uniformidade.Uniformidade;
    using Desenvolvimento = global::com.pelnedex.crm.domain.desenvolvimento.Desenvolvimento;
    using PlanoPlantio = global::com.pelnedex.crm.domain.planoplantio.PlanoPlantio;
    using UnidadeDeMedida = global::com.pelnedex.crm.domain.unidadedemedida.UnidadeDeMedida;

#pragma warning disable CS0618 // Type or member is obsolete
    // ConfigurationChanges lists orientation and screen size, so Android hands a rotation to the
    // running activity instead of recreating it, and the selections held in the fields below
    // survive turning the device.
    [Activity(Label = "VistoriaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
#pragma warning restore CS0618 // Type or member is obsolete
    public partial class VistoriaActivity : CRMActivity
    {
        #region Shape

        /// <summary>
        /// Partner wording: the PARCEIRO string passed through the context's producer nomenclature;
        /// read by the existing-workflow confirmation message in GetVerificaVinculoComFluxo.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.PARCEIRO));

        #endregion

        /// <summary>
        /// Repositories come from their shared Instance properties; atendimentoDAO also deletes a
        /// new attendance when the user jumps to an existing workflow, and loads the inspection's
        /// attendance inside a workflow.
        /// </summary>
        private AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;

        private ISafraRepository safraRep = SafraRepository.Instance;
        private VinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRepository.Instance;
        private IPlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;
        private IOcorrenciaVistoriaRepository ocorrenciaVistoriaRep = OcorrenciaVistoriaRepository.Instance;

        /// <summary>
        /// Current picks of the selector popups. Item clicks set them and clear callbacks null
        /// them; AssociaValoresCampos copies their ids and descriptions into vistoria, and
        /// AtualizaVariaveisVistoria sends their ids, or -1 when null, to the rules.
        /// </summary>
        private Safra safraSelecionado;
        private VinculoImobiliario propriedadeSelecionado;
        private PlanoPlantio planoCultivoSelecionado;
        private Stand standSelecionado;
        private Uniformidade uniformidadeSelecionado;
        private Desenvolvimento desenvolvimentoSelecionado;
        private Estadio estadioSelecionado;
        private Variedade VariedadeSelecionada;
        private Tipodeplantio TipodeplantioSelecionado;
        private Talhaofisico TalhaoFisicoSelecionado;
        private EntidadeGenerica EnfolhamentoSelecionado;
        private EntidadeGenerica BienalidadeSelecionada;
        private EntidadeGenerica CondicoesClimaticasSelecionada;
        /// <summary>
        /// Inspection being edited: a new Vistoria with novo = true, or the one returned by
        /// FindVistoria. Inicializa creates it, so code that runs before Inicializa sees null.
        /// </summary>
        private Vistoria vistoria;
        /// <summary>
        /// From the idVistoria extra. OnCreate turns -1 into null, so null means a new inspection
        /// until SalvarAsync copies the saved id back from vistoria.
        /// </summary>
        private long? IDVistoria;
        /// <summary>
        /// Starts as the inverse of PermiteEditarAtendimentoRetroativo for the static current
        /// attendance, evaluated when the activity object is built; OnCreate may then set it to
        /// whether the linked workflow is Concluido.
        /// </summary>
        private bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// -1 means the inspection is outside any workflow. Many branches test this value to choose
        /// between the workflow's partner and the current attendance's partner, and to decide
        /// whether the workflow link is saved.
        /// </summary>
        private long IDFluxoDeAtividadeAcompanhamento = -1;
        /// <summary>
        /// OnCreate replaces this instance with the controller's workflow, which may be null; later
        /// code checks for null and loads the workflow when it is needed.
        /// </summary>
        private FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamento();
        private bool requerPropriedade = false;
        /// <summary>
        /// When true, a save inside a workflow also writes a history entry: INCLUSAO for a new
        /// inspection, EDICAO otherwise.
        /// </summary>
        private bool SalvarHistorico = true;
        private long? IDFluxoDeAtividadeEtapa;
        /// <summary>
        /// Ids from the intent extras. IDParceiro and IDAtendimento default to 0. IDPlantio is read
        /// with -1 for a missing value and then set to null.
        /// </summary>
        private long IDParceiro = 0;
        private long IDAtendimento = 0;
        private long? IDPlantio = null;
        private FluxoDeAtividadeAcompanhamentoHistoricoOperacao Operacao;
        /// <summary>
        /// Static display settings from VistoriaBO.GetConfiguracoesVistoria, keyed by VISTORIA_*
        /// names and read by the static AjustaCampo and the image and germination rules; indexing a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<String, String> Configuracoes;
        /// <summary>
        /// Area stored on the loaded inspection. AtualizaVariaveisVistoria compares the area field
        /// with it to decide whether to recompute the area, and adds it to the area the rules
        /// report as available.
        /// </summary>
        private decimal? AreaVistoriaSalva;
        /// <summary>
        /// Business objects built with null arguments and reused for plot and variety lookups
        /// across handlers.
        /// </summary>
        private regras.TalhaoFisicoBO TalhaoFisicoBO = new regras.TalhaoFisicoBO(null, null);
        private regras.VariedadeBO VariedadeBO = new regras.VariedadeBO(null, null);
        /// <summary>
        /// Thread that builds the report; GerarSOLMERA refuses to start another one while this
        /// thread IsAlive.
        /// </summary>
        private Thread ThreadRelatorio;
        /// <summary>
        /// Once OnCreateOptionsMenu clears this flag, no code sets it back, so the save item stays
        /// hidden on later menu builds.
        /// </summary>
        private bool exibirBotaoSalvar = true;
        private CulturaRepository culturaRep = CulturaRepository.Instance;

        /// <summary>
        /// 1 when the season's culture is perennial, 0 otherwise. It decides whether plots and
        /// varieties are listed per season or per planting, and perennials pass ValidaSeTemPlantio
        /// without a planting.
        /// </summary>
        private int culturaPerene;
        /// <summary>
        /// From the VistoriaPerene extra; when true, the workflow path reads no planting and takes
        /// the plot only from the workflow.
        /// </summary>
        private bool VistoriaPerene;
        /// <summary>
        /// Set false before a plain save and true before the save that leads to the image screen.
        /// </summary>
        private bool adicionandoimagem = false;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        public bool insercao = false;
        /// <summary>
        /// Loaded in OnCreate; when true, the property selector is limited to the attendance's
        /// idLocal.
        /// </summary>
        bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;

        /// <summary>
        /// Varieties found for the workflow's season and plot; used only to auto-select the variety
        /// when exactly one candidate exists.
        /// </summary>
        private List<Variedade> listVariedadeSelecionada;
        /// <summary>
        /// Compared with the producer-yield text when that field loses focus, to decide whether
        /// alterouProdutividade is raised.
        /// </summary>
        private decimal valorProdutividade;
        /// <summary>
        /// Items last shown in each selector popup. Each click reloads them, except the plan list,
        /// which stays cached until the season or property changes.
        /// </summary>
        private List<Safra> listSelectorSafra = new List<Safra>();
        private List<VinculoImobiliario> listSelectorPropriedade;
        private List<PlanoPlantio> listSelectorPlanoCultivo;
        private List<Stand> listSelectorStand;
        private List<Uniformidade> listSelectorUniformidades;
        private List<Desenvolvimento> listSelectorDesenvolvimento;
        private List<Estadio> listSelectorEstadio;
        private List<Talhaofisico> listSelectorTalhaoFisico;
        private List<Tipodeplantio> listSeletorPlantio;
        private List<EntidadeGenerica> listEnfolhamento;
        private List<EntidadeGenerica> listBienalidade;
        private List<EntidadeGenerica> listCondicoesClimaticas;
        private List<Variedade> listSelectorVariedade;
        /// <summary>
        /// Starts true. While true, the next AtualizaVariaveisVistoria replaces the rules' producer
        /// yield with their calculated yield and then clears the flag. Season and plan picks clear
        /// it first, so those picks keep the rules' producer yield.
        /// </summary>
        private bool alterouProdutividade = true;

        #region Views

        /// <summary>
        /// Each view property is expression-bodied, so every access calls FindViewById again; none
        /// of them is usable before SetContentView runs in OnCreate.
        /// </summary>
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.TBL_Parent);
        private LinearLayout ovLL_ProdutividadeDoProdutor => FindViewById<LinearLayout>(Resource.Id.LL_ProdutividadeDoProdutor);
        private LinearLayout ovLL_Stand => FindViewById<LinearLayout>(Resource.Id.LL_Stand);
        private LinearLayout ovLL_ProdutividadePrevista => FindViewById<LinearLayout>(Resource.Id.LL_ProdutividadePrevista);
        private EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.TXT_Safra);
        private CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.TXT_Propriedade);
        private LinearLayout ovLL_PlanoCultivo => FindViewById<LinearLayout>(Resource.Id.LL_PlanoCultivo);
        private TextView ovLBL_PlanoCultivo => FindViewById<TextView>(Resource.Id.LBL_PlanoCultivo);
        private CustomFormEditText ovTXT_PlanoCultivo => FindViewById<CustomFormEditText>(Resource.Id.TXT_PlanoCultivo);
        private LinearLayout ovLL_StandDescricao => FindViewById<LinearLayout>(Resource.Id.LL_StandDescricao);
        private TextView ovLBL_StandDescricao => FindViewById<TextView>(Resource.Id.LBL_StandDescricao);
        private CustomFormEditText ovTXT_StandDescricao => FindViewById<CustomFormEditText>(Resource.Id.TXT_StandDescricao);
        private LinearLayout ovLL_Uniformidade => FindViewById<LinearLayout>(Resource.Id.LL_Uniformidade);
        private TextView ovLBL_Uniformidade => FindViewById<TextView>(Resource.Id.LBL_Uniformidade);
        private CustomFormEditText ovTXT_Uniformidade => FindViewById<CustomFormEditText>(Resource.Id.TXT_Uniformidade);
        private LinearLayout ovLL_Desenvolvimento => FindViewById<LinearLayout>(Resource.Id.LL_Desenvolvimento);
        private TextView ovLBL_Desenvolvimento => FindViewById<TextView>(Resource.Id.LBL_Desenvolvimento);
        private CustomFormEditText ovTXT_Desenvolvimento => FindViewById<CustomFormEditText>(Resource.Id.TXT_Desenvolvimento);
        private LinearLayout ovLL_Estadio => FindViewById<LinearLayout>(Resource.Id.LL_Estadio);
        private TextView ovLBL_Estadio => FindViewById<TextView>(Resource.Id.LBL_Estadio);
        private CustomFormEditText ovTXT_Estadio => FindViewById<CustomFormEditText>(Resource.Id.TXT_Estadio);
        private LinearLayout ovLL_PrevisaoColheita => FindViewById<LinearLayout>(Resource.Id.LL_PrevisaoColheita);
        private TextView ovLBL_PrevisaoColheita => FindViewById<TextView>(Resource.Id.LBL_PrevisaoColheita);
        private CustomFormEditText ovTXT_PrevisaoColheita => FindViewById<CustomFormEditText>(Resource.Id.TXT_PrevisaoColheita);
        private EditText ovTXT_AreaPlantio => FindViewById<EditText>(Resource.Id.TXT_AreaPlantio);
        private EditText ovTXT_ProdutividadePrevista => FindViewById<EditText>(Resource.Id.TXT_ProdutividadePrevista);
        private EditText ovTXT_Producao => FindViewById<EditText>(Resource.Id.TXT_Producao);
        private LinearLayout ovLL_Observacao => FindViewById<LinearLayout>(Resource.Id.LL_Observacao);
        private TextView ovLBL_Observacao => FindViewById<TextView>(Resource.Id.LBL_Observacao);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.TXT_Observacao);
        private LinearLayout ovLL_PercentualGerminacao => FindViewById<LinearLayout>(Resource.Id.LL_PercentualGerminacao);
        private TextView ovLBL_PercentualGerminacao => FindViewById<TextView>(Resource.Id.LBL_PercentualGerminacao);
        private CustomFormEditText ovTXT_PercentualGerminacao => FindViewById<CustomFormEditText>(Resource.Id.TXT_PercentualGerminacao);
        private EditText ovTXT_ProdutividadeDoProdutor => FindViewById<EditText>(Resource.Id.TXT_ProdutividadeDoProdutor);
        private EditText ovTXT_ProdutividadePlano => FindViewById<EditText>(Resource.Id.TXT_ProdutividadePlano);
        private CustomFormEditText ovTXT_Stand => FindViewById<CustomFormEditText>(Resource.Id.TXT_Stand);
        private LinearLayout ovLL_TalhaoFisico => FindViewById<LinearLayout>(Resource.Id.LL_TalhaoFisico);
        private TextView ovLBL_TalhaoFisico => FindViewById<TextView>(Resource.Id.LBL_TalhaoFisico);
        private CustomFormEditText ovTXT_TalhaoFisico => FindViewById<CustomFormEditText>(Resource.Id.TXT_TalhaoFisico);
        private CustomFormEditText ovTXT_Variedade => FindViewById<CustomFormEditText>(Resource.Id.TXT_Variedade);
        private LinearLayout ovLL_ProdutividadePlano => FindViewById<LinearLayout>(Resource.Id.LL_ProdutividadePlano);
        private TextView ovTV_ProdutividadePlano => FindViewById<TextView>(Resource.Id.TV_ProdutividadePlano);
        private TextView ovTV_ProdutividadePrevista => FindViewById<TextView>(Resource.Id.TV_ProdutividadePrevista);
        private TextView ovTV_ProdutividadeDoProdutor => FindViewById<TextView>(Resource.Id.TV_ProdutividadeDoProdutor);
        private TextView ovTV_Producao => FindViewById<TextView>(Resource.Id.TV_Producao);
        private TextView ovTV_AreaPlantio => FindViewById<TextView>(Resource.Id.TV_AreaPlantio);
        private TextView ovLBL_Stand => FindViewById<TextView>(Resource.Id.LBL_Stand);
        private LinearLayout ovLL_PlantasPorMetro => FindViewById<LinearLayout>(Resource.Id.LL_PlantasPorMetro);
        private TextView ovLBL_PlantasPorMetro => FindViewById<TextView>(Resource.Id.LBL_PlantasPorMetro);
        private CustomFormEditText ovTXT_PlantasPorMetro => FindViewById<CustomFormEditText>(Resource.Id.TXT_PlantasPorMetro);
        private LinearLayout ovLL_Enfolhamento => FindViewById<LinearLayout>(Resource.Id.LL_Enfolhamento);
        private TextView ovLBL_Enfolhamento => FindViewById<TextView>(Resource.Id.LBL_Enfolhamento);
        private CustomFormEditText ovTXT_Enfolhamento => FindViewById<CustomFormEditText>(Resource.Id.TXT_Enfolhamento);
        private LinearLayout ovLL_Bienalidade => FindViewById<LinearLayout>(Resource.Id.LL_Bienalidade);
        private TextView ovLBL_Bienalidade => FindViewById<TextView>(Resource.Id.LBL_Bienalidade);
        private CustomFormEditText ovTXT_Bienalidade => FindViewById<CustomFormEditText>(Resource.Id.TXT_Bienalidade);
        private LinearLayout ovLL_DataFloradaPrincipal => FindViewById<LinearLayout>(Resource.Id.LL_DataFloradaPrincipal);
        private TextView ovLBL_DataFloradaPrincipal => FindViewById<TextView>(Resource.Id.LBL_DataFloradaPrincipal);
        private CustomFormEditText ovTXT_DataFloradaPrincipal => FindViewById<CustomFormEditText>(Resource.Id.TXT_DataFloradaPrincipal);
        private LinearLayout ovLL_TipoDePlantio => FindViewById<LinearLayout>(Resource.Id.LL_TipoDePlantio);
        private TextView ovLBL_TipoDePlantio => FindViewById<TextView>(Resource.Id.LBL_TipoDePlantio);
        private CustomFormEditText ovTXT_TipoDePlantio => FindViewById<CustomFormEditText>(Resource.Id.TXT_TipoDePlantio);
        private LinearLayout ovLL_CondicoesClimaticas => FindViewById<LinearLayout>(Resource.Id.LL_CondicoesClimaticas);
        private TextView ovLBL_CondicoesClimaticas => FindViewById<TextView>(Resource.Id.LBL_CondicoesClimaticas);
        private CustomFormEditText ovTXT_CondicoesClimaticas => FindViewById<CustomFormEditText>(Resource.Id.TXT_CondicoesClimaticas);
        private CustomFormEditText ovTXT_InicioPlantio => FindViewById<CustomFormEditText>(Resource.Id.TXT_InicioPlantio);
        private CustomFormEditText ovTXT_TerminoPlantio => FindViewById<CustomFormEditText>(Resource.Id.TXT_TerminoPlantio);

        #endregion

        public VistoriaActivity() : base(Resource.String.VV_TITULO, "", false, false)
        {
        }

        /// <summary>
        /// Label texts come from the Drarator.Commom.TZ methods instead of layout strings. OnCreate
        /// runs this before Inicializa, whose AjustaCampoConformeConfiguracoesDeVistoria appends "
        /// *" to the label of a required field.
        /// </summary>
        private void AjustaTraducoesLabels()
        {
            ovLBL_Enfolhamento.Text = Drarator.Commom.TZ.TXT_ENFOLHAMENTO();
            ovLBL_Bienalidade.Text = Drarator.Commom.TZ.TXT_BIENALIDADE();
            ovLBL_DataFloradaPrincipal.Text = Drarator.Commom.TZ.TXT_DATA_FLORADA_PRINCIPAL();
            ovLBL_TipoDePlantio.Text = Drarator.Commom.TZ.TXT_TIPO_DE_PLANTIO();
            ovLBL_CondicoesClimaticas.Text = Drarator.Commom.TZ.TXT_CONDICOES_CLIMATICAS();
        }
        /// <summary>
        /// Fills and locks the screen from the workflow when the activity runs inside one. It
        /// resolves the workflow, loads the workflow's property and season, reads the planting for
        /// non-perennial inspections, and derives the plot and variety from them. It then writes
        /// the fields and runs the forecast, area and yield recalculations. This method is async
        /// void and Inicializa does not await it, so everything after the first await runs after
        /// Inicializa has returned and dismissed its progress dialog. Business-rule exceptions are
        /// shown as messages; other exceptions are not caught here.
        /// </summary>
        private async void ControlaVistoriaPorFluxoDeAtividade()
        {
            try
            {
                // requisita dados do fluxo de atividade (caso necessário)

                if (IDFluxoDeAtividadeAcompanhamento != -1)
                {
                    // The workflow is loaded only when missing: the controller's copy is used
                    // first, otherwise the business object fetches it by id.
                    if (FluxoDeAtividadeAcompanhamento == null)
                    {
                        if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento != null)
                        {
                            FluxoDeAtividadeAcompanhamento = FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento;
                        }
                        else
                        {
                            FluxoDeAtividadeAcompanhamento = await new regras.FluxoDeAtividadeAcompanhamentoBO(null, null)
                                .GetAsync(IDFluxoDeAtividadeAcompanhamento, true, true, false);
                        }
                    }

                    // The lookup receives the workflow's partner and property id, and the first
                    // property returned becomes the selection; the season is read by the
                    // workflow's season id in the same way.
                    List<VinculoImobiliario> listPropriedade = (await vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnicaAsync(FluxoDeAtividadeAcompanhamento.IDParceiro, true, false, -1, FluxoDeAtividadeAcompanhamento.PropriedadeEntidade?.IDPropriedade))?.ToList();

                    List<Safra> listSafra = await SeletorRepository.SafraByIDAsync(FluxoDeAtividadeAcompanhamento.SafraEntidade?.IDSafra, false);

                    Plantiocolheita PlantioColheita = null;

                    if (!VistoriaPerene)
                    {
                        // A missing IDPlantio is sent as -1.
                        PlantioColheita = await new regras.PlantioColheitaBO(null, null).GetAsync(IDPlantio == null ? -1 : (long)IDPlantio);
                    }

                    safraSelecionado = listSafra?.FirstOrDefault();
                    propriedadeSelecionado = listPropriedade?.FirstOrDefault();

                    if (!VistoriaPerene)
                    {
                        // Plot: the planting's plot when the planting names one, otherwise the
                        // workflow's plot, sent as -1 when the workflow has none.
                        this.TalhaoFisicoSelecionado = PlantioColheita?.IDTalhaoFisico != null ? await TalhaoFisicoBO.GetAsync(PlantioColheita.IDTalhaoFisico ?? -1) : null;

                        if (this.TalhaoFisicoSelecionado == null)
                            this.TalhaoFisicoSelecionado = await TalhaoFisicoBO.GetAsync(this.FluxoDeAtividadeAcompanhamento.IDTalhaoFisico ?? -1);

                        // Variety is taken from the planting only; when it is still null, the
                        // single-candidate rule below may fill it.
                        this.VariedadeSelecionada = PlantioColheita?.idvariedade != null ? await VariedadeBO.GetComDescricaoAsync(PlantioColheita.idvariedade ?? -1) : null;
                    }
                    else
                    {
                        this.TalhaoFisicoSelecionado = this.FluxoDeAtividadeAcompanhamento.IDTalhaoFisico != null ? await TalhaoFisicoBO.GetAsync(this.FluxoDeAtividadeAcompanhamento.IDTalhaoFisico ?? -1) : null;
                    }

                    // Here the perennial flag comes from the culture of the workflow's season; a
                    // missing season or culture counts as non-perennial (0).
                    culturaPerene = this.FluxoDeAtividadeAcompanhamento.SafraEntidade?.CulturaEntidade?.Perene == true ? 1 : 0;

                    if (this.safraSelecionado != null)
                    {
                        if (this.culturaPerene == 1)
                        {
                            this.listVariedadeSelecionada = this.VariedadeBO.GetVariedadesPorSafra(this.safraSelecionado.idSafra);
                        }
                        else
                        {
                            // For non-perennials, a missing plot is sent as -1. This line reads
                            // propriedadeSelecionado, so the workflow's property has to be found.
                            this.listVariedadeSelecionada = await this.VariedadeBO.GetVariedadesPorPlantioAsync((this.TalhaoFisicoSelecionado == null ? -1 : this.TalhaoFisicoSelecionado.idtalhaofisico), this.safraSelecionado.idSafra, this.propriedadeSelecionado.idVinculoImobiliario);
                        }
                    }
                    // When the planting gave no variety, a single candidate is selected automatically.
                    // With zero or several, the user has to choose.
                    this.VariedadeSelecionada = this.VariedadeSelecionada ?? (this.listVariedadeSelecionada != null && this.listVariedadeSelecionada.Count() == 1 ? this.listVariedadeSelecionada[0] : null);

                    ovTXT_Safra.Text = safraSelecionado?.descricao;
                    // The area field starts as the property's cultivable area;
                    // AtualizaVariaveisVistoria below may replace it.
                    ovTXT_Propriedade.Text = propriedadeSelecionado.propriedade_descricao;
                    ovTXT_TalhaoFisico.Text = this.TalhaoFisicoSelecionado != null ? this.TalhaoFisicoSelecionado.Nome : string.Empty;
                    ovTXT_AreaPlantio.Text = this.propriedadeSelecionado.areaCultivavel.Value.ToMetros();
                    ovTXT_Variedade.Text = this.VariedadeSelecionada != null ? this.VariedadeSelecionada.Descricao : string.Empty;

                    // The variety stays editable only when no planting was read. This includes
                    // every perennial inspection, because those skip the planting lookup.
                    ovTXT_Variedade.Enabled = PlantioColheita == null;

                    ovTXT_Safra.Enabled = false;
                    ovTXT_Propriedade.Enabled = false;
                    ovTXT_TalhaoFisico.Enabled = false;
                    ovTXT_ProdutividadeDoProdutor.Enabled = true;

                    ovTXT_PlanoCultivo.Enabled = false;
                    ovTXT_AreaPlantio.Enabled = false;

                    if (this.safraSelecionado != null)
                    {
                        AtualizaUnidadesDeMedida(this.safraSelecionado);
                    }

                    AtualizaPrevisaoColheita(FluxoDeAtividadeAcompanhamento.IDParceiro);
                    // _VALIDAAREA is cleared so that the recalculation rebuilds the area from the
                    // property's available area; see AtualizaVariaveisVistoria.
                    _VALIDAAREA = false;
                    AtualizaVariaveisVistoria(FluxoDeAtividadeAcompanhamento.IDParceiro);
                    CarregaProdutividadeMediaDaCultura();

                    listPropriedade = null;
                    listSafra = null;
                    PlantioColheita = null;
                }
                else
                {
                    if (this.IDFluxoDeAtividadeAcompanhamento != -1)
                    {
                        if (IDVistoria != -1)
                        {
                            ovTXT_Safra.Enabled = false;
                            ovTXT_Propriedade.Enabled = false;
                            ovTXT_TalhaoFisico.Enabled = false;
                            ovTXT_ProdutividadeDoProdutor.Enabled = true;
                            ovTXT_Variedade.Enabled = false;
                            ovTXT_PlanoCultivo.Enabled = false;

                            if (this.safraSelecionado != null)
                            {
                                AtualizaUnidadesDeMedida(this.safraSelecionado);
                            }
                            AtualizaPrevisaoColheita(FluxoDeAtividadeAcompanhamento.IDParceiro);
                            _VALIDAAREA = false;
                            AtualizaVariaveisVistoria();
                            CarregaProdutividadeMediaDaCultura();
                        }
                    }
                }
            }
            catch (CRM.Regras.exception.RegraNegocioException e)
            {
                DCUtils.MostraMensagem(e.Message);
            }
        }
        /// <summary>
        /// Setup order matters. Intent extras come first, then the display settings, then read-only
        /// state and partner, then Inicializa (which needs the settings and creates vistoria), and
        /// then the validation and handlers, which need vistoria. Any exception is reported through
        /// EnviaInsights and shown as a message.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // When FechandoActivity reports true, nothing else is set up.
                if (FechandoActivity())
                {
                    return;
                }

                SetContentView(Resource.Layout.activity_vistoria);

                IDParceiro = Intent.GetLongExtra("idParceiro", 0);
                IDAtendimento = Intent.GetLongExtra("idAtendimento", 0);
                // -1 from the extra means no inspection and becomes null; Inicializa maps null
                // back to -1 to choose between creating and loading.
                IDVistoria = Intent.GetLongExtra("idVistoria", -1);
                if (IDVistoria == -1)
                {
                    IDVistoria = null;
                }
                this.adicionandoimagem = false;

                VistoriaPerene = Intent.GetBooleanExtra("VistoriaPerene", false);

                IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
                // The stage id keeps -1 when the extra is missing;
                // GravaVinculoComFluxoDeAtividadeAcompanhamento stores it as read.
                IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);
                IDPlantio = Intent.GetLongExtra("IDPlantio", -1);
                if (IDPlantio == -1)
                {
                    IDPlantio = null;
                }

                // Outside a workflow with no idAtendimento extra, the inspection belongs to the
                // current attendance; the value stays 0 when there is no current attendance.
                if (IDAtendimento == 0 && IDFluxoDeAtividadeAcompanhamento == -1)
                {
                    IDAtendimento = RegraAtendimento.atendimento?.idAtendimento ?? 0;
                }

                // Must be loaded before Inicializa, because AjustaCampo and the germination and
                // image rules index this dictionary.
                Configuracoes = regras.VistoriaBO.GetConfiguracoesVistoria();

                FluxoDeAtividadeAcompanhamento = FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento ?? null;

                // For an existing inspection that starts editable, the linked workflow is looked
                // up by its activity key. If it is found, the screen becomes read-only exactly
                // when the workflow is concluded. A read-only start is not relaxed here.
                if (IDVistoria.HasValue && !this.SomenteLeitura)
                {
                    if (this.FluxoDeAtividadeAcompanhamento == null)
                    {
                        this.FluxoDeAtividadeAcompanhamento = await RecuperaFluxoDeAtividadeAcompanhamentoAsync(this.IDFluxoDeAtividadeAcompanhamento, new FluxoDeAtividadeAcompanhamentoAtividade()
                        {
                            Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria,
                            IDChave = this.IDVistoria.Value,
                        });
                    }

                    if (this.FluxoDeAtividadeAcompanhamento != null)
                    {
                        this.SomenteLeitura = this.FluxoDeAtividadeAcompanhamento?.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Concluido;
                    }
                }

                // A new inspection opened from a workflow without an attendance takes its partner
                // from the workflow. When the controller holds no workflow, the workflow is read
                // synchronously.
                if (!IDVistoria.HasValue && IDFluxoDeAtividadeAcompanhamento != -1 && IDAtendimento == 0)
                {
                    if (FluxoDeAtividadeAcompanhamento != null)
                    {
                        IDParceiro = FluxoDeAtividadeAcompanhamento.IDParceiro;
                    }
                    else
                    {
                        FluxoDeAtividadeAcompanhamento fluxo = new regras.FluxoDeAtividadeAcompanhamentoBO().Get(IDFluxoDeAtividadeAcompanhamento);
                        IDParceiro = fluxo.IDParceiro;
                    }
                }

                // Parameter ASSISTTEC_REQUER_PROPRIEDADE for the current IDFilial: only the text
                // "1" makes the property mandatory, and a missing value counts as "0".
                requerPropriedade = ((DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", HelpDAO.Instance.IDFilial, false)) ?? "0") == "1";
                // Planting start and end are display-only; AtualizaVariaveisVistoria fills them
                // from the planting that matches the current key.
                ovTXT_InicioPlantio.Enabled = false;
                ovTXT_TerminoPlantio.Enabled = false;
                ovTXT_Propriedade.attr_isRequired = requerPropriedade;

                AjustaTraducoesLabels();

                // Inicializa creates or loads vistoria. preparaValidacao, which comes after it,
                // reads vistoria.bloqueado, and the code below dereferences vistoria.
                Inicializa();
                preparaValidacao();

                ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = await configuracaoDAO.GetConfiguracaoBoolAsync(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, "1");

                ovTXT_Safra.Click += ovTXT_Safra_Click;
                ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
                ovTXT_PlanoCultivo.Click += ovTXT_PlanoCultivo_Click;
                ovTXT_StandDescricao.Click += ovTXT_StandDescricao_Click;
                ovTXT_Uniformidade.Click += ovTXT_Uniformidade_Click;
                ovTXT_Desenvolvimento.Click += ovTXT_Desenvolvimento_Click;
                ovTXT_Estadio.Click += ovTXT_Estadio_Click;
                ovTXT_ProdutividadeDoProdutor.FocusChange += ovTXT_ProdutividadeDoProdutor_FocusChange;
                ovTXT_Variedade.Click += ovTXT_Variedade_Click;
                ovTXT_TalhaoFisico.Click += ovTXT_TalhaoFisico_Click;
                ovTXT_TipoDePlantio.Click += ovTXT_TipoDePlantio_Click;
                ovTXT_Enfolhamento.Click += ovTXT_Enfolhamento_Click;
                ovTXT_Bienalidade.Click += ovTXT_Bienalidade_Click;
                ovTXT_CondicoesClimaticas.Click += ovTXT_CondicoesClimaticas_Click;
                // For a saved inspection, only the configuration decides whether the producer
                // yield is editable; for a new one, the culture's average yield is tried first.
                if (vistoria.idVistoria != null && vistoria.idVistoria != -1)
                {
                    ControlaProdutividadePrevista();
                }
                else
                {
                    CarregaProdutividadeMediaDaCultura();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(null, ex.Message);
            }
        }

        /// <summary>
        /// The recalculation runs each time the producer-yield field loses focus.
        /// alterouProdutividade is raised when the typed value differs from valorProdutividade, and
        /// text that does not parse counts as 0. With the flag raised, AtualizaVariaveisVistoria
        /// overwrites the typed value with the rules' ProdutividadeCalculada.
        /// </summary>
        private void ovTXT_ProdutividadeDoProdutor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                if (valorProdutividade != (((TextView)sender).Text.ToDecimal() ?? 0))
                {
                    alterouProdutividade = true;
                }
                AtualizaVariaveisVistoria();
            }
        }

        /// <summary>
        /// Three exits. After a jump from a standalone launch into a workflow, the flag is cleared
        /// and the main menu opens. An unsaved or blocked inspection leaves at once. A saved,
        /// unblocked one leaves only if ValidaImagens passes, so its image-count rules hold before
        /// the screen closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo)
            {
                Intent avulsoIntent = new Intent(Application.Context, typeof(menuprincipal.MenuPrincipalActivity));
                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                DroidUtils.AbreActivity(avulsoIntent);
            }
            else
            if (!this.vistoria.idVistoria.HasValue || this.vistoria.bloqueado)
            {
                base.OnBackPressed();
            }
            else
            {
                if (!ValidaImagens())
                {
                    return;
                }
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Once a season is set and the property requirement is met, the plan yield, production and
        /// forecast fields are reset to "0"; the recalculation that follows then fills them again.
        /// </summary>
        private void ControlaCampos()
        {
            if (!string.IsNullOrEmpty(ovTXT_Safra.Text))
            {
                if (!this.requerPropriedade || !string.IsNullOrEmpty(ovTXT_Propriedade.Text))
                {
                    ovTXT_ProdutividadePlano.Text = "0";
                    ovTXT_Producao.Text = "0";
                    ovTXT_ProdutividadePrevista.Text = "0";
                }
            }
        }
        /// <summary>
        /// Season picker. A pick invalidates the plan, variety and area derived from the previous
        /// season and recalculates everything for the new one.
        /// </summary>
        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // Seasons of the business group at the attendance's start date. This reads
            // RegraAtendimento.atendimento, so a current attendance must exist.
            listSelectorSafra = await DroidUtils.ExecuteTask(() => safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio));
            abreSeletorPopup<DBNull>(
                Resource.String.SAFRA,
                listSelectorSafra,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    safraSelecionado = currentItem.Cast<Safra>();

                    ((TextView)sender).Text = safraSelecionado.descricao;

                    // Only for a new inspection outside a workflow: if this season, property and
                    // plot already have a workflow, the user is offered to continue in it.
                    if (this.safraSelecionado != null && this.propriedadeSelecionado != null && !this.IDVistoria.HasValue && this.IDFluxoDeAtividadeAcompanhamento == -1)
                    {
                        GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico);
                    }


                    // A new season invalidates the plan and its cached list, so the next plan
                    // click queries again. The null check just below is therefore true here, and
                    // plot and variety reopen.
                    this.planoCultivoSelecionado = null;
                    this.listSelectorPlanoCultivo = null;
                    
                    this.ovTXT_PlanoCultivo.Text = null;

                    if (this.planoCultivoSelecionado == null)
                    {
                        this.ovTXT_TalhaoFisico.Enabled = true;
                        this.ovTXT_Variedade.Enabled = true;
                    }

                    this.ovTXT_AreaPlantio.Enabled = false;

                    this.ovTXT_Propriedade.Enabled = true;

                    // alterouProdutividade is cleared so that the recalculation keeps the rules'
                    // producer yield rather than the calculated one.
                    alterouProdutividade = false;
                    AtualizaPrevisaoColheita();

                    AtualizaUnidadesDeMedida(safraSelecionado);

                    ovTXT_Variedade.Text = "";
                    VariedadeSelecionada = null;

                    // Perennial when the culture repository reports CulturaPerene == 1 for the
                    // season's culture.
                    this.culturaPerene = this.culturaRep.findCultura(safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0;
                    _VALIDAAREA = false;
                    AtualizaVariaveisVistoria();
                    CarregaProdutividadeMediaDaCultura();
                },
                delegate { return DBNull.Value; });
        }

        /// <summary>
        /// Property picker; it needs a season. A pick clears the plan, plot and variety, which
        /// depend on the property, and recalculates.
        /// </summary>
        private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                // -1 sends no location filter. The attendance's idLocal is used only when
                // ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES is on and the attendance has an
                // idLocal.
                long? idLocal = -1;
                if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
                {
                    if (RegraAtendimento.atendimento.idLocal != null)
                    {
                        idLocal = RegraAtendimento.atendimento.idLocal;
                    }
                }
                listSelectorPropriedade = await DroidUtils.ExecuteTask(() => vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnica(RegraAtendimento.atendimento.idParceiro, true, true, idLocal, -1));

                abreSeletorPopup<DBNull>(
                    Resource.String.PROPRIEDADE,
                    listSelectorPropriedade,
                    (View)sender,
                    delegate (object s1, AdapterView.ItemClickEventArgs e1)
                    {
                        Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                        propriedadeSelecionado = currentItem.Cast<VinculoImobiliario>();

                        ((TextView)sender).Text = propriedadeSelecionado?.propriedade_descricao ?? string.Empty;

                        if (this.safraSelecionado != null && this.propriedadeSelecionado != null && !this.IDVistoria.HasValue && this.IDFluxoDeAtividadeAcompanhamento == -1)
                        {
                            GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico);
                        }

                        // The plan cache is nulled so the plan list is queried again for the new
                        // property.
                        listSelectorPlanoCultivo = null;
                        this.planoCultivoSelecionado = null;
                        this.listSelectorPlanoCultivo = null;

                        this.ovTXT_PlanoCultivo.Text = null;

                        if (this.planoCultivoSelecionado == null)
                        {
                            this.ovTXT_TalhaoFisico.Enabled = true;
                            this.ovTXT_Variedade.Enabled = true;
                        }

                        this.ovTXT_AreaPlantio.Enabled = false;

                        this.ovTXT_ProdutividadeDoProdutor.Enabled = true;

                        this.ovTXT_Variedade.Text = "";
                        this.VariedadeSelecionada = null;

                        this.ovTXT_TalhaoFisico.Text = "";
                        this.TalhaoFisicoSelecionado = null;
                        AtualizaPrevisaoColheita();
                        _VALIDAAREA = false;
                        AtualizaVariaveisVistoria();
                        CarregaProdutividadeMediaDaCultura();
                    },
                    delegate { return DBNull.Value; });
            }
            else
            {
                // This branch runs only when no season is chosen, so the message names the season.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_FILTRO_NECESSARIO, safraSelecionado == null ? GetString(Resource.String.SAFRA) : GetString(Resource.String.PROPRIEDADE)));
            }
        }

        /// <summary>
        /// Plan picker; it needs a season and a property. A plan fixes the variety and excludes a
        /// physical plot, and clearing the plan reopens both.
        /// </summary>
        private async void ovTXT_PlanoCultivo_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // The plan list is queried only when the cache is null or empty; season and
                // property picks null it.
                if ((listSelectorPlanoCultivo ?? new List<PlanoPlantio>()).Count == 0)
                {
                    await DroidUtils.ExecuteTask(() =>
                    {
                        listSelectorPlanoCultivo = planoPlantioRep.findPlanosDePlantio(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                        if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                        {
                            // Plans held in the attendance for the same season and property come
                            // first, then stored plans not marked excluido. GroupBy on
                            // idPlanoPlantio keeps the first entry of each id, so an attendance
                            // copy wins. Example: attendance plan 7 with stored plans 7 and 9
                            // gives the attendance's 7, then 9.
                            listSelectorPlanoCultivo = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idSafra == safraSelecionado.idSafra && s.idVinculoImobiliario == propriedadeSelecionado.idVinculoImobiliario).Union(listSelectorPlanoCultivo.Where(s => !s.excluido)).GroupBy(s => s.idPlanoPlantio).Select(s => s.FirstOrDefault()).ToList();
                        }
                    });
                }

                // The popup is titled with the TALHAO string; the last delegate runs when the
                // selection is cleared.
                abreSeletorPopup<DBNull>(
                Resource.String.TALHAO,
                listSelectorPlanoCultivo,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);
                    // The plan's descricao is shown, or talhao_descricao when descricao is empty;
                    // AssociaValoresCampos saves the same text.
                    planoCultivoSelecionado = currentItem.Cast<PlanoPlantio>();

                    ((TextView)sender).Text = string.IsNullOrEmpty(planoCultivoSelecionado.descricao)
                                                ? planoCultivoSelecionado.talhao_descricao
                                                : planoCultivoSelecionado.descricao;
                    alterouProdutividade = false;
                    _VALIDAAREA = false;

                    AtualizaPrevisaoColheita();
                    AtualizaVariaveisVistoria();
                    AtualizaVariaveisVistoria();

                    ovTXT_AreaPlantio.Enabled = false;
                    ovTXT_Variedade.Enabled = false;

                    // The variety comes from the plan, so the variety field is locked. The
                    // physical plot is cleared and locked, because the plan and plot pickers each
                    // lock the other.
                    VariedadeSelecionada = VariedadeBO.GetPorTalhao(planoCultivoSelecionado.idPlanoPlantio);

                    ovTXT_Variedade.Text = VariedadeSelecionada.Descricao;

                    ovTXT_TalhaoFisico.Enabled = false;
                    ovTXT_TalhaoFisico.Text = "";
                    TalhaoFisicoSelecionado = null;
                },
                delegate { return DBNull.Value; },
                null,
                 delegate
                 {
                     // Clearing the plan reverses the pick: it recalculates without a plan and
                     // reopens the plot and variety, leaving the variety empty.
                     _VALIDAAREA = false;
                     planoCultivoSelecionado = null;
                     alterouProdutividade = false;

                     AtualizaPrevisaoColheita();
                     AtualizaVariaveisVistoria();

                     ovTXT_AreaPlantio.Enabled = false;

                     ovTXT_TalhaoFisico.Enabled = true;
                     ovTXT_Variedade.Enabled = true;
                     VariedadeSelecionada = null;
                     ovTXT_Variedade.Text = "";
                 });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_FILTRO_NECESSARIO, safraSelecionado == null ? GetString(Resource.String.SAFRA) : GetString(Resource.String.PROPRIEDADE)));
            }
        }

        /// <summary>
        /// Stand options are reloaded on each click; the clear callback nulls the pick, so
        /// AssociaValoresCampos saves no stand id or description.
        /// </summary>
        private void ovTXT_StandDescricao_Click(object sender, EventArgs e)
        {
            listSelectorStand = SeletorRepository.Instance.Stands();
            abreSeletorPopup<DBNull>(
                Resource.String.VV_STAND,
                listSelectorStand,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    standSelecionado = currentItem.Cast<Stand>();

                    ((TextView)sender).Text = standSelecionado.descricao;
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    standSelecionado = null;
                });
        }

        /// <summary>
        /// Same pattern for uniformity: the pick supplies idUniformidade and descricao to the save,
        /// and clearing nulls both.
        /// </summary>
        private void ovTXT_Uniformidade_Click(object sender, EventArgs e)
        {
            listSelectorUniformidades = SeletorRepository.Instance.Uniformidades();
            abreSeletorPopup<DBNull>(
                Resource.String.VV_UNIFORMIDADE,
                listSelectorUniformidades,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    uniformidadeSelecionado = currentItem.Cast<Uniformidade>();

                    ((TextView)sender).Text = uniformidadeSelecionado.descricao;
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    uniformidadeSelecionado = null;
                });
        }

        /// <summary>
        /// Same pattern for development stage; nothing is recalculated on pick or clear.
        /// </summary>
        private void ovTXT_Desenvolvimento_Click(object sender, EventArgs e)
        {
            listSelectorDesenvolvimento = SeletorRepository.Instance.Desenvolvimentos();
            abreSeletorPopup<DBNull>(
                Resource.String.VV_DESENVOLVIMENTO,
                listSelectorDesenvolvimento,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    desenvolvimentoSelecionado = currentItem.Cast<Desenvolvimento>();

                    ((TextView)sender).Text = desenvolvimentoSelecionado.descricao;
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    desenvolvimentoSelecionado = null;
                });
        }

        /// <summary>
        /// Stage options depend on the season, so the picker refuses to open until a season is
        /// chosen.
        /// </summary>
        private void ovTXT_Estadio_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                listSelectorEstadio = SeletorRepository.Instance.Estagios(safraSelecionado.idSafra);
                abreSeletorPopup<DBNull>(
                    Resource.String.VV_ESTADIO,
                    listSelectorEstadio,
                    (View)sender,
                    delegate (object s1, AdapterView.ItemClickEventArgs e1)
                    {
                        Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                        estadioSelecionado = currentItem.Cast<Estadio>();

                        ((TextView)sender).Text = estadioSelecionado.descricao;
                    },
                    delegate { return DBNull.Value; },
                    null,
                    delegate
                    {
                        estadioSelecionado = null;
                    });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_FILTRO_NECESSARIO, GetString(Resource.String.SAFRA)));
            }

        }

        /// <summary>
        /// Physical plot picker; it needs a property and also reads the selected season. Perennial
        /// cultures list plots per season, others list plots that have a planting for the property.
        /// </summary>
        private void ovTXT_TalhaoFisico_Click(object sender, EventArgs e)
        {
            if (propriedadeSelecionado != null)
            {
                if (culturaPerene == 1)
                {
                    listSelectorTalhaoFisico = TalhaoFisicoBO.GetListTalhoesPerene(RegraAtendimento.atendimento.idParceiro, propriedadeSelecionado.idVinculoImobiliario, safraSelecionado.idSafra, null);
                }
                else
                {
                    listSelectorTalhaoFisico = TalhaoFisicoBO.GetListTalhoesPropriedadePorPlantio(RegraAtendimento.atendimento.idParceiro, propriedadeSelecionado.idVinculoImobiliario, safraSelecionado.idSafra);
                }
                abreSeletorPopup<DBNull>(
                    Resource.String.VV_TALHAO,
                    listSelectorTalhaoFisico,
                    (View)sender,
                    delegate (object s1, AdapterView.ItemClickEventArgs e1)
                    {
                        Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                        TalhaoFisicoSelecionado = currentItem.Cast<Talhaofisico>();

                        ovTXT_Variedade.Text = "";
                        VariedadeSelecionada = null;

                        ((TextView)sender).Text = TalhaoFisicoSelecionado.Nome;

                        // The area is the planting area of this plot in the season, or "0" when
                        // none is found.
                        decimal? AreaPlantioPorTalhaoFisico = new regras.VistoriaBO().GetAreaPlantioPorTalhaoFisico(TalhaoFisicoSelecionado.idtalhaofisico, safraSelecionado.idSafra);

                        ovTXT_AreaPlantio.Text = AreaPlantioPorTalhaoFisico.HasValue ? AreaPlantioPorTalhaoFisico.Value.ToMetros() : "0";

                        ovTXT_PlanoCultivo.Enabled = false;
                        // With a plot chosen, the variety becomes required and the plan field
                        // locks; preparaValidacao is rerun so the prepared form elements carry the
                        // new requirement.
                        ovTXT_Variedade.attr_isRequired = true;

                        preparaValidacao();
                        if (this.safraSelecionado != null && this.propriedadeSelecionado != null && !this.IDVistoria.HasValue && this.IDFluxoDeAtividadeAcompanhamento == -1)
                        {
                            GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico);
                        }
                        AtualizaVariaveisVistoria();
                        CarregaProdutividadeMediaDaCultura();
                    },
                    delegate
                    { return DBNull.Value; },
                    delegate (object s1, DialogClickEventArgs e1) { },
                    delegate
                    {
                        // Clearing the plot reverses the pick: the variety becomes optional again
                        // and the plan field reopens before the validation is prepared again.
                        TalhaoFisicoSelecionado = null;
                        ovTXT_Variedade.Text = "";
                        VariedadeSelecionada = null;
                        ovTXT_PlanoCultivo.Enabled = true;
                        ovTXT_Variedade.attr_isRequired = false;

                        preparaValidacao();
                        AtualizaVariaveisVistoria();
                    });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_FILTRO_NECESSARIO, GetString(Resource.String.PROPRIEDADE)));
            }
        }

        /// <summary>
        /// Looks for an existing workflow for this season, property and plot. A workflow counts
        /// only when its definition has VISTORIA activities; in that case the user may continue in
        /// the workflow or close this screen.
        /// </summary>
        private void GetVerificaVinculoComFluxo(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico)
        {
            try
            {
                var Atividade = "VISTORIA";

                FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento = new regras.FluxoDeAtividadeAcompanhamentoBO(null, null).VerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario, IDTalhaoFisico);

                if (FluxoDeAtividadeAcompanhamento != null)
                {
                    // With no VISTORIA activity in the workflow's definition, the method ends
                    // without asking.
                    var ListEtapa = new regras.FluxoDeAtividadeEtapaAtividadeBO(null, null).GetListaAtividadesPorFluxoDeAtividade(FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividade, Atividade);

                    if (ListEtapa.Count() <= 0)
                    {
                        FluxoDeAtividadeAcompanhamento = null;
                        return;
                    }

                    // Yes opens the workflow's stage screen, marks the jump so OnBackPressed later
                    // goes to the main menu, and deletes the current attendance when it is new. No
                    // clears that mark and closes this screen.
                    abreConfirmacao(Resource.String.TITULO_ATENCAO, Drarator.Commom.TZ.MSG_COMBINCAOJAEXISTE_FLUXO(nomenclaturaParceiro),
                    delegate (object s1, DialogClickEventArgs e1)
                    {
                        Intent intent = new Intent(this, (typeof(FluxoDeAtividadeAcompanhamentoEtapaActivity)));
                        intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividadeAcompanhamento);
                        FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = true;

                        if (RegraAtendimento.atendimento.novo)
                        {
                            atendimentoDAO.Excluir(RegraAtendimento.atendimento.idAtendimento);
                        }

                        DroidUtils.AbreActivity(intent);
                    },
                    delegate (object s1, DialogClickEventArgs e1) {
                        FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                        Finish();
                    });
                }
            }
            catch (Exception ex)
            {
                // Business-rule exceptions become messages; any other exception is thrown again to
                // the caller.
                if (ex is CRM.Regras.exception.RegraNegocioException)
                    DCUtils.MostraMensagem(ex.Message);
                else
                    throw ex;
            }
        }
        /// <summary>
        /// Planting-type picker that can be filtered. The first list is loaded while the tapped
        /// field shows progress, and each search queries the full list again.
        /// </summary>
        private async void ovTXT_TipoDePlantio_Click(object sender, EventArgs e)
        {
            var ListaTipoDePlantio = await DroidUtils.EditTextTask(
            async () =>
            {
                var BOTipoDePlantio = new regras.TipoDePlantioBO(null, null);
                return await BOTipoDePlantio.GetTipoDePlantioAsync();
            }, (EditText)sender);

            listSeletorPlantio = ListaTipoDePlantio;

            await abreSeletorPopupLimitadoAsync(
                Drarator.Commom.TZ.TXT_TIPO_DE_PLANTIO(),
                listSeletorPlantio,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);
                    TipodeplantioSelecionado = currentItem.Cast<Tipodeplantio>();

                    ((TextView)sender).Text = TipodeplantioSelecionado.Descricao;
                },
                async (string descricao) =>
                {
                    var ListaTipos = await new regras.TipoDePlantioBO(null, null).GetTipoDePlantioAsync();
                    return ListaTipos.Where(tp => tp.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
                },
                null,
                delegate
                {
                    TipodeplantioSelecionado = null;
                }
            );
        }

        /// <summary>
        /// Options are the values of EnfolhamentoEnum from GetListEnum. The field shows
        /// ValorString, and AssociaValoresCampos stores ChaveLong.
        /// </summary>
        private void ovTXT_Enfolhamento_Click(object sender, EventArgs e)
        {
            listEnfolhamento = HelperEntidades.GetListEnum<EnfolhamentoEnum>(true).ToList();

            abreSeletorPopup<DBNull>(
                Drarator.Commom.TZ.TXT_ENFOLHAMENTO(),
                listEnfolhamento,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    EnfolhamentoSelecionado = currentItem.Cast<EntidadeGenerica>();

                    ((TextView)sender).Text = EnfolhamentoSelecionado.ValorString;
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    EnfolhamentoSelecionado = null;
                });
        }

        /// <summary>
        /// Same enum-backed pattern for BienalidadeEnum; clearing nulls the pick, so the saved
        /// value becomes null.
        /// </summary>
        private void ovTXT_Bienalidade_Click(object sender, EventArgs e)
        {
            listBienalidade = HelperEntidades.GetListEnum<BienalidadeEnum>(true).ToList();

            abreSeletorPopup<DBNull>(
                Drarator.Commom.TZ.TXT_BIENALIDADE(),
                listBienalidade,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    BienalidadeSelecionada = currentItem.Cast<EntidadeGenerica>();

                    ((TextView)sender).Text = BienalidadeSelecionada.ValorString;
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    BienalidadeSelecionada = null;
                });
        }

        /// <summary>
        /// Same enum-backed pattern for CondicoesClimaticasEnum.
        /// </summary>
        private void ovTXT_CondicoesClimaticas_Click(object sender, EventArgs e)
        {
            listCondicoesClimaticas = HelperEntidades.GetListEnum<CondicoesClimaticasEnum>(true).ToList();

            abreSeletorPopup<DBNull>(
                Drarator.Commom.TZ.TXT_CONDICOES_CLIMATICAS(),
                listCondicoesClimaticas,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    CondicoesClimaticasSelecionada = currentItem.Cast<EntidadeGenerica>();

                    ((TextView)sender).Text = CondicoesClimaticasSelecionada.ValorString;
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    CondicoesClimaticasSelecionada = null;
                });
        }

        /// <summary>
        /// Rebuilds FormElements from the parent table and prepares validation with the read-only
        /// flag. Callers run it again right after a field's attr_isRequired changes.
        /// </summary>
        private void preparaValidacao()
        {
            FormElements = el.ItensMenu(ovTBL_Parent, incluirEditText: false);
            // && binds tighter than ||, so the form is read-only when the loaded inspection is
            // blocked or when SomenteLeitura is set.
            var soLeitura = this.vistoria != null && vistoria.bloqueado || this.SomenteLeitura;
            fv.PrepareValidation(FormElements, soLeitura);
        }

        /// <summary>
        /// When the season's culture has a positive average yield, that average fills the
        /// producer-yield field and locks it; otherwise the field is enabled.
        /// </summary>
        private void CarregaProdutividadeMediaDaCultura()
        {

            if (safraSelecionado != null)
            {
                if (safraSelecionado.idCultura.HasValue)
                {
                    var cultura = new regras.CulturaBO().Get((long)safraSelecionado.idCultura);

                    if (cultura.ProdutividadeMedia != null && cultura.ProdutividadeMedia > 0)
                    {
                        ovTXT_ProdutividadeDoProdutor.Text = cultura.ProdutividadeMedia.Value.ToMetros();
                        ovTXT_ProdutividadeDoProdutor.Enabled = false;
                    }
                    else
                    {
                        ovTXT_ProdutividadeDoProdutor.Enabled = true;
                    }
                }
            }

            // Every call ends in ControlaProdutividadePrevista, whose setting overrides the
            // enabled state chosen above when the PRODUTIVIDADEPRODUCAOPREVISTA configuration
            // exists. Example: an average of 55 with the setting "0" leaves 55 in the field, and
            // the field editable.
            ControlaProdutividadePrevista();
        }

        /// <summary>
        /// Setting "0" enables the producer-yield field and any other value disables it; without
        /// the configuration the current state is kept.
        /// </summary>
        private void ControlaProdutividadePrevista()
        {
            var configuracaoService = new regras.ConfiguracoesBO().GetConfiguracao(DCConfiguracao.PRODUTIVIDADEPRODUCAOPREVISTA);
            if (configuracaoService != null)
            {
                if (configuracaoService.Valor == "0")
                {
                    ovTXT_ProdutividadeDoProdutor.Enabled = true;
                }
                else
                {
                    ovTXT_ProdutividadeDoProdutor.Enabled = false;
                }
            }
        }



        /// <summary>
        /// Variety picker; it needs a season and a property. Perennials list the season's
        /// varieties; others list varieties planted on the chosen plot, or with -1 for no plot.
        /// </summary>
        private void ovTXT_Variedade_Click(object sender, EventArgs e)
        {
            long idTalhao = (TalhaoFisicoSelecionado?.idtalhaofisico ?? -1);

            if (safraSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_FILTRO_NECESSARIO, GetString(Resource.String.SAFRA)));
                return;
            }

            if (propriedadeSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_FILTRO_NECESSARIO, GetString(Resource.String.PROPRIEDADE)));
                return;
            }

            if (culturaPerene == 1)
            {
                listSelectorVariedade = VariedadeBO.GetVariedadesPorSafra(safraSelecionado.idSafra);
            }
            else
            {
                listSelectorVariedade = VariedadeBO.GetVariedadesPorPlantio(idTalhao, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
            }
            abreSeletorPopup<DBNull>(
                Resource.String.VARIEDADE,
                listSelectorVariedade,
                (View)sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    Java.Lang.Object currentItem = e1.Parent.GetItemAtPosition(e1.Position);

                    VariedadeSelecionada = currentItem.Cast<Variedade>();

                    ((TextView)sender).Text = VariedadeSelecionada.Descricao;

                    // The area field becomes the planting area for this property, season, variety
                    // and plot, with -1 when there is no plot.
                    ovTXT_AreaPlantio.Text = Convert.ToString(new regras.VistoriaBO().GetAreaDoPlantioChave(this.propriedadeSelecionado.idVinculoImobiliario, this.safraSelecionado.idSafra, this.VariedadeSelecionada.IDVariedade, this.TalhaoFisicoSelecionado?.idtalhaofisico ?? -1).ToMetros());

                    // This passes the IDParceiro field, which stays 0 unless the extra or the
                    // workflow set it; AtualizaVariaveisVistoria then falls back to the
                    // attendance's partner.
                    AtualizaVariaveisVistoria(this.IDParceiro);

                    CarregaProdutividadeMediaDaCultura();
                },
                delegate { return DBNull.Value; },
                null,
                delegate
                {
                    // The variety is cleared first, so idVariedade is -1 in the area lookup, and
                    // the field shows "0" when the lookup returns null.
                    VariedadeSelecionada = null;
                    var idVariedade = VariedadeSelecionada?.IDVariedade ?? -1;
                    var idTalhaofisico = TalhaoFisicoSelecionado?.idtalhaofisico ?? -1;
                    decimal? AreaPlantioPorChave = new regras.VistoriaBO().GetAreaDoPlantioChave(this.propriedadeSelecionado.idVinculoImobiliario, this.safraSelecionado.idSafra, idVariedade, idTalhaofisico);
                    ovTXT_AreaPlantio.Text = AreaPlantioPorChave.HasValue ? AreaPlantioPorChave.Value.ToMetros() : "0";
                    AtualizaVariaveisVistoria(this.IDParceiro);
                });
        }

        /// <summary>
        /// The forecast needs both a property and a season. The partner is the argument inside a
        /// workflow and the attendance's partner outside one. The field is written only when the
        /// rules flag Item2, and an Item1 of null empties it.
        /// </summary>
        private void AtualizaPrevisaoColheita(long? IDParceiro = null)
        {
            if (propriedadeSelecionado != null && safraSelecionado != null)
            {
                var previsaoColheitaResult = RegraVistoria.FindPrevisaoColheita(this.propriedadeSelecionado.idPropriedade, this.planoCultivoSelecionado?.idPlanoPlantio ?? -1, this.IDFluxoDeAtividadeAcompanhamento != -1 ? IDParceiro.Value : RegraAtendimento.atendimento.idParceiro, this.safraSelecionado.idSafra, this.IDVistoria);
                if (previsaoColheitaResult.Item2)
                {
                    ovTXT_PrevisaoColheita.Text = previsaoColheitaResult.Item1.HasValue ? previsaoColheitaResult.Item1.Value.ToShortDateString() : null;
                }
            }
        }

        /// <summary>
        /// The menu follows the screen state, and is not built when FechandoActivity reports true.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            if (this.SomenteLeitura || (this.vistoria != null && this.vistoria.bloqueado))
            {
                this.exibirBotaoSalvar = false;
            }

            menu.FindItem(Resource.Id.m_Salvar).SetVisible(this.exibirBotaoSalvar);

            // Delete and report need a saved inspection (id neither null nor -1) that is neither
            // blocked nor read-only; the signature item appears only inside a workflow.
            menu.FindItem(Resource.Id.m_Excluir).SetVisible(IDVistoria != null && IDVistoria != -1 && (this.vistoria == null || !this.vistoria.bloqueado) && !SomenteLeitura);
            menu.FindItem(Resource.Id.m_Relatorio).SetVisible(IDVistoria != null && IDVistoria != -1 && (this.vistoria == null || !this.vistoria.bloqueado) && !SomenteLeitura);
            menu.FindItem(Resource.Id.m_Assinatura).SetVisible(!(IDFluxoDeAtividadeAcompanhamento == -1));

            AjustaMenuImagens(menu.FindItem(Resource.Id.m_Imagem));

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// A progress dialog is created for each selection, but only save and image show it; it is
        /// dismissed in the save callback.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);

            switch (item.ItemId)
            {
                case Resource.Id.m_Salvar:
                    this.adicionandoimagem = false;
                    // A plain save checks image counts first and closes the screen only when the
                    // save succeeds.
                    if (ValidaImagens())
                    {
                        tpd.Show();
                        SalvarAsync(delegate (bool salvou)
                        {
                            tpd.Dismiss();
                            if (salvou)
                            {
                                Finish();
                            }
                        });
                    }
                    break;

                case Resource.Id.m_Excluir:
                    // Deletion asks first; the screen closes only when Excluir returns true.
                    abreConfirmacao(Resource.String.TITULO_ATENCAO, Resource.String.MSG_CONFIRMAEXCLUIRVISTORIA,
                    delegate (object s1, DialogClickEventArgs e1)
                    {
                        if (Excluir())
                        {
                            Finish();
                        }
                    },
                    delegate (object s1, DialogClickEventArgs e1) { });

                    break;

                // Images belong to a saved inspection, so the screen saves first, without
                // ValidaImagens, and then opens the image list with the id, the blocked flag and,
                // inside a workflow, EmFluxo.
                case Resource.Id.m_Imagem:
                    this.adicionandoimagem = true;
                    tpd.Show();
                    SalvarAsync(delegate (bool salvou)
                    {
                        tpd.Dismiss();
                        if (salvou)
                        {
                            // Clearing novo makes the next save record EDICAO in the workflow
                            // history.
                            this.vistoria.novo = false;
                            Intent intent = new Intent(this, (typeof(ConsultaVistoriaImagemActivity)));
                            intent.PutExtra("bloqueado", this.vistoria != null && this.vistoria.bloqueado);
                            if (IDFluxoDeAtividadeAcompanhamento != -1)
                            {
                                intent.PutExtra("EmFluxo", true);
                            }

                            intent.PutExtra("idVistoria", (long)this.IDVistoria);

                            DroidUtils.AbreActivity(intent);
                        }
                    });
                    break;

                case Resource.Id.m_Relatorio:

                    GerarSOLMERA();
                    break;

                case Resource.Id.m_Assinatura:

                    // Validated fields are copied into vistoria and the signature screen starts
                    // with request code 0, without saving.
                    if (fv.Validate(FormElements))
                    {
                        AssociaValoresCampos();
                        Intent it = new Intent(this, typeof(global::com.pelnedex.crm.activities.assinaturaatendimento.AssinaturaActivity));
                        this.StartActivityForResult(it, 0);
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Deletes the saved inspection. It returns true only when the rules report success, so the
        /// caller closes the screen only then.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                // The menu offers deletion only for a saved inspection, so IDVistoria has a value
                // here; the history entry is written before RegraVistoria.Excluir runs.
                new regras.FluxoDeAtividadeAcompanhamentoHistoricoBO().SalvarHistoricoFluxo(this.IDVistoria.Value, FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Excluir);

                Tuple<bool, string> deleteResult = RegraVistoria.Excluir((long)IDVistoria);
                // The rules' message is shown in both outcomes. A failure is then thrown, reported
                // and turned into false.
                DCUtils.MostraMensagem(string.Empty, deleteResult.Item2);
                if (!deleteResult.Item1)
                {
                    throw new Exception(deleteResult.Item2);
                }

                return true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);

                return false;
            }
        }
        #region Gravacao Vinculo Com fluxo De atividade do acompanhamento 

        /// <summary>
        /// Creates or updates the row linking this inspection to the workflow and returns the
        /// result of SalvarVinculo. The row is looked up by workflow id and inspection id, with
        /// IDVistoria falling back to vistoria.idVistoria.
        /// </summary>
        bool GravaVinculoComFluxoDeAtividadeAcompanhamento()
        {
            var Bo = new regras.FluxoDeAtividadeAcompanhamentoAtividadeBO(null, null);

            var Vinculo = Bo.GetVinculo(IDFluxoDeAtividadeAcompanhamento, "FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA",
                "IDVISTORIA", IDVistoria ?? this.vistoria.idVistoria.Value);
            if (Vinculo == null)
            {
                Vinculo = new ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem();

                // A new link row gets the next id for FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA; an
                // existing row keeps its id and is updated.
                Vinculo.ID = CRM.DAO.DralaTraController.Instance.GetNextID("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", string.Empty);
            }

            Vinculo.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
            Vinculo.IDChave = IDVistoria ?? this.vistoria.idVistoria;
            Vinculo.IDFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa;

            // A planting id of null or -1 is stored as null.
            if (IDPlantio != null && IDPlantio != -1)
            {
                Vinculo.IDPlantio = IDPlantio;
            }
            else
            {
                Vinculo.IDPlantio = null;
            }

            return new regras.FluxoDeAtividadeAcompanhamentoAtividadeBO().SalvarVinculo(Vinculo, "FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA");
        }

        #endregion
        /// <summary>
        /// Rejects an area larger than _AREA_PLANTIO, which the recalculation set when it validated
        /// the area. Example: with _AREA_PLANTIO = 40, a typed 45 shows the message and returns
        /// false; a null or zero limit accepts any area.
        /// </summary>
        bool ValidarValores()
        {
            if (_AREA_PLANTIO != null && _AREA_PLANTIO > 0)
            {
                if (ovTXT_AreaPlantio.Text.ToDecimalOrDefault() > _AREA_PLANTIO)
                {
                    DroidUtils.MostraMensagem(string.Format(GetString(Resource.String.VISTORIA_MSG_AREAPLANTIO), ovTXT_AreaPlantio.Text, _AREA_PLANTIO), GravityFlags.Center);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A non-perennial inspection needs a planting for its season, property and plot.
        /// </summary>
        bool ValidaSeTemPlantio()
        {
            long? IDPlantioCadastro = null;

            // IDPlantioCadastro is null here. ChecarPlantio runs for every culture, but only a
            // non-perennial one fails without a planting; a season and a property must be
            // selected.
            if (!(new regras.VistoriaBO().ChecarPlantio(this.safraSelecionado.idSafra, this.propriedadeSelecionado.idVinculoImobiliario, TalhaoFisicoSelecionado?.idtalhaofisico, IDPlantioCadastro)) && culturaPerene == 0)
            {
                DroidUtils.MostraMensagem(string.Format("Para lançar uma vistoria, é necessário primeiro lançar um plantio"), GravityFlags.Center);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the screen and the selections into vistoria before a save or the signature
        /// screen. Ids come from the picks, and numbers and dates are parsed from the field texts.
        /// </summary>
        private void AssociaValoresCampos()
        {
            vistoria.idVistoria = IDVistoria;

            vistoria.idDesenvolvimento = desenvolvimentoSelecionado?.idDesenvolvimento;
            vistoria.desenvolvimento = desenvolvimentoSelecionado != null ? desenvolvimentoSelecionado.descricao : null;

            vistoria.idEstagio = estadioSelecionado?.idEstadio;
            vistoria.estagio = estadioSelecionado != null ? estadioSelecionado.descricao : null;

            vistoria.idUniformidade = uniformidadeSelecionado?.idUniformidade;
            vistoria.uniformidade = uniformidadeSelecionado != null ? uniformidadeSelecionado.descricao : null;

            vistoria.previsaoColheita = ovTXT_PrevisaoColheita.Text.ParseDateTime();
            vistoria.observacao = ovTXT_Observacao.Text.Trim();

            // .Value requires these fields to hold parsable numbers; the recalculation keeps them
            // filled.
            vistoria.produtividadePrevista = ovTXT_ProdutividadePrevista.Text.ToDecimal().Value;
            vistoria.previsaoProdutividade = ovTXT_ProdutividadeDoProdutor.Text.ToDecimal().Value;

            vistoria.idTalhao = planoCultivoSelecionado?.idPlanoPlantio;
            vistoria.talhao = planoCultivoSelecionado != null ? string.IsNullOrEmpty(planoCultivoSelecionado.descricao)
                                                ? planoCultivoSelecionado.talhao_descricao
                                                : planoCultivoSelecionado.descricao : null;

            vistoria.idStand = standSelecionado?.idStand;
            vistoria.standDescricao = standSelecionado != null ? standSelecionado.descricao : null;
            vistoria.idUnidadedeMedidaStand = MobileContext.Instance.getUnidadeDeMedidaSemeadura().idUnidadeDeMedida;

            // An inspection that already belongs to an attendance gives that id to the screen when
            // none came in. Outside a workflow, the screen's attendance id is then written back.
            if (vistoria.idAtendimento != null && IDAtendimento == 0)
            {
                IDAtendimento = (long)vistoria.idAtendimento;
            }

            if (IDFluxoDeAtividadeAcompanhamento == -1)
            {
                vistoria.idAtendimento = IDAtendimento;
            }

            vistoria.idSafra = safraSelecionado.idSafra;
            vistoria.safra = safraSelecionado.descricao;

            vistoria.idVinculoImobiliario = propriedadeSelecionado?.idVinculoImobiliario;
            vistoria.propriedade = (propriedadeSelecionado?.propriedade_descricao) ?? string.Empty;
            // An empty area field saves 0.
            vistoria.area = ovTXT_AreaPlantio.Text.IsNullOrEmpty() ? 0 : ovTXT_AreaPlantio.Text.ToDecimalOrDefault();
            // Empty germination text keeps the value already on the inspection.
            vistoria.germinacao = ovTXT_PercentualGerminacao.Text.Trim().Equals(string.Empty) ? vistoria.germinacao : ovTXT_PercentualGerminacao.Text.ToDecimal().Value;
            vistoria.stand = ovTXT_Stand.Text.ToDecimal();

            vistoria.producao = ovTXT_Producao.Text.ToDecimal().Value;
            // The area unit is set only when missing, so a loaded inspection keeps its own. The
            // order of sources is the AREA configuration, then the AREA parameter, then the
            // context's default area unit; Convert.ToInt64 throws on text that is not numeric.
            if (vistoria.idUnidadedeMedidaArea == null)
            {
                UnidadeDeMedida AMedida = MobileContext.Instance.getUnidadeDeMedidaArea();

                string conf = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                long idUM;

                if (String.IsNullOrEmpty(conf))
                {
                    string valorParametro = DCParametro.getParameterValue("AREA", null, true);
                    if (String.IsNullOrEmpty(valorParametro))
                    {
                        idUM = AMedida.idUnidadeDeMedida;
                    }
                    else
                    {
                        idUM = Convert.ToInt64(valorParametro);
                    }
                }
                else
                {
                    idUM = Convert.ToInt64(conf);
                }


                vistoria.idUnidadedeMedidaArea = idUM;
            }

            // The productivity unit, when missing, is taken from the season.
            if (vistoria.idUnidadedeMedidaProd == null)
            {
                vistoria.idUnidadedeMedidaProd = safraSelecionado.idUnidMedProdutividade;
            }

            // The stand unit starts as the context's seeding unit and is replaced by the season's
            // seeding unit when the season has one.
            if (safraSelecionado != null && safraSelecionado.idUnidMedSemeadura != null)
            {
                vistoria.idUnidadedeMedidaStand = safraSelecionado.idUnidMedSemeadura;
            }

            // dataCadastro is reset to the current time on every copy, so each save or signature
            // rewrites it; the report prints it as the start time.
            vistoria.dataCadastro = CRM.DAO.Contexto.Instance.DataHoraAtual;

            vistoria.produtividadePrevista = ovTXT_ProdutividadePrevista.Text.ToDecimal().Value;
            vistoria.produtividadeDoProdutor = ovTXT_ProdutividadeDoProdutor.Text.ToDecimal().Value;
            // An empty field or "0" leaves PlantasPorMetro unchanged.
            if (ovTXT_PlantasPorMetro.Text != String.Empty && ovTXT_PlantasPorMetro.Text != "0")
            {
                vistoria.PlantasPorMetro = ovTXT_PlantasPorMetro.Text.ToDecimal().Value;
            }
            vistoria.IDTalhaoFisico = TalhaoFisicoSelecionado?.idtalhaofisico;
            vistoria.IDVariedade = VariedadeSelecionada?.IDVariedade;
            vistoria.DataInicioPlantio = ovTXT_InicioPlantio.Text.ParseDateTime();
            vistoria.DataTerminoPlantio = ovTXT_TerminoPlantio.Text.ParseDateTime();
            vistoria.DataFloradaPrincipal = ovTXT_DataFloradaPrincipal.Text.ParseDateTime();
            // The enum-backed picks are saved as their ChaveLong key, or null when nothing is
            // picked.
            vistoria.Enfolhamento = EnfolhamentoSelecionado != null ? EnfolhamentoSelecionado.ChaveLong : (long?)null;
            vistoria.Bienalidade = BienalidadeSelecionada != null ? BienalidadeSelecionada.ChaveLong : (long?)null;
            vistoria.CondicoesClimaticas = CondicoesClimaticasSelecionada != null ? CondicoesClimaticasSelecionada.ChaveLong : (long?)null;
            vistoria.IDTipodeplantio = TipodeplantioSelecionado != null ? TipodeplantioSelecionado.idtipodeplantio : (long?)null;
        }

        /// <summary>
        /// Validates the screen, copies it into the inspection and saves it to the database, where
        /// the list and its pictures read it; inside a workflow the link to the workflow and its
        /// history are written too. The callback gets whether it was saved.
        /// </summary>
        private async void SalvarAsync(Action<bool> aoSalvar)
        {
            bool salvou = false;
            try
            {
                // The checks run in order and stop at the first failure: field validation, then
                // the area limit, then the planting requirement.
                if (fv.Validate(FormElements) && ValidarValores() && ValidaSeTemPlantio())
                {
                    AssociaValoresCampos();
                    // novo is read before the save; inside a workflow it chooses INCLUSAO or
                    // EDICAO for the history.
                    bool novo = vistoria.novo;

                    Tuple<bool, string> resultado = await Task.Run(() => RegraVistoria.SalvarOuAtualizar(vistoria));
                    if (!resultado.Item1)
                        throw new Exception(resultado.Item2);

                    // The id is copied back from the inspection after the save, so the link,
                    // history, image screen and menu all use it.
                    IDVistoria = vistoria.idVistoria;

                    if (IDFluxoDeAtividadeAcompanhamento != -1)
                    {
                        if (!GravaVinculoComFluxoDeAtividadeAcompanhamento())
                            throw new Exception(GetString(Resource.String.vistoria_vinculo_fluxo_nao_gravado));

                        if (SalvarHistorico)
                        {
                            Operacao = novo ? FluxoDeAtividadeAcompanhamentoHistoricoOperacao.INCLUSAO : FluxoDeAtividadeAcompanhamentoHistoricoOperacao.EDICAO;
                            new regras.FluxoDeAtividadeAcompanhamentoHistoricoBO().SalvarHistoricoFluxo(IDVistoria.Value, FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria, Operacao);
                        }
                    }
                    salvou = true;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
            // The callback runs on every path, including after an exception, with salvou false
            // unless everything succeeded.
            aoSalvar(salvou);
        }

        /// <summary>
        /// Puts the loaded inspection's choices back on the selectors: season, property, plan,
        /// plot, variety and the descriptive fields, each with its text.
        /// </summary>
        private void InicializaSeletores()
        {
            // Season, property and plot are reloaded from repositories, with the stored
            // description used when the season or property is not found.
            if (vistoria.idSafra != null && vistoria.idSafra != 0)
            {
                safraSelecionado = SafraRepository.Instance.RetornaSafraPorId(vistoria.idSafra);
                ovTXT_Safra.Text = safraSelecionado?.descricao ?? vistoria.safra;
                if (safraSelecionado != null)
                    culturaPerene = culturaRep.findCultura(safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0;
            }

            if (vistoria.idVinculoImobiliario != null)
            {
                propriedadeSelecionado = vinculoImobiliarioRep.findVinculoImobiliario((long)vistoria.idVinculoImobiliario);
                ovTXT_Propriedade.Text = propriedadeSelecionado?.propriedade_descricao ?? vistoria.propriedade;
            }

            if (vistoria.idTalhao != null)
            {
                // Plan, stand, uniformity, development and stage are rebuilt from the stored id
                // and description, with no query.
                planoCultivoSelecionado = new PlanoPlantio { idPlanoPlantio = (long)vistoria.idTalhao, descricao = vistoria.talhao };
                ovTXT_PlanoCultivo.Text = vistoria.talhao;
            }

            if (vistoria.IDTalhaoFisico != null)
            {
                TalhaoFisicoSelecionado = TalhaoFisicoBO.Get((long)vistoria.IDTalhaoFisico);
                ovTXT_TalhaoFisico.Text = TalhaoFisicoSelecionado?.Nome;
            }

            if (vistoria.IDVariedade != null && safraSelecionado != null)
            {
                // The variety is found in the season's variety list, so it is set only when a
                // season was resolved.
                VariedadeSelecionada = VariedadeBO.GetVariedadesPorSafra(safraSelecionado.idSafra).FirstOrDefault(v => v.IDVariedade == vistoria.IDVariedade);
                ovTXT_Variedade.Text = VariedadeSelecionada?.Descricao;
            }

            if (vistoria.idStand != null)
            {
                standSelecionado = new Stand { idStand = (long)vistoria.idStand, descricao = vistoria.standDescricao };
                ovTXT_StandDescricao.Text = vistoria.standDescricao;
            }

            if (vistoria.idUniformidade != null)
            {
                uniformidadeSelecionado = new Uniformidade { idUniformidade = (long)vistoria.idUniformidade, descricao = vistoria.uniformidade };
                ovTXT_Uniformidade.Text = vistoria.uniformidade;
            }

            if (vistoria.idDesenvolvimento != null)
            {
                desenvolvimentoSelecionado = new Desenvolvimento { idDesenvolvimento = (long)vistoria.idDesenvolvimento, descricao = vistoria.desenvolvimento };
                ovTXT_Desenvolvimento.Text = vistoria.desenvolvimento;
            }

            if (vistoria.idEstagio != null)
            {
                estadioSelecionado = new Estadio { idEstadio = (long)vistoria.idEstagio, descricao = vistoria.estagio };
                ovTXT_Estadio.Text = vistoria.estagio;
            }
        }

        /// <summary>
        /// Sets up the inspection behind a progress dialog. It creates or loads vistoria, loads the
        /// attendance inside a workflow, fills the fields and picks, opens the key fields, sets
        /// unit labels and field visibility, and then starts the workflow fill.
        /// </summary>
        private void Inicializa()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            try
            {
                tpd.Show();
                // A null id is treated as -1, which means a new inspection.
                if ((this.IDVistoria ?? -1) == -1)
                {
                    vistoria = new Vistoria();
                    vistoria.novo = true;
                }
                else
                {
                    // The second argument is true outside a workflow. The rules' message (Item3)
                    // is shown in every outcome, and vistoria is replaced only when Item2 is true.
                    Tuple<Vistoria, bool, string> vistoriaResult = RegraVistoria.FindVistoria((long)IDVistoria, IDFluxoDeAtividadeAcompanhamento == -1);
                    DCUtils.MostraMensagem(string.Empty, vistoriaResult.Item3);
                    if (vistoriaResult.Item2)
                    {
                        vistoria = vistoriaResult.Item1;
                        vistoria.novo = false;
                    }
                    if (vistoria.bloqueado)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.VV_MSG_VISTORIABLOQUEADA);
                    }

                    // Keeping the stored area lets AtualizaVariaveisVistoria add it to the
                    // available area and detect an area change.
                    AreaVistoriaSalva = vistoria.area;
                }

                // Inside a workflow, the current attendance becomes the inspection's attendance
                // when it has one; otherwise the current attendance's signature is cleared.
                if (IDFluxoDeAtividadeAcompanhamento != -1)
                {
                    if (vistoria?.idAtendimento != null && vistoria.idAtendimento != -1 && vistoria.idAtendimento != 0)
                    {
                        RegraAtendimento.atendimento = atendimentoDAO.GetPorID((long)vistoria.idAtendimento);
                    }
                    else if (RegraAtendimento.atendimento != null)
                    {
                        RegraAtendimento.atendimento.assinatura = null;
                    }
                }

                ovTXT_PrevisaoColheita.Text = vistoria.previsaoColheita.HasValue ? vistoria.previsaoColheita.Value.ToShortDateString() : null;
                ovTXT_AreaPlantio.Text = vistoria.area.ToMetros();
                ovTXT_ProdutividadePrevista.Text = vistoria.produtividadePrevista.ToMetros();
                ovTXT_Producao.Text = vistoria.producao.ToMetros();
                ovTXT_Observacao.Text = vistoria.observacao;
                // The germination text is the value's ToString, or empty when that is empty.
                ovTXT_PercentualGerminacao.Text = !vistoria.germinacao.ToString().IsNullOrEmpty() ? vistoria.germinacao.ToString() : string.Empty;
                ovTXT_Stand.Text = vistoria.stand.HasValue ? vistoria.stand.Value.ToString() : string.Empty;
                ovTXT_ProdutividadeDoProdutor.Text = vistoria.produtividadeDoProdutor.ToMetros();
                ovTXT_PlantasPorMetro.Text = vistoria.PlantasPorMetro.ToString().Equals(string.Empty) ? "" : vistoria.PlantasPorMetro.ToString();
                ovTXT_InicioPlantio.Text = vistoria.DataInicioPlantio.HasValue ? vistoria.DataInicioPlantio.Value.ToShortDateString() : null;
                ovTXT_TerminoPlantio.Text = vistoria.DataTerminoPlantio.HasValue ? vistoria.DataTerminoPlantio.Value.ToShortDateString() : null;
                ovTXT_DataFloradaPrincipal.Text = vistoria.DataFloradaPrincipal.HasValue ? vistoria.DataFloradaPrincipal.Value.ToShortDateString() : null;
                InicializaSeletores();

                // All key fields start enabled; the workflow fill and later picks lock the ones
                // the context fixes.
                ovTXT_Safra.Enabled = true;
                ovTXT_Propriedade.Enabled = true;
                ovTXT_PlanoCultivo.Enabled = true;
                ovTXT_AreaPlantio.Enabled = true;
                ovTXT_TalhaoFisico.Enabled = true;
                ovTXT_Variedade.Enabled = true;
                ovTXT_ProdutividadeDoProdutor.Enabled = true;

                // A null season makes the unit labels use the context's defaults until a season is
                // picked.
                AtualizaUnidadesDeMedida(null);

                // This runs after AjustaTraducoesLabels, so required labels get " *" appended to
                // their final text.
                AjustaCampoConformeConfiguracoesDeVistoria();

                if (IDFluxoDeAtividadeAcompanhamento != -1)
                {
                    // Not awaited, because the method is async void; see
                    // ControlaVistoriaPorFluxoDeAtividade.
                    ControlaVistoriaPorFluxoDeAtividade();
                }
            }
            catch (CRM.Regras.exception.RegraNegocioException e)
            {
                DCUtils.MostraMensagem(e.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// When false, the next AtualizaVariaveisVistoria rebuilds the area from the available area
        /// and sets it true. Handlers clear it before recalculating after a key pick.
        /// </summary>
        private bool _VALIDAAREA;

        /// <summary>
        /// Area the property has for planting; it comes from the rules' Area, or from the available
        /// area plus AreaVistoriaSalva.
        /// </summary>
        private decimal _AREA_PLANTIO_PRODUTOR;
        private decimal _PRODUTIVIDADE;
        private decimal _PRODUTIVIDADEVALORCAMPOATUAL;

        private decimal _VARIACAOPRODUTIVIDADE;
        /// <summary>
        /// Upper limit for the area field that ValidarValores checks; set from result.AreaPlantio
        /// once the area is validated.
        /// </summary>
        private decimal? _AREA_PLANTIO;
        #region Alteração da forma de cálculo da área a ser cultivada
        /// <summary>
        /// Writes the unit suffixes into the yield, production, area and stand labels, then
        /// prepares validation again as preparaValidacao does. With a season, the season's
        /// productivity and seeding units are used; the stand falls back to the ESPACAMENTO
        /// configuration. Without a season, the context's defaults are used.
        /// </summary>
        public void AtualizaUnidadesDeMedida(Safra safra)
        {
            String tmpSigla = null;
            String tmpSiglaArea = null;
            string tmpSiglaStand = null;

            if (safra != null)
            {
                tmpSiglaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
                tmpSigla = safra.siglaUnidMedProdutividade;

                if (safra.siglaUnidMedSemeadura == null)
                {
                    var espacamentoConfig = new regras.ConfiguracoesBO().GetConfiguracao(DCConfiguracao.ESPACAMENTO);
                    var um = new regras.UnidadeDeMedidaBO().Get(Convert.ToInt64(espacamentoConfig?.Valor));
                    tmpSiglaStand = um?.Sigla;
                }
                else
                {
                    tmpSiglaStand = safra.siglaUnidMedSemeadura;
                }
            }
            else
            {
                tmpSiglaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
                tmpSigla = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;
                var espacamentoConfig = new regras.ConfiguracoesBO().GetConfiguracao(DCConfiguracao.ESPACAMENTO);
                var um = new regras.UnidadeDeMedidaBO().Get(Convert.ToInt64(espacamentoConfig?.Valor));
                tmpSiglaStand = um?.Sigla ?? string.Empty;
            }

            // Example: productivity unit "kg" and area unit "ha" give "<label> (kg/ha)";
            // production shows only "(kg)".
            ovTV_ProdutividadePlano.Text = string.Format("{0} ({1}/{2})", GetString(Resource.String.VV_PRODUTIVIDADE_PLANO), tmpSigla, tmpSiglaArea);
            ovTV_ProdutividadePrevista.Text = string.Format("{0} ({1}/{2})", GetString(Resource.String.VV_PRODUTIVIDADE_PREVISTA), tmpSigla, tmpSiglaArea);
            ovTV_ProdutividadeDoProdutor.Text = string.Format("{0} ({1}/{2})", GetString(Resource.String.VV_PRODUTIVIDADE_PRODUTOR), tmpSigla, tmpSiglaArea);
            ovTV_Producao.Text = string.Format("{0} ({1})", GetString(Resource.String.VV_PRODUCAO), tmpSigla);
            ovTV_AreaPlantio.Text = string.Format("{0} ({1})", GetString(Resource.String.VV_AREAPLANTIO), tmpSiglaArea);
            ovLBL_Stand.Text = string.Format("{0} ({1})", GetString(Resource.String.VV_STAND), tmpSiglaStand);

            FormElements = el.ItensMenu(ovTBL_Parent, incluirEditText: false);
            var soLeitura = this.vistoria != null && vistoria.bloqueado || this.SomenteLeitura;
            fv.PrepareValidation(FormElements, soLeitura);
        }
        /// <summary>
        /// Central recalculation. It sends the current picks to RegraVistoria.GetVariaveisVistoria
        /// and writes back area, producer yield, plan yield, forecast yield, production, harvest
        /// forecast, germination and planting dates. When the area still needs validating it calls
        /// itself once. The partner falls back from the argument to the workflow and then to the
        /// current attendance.
        /// </summary>
        public void AtualizaVariaveisVistoria(long? IDParceiro = null)
        {
            ControlaCampos();

            // Partner: inside a workflow a null argument takes the workflow's partner; outside a
            // workflow a null or 0 argument takes the attendance's partner unless that is -1.
            if (IDParceiro == null && IDFluxoDeAtividadeAcompanhamento != -1)
            {
                IDParceiro = this.FluxoDeAtividadeAcompanhamento.IDParceiro;
            }
            else if (IDParceiro == null || IDParceiro == 0)
            {
                if (RegraAtendimento.atendimento?.idParceiro != -1)
                {
                    IDParceiro = RegraAtendimento.atendimento.idParceiro;
                }
            }

            VinculoImobiliario PropriedadeVista = null;
            if (this.propriedadeSelecionado != null)
            {
                // The property is read again from the repository so that the rules receive its
                // current record.
                PropriedadeVista = VinculoImobiliarioRepository.Instance.findVinculoImobiliario(this.propriedadeSelecionado.idVinculoImobiliario);
            }

            // -1 marks each missing id for the rules; the partner falls back to the attendance's
            // once more when it is still null or 0.
            Vistoria v = new Vistoria()
            {
                idSafra = (this.safraSelecionado != null ? this.safraSelecionado.idSafra : -1),
                idPropriedade = (PropriedadeVista != null ? PropriedadeVista.idVinculoImobiliario : -1),
                idVinculoImobiliario = (PropriedadeVista != null ? PropriedadeVista.idVinculoImobiliario : -1),
                idTalhao = (planoCultivoSelecionado != null ? planoCultivoSelecionado.idPlanoPlantio : -1),
                produtividadeDoProdutor = (ovTXT_ProdutividadeDoProdutor.Text.ToDecimal() ?? 0),
                area = (ovTXT_AreaPlantio.Text.ToDecimal() ?? 0),
                IDTalhaoFisico = (TalhaoFisicoSelecionado != null ? TalhaoFisicoSelecionado.idtalhaofisico : -1),
                IDVariedade = (VariedadeSelecionada != null ? VariedadeSelecionada.IDVariedade : -1),
                idVistoria = (this.vistoria != null ? this.vistoria.idVistoria : -1),
                IDParceiro = (IDParceiro == null || IDParceiro == 0 ? RegraAtendimento.atendimento.idParceiro : IDParceiro)
            };
            var result = RegraVistoria.GetVariaveisVistoria(v);

            // This block leaves alterouProdutividade false, so the producer-yield write below runs
            // on every call.
            if (alterouProdutividade)
            {
                result.ProdutividadeProdutor = result.ProdutividadeCalculada;
                alterouProdutividade = false;
            }

            // Once the area has been validated, the rules' Area replaces the field and their
            // AreaPlantio becomes the limit for ValidarValores.
            if (_VALIDAAREA)
            {
                if (result.Area != null)
                {
                    _AREA_PLANTIO = result.AreaPlantio;
                    ovTXT_AreaPlantio.Text = Convert.ToString(result.Area.Value.ToMetros());
                }
            }

            if (!_VALIDAAREA)
            {
                _AREA_PLANTIO_PRODUTOR = result.Area ?? 0;
            }

            _PRODUTIVIDADE = result.ProdutividadeAtual;
            _VARIACAOPRODUTIVIDADE = result.VariacaoProdutividade;
            // The harvest forecast is taken from the rules only for an inspection not yet saved.
            if (this.vistoria == null || this.vistoria.idVistoria == null || this.vistoria.idVistoria.Value == -1)
            {
                if (result.PrevisaoColheita != null)
                {
                    ovTXT_PrevisaoColheita.Text = result.PrevisaoColheita == null ? "" : result.PrevisaoColheita.Value.ToShortDateString();
                }
            }
            if (!alterouProdutividade)
            {
                ovTXT_ProdutividadeDoProdutor.Text = result.ProdutividadeProdutor.GetValueOrDefault().ToMetros();
            }

            // Area rebuild, run once per reset of _VALIDAAREA. When the field differs from the
            // stored area, or nothing is stored, the field becomes the available area plus the
            // stored area, the flag is set, and the method calls itself; the flag stops a second
            // rebuild. Example: 50 available and 10 stored give 60.
            if (!_VALIDAAREA && PropriedadeVista != null)
            {
                var areaAdicionar = ovTXT_AreaPlantio.Text.ToDecimal();
                if (this.AreaVistoriaSalva == null || areaAdicionar.GetValueOrDefault() != this.AreaVistoriaSalva)
                {
                    var areaDisponivel = PropriedadeVista == null ? null : RegraVistoria.GetAreaDisponivel(IDFluxoDeAtividadeAcompanhamento != -1 ? IDParceiro.Value : RegraAtendimento.atendimento.idParceiro, PropriedadeVista.idPropriedade);
                    _VALIDAAREA = true;
                    _AREA_PLANTIO_PRODUTOR = (areaDisponivel?.vi_areaCultivavel ?? 0) + (this.AreaVistoriaSalva ?? 0);
                    ovTXT_AreaPlantio.Text = _AREA_PLANTIO_PRODUTOR.ToMetros();

                    if (IDParceiro.HasValue)
                    {
                        AtualizaVariaveisVistoria((long)IDParceiro);
                    }
                    else
                    {
                        AtualizaVariaveisVistoria();
                    }
                    return;
                }
            }

            // Germination comes from the rules unless its setting is "2" (hidden); a value of "0"
            // empties the field.
            if (Configuracoes["VISTORIA_EXIBICAO_GERMINACAO"] != "2" && PropriedadeVista != null && this.vistoria != null)
            {
                ovTXT_PercentualGerminacao.Text = result.DataUltimaGerminacao == "0" ? string.Empty : result.DataUltimaGerminacao;
            }
            // With a plan chosen, the plan's area overrides the area field.
            if (PropriedadeVista != null && planoCultivoSelecionado != null)
            {
                var planoCultivo = RegraPlanoCultivo.FindPlanoPlantio(IDFluxoDeAtividadeAcompanhamento != -1 ? IDParceiro.Value : RegraAtendimento.atendimento.idParceiro, planoCultivoSelecionado.idPlanoPlantio, PropriedadeVista.idVinculoImobiliario, true);
                ovTXT_AreaPlantio.Text = planoCultivo.Item1.area.ToMetros();
            }

            ovTXT_ProdutividadePlano.Text = result.ProdutividadePlano.ToMetros();
            // Production is the producer yield times the area; an unparsable yield falls back to
            // the inspection's stored yield, then to 0. Example: yield 50 and area 10 give 500.
            decimal? producao = ovTXT_ProdutividadeDoProdutor.Text.ToDecimal().GetValueOrDefault(this.vistoria?.produtividadeDoProdutor ?? 0) * ovTXT_AreaPlantio.Text.ToDecimal();
            ovTXT_Producao.Text = Convert.ToDecimal(producao).ToMetros();
            // The forecast-yield field is filled with result.ProdutividadeCalculada, the per-area
            // yield the rules multiply by the area for their total; the same value is written to
            // the inspection object below.
            ovTXT_ProdutividadePrevista.Text = Convert.ToDecimal(result.ProdutividadeCalculada).ToMetros();

            // For an inspection other than -1, production and forecast yield are also stored on
            // the object.
            if (this.vistoria != null && this.vistoria.idVistoria != -1)
            {
                this.vistoria.producao = producao.Value;
                this.vistoria.produtividadePrevista = result.ProdutividadeCalculada.GetValueOrDefault();
            }

            // Planting start and end come from the planting that matches property, season, variety
            // and plot; they are left unchanged when nothing is found.
            PlantioColheita p = RegraVistoria.GetDataInicioTerminoVistoria(PropriedadeVista?.idVinculoImobiliario ?? -1, this.safraSelecionado?.idSafra ?? -1, this.VariedadeSelecionada?.IDVariedade, this.TalhaoFisicoSelecionado?.idtalhaofisico);

            if (p != null)
            {
                ovTXT_InicioPlantio.Text = p.dataInicial != null ? p.dataInicial.Value.ToShortDateString() : "";
                ovTXT_TerminoPlantio.Text = p.dataFinal != null ? p.dataFinal.Value.ToShortDateString() : "";
            }

        }

        /// <summary>
        /// Applies each VISTORIA_EXIBICAO_* setting to its field. The calls with true also name the
        /// neighbouring layout that widens when the field is hidden.
        /// </summary>
        private void AjustaCampoConformeConfiguracoesDeVistoria()
        {
            AjustaCampo(ovLBL_PlanoCultivo, ovTXT_PlanoCultivo, ovLL_PlanoCultivo, "VISTORIA_EXIBICAO_PLANOCULTIVO");
            AjustaCampo(ovLBL_StandDescricao, ovTXT_StandDescricao, ovLL_StandDescricao, "VISTORIA_EXIBICAO_STAND");
            AjustaCampo(ovLBL_Uniformidade, ovTXT_Uniformidade, ovLL_Uniformidade, "VISTORIA_EXIBICAO_UNIFORMIDADE");
            AjustaCampo(ovLBL_Desenvolvimento, ovTXT_Desenvolvimento, ovLL_Desenvolvimento, "VISTORIA_EXIBICAO_DESENVOLVIMENTO");
            AjustaCampo(ovLBL_Estadio, ovTXT_Estadio, ovLL_Estadio, "VISTORIA_EXIBICAO_ESTADIO");

            AjustaCampo(ovLBL_PrevisaoColheita, ovTXT_PrevisaoColheita, ovLL_PrevisaoColheita, "VISTORIA_EXIBICAO_PREVISAOCOLHEITA", true, ovLL_ProdutividadePlano);
            AjustaCampo(ovLBL_PercentualGerminacao, ovTXT_PercentualGerminacao, ovLL_PercentualGerminacao, "VISTORIA_EXIBICAO_GERMINACAO", true, ovLL_ProdutividadeDoProdutor);
            AjustaCampo(ovLBL_Stand, ovTXT_Stand, ovLL_Stand, "VISTORIA_EXIBICAO_STANDQUANTIDADE", true, ovLL_ProdutividadePrevista);
            AjustaCampo(ovLBL_Observacao, ovTXT_Observacao, ovLL_Observacao, "VISTORIA_EXIBICAO_OBSERVACAO");
            AjustaCampo(ovLBL_PlantasPorMetro, ovTXT_PlantasPorMetro, ovLL_PlantasPorMetro, "VISTORIA_EXIBICAO_PLANTASPORMETRO");
            AjustaCampo(ovLBL_Enfolhamento, ovTXT_Enfolhamento, ovLL_Enfolhamento, "VISTORIA_EXIBICAO_ENFOLHAMENTO");
            AjustaCampo(ovLBL_Bienalidade, ovTXT_Bienalidade, ovLL_Bienalidade, "VISTORIA_EXIBICAO_BIENALIDADE");
            AjustaCampo(ovLBL_DataFloradaPrincipal, ovTXT_DataFloradaPrincipal, ovLL_DataFloradaPrincipal, "VISTORIA_EXIBICAO_DATAFLORADAPRINCIPAL");
            AjustaCampo(ovLBL_TipoDePlantio, ovTXT_TipoDePlantio, ovLL_TipoDePlantio, "VISTORIA_EXIBICAO_TIPODEPLANTIO");
            AjustaCampo(ovLBL_CondicoesClimaticas, ovTXT_CondicoesClimaticas, ovLL_CondicoesClimaticas, "VISTORIA_EXIBICAO_CONDICOESCLIMATICAS");
        }

        /// <summary>
        /// "0" shows the field as optional. "1" shows it and, when it is enabled, makes it required
        /// and marks its label. "2" hides it, makes it optional, and can widen a paired layout to
        /// fill the row. Any other value leaves the field as it is.
        /// </summary>
        public static void AjustaCampo(TextView ovLBL, CustomFormEditText ovTXT, LinearLayout ovLL, string keyExibicao, bool ajustarTamanhoCampo = false, LinearLayout ovLLASerAjustado = null)
        {
            //Ajusta campo de acordo com as configurações de vistoria
            String Exibicao = VistoriaActivity.Configuracoes[keyExibicao];

            switch (Exibicao)
            {
                case "0": //Exibir e não obrigar
                    ovLL.Visibility = ViewStates.Visible;
                    ovTXT.attr_isRequired = false;
                    break;
                case "1": //Exibir e obrigar
                    ovLL.Visibility = ViewStates.Visible;
                    if (ovTXT.Enabled) //Não muda o texto do label caso o campo esteja desabilitado
                    {
                        ovTXT.attr_isRequired = true;

                        // The Contains check adds the mark once, so a label already marked stays
                        // "Estádio *" and never becomes "Estádio * *".
                        if (!ovLBL.Text.Contains("*"))
                        {
                            ovLBL.Text = ovLBL.Text + " *";
                        }
                    }
                    break;
                case "2": //Ocultar
                    ovLL.Visibility = ViewStates.Gone;
                    ovTXT.attr_isRequired = false;
                    if (ajustarTamanhoCampo)
                    {
                        // Weight 1 with MatchParent width lets the remaining layout take the space
                        // of the hidden one.
                        ovLLASerAjustado.LayoutParameters = new TableRow.LayoutParams(TableRow.LayoutParams.MatchParent, TableRow.LayoutParams.WrapContent, 1.0f);
                    }
                    break;
            }
        }

        #endregion
        /// <summary>
        /// Checked only when the observation is required (setting "1"). Example: with a minimum of
        /// 20, a 12-character observation shows the message and returns false.
        /// </summary>
        public bool ValidaCaractersMinimoCampoObservacao()
        {
            if (Configuracoes["VISTORIA_EXIBICAO_OBSERVACAO"] == "1")
            {
                if (ovTXT_Observacao.Length() < Configuracoes["VISTORIA_OBSERVACAO_CARACTERESMINIMOS"].ToInt())
                {
                    DCUtils.MostraMensagem(string.Empty, string.Format(Drarator.Commom.TZ.TXT_FAVORPREENCHEROCAMPOOBSERVACAOCOMONUMEROMINIMODE0(), Configuracoes["VISTORIA_OBSERVACAO_CARACTERESMINIMOS"]));
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Image rules by VISTORIA_EXIBICAO_IMAGEM. With "0", the minimum applies only once an
        /// image exists. With "1", the minimum always applies and at least one image is needed.
        /// With "0" or "1", more than seven images fail. Any other value passes. Example: "0" with
        /// a minimum of 3 passes with 0 images and fails with 2.
        /// </summary>
        public bool ValidaImagens()
        {
            var listImagens = this.ocorrenciaVistoriaRep.GetImagensSafra(DCEnums.TipoEventoOcorrenciaVistoria.Vistoria, this.vistoria.idVistoria);
            if (Configuracoes["VISTORIA_EXIBICAO_IMAGEM"] == "1" || Configuracoes["VISTORIA_EXIBICAO_IMAGEM"] == "0")
            {
                // The minimum comes from VISTORIA_EXIBICAO_IMAGEMQTDMINIMA; Convert.ToInt32 throws
                // on text that is not numeric.
                int QuantidadeMinimaImagens = Convert.ToInt32(Configuracoes["VISTORIA_EXIBICAO_IMAGEMQTDMINIMA"]);

                if (Configuracoes["VISTORIA_EXIBICAO_IMAGEM"] == "0" && listImagens.Count > 0 || Configuracoes["VISTORIA_EXIBICAO_IMAGEM"] == "1")
                {
                    if (listImagens.Count < QuantidadeMinimaImagens)
                    {
                        DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_VISTORIA_ERRO_QTDIMAGENS(QuantidadeMinimaImagens.ToString()));
                        return false;
                    }
                }


                if (listImagens.Count > 7)
                {
                    DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_VISTORIA_ERRO_QTDIMAGEMMAXIMA());
                    return false;
                }
            }

            if (Configuracoes["VISTORIA_EXIBICAO_IMAGEM"] == "1")
            {
                if (listImagens == null || listImagens.Count < 1)
                {
                    DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_AVISTORIADEVEPOSSUIRAOMENOSUMAIMAGEM());
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// The image item shows unless the image setting is "2", matching the hide value of
        /// AjustaCampo.
        /// </summary>
        private void AjustaMenuImagens(IMenuItem menu)
        {
            //Ajusta exibição de imagens no menu caso a exibição estaja definina como ocutar
            if (Configuracoes["VISTORIA_EXIBICAO_IMAGEM"] != "2")
            {
                menu.SetVisible(true);
            }
            else
            {
                menu.SetVisible(false);
            }
        }

        #region SOLMERA
        /// <summary>
        /// Starts the report on a separate thread. It stops with a message when the rules return no
        /// data or when a report thread is still alive.
        /// </summary>
        private void GerarSOLMERA()
        {
            regras.VistoriaBO voBO = new regras.VistoriaBO();
            List<ContainerSOLMERAVistoria> DadosVistoriaSOLMERA = voBO.GetSOLMERAVistoria((long)IDVistoria);

            if (DadosVistoriaSOLMERA == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.SEM_INFORMACOES));
                return;
            }

            if ((ThreadRelatorio != null) && ThreadRelatorio.IsAlive)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_INFORME_AGUARDE));
                return;
            }

            // The partner name comes from the attendance first, then from the first data row;
            // CriaRelatorio builds the file name from it.
            var nomeParceiro = RegraAtendimento.atendimento.parceiro_nome ?? DadosVistoriaSOLMERA.FirstOrDefault()?.Parceiro;

            ThreadRelatorio = new Thread(async () =>
            {
                await ExibeRelatorio(nomeParceiro, DadosVistoriaSOLMERA);
            });
            ThreadRelatorio.Start();
        }

        /// <summary>
        /// Builds the same report with given images instead of the inspection's stored ones, and
        /// returns the file path.
        /// </summary>
        public async Task<string> EnviarRelatorioEmail(string NomeRelatorio, List<ContainerSOLMERAVistoria> lista, List<Vistoriaimagem> imagens)
        {
            return await CriaRelatorio(NomeRelatorio, lista, imagens);
        }

        /// <summary>
        /// Creation errors are shown with the stack trace; the PDF intent is still attempted, with
        /// an empty path when creation failed.
        /// </summary>
        private async Task ExibeRelatorio(string Produtor, List<ContainerSOLMERAVistoria> lista)
        {
            string _filePath = string.Empty;

            try
            {
                _filePath = await CriaRelatorio(Produtor, lista, null);
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, ex.Message + " " + ex.StackTrace);

            }

            try
            {
                StartActivity(GetIntentPDF(_filePath));
            }
            catch (Exception)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_INFORME_ERROABRIRARQUIVO));
            }
        }

        /// <summary>
        /// Pads the text with dots up to tamanho, adds ":" and, by default, upper-cases it.
        /// Example: "Safra" with 8 gives "SAFRA...:". A text longer than tamanho only gets the
        /// colon.
        /// </summary>
        private static string InserePontosParaRelatorio(string texto, int tamanho, bool Upper = true)
        {
            if (texto.Length > tamanho)
            {
                texto = texto + ":";
            }
            else
            {
                while (texto.Length < tamanho)
                {
                    texto = texto + ".";
                }
                texto = texto + ":";
            }
            if (Upper)
            {
                texto = texto.ToUpper();
            }
            return texto;
        }
        /// <summary>
        /// Null gives "". A longer text is cut to tamanho characters plus "..." and then
        /// upper-cased by default. Example: "Propriedade" with 4 gives "PROP...".
        /// </summary>
        private static string InsereReticenciasParaRelatorio(string texto, int tamanho, bool Upper = true)
        {
            if (texto == null) return "";
            if (texto.Length > tamanho)
            {
                texto = texto.Substring(0, tamanho) + "...";
            }
            if (Upper)
            {
                texto = texto.ToUpper();
            }
            return texto;
        }

        /// <summary>
        /// Writes the report PDF and returns what TerminaPDF returns. Each row with an IDVistoria
        /// other than -1 adds partner, property and activity sections. Every row then adds its
        /// observation, the images and, when configured, the signature.
        /// </summary>
        private async Task<string> CriaRelatorio(string Produtor, List<ContainerSOLMERAVistoria> lista, List<Vistoriaimagem> imagens)
        {
            float posY;

            // Each run of characters that are not letters or digits becomes "_", and a timestamp
            // follows. Example: "A & B" gives "A_B_<dd-MM-yyyy_HH-mm-ss>.pdf".
            String Nome = Regex.Replace(Produtor ?? "", @"[^0-9a-zA-Z]+", "_");
            var _filePath = string.Format("{0}_{1}.pdf", Nome, HelpDAO.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss"));

            //Configuraçoes do relatorio
            var Configurador = new CRM.Regras.regras.ConfiguradorRTRBO().GetFirst()
                ?? new CRM.Entidades.entidades.ConfiguradorSOLMERA();

            reportPDF reportPDF = new reportPDF(_filePath, 25, 25, 30, 30);

            reportPDF.IniciaPDF(Drarator.Commom.TZ.TXT_SOLMERA_VISTORIA().ToUpper());

            bool NecessitaNovaPagina = false;

            foreach (var item in lista)
            {
                Size size;

                if (item.IDVistoria != -1)
                {
                    // A new page starts before each inspection section except the first.
                    if (NecessitaNovaPagina)
                    {
                        reportPDF.NovaPagina();
                    }

                    #region Parceiro

                    reportPDF.AdicionaTextoDestaque(GetString(Resource.String.VISTORIA_TITULO_CAMPPOS_VISTORIA).ToUpper());

                    posY = reportPDF.PosicaoY;

                    // Partner and contact are cut at 46 characters so they fit their column.
                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(MobileContext.Instance.getNomenclaturaProdutor("Parceiro"), 20), item.Parceiro?.Length > 46 ? item.Parceiro.Substring(0, 46) : item.Parceiro, 110f, 0, 9, true, 33);
                    reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TITULO_CONTATO).ToUpper(), 13), item.Contato?.Length > 46 ? item.Contato.Substring(0, 46) : item.Contato, 75f, 320f, posY, 0, 9, true, 23);

                    posY = reportPDF.PosicaoY;

                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.ATENDIMENTO_USUARIO), 20).ToUpper(), item.Usuario, 110f, 0, 9, true);
                    reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.INSPECINICIO), 13).ToUpper(), this.vistoria.dataCadastro?.ToString("dd/MM/yyyy HH:mm:ss") ?? "", 74f, 320f, posY);

                    posY = reportPDF.PosicaoY;

                    size = TextMeter.MeasureTextSize(item.TipoDeAtendimento, reportPDF.LarguraUtildaPagina, 10);

                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.FICHA_VISITA_INSP_TIPO_DE_INSPECAO), 20).ToUpper(), item.TipoDeAtendimento, 110F);

                    reportPDF.AvancaPonteiro(15);

                    #endregion Parceiro

                    #region Propriedade

                    reportPDF.AdicionaTextoDestaque(GetString(Resource.String.PROPRIEDADE).ToUpper());

                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.PROPRIEDADE).ToUpper(), 20), item.Propriedade, 110f);
                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.ENDERECO).ToUpper(), 20), item.Endereco, 110f);
                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.BAIRRO).ToUpper(), 20), item.Bairro, 110f);
                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.CIDADE).ToUpper(), 20), item.Cidade, 110f);

                    reportPDF.AvancaPonteiro(15);

                    #endregion Propriedade

                    #region Vistoria

                    reportPDF.AdicionaTextoDestaque(Drarator.Commom.TZ.TXT_DADOSDAATIVIDADE().ToUpper());

                    posY = reportPDF.PosicaoY;

                    posY = reportPDF.PosicaoY;

                    // The plot name is cut at 20 characters and followed by the loaded
                    // inspection's area unit.
                    string AreaTalhao = string.Format("{0} - {1}", item.TalhaoFisico?.Length > 20 ? item.TalhaoFisico.Substring(0, 20) : item.TalhaoFisico, this.vistoria.unidadedeMedidaArea);

                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.ATIVIDADES).ToUpper(), 20), Drarator.Commom.TZ.MENU_VISTORIA().ToUpper(), 110f);

                    reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(Drarator.Commom.TZ.TXT_TALHAO(), 18), AreaTalhao, 100f, 270f, posY, 0, 9, true, 25);
                    posY = reportPDF.PosicaoY;


                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.SAFRA).ToUpper(), 20), item.Safra, 110, 0, 9, true, 21);

                    float deltaY = 0;
                    // The right column is written at the saved row Y, and the pointer is then
                    // advanced by the difference back to deltaY, so the next row follows the left
                    // column.
                    deltaY = reportPDF.PosicaoY;

                    reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.TXT_STAND_VISTORIAR).ToUpper(), 18), item.Stand?.Length > 46 ? item.Stand.Substring(0, 46) : item.Stand, 100f, 270f, posY, 0, 9, false, 100);
                    reportPDF.AvancaPonteiro(deltaY - reportPDF.PosicaoY);

                    posY = reportPDF.PosicaoY;

                    String produtividadePrevista = "";
                    String producao = "";

                    // Without a forecast yield, both yield and production print empty. The yield
                    // uses "{0:N}" plus the unit of the PRODUTIVIDADE configuration, when one is
                    // set.
                    if (item.ProdutividadePrevista != null)
                    {
                        String unidadePadrao = "";
                        var confProdutividade = new regras.ConfiguracoesBO().GetConfiguracao(DCConfiguracao.PRODUTIVIDADE)?.Valor;
                        if (!confProdutividade.IsNullOrEmpty())
                        {
                            unidadePadrao = new regras.UnidadeDeMedidaBO().Get(Convert.ToInt64(confProdutividade)).Sigla;
                        }

                        produtividadePrevista = string.Format("{0:N}", item.ProdutividadePrevista.Value) + " " + unidadePadrao;
                        // The inspection's production comes from its query already formatted with its unit.
                        producao = item.Producao;
                    }

                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(GetString(Resource.String.VARIEDADE).ToUpper(), 20), item.Variedade, 110, 0, 9, true, 21);

                    deltaY = reportPDF.PosicaoY;
                    reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(GetString(Resource.String.VISTORIA_PLANTASPORMETRO).ToUpper(), 18), item.PlantasPorMetro != null ? item.PlantasPorMetro.ToString() : null, 100f, 270f, posY, 0, 9, false, 100);
                    reportPDF.AvancaPonteiro(deltaY - reportPDF.PosicaoY);
                    posY = reportPDF.PosicaoY;


                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(Drarator.Commom.TZ.TXT_PRODUCAO(), 20), producao, 110, 0, 9, false, 100);
                    reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(Drarator.Commom.TZ.TXT_AREA_PLANTIO(), 18), string.Format("{0:N}", item.Area) + " " + this.vistoria.unidadedeMedidaArea, 100f, 270f, posY, 0, 9, false, 100);

                    posY = reportPDF.PosicaoY;
                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(Drarator.Commom.TZ.MENU_ESTADIO_FENOLOGICO(), 20), item.EstadioFenologico, 110, 0, 9, false, 100);

                    posY = reportPDF.PosicaoY;
                    reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(Drarator.Commom.TZ.TXT_PRODUTIVIDADE(), 20), produtividadePrevista, 110, 0, 9, false, 100);
                    #endregion Vistoria

                    NecessitaNovaPagina = true;
                }

                #region Observação

                reportPDF.AvancaPonteiro(15);

                reportPDF.AdicionaTextoDestaque(GetString(Resource.String.TITULO_OBSERVACAO).ToUpper());

                if (!string.IsNullOrEmpty(item.Observacao))
                {
                    size = TextMeter.MeasureTextSize(item.Observacao, reportPDF.LarguraUtildaPagina, 10);
                    int alturaCaixaTexto = size.Height + 20;
                    reportPDF.AdicionaCaixaDeTextoXY(item.Observacao, 0, reportPDF.PosicaoY, (float)reportPDF.LarguraUtildaPagina, alturaCaixaTexto);
                }

                #endregion observação
                #region imagens
                // When no images were passed, the inspection's images with content are loaded; the
                // first row fills the list, and later rows reuse it.
                if (imagens == null || !imagens.Any())
                {
                    imagens = new regras.VistoriaBO(null, null)
                        .GetListVistoriaImagem((long)IDVistoria)
                        .Where(s => s.Imagem != null)
                        .ToList();
                }

                // After a page break, posY returns to the pointer's previous Y.
                reportPDF.eventoAoMudarPagina = () =>
                {
                    posY = reportPDF.PosicaoYAnterior;
                };

                if (imagens != null && imagens.Count > 0)
                {
                    reportPDF.AvancaPonteiro(15);
                    reportPDF.AdicionaTextoDestaque(GetString(Resource.String.VV_IMAGENS).ToUpper());

                    // The widest image sets the scale; widths over 650 are capped at 600.
                    // Percentual = 170 / width * 100 and the observation column starts at
                    // Percentual + 270. Example: width 500 gives 34 and a column at 304.
                    float? MaiorLargura = imagens.Select(s => (float?)iTextSharp.text.Image.GetInstance(s.Imagem).Width).Max();

                    if (MaiorLargura > 650)
                        MaiorLargura = 600;

                    float? Percentual = (float?)170 / MaiorLargura * 100;

                    float? xMax = Percentual + 270;

                    float posXLayout = 0;
                    foreach (var image in imagens)
                    {
                        posY = reportPDF.PosicaoY + 6;

                        // Observation height is measured in Courier 10 at the column width, plus
                        // 150 for texts over 1000 characters or 15 otherwise; a page break comes
                        // first when the block would not fit.
                        size = TextMeter.MeasureTextSize(image.Observacao, xMax.Value, 10, "Courier");
                        int alturaObs = size.Height + (image.Observacao?.Length > 1000 ? 150 : 15);

                        var AlturaDT = alturaObs + 10;

                        if (reportPDF.NovaPagina(AlturaDT + 18 + posY))
                        {
                            reportPDF.AvancaPonteiro(15);
                            posY = reportPDF.PosicaoY;
                        }

                        (float, float) tuplaAlturaLarguraImagem = reportPDF.AdicionaXYImagem(image.Imagem, 0, posY, 223, 160, MaiorLargura).ToValueTuple();

                        // Item2 of the image size is the vertical step the pointer advances after
                        // each image.
                        posXLayout = tuplaAlturaLarguraImagem.Item2;

                        //Caixa de texto OBS vistoria imagem
                        reportPDF.AdicionaTextoDestaqueXY(GetString(Resource.String.OBSERVACAO), xMax.Value, posY, 9, null, true);

                        string obs = image.Observacao;
                        if (!string.IsNullOrEmpty(image.Observacao))
                        {
                            obs = image.Observacao;
                        }

                        posY = posY + 15;

                        // The box takes the larger of the observation height and that step, minus
                        // 15. Example: observation 40 and image step 120 give 105.
                        reportPDF.AdicionaCaixaDeTextoXY(obs, xMax.Value + 2, posY, reportPDF.LarguraUtildaPagina - xMax.Value, (alturaObs > posXLayout ? alturaObs : posXLayout) - 15);

                        reportPDF.AvancaPonteiro(posXLayout);
                    }
                }
                #endregion imagens

                // Signature and partner name print only when the configurator enables
                // ExibirAssinaturaSOLMERA; without a stored configurator, a default
                // ConfiguradorSOLMERA is used.
                if (Configurador.ExibirAssinaturaSOLMERA)
                {
                    reportPDF.AvancaPonteiro(60);
                    reportPDF.AdicionaAssinatura(item.Assinatura, reportPDF.PosicaoY, 40);
                    //Nome na assinatura
                    reportPDF.AdicionaTextoXY(item.Parceiro, 0, reportPDF.PosicaoY, 200, 20, new PDFFont(this, PDFFontFamily.Courier, 9));
                }
            }

            return reportPDF.TerminaPDF();
        }

        #endregion SOLMERA
    }
}
