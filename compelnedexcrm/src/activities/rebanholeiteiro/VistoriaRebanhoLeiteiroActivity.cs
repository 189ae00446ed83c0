/*
 * Edits one dairy-herd inspection record (VistoriaRebanhoLeiteiro), tied to a property and an
 * animal type, and shows four related lists: plantel entries, lactation groups, pasture plans and
 * special animals. OnCreate hides any section the user lacks permission for, loads the record and
 * property from intent extras, fills the form and lists through PreencheTela, and only then wires
 * the click handlers. Every button that opens a child screen to add something first calls
 * SalvarOuAtualizar, which copies the form into the shared record and persists it so the child has
 * a vistoria ID to link to. Child screens returning Ok reload the record, and the list adapters,
 * which get this activity as their listener, call onEvent to refresh one or all sections. The
 * record, the selected property and animal type, the esconde* flags and the last loaded lists are
 * shared state read across these methods.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.dao;
using CRM.DAO.utils;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.produto;
using CRM.Entidades.enums;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;
using Propriedade = com.pelnedex.crm.domain.propriedade.Propriedade;
using TipoAnimal = com.pelnedex.crm.domain.rebanholeiteiro.TipoAnimal;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using DCConfiguracao = CRM.DAO.utils.DCConfiguracao;
using DCParametro = com.pelnedex.crm.arquitetura.cm.geral.DCParametro;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Declaring keyboard, orientation and screen-size changes makes Android keep this instance on
    /// rotation instead of recreating it, so the selections and loaded lists held in fields
    /// survive.
    /// </summary>
    [Activity(Label = "VistoriaRebanhoLeiteiroActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class VistoriaRebanhoLeiteiroActivity : CRMActivity, RebanhoLeiteiroListenerAdapter.EventListener, RebanhoLactantesListenerAdapter.EventListener, PlanoPastagemListenerAdapter.EventListener, AnimalRebanhoLeiteiroListenerAdapter.EventListener
    {
        /// <summary>
        /// Each repository property returns the repository's shared Instance on every read; none is
        /// stored in a field of its own.
        /// </summary>
        private ParceiroRepository parceiroDAO
        {
            get { return ParceiroRepository.Instance; }
        }
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO
        {
            get { return RebanhoLeiteiroRepository.Instance; }
        }
        private RebanhoLactantesRepository rebanhoLactantesDAO
        {
            get { return RebanhoLactantesRepository.Instance; }
        }
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO
        {
            get { return VistoriaRebanhoLeiteiroRepository.Instance; }
        }
        /// <summary>
        /// Set only from the IDVistoriaRebanhoLeiteiro intent extra, so it stays null for a record
        /// first saved on this screen; OnCreateOptionsMenu uses it to decide whether the delete
        /// (confirm) item is shown.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro { get; set; }
        /// <summary>
        /// Comes from the IDPropriedade extra, from the loaded record in PreencheTela, or from the
        /// property popup; AssociaValoresCampos reads its partner, local and link IDs when saving.
        /// </summary>
        private Propriedade propriedadeSelecionada;
        /// <summary>
        /// Cache for the property popup, loaded on the first click and reused afterwards.
        /// </summary>
        private List<Propriedade> propriedadesDisponiveis;
        private TipoAnimalRepository tipoAnimalDAO { get { return TipoAnimalRepository.Instance; } }
        private AtendimentoRepository atendimentoDAO
        {
            get { return AtendimentoRepository.Instance; }
        }
        private PropriedadeRepository propriedadeDAO
        {
            get { return PropriedadeRepository.Instance; }
        }
        /// <summary>
        /// Non-null only when the screen was opened with an IDPropriedade extra;
        /// AssociaValoresCampos then finds or creates an atendimento for the partner at the top of
        /// the chain instead of using RegraAtendimento.atendimento.
        /// </summary>
        private long? IDPropriedade { get; set; }
        /// <summary>
        /// Cache for the animal-type popup, loaded on first click.
        /// </summary>
        private List<TipoAnimal> tiposAnimaisDisponiveis;
        /// <summary>
        /// Kept across reloads: PreencheTela only looks the type up again while this is null.
        /// </summary>
        private TipoAnimal tipoAnimalSelecionado;
        /// <summary>
        /// The record being edited; a fresh instance when no ID extra is given or the lookup finds
        /// nothing. The code treats an IDVistoriaRebanhoLeiteiro of -1 as a record not yet saved.
        /// </summary>
        private VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro;


        /// <summary>
        /// Every view property calls FindViewById on each read, so none of them may be used before
        /// SetContentView in OnCreate.
        /// </summary>
        private TableLayout formulario { get { return FindViewById<TableLayout>(Resource.Id.formulario); } }
        private CustomFormEditText ovTXT_Propriedade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade); } }
        private TextView ovLBL_TipoAnimal { get { return FindViewById<TextView>(Resource.Id.ovLBL_TipoAnimal); } }

        private CustomFormEditText ovTXT_TipoAnimal { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoAnimal); } }
        private CustomFormEditText ovTXT_PesoPorUnidadeAnimal { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PesoPorUnidadeAnimal); } }
        private TextView btn_AdcionarPlantel { get { return FindViewById<TextView>(Resource.Id.btn_AdcionarPlantel); } }
        private TextView btn_HistoricoPlantel { get { return FindViewById<TextView>(Resource.Id.btn_HistoricoPlantel); } }
        private ListView ovLV_Plantel { get { return FindViewById<ListView>(Resource.Id.ovLV_Plantel); } }
        private LinearLayout ovPlantelEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovPlantelEmpty); } }

        private CustomFormEditText ovCMB_SistemaProducao { get { return FindViewById<CustomFormEditText>(Resource.Id.ovCMB_SistemaProducao); } }
        private TableRow ovTR_SistemaProducao { get { return FindViewById<TableRow>(Resource.Id.ovTR_SistemaProducao); } }

        private TextView btn_AdcionarGrupoLactacao { get { return FindViewById<TextView>(Resource.Id.btn_AdcionarGrupoLactacao); } }
        private ListView ovLV_GrupoLactacao { get { return FindViewById<ListView>(Resource.Id.ovLV_GrupoLactacao); } }
        private LinearLayout ovGrupoLactacaoEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovGrupoLactacaoEmpty); } }


        private TextView btn_Resumo { get { return FindViewById<TextView>(Resource.Id.btn_Resumo); } }
        private TextView btn_PlantelIdeal { get { return FindViewById<TextView>(Resource.Id.btn_PlantelIdeal); } }
        private TextView btn_AdicionarPlanoDePastagem { get { return FindViewById<TextView>(Resource.Id.btn_AdicionarPlanoDePastagem); } }
        private TextView btn_PlanoDePastagem_Grafico { get { return FindViewById<TextView>(Resource.Id.btn_PlanoDePastagem_Grafico); } }
        private ListView ovLV_PlanoDePastagem { get { return FindViewById<ListView>(Resource.Id.ovLV_PlanoDePastagem); } }
        private LinearLayout ovGrupoPlanoDePastagemEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovGrupoPlanoDePastagemEmpty); } }


        private TextView btn_AdcionarAnimais { get { return FindViewById<TextView>(Resource.Id.btn_AdcionarAnimais); } }
        private ListView ovLV_Animais { get { return FindViewById<ListView>(Resource.Id.ovLV_Animais); } }
        private LinearLayout ovAnimaisEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovAnimaisEmpty); } }


        /// <summary>
        /// Header rows and separator views that the Esconde* methods hide together with their
        /// section's list and button.
        /// </summary>
        private TableRow ovTBRPLantel { get { return FindViewById<TableRow>(Resource.Id.ovTBRPLantel); } }
        private Android.Views.View ovVPLantel { get { return FindViewById<View>(Resource.Id.ovVPLantel); } }
        private View ovVGrupoLactacao { get { return FindViewById<View>(Resource.Id.ovVGrupoLactacao); } }
        private TableRow ovTBRGrupoLactacao { get { return FindViewById<TableRow>(Resource.Id.ovTBRGrupoLactacao); } }
        private View ovVPlanoPastagem { get { return FindViewById<View>(Resource.Id.ovVPlanoPastagem); } }
        private TableRow ovTBRPlanoPastagem { get { return FindViewById<TableRow>(Resource.Id.ovTBRPlanoPastagem); } }
        private View ovVAnimais { get { return FindViewById<View>(Resource.Id.ovVAnimais); } }
        private TableRow ovTBRAnimais { get { return FindViewById<TableRow>(Resource.Id.ovTBRAnimais); } }

        /// <summary>
        /// These configuration fields are read once, when the activity instance is constructed; a
        /// null nomenclature leaves the animal-type label with its layout text.
        /// </summary>
        private Configuracao NOMENCLATURA_TIPOANIMAL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_TIPOANIMAL);
        /// <summary>
        /// When false, the save and delete menu items are hidden and the negated value goes to
        /// fv.PrepareValidation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// A valor of "1" makes PreencheTela prefill the weight-per-animal-unit field of a new
        /// record from REBANHO_VALORPADRAOUA.
        /// </summary>
        private Configuracao REBANHO_HABILITAVALORPADRAOUA = ConfiguracaoRepository.Instance.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.REBANHO_HABILITAVALORPADRAOUA);
        /// <summary>
        /// A valor of "1" shows the ConsultarEstoque menu item, but only when the screen was opened
        /// with an OrigemPropriedade extra.
        /// </summary>
        private Configuracao REBANHO_HABILITAPOTENCIALPLANTEL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.REBANHO_HABILITAPOTENCIALPLANTEL);

        private CustomFormEditText ovTXT_ProducaoLeiteDia { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProducaoLeiteDia); } }

        /// <summary>
        /// Unlike the repositories above, a new SistemaProducaoDAO is created for each activity
        /// instance.
        /// </summary>
        private SistemaProducaoDAO _SistemaProducaoDAO = new SistemaProducaoDAO();
        private List<SistemaProducao> _SistemaProducaoList;
        /// <summary>
        /// Raw configuration text: OnCreate converts it with Convert.ToInt32 and tests for 1, while
        /// AssociaValoresCampos compares the string to "1" directly.
        /// </summary>
        private string _HABILITASISTEMAPRODUCAO = DCUtils.GetValorConfiguracao(DCConfiguracao.REBANHO_HABILITASISTEMAPRODUCAO);
        /// <summary>
        /// Set from the record in PreencheTela or from the production-system popup, and written to
        /// the record by AssociaValoresCampos when the feature is on.
        /// </summary>
        private SistemaProducao _SistemaProducaoSelecionado;

        private PastagemProdutoRepository pastagemProdutoDAO = PastagemProdutoRepository.Instance;
        private AnimalRebanhoLeiteiroRepository animalRebanhoLeiteiroDAO = AnimalRebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Lists from the last refresh of each section; they stay null for a section that is
        /// hidden. OnBackPressed reads listRebanhoLeiteiro, validation and the milk average read
        /// listRebanhoLactantes, the average reads listAnimalRebanhoLeiteiro and delete reads
        /// listPlanoPastagem.
        /// </summary>
        private List<AnimalRebanhoLeiteiro> listAnimalRebanhoLeiteiro;
        private List<PastagemProduto> listPlanoPastagem;
        private List<RebanhoLeiteiro> listRebanhoLeiteiro;
        private List<RebanhoLactantes> listRebanhoLactantes;
        /// <summary>
        /// Used only by CalculaMediaLitrosLeiteDia.
        /// </summary>
        private PartoAnimalRebanhoLeiteiroRepository partoAnimalRebanhoLeiteiroDAO = PartoAnimalRebanhoLeiteiroRepository.Instance;

        /// <summary>
        /// Set by the Esconde* methods during the permission check; while set, the matching
        /// PreencheListView* method loads nothing and keeps the empty view hidden.
        /// </summary>
        private bool escondeAnimais, escondePlantel, escondePastagem, escondeLactantes;

        public VistoriaRebanhoLeiteiroActivity() : base(Resource.Menu.customPermanente) { }

        /// <summary>
        /// Runs in a fixed order: permissions first so hidden sections are never loaded, then the
        /// record, then PreencheTela, and only after that the form element list and the handlers.
        /// Any exception is sent to EnviaInsights and shown as a message.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // Stops before any layout is set when FechandoActivity reports true.
                if (FechandoActivity()) return;
                SetContentView(Resource.Layout.formulario_vistoriarebanholeiteiro);
                // An OrigemPropriedade extra selects the PROPRIEDADE_* permission set; otherwise
                // the ATENDIMENTO_* set applies.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("OrigemPropriedade")))
                {
                    VerificaPermissaoOrigemPropriedade();
                }
                else
                {
                    VerificaPermissao();
                }


                // An EmptyView lets the ListView show the placeholder itself whenever its adapter
                // has no items.
                ovLV_Plantel.EmptyView = ovPlantelEmpty;
                // Each icon button gets its glyph text from FAUtil.GetCheatSheet and the
                // FontAwesome typeface so the glyph renders, tinted with the color
                // DroidUtils.GetBackGroundColor returns; the same four steps repeat for every icon
                // button below.
                btn_AdcionarPlantel.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarPlantel.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_AdcionarPlantel.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarPlantel.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);

                ovLV_GrupoLactacao.EmptyView = ovGrupoLactacaoEmpty;
                btn_AdcionarGrupoLactacao.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarGrupoLactacao.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_AdcionarGrupoLactacao.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarGrupoLactacao.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);

                ovLV_PlanoDePastagem.EmptyView = ovGrupoPlanoDePastagemEmpty;
                btn_AdicionarPlanoDePastagem.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdicionarPlanoDePastagem.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_AdicionarPlanoDePastagem.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdicionarPlanoDePastagem.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
                btn_Resumo.Text = FAUtil.GetCheatSheet("line-chart");
                btn_Resumo.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_Resumo.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_Resumo.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
                btn_PlanoDePastagem_Grafico.Text = FAUtil.GetCheatSheet("chart-area");
                btn_PlanoDePastagem_Grafico.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_PlanoDePastagem_Grafico.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_PlanoDePastagem_Grafico.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);


                ovLV_Animais.EmptyView = ovAnimaisEmpty;
                btn_AdcionarAnimais.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarAnimais.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_AdcionarAnimais.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarAnimais.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);


                btn_PlantelIdeal.Text = FAUtil.GetCheatSheet("file-text");
                btn_PlantelIdeal.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_PlantelIdeal.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_PlantelIdeal.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);


                btn_HistoricoPlantel.Text = FAUtil.GetCheatSheet("history");
                btn_HistoricoPlantel.SetTypeface(Typefaces.Get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                btn_HistoricoPlantel.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_HistoricoPlantel.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);


                // The production-system row appears only when the configuration is present and
                // converts to 1; with it gone, its click handler is also never attached.
                ovTR_SistemaProducao.Visibility = _HABILITASISTEMAPRODUCAO != null && Convert.ToInt32(_HABILITASISTEMAPRODUCAO) == 1 ? ViewStates.Visible : ViewStates.Gone;

                // Starts from a blank record so later code always has an object, even when no ID
                // extra is passed.
                vistoriaRebanhoLeiteiro = new VistoriaRebanhoLeiteiro();
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                    vistoriaRebanhoLeiteiro = vistoriaRebanhoLeiteiroDAO.GetPorID(IDVistoriaRebanhoLeiteiro.Value);
                    // An ID that no longer exists locally falls back to a new, unsaved record.
                    if (vistoriaRebanhoLeiteiro == null)
                        vistoriaRebanhoLeiteiro = new VistoriaRebanhoLeiteiro();
                }
                // A property passed in preselects it, and for a new record PreencheTela then locks
                // the property field.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPropriedade")))
                {
                    IDPropriedade = Convert.ToInt64(Intent.GetStringExtra("IDPropriedade"));
                    propriedadeSelecionada = propriedadeDAO.GetPorID(IDPropriedade.Value);
                }

                // Awaited so fields and lists are filled before FormElements is collected and the
                // handlers are attached.
                await PreencheTela();

                // FormElements is what fv.Validate checks in every save and navigation path; it is
                // rebuilt in OnActivityResult too.
                FormElements = el.ItensMenu(formulario, false, false, false);

                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true);

                // Handlers are attached only after loading finishes, so no popup or button can run
                // against a half-filled screen.
                ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
                ovTXT_TipoAnimal.Click += ovTXT_TipoAnimal_Click;
                // Adiciona "SistemaProducao" na tela:
                if (_HABILITASISTEMAPRODUCAO != null && Convert.ToInt32(_HABILITASISTEMAPRODUCAO) == 1)
                {
                    ovCMB_SistemaProducao.Click += OvCMB_SistemaProducao_Click;
                }

                btn_AdcionarPlantel.Click += OvIV_AddPlantel_Click;
                ovLV_Plantel.ItemClick += OvLV_Plantel_ItemClick;

                btn_AdcionarGrupoLactacao.Click += Btn_AdcionarGrupoLactacao_Click;
                ovLV_GrupoLactacao.ItemClick += OvLV_GrupoLactacao_ItemClick;

                btn_AdicionarPlanoDePastagem.Click += Btn_AdicionarPlanoDePastagem_Click;
                btn_Resumo.Click += Btn_Resumo_Click;
                btn_PlanoDePastagem_Grafico.Click += Btn_Grafico_Click;
                ovLV_PlanoDePastagem.ItemClick += OvLV_PlanoDePastagem_ItemClick;


                btn_AdcionarAnimais.Click += Btn_AdcionarAnimais_Click;
                ovLV_Animais.ItemClick += OvLV_Animais_ItemClick;

                btn_PlantelIdeal.Click += Btn_PlantelIdeal_Click;
                btn_HistoricoPlantel.Click += Btn_PlantelHistorico_Click;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Saves first so the record has an ID to pass; the plantel-ideal screen is opened only
        /// when the saved record also has an animal type, otherwise a message asks for the plantel.
        /// </summary>
        void Btn_PlantelIdeal_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                Intent intent = new Intent(this, typeof(ConsultaPlantelIdealActivity));
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                if (!vistoriaRebanhoLeiteiro.IDTipoAnimal.HasValue)
                {
                    DCUtils.MostraMensagem(string.Empty, "Informe o plantel dos animais.", DCMessagePosition.BOTTOM);
                    return;
                }
                intent.PutExtra("IDTipoAnimal", vistoriaRebanhoLeiteiro.IDTipoAnimal.Value.ToString());
                DroidUtils.AbreActivity(intent);
            }
        }
        /// <summary>
        /// Same save-then-check flow as the plantel-ideal button; the animal type must be set even
        /// though only the vistoria ID is passed on.
        /// </summary>
        void Btn_PlantelHistorico_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                Intent intent = new Intent(this, typeof(RebanhoLeiteiroHistoricoActivity));
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                if (!vistoriaRebanhoLeiteiro.IDTipoAnimal.HasValue)
                {
                    DCUtils.MostraMensagem(string.Empty, "Informe o plantel dos animais.", DCMessagePosition.BOTTOM);
                    return;
                }
                DroidUtils.AbreActivity(intent);
            }

        }


        /// <summary>
        /// Undo is always hidden; delete (confirm) needs both an ID extra and retroactive editing
        /// allowed; save needs retroactive editing allowed. ConsultarEstoque is toggled only for
        /// the property origin and otherwise keeps its menu-resource visibility.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.custom_undo_save_confirm, menu);
            menu.FindItem(Resource.Id.action_undo).SetVisible(false);
            menu.FindItem(Resource.Id.action_confirm).SetVisible(IDVistoriaRebanhoLeiteiro.HasValue && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_save).SetVisible(permiteEditarAtendimentoRetroativo);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("OrigemPropriedade")))
            {
                if (REBANHO_HABILITAPOTENCIALPLANTEL?.valor == "1")
                {
                    menu.FindItem(Resource.Id.action_ConsultarEstoque).SetVisible(true);
                }
                else menu.FindItem(Resource.Id.action_ConsultarEstoque).SetVisible(false);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The base handler still runs for every item after the switch.
            switch (item.ItemId)
            {
                case Resource.Id.action_confirm:

                    // After the user confirms, dependent records are removed first: histories,
                    // manual pastures of each loaded pasture plan, custom diets, and silage,
                    // ration, hay and pre-dried stock entries. Then the inspection itself goes
                    // through RegraVistoriaRebanhoLeiteiro.Excluir.
                    abreConfirmacao(Resource.String.Atencao,
                        Resource.String.msg_ExcluirEntidade,
                        async (s1, e1) =>
                        {
                            try
                            {
                                var todosHistoricos = new RebanhoLeiteiroHistoricoBO().GetHistoricosPorIdVistoria(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                                foreach (var historico in todosHistoricos)
                                {
                                    new RebanhoLeiteiroHistoricoBO().Excluir(historico.IdRebanhoLeiteiroHistorico);
                                }


                                // Uses the pasture plans from the last refresh; when that section
                                // is hidden the list is null, the empty fallback is used and no
                                // manual pastures are removed here.
                                foreach (var pastagem in listPlanoPastagem ?? new List<PastagemProduto>())
                                {
                                    var pastagensManuais = new PastagemManualBO().GetListPastagemManualPorIdPastagemProduto(pastagem.IDPastagemProduto);
                                    foreach (var pastagemManual in pastagensManuais)
                                    {
                                        new PastagemManualBO().Excluir(pastagemManual.IdPastagemProdutoPastagemManual);
                                    }
                                }

                                // Exclui dietas personalizadas
                                new DietaPastagemManualBO().ExcluiPorIdVistoria(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);

                                var todosSilageCampo = await new VistoriaSilagemEstoqueBO().BuscarVistoriaSilagemEstoque(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                                foreach (var silagecampo in todosSilageCampo)
                                {
                                    await new VistoriaSilagemEstoqueBO().Excluir(silagecampo.IDVistoriaSilagemEstoque);
                                }

                                var todosRacaoEstoque = await new VistoriaRacaoEstoqueBO().BuscarVistoriaRacaoEstoque(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                                foreach (var RacaoEstoque in todosRacaoEstoque)
                                {
                                    await new VistoriaRacaoEstoqueBO().Excluir(RacaoEstoque.IDVistoriaRacaoEstoque);
                                }

                                var todosFenoEstoque = await new VistoriaFenoEstoqueBO().BuscarVistoriaFenoEstoque(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                                foreach (var fenoEstoque in todosFenoEstoque)
                                {
                                    await new VistoriaFenoEstoqueBO().Excluir(fenoEstoque.IDVistoriaFenoEstoque);
                                }

                                var todosPreSecadoEstoque = await new VistoriaPreSecadoEstoqueBO().BuscarVistoriaPreSecadoEstoque(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                                foreach (var preSecadoEstoque in todosPreSecadoEstoque)
                                {
                                    await new VistoriaPreSecadoEstoqueBO().Excluir(preSecadoEstoque.IDVistoriaPreSecadoEstoque);
                                }

                            }
                            catch (Exception ex)
                            {
                                // A failure in any dependent deletion is only shown; execution
                                // still reaches the main delete below.
                                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                            }

                            // Runs whether or not the dependent deletions succeeded; the rule's
                            // message is shown and the activity closes with Ok so the caller can
                            // refresh.
                            var response = RegraVistoriaRebanhoLeiteiro.Excluir(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                            DCUtils.MostraMensagem(string.Empty, response.Item2, DCMessagePosition.BOTTOM);
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        },
                        (s1, e1) => { },
                        false, false);
                    break;

                // Nullable IDs become an empty string through ToString when they have no value, so
                // the detail screen receives "" rather than a number in that case.
                case Resource.Id.action_ConsultarEstoque:
                    {
                        Intent intent = new Intent(this, typeof(ConsultaRebanhoDetalhamentoActivity));
                        intent.PutExtra("IDTipoAnimal", vistoriaRebanhoLeiteiro.IDTipoAnimal.ToString());
                        intent.PutExtra("IDVinculoImobiliario", vistoriaRebanhoLeiteiro.IDVinculoImobiliario.ToString());
                        DroidUtils.AbreActivity(intent);
                    }
                    break;

                // Validation is async because it may wait on an alert dialog; the screen closes
                // with Ok only when both validation and the save succeed.
                case Resource.Id.action_save:
                    RunOnUiThread(async () =>
                    {
                        if (await VerificaSeDadosValidosParaSalvarOuAtualizar())
                        {
                            if (SalvarOuAtualizar())
                            {
                                SetResult(Android.App.Result.Ok);
                                Finish();
                            }
                        }
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Returns false on failed field validation, on an empty plantel, or, when the rebanho
        /// configuration requires lactation groups, on a plantel with milk control but no loaded
        /// lactation groups. A true result from VerificaSeNumeroLactantesMenorQuePlantel shows an
        /// alert, and saving continues only if the user answers OK.
        /// </summary>
        private async Task<bool> VerificaSeDadosValidosParaSalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements)) return false;

            // A missing animal type becomes 0 for the query.
            long tipoAnimalId = vistoriaRebanhoLeiteiro.IDTipoAnimal ?? 0;
            // This local list shadows the field of the same name and is read fresh from the
            // repository; the field is left as it was.
            var listRebanhoLeiteiro = rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, tipoAnimalId);

            var conf = new ConfiguradorRebanhoBO().GetConfiguracaoPorContexto();
            // A missing configuration counts as not requiring lactation groups.
            bool ObrigarGruposLactacao = conf != null && conf.ObrigarGruposLactacao == SimNaoEnum.Sim;
            if (listRebanhoLeiteiro.Count == 0)
            {
                DCUtils.MostraMensagem(string.Empty, "Informe o plantel dos animais.", DCMessagePosition.BOTTOM);
                return false;
            }
            if (ObrigarGruposLactacao)
            {
                // The lactation-group check uses listRebanhoLactantes from the last refresh, not a
                // fresh query.
                if (listRebanhoLeiteiro.Any(x => x.controleLeiteiro == true))
                {
                    if (listRebanhoLactantes == null || !listRebanhoLactantes.Any())
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.ErrorMessageNotLactantes, DCMessagePosition.BOTTOM);
                        return false;
                    }
                }
            }

            if (ObrigarGruposLactacao && RegraRebanhoLeiteiro.VerificaSeNumeroLactantesMenorQuePlantel(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro))
            {
                var message = string.Format(GetString(Resource.String.logaritmoNaoPermitido));
                var action = await Show_Dialog.Alert(GetString(Resource.String.Atencao), message, false, false);
                if (action == Show_Dialog.MessageResult.OK)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// FormElements is rebuilt on every return; only an Ok result reloads the record by its
        /// current ID and refills the screen. PreencheTela is not awaited, so this method returns
        /// before the lists finish loading.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            FormElements = el.ItensMenu(formulario, false, false, false);
            if (resultCode == Android.App.Result.Ok)
            {
                vistoriaRebanhoLeiteiro = vistoriaRebanhoLeiteiroDAO.GetPorID(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }


        /// <summary>
        /// Blocks leaving a saved record whose loaded plantel list is empty; when the plantel
        /// section is hidden the list is null and back works normally.
        /// </summary>
        public override void OnBackPressed()
        {
            if (vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro != -1 && listRebanhoLeiteiro != null && listRebanhoLeiteiro.Count() == 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.ErrorMessageRebanhoLeiteiroInBackPressed, DCMessagePosition.BOTTOM);
            }
            else base.OnBackPressed();
        }

        /// <summary>
        /// Opens an existing plantel entry without saving first, passing its own ID plus the
        /// record's vistoria and animal-type IDs.
        /// </summary>
        private void OvLV_Plantel_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            RebanhoLeiteiro rebanhoLeiteiro = e.Parent.GetItemAtPosition(e.Position).Cast<RebanhoLeiteiro>();
            Intent intent = new Intent(this, typeof(RebanhoLeiteiroActivity));
            intent.PutExtra("IDRebanhoLeiteiro", rebanhoLeiteiro.IDRebanhoLeiteiro.ToString());
            intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
            intent.PutExtra("IDTipoAnimal", vistoriaRebanhoLeiteiro.IDTipoAnimal.ToString());
            DroidUtils.AbreActivity(intent);
        }

        /// <summary>
        /// Saving first gives a new record its ID, which the plantel editor needs as the parent.
        /// </summary>
        private void OvIV_AddPlantel_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                Intent intent = new Intent(this, typeof(RebanhoLeiteiroActivity));
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                intent.PutExtra("IDTipoAnimal", vistoriaRebanhoLeiteiro.IDTipoAnimal.ToString());
                DroidUtils.AbreActivity(intent);
            }
        }

        /// <summary>
        /// Lactation groups hang off the first plantel entry with controleLeiteiro true, so that
        /// entry's ID is passed along; a group ID of -1 is not sent, so the editor receives no
        /// group ID for it.
        /// </summary>
        private void OvLV_GrupoLactacao_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                RebanhoLactantes rebanhoLactantes = e.Parent.GetItemAtPosition(e.Position).Cast<RebanhoLactantes>();

                // IDTipoAnimal.Value and the found entry are both dereferenced, so a missing type
                // or a plantel without milk control ends in the catch below.
                RebanhoLeiteiro rebanhoLeiteiro = rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro.IDTipoAnimal.Value)
                    .Where(rl => { return rl.controleLeiteiro.HasValue && rl.controleLeiteiro.Value; }).FirstOrDefault();

                Intent intent = new Intent(this, typeof(RebanhoLactantesActivity));
                if (rebanhoLactantes.IDRebanhoLactantes != -1)
                {
                    intent.PutExtra("IDRebanhoLactantes", rebanhoLactantes.IDRebanhoLactantes.ToString());
                }
                intent.PutExtra("IDRebanhoLeiteiro", rebanhoLeiteiro.IDRebanhoLeiteiro.ToString());
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Saves, then finds the first plantel entry with milk control to be the parent of the new
        /// group. When none exists or the type is missing, the lookup throws and the catch shows
        /// ErrorMessageRebanhoLeiteiroInBackPressed instead of opening the screen.
        /// </summary>
        private void Btn_AdcionarGrupoLactacao_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                try
                {
                    RebanhoLeiteiro rebanhoLeiteiro = rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro.IDTipoAnimal.Value)
                    .Where(rl => { return rl.controleLeiteiro.HasValue && rl.controleLeiteiro.Value; }).FirstOrDefault();

                    Intent intent = new Intent(this, typeof(RebanhoLactantesActivity));
                    intent.PutExtra("IDRebanhoLeiteiro", rebanhoLeiteiro.IDRebanhoLeiteiro.ToString());
                    intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                    DroidUtils.AbreActivity(intent);
                }
                catch (Exception)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.ErrorMessageRebanhoLeiteiroInBackPressed, DCMessagePosition.BOTTOM);
                }
            }
        }

        /// <summary>
        /// The vistoria ID comes from the clicked pasture item rather than from the record, and a
        /// plan ID of -1 is not sent.
        /// </summary>
        private void OvLV_PlanoDePastagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                PastagemProduto pastagemProduto = e.Parent.GetItemAtPosition(e.Position).Cast<PastagemProduto>();

                Intent intent = new Intent(this, typeof(PastagemProdutoActivity));
                if (pastagemProduto.IDPastagemProduto != -1)
                {
                    intent.PutExtra("IDPastagemProduto", pastagemProduto.IDPastagemProduto.ToString());
                }
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", pastagemProduto.IDVistoriaRebanhoLeiteiro.ToString());
                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Only validates the form and does not save, so it passes whatever ID the record currently
        /// holds.
        /// </summary>
        private void Btn_Resumo_Click(object sender, EventArgs e)
        {
            if (!fv.Validate(FormElements)) return;
            Intent intent = new Intent(this, typeof(ResumoPastagemActivity));
            intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
            DroidUtils.AbreActivity(intent);
        }

        /// <summary>
        /// Same as the summary button, but the extra key is the upper-case
        /// IDVISTORIAREBANHOLEITEIRO.
        /// </summary>
        private void Btn_Grafico_Click(object sender, EventArgs e)
        {
            if (!fv.Validate(FormElements)) return;
            Intent intent = new Intent(this, typeof(RebanhoPastagemGraficoActivity));
            intent.PutExtra("IDVISTORIAREBANHOLEITEIRO", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
            DroidUtils.AbreActivity(intent);
        }


        /// <summary>
        /// Saves first so the new pasture plan has a saved vistoria to belong to.
        /// </summary>
        private void Btn_AdicionarPlanoDePastagem_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                try
                {
                    Intent intent = new Intent(this, typeof(PastagemProdutoActivity));
                    intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                    DroidUtils.AbreActivity(intent);
                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex);
                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
                }
            }
        }

        /// <summary>
        /// IDTipoAnimal.Value requires a chosen animal type; without one the exception is reported
        /// by the catch and no screen opens. An animal ID of -1 is not sent.
        /// </summary>
        private void OvLV_Animais_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var planteis = rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro.IDTipoAnimal.Value);

                AnimalRebanhoLeiteiro animalRebanhoLeiteiro = e.Parent.GetItemAtPosition(e.Position).Cast<AnimalRebanhoLeiteiro>();

                Intent intent = new Intent(this, typeof(AnimalRebanhoLeiteiroActivity));
                if (animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro != -1)
                {
                    intent.PutExtra("IDAnimalRebanhoLeiteiro", animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro.ToString());
                }
                // Passes the ID of the inspection entity, which is set for an inspection created on
                // this screen as well.
                intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                DroidUtils.AbreActivity(intent);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Saves first, then opens the animal editor with only the vistoria ID; a missing animal
        /// type makes the repository call throw into the catch.
        /// </summary>
        private void Btn_AdcionarAnimais_Click(object sender, EventArgs e)
        {
            if (SalvarOuAtualizar())
            {
                try
                {
                    var planteis = rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro.IDTipoAnimal.Value);

                    Intent intent = new Intent(this, typeof(AnimalRebanhoLeiteiroActivity));
                    intent.PutExtra("IDVistoriaRebanhoLeiteiro", vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro.ToString());
                    DroidUtils.AbreActivity(intent);
                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex);
                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
                }
            }
        }

        /// <summary>
        /// For the property origin, each missing PROPRIEDADE_* permission hides its whole section
        /// and sets its flag; a missing plantel-ideal permission only hides that button.
        /// </summary>
        private void VerificaPermissaoOrigemPropriedade()
        {

            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_PLANTEL))
            {
                EscondePlantel();
            }

            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_ANIMAIS_ESPECIAIS))
            {
                EscondeAnimais();
            }

            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_GRUPOS_LACTACAO))
            {
                EscondeGrupoLactacao();
            }
            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_PLANO_PASTAGEM))
            {
                EscondePlanoPastagem();
            }
            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_PLANTEL_IDEAL))
            {
                btn_PlantelIdeal.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Same checks as VerificaPermissaoOrigemPropriedade against the ATENDIMENTO_* permissions,
        /// used when the screen is not opened from a property.
        /// </summary>
        private void VerificaPermissao()
        {
            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANTEL))
            {
                EscondePlantel();
            }

            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_ANIMAIS_ESPECIAIS))
            {
                EscondeAnimais();
            }

            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_GRUPOS_LACTACAO))
            {
                EscondeGrupoLactacao();
            }
            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANO_PASTAGEM))
            {
                EscondePlanoPastagem();
            }
            if (!DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANTEL_IDEAL))
            {
                btn_PlantelIdeal.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Hides the button, list, header row, separator and empty view, and sets escondePastagem
        /// so PreencheListViewItensPlanoPastagem never loads the plans.
        /// </summary>
        private void EscondePlanoPastagem()
        {
            btn_AdicionarPlanoDePastagem.Visibility = ViewStates.Gone;
            ovLV_PlanoDePastagem.Visibility = ViewStates.Gone;
            ovTBRPlanoPastagem.Visibility = ViewStates.Gone;
            ovVPlanoPastagem.Visibility = ViewStates.Gone;
            ovGrupoPlanoDePastagemEmpty.Visibility = ViewStates.Gone;
            escondePastagem = true;
        }

        /// <summary>
        /// Sets escondeLactantes, which also leaves listRebanhoLactantes null, so the milk average
        /// stays blank and the lactation-group validation finds no groups.
        /// </summary>
        private void EscondeGrupoLactacao()
        {
            btn_AdcionarGrupoLactacao.Visibility = ViewStates.Gone;
            ovLV_GrupoLactacao.Visibility = ViewStates.Gone;
            ovTBRGrupoLactacao.Visibility = ViewStates.Gone;
            ovVGrupoLactacao.Visibility = ViewStates.Gone;
            ovGrupoLactacaoEmpty.Visibility = ViewStates.Gone;
            escondeLactantes = true;
        }

        /// <summary>
        /// Sets escondeAnimais, which leaves listAnimalRebanhoLeiteiro null;
        /// CalculaMediaLitrosLeiteDia then never writes the production field.
        /// </summary>
        private void EscondeAnimais()
        {
            btn_AdcionarAnimais.Visibility = ViewStates.Gone;
            ovLV_Animais.Visibility = ViewStates.Gone;
            ovTBRAnimais.Visibility = ViewStates.Gone;
            ovVAnimais.Visibility = ViewStates.Gone;
            ovAnimaisEmpty.Visibility = ViewStates.Gone;
            escondeAnimais = true;

        }

        /// <summary>
        /// Sets escondePlantel, which leaves listRebanhoLeiteiro null, so OnBackPressed no longer
        /// blocks on an empty plantel.
        /// </summary>
        private void EscondePlantel()
        {
            btn_AdcionarPlantel.Visibility = ViewStates.Gone;
            ovLV_Plantel.Visibility = ViewStates.Gone;
            ovTBRPLantel.Visibility = ViewStates.Gone;
            ovVPLantel.Visibility = ViewStates.Gone;
            ovPlantelEmpty.Visibility = ViewStates.Gone;
            escondePlantel = true;
        }

        /// <summary>
        /// Loads the production systems through DroidUtils.ExecuteTask on the first click only,
        /// then opens the popup; the chosen item is kept for AssociaValoresCampos and shown in the
        /// clicked field.
        /// </summary>
        private async void OvCMB_SistemaProducao_Click(object sender, EventArgs e)
        {
            if (_SistemaProducaoList == null)
            {
                _SistemaProducaoList = await DroidUtils.ExecuteTask<List<SistemaProducao>>(() => { return _SistemaProducaoDAO.GetSistemaProducaoListAndroid(); });
            }
            // Função que cria o AlertDialog, e podemos passar a lista a qual queremos:
            abreSeletorPopup(GetString(Resource.String.prompt_SistemaProducao), _SistemaProducaoList, (View)sender, (s1, e1) =>
            {
                _SistemaProducaoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<SistemaProducao>();
                ((TextView)sender).Text = _SistemaProducaoSelecionado.Descricao;
            }, () => { return DBNull.Value; }, null);
        }
        /// <summary>
        /// A saved record (ID not -1) fills and locks the property and animal-type fields from the
        /// database. A new one locks the property only if one was passed in and leaves the type
        /// open. All four lists load in sequence, and the milk average comes last because it reads
        /// the lactation and animal lists they set.
        /// </summary>
        private async Task PreencheTela()
        {
            if (NOMENCLATURA_TIPOANIMAL != null)
                ovLBL_TipoAnimal.Text = NOMENCLATURA_TIPOANIMAL.valor;

            if (vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro != -1)
            {
                propriedadeSelecionada = propriedadeDAO.GetPorID(vistoriaRebanhoLeiteiro.IDPropriedade);
                ovTXT_Propriedade.Text = propriedadeSelecionada?.descricao;
                ovTXT_Propriedade.Enabled = false;

                // A type already chosen in this instance is kept when the screen is refilled after
                // a child screen returns.
                if (tipoAnimalSelecionado == null)
                {
                    if (vistoriaRebanhoLeiteiro.IDTipoAnimal != null)
                    {
                        tipoAnimalSelecionado = tipoAnimalDAO.GetPorID(vistoriaRebanhoLeiteiro.IDTipoAnimal.Value);
                    }
                    else
                    {
                        // When the record has no IDTipoAnimal, the type is looked up through the
                        // vistoria ID instead.
                        tipoAnimalSelecionado = tipoAnimalDAO.GetPorIDVistoriaRebanhoLeiteiro(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                    }
                }
                ovTXT_TipoAnimal.Text = tipoAnimalSelecionado?.Descricao;
                ovTXT_TipoAnimal.Enabled = false;
                ovTXT_PesoPorUnidadeAnimal.Text = vistoriaRebanhoLeiteiro.PesoUnidadeAnimal.ToString();

                // Preenchendo o SistemaProducao do registro:
                if (vistoriaRebanhoLeiteiro.IDSistemaProducao != null)
                {
                    _SistemaProducaoSelecionado = _SistemaProducaoDAO.GetSistemaProducao(vistoriaRebanhoLeiteiro.IDSistemaProducao.Value);
                    // Assumes the stored production system still exists, since Descricao is read
                    // directly.
                    ovCMB_SistemaProducao.Text = _SistemaProducaoSelecionado.Descricao;
                }
                else
                {
                    ovCMB_SistemaProducao.Text = null;
                }

            }
            else
            {
                if (propriedadeSelecionada == null)
                {
                    ovTXT_Propriedade.Text = null;
                    ovTXT_Propriedade.Enabled = true;
                }
                else
                {
                    ovTXT_Propriedade.Text = propriedadeSelecionada?.descricao;
                    ovTXT_Propriedade.Enabled = false;
                }
                ovTXT_TipoAnimal.Text = null;
                ovTXT_TipoAnimal.Enabled = true;
                // With the default-UA option on, a new record starts with the configured
                // REBANHO_VALORPADRAOUA value; otherwise the field starts empty.
                if (REBANHO_HABILITAVALORPADRAOUA?.valor == "1")
                {
                    var config = ConfiguracaoRepository.Instance.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.REBANHO_VALORPADRAOUA);
                    ovTXT_PesoPorUnidadeAnimal.Text = config.valor;
                }
                else
                {
                    ovTXT_PesoPorUnidadeAnimal.Text = null;
                }


            }
            await PreencheListViewItensPlantel();
            await PreencheListViewItensLactantes();
            await PreencheListViewItensPlanoPastagem();
            await PreencheListViewItensAnimais();
            await CalculaMediaLitrosLeiteDia();

        }

        /// <summary>
        /// Shows the herd's mean daily milk per lactating animal, weighting each group's
        /// LitrosLeiteDia by its NumeroAnimais. Example: groups (10 animals, 20 L) and (5, 14 L)
        /// give 200 + 70 = 270 over 15 animals, so 18. The field is rewritten on each pass with the
        /// running sum over the full animal total (13.33 after the first group, 18 after the
        /// second), and only when the animal list has been loaded.
        /// </summary>
        private async Task CalculaMediaLitrosLeiteDia()
        {

            if (listRebanhoLactantes != null && listRebanhoLactantes.Any())
            {
                if ((decimal)listRebanhoLactantes.Count > 0)
                {
                    decimal mediaLeite = new decimal();
                    foreach (var item in listRebanhoLactantes)
                    {
                        mediaLeite += (item.NumeroAnimais * item.LitrosLeiteDia);
                        if (listAnimalRebanhoLeiteiro != null)
                        {
                            var listaIds = listAnimalRebanhoLeiteiro.Select(x => x.IDAnimalRebanhoLeiteiro).ToArray();
                            var todosPartos = await partoAnimalRebanhoLeiteiroDAO.SelectPorListAnimalRebanhoLeiteiroAsync(listaIds);
                            // The divisor is always the total animal count of all groups, not of
                            // the groups summed so far, which is why only the last pass gives the
                            // full mean.
                            var mediaGeral = mediaLeite / listRebanhoLactantes.Sum(x => x.NumeroAnimais);
                            ovTXT_ProducaoLeiteDia.Text = mediaGeral.ToNumero(2, false, true);
                        }
                    }
                }
                else
                {
                    ovTXT_ProducaoLeiteDia.Text = string.Empty;
                }
            }
            else
            {
                // No loaded lactation groups, or none at all, clears the field.
                ovTXT_ProducaoLeiteDia.Text = string.Empty;
            }
        }

        /// <summary>
        /// Reloads the plantel list for this vistoria; more than 40 entries (for example 41)
        /// switches to InfinitoAdapterAsync around the plain adapter, while 40 or fewer use the
        /// plain adapter directly.
        /// </summary>
        private async Task PreencheListViewItensPlantel()
        {
            if (!escondePlantel)
            {
                listRebanhoLeiteiro = await rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiroAsync(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, "");

                if (listRebanhoLeiteiro != null)
                {
                    IListAdapter adapter = new RebanhoLeiteiroListenerAdapter(this, listRebanhoLeiteiro, this);
                    if (listRebanhoLeiteiro.Count > 40)
                    {
                        adapter = new InfinitoAdapterAsync<RebanhoLeiteiro>(adapter, 50, null);
                    }
                    RunOnUiThread(() =>
                    {
                        ovLV_Plantel.Adapter = adapter;
                        // The empty view appears only when the adapter exists and holds zero
                        // items.
                        ovPlantelEmpty.Visibility = ovLV_Plantel.Adapter == null || ovLV_Plantel.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                    });
                    // Expands the list to fit its content, since it sits inside the scrolling
                    // form.
                    DroidUtils.ExpandListViewVistoria(ovLV_Plantel);
                }
            }
            else
            {
                // A hidden section keeps its empty placeholder hidden as well.
                ovPlantelEmpty.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Lactation groups are read from the first plantel entry with milk control for the
        /// record's animal type; with no such entry the list becomes empty. Without an animal type
        /// nothing is loaded, and the previous list and adapter stay.
        /// </summary>
        private async Task PreencheListViewItensLactantes()
        {
            if (!escondeLactantes)
            {
                if (vistoriaRebanhoLeiteiro.IDTipoAnimal.HasValue)
                {
                    var rebanhoLeiteiroControleLeiteiro = (await rebanhoLeiteiroDAO.GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimalAsync(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro.IDTipoAnimal.Value))
                        .Where(rl => { return rl.controleLeiteiro.HasValue && rl.controleLeiteiro.Value; }).FirstOrDefault();

                    if (rebanhoLeiteiroControleLeiteiro == null)
                    {
                        listRebanhoLactantes = new List<RebanhoLactantes>();
                    }
                    else
                    {
                        listRebanhoLactantes = await rebanhoLactantesDAO.GetPorIDRebanhoLeiteiroAsync(rebanhoLeiteiroControleLeiteiro.IDRebanhoLeiteiro);
                    }

                    if (listRebanhoLactantes != null)
                    {
                        IListAdapter adapter = new RebanhoLactantesListenerAdapter(this, listRebanhoLactantes, this);
                        if (listRebanhoLactantes.Count > 40)
                        {
                            adapter = new InfinitoAdapterAsync<RebanhoLactantes>(adapter, 50, null);
                        }
                        RunOnUiThread(() =>
                        {
                            ovLV_GrupoLactacao.Adapter = adapter;
                            ovGrupoLactacaoEmpty.Visibility = ovLV_GrupoLactacao.Adapter == null || ovLV_GrupoLactacao.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                        });
                        DroidUtils.ExpandListViewVistoria(ovLV_GrupoLactacao);
                    }
                }
            }
            else
            {
                ovGrupoLactacaoEmpty.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Pasture plans are fetched by the property's partner (vi_idParceiro) and the vistoria, so
        /// with no property selected the section shows an empty list.
        /// </summary>
        private async Task PreencheListViewItensPlanoPastagem()
        {
            if (!escondePastagem)
            {
                if (propriedadeSelecionada != null)
                {
                    long idParceiro = propriedadeSelecionada.vi_idParceiro.Value;
                    listPlanoPastagem = await pastagemProdutoDAO.GetPorIDParceiroAndIDVistoriaAsync(idParceiro, vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                }
                else
                {
                    listPlanoPastagem = new List<PastagemProduto>();
                }
                RunOnUiThread(() =>
                {
                    ovLV_PlanoDePastagem.Adapter = new PlanoPastagemListenerAdapter(this, listPlanoPastagem, this);
                    ovGrupoPlanoDePastagemEmpty.Visibility = ovLV_PlanoDePastagem.Adapter == null || ovLV_PlanoDePastagem.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
                DroidUtils.ExpandListViewPlanoPastagem(ovLV_PlanoDePastagem);
            }
            else
            {
                ovGrupoPlanoDePastagemEmpty.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Loads the special animals of this vistoria; CalculaMediaLitrosLeiteDia needs this list
        /// to be non-null before it writes the production field.
        /// </summary>
        private async Task PreencheListViewItensAnimais()
        {
            if (!escondeAnimais)
            {
                listAnimalRebanhoLeiteiro = await animalRebanhoLeiteiroDAO.SelectPorVistoriaRebanhoLeiteiroAsync(vistoriaRebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
                RunOnUiThread(() =>
                {
                    ovLV_Animais.Adapter = new AnimalRebanhoLeiteiroListenerAdapter(this, listAnimalRebanhoLeiteiro, this);
                    ovAnimaisEmpty.Visibility = ovLV_Animais.Adapter == null || ovLV_Animais.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
                DroidUtils.ExpandListViewAnimais(ovLV_Animais);
            }
            else
            {
                ovAnimaisEmpty.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The property list is the partner's of RegraAtendimento.atendimento, loaded once. A
        /// choice that already has an inspection for the selected animal type is rejected and both
        /// the selection and the text are cleared; the type popup makes the mirror check, so a
        /// duplicate is caught in either order.
        /// </summary>
        private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (propriedadesDisponiveis == null)
            {
                propriedadesDisponiveis = await DroidUtils.ExecuteTask<List<Propriedade>>(() =>
                {
                    return propriedadeDAO.findPropriedadesDoParceiro(RegraAtendimento.atendimento.idParceiro, false);
                });
            }
            // Função que cria o AlertDialog, e podemos passar a lista a qual queremos:
            abreSeletorPopup(Resource.String.prompt_FazendaProp, propriedadesDisponiveis, (View)sender, (s1, e1) =>
            {
                propriedadeSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Propriedade>();

                if (tipoAnimalSelecionado != null &&
                    vistoriaRebanhoLeiteiroDAO.GetPorPropriedadeETipoAnimal(propriedadeSelecionada.idPropriedade, tipoAnimalSelecionado.IDTipoAnimal).Any())
                {
                    propriedadeSelecionada = null;
                    ((TextView)sender).Text = string.Empty;
                    DCUtils.MostraMensagem(string.Empty, "Já existe um cadastro de rebanho para esta propriedade e tipo animal. Favor verificar!", DCMessagePosition.BOTTOM);
                    return;
                }
                ((TextView)sender).Text = propriedadeSelecionada.descricao;

            }, () => { return DBNull.Value; }, null);
        }

        /// <summary>
        /// Every child-screen button goes through here; the rule's message is always shown, and
        /// Item1 tells the caller whether it may proceed.
        /// </summary>
        private bool SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos()) return false;
            var retorno = RegraVistoriaRebanhoLeiteiro.SalvarOuAtualizar(vistoriaRebanhoLeiteiro);

            DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.BOTTOM);
            return retorno.Item1;
        }

        /// <summary>
        /// All callers in this class use the default validar = true, so a failed field validation
        /// stops the save before anything is copied.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            if (validar)
                if (!fv.Validate(FormElements)) return false;

            formulario.RequestFocus();

            // Starts from the property's own partner; the loop below may replace it with a
            // superior.
            long idParceiro = propriedadeSelecionada.vi_idParceiro.Value;

            // The production system is written only when the option text is exactly "1".
            if (_HABILITASISTEMAPRODUCAO == "1")
            { // Seleciona sistema produção apenas se parametro estiver com valor 1
                vistoriaRebanhoLeiteiro.IDSistemaProducao = _SistemaProducaoSelecionado.IdSistemaProducao;
            }

            // Walks up the partner hierarchy to the top partner, e.g. A with superior B, B with
            // superior C, C with none: idParceiro ends as C. A superior ID that is missing locally
            // stops the save with a message.
            if (IDPropriedade != null)
            {
                domain.atendimento.Atendimento atendimento = new domain.atendimento.Atendimento();
                Parceiro parceiroAux = parceiroDAO.GetPorID(idParceiro);
                while (parceiroAux.idParceiroSuperior != null)
                {
                    idParceiro = parceiroAux.idParceiroSuperior.Value;
                    parceiroAux = parceiroDAO.GetPorID(idParceiro);
                    if (parceiroAux == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, "Opa! Parece que o Parceiro superior, apesar de definido, não está no seu banco de dados!", DCMessagePosition.BOTTOM);
                        return false;
                    }
                }

                // Verifica se está configurado os há atendimentos no mesmo dia
                if ("1".Equals(DCParametro.getParameterValue("RESTRINGIR_UM_ATENDIMENTO_DIA", CRM.DAO.Contexto.Instance.IDFilial, true)))
                {
                    // With RESTRINGIR_UM_ATENDIMENTO_DIA set to "1", an atendimento of the top
                    // partner on the same day is reused, replacing any IDAtendimento the record
                    // already had.
                    var idAtendimento = atendimentoDAO.findAtendimentoNaData(idParceiro);
                    if (idAtendimento != null)
                    {
                        atendimento = atendimentoDAO.GetPorID(idAtendimento.Value);
                        vistoriaRebanhoLeiteiro.IDAtendimento = atendimento.idAtendimento;
                    }
                }

                // A new atendimento is created only when the record still has none (-1 or 0) and
                // the Atendimento object reports novo with idParceiro 0.
                if (vistoriaRebanhoLeiteiro.IDAtendimento == -1 || vistoriaRebanhoLeiteiro.IDAtendimento == 0)
                {
                    if (atendimento.novo && atendimento.idParceiro == 0)
                    {
                        atendimento.idParceiro = idParceiro;

                        var tipoAtendimentoId = ConfiguracaoRepository.Instance.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.PROPRIEDADE_TIPODEATENDIMENTOPADRAOCADASTROREBANHO)?.valor;

                        // Without a configured default attendance type the save stops here, so no
                        // atendimento is inserted.
                        if (string.IsNullOrEmpty(tipoAtendimentoId))
                        {
                            DCUtils.MostraMensagem(string.Empty, "Não há configuração de Tipo de Atendimento padrão para o cadastro de Rebanho / Pastagem da Propriedade.", DCMessagePosition.BOTTOM);
                            return false;
                        }
                        atendimento.idTipoAtendimento = Convert.ToInt64(tipoAtendimentoId);
                        var local = LocalRepository.Instance.GetPorID(propriedadeSelecionada.vi_idLocal.Value);
                        atendimento.idLocal = local.idLocal;
                        atendimento.endereco = local.endereco;
                        // Start and end are both stamped with the current context date and time,
                        // so the created atendimento has zero duration.
                        atendimento.dataInicio = CRM.DAO.Contexto.Instance.DataHoraAtual;
                        // The TimeSpan format hh\:mm gives 24-hour hours and minutes, e.g. 14:05
                        // becomes "14:05".
                        atendimento.horaInicio = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay.ToString("hh\\:mm");
                        atendimento.dataFim = CRM.DAO.Contexto.Instance.DataHoraAtual;
                        atendimento.horaFim = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay.ToString("hh\\:mm");
                        vistoriaRebanhoLeiteiro.IDAtendimento = atendimentoDAO.insertAtendimento(atendimento).Value;


                    }
                }
            }
            else
            {
                // Without a property extra, the record belongs to the attendance currently held by
                // RegraAtendimento.
                vistoriaRebanhoLeiteiro.IDAtendimento = RegraAtendimento.atendimento.idAtendimento;
            }

            vistoriaRebanhoLeiteiro.IDPropriedade = propriedadeSelecionada.idPropriedade;
            vistoriaRebanhoLeiteiro.IDVinculoImobiliario = propriedadeSelecionada.vi_idVinculoImobiliario.Value;
            vistoriaRebanhoLeiteiro.IDTipoAnimal = tipoAnimalSelecionado.IDTipoAnimal;
            // The weight text is parsed with ToInt(false) and its Value taken directly.
            vistoriaRebanhoLeiteiro.PesoUnidadeAnimal = ovTXT_PesoPorUnidadeAnimal.Text.ToInt(false).Value;

            return true;
        }

        /// <summary>
        /// Loads all animal types once. The popup title uses the configured nomenclature when
        /// present, or prompt_TipoAnimal otherwise. A type that already has an inspection for the
        /// chosen property is rejected and cleared from both the field and the record.
        /// </summary>
        private async void ovTXT_TipoAnimal_Click(object sender, EventArgs e)
        {
            if (tiposAnimaisDisponiveis == null)
            {
                tiposAnimaisDisponiveis = await DroidUtils.ExecuteTask<List<TipoAnimal>>(() =>
                {
                    return tipoAnimalDAO.Select();
                });
            }
            // Função que cria o AlertDialog, e podemos passar a lista a qual queremos:
            abreSeletorPopup(NOMENCLATURA_TIPOANIMAL?.valor ?? Resources.GetString(Resource.String.prompt_TipoAnimal), tiposAnimaisDisponiveis, (View)sender, (s1, e1) =>
            {
                tipoAnimalSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoAnimal>();
                if (propriedadeSelecionada != null && vistoriaRebanhoLeiteiroDAO.GetPorPropriedadeETipoAnimal(propriedadeSelecionada.idPropriedade, tipoAnimalSelecionado.IDTipoAnimal).Any())
                {
                    tipoAnimalSelecionado = null;
                    ((TextView)sender).Text = string.Empty;
                    vistoriaRebanhoLeiteiro.IDTipoAnimal = null;
                    DCUtils.MostraMensagem(string.Empty, "Já existe um cadastro de rebanho para esta propriedade e tipo animal. Favor verificar!", DCMessagePosition.BOTTOM);
                    return;
                }
                ((TextView)sender).Text = tipoAnimalSelecionado.Descricao;
                // Unlike the property, the type is written to the record at once, so sections
                // keyed on IDTipoAnimal see it before any save.
                vistoriaRebanhoLeiteiro.IDTipoAnimal = tipoAnimalSelecionado.IDTipoAnimal;

            }, () => { return DBNull.Value; }, null);
        }


        /// <summary>
        /// Listener callback for the list adapters, which receive this activity as their listener.
        /// 0 refreshes every section, 1 the lactation groups, 2 the pasture plans, 3 the animals,
        /// and any other code only the milk average. Every branch ends by recalculating the
        /// average, and only code 0 reloads the plantel.
        /// </summary>
        public async Task onEvent(int data)
        {
            switch (data)
            {
                case 0:
                    await PreencheListViewItensPlantel();
                    await PreencheListViewItensLactantes();
                    await PreencheListViewItensPlanoPastagem();
                    await PreencheListViewItensAnimais();
                    await CalculaMediaLitrosLeiteDia();
                    break;
                case 1:
                    await PreencheListViewItensLactantes();
                    await CalculaMediaLitrosLeiteDia();
                    break;
                case 2:
                    await PreencheListViewItensPlanoPastagem();
                    await CalculaMediaLitrosLeiteDia();
                    break;
                case 3:
                    await PreencheListViewItensAnimais();
                    await CalculaMediaLitrosLeiteDia();
                    break;
                default:
                    await CalculaMediaLitrosLeiteDia();
                    break;
            }
        }
    }
}
