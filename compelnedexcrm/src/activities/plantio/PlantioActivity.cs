using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.estadio;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.stand;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using Java.Lang;
using Microcharts;
using SkiaSharp;
using Drarator.Commom;
using Safra = com.pelnedex.crm.domain.safra.Safra;
using Stand = com.pelnedex.crm.domain.stand.Stand;
using Item = com.pelnedex.crm.domain.consulta.Item;

namespace com.pelnedex.crm.activities.plantio
{
    [Activity(Label = "PlantioActivity")]
    public partial class PlantioActivity : CRMActivity
    {

        // VARIAVEIS
        private Plantio plantio;
        private Safra safraSelecionado, safraSelecionado2 = new Safra();
        private VinculoImobiliario propriedadeSelecionado;
        private PlanoPlantio planoCultivoSelecionado;
        private Cultivar cultivarSelecionado;
        private TipoPlantio tipoPlantioSelecionado;
        private NivelTecnologico nivelTecnologicoSelecionado;
        private TalhaoFisico talhaoFisicoSelecionado;
        private Stand standSelecionado;
        private Estadio estadioSelecionado;
        private PlantioColheitaComplemento plantioColheitaComplemento;
        private long IDParceiro;
        private long IDSafra;
        private long IDAtendimento;
        private string nomenclaturaParceiro
        {
            get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.tela_geral_label_cliente)); }
        }
        /// <summary>
        /// Static, so the value outlives this activity instance and is shared across launches.
        /// Every exit path (save, delete, redirect) sets it back to null. If a path skips that, the
        /// next new planting opens in edit mode.
        /// </summary>
        private static long? IDPlantio;
        private bool planoSafraEmProcessamento = false;
        private decimal maxValorArea, areaPlantioEdicao;
        private bool requerPropriedade = false, requerNivelTecnologico = false;
        private decimal AreaCultivavel;
        private bool RegistroAlterado;
        private long IDFluxoDeAtividadeEtapa;
        private FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento;
        private System.Threading.Thread ThreadRelatorio;
        private Dictionary<string, string> Configuracoes;
        private bool adicionandoimagem = false;
        private bool insercao = false;
        private bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        bool TOOLTIP_CULTURAS_FINALIZADAS, TOOLTIP_PROPRIEDADE_COMUM, TOOLTIP_VALIDAR_DATE_PICKER, RESTRICAO_PLANTIO_CULTURA;
        private List<Item> ListaCulturas;
        private List<Item> ListPlantioSalvos = new List<Item>();
        private List<Item> ListPlantioSalvosAux = new List<Item>();
        private Cultura CulturaSelecionada;
        // LISTAS
        private List<VinculoImobiliario> listSelectorPropriedade;
        private List<TipoPlantio> listSelectorTipoPlantio;
        private List<Cultivar> listSelectorCultivar;
        private List<NivelTecnologico> listSelectorNivelTecnologico;
        private List<TalhaoFisico> ListSeletorAreaTalhao = new List<TalhaoFisico>();
        private List<Stand> listSeletorStand;
        private List<Estadio> listSeletorEstadio;

        private TableLayout ovTBL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTBL_Parent); } }
        private EditText ovTXT_Safra { get { return FindViewById<EditText>(Resource.Id.ovTXT_Safra); } }
        private CustomFormEditText ovTXT_Propriedade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade); } }
        private CustomFormEditText ovTXT_PlanoCultivo { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PlanoCultivo); } }
        private CustomFormEditText ovTXT_AreaTalhao { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaTalhao); } }
        private CustomFormEditText ovTXT_Cultivar { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cultivar); } }
        private CustomFormEditText ovTXT_TipoPlantio { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoPlantio); } }
        private CustomFormEditText ovTXT_DataInicial { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicial); } }
        private CustomFormEditText ovTXT_DataFinal { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFinal); } }
        private CustomFormEditText ovTXT_PrevisaoColheita { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PrevisaoColheita); } }
        private EditText ovTXT_AreaPlano { get { return FindViewById<EditText>(Resource.Id.ovTXT_AreaPlano); } }
        private CustomFormEditText ovTXT_AreaPlantio { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaPlantio); } }
        private CustomFormEditText ovTXT_NivelTecnologico { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NivelTecnologico); } }
        private CustomFormEditText ovTXT_PotencialDeCompra { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PotencialDeCompra); } }
        private CustomFormEditText ovTXT_ProdutividadePrevista { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadePrevista); } }
        private CustomFormEditText ovTXT_Producao { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Producao); } }
        private CustomFormEditText ovTXT_Observacao { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao); } }
        private CustomFormEditText ovTXT_Stand { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Stand); } }
        private CustomFormEditText ovTXT_DataSemeadura { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataSemeadura); } }
        private CustomFormEditText ovTXT_EstadioFenologico { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_EstadioFenologico); } }
        private CustomFormEditText ovTXT_SementesPorMetro { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SementesPorMetro); } }
        private CustomFormEditText ovTXT_PlantasPorMetro { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PlantasPorMetro); } }
        private CustomFormEditText ovTXT_DataFlorada { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFlorada); } }
        private CustomFormEditText ovTXT_Semeadura { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Semeadura); } }
        private CustomFormEditText ovTXT_Espacamento { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Espacamento); } }
        private CustomFormEditText ovTXT_Irrigado { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Irrigado); } }
        private CustomFormEditText ovTXT_PossuiSeguro { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PossuiSeguro); } }
        private TextView ovLBL_PlanoCultivo { get { return FindViewById<TextView>(Resource.Id.ovLBL_PlanoCultivo); } }
        private TextView ovLBL_AreaTalhao { get { return FindViewById<TextView>(Resource.Id.ovLBL_AreaTalhao); } }
        private TextView ovLBL_TipoPlantio { get { return FindViewById<TextView>(Resource.Id.ovLBL_TipoPlantio); } }
        private TextView ovLBL_DataInicial { get { return FindViewById<TextView>(Resource.Id.ovLBL_DataInicial); } }
        private TextView ovLBL_DataFinal { get { return FindViewById<TextView>(Resource.Id.ovLBL_DataFinal); } }
        private TextView ovLBL_AreaPlano { get { return FindViewById<TextView>(Resource.Id.ovLBL_AreaPlano); } }
        private TextView ovLBL_AreaPlantio { get { return FindViewById<TextView>(Resource.Id.ovLBL_AreaPlantio); } }
        private TextView ovLBL_PotencialDeCompra { get { return FindViewById<TextView>(Resource.Id.ovLBL_PotencialDeCompra); } }
        private TextView ovLBL_ProdutividadePrevista { get { return FindViewById<TextView>(Resource.Id.ovLBL_ProdutividadePrevista); } }
        private TextView ovLBL_Producao { get { return FindViewById<TextView>(Resource.Id.ovLBL_Producao); } }
        private TextView ovLBL_Espacamento { get { return FindViewById<TextView>(Resource.Id.ovLBL_Espacamento); } }
        private TextView ovLBL_NivelTecnologico { get { return FindViewById<TextView>(Resource.Id.ovLBL_NivelTecnologico); } }
        private TextView ovLBL_Stand { get { return FindViewById<TextView>(Resource.Id.ovLBL_Stand); } }
        private TextView ovLBL_DataSemeadura { get { return FindViewById<TextView>(Resource.Id.ovLBL_DataSemeadura); } }
        private TextView ovLBL_EstadioFenologico { get { return FindViewById<TextView>(Resource.Id.ovLBL_EstadioFenologico); } }
        private TextView ovLBL_SementePorMetro { get { return FindViewById<TextView>(Resource.Id.ovLBL_SementePorMetro); } }
        private TextView ovLBL_PlantasPorMetro { get { return FindViewById<TextView>(Resource.Id.ovLBL_PlantasPorMetro); } }
        private TextView ovLBL_DataFlorada { get { return FindViewById<TextView>(Resource.Id.ovLBL_DataFlorada); } }
        private TextView ovLBL_Semeadura { get { return FindViewById<TextView>(Resource.Id.ovLBL_Semeadura); } }
        private TextView ovLBL_Observacao { get { return FindViewById<TextView>(Resource.Id.ovLBL_Observacao); } }
        private TextView ovTV_Irrigado { get { return FindViewById<TextView>(Resource.Id.ovTV_Irrigado); } }
        private TextView ovTV_PossuiSeguro { get { return FindViewById<TextView>(Resource.Id.ovTV_PossuiSeguro); } }
        private TextView ovLBL_PrevisaoColheita { get { return FindViewById<TextView>(Resource.Id.ovLBL_PrevisaoColheita); } }
        private TextView ovLBL_Cultivar { get { return FindViewById<TextView>(Resource.Id.ovLBL_Cultivar); } }
        private TextView ovTXT_DataHoraUltimaAtualizacao { get { return FindViewById<TextView>(Resource.Id.ovTXT_DataHoraUltimaAtualizacao); } }
        private TableRow ovTR_Decendio1 { get { return FindViewById<TableRow>(Resource.Id.ovTR_Decendio1); } }
        private TableRow ovTR_Decendio2 { get { return FindViewById<TableRow>(Resource.Id.ovTR_Decendio2); } }
        private TableRow ovTR_Decendio3 { get { return FindViewById<TableRow>(Resource.Id.ovTR_Decendio3); } }
        private TextView ovLBL_Decendio1 { get { return FindViewById<TextView>(Resource.Id.ovLBL_Decendio1); } }
        private TextView ovLBL_Decendio2 { get { return FindViewById<TextView>(Resource.Id.ovLBL_Decendio2); } }
        private TextView ovLBL_Decendio3 { get { return FindViewById<TextView>(Resource.Id.ovLBL_Decendio3); } }
        private CustomFormEditText ovTXT_Decendio1 { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Decendio1); } }
        private CustomFormEditText ovTXT_Decendio2 { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Decendio2); } }
        private CustomFormEditText ovTXT_Decendio3 { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Decendio3); } }
        private LinearLayout ovLL_PlanoCultivo { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PlanoCultivo); } }
        private LinearLayout ovLL_AreaTalhao { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_AreaTalhao); } }
        private LinearLayout ovLL_TipoPlantio { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_TipoPlantio); } }
        private LinearLayout ovLL_DataInicial { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_DataInicial); } }
        private LinearLayout ovLL_DataFinal { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_DataFinal); } }
        private LinearLayout ovLL_NivelTecnologico { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_NivelTecnologico); } }
        private LinearLayout ovLL_PotencialDeCompra { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PotencialDeCompra); } }
        private LinearLayout ovLL_ProdutividadePrevista { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ProdutividadePrevista); } }
        private LinearLayout ovLL_Producao { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Producao); } }
        private LinearLayout ovLL_Stand { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Stand); } }
        private LinearLayout ovLL_DataSemeadura { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_DataSemeadura); } }
        private LinearLayout ovLL_EstadioFenologico { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_EstadioFenologico); } }
        private LinearLayout ovLL_SementePorMetro { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_SementePorMetro); } }
        private LinearLayout ovLL_PlantasPorMetro { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PlantasPorMetro); } }
        private LinearLayout ovLL_DataFlorada { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_DataFlorada); } }
        private LinearLayout ovLL_Semeadura { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Semeadura); } }
        private LinearLayout ovLL_Espacamento { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Espacamento); } }
        private LinearLayout ovLL_Observacao { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Observacao); } }
        private LinearLayout ovLL_Irrigado { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Irrigado); } }
        private LinearLayout ovLL_PossuiSeguro { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PossuiSeguro); } }
        private LinearLayout ovLL_PrevisaoColheita { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PrevisaoColheita); } }
        private LinearLayout ovLL_Cultivar { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Cultivar); } }

        private PlantioColheitaRepository plantioRep = PlantioColheitaRepository.Instance;
        private SafraRepository safraRep = SafraRepository.Instance;
        private VinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRepository.Instance;
        private PlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;
        private ConfiguracaoRepository configRep = ConfiguracaoRepository.Instance;
        private AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        /// <summary>
        /// Both Yes/No selections start as No (ID 0). OnCreate overwrites them from configuration
        /// or from the loaded planting.
        /// </summary>
        private ContainerSeletorSimNao IrrigadoSelecionado = new ContainerSeletorSimNao() { ID = 0, Descricao = TZ.TXT_NAO() }, PossuiSeguroSelecionado = new ContainerSeletorSimNao() { ID = 0, Descricao = TZ.TXT_NAO() };
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
        /// <summary>
        /// Evaluated once when the activity is constructed, from the current service visit. It
        /// controls whether the save and delete menu items are shown.
        /// </summary>
        private bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private long IDFluxoDeAtividadeAcompanhamento = -1;
        private bool PlantioExistenteSemImagem = true;

        // OVERRIDES
        public PlantioActivity() : base(Resource.Layout.activity_plantio, "")
        {
        }
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private List<ConfiguradorPlantioDecendio> ConfiguradorPlantioDecendioList = new List<ConfiguradorPlantioDecendio>();
        private List<PlantioDecendio> PlantioDecendioList = new List<PlantioDecendio>();
        private List<Safra> listSelectorSafra = new List<Safra>();
        private List<PlanoPlantio> listSelectorPlanoCultivo = new List<PlanoPlantio>();
        private bool InterromperAcaoTela;

        // Another version's OnCreate; PlantioActivity.Tela.cs holds the OnCreate built, which matches the other pieces.
#if PLANTIO_ONCREATE_OUTRA_VERSAO
        /// <summary>
        /// Builds the form in one of two modes: editing an existing planting when an ID arrives in
        /// the intent extras, or creating a new one otherwise. Any exception is reported only in
        /// create mode; in edit mode it is swallowed and the form stays partially filled.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            App.PARCEIRO_ONLINE_IDPARCEIRO = MobileContext.Instance.getParceiroLogado().id;
            try
            {
                if (AtividadeContext.EtapaSendoEditada != null)
                    IDFluxoDeAtividadeEtapa = AtividadeContext.EtapaSendoEditada.idFluxoDeAtividadeEtapa;
                IDAtendimento = DroidUtils.RetornaIDAtendimento(this);
                IDParceiro = DroidUtils.RetornaIDParceiro(this, IDAtendimento);

                IDSafra = DroidUtils.RetornaIDSafra(this, IDAtendimento);
                AllOpen();

                requerPropriedade = GetString(Resource.String.requer_propriedade_plantio) == "1" ? true : false;
                requerNivelTecnologico = GetString(Resource.String.requer_nivel_tecnologico_plantio) == "1" ? true : false;
                // .Result blocks the UI thread until the configuration lookup finishes.
                Configuracoes = App.BuscarConfiguracoesAsync(new string[] { DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, DCConfiguracao.PLANTIO_CARREGAR_ASSISTENTE, DCConfiguracao.PLANTIO_IRRIGACAO_PADRAO, DCConfiguracao.PLANTIO_SEGURO_PADRAO }).Result;
                // Treated as true only when the key exists with the value "1". A null dictionary
                // or a missing key means false.
                ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = ((Configuracoes ?? new Dictionary<string, string>()).ContainsKey(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES) && Configuracoes[DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES] == "1") ? true : false;

                // Attached before base.OnCreate and detached again in edit mode, so the floating
                // save button only saves new plantings.
                FabRes.FAB_Salvar_Register.Click += SaveForm;

                base.OnCreate(bundle);


                if (Intent.Extras != null)
                {
                    if (Intent.Extras.ContainsKey("IDPlantioColheita"))
                        IDPlantio = Intent.Extras.GetLong("IDPlantioColheita");
                    else if (Intent.Extras.ContainsKey("IDPlantio"))
                        IDPlantio = Intent.Extras.GetLong("IDPlantio");
                }

                AtualizaTitulosUnidadeMedida();

                if (IDPlantio.HasValue)
                {
                    plantio = plantioRep.RetornaPlantioColheitaPorID(IDPlantio);
                    plantioColheitaComplemento = plantioRep.RetornaPlantioColheitaComplemento((long)IDPlantio);
                    if (plantio != null)
                    {
                        plantio.CarregarPropriedades();

                        ovTXT_AreaPlantio.Text = plantio.areaPlantio.Trim().sValorDecimalSQLite().dcToString();

                        ovTXT_AreaPlano.Text = plantio.areaPlanoPlantio.Trim().sValorDecimalSQLite().dcToString();
                        // Line separators are replaced with "#13" before the purchase potential is
                        // handed to the field. The stored text keeps that token instead of raw
                        // newlines.
                        ovTXT_PotencialDeCompra.TextoComando = (plantioColheitaComplemento?.recomendacaoCompra ?? "0.0").Replace(global::Java.Lang.JavaSystem.GetProperty("line.separator"), "#13");
                        ovTXT_ProdutividadePrevista.Text = (plantio.produtividadePrevista.HasValue ? plantio.produtividadePrevista.dcToString() : "0");
                        ovTXT_Producao.Text = (plantio.producao.HasValue ? plantio.producao.dcToString() : "0");

                        ovTXT_Espacamento.Text = plantio.espacamento ?? "";
                        ovTXT_Observacao.Text = plantio.observacao ?? "";
                        ovTXT_Stand.Text = plantio.standDescricao ?? "";
                        ovTXT_DataSemeadura.Text = plantio.dataSemeadura.HasValue ? plantio.dataSemeadura.Value.dcdataDDMMYYYY() : "";
                        ovTXT_EstadioFenologico.Text = plantio.estadio ?? "";
                        ovTXT_SementesPorMetro.Text = plantio.sementesMetro.dcToString() ?? "";
                        ovTXT_PlantasPorMetro.Text = plantio.plantasMetro.dcToString() ?? "";
                        ovTXT_DataFlorada.Text = plantio.dataFlorada.HasValue ? plantio.dataFlorada.Value.dcdataDDMMYYYY() : "";
                        ovTXT_Semeadura.Text = plantio.semeadura ?? "";
                        ovTXT_Irrigado.Text = plantio.irrigado == true ? TZ.TXT_SIM() : TZ.TXT_NAO();
                        ovTXT_PossuiSeguro.Text = plantio.possuiSeguro == true ? TZ.TXT_SIM() : TZ.TXT_NAO();

                        // A saved planting still flagged as new is not edited here. This screen
                        // closes and the culture-selection screen opens with the same ID instead.
                        // The static IDPlantio is cleared so the next launch does not reuse it.
                        // The adicionandoimagem check keeps this redirect from firing while the
                        // user is attaching images.
                        if (plantio.novo == true && adicionandoimagem == false)
                        {
                            Finish();
                            Intent = new Intent(this, typeof(CulturaSelecionarActivity));
                            Intent.PutExtra("IDPlantioColheita", plantio.idPlantio);
                            DroidUtils.AbreActivity(Intent);
                            IDPlantio = null;

                            return;

                        }

                        listSelectorPropriedade = vinculoImobiliarioRep.AutoCompletarVinculoImobiliarioPorNomeESafra(IDParceiro, null, plantio.idSafraPlantio).ToList();
                        if (listSelectorPropriedade != null && listSelectorPropriedade.Count > 0) { ovTXT_Propriedade.Inicializar(async (o) => { await VinculoPropriedadeSelecionadoAsync(o); return; }, listSelectorPropriedade, x => { ((VinculoImobiliario)x).RetornarDescricaoCompletaVinculo(); return ((VinculoImobiliario)x).Descricao; }, p => new VinculoImobiliario() { idPropriedade = 0, PropriedadeVinculo = new CrmPropriedadeVinculo() { Nome = p, Principal = true } }); }
                        VinculoImobiliario VinculoImobiliario = listSelectorPropriedade.Where(x => x.idPropriedade == plantio.idPropriedade).FirstOrDefault();
                        if (VinculoImobiliario != null) { ovTXT_Propriedade.SetDescriptionAndObject(VinculoImobiliario.Descricao, VinculoImobiliario); propriedadeSelecionado = VinculoImobiliario; }

                        SetupLayoutPotenciaisCompra();
                        SetupPlanosPlantio();

                        // safraSelecionado is usually still null at this point, so the lookup
                        // falls back to -1 as the season ID.
                        listSelectorTipoPlantio = plantioRep.AutoCompletarTipoPlantio(safraSelecionado?.idSafra ?? -1).ToList();
                        if (listSelectorTipoPlantio != null && listSelectorTipoPlantio.Count > 0) { ovTXT_TipoPlantio.Inicializar(async (s) => { await TipoPlantioSelecionadoAsync(s); }, listSelectorTipoPlantio, x => ((TipoPlantio)x).descricao); }
                        TipoPlantio TipoPlantio = listSelectorTipoPlantio.Where(x => x.idTipoPlantio == plantio.idTipoPlanio).FirstOrDefault();
                        if (TipoPlantio != null) { ovTXT_TipoPlantio.SetDescriptionAndObject(TipoPlantio.descricao, TipoPlantio); tipoPlantioSelecionado = TipoPlantio; }

                        listSelectorCultivar = plantioRep.AutoCompletarCultivarPorNome(safraSelecionado?.idSafra ?? -1).ToList();
                        if (listSelectorCultivar != null && listSelectorCultivar.Count > 0) { ovTXT_Cultivar.Inicializar((c) => { CultivarSelecionado(c); }, listSelectorCultivar, x => ((Cultivar)x).descricao); }
                        Cultivar Cultivar = listSelectorCultivar.Where(x => x.idCultivar == plantio.idCultivar).FirstOrDefault();
                        if (Cultivar != null)
                        {
                            ovTXT_Cultivar.SetDescriptionAndObject(Cultivar.descricao, Cultivar);
                            cultivarSelecionado = Cultivar;
                        }

                        listSelectorNivelTecnologico = plantioRep.AutoCompletarNivelTecnologico().ToList();
                        if (listSelectorNivelTecnologico != null && listSelectorNivelTecnologico.Count > 0) { ovTXT_NivelTecnologico.Inicializar(async (n) => { await NivelTecnologicoSelecionadoAsync(n); }, listSelectorNivelTecnologico, x => ((NivelTecnologico)x).descricao); }
                        NivelTecnologico NivelTecnologico = listSelectorNivelTecnologico.Where(x => x.idNivelTecnologico == plantio.idNivelTecnologico).FirstOrDefault();
                        if (NivelTecnologico != null) { ovTXT_NivelTecnologico.SetDescriptionAndObject(NivelTecnologico.descricao, NivelTecnologico); nivelTecnologicoSelecionado = NivelTecnologico; }

                        ListaCulturas = plantioRep.AutoCompletarCultura();
                        ListaCulturas.ForEach(i => i.Item1.Descricao = i.Item1.ToString());
                        Item Cultura = ListaCulturas.Where(x => x.Item1.ID == plantio.IdCultura).FirstOrDefault();
                        if (Cultura != null) { CulturaSelecionada = Cultura.Item1; }

                        ovTXT_AreaTalhao.Inicializar(
                               async (s) => { await talhaoFisicoSelecionadoAsync(s); },
                               ListSeletorAreaTalhao,
                               x => x.ToString(),
                               result => new TalhaoFisico()
                               {
                                   talhao = new Talhao()
                                   {
                                       nomeTalhao = result
                                   }
                               }
                               );
                        TalhaoFisico TalhaoFisico = ListSeletorAreaTalhao.Where(x => x.idTalhao == plantio.idTalhao).FirstOrDefault();

                        if (TalhaoFisico != null)
                        {
                            ovTXT_AreaTalhao.SetDescriptionAndObject(TalhaoFisico.areaTalhao?.ToString() + (string.IsNullOrEmpty(TalhaoFisico.Descricao) ? "" : " - " + TalhaoFisico.Descricao), TalhaoFisico);
                            talhaoFisicoSelecionado = TalhaoFisico;
                        }

                        listSeletorStand = plantioRep.AutoCompletarStand().ToList();
                        if (listSeletorStand != null && listSeletorStand.Count > 0) { ovTXT_Stand.Inicializar(async (x) => { await StandSelecionadoAsync(x); }, listSeletorStand, x => ((Stand)x).descricao); }
                        Stand Stand = listSeletorStand.Where(x => x.idStand == plantio.idStand).FirstOrDefault();
                        if (Stand != null) { ovTXT_Stand.SetDescriptionAndObject(Stand.descricao, Stand); standSelecionado = Stand; }

                        listSeletorEstadio = plantioRep.AutoCompletarEstadio().ToList();
                        if (listSeletorEstadio != null && listSeletorEstadio.Count > 0) { ovTXT_EstadioFenologico.Inicializar((x) => EstadioFenologicoSelecionado(x), listSeletorEstadio, x => ((Estadio)x).descricao); }
                        Estadio Estadio = listSeletorEstadio.Where(x => x.idEstadio == plantio.idEstadio).FirstOrDefault();
                        if (Estadio != null) { ovTXT_EstadioFenologico.SetDescriptionAndObject(Estadio.descricao, Estadio); estadioSelecionado = Estadio; }

                        ovTXT_Irrigado.Click += delegate (object sender, EventArgs e) { OvTXT_SeletorSimNao_Click(sender, e, ovTXT_Irrigado.Id.NomeRecurso()); };

                        ovTXT_PossuiSeguro.Click += delegate (object sender, EventArgs e) { OvTXT_SeletorSimNao_Click(sender, e, ovTXT_PossuiSeguro.Id.NomeRecurso()); };

                        //Safra Atendimento
                        safraSelecionado2 = safraRep.RetornaSafraPorId((long)plantio.idSafraPlantio);

                        VerificaExibicaoCamposUnidadeProdutiva();
                        // In edit mode the save handler added before base.OnCreate is detached
                        // here. Saving then goes only through the menu action.
                        RegistroAlterado = true;
                        FabRes.FAB_Salvar_Register.Click -= SaveForm;
                    }
                }
                else
                {
                    listSelectorPropriedade = vinculoImobiliarioRep.AutoCompletarVinculoImobiliarioPorNomeESafra(IDParceiro, null, null).ToList();
                    if (listSelectorPropriedade != null && listSelectorPropriedade.Count > 0) { ovTXT_Propriedade.Inicializar(async (x) => { await VinculoPropriedadeSelecionadoAsync(x); }, listSelectorPropriedade, x => { ((VinculoImobiliario)x).RetornarDescricaoCompletaVinculo(); return ((VinculoImobiliario)x).Descricao; }, p => new VinculoImobiliario() { idPropriedade = 0, PropriedadeVinculo = new CrmPropriedadeVinculo() { Nome = p, Principal = true } }); }

                    SetupLayoutPotenciaisCompra();

                    listSelectorTipoPlantio = plantioRep.AutoCompletarTipoPlantio(safraSelecionado?.idSafra ?? -1).ToList();
                    if (listSelectorTipoPlantio != null && listSelectorTipoPlantio.Count > 0) { ovTXT_TipoPlantio.Inicializar(async (s) => { await TipoPlantioSelecionadoAsync(s); }, listSelectorTipoPlantio, x => ((TipoPlantio)x).descricao); }

                    listSelectorCultivar = plantioRep.AutoCompletarCultivarPorNome(safraSelecionado?.idSafra ?? -1).ToList();
                    if (listSelectorCultivar != null && listSelectorCultivar.Count > 0) { ovTXT_Cultivar.Inicializar((c) => { CultivarSelecionado(c); }, listSelectorCultivar, x => ((Cultivar)x).descricao); }

                    listSelectorNivelTecnologico = plantioRep.AutoCompletarNivelTecnologico().ToList();
                    if (listSelectorNivelTecnologico != null && listSelectorNivelTecnologico.Count > 0) { ovTXT_NivelTecnologico.Inicializar(async (n) => { await NivelTecnologicoSelecionadoAsync(n); }, listSelectorNivelTecnologico, x => ((NivelTecnologico)x).descricao); }

                    ListaCulturas = plantioRep.AutoCompletarCultura();
                    if (ListaCulturas != null && ListaCulturas.Count > 0) ListaCulturas.ForEach(i => i.Item1.Descricao = i.Item1.ToString());

                    // Copies the already-saved plantings so that plot filtering can compare
                    // against them without changing the originals.
                    ListPlantioSalvosAux = new List<Item>();
                    ListPlantioSalvos.ForEach(i => ListPlantioSalvosAux.Add(CopyPlantioPaiFilhos(i)));
                    List<TalhaoFisico> ListTalhaoFisicoSelecionado = new List<TalhaoFisico>();
                    // Plots are offered only when there is no service visit (IDAtendimento 0).
                    // With a visit, the plot list stays empty.
                    if (IDAtendimento == 0 && propriedadeSelecionado != null)
                    {
                        // Plots are read only once a property has been selected.
                        var ListAux = talhaoRep.RetornaTalhaoFisicoPorIDSafraIDPropriedade(IDSafra, propriedadeSelecionado.idPropriedade).Where(x => x.talhao.Ativo == true).ToList();

                        var safraSelecionadaAnterior = safraRep.RetornaSafraAnteriorSQLITE(safraSelecionado);
                        // When a previous season exists, only plots that are active now and absent
                        // from that season remain. Plots that carried over from the previous
                        // season are left out.
                        if (safraSelecionadaAnterior != null)

                        { //filtrar talhões que estão no plantio atual mas não estão na safra anterior
                            var ListTalhaoSafraAnterior = talhaoRep.RetornaTalhaoFisicoPorIDSafraIDPropriedade(safraSelecionadaAnterior.idSafra, propriedadeSelecionado.idPropriedade).Where(x => x.talhao.Ativo == true).ToList();
                            ListTalhaoFisicoSelecionado = ListAux.
                                Where(p => ListTalhaoSafraAnterior.Exists(x => p.idTalhao == x.idTalhao) == false).ToList();
                        }
                        else
                        {
                            ListTalhaoFisicoSelecionado = ListAux;
                        }
                    }

                    if (ListTalhaoFisicoSelecionado.Count > 0)
                    {
                        for (int i = 0; i < ListTalhaoFisicoSelecionado.Count; i++)
                        {
                            // A plot is hidden when a saved planting already uses the same
                            // area-with-sector value and the same plot name. The area must also be
                            // zero or more for the plot to be listed.
                            Item x = ListPlantioSalvosAux.Where(c => c.Item2.areaTalhaoComTipoSetor == ListTalhaoFisicoSelecionado[i].areaTalhaoComTipoSetor && c.Item2.talhao.nomeTalhao == ListTalhaoFisicoSelecionado[i].talhao.nomeTalhao).FirstOrDefault();
                            if (ListTalhaoFisicoSelecionado[i].areaTalhaoComTipoSetor >= 0 && x == null) ListSeletorAreaTalhao.Add(ListTalhaoFisicoSelecionado[i]);
                        }
                    }

                    ovTXT_AreaTalhao.Inicializar(
                            async (s) => { await talhaoFisicoSelecionadoAsync(s); },
                            ListSeletorAreaTalhao,
                            x => x.ToString(),
                            result => new TalhaoFisico()
                            {
                                talhao = new Talhao()
                                {
                                    nomeTalhao = result
                                }
                            }
                            );
                    // In create mode a single available plot is picked automatically and its
                    // selection handler is run, so dependent fields fill in without user input.
                    if (IDPlantio == null)
                    {
                        if (ListSeletorAreaTalhao.Count == 1)
                        {
                            ovTXT_AreaTalhao.SetValue(ListSeletorAreaTalhao[0].ToString(), ListSeletorAreaTalhao[0]);
                            talhaoFisicoSelecionado = ListSeletorAreaTalhao[0];
                            await talhaoFisicoSelecionadoAsync(talhaoFisicoSelecionado);
                        }
                    }
                    else
                    {
                        TalhaoFisico TalhaoFisico = ListSeletorAreaTalhao.Where(x => x.talhao.nomeTalhao == plantio.talhao.nomeTalhao).FirstOrDefault();
                        if (TalhaoFisico != null)
                        {
                            ovTXT_AreaTalhao.SetDescriptionAndObject(TalhaoFisico.areaTalhao?.ToString() + (string.IsNullOrEmpty(TalhaoFisico.Descricao) ? "" : " - " + TalhaoFisico.Descricao), TalhaoFisico);
                            talhaoFisicoSelecionado = TalhaoFisico;
                        }
                    }

                    listSeletorStand = plantioRep.AutoCompletarStand().ToList();
                    if (listSeletorStand != null && listSeletorStand.Count > 0) { ovTXT_Stand.Inicializar(async (s) => { await StandSelecionadoAsync(s); }, listSeletorStand, x => ((Stand)x).descricao); }

                    listSeletorEstadio = plantioRep.AutoCompletarEstadio().ToList();
                    if (listSeletorEstadio != null && listSeletorEstadio.Count > 0) { ovTXT_EstadioFenologico.Inicializar((x) => EstadioFenologicoSelecionado(x), listSeletorEstadio, x => ((Estadio)x).descricao); }

                    ovTXT_Irrigado.Click += delegate (object sender, EventArgs e) { OvTXT_SeletorSimNao_Click(sender, e, ovTXT_Irrigado.Id.NomeRecurso()); };

                    ovTXT_PossuiSeguro.Click += delegate (object sender, EventArgs e) { OvTXT_SeletorSimNao_Click(sender, e, ovTXT_PossuiSeguro.Id.NomeRecurso()); };

                    //Safra Atendimento
                    if (plantio?.idSafraPlantio != null) safraSelecionado2 = safraRep.RetornaSafraPorId((long)plantio.idSafraPlantio);

                    FabRes.FAB_Salvar_Register.Click -= SaveForm;
                    FabRes.FAB_Salvar_Register.Click += SaveForm;
                }

                // A new planting takes its irrigation and insurance defaults from configuration
                // only when the assistant setting exists with the value "0". In any other case
                // both values come from the loaded planting.
                if (IDPlantio == null && Configuracoes.Count(Conf => Conf.Key == DCConfiguracao.PLANTIO_CARREGAR_ASSISTENTE && Conf.Value == "0") == 1)
                {
                    // A configured value of "1" means Yes; a missing key or any other value means
                    // No.
                    IrrigadoSelecionado = new ContainerSeletorSimNao() { ID = (Configuracoes.Where(xpto => xpto.Key == DCConfiguracao.PLANTIO_IRRIGACAO_PADRAO).Select(x => x.Value).FirstOrDefault() == "1" ? 1 : 0), Descricao = (Configuracoes.Where(xpto => xpto.Key == DCConfiguracao.PLANTIO_IRRIGACAO_PADRAO).Select(x => x.Value).FirstOrDefault() == "1" ? TZ.TXT_SIM() : TZ.TXT_NAO()) };
                    PossuiSeguroSelecionado = new ContainerSeletorSimNao() { ID = (Configuracoes.Where(xpto => xpto.Key == DCConfiguracao.PLANTIO_SEGURO_PADRAO).Select(x => x.Value).FirstOrDefault() == "1" ? 1 : 0), Descricao = (Configuracoes.Where(xpto => xpto.Key == DCConfiguracao.PLANTIO_SEGURO_PADRAO).Select(x => x.Value).FirstOrDefault() == "1" ? TZ.TXT_SIM() : TZ.TXT_NAO()) };
                    ovTXT_Irrigado.Text = IrrigadoSelecionado.Descricao;
                    ovTXT_PossuiSeguro.Text = PossuiSeguroSelecionado.Descricao;
                }
                else
                {
                    ovTXT_Irrigado.Text = plantio?.irrigado == true ? TZ.TXT_SIM() : TZ.TXT_NAO();
                    IrrigadoSelecionado.ID = plantio?.irrigado == true ? 1 : 0;
                    ovTXT_PossuiSeguro.Text = plantio?.possuiSeguro == true ? TZ.TXT_SIM() : TZ.TXT_NAO();
                    PossuiSeguroSelecionado.ID = plantio?.possuiSeguro == true ? 1 : 0;
                }

                // In create mode the season comes from the activity flow context when one is
                // present. IDSafra becomes -1 if that context has no linked season.
                if (IDPlantio == null)
                {
                    safraRep.RetornaListSafraNaoGenericaFluxoAcompanhamento(IDParceiro);

                    if (EmpresaContext.FluxoDeAtividadeAcompanhamento != null)
                    {
                        EmpresaContext.FluxoDeAtividadeAcompanhamento.CarregarPropriedades();
                        ovTXT_Safra.Click += delegate { AbreConfirmacaoEditarSafra(); };
                        ovTXT_Safra.Text = EmpresaContext.FluxoDeAtividadeAcompanhamento.VinculoSafra?.descricaoSafra;
                        IDSafra = EmpresaContext.FluxoDeAtividadeAcompanhamento.VinculoSafra?.idSafra ?? -1;
                        VinculoSafra VinculoSafra = safraRep.RetornaListSafraNaoGenericaFluxoAcompanhamentoAcompanhamento(IDParceiro).Where(x => x.idSafra == IDSafra).FirstOrDefault();
                        if (VinculoSafra != null)
                        {
                            safraSelecionado = safraRep.RetornaSafraPorId(VinculoSafra.idSafra);
                        }

                    }
                    // The draft planting is created only after the season is resolved, so it is
                    // tied to that season.
                    await CriarPlantioAsync();
                }

                // The step is looked up across all nested subitems. If nothing matches
                // IDFluxoDeAtividadeEtapa, etapa is null and the location check is skipped.
                AtividadeEtapaItem etapa = AtividadeContext.Lista.ConvertAll(x => x.Itens).Flatten(x => x.Subitens).FirstOrDefault(x => x.IDFluxoDeAtividadeEtapa == IDFluxoDeAtividadeEtapa);

                // The location check runs only for form steps of the PLANTIO or PLANO flows, and
                // only when the visit-location setting is on.
                if ((etapa != null && (etapa.Fluxo == "PLANTIO" || etapa.Fluxo == "PLANO") && etapa.EtapaTipo == "FORM" && ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES))
                {
                    DroidUtils.ValidaLocalAutalFlutuanteAsync(this);
                }

                await CarregarConfiguradorDecendioAsync();

                // tooltip
                safraSelecionado = safraSelecionado == null ? atendimentoDAO.RetornaAtendimentoPorId((long)IDAtendimento)?.saf : safraSelecionado;

                // The access type is producer-only when the logged-in partner is a producer, and
                // technician-only otherwise. It selects which culture configuration applies.
                ConfigMobileCultura configMobileCultura = await new ConfiguracoesBO().GetConfiguracoesAtivasBySafraAndGroupculturalAsync(safraSelecionado?.idSafra ?? -1, MobileContext.Instance.getParceiroLogado()?.IsProdutor() == true ? ((long)ConfigCulturaSafra.TipoAcesso.SO_PRODUTOR) : ((long)ConfigCulturaSafra.TipoAcesso.SO_RTECNICO));

                if (configMobileCultura != null)
                {
                    TOOLTIP_CULTURAS_FINALIZADAS = configMobileCultura.TOOLTIP_PLANTIO_CULTURAS_FINALIZADAS == "1";
                    TOOLTIP_PROPRIEDADE_COMUM = configMobileCultura.TOOLTIP_PLANTIO_PROPRIEDADE_COMUM == "1";
                    TOOLTIP_VALIDAR_DATE_PICKER = configMobileCultura.TOOLTIP_PLANTIO_VALIDAR_DATE_PICKER == "1";
                    RESTRICAO_PLANTIO_CULTURA = configMobileCultura.RESTRICAO_PLANTIO_CULTURA == "1";
                }

                // For assistant-group visits opened by a non-producer, with the plot field visible
                // and the planting not yet saved, the plot text is rebuilt and its selection
                // handler runs again.
                if (atendimentoDAO.RetornaAtendimentoPorId(IDAtendimento)?.grupoAtendimento?.idGrupoAtendimento == (long)GrupoAtendimento.TIPO_ASSISTENTE && MobileContext.Instance.getParceiroLogado()?.IsProdutor() != true && ovTXT_AreaTalhao.Visibility == ViewStates.Visible && plantio.idPlantio == null)
                {
                    // caso seja assistente, fazer mesmo codigo do area talhao reload
                    ovTXT_AreaTalhao.Text = $"{talhaoFisicoSelecionado?.talhao?.nomeTalhao} - {talhaoFisicoSelecionado?.areaTalhao}";
                    await talhaoFisicoSelecionadoAsync(talhaoFisicoSelecionado);
                }

                plantioRep.FillDropDownZero(ovTXT_Cultivar, ovTXT_TipoPlantio, ovTXT_NivelTecnologico);
                InterromperAcaoTela = false;
            }
            catch (System.Exception ex)
            {
                if (IDPlantio == null) CRMErrorHandler.catchError(ex);
            }

        }
#endif

        /// <summary>
        /// Opens a Yes/No picker for either the irrigation field or the insurance field. Origem, a
        /// resource name, decides which field's title is shown and which selection is stored; any
        /// name other than ovTXT_Irrigado is treated as insurance.
        /// </summary>
        private void OvTXT_SeletorSimNao_Click(object sender, EventArgs e, string Origem)
        {
            List<ContainerSeletorSimNao> ContainerListSeletorPadrao = new List<ContainerSeletorSimNao>
            {
                new ContainerSeletorSimNao()
                {
                    ID = 0,
                    Descricao = TZ.TXT_NAO()
                },
                new ContainerSeletorSimNao()
                {
                    ID = 1,
                    Descricao = TZ.TXT_SIM()
                }
            };
            string NomeEditText = (Origem == "ovTXT_Irrigado" ? TZ.TXT_IRRIGADO() : TZ.TXT_POSSUISEGURO());
            abreSeletorPopup(NomeEditText, ContainerListSeletorPadrao, sender as View, (s1, e1) =>
            {
                ContainerSeletorSimNao ContainerSeletorPadrao = null;
                ContainerSeletorPadrao = ObjectTypeHelper.Cast<ContainerSeletorSimNao>(e1.Parent.GetItemAtPosition(e1.Position));
                ((sender as EditText) as TextView).Text = ContainerSeletorPadrao.Descricao.ToString();
                if (Origem == "ovTXT_Irrigado") { IrrigadoSelecionado = ContainerSeletorPadrao; }
                else { PossuiSeguroSelecionado = ContainerSeletorPadrao; }
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            AjustarLabels();
        }

        /// <summary>
        /// Runs on every resume so that the SIMBOLO_MONETARIO placeholders in form labels are
        /// replaced with the current currency symbol.
        /// </summary>
        private void AjustarLabels()
        {
            // Drops the last character of the currency symbol before putting it into the labels.
            string simbolo = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol.Substring(0, DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol.Length - 1);

            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTBL_Parent, false, false, false);

            foreach (ItemForm item in CRMActivity.FormElements)
                item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simbolo, caseInsensitive: true);
        }

        /// <summary>
        /// Reads safraSelecionado, which may still be null the first time this runs in OnCreate. In
        /// that case the productivity unit is left empty.
        /// </summary>
        private void AtualizaTitulosUnidadeMedida()
        {
            ovLBL_ProdutividadePrevista.Text = GetString(Resource.String.tela_plantio_label_produtividade_cultura).Replace("MEDIDA_PRODUTIVIDADE", safraSelecionado?.siglaUnidMedProdutividade ?? "").Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            ovLBL_Producao.Text = GetString(Resource.String.tela_plantio_label_producao).Replace("MEDIDA_PRODUTIVIDADE", safraSelecionado?.siglaUnidMedProdutividade ?? "");
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.menu_plantio, menu);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!SomenteLeitura);
            // Delete and report are offered only for an existing planting. Save and delete are
            // also hidden when retroactive editing of the visit is not allowed.
            menu.FindItem(Resource.Id.action_excluir).SetVisible(IDPlantio.HasValue && !SomenteLeitura);
            // A configured value of "2" hides image attachment; any other value, including a
            // missing one, shows it.
            if (BuscarConfiguracao("PLANTIO_EXIBIRIMAGEM") == "2")
            {
                menu.FindItem(Resource.Id.action_imagem).SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.action_imagem).SetVisible(true);
            }

            menu.FindItem(Resource.Id.action_gerar_solmera).SetVisible(IDPlantio.HasValue);

            Configuracao ConfiguracaoList = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.PLANTIO_EXIBICAO_PRODUTIVIDADE);
            // The productivity action needs the setting to be "1" and the form to be editable.
            menu.FindItem(Resource.Id.action_produtividade).SetVisible(ConfiguracaoList != null && ConfiguracaoList.Valor == "1" && !SomenteLeitura);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // One progress dialog is created per tap. Each save path dismisses it in its callback,
            // whether or not the save succeeded.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.MyTransparentProgressDialogTheme);
            switch (item.ItemId)
            {
                case Resource.Id.action_salvar:
                    // Cleared before saving so that the new-planting redirect in OnCreate is not
                    // suppressed for a plain save.
                    adicionandoimagem = false;
                    tpd.Show();
                    // The true argument is passed only by this plain save, which then closes the
                    // screen. The image and productivity saves pass false and keep the screen
                    // open.
                    SalvarAsync(salvou =>
                    {
                        tpd.Dismiss();
                        if (salvou)
                        {
                            IDPlantio = null;
                            Finish();
                        }
                    }, true);
                    break;
                case Resource.Id.action_excluir:
                    abreConfirmacao(Resource.String.apagar, Resource.String.plantio_post_delete, (s1, e1) =>
                    {
                        // Closes the screen and clears the static ID only when the deletion
                        // succeeds.
                        if (Excluir())
                        {
                            IDPlantio = null;
                            Finish();
                        }
                    }, permitirFechar: false);
                    break;
                case Resource.Id.action_imagem:
                    // The planting is saved first so that it has an ID before the image screen
                    // opens. The flag keeps the new-planting redirect from firing while images are
                    // being added.
                    adicionandoimagem = true;
                    tpd.Show();
                    SalvarAsync(salvou =>
                    {
                        tpd.Dismiss();
                        if (salvou)
                        {
                            Intent intent = new Intent(this, typeof(ConsultaPlantioColheitaImagemActivity));
                            intent.PutExtra("IDPlantioColheita", plantio.idPlantio.Value);
                            DroidUtils.AbreActivity(intent);
                        }
                    }, false);
                    break;
                case Resource.Id.action_gerar_solmera:
                    GerarSOLMERA();
                    break;
                case Resource.Id.action_produtividade:
                    tpd.Show();
                    // Saves before opening productivity. The following screen needs the planting
                    // ID, the visit ID, the season and the property, and reads .Value on the
                    // nullable IDs.
                    SalvarAsync(salvou =>
                    {
                        tpd.Dismiss();
                        if (salvou)
                        {
                            Intent intent = new Intent(this, typeof(ConsultaPlantioProdutividadeActivity));
                            intent.PutExtra("IDPlantio", plantio.idPlantio.Value);
                            intent.PutExtra("IDSafra", safraSelecionado.idSafra);
                            intent.PutExtra("IDPropriedade", propriedadeSelecionado.idPropriedade);
                            intent.PutExtra("IDAtendimento", plantio.idAtendimento.Value);
                            intent.PutExtra("NovoPlantio", plantio.novo);
                            DroidUtils.AbreActivity(intent);
                        }
                    }, false);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
