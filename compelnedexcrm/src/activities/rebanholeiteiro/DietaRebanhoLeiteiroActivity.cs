/*
 * Edits one dairy-herd diet: its silage, feed, hay and haylage products, their consumption and
 * property stock, a twelve-month consumption grid per product, and its manual pasture entries.
 * OnCreate resolves the diet from intent extras through chained ID setters, which also load the
 * herd records and the milk and pasture indices. Those indices let the silage consumption handler
 * suggest a feed and dose. PreencheTela copies the diet into the form, while pickers and stock
 * handlers keep products, stocks and dates in step. SalvarOuAtualizar copies the form back,
 * updates stocks and saves before a pasture child screen opens or the screen closes.
 */
namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using global::com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
    using global::com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
    using global::com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
    using global::com.pelnedex.crm.utils.componentes;
    using global::com.pelnedex.crm.arquitetura.repository.atendimento;
    using global::com.pelnedex.crm.arquitetura.regras.atendimento;
    using global::com.pelnedex.crm.domain.rebanholeiteiro;
    using global::com.pelnedex.crm.arquitetura.repository.produto;
    using global::com.pelnedex.crm.contracts.produto;
    using global::com.pelnedex.crm.domain.produto;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.regras.dietaRebanholeiteiro;
    using global::com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro;
    using CRM.DAO;
    using global::com.pelnedex.crm.utils;
    using Android.Graphics;

    [Activity(Label = "DietaRebanhoLeiteiroActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public partial class DietaRebanhoLeiteiroActivity : CRMActivity, RebanhoPastagemManualDietaListenerAdapter.EventListener, View.IOnTouchListener
    {

        /// <summary>
        /// The diet being edited. OnCreate starts it as a new object and may swap it for a stored
        /// one. AssociaValoresCampos writes the form into it, and SalvarOuAtualizar hands it to the
        /// rules class. An IDDietaRebanhoLeiteiro of -1 is treated as a diet not yet saved:
        /// PreencheTela then shows a blank form, and PreencheListPastagemManual skips the query.
        /// </summary>
        private DietaRebanhoLeiteiro dietaRebanhoLeiteiro;

        /// <summary>
        /// Raw inspection ID. The product pickers, the stock lookups and OnActivityResult read its
        /// .Value directly. An inspection must therefore be resolved in OnCreate, either from its
        /// own extra or through the herd, before any of them run. With none, .Value throws
        /// InvalidOperationException.
        /// </summary>
        private long? _IDVistoriaRebanhoLeiteiro;

        /// <summary>
        /// Raw IDs behind the properties below. The properties load related records and derived
        /// indices when set, and a direct write to a backing field would skip those loads. In this
        /// class the IDs are assigned only through the properties.
        /// </summary>
        private long? _IDRebanhoLeiteiro;

        private long? _IDRebanhoLactantes;

        private long? _IDAnimalRebanhoLeiteiro;

        /// <summary>
        /// Manual pasture entries of the current diet, replaced on each call to
        /// PreencheListPastagemManual. The item click handler indexes it by list position. The
        /// delete action walks it to remove each entry before the diet itself.
        /// </summary>
        private List<CRM.Entidades.entidades.DietaPastagemManual> listpastagemManualDieta;

        #region Repository

        /// <summary>
        /// Expression-bodied, so each access reads the repository's Instance and the activity holds
        /// no reference of its own.
        /// </summary>
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO => DietaRebanhoLeiteiroRepository.Instance;

        #endregion

        #region Propriedades para Chave Estrangeira

        /// <summary>
        /// Setting an inspection ID loads the inspection, then its service record, then the pasture
        /// index for that record's partner, this inspection and the current year from Contexto.
        /// Setting null only clears the ID: the loaded inspection and the pasture index keep
        /// whatever they held. Example: value 15 with a service record found gives the pasture
        /// index for that partner, inspection 15 and the current year.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro
        {
            get => _IDVistoriaRebanhoLeiteiro;
            set
            {
                _IDVistoriaRebanhoLeiteiro = value;
                if (value.HasValue)
                {
                    // The inspection is loaded first because its IDAtendimento is what finds the
                    // service record on the next line.
                    vistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(value.Value);
                    var atendimento = AtendimentoRepository.Instance.GetPorID(vistoriaRebanhoLeiteiro.IDAtendimento);
                    if (atendimento != null)
                    {
                        // When no service record is found, indiceProdutPastagem is left untouched.
                        // It stays null on a first load, and the silage consumption handler then
                        // makes no feed suggestion.
                        indiceProdutPastagem = RegraPastagemProduto.recuperaIndiceProdutPastagem(atendimento.idParceiro, value.Value, Contexto.Instance.DataHoraAtual.Year);
                    }
                }
            }
        }

        /// <summary>
        /// Loaded by the inspection setter. This class reads only its IDAtendimento from it.
        /// </summary>
        private VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro { get; set; }

        /// <summary>
        /// Setting a herd ID loads the herd. When no inspection is set yet, it copies the herd's
        /// inspection ID into IDVistoriaRebanhoLeiteiro, which runs that setter and loads the
        /// pasture index. A herd extra alone is therefore enough to reach the inspection and its
        /// pasture index.
        /// </summary>
        private long? IDRebanhoLeiteiro
        {
            get => _IDRebanhoLeiteiro;
            set
            {
                _IDRebanhoLeiteiro = value;
                if (value.HasValue)
                {
                    // The herd is loaded before the inspection check because the herd's inspection
                    // ID is the fallback value.
                    rebanhoLeiteiro = RebanhoLeiteiroRepository.Instance.GetPorID(value.Value);
                    if (IDVistoriaRebanhoLeiteiro == null)
                    {
                        IDVistoriaRebanhoLeiteiro = rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro;
                    }
                }
            }
        }

        /// <summary>
        /// The loaded herd. Its category ID, milk-control flag and inspection ID feed the feed
        /// suggestion, the feed picker's configuration lookup and the stock updates in
        /// SalvarOuAtualizar, so each of those paths needs it loaded.
        /// </summary>
        private RebanhoLeiteiro rebanhoLeiteiro { get; set; }

        /// <summary>
        /// Setting a lactating-group ID loads the group. It fills the herd from the group when none
        /// is set, which can in turn fill the inspection, and then computes the milk index from the
        /// group's litres per day. The == true comparison treats a null milk-control flag like
        /// false: both give a null milk index.
        /// </summary>
        private long? IDRebanhoLactantes
        {
            get => _IDRebanhoLactantes;
            set
            {
                _IDRebanhoLactantes = value;
                if (value.HasValue)
                {
                    // A group ID with no stored group leaves the herd and the milk index
                    // unchanged.
                    rebanhoLactantes = RebanhoLactantesRepository.Instance.GetPorID(value.Value);
                    if (rebanhoLactantes != null)
                    {
                        if (IDRebanhoLeiteiro == null)
                        {
                            IDRebanhoLeiteiro = rebanhoLactantes.IDRebanhoLeiteiro;
                        }

                        // If the herd did not load, the milk index keeps its previous value
                        // instead of being recomputed.
                        if (rebanhoLeiteiro != null)
                        {
                            indiceProdutLeite = rebanhoLeiteiro.controleLeiteiro == true
                                                    ? RegraRebanhoLactantes.recuperaIndiceProdutLeite(rebanhoLactantes.LitrosLeiteDia)
                                                    : null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The loaded group. PreencheTela uses its description as the title of a new diet.
        /// </summary>
        private RebanhoLactantes rebanhoLactantes { get; set; }

        /// <summary>
        /// Works the same way as the group setter, but the milk index comes from the animal's first
        /// record in partoAnimalRebanhoLeiteiroDAO instead of from a group. Example: animal 40 of
        /// herd 9 loads herd 9 if no herd is set yet. The first record's litres per day then decide
        /// the index when herd 9 has milk control.
        /// </summary>
        private long? IDAnimalRebanhoLeiteiro
        {
            get => _IDAnimalRebanhoLeiteiro;
            set
            {
                _IDAnimalRebanhoLeiteiro = value;
                if (value.HasValue)
                {
                    // An animal ID with no stored animal leaves the herd and the milk index
                    // unchanged.
                    animalRebanhoLeiteiro = AnimalRebanhoLeiteiroRepository.Instance.GetPorID(value.Value);
                    if (animalRebanhoLeiteiro != null)
                    {
                        if (IDRebanhoLeiteiro == null)
                        {
                            IDRebanhoLeiteiro = animalRebanhoLeiteiro.IDRebanhoLeiteiro;
                        }

                        // The first record in the order the repository returns it is used. With no
                        // record at all, the milk index is left as it was.
                        var partoAnimal = partoAnimalRebanhoLeiteiroDAO.SelectPorAnimalRebanhoLeiteiro(animalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro).FirstOrDefault();

                        if (rebanhoLeiteiro != null && partoAnimal != null)
                        {
                            // The record's litres per day are mapped to a milk index by
                            // RegraRebanhoLactantes. A herd without milk control sets the index to
                            // null, which blocks the feed suggestion.
                            indiceProdutLeite = rebanhoLeiteiro.controleLeiteiro == true
                                                    ? RegraRebanhoLactantes.recuperaIndiceProdutLeite(partoAnimal.LitrosLeiteDia)
                                                    : null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The loaded animal. It supplies the title of a new diet when no group is set.
        /// </summary>
        private AnimalRebanhoLeiteiro animalRebanhoLeiteiro { get; set; }

        #endregion

        #region Repository Estrangeira

        /// <summary>
        /// Repository accessors, each read again from its singleton Instance on every access.
        /// </summary>
        private PartoAnimalRebanhoLeiteiroRepository partoAnimalRebanhoLeiteiroDAO => PartoAnimalRebanhoLeiteiroRepository.Instance;

        private IProdutoRepository produtoDAO => ProdutoRepository.Instance;
        /// <summary>
        /// Silage products offered by the picker. The list is reloaded on every click.
        /// </summary>
        private List<Produto> listProdutoSilagem { get; set; }
        /// <summary>
        /// The chosen silage product. While it is non-null, AssociaValoresCampos requires a silage
        /// consumption, the stock handler stamps stock dates, and OnActivityResult reloads its
        /// stock. It is set by the picker or by PreencheTela and cleared by the picker's clear
        /// action.
        /// </summary>
        private Produto produtoSilagem { get; set; }
        /// <summary>
        /// Derived from the silage consumption by RegraDietaRebanhoLeiteiro. Together with the milk
        /// and pasture indices it keys the feed suggestion, and alone it gates the feed picker's
        /// configuration lookup.
        /// </summary>
        private IndiceProdutSilagem indiceProdutSilagem { get; set; }
        /// <summary>
        /// Loaded by the inspection setter for the current year. The feed suggestion needs it to be
        /// non-null.
        /// </summary>
        private IndiceProdutPastagem indiceProdutPastagem { get; set; }
        /// <summary>
        /// Loaded by the group or animal setter. It stays null for herds without milk control, and
        /// the feed suggestion then does not run.
        /// </summary>
        private IndiceProdutLeite indiceProdutLeite { get; set; }

        /// <summary>
        /// The chosen feed product. The silage consumption handler may set it from a suggestion.
        /// The feed picker and PreencheTela may also set it directly.
        /// </summary>
        private Produto produtoRacao { get; set; }
        private List<Produto> listProdutoRacao { get; set; }

        /// <summary>
        /// The chosen hay product. Unlike feed and silage, its consumption may be left empty on
        /// save.
        /// </summary>
        private Produto produtoFeno { get; set; }
        private List<Produto> listProdutoFeno { get; set; }

        /// <summary>
        /// The chosen haylage product, handled the same way as hay.
        /// </summary>
        private Produto produtoPreSecado { get; set; }
        private List<Produto> listProdutoPreSecado { get; set; }

        #endregion

        #region FormElements

        /// <summary>
        /// Each view property calls FindViewById on every read and keeps no reference. It works
        /// only after SetContentView and returns the view from the current layout.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.formulario);
        private TextView ovTXT_Titulo => FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
        private CustomFormEditText ovTXT_Ano => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Ano);
        private CustomFormEditText ovTXT_ProdutoSilagem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutoSilagem);
        private CustomFormEditText ovTXT_ConsumoSilagem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem);
        private TextView ovTXT_IndiceConsumoSilagem => FindViewById<TextView>(Resource.Id.ovTXT_IndiceConsumoSilagem);
        private CustomFormEditText ovTXT_SilagemEstoquePropriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SilagemEstoquePropriedade);
        private CustomFormEditText ovTXT_SilagemDataEstoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SilagemDataEstoque);
        private CustomFormEditText ovTXT_SilagemEstoqueFuturoPropriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SilagemEstoqueFuturoPropriedade);
        private CustomFormEditText ovTXT_SilagemDataEstoqueFuturo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SilagemDataEstoqueFuturo);
        private CustomFormEditText ovTXT_ProdutoRacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutoRacao);
        private CustomFormEditText ovTXT_ConsumoRacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao);
        private CustomFormEditText ovTXT_RacaoEstoquePropriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_RacaoEstoquePropriedade);
        private CustomFormEditText ovTXT_RacaoDataEstoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_RacaoDataEstoque);
        private CustomFormEditText ovTXT_ProdutoFeno => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutoFeno);
        private CustomFormEditText ovTXT_ConsumoFeno => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno);
        private CustomFormEditText ovTXT_FenoEstoquePropriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FenoEstoquePropriedade);
        private CustomFormEditText ovTXT_FenoDataEstoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FenoDataEstoque);
        private CustomFormEditText ovTXT_ProdutoPreSecado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutoPreSecado);
        private CustomFormEditText ovTXT_ConsumoPreSecado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado);
        private CustomFormEditText ovTXT_PreSecadoEstoquePropriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PreSecadoEstoquePropriedade);
        private CustomFormEditText ovTXT_PreSecadoDataEstoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PreSecadoDataEstoque);
        private HorizontalScrollView HorizontalScroll => FindViewById<HorizontalScrollView>(Resource.Id.HorizontalScroll);

        #region Mês

        /// <summary>
        /// Twelve monthly consumption fields per product. Field MesN maps to the diet's _MESN value
        /// in both PreencheTela and AssociaValoresCampos, and PreencheTela also clears them for a
        /// new diet. Adding a month or a product means changing all three lists.
        /// </summary>
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes1 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes1);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes2 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes2);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes3 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes3);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes4 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes4);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes5 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes5);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes6 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes6);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes7 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes7);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes8 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes8);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes9 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes9);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes10 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes10);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes11 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes11);
        private CustomFormEditText ovTXT_ConsumoSilagem_Mes12 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoSilagem_Mes12);

        private CustomFormEditText ovTXT_ConsumoRacao_Mes1 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes1);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes2 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes2);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes3 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes3);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes4 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes4);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes5 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes5);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes6 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes6);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes7 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes7);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes8 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes8);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes9 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes9);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes10 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes10);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes11 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes11);
        private CustomFormEditText ovTXT_ConsumoRacao_Mes12 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoRacao_Mes12);

        private CustomFormEditText ovTXT_ConsumoFeno_Mes1 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes1);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes2 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes2);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes3 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes3);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes4 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes4);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes5 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes5);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes6 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes6);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes7 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes7);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes8 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes8);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes9 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes9);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes10 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes10);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes11 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes11);
        private CustomFormEditText ovTXT_ConsumoFeno_Mes12 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoFeno_Mes12);

        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes1 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes1);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes2 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes2);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes3 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes3);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes4 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes4);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes5 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes5);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes6 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes6);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes7 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes7);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes8 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes8);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes9 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes9);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes10 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes10);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes11 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes11);
        private CustomFormEditText ovTXT_ConsumoPreSecado_Mes12 => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ConsumoPreSecado_Mes12);

        #endregion

        #region Lista Pastagem Manual

        /// <summary>
        /// Controls for the manual pasture list: the add button, the list itself and the view shown
        /// when the list is empty.
        /// </summary>
        private TextView ovTXT_AddPastagemManual => FindViewById<TextView>(Resource.Id.ovTXT_AddPastagemManual);
        private ListView ovLV_PastagemManual => FindViewById<ListView>(Resource.Id.ovLV_PastagemManual);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmptyList);

        #endregion


        #endregion

        /// <summary>
        /// A field initializer, so it runs when the activity object is constructed, before
        /// OnCreate, and reads the static RegraAtendimento.atendimento as it is at that moment.
        /// Later changes to that static are not seen by this screen. It controls the menu items and
        /// the validation setup.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);


        /// <summary>
        /// Passes the title string resource to the CRMActivity base, together with an empty string
        /// and two false flags whose effect the base decides.
        /// </summary>
        public DietaRebanhoLeiteiroActivity() : base(Resource.String.btnTituloDietaRebanhoLeiteiroActivity, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // Base setup runs first, before this activity reads any extra or view.
                base.OnCreate(bundle);
                // When the activity is closing, setup stops before the layout is set, so no view
                // property below may be read on that path.
                if (FechandoActivity())
                    return;

                // The layout must be set before any view property below is read, since each one
                // calls FindViewById on it.
                SetContentView(Resource.Layout.dieta_rebanho_leiteiro_activity);

                HorizontalScroll.SmoothScrollingEnabled = true;

                // Start from an empty diet. Intent extras below may replace it with a stored one,
                // so the extras are read in a fixed order: diet, inspection, herd, lactating
                // group, animal.
                dietaRebanhoLeiteiro = new DietaRebanhoLeiteiro();
                // Extras arrive as strings. Convert.ToInt64 throws on text that is not a number.
                // The catch below reports it, and the screen stays set up only up to that point.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDDietaRebanhoLeiteiro")))
                {
                    dietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDDietaRebanhoLeiteiro")));
                    // An ID with no stored diet falls back to a new diet, so the screen opens as a
                    // new record.
                    if (dietaRebanhoLeiteiro == null)
                    {
                        dietaRebanhoLeiteiro = new DietaRebanhoLeiteiro();
                    }
                    else
                    {
                        // Set the herd before the group and the animal. Their setters only fill
                        // the herd when it is still null, and they compute the milk index from the
                        // loaded herd.
                        IDRebanhoLeiteiro = dietaRebanhoLeiteiro.IDRebanhoLeiteiro;
                        IDRebanhoLactantes = dietaRebanhoLeiteiro.IDRebanhoLactantes;
                        IDAnimalRebanhoLeiteiro = dietaRebanhoLeiteiro.IDAnimalRebanhoLeiteiro;
                    }
                }

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    // The inspection setter also loads the pasture index for the inspection's
                    // partner and the current year. It runs only when the matching service record
                    // exists.
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                }

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLeiteiro")))
                {
                    // Assigning the herd ID also fills the inspection ID from the herd when the
                    // inspection is still unset.
                    IDRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLeiteiro"));
                    // The setter has just stored the converted value, so .Value is set here. The
                    // diet gets this herd even when it was loaded from storage, and the herd extra
                    // replaces the diet's stored herd link.
                    dietaRebanhoLeiteiro.IDRebanhoLeiteiro = IDRebanhoLeiteiro.Value;
                }

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLactantes")))
                {
                    // Runs the group setter. The setter may fill the herd and inspection and
                    // compute the milk index before the diet lookup below. Example: with only
                    // IDRebanhoLactantes 7 passed, it loads group 7, its herd, the herd's
                    // inspection and pasture index, and the milk index. A stored diet for group 7
                    // then replaces the new one.
                    IDRebanhoLactantes = Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLactantes"));
                    // A lactating group keeps at most one diet here. If one is found (ID not null
                    // and not zero), it replaces the diet built so far, so the screen edits it
                    // instead of creating a duplicate.
                    var idDieta = dietaRebanhoLeiteiroDAO.GetIdDietaPorIdLactantes(IDRebanhoLactantes.Value);
                    if (idDieta != null && idDieta != 0)
                    {
                        // The stored diet replaces the diet built from the earlier extras,
                        // including one loaded from IDDietaRebanhoLeiteiro.
                        dietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.GetPorID(idDieta.Value);
                    }
                    // Link the group only when the loaded diet has none, so an existing link is
                    // never overwritten.
                    if (dietaRebanhoLeiteiro.IDRebanhoLactantes == null)
                    {
                        // The in-memory diet now points at the group that opened the screen. The
                        // link is written to storage only on save.
                        dietaRebanhoLeiteiro.IDRebanhoLactantes = IDRebanhoLactantes;
                    }
                }

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro")))
                {
                    // Runs the animal setter. It may fill the herd and inspection and compute the
                    // milk index from the animal's first parto record.
                    IDAnimalRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro"));
                    // Same rule as for the lactating group: an animal that already has a diet
                    // reopens that diet.
                    var idDieta = dietaRebanhoLeiteiroDAO.GetIdDietaPorIdAnimalRebanhoLeiteiro(IDAnimalRebanhoLeiteiro.Value);
                    if (idDieta != null && idDieta != 0)
                    {
                        dietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.GetPorID(idDieta.Value);
                    }
                    if (dietaRebanhoLeiteiro.IDAnimalRebanhoLeiteiro == null)
                    {
                        // The in-memory diet now points at the animal. The link is written to
                        // storage only on save.
                        dietaRebanhoLeiteiro.IDAnimalRebanhoLeiteiro = IDAnimalRebanhoLeiteiro;
                    }
                }

                //Inicializar campos pastagem manual
                ovLV_PastagemManual.EmptyView = ovEmpty;

                // The add control shows an icon glyph from the font set on the next line, in a
                // fixed colour and at 11 scale-independent pixels.
                ovTXT_AddPastagemManual.Text = FAUtil.GetCheatSheet("plus-square");
                ovTXT_AddPastagemManual.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovTXT_AddPastagemManual.SetTextColor(Color.ParseColor("#4f853d"));
                ovTXT_AddPastagemManual.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);

                // Lets the pasture list scroll by itself inside the outer scroll view (see
                // OnTouch).
                ovLV_PastagemManual.SetOnTouchListener(this);

                // Fill the screen before validation is prepared, so FormElements reflects the
                // filled form. Handlers are attached afterwards, so filling the fields does not
                // fire them.
                PreencheTela();

                // Built from the form layout once PreencheTela has started. It is passed to
                // PrepareValidation here and to Validate in AssociaValoresCampos on each save.
                // OnActivityResult rebuilds it.
                FormElements = el.ItensMenu(formulario);
                // When retroactive editing is not allowed, the second argument is true. The exact
                // effect is decided by PrepareValidation.
                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true);

                // AfterTextChanged recomputes the silage index and may overwrite the suggested
                // feed and dose.
                ovTXT_ConsumoSilagem.AfterTextChanged += ovTXT_ConsumoSilagem_AfterTextChanged;

                // Product fields open pickers on click. The stock fields' TextChanged handlers
                // also fire when code writes their text, as the pickers, PreencheTela and
                // OnActivityResult do. Those writes therefore stamp or clear stock dates as well.
                ovTXT_ProdutoSilagem.Click += ovTXT_ProdutoSilagem_Click;
                // Switches whether the future stock date is required, depending on whether a
                // future stock is typed.
                ovTXT_SilagemEstoqueFuturoPropriedade.TextChanged += OvTXT_SilagemEstoqueFuturoPropriedade_TextChanged;
                ovTXT_SilagemEstoquePropriedade.TextChanged += OvTXT_SilagemEstoquePropriedade_TextChanged;

                ovTXT_ProdutoRacao.Click += ovTXT_ProdutoRacao_Click;
                ovTXT_RacaoEstoquePropriedade.TextChanged += OvTXT_RacaoEstoquePropriedade_TextChanged;

                ovTXT_ProdutoFeno.Click += ovTXT_ProdutoFeno_Click;
                ovTXT_FenoEstoquePropriedade.TextChanged += OvTXT_FenoEstoquePropriedade_TextChanged;

                ovTXT_ProdutoPreSecado.Click += ovTXT_ProdutoPreSecado_Click;
                ovTXT_PreSecadoEstoquePropriedade.TextChanged += OvTXT_PreSecadoEstoquePropriedade_TextChanged;

                //Eventos ações pastagem manual
                ovTXT_AddPastagemManual.Click += OvTXT_AddPastagemManual;
                // Tapping an entry saves the diet and then opens that entry.
                ovLV_PastagemManual.ItemClick += OvLV_PastagemManual_ItemClick;
            }
            catch (Exception exp)
            {
                // Any failure during creation is reported and shown, but the activity is not
                // closed.
                DCUtils.EnviaInsights(exp);
                // Sends the exception to DCUtils.EnviaInsights first, then shows its message in a
                // dialog.
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {exp.Message}");
            }
        }

        /// <summary>
        /// Typing a stock for a chosen product stamps today's date. Clearing the stock also clears
        /// the date. With no product chosen, a typed stock leaves the date unchanged.
        /// </summary>
        private void OvTXT_PreSecadoEstoquePropriedade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ovTXT_PreSecadoEstoquePropriedade.Text) && produtoPreSecado != null)
            {
                // Today's date in the device's short date format. AssociaValoresCampos later reads
                // this text back with ParseDateTime.
                ovTXT_PreSecadoDataEstoque.Text = DateTime.Today.ToShortDateString();
            }
            else if (string.IsNullOrEmpty(ovTXT_PreSecadoEstoquePropriedade.Text) && !string.IsNullOrEmpty(ovTXT_PreSecadoDataEstoque.Text))
            {
                ovTXT_PreSecadoDataEstoque.Text = null;
            }
        }

        /// <summary>
        /// Same rule as the haylage handler, applied to hay. A typed stock with a chosen hay
        /// product stamps today's date, and an empty stock clears a filled date.
        /// </summary>
        private void OvTXT_FenoEstoquePropriedade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ovTXT_FenoEstoquePropriedade.Text) && produtoFeno != null)
            {
                ovTXT_FenoDataEstoque.Text = DateTime.Today.ToShortDateString();
            }
            else if (string.IsNullOrEmpty(ovTXT_FenoEstoquePropriedade.Text) && !string.IsNullOrEmpty(ovTXT_FenoDataEstoque.Text))
            {
                ovTXT_FenoDataEstoque.Text = null;
            }
        }

        /// <summary>
        /// Same rule, applied to feed. Example: with a feed product chosen, typing 3 into the stock
        /// stamps today's date, and deleting it back to empty clears the date again.
        /// </summary>
        private void OvTXT_RacaoEstoquePropriedade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ovTXT_RacaoEstoquePropriedade.Text) && produtoRacao != null)
            {
                ovTXT_RacaoDataEstoque.Text = DateTime.Today.ToShortDateString();
            }
            else if (string.IsNullOrEmpty(ovTXT_RacaoEstoquePropriedade.Text) && !string.IsNullOrEmpty(ovTXT_RacaoDataEstoque.Text))
            {
                ovTXT_RacaoDataEstoque.Text = null;
            }
        }

        /// <summary>
        /// Same rule, applied to silage. When the picker loads a stored stock, it writes the stock
        /// first, which stamps today's date here. It then writes the stored date over it, so the
        /// stored date is what remains.
        /// </summary>
        private void OvTXT_SilagemEstoquePropriedade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ovTXT_SilagemEstoquePropriedade.Text) && produtoSilagem != null)
            {
                ovTXT_SilagemDataEstoque.Text = DateTime.Today.ToShortDateString();
            }
            else if (string.IsNullOrEmpty(ovTXT_SilagemEstoquePropriedade.Text) && !string.IsNullOrEmpty(ovTXT_SilagemDataEstoque.Text))
            {
                ovTXT_SilagemDataEstoque.Text = null;
            }
        }

        /// <summary>
        /// A future silage stock makes its date required, and an empty one makes it optional.
        /// Validation is prepared again so the new rule applies on the next Validate.
        /// </summary>
        private void OvTXT_SilagemEstoqueFuturoPropriedade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_SilagemEstoqueFuturoPropriedade.Text))
            {
                ovTXT_SilagemDataEstoqueFuturo.attr_isRequired = false;
            }
            else
            {
                ovTXT_SilagemDataEstoqueFuturo.attr_isRequired = true;
            }

            // The second argument is false here, while OnCreate passes the negated
            // retroactive-edit permission. The third argument is true in both calls.
            fv.PrepareValidation(FormElements, false, true);
        }

        /// <summary>
        /// Builds the manual pasture list. A diet with ID -1 is treated as not yet saved and gets
        /// an empty list without querying.
        /// </summary>
        private void PreencheListPastagemManual()
        {
            // A fresh list on each call, so a diet with ID -1 ends with an empty list instead of
            // entries left over from an earlier diet.
            listpastagemManualDieta = new List<CRM.Entidades.entidades.DietaPastagemManual>();
            if (dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro != -1)
            {
                // The business object is built with two null arguments, as at every other
                // business-object call in this class.
                var _pastagemManualBO = new CRM.Regras.regras.DietaPastagemManualBO(null, null);

                listpastagemManualDieta = _pastagemManualBO.GetListDietaPastagemManualPorIdDieta(dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro);
            }

            // If the query returns null, the adapter and the empty view keep their previous state.
            if (listpastagemManualDieta != null)
            {
                // The activity is passed twice to the adapter. The activity implements the
                // adapter's EventListener through onEvent, which reloads this list.
                IListAdapter adapter = new RebanhoPastagemManualDietaListenerAdapter(this, listpastagemManualDieta, this);

                // Lists of more than 40 entries are wrapped in the endless adapter so they load in
                // steps.
                if (listpastagemManualDieta.Count > 40)
                {
                    adapter = new global::com.pelnedex.crm.adapters.endless.InfinitoAdapterAsync<CRM.Entidades.entidades.DietaPastagemManual>(adapter);
                }
                // The adapter and the empty view are set inside RunOnUiThread.
                RunOnUiThread(() =>
                {
                    ovLV_PastagemManual.Adapter = adapter;
                    // The empty view shows only when an adapter is set and it has no items.
                    ovEmpty.Visibility = ovLV_PastagemManual.Adapter == null || ovLV_PastagemManual.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });

                // Runs after the adapter is queued, so the list is sized to its content and not
                // clipped by the scroll view.
                DroidUtils.ExpandListViewPastagemManualDieta(ovLV_PastagemManual); //Necessário para corrigir o tamanho da listview no scrollview
            }
        }

        /// <summary>
        /// The diet is saved before the entry is opened. The child screen opens only if the save
        /// succeeded, so it never refers to unsaved data.
        /// </summary>
        private void OvLV_PastagemManual_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The entry is read by position before the save, from the list built last. The adapter
            // was built from that same list.
            var _pastagem = listpastagemManualDieta[e.Position];

            RunOnUiThread(async () =>
            {
                if (await SalvarOuAtualizar())
                {
                    var it = new Intent(this, typeof(RebanhoPastagemManualDietaActivity));
                    // Nullable ToString gives an empty string when the inspection ID is null. The
                    // child screen receives every ID as text.
                    it.PutExtra("IDVISTORIA", _IDVistoriaRebanhoLeiteiro.ToString());
                    it.PutExtra("IDDIETAPASTAGEMMANUAL", _pastagem.IdDietaPastagemManual.ToString());
                    // Request code 0. The child's result comes back through OnActivityResult.
                    DroidUtils.AbreActivity(it, 0);
                }
            });
        }

        /// <summary>
        /// An empty consumption clears the silage index. Any other text is parsed, with unparsable
        /// text read as zero, and mapped to an index through the rules class.
        /// </summary>
        private void ovTXT_ConsumoSilagem_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_ConsumoSilagem.Text))
            {
                // Clearing the consumption also clears the index. The suggestion block below is
                // then skipped, and the feed fields are left untouched.
                indiceProdutSilagem = null;
                ovTXT_IndiceConsumoSilagem.Text = "";
            }
            else
            {
                var consumo = ovTXT_ConsumoSilagem.Text.ToDecimal().GetValueOrDefault();
                indiceProdutSilagem = RegraDietaRebanhoLeiteiro.recuperaIndiceConsumoSilagem(consumo);
                // When no index matches the consumption, the label is blank and the suggestion
                // below is skipped.
                ovTXT_IndiceConsumoSilagem.Text = indiceProdutSilagem?.Descricao;
            }

            // Feed and dose are suggested only when the silage, milk and pasture indices all
            // exist. The milk index exists only for herds with milk control. A null result clears
            // the feed fields. A non-null result with a null product keeps the previous product
            // text but still rewrites the dose.
            if (indiceProdutSilagem != null && indiceProdutLeite != null && indiceProdutPastagem != null)
            {
                // rebanhoLeiteiro must be loaded here. It is set whenever a herd, group or animal
                // ID was resolved.
                var retorno = RegraDietaRebanhoLeiteiro.recuperaRacaoEDosagem(rebanhoLeiteiro.IDCategoriaAnimal, indiceProdutSilagem.IDIndiceProdutSilagem, indiceProdutLeite.IDIndiceProdutLeite, indiceProdutPastagem.IDIndiceProdutPastagem);
                // Example: a suggestion of product P with dose 4 sets produtoRacao to P, the feed
                // label to P's description and the feed consumption to 4 as formatted by ToNumero.
                if (retorno != null)
                {
                    produtoRacao = retorno.Item1;
                    if (produtoRacao != null)
                    {
                        ovTXT_ProdutoRacao.Text = produtoRacao.descricao;
                    }

                    // Item2 is the suggested dose. A null dose blanks the feed consumption field.
                    var consumoRacao = retorno.Item2;
                    ovTXT_ConsumoRacao.Text = consumoRacao.HasValue ? consumoRacao.Value.ToNumero() : "";
                }
                else
                {
                    // With no suggestion, the feed choice is dropped entirely, and the next save
                    // stores no feed product.
                    produtoRacao = null;
                    ovTXT_ProdutoRacao.Text = "";
                    ovTXT_ConsumoRacao.Text = "";
                }
            }
        }

        /// <summary>
        /// The list holds silage products with stock for this inspection. Picking one loads its
        /// saved stock. Clearing the selection wipes consumption, index, stocks and dates.
        /// </summary>
        private async void ovTXT_ProdutoSilagem_Click(object sender, EventArgs e)
        {
            // Awaits the silage products that have stock for this inspection before the picker
            // opens. It needs _IDVistoriaRebanhoLeiteiro to be set.
            listProdutoSilagem = await DroidUtils.ExecuteTask(() => produtoDAO.GetProdutoSilagemComEstoque(_IDVistoriaRebanhoLeiteiro.Value));
            // The picker gets a title, the product list, the clicked view and a selection
            // callback. The last argument is the clear callback, and the two arguments before it
            // are passed as given.
            abreSeletorPopupComResumoEstoque(Resource.String.msgSelecioneSilagem, listProdutoSilagem, sender, async (s1, e1) =>
            {
                // The chosen row is read from the list's own adapter at the tapped position and
                // cast to Produto.
                var aItem = e1.Parent.GetItemAtPosition(e1.Position);
                produtoSilagem = ObjectTypeHelper.Cast<Produto>(aItem);
                ovTXT_ProdutoSilagem.Text = produtoSilagem.descricao;
                // The index is cleared because it belongs to the previous product's consumption.
                // It is recomputed only when the consumption text changes.
                ovTXT_IndiceConsumoSilagem.Text = "";

                // The stored stock for this inspection and product. It is awaited only after the
                // label has been updated.
                var vistoriaSilagemEstoqueEstoque = await new CRM.Regras.regras.VistoriaSilagemEstoqueBO(null, null).GetPorIdVistoriaEIDProdutoSilagemAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoSilagem.idProduto);

                if (vistoriaSilagemEstoqueEstoque != null)
                {
                    ovTXT_SilagemEstoquePropriedade.Text = vistoriaSilagemEstoqueEstoque.Estoque.ToNumero();
                    // Both future values are optional. A null future stock or future date writes
                    // null into its field.
                    ovTXT_SilagemEstoqueFuturoPropriedade.Text = vistoriaSilagemEstoqueEstoque.EstoqueFuturo?.ToNumero();
                    ovTXT_SilagemDataEstoque.Text = vistoriaSilagemEstoqueEstoque.DataEstoque.ToShortDateString();
                    ovTXT_SilagemDataEstoqueFuturo.Text = vistoriaSilagemEstoqueEstoque.DataEstoqueFuturo?.ToShortDateString(); ;
                }
                else
                {
                    // With no stored stock, the current stock date is left as it is. The stock
                    // text change handler clears it once the stock becomes empty.
                    ovTXT_SilagemEstoquePropriedade.Text = null;
                    ovTXT_SilagemEstoqueFuturoPropriedade.Text = null;
                    ovTXT_SilagemDataEstoqueFuturo.Text = null;
                }
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // Clearing the consumption fires its AfterTextChanged handler, which nulls the
                // silage index, so no feed suggestion follows.
                produtoSilagem = null;
                ovTXT_IndiceConsumoSilagem.Text = "";
                ovTXT_ConsumoSilagem.Text = null;
                // Clearing the stock fires the stock handler, which also clears its date. The next
                // lines then clear the dates once more.
                ovTXT_SilagemEstoquePropriedade.Text = null;
                ovTXT_SilagemEstoqueFuturoPropriedade.Text = null;
                ovTXT_SilagemDataEstoque.Text = null;
                ovTXT_SilagemDataEstoqueFuturo.Text = null;
            });
        }

        /// <summary>
        /// Before the picker opens, feed products that appear in the diet configuration for this
        /// category and these indices are flagged for highlighting. This happens only when a silage
        /// index exists.
        /// </summary>
        private async void ovTXT_ProdutoRacao_Click(object sender, EventArgs e)
        {
            // Feed products that have stock for this inspection, loaded again on every click.
            listProdutoRacao = await DroidUtils.ExecuteTask(() => produtoDAO.GetProdutoRacaoComEstoque(_IDVistoriaRebanhoLeiteiro.Value));

            //Verificando no banco as rações sugeridas
            var confDietas = new List<ConfDietaRebanhoLeiteiro>();
            // confDietas starts as an empty, non-null list. With no silage index it stays empty,
            // so the selection callback takes its configuration branch, finds no match and keeps
            // the typed consumption.
            if (indiceProdutSilagem != null)
            {
                // Every lactating group of the loaded herd. This needs rebanhoLeiteiro to be
                // loaded.
                var lactantes = await RebanhoLactantesRepository.Instance.GetPorIDRebanhoLeiteiroAsync(rebanhoLeiteiro.IDRebanhoLeiteiro);
                // This local pasture index list shadows the field. It holds every pasture index
                // for the herd's inspection, not just the one loaded for the current year.
                var indiceProdutPastagem = await PastagemProdutoRepository.Instance.recuperaIndiceProdutPastagem(rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);

                // ID lists for the configuration lookup. Duplicates are kept: two groups with the
                // same milk index add that index ID twice.
                var listIDIndiceProdutLeite = new List<long?>();
                var listIDIndiceProdutPastagem = new List<long?>();
                // Milk indices are collected for every lactating group in the herd, and only for
                // herds with milk control.
                foreach (var lactante in lactantes)
                {
                    // Same rule as the group setter: no milk control gives no index, and a group
                    // without an index adds nothing.
                    var indiceProdutLeite = rebanhoLeiteiro.controleLeiteiro == true
                                                        ? RegraRebanhoLactantes.recuperaIndiceProdutLeite(lactante.LitrosLeiteDia)
                                                        : null;
                    if (indiceProdutLeite != null)
                    {
                        listIDIndiceProdutLeite.Add(indiceProdutLeite.IDIndiceProdutLeite);
                    }
                }

                // Every pasture index of the herd's inspection is collected, not only the index
                // for the current year.
                foreach (var item in indiceProdutPastagem)
                {
                    listIDIndiceProdutPastagem.Add(item.IDIndiceProdutPastagem);
                }

                // The configuration rows are looked up by herd category, the current silage index
                // and the collected milk and pasture index IDs.
                confDietas = await RegraDietaRebanhoLeiteiro.recuperaDadosConfDieta(rebanhoLeiteiro.IDCategoriaAnimal, indiceProdutSilagem.IDIndiceProdutSilagem, listIDIndiceProdutLeite, listIDIndiceProdutPastagem);

                if (confDietas != null)
                {
                    // The flag is only ever set to true in this class, and only on the products
                    // just loaded.
                    foreach (var item in listProdutoRacao)
                    {
                        // A product is highlighted when any configuration row carries its ID.
                        if (confDietas.Select(x => x).Where(x => x.IDProduto == item.idProduto).FirstOrDefault() != null)
                        {
                            item.destacar = true;
                        }
                    }
                }
            }

            abreSeletorPopupComResumoEstoque(Resource.String.msgSelecioneRacao, listProdutoRacao, sender, async (s1, e1) =>
            {
                var aItem = e1.Parent.GetItemAtPosition(e1.Position);
                // The chosen feed replaces any product set earlier by the silage suggestion.
                produtoRacao = ObjectTypeHelper.Cast<Produto>(aItem);
                ovTXT_ProdutoRacao.Text = produtoRacao.descricao;

                //Pegando o valor da dosagem com o id da ração selecionado
                var listDosagens = new List<long>();
                // The configured dose is filled only when the chosen feed is in the configuration.
                // If the configuration exists but lacks this feed, the consumption typed earlier
                // is kept. With no configuration at all, consumption is cleared.
                if (confDietas != null)
                {
                    // Collects the product ID of every configuration row so the chosen feed can be
                    // checked against them.
                    listDosagens.AddRange(confDietas.Select(x => x.IDProduto));
                    //Verificando se o id da ração selecionada contem na lista de dosagens
                    if (listDosagens.Contains(produtoRacao.idProduto))
                    {
                        // If several configuration rows match the feed, the first one's dose is
                        // used.
                        var dosagem = confDietas.Where(x => x.IDProduto == produtoRacao.idProduto).Select(y => y.Dosagem).FirstOrDefault();
                        // ToNumero formats the configured dose. A matching row without a dose
                        // blanks the consumption.
                        ovTXT_ConsumoRacao.Text = dosagem.HasValue ? dosagem.Value.ToNumero() : "";
                    }
                }
                else
                {
                    // This runs only when recuperaDadosConfDieta returned null.
                    ovTXT_ConsumoRacao.Text = "";
                }

                // The stored feed stock for this inspection and product.
                var vistoriaRacaoEstoque = await new CRM.Regras.regras.VistoriaRacaoEstoqueBO(null, null).GetPorIdVistoriaIDProdutoRacaoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoRacao.idProduto);
                if (vistoriaRacaoEstoque != null)
                {
                    // When the stock handler is attached, writing the stock stamps today's date.
                    // The stored date written on the next line then replaces it.
                    ovTXT_RacaoEstoquePropriedade.Text = vistoriaRacaoEstoque.Estoque.ToNumero();
                    ovTXT_RacaoDataEstoque.Text = vistoriaRacaoEstoque.DataEstoque.ToShortDateString();
                }
                else
                {
                    // Only the stock is emptied here. The date is cleared by the stock text change
                    // handler.
                    ovTXT_RacaoEstoquePropriedade.Text = string.Empty;
                }
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // Clearing the selection drops the feed product, its consumption, its stock and
                // its date.
                produtoRacao = null;
                ovTXT_ConsumoRacao.Text = "";
                ovTXT_RacaoEstoquePropriedade.Text = null;
                ovTXT_RacaoDataEstoque.Text = null;
            });
        }

        private async void ovTXT_ProdutoFeno_Click(object sender, EventArgs e)
        {
            // Hay products that have stock for this inspection, loaded again on every click.
            listProdutoFeno = await DroidUtils.ExecuteTask(() => produtoDAO.GetProdutoFenoComEstoque(_IDVistoriaRebanhoLeiteiro.Value));
            abreSeletorPopupComResumoEstoque(Resource.String.msgSelecioneFeno, listProdutoFeno, sender, async (s1, e1) =>
            {
                var aItem = e1.Parent.GetItemAtPosition(e1.Position);
                produtoFeno = ObjectTypeHelper.Cast<Produto>(aItem);
                ovTXT_ProdutoFeno.Text = produtoFeno.descricao;
                // Choosing a hay product resets its consumption, which has no suggestion rule.
                ovTXT_ConsumoFeno.Text = "";

                // The stored hay stock for this inspection and product.
                var vistoriaFenoEstoque = await new CRM.Regras.regras.VistoriaFenoEstoqueBO(null, null).GetPorIDVistoriaIDProdutoFenoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoFeno.idProduto);
                if (vistoriaFenoEstoque != null)
                {
                    ovTXT_FenoEstoquePropriedade.Text = vistoriaFenoEstoque.Estoque.ToNumero();
                    ovTXT_FenoDataEstoque.Text = vistoriaFenoEstoque.DataEstoque.ToShortDateString();
                }
                else
                {
                    // An empty stock fires the stock handler, which clears the hay date.
                    ovTXT_FenoEstoquePropriedade.Text = string.Empty;
                }
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // Clearing the selection drops the hay product, its consumption, its stock and its
                // date.
                produtoFeno = null;
                ovTXT_ConsumoFeno.Text = "";
                ovTXT_FenoEstoquePropriedade.Text = null;
                ovTXT_FenoDataEstoque.Text = null;
            });
        }

        private async void ovTXT_ProdutoPreSecado_Click(object sender, EventArgs e)
        {
            // Haylage products that have stock for this inspection, loaded again on every click.
            listProdutoPreSecado = await DroidUtils.ExecuteTask(() => produtoDAO.GetProdutoPreSecadoComEstoque(_IDVistoriaRebanhoLeiteiro.Value));
            abreSeletorPopupComResumoEstoque(Resource.String.msgSelecionePreSecado, listProdutoPreSecado, sender, async (s1, e1) =>
            {
                var aItem = e1.Parent.GetItemAtPosition(e1.Position);
                produtoPreSecado = ObjectTypeHelper.Cast<Produto>(aItem);
                ovTXT_ProdutoPreSecado.Text = produtoPreSecado.descricao;
                // Choosing a haylage product resets its consumption. Its stock lookup uses the
                // inspection property, not the backing field.
                ovTXT_ConsumoPreSecado.Text = "";

                // The stored haylage stock for this inspection and product.
                var vistoriaPreSecadoEstoque = await new CRM.Regras.regras.VistoriaPreSecadoEstoqueBO(null, null).GetPorIdVistoriaIDProdutoPreSecadoAsync(IDVistoriaRebanhoLeiteiro.Value, produtoPreSecado.idProduto);

                if (vistoriaPreSecadoEstoque != null)
                {
                    ovTXT_PreSecadoEstoquePropriedade.Text = vistoriaPreSecadoEstoque.Estoque.ToNumero();
                    ovTXT_PreSecadoDataEstoque.Text = vistoriaPreSecadoEstoque.DataEstoque.ToShortDateString();
                }
                else
                {
                    // An empty stock fires the stock handler, which clears the haylage date.
                    ovTXT_PreSecadoEstoquePropriedade.Text = string.Empty;
                }
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // Clearing the selection drops the haylage product, its consumption, its stock and
                // its date.
                produtoPreSecado = null;
                ovTXT_ConsumoPreSecado.Text = "";
                ovTXT_PreSecadoEstoquePropriedade.Text = null;
                ovTXT_PreSecadoDataEstoque.Text = null;
            });
        }

        /// <summary>
        /// FormElements is rebuilt because a child screen may have changed the form. Ok reloads the
        /// whole screen from the diet. Canceled, which also happens after the stock view, only
        /// reloads stocks for the products already chosen, so typed consumption is kept.
        /// </summary>
        protected async override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            FormElements = el.ItensMenu(formulario);

            if (resultCode == Result.Ok)
            {
                // A full refill from the in-memory diet. The save that ran before the child screen
                // opened has already copied the form into it, and the pasture list is reloaded
                // from storage.
                PreencheTela();
            }
            else if (resultCode == Result.Canceled)
            {
                //Produto silagem
                if (produtoSilagem != null)
                {
                    // The stored silage stock is read again by inspection and product.
                    var vistoriaSilagemEstoqueEstoque = await new CRM.Regras.regras.VistoriaSilagemEstoqueBO(null, null).GetPorIdVistoriaEIDProdutoSilagemAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoSilagem.idProduto);
                    if (vistoriaSilagemEstoqueEstoque != null)
                    {
                        // The stock is written before the date, so any stamp of today from the
                        // stock handler is replaced by the stored date.
                        ovTXT_SilagemEstoquePropriedade.Text = vistoriaSilagemEstoqueEstoque.Estoque.ToNumero();
                        ovTXT_SilagemDataEstoque.Text = vistoriaSilagemEstoqueEstoque.DataEstoque.ToShortDateString();

                        // Future stock and its date are written only when stored, so values
                        // already on screen stay when the stored ones are null.
                        if (vistoriaSilagemEstoqueEstoque.EstoqueFuturo != null)
                        {
                            ovTXT_SilagemEstoqueFuturoPropriedade.Text = vistoriaSilagemEstoqueEstoque.EstoqueFuturo.ToNumero();
                        }

                        if (vistoriaSilagemEstoqueEstoque.DataEstoqueFuturo != null)
                        {
                            ovTXT_SilagemDataEstoqueFuturo.Text = vistoriaSilagemEstoqueEstoque.DataEstoqueFuturo.Value.ToShortDateString();
                        }
                    }
                    else
                    {
                        // With no stored stock, all four fields are cleared. Clearing the stock
                        // also fires its handler, which finds the date already empty.
                        ovTXT_SilagemDataEstoque.Text = null;
                        ovTXT_SilagemEstoquePropriedade.Text = null;
                        ovTXT_SilagemEstoqueFuturoPropriedade.Text = null;
                        ovTXT_SilagemDataEstoqueFuturo.Text = null;
                    }
                }

                //Produto racao
                if (produtoRacao != null)
                {
                    // Feed, hay and haylage repeat the same reload, with only the current stock
                    // and its date.
                    var vistoriaRacaoEstoque = await new CRM.Regras.regras.VistoriaRacaoEstoqueBO(null, null).GetPorIdVistoriaIDProdutoRacaoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoRacao.idProduto);
                    if (vistoriaRacaoEstoque != null)
                    {
                        ovTXT_RacaoEstoquePropriedade.Text = vistoriaRacaoEstoque.Estoque.ToNumero();
                        ovTXT_RacaoDataEstoque.Text = vistoriaRacaoEstoque.DataEstoque.ToShortDateString();
                    }
                    else
                    {
                        ovTXT_RacaoDataEstoque.Text = null;
                        ovTXT_RacaoEstoquePropriedade.Text = null;
                    }
                }

                //Produto feno
                if (produtoFeno != null)
                {
                    // The stored hay stock is read again for the chosen product.
                    var vistoriaFenoEstoque = await new CRM.Regras.regras.VistoriaFenoEstoqueBO(null, null).GetPorIDVistoriaIDProdutoFenoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoFeno.idProduto);
                    if (vistoriaFenoEstoque != null)
                    {
                        ovTXT_FenoEstoquePropriedade.Text = vistoriaFenoEstoque.Estoque.ToNumero();
                        ovTXT_FenoDataEstoque.Text = vistoriaFenoEstoque.DataEstoque.ToShortDateString();
                    }
                    else
                    {
                        ovTXT_FenoDataEstoque.Text = null;
                        ovTXT_FenoEstoquePropriedade.Text = null;
                    }
                }

                //Produto pré secado
                if (produtoPreSecado != null)
                {
                    // The stored haylage stock is read again for the chosen product.
                    var vistoriaPreSecadoEstoque = await new CRM.Regras.regras.VistoriaPreSecadoEstoqueBO(null, null).GetPorIdVistoriaIDProdutoPreSecadoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoPreSecado.idProduto);
                    if (vistoriaPreSecadoEstoque != null)
                    {
                        ovTXT_PreSecadoEstoquePropriedade.Text = vistoriaPreSecadoEstoque.Estoque.ToNumero();
                        ovTXT_PreSecadoDataEstoque.Text = vistoriaPreSecadoEstoque.DataEstoque.ToShortDateString();
                    }
                    else
                    {
                        ovTXT_PreSecadoDataEstoque.Text = null;
                        ovTXT_PreSecadoEstoquePropriedade.Text = null;
                    }
                }
            }

            // In this async void method, the base call runs only after the awaited lookups above
            // have finished.
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// The diet is saved first, so the new pasture entry gets a real diet ID and year, not -1.
        /// </summary>
        private void OvTXT_AddPastagemManual(object sender, EventArgs e)
        {
            RunOnUiThread(async () =>
            {
                if (await SalvarOuAtualizar())
                {
                    var it = new Intent(this, typeof(RebanhoPastagemManualDietaActivity));
                    // The inspection property is read here and the backing field in the item click
                    // handler. Both hold the same value.
                    it.PutExtra("IDVISTORIA", IDVistoriaRebanhoLeiteiro.ToString());
                    it.PutExtra("IDDIETA", dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro.ToString());
                    // Ano was set from the year field by the save just done.
                    it.PutExtra("ANO", dietaRebanhoLeiteiro.Ano.ToString());
                    DroidUtils.AbreActivity(it, 0);
                }
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // While the activity is closing, no menu is created.
            if (FechandoActivity())
                return false;

            // The menu resource is inflated first, so the items below can be looked up.
            MenuInflater.Inflate(Resource.Menu.menu_dieta_rebanho_leiteiro, menu);

            // This menu item is always hidden.
            menu.FindItem(Resource.Id.menu_visualizacao_estoque_dia2).SetVisible(false);

            // Stock view, delete and save are shown only when retroactive editing is allowed.
            menu.FindItem(Resource.Id.menu_visualizacao_estoque).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_salvar:
                    {
                        // The async lambda is not awaited. The switch breaks and the base method
                        // below runs without waiting for the save to finish.
                        RunOnUiThread(async () =>
                        {
                            if (await SalvarOuAtualizar())
                            {
                                // Ok tells the caller to refresh. The screen closes only after a
                                // successful save.
                                SetResult(Result.Ok);
                                Finish();
                            }
                        });
                        // The base handler is also called for this item.
                        break;
                    }
                case Resource.Id.menu_excluir:
                    {
                        // Asks for confirmation with the trash icon and the delete message. The
                        // cancel action does nothing.
                        abreConfirmacao(Resource.Drawable.ic_lixo,
                                        Resource.String.dialogExcluirRegistroMsg,
                                        (s1, e1) =>
                                        {
                                            try
                                            {
                                                // Manual pasture entries are deleted before the diet
                                                // itself. Any exception shows the delete error and
                                                // keeps the screen open. If an entry fails, the
                                                // entries already deleted stay deleted.
                                                foreach (var item1 in listpastagemManualDieta)
                                                {
                                                    // A new business object is built for each entry
                                                    // deleted.
                                                    new CRM.Regras.regras.DietaPastagemManualBO(null, null).Excluir(item1.IdDietaPastagemManual);
                                                }

                                                // Excluir returns a pair, and its second item is the
                                                // message shown next.
                                                var retorno = RegraDietaRebanhoLeiteiro.Excluir(dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro);
                                                // The rule's message is shown whatever its result.
                                                // The screen then closes with Ok.
                                                DCUtils.MostraMensagem(string.Empty, retorno.Item2);

                                                SetResult(Result.Ok);
                                                Finish();
                                            }
                                            catch (Exception)
                                            {
                                                // Any exception from the entries or from the diet
                                                // shows one generic error, and the screen stays
                                                // open.
                                                DroidUtils.MostraMensagem(GetString(Resource.String.formPastagemExcluidoErro));
                                            }
                                        },
                                        (s1, e1) => { });
                        break;
                    }
                case Resource.Id.menu_visualizacao_estoque:
                    {
                        // The stock screen receives the inspection ID as text.
                        Intent it = new Intent(this, typeof(ConsultaEstoqueVistoriaActivity));
                        it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
                        // The request code is 0. OnActivityResult reacts only to the result code.
                        StartActivityForResult(it, 0);
                        break;
                    }
            }

            // Every item, handled or not, is also passed to the base.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Fills the form from the diet. A diet with ID -1 gets a blank form: the computed title,
        /// the current year, and the year left editable. A saved diet shows its own description,
        /// and its year cannot be changed.
        /// </summary>
        private async void PreencheTela()
        {
            try
            {
                // Computed on every fill but shown only for a new diet.
                string titulo = "";
                // Each branch reads the record loaded by its setter. A record that was not found
                // throws, and the catch below shows the message.
                if (IDRebanhoLactantes != null)
                {
                    // The title source follows priority order: group, then animal, then herd
                    // category.
                    titulo = rebanhoLactantes.Descricao.ToUpper();
                }
                else if (IDAnimalRebanhoLeiteiro != null)
                {
                    // Used only when no group ID is set.
                    titulo = animalRebanhoLeiteiro.Descricao.ToUpper();
                }
                else if (IDRebanhoLeiteiro != null)
                {
                    // A herd alone titles the diet with its animal category.
                    titulo = rebanhoLeiteiro.Descricao_CategoriaAnimal.ToUpper();
                }

                if (dietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro != -1)
                {
                    // A saved diet shows its stored description as the title, and the computed
                    // title is not used.
                    ovTXT_Titulo.Text = dietaRebanhoLeiteiro.Descricao;

                    ovTXT_Ano.Text = dietaRebanhoLeiteiro.Ano.ToString();
                    // A saved diet's year is shown from storage and cannot be edited.
                    ovTXT_Ano.Enabled = false;

                    // Reset first, so a product chosen before this fill does not survive when the
                    // diet has none.
                    produtoSilagem = null;
                    if (dietaRebanhoLeiteiro.IDProdutoSilagem != null)
                    {
                        // The first matching silage product is used. Its description is read
                        // without a null check, so a silage ID with no product throws. That
                        // exception is caught below and shown as a message.
                        produtoSilagem = ProdutoRepository.Instance.GetProdutoSilagem(dietaRebanhoLeiteiro.IDProdutoSilagem.Value).FirstOrDefault();
                        ovTXT_ProdutoSilagem.Text = produtoSilagem.descricao;

                        ovTXT_ConsumoSilagem.Text = dietaRebanhoLeiteiro.ConsumoSilagem == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem.Value.ToNumero();

                        if (dietaRebanhoLeiteiro.ConsumoSilagem != null)
                        {
                            // Same mapping as the consumption handler, applied to the stored
                            // value.
                            indiceProdutSilagem = RegraDietaRebanhoLeiteiro.recuperaIndiceConsumoSilagem(dietaRebanhoLeiteiro.ConsumoSilagem.Value);
                            ovTXT_IndiceConsumoSilagem.Text = indiceProdutSilagem?.Descricao;
                        }
                        else
                        {
                            // With no stored consumption, the index and its label are cleared.
                            indiceProdutSilagem = null;
                            ovTXT_IndiceConsumoSilagem.Text = string.Empty;
                        }

                        // Stock fields are written only when a stored stock exists. Otherwise they
                        // keep their current text.
                        var vistoriaSilagemEstoqueEstoque = await new CRM.Regras.regras.VistoriaSilagemEstoqueBO(null, null).GetPorIdVistoriaEIDProdutoSilagemAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoSilagem.idProduto);
                        if (vistoriaSilagemEstoqueEstoque != null)
                        {
                            // The stock is written before the date, so the stored date replaces
                            // any stamp from the stock handler.
                            ovTXT_SilagemEstoquePropriedade.Text = vistoriaSilagemEstoqueEstoque.Estoque.ToNumero();
                            ovTXT_SilagemDataEstoque.Text = vistoriaSilagemEstoqueEstoque.DataEstoque.ToShortDateString();
                            if (vistoriaSilagemEstoqueEstoque.EstoqueFuturo != null)
                            {
                                ovTXT_SilagemEstoqueFuturoPropriedade.Text = vistoriaSilagemEstoqueEstoque.EstoqueFuturo.ToNumero();
                            }

                            if (vistoriaSilagemEstoqueEstoque.DataEstoqueFuturo != null)
                            {
                                ovTXT_SilagemDataEstoqueFuturo.Text = vistoriaSilagemEstoqueEstoque.DataEstoqueFuturo.Value.ToShortDateString();
                            }
                        }
                    }
                    else
                    {
                        // The diet has no silage product, so the product, consumption, index,
                        // stocks and dates are all blanked.
                        ovTXT_ProdutoSilagem.Text = null;
                        ovTXT_ConsumoSilagem.Text = null;
                        indiceProdutSilagem = null;
                        ovTXT_IndiceConsumoSilagem.Text = string.Empty;

                        ovTXT_SilagemDataEstoque.Text = null;
                        ovTXT_SilagemEstoquePropriedade.Text = null;
                        ovTXT_SilagemEstoqueFuturoPropriedade.Text = null;
                        ovTXT_SilagemDataEstoqueFuturo.Text = null;
                    }

                    // Reset first, for the same reason as silage.
                    produtoRacao = null;
                    if (dietaRebanhoLeiteiro.IDProdutoRacao != null)
                    {
                        // Only ID and description are loaded. That is enough for the label and the
                        // stock lookup.
                        produtoRacao = await produtoDAO.GetIdAndDescricaoPorIdAsync(dietaRebanhoLeiteiro.IDProdutoRacao.Value);
                        // A stored feed ID may match no product. That case falls to the else
                        // branch below.
                        if (produtoRacao != null)
                        {
                            ovTXT_ProdutoRacao.Text = produtoRacao.descricao;
                            ovTXT_ConsumoRacao.Text = dietaRebanhoLeiteiro.ConsumoRacao == null ? null : dietaRebanhoLeiteiro.ConsumoRacao.Value.ToNumero();

                            // The stored feed stock for this inspection and product. The fields
                            // are written only when a stock exists.
                            var vistoriaRacaoEstoque = await new CRM.Regras.regras.VistoriaRacaoEstoqueBO(null, null).GetPorIdVistoriaIDProdutoRacaoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoRacao.idProduto);
                            if (vistoriaRacaoEstoque != null)
                            {
                                ovTXT_RacaoEstoquePropriedade.Text = vistoriaRacaoEstoque.Estoque.ToNumero();
                                ovTXT_RacaoDataEstoque.Text = vistoriaRacaoEstoque.DataEstoque.ToShortDateString();
                            }
                        }
                        else
                        {
                            // A product ID with no product blanks the label and consumption.
                            // produtoRacao stays null, so the next save removes the feed from the
                            // diet.
                            ovTXT_ProdutoRacao.Text = null;
                            ovTXT_ConsumoRacao.Text = null;
                        }
                    }
                    else
                    {
                        ovTXT_ProdutoRacao.Text = null;
                        ovTXT_ConsumoRacao.Text = null;
                        ovTXT_RacaoDataEstoque.Text = null;
                        ovTXT_RacaoEstoquePropriedade.Text = null;
                    }

                    // Hay follows the same pattern as feed: reset, load by ID and description,
                    // then load its stock.
                    produtoFeno = null;
                    if (dietaRebanhoLeiteiro.IDProdutoFeno != null)
                    {
                        // Only the ID and description are loaded, which is enough for the label
                        // and the stock lookup.
                        produtoFeno = await produtoDAO.GetIdAndDescricaoPorIdAsync(dietaRebanhoLeiteiro.IDProdutoFeno.Value);
                        if (produtoFeno != null)
                        {
                            ovTXT_ProdutoFeno.Text = produtoFeno.descricao;
                            ovTXT_ConsumoFeno.Text = dietaRebanhoLeiteiro.ConsumoFeno == null ? null : dietaRebanhoLeiteiro.ConsumoFeno.Value.ToNumero();

                            var vistoriaFenoEstoque = await new CRM.Regras.regras.VistoriaFenoEstoqueBO(null, null).GetPorIDVistoriaIDProdutoFenoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoFeno.idProduto);
                            if (vistoriaFenoEstoque != null)
                            {
                                ovTXT_FenoEstoquePropriedade.Text = vistoriaFenoEstoque.Estoque.ToNumero();
                                ovTXT_FenoDataEstoque.Text = vistoriaFenoEstoque.DataEstoque.ToShortDateString();
                            }
                        }
                        else
                        {
                            // A stored hay ID with no product blanks the label and consumption.
                            ovTXT_ProdutoFeno.Text = null;
                            ovTXT_ConsumoFeno.Text = null;
                        }
                    }
                    else
                    {
                        ovTXT_ProdutoFeno.Text = null;
                        ovTXT_ConsumoFeno.Text = null;
                        ovTXT_FenoDataEstoque.Text = null;
                        ovTXT_FenoEstoquePropriedade.Text = null;
                    }

                    // Haylage follows the same pattern as feed and hay.
                    produtoPreSecado = null;
                    if (dietaRebanhoLeiteiro.IDProdutoPreSecado != null)
                    {
                        // Only the ID and description are loaded for haylage.
                        produtoPreSecado = await produtoDAO.GetIdAndDescricaoPorIdAsync(dietaRebanhoLeiteiro.IDProdutoPreSecado.Value);
                        if (produtoPreSecado != null)
                        {
                            ovTXT_ProdutoPreSecado.Text = produtoPreSecado.descricao;
                            ovTXT_ConsumoPreSecado.Text = dietaRebanhoLeiteiro.ConsumoPreSecado == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado.Value.ToNumero();

                            var vistoriaPreSecadoEstoque = await new CRM.Regras.regras.VistoriaPreSecadoEstoqueBO(null, null).GetPorIdVistoriaIDProdutoPreSecadoAsync(_IDVistoriaRebanhoLeiteiro.Value, produtoPreSecado.idProduto);
                            if (vistoriaPreSecadoEstoque != null)
                            {
                                ovTXT_PreSecadoEstoquePropriedade.Text = vistoriaPreSecadoEstoque.Estoque.ToNumero();
                                ovTXT_PreSecadoDataEstoque.Text = vistoriaPreSecadoEstoque.DataEstoque.ToShortDateString();
                            }
                        }
                        else
                        {
                            // A stored haylage ID with no product blanks the label and
                            // consumption.
                            ovTXT_ProdutoPreSecado.Text = null;
                            ovTXT_ConsumoPreSecado.Text = null;
                        }
                    }
                    else
                    {
                        ovTXT_ProdutoPreSecado.Text = null;
                        ovTXT_ConsumoPreSecado.Text = null;
                        ovTXT_PreSecadoDataEstoque.Text = null;
                        ovTXT_PreSecadoEstoquePropriedade.Text = null;
                    }

                    //Mes Silagem
                    ovTXT_ConsumoSilagem_Mes1.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES1 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES1.Value.ToNumero();
                    // Example: a stored month value of 10 shows as 10 formatted by ToNumero, and a
                    // null value leaves the field empty. Every month of all four products is
                    // filled this way.
                    ovTXT_ConsumoSilagem_Mes2.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES2 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES2.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes3.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES3 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES3.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes4.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES4 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES4.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes5.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES5 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES5.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes6.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES6 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES6.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes7.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES7 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES7.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes8.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES8 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES8.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes9.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES9 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES9.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes10.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES10 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES10.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes11.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES11 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES11.Value.ToNumero();
                    ovTXT_ConsumoSilagem_Mes12.Text = dietaRebanhoLeiteiro.ConsumoSilagem_MES12 == null ? null : dietaRebanhoLeiteiro.ConsumoSilagem_MES12.Value.ToNumero();

                    //Mes ração
                    ovTXT_ConsumoRacao_Mes1.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES1 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES1.Value.ToNumero();
                    // Feed months follow the same null-or-formatted rule.
                    ovTXT_ConsumoRacao_Mes2.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES2 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES2.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes3.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES3 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES3.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes4.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES4 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES4.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes5.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES5 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES5.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes6.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES6 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES6.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes7.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES7 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES7.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes8.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES8 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES8.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes9.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES9 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES9.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes10.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES10 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES10.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes11.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES11 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES11.Value.ToNumero();
                    ovTXT_ConsumoRacao_Mes12.Text = dietaRebanhoLeiteiro.ConsumoRacao_MES12 == null ? null : dietaRebanhoLeiteiro.ConsumoRacao_MES12.Value.ToNumero();

                    //Mes feno
                    ovTXT_ConsumoFeno_Mes1.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES1 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES1.Value.ToNumero();
                    // Hay months follow the same null-or-formatted rule.
                    ovTXT_ConsumoFeno_Mes2.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES2 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES2.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes3.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES3 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES3.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes4.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES4 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES4.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes5.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES5 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES5.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes6.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES6 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES6.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes7.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES7 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES7.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes8.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES8 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES8.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes9.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES9 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES9.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes10.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES10 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES10.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes11.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES11 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES11.Value.ToNumero();
                    ovTXT_ConsumoFeno_Mes12.Text = dietaRebanhoLeiteiro.ConsumoFeno_MES12 == null ? null : dietaRebanhoLeiteiro.ConsumoFeno_MES12.Value.ToNumero();

                    //Mes Pré-secado
                    ovTXT_ConsumoPreSecado_Mes1.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES1 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES1.Value.ToNumero();
                    // Haylage months follow the same null-or-formatted rule.
                    ovTXT_ConsumoPreSecado_Mes2.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES2 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES2.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes3.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES3 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES3.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes4.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES4 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES4.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes5.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES5 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES5.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes6.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES6 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES6.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes7.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES7 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES7.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes8.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES8 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES8.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes9.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES9 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES9.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes10.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES10 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES10.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes11.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES11 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES11.Value.ToNumero();
                    ovTXT_ConsumoPreSecado_Mes12.Text = dietaRebanhoLeiteiro.ConsumoPreSecado_MES12 == null ? null : dietaRebanhoLeiteiro.ConsumoPreSecado_MES12.Value.ToNumero();
                }
                else
                {
                    // A new diet uses the title computed above from its group, animal or herd.
                    ovTXT_Titulo.Text = titulo;
                    ovTXT_Ano.Enabled = true;

                    // The year defaults to the current year from Contexto and stays editable until
                    // the diet is saved.
                    ovTXT_Ano.Text = Contexto.Instance.DataHoraAtual.Year.ToString();
                    // Labels, consumptions and the silage index are blanked. The chosen product
                    // fields, stock fields and stock dates are not reset in this branch.
                    ovTXT_ProdutoSilagem.Text = null;
                    ovTXT_ConsumoSilagem.Text = null;
                    indiceProdutSilagem = null;
                    ovTXT_IndiceConsumoSilagem.Text = string.Empty;

                    ovTXT_ProdutoRacao.Text = null;
                    ovTXT_ConsumoRacao.Text = null;

                    ovTXT_ProdutoFeno.Text = null;
                    ovTXT_ConsumoFeno.Text = null;

                    ovTXT_ProdutoPreSecado.Text = null;
                    ovTXT_ConsumoPreSecado.Text = null;

                    // The whole monthly grid starts empty for a new diet.
                    ovTXT_ConsumoSilagem_Mes1.Text = null;
                    ovTXT_ConsumoSilagem_Mes2.Text = null;
                    ovTXT_ConsumoSilagem_Mes3.Text = null;
                    ovTXT_ConsumoSilagem_Mes4.Text = null;
                    ovTXT_ConsumoSilagem_Mes5.Text = null;
                    ovTXT_ConsumoSilagem_Mes6.Text = null;
                    ovTXT_ConsumoSilagem_Mes7.Text = null;
                    ovTXT_ConsumoSilagem_Mes8.Text = null;
                    ovTXT_ConsumoSilagem_Mes9.Text = null;
                    ovTXT_ConsumoSilagem_Mes10.Text = null;
                    ovTXT_ConsumoSilagem_Mes11.Text = null;
                    ovTXT_ConsumoSilagem_Mes12.Text = null;

                    ovTXT_ConsumoRacao_Mes1.Text = null;
                    ovTXT_ConsumoRacao_Mes2.Text = null;
                    ovTXT_ConsumoRacao_Mes3.Text = null;
                    ovTXT_ConsumoRacao_Mes4.Text = null;
                    ovTXT_ConsumoRacao_Mes5.Text = null;
                    ovTXT_ConsumoRacao_Mes6.Text = null;
                    ovTXT_ConsumoRacao_Mes7.Text = null;
                    ovTXT_ConsumoRacao_Mes8.Text = null;
                    ovTXT_ConsumoRacao_Mes9.Text = null;
                    ovTXT_ConsumoRacao_Mes10.Text = null;
                    ovTXT_ConsumoRacao_Mes11.Text = null;
                    ovTXT_ConsumoRacao_Mes12.Text = null;

                    ovTXT_ConsumoFeno_Mes1.Text = null;
                    ovTXT_ConsumoFeno_Mes2.Text = null;
                    ovTXT_ConsumoFeno_Mes3.Text = null;
                    ovTXT_ConsumoFeno_Mes4.Text = null;
                    ovTXT_ConsumoFeno_Mes5.Text = null;
                    ovTXT_ConsumoFeno_Mes6.Text = null;
                    ovTXT_ConsumoFeno_Mes7.Text = null;
                    ovTXT_ConsumoFeno_Mes8.Text = null;
                    ovTXT_ConsumoFeno_Mes9.Text = null;
                    ovTXT_ConsumoFeno_Mes10.Text = null;
                    ovTXT_ConsumoFeno_Mes11.Text = null;
                    ovTXT_ConsumoFeno_Mes12.Text = null;

                    ovTXT_ConsumoPreSecado_Mes1.Text = null;
                    ovTXT_ConsumoPreSecado_Mes2.Text = null;
                    ovTXT_ConsumoPreSecado_Mes3.Text = null;
                    ovTXT_ConsumoPreSecado_Mes4.Text = null;
                    ovTXT_ConsumoPreSecado_Mes5.Text = null;
                    ovTXT_ConsumoPreSecado_Mes6.Text = null;
                    ovTXT_ConsumoPreSecado_Mes7.Text = null;
                    ovTXT_ConsumoPreSecado_Mes8.Text = null;
                    ovTXT_ConsumoPreSecado_Mes9.Text = null;
                    ovTXT_ConsumoPreSecado_Mes10.Text = null;
                    ovTXT_ConsumoPreSecado_Mes11.Text = null;
                    ovTXT_ConsumoPreSecado_Mes12.Text = null;
                }

                // The pasture list is refreshed on every fill, including after a child screen
                // returns Ok.
                PreencheListPastagemManual();
            }
            catch (Exception e)
            {
                // Any failure while filling shows its message, and the form stays partly filled.
                DroidUtils.MostraMensagem(e.Message);
            }
        }

        /// <summary>
        /// Saves the diet. It returns false without saving when field checks fail or when the
        /// silage stock check returns a message. Feed, hay and haylage stocks are then passed to
        /// their rules before the diet is saved. Those calls run even if the diet save then fails.
        /// </summary>
        private async Task<bool> SalvarOuAtualizar()
        {
            // Validation and the form copy come first. A false result means nothing was written to
            // storage.
            if (AssociaValoresCampos() == false)
                return false;

            // The herd's inspection ID is used here, so rebanhoLeiteiro must be loaded.
            var mensagemAtualizarEstoque = await new CRM.Regras.regras.VistoriaSilagemEstoqueBO(null, null).VerificaSeAtualizaEstoqueSilagemAsync(dietaRebanhoLeiteiro.IDProdutoSilagem,
                                                                       dietaRebanhoLeiteiro.EstoqueSilagem,
                                                                       dietaRebanhoLeiteiro.EstoqueSilagemFuturo,
                                                                       dietaRebanhoLeiteiro.DataEstoqueFuturoSilagem,
                                                                       rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
            // A returned message stops the save after the form has already been copied into the
            // in-memory diet.
            if (mensagemAtualizarEstoque != null)
            {
                DCUtils.MostraMensagem(string.Empty, mensagemAtualizarEstoque);
                return false;
            }

            // These three results are not checked. The save continues whatever they do.
            await new CRM.Regras.regras.VistoriaRacaoEstoqueBO(null, null).VerificaSeAtualizaEstoqueRacaoAsync(dietaRebanhoLeiteiro.IDProdutoRacao, dietaRebanhoLeiteiro.EstoqueRacao, rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
            await new CRM.Regras.regras.VistoriaFenoEstoqueBO(null, null).VerificaSeAtualizaEstoqueFenoAsync(dietaRebanhoLeiteiro.IDProdutoFeno, dietaRebanhoLeiteiro.EstoqueFeno, rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);
            await new CRM.Regras.regras.VistoriaPreSecadoEstoqueBO(null, null).VerificaSeAtualizaEstoquePreSecadoAsync(dietaRebanhoLeiteiro.IDProdutoPreSecado, dietaRebanhoLeiteiro.EstoquePreSecado, rebanhoLeiteiro.IDVistoriaRebanhoLeiteiro);

            // The diet save itself is synchronous and returns a pair: a success flag and a
            // message.
            var retorno = RegraDietaRebanhoLeiteiro.SalvarOuAtualizar(dietaRebanhoLeiteiro);
            // The message is shown on both success and failure.
            DCUtils.MostraMensagem(string.Empty, retorno.Item2);

            // True only when the rules class reports the save as done. Callers open child screens
            // or close only on true.
            return retorno.Item1;
        }

        /// <summary>
        /// Copies the form into the diet. With validar true it stops when form validation fails.
        /// Feed and silage need a consumption value when a product is chosen. Hay and haylage
        /// accept a null consumption.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            // The only caller in this class uses the default, so every save validates first.
            if (validar && !fv.Validate(FormElements))
                return false;

            // Moving focus to the form makes the field being edited finish its input before values
            // are read.
            formulario.RequestFocus();

            // The year must parse as an integer. A null result here throws.
            dietaRebanhoLeiteiro.Ano = ovTXT_Ano.Text.ToInt().Value;

            // Feed is copied only while a feed product is chosen.
            if (produtoRacao != null)
            {
                dietaRebanhoLeiteiro.IDProdutoRacao = produtoRacao.idProduto;

                // Empty or unparsable text gives null. That stops the save with a message and
                // moves focus to the consumption field.
                var consumoracao = ovTXT_ConsumoRacao.Text.ToDecimal();
                if (consumoracao == null)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.msgRacaoConsumoVazios);
                    ovTXT_ConsumoRacao.RequestFocus();
                    return false;
                }

                dietaRebanhoLeiteiro.ConsumoRacao = consumoracao.Value;
                // The stock may be null when its field is empty.
                dietaRebanhoLeiteiro.EstoqueRacao = ovTXT_RacaoEstoquePropriedade.Text.ToDecimal();
                // A stock date is written only when its field has text. An empty field keeps the
                // diet's earlier date.
                if (!string.IsNullOrEmpty(ovTXT_RacaoDataEstoque.Text))
                {
                    // The date text comes from ToShortDateString, either stamped by the stock
                    // handler or loaded from storage.
                    dietaRebanhoLeiteiro.DataEstoqueRacao = ovTXT_RacaoDataEstoque.Text.ParseDateTime().Value;
                }
            }
            else
            {
                // With no product chosen, only product and consumption are cleared. Stock values
                // and dates already in the diet are kept.
                dietaRebanhoLeiteiro.IDProdutoRacao = null;
                dietaRebanhoLeiteiro.ConsumoRacao = null;
            }

            // Silage is copied only while a silage product is chosen.
            if (produtoSilagem != null)
            {
                dietaRebanhoLeiteiro.IDProdutoSilagem = produtoSilagem.idProduto;
                // Same rule as feed: a chosen silage product needs a consumption that parses.
                var consumosilagem = ovTXT_ConsumoSilagem.Text.ToDecimal();
                if (consumosilagem == null)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.msgSilagemConsumoVazios);
                    ovTXT_ConsumoSilagem.RequestFocus();
                    return false;
                }

                dietaRebanhoLeiteiro.ConsumoSilagem = consumosilagem.Value;
                // Both current and future stock may be null when their fields are empty.
                dietaRebanhoLeiteiro.EstoqueSilagem = ovTXT_SilagemEstoquePropriedade.Text.ToDecimal();
                dietaRebanhoLeiteiro.EstoqueSilagemFuturo = ovTXT_SilagemEstoqueFuturoPropriedade.Text.ToDecimal();
                if (!string.IsNullOrEmpty(ovTXT_SilagemDataEstoque.Text))
                {
                    dietaRebanhoLeiteiro.DataEstoqueSilagem = ovTXT_SilagemDataEstoque.Text.ParseDateTime().Value;
                }

                // The future date is required only while a future stock is typed. See the future
                // stock handler.
                if (!string.IsNullOrEmpty(ovTXT_SilagemDataEstoqueFuturo.Text))
                {
                    dietaRebanhoLeiteiro.DataEstoqueFuturoSilagem = ovTXT_SilagemDataEstoqueFuturo.Text.ParseDateTime().Value;
                }
            }
            else
            {
                dietaRebanhoLeiteiro.IDProdutoSilagem = null;
                dietaRebanhoLeiteiro.ConsumoSilagem = null;
            }

            // Hay is copied only while a hay product is chosen.
            if (produtoFeno != null)
            {
                dietaRebanhoLeiteiro.IDProdutoFeno = produtoFeno.idProduto;
                var consumofeno = ovTXT_ConsumoFeno.Text.ToDecimal();
                // A null hay consumption is stored as it is, with no message.
                dietaRebanhoLeiteiro.ConsumoFeno = consumofeno;
                dietaRebanhoLeiteiro.EstoqueFeno = ovTXT_FenoEstoquePropriedade.Text.ToDecimal();
                if (!string.IsNullOrEmpty(ovTXT_FenoDataEstoque.Text))
                {
                    dietaRebanhoLeiteiro.DataEstoqueFeno = ovTXT_FenoDataEstoque.Text.ParseDateTime().Value;
                }
            }
            else
            {
                dietaRebanhoLeiteiro.IDProdutoFeno = null;
                dietaRebanhoLeiteiro.ConsumoFeno = null;
            }

            if (produtoPreSecado != null)
            {
                // Haylage is copied only while a haylage product is chosen.
                dietaRebanhoLeiteiro.IDProdutoPreSecado = produtoPreSecado.idProduto;
                var consumoPreSecado = ovTXT_ConsumoPreSecado.Text.ToDecimal();

                // A null haylage consumption is stored as it is, with no message.
                dietaRebanhoLeiteiro.ConsumoPreSecado = consumoPreSecado;
                dietaRebanhoLeiteiro.EstoquePreSecado = ovTXT_PreSecadoEstoquePropriedade.Text.ToDecimal();
                if (!string.IsNullOrEmpty(ovTXT_PreSecadoDataEstoque.Text))
                {
                    dietaRebanhoLeiteiro.DataEstoquePreSecado = ovTXT_PreSecadoDataEstoque.Text.ParseDateTime().Value;
                }
            }
            else
            {
                dietaRebanhoLeiteiro.IDProdutoPreSecado = null;
                dietaRebanhoLeiteiro.ConsumoPreSecado = null;
            }

            // -1 is not copied as a herd ID, so an unresolved herd never overwrites the diet's
            // link.
            if (IDRebanhoLeiteiro != null && IDRebanhoLeiteiro != -1)
            {
                dietaRebanhoLeiteiro.IDRebanhoLeiteiro = IDRebanhoLeiteiro.Value;
            }

            ///Mês Silagem
            dietaRebanhoLeiteiro.ConsumoSilagem_MES1 = ovTXT_ConsumoSilagem_Mes1.Text.ToDecimal();
            // Each month parses its own field, and empty text stores null for that month.
            dietaRebanhoLeiteiro.ConsumoSilagem_MES2 = ovTXT_ConsumoSilagem_Mes2.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES3 = ovTXT_ConsumoSilagem_Mes3.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES4 = ovTXT_ConsumoSilagem_Mes4.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES5 = ovTXT_ConsumoSilagem_Mes5.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES6 = ovTXT_ConsumoSilagem_Mes6.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES7 = ovTXT_ConsumoSilagem_Mes7.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES8 = ovTXT_ConsumoSilagem_Mes8.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES9 = ovTXT_ConsumoSilagem_Mes9.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES10 = ovTXT_ConsumoSilagem_Mes10.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES11 = ovTXT_ConsumoSilagem_Mes11.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoSilagem_MES12 = ovTXT_ConsumoSilagem_Mes12.Text.ToDecimal();

            ///Mês Racao
            dietaRebanhoLeiteiro.ConsumoRacao_MES1 = ovTXT_ConsumoRacao_Mes1.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES2 = ovTXT_ConsumoRacao_Mes2.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES3 = ovTXT_ConsumoRacao_Mes3.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES4 = ovTXT_ConsumoRacao_Mes4.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES5 = ovTXT_ConsumoRacao_Mes5.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES6 = ovTXT_ConsumoRacao_Mes6.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES7 = ovTXT_ConsumoRacao_Mes7.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES8 = ovTXT_ConsumoRacao_Mes8.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES9 = ovTXT_ConsumoRacao_Mes9.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES10 = ovTXT_ConsumoRacao_Mes10.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES11 = ovTXT_ConsumoRacao_Mes11.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoRacao_MES12 = ovTXT_ConsumoRacao_Mes12.Text.ToDecimal();

            ///Mês Feno
            dietaRebanhoLeiteiro.ConsumoFeno_MES1 = ovTXT_ConsumoFeno_Mes1.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES2 = ovTXT_ConsumoFeno_Mes2.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES3 = ovTXT_ConsumoFeno_Mes3.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES4 = ovTXT_ConsumoFeno_Mes4.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES5 = ovTXT_ConsumoFeno_Mes5.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES6 = ovTXT_ConsumoFeno_Mes6.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES7 = ovTXT_ConsumoFeno_Mes7.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES8 = ovTXT_ConsumoFeno_Mes8.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES9 = ovTXT_ConsumoFeno_Mes9.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES10 = ovTXT_ConsumoFeno_Mes10.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES11 = ovTXT_ConsumoFeno_Mes11.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoFeno_MES12 = ovTXT_ConsumoFeno_Mes12.Text.ToDecimal();

            ///Mês Pré-secado
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES1 = ovTXT_ConsumoPreSecado_Mes1.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES2 = ovTXT_ConsumoPreSecado_Mes2.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES3 = ovTXT_ConsumoPreSecado_Mes3.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES4 = ovTXT_ConsumoPreSecado_Mes4.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES5 = ovTXT_ConsumoPreSecado_Mes5.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES6 = ovTXT_ConsumoPreSecado_Mes6.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES7 = ovTXT_ConsumoPreSecado_Mes7.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES8 = ovTXT_ConsumoPreSecado_Mes8.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES9 = ovTXT_ConsumoPreSecado_Mes9.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES10 = ovTXT_ConsumoPreSecado_Mes10.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES11 = ovTXT_ConsumoPreSecado_Mes11.Text.ToDecimal();
            dietaRebanhoLeiteiro.ConsumoPreSecado_MES12 = ovTXT_ConsumoPreSecado_Mes12.Text.ToDecimal();

            // All fields were copied and no check failed.
            return true;
        }

        /// <summary>
        /// Adapter callback after an entry changes. It reloads the list from storage.
        /// </summary>
        public async Task onEvent(int data)
        {
            // Contains no await, so it runs synchronously and returns a completed task.
            PreencheListPastagemManual();
        }

        /// <summary>
        /// Touch down stops the parent scroll view from taking the gesture, and touch up releases
        /// it. The event is then passed to the list itself and reported as handled.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            // Only Down and Up change interception. Moves and other actions leave it as set.
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // From the first touch on, the parent may not take over the gesture, so the
                    // list can scroll.
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    // Once the finger lifts, the parent may intercept again.
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }

            // Forwards the event to the list so it still scrolls and handles taps.
            v.OnTouchEvent(e);

            // Returning true marks the event as consumed by this listener.
            return true;

        }
    }
}
