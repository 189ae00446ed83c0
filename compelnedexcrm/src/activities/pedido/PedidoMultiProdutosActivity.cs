/*
 * Android screen that creates or edits one item of the order held in RegraPedido.pedido, working
 * out its prices, discounts, freight, commission and stock. OnCreate builds a placeholder
 * ItemPedido, with id -1 for a new item, and reads the product from the intent. PreencheTela then
 * either loads the saved item or picks a price table and fills defaults. Field edits reach
 * CalculaValores through focus handlers that compare against the shared valorAtual, and the
 * results are written back while naoProcessarEventos is set. AssociaValoresCampos copies the
 * screen into itemPedido: with validation for Salvar, and without it for freight lookups and the
 * back-press check.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.agente;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.arquitetura.repository.vinculolocalfilial;
using com.pelnedex.crm.arquitetura.repository.usuariofilial;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Contexto = CRM.DAO.Contexto;
using ConfiguracoesDAO = CRM.DAO.dao.ConfiguracoesDAO;
using UsuarioRegistranteExcecoesTabela = CRM.Entidades.entidades.UsuarioRegistranteExcecoesTabela;
using Arquitetura = com.pelnedex.crm.arquitetura;
using UtilsEDroid = com.pelnedex.crm.utils.DroidUtils;
using Tuple_BoolDescomposicao = System.Tuple<bool, string, decimal?, bool>;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// ConfigurationChanges lists orientation, screen size and keyboard visibility, so Android
    /// keeps this instance on rotation instead of recreating it. The item, product and selections
    /// held in fields therefore survive without being written to a bundle.
    /// </summary>
    [Activity(Label = "PedidoMultiProdutosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class PedidoMultiProdutosActivity : CRMActivity
    {
        /// <summary>
        /// The base class receives the AppCRM layout, an empty string and two flags. OnCreate then
        /// sets PedidoItens as the content view, and every view property below looks up its id in
        /// that layout.
        /// </summary>
        public PedidoMultiProdutosActivity() : base(Resource.Layout.AppCRM, string.Empty, false, false) { }
        #region INSTÂNCIAS

        /// <summary>
        /// Instance field with the same name as its type, so inside this class ConfiguracoesDAO
        /// refers to this object. Only controlaCamposPremiacao reads it, to get the bonus display
        /// setting.
        /// </summary>
        private ConfiguracoesDAO ConfiguracoesDAO = new ConfiguracoesDAO();
        /// <summary>
        /// The repository fields are static and hold each repository's shared Instance, so every
        /// instance of this screen uses the same objects. Nothing in this class assigns them again.
        /// </summary>
        private static ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;
        private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private static AgenteRepository agenteDAO = AgenteRepository.Instance;
        private static TabelaPrecoRepository tabelaPrecoDAO = TabelaPrecoRepository.Instance;
        private static VendedorRepository vendedorDAO = VendedorRepository.Instance;
        private static ProdutoRepository produtoDAO = ProdutoRepository.Instance;
        private static VinculoLocalFilialRepository vinculoLocalFilialDAO = VinculoLocalFilialRepository.Instance;
        /// <summary>
        /// Backing field for filialDeEntrega. Write through the property rather than here, because
        /// the setter is what refreshes the branch text and the stock figure.
        /// </summary>
        private UsuarioFilial _filialDeEntrega;
        private static UsuarioFilialRepository usuarioFilialDAO = UsuarioFilialRepository.Instance;
        private static CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;

        /// <summary>
        /// Evaluated once, when the activity object is constructed, for the logged-in user. When
        /// true, OnCreate fixes new items to the context branch and ControlarComponentes keeps the
        /// branch field disabled.
        /// </summary>
        private bool RestringeFilialEntrega { get; set; } = Arquitetura.repository.usuario.UsuarioRepository.Instance.checkRestringirFilialEntrega(Contexto.Instance.IDUsuario);
        #endregion INSTÂNCIAS

        #region SELETORES
        /// <summary>
        /// ControlarComponentes turns this on when a parameter enables the supplier or additional
        /// discount field, then forces it off when discounts apply to the net unit value.
        /// validouDescontos accepts any input while it is false.
        /// </summary>
        private bool deveValidarDescontos = false;
        /// <summary>
        /// Cache for the vendedor property. It is filled on first read and kept for the life of
        /// this screen.
        /// </summary>
        private Vendedor _vendedor;
        /// <summary>
        /// Set while the code writes to fields itself, so text and focus handlers do not
        /// recalculate in response to those writes.
        /// </summary>
        private bool naoProcessarEventos = false;
        /// <summary>
        /// Candidate price-table items for the product and payment condition, filled by
        /// SelecionaTabelaDePrecoNaInicializacaoDoProduto. For associated partners their prices
        /// already hold the cooperative price.
        /// </summary>
        private List<ItemTabelaPreco> listSeletorTabelasDePrecos;
        /// <summary>
        /// The crop, agent and branch click handlers fill these lists just before each popup opens,
        /// so every tap reloads the options.
        /// </summary>
        private List<Safra> listSeletorSafras;
        private List<Agente> listSeletorAgentes;
        private List<UsuarioFilial> listSeletorFiliaisDeEntrega;
        #endregion SELETORES

        #region COMPONENTES_VISUAIS
        /// <summary>
        /// Save menu entry, kept after OnCreateOptionsMenu so its visibility can reflect whether
        /// the order and the item may be edited.
        /// </summary>
        IMenuItem menuItemSalvar;
        #endregion

        #region ELEMENTOS

        #region } Parte de cima da tela {

        /// <summary>
        /// Each view property calls FindViewById on every read and keeps nothing, so it only works
        /// after SetContentView. This root layout is also the scope for form validation, for
        /// SetEnableAll and for the focus move in AssociaValoresCampos.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }

        #region Primeira Linha
        private EditText ovTXT_Produto { get { return FindViewById<EditText>(Resource.Id.ovTXT_Produto); } }
        private TableRow ovTR_Embalagem { get { return FindViewById<TableRow>(Resource.Id.ovTR_Embalagem); } }
        private EditText ovTXT_Embalagem { get { return FindViewById<EditText>(Resource.Id.ovTXT_Embalagem); } }
        #endregion

        #region Segunda Linha
        /// <summary>
        /// Looked up as an EditText and exposed as a TextView. Its text holds the
        /// postponement/advance amount and is handed as text to RegraItemPedido.ModificaValores.
        /// </summary>
        private TextView ovTXT_ValorPostergacaoAntecipacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorPostergacaoAntecipacao); } }
        private TextView ovTV_Quantidade { get { return FindViewById<TextView>(Resource.Id.ovTV_Quantidade); } }
        /// <summary>
        /// Stock figure for the product at the delivery branch. recuperaDisponibilidadeEstoque
        /// writes it and resets it to 0 before each lookup.
        /// </summary>
        private EditText ovTXT_Disponibilidade { get { return FindViewById<EditText>(Resource.Id.ovTXT_Disponibilidade); } }
        private LinearLayout ovLL_Disponibilidade { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Disponibilidade); } }
        /// <summary>
        /// Supplier and additional discount containers. ControlarComponentes shows them from
        /// parameters, or when a value is already present.
        /// </summary>
        private LinearLayout ovLL_PercentualDescontoFornecedor { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PercentualDescontoFornecedor); } }
        private LinearLayout ovLL_PercentualDescontoAdicional { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PercentualDescontoAdicional); } }
        private TableRow ovTR_PercentualDescontoFornecedorAdicional { get { return FindViewById<TableRow>(Resource.Id.ovTR_PercentualDescontoFornecedorAdicional); } }
        #endregion

        #region Terceira Linha
        /// <summary>
        /// Price-table description field. It becomes required whenever a product is set, and its
        /// text comes from the selected ItemTabelaPreco or from the saved item.
        /// </summary>
        private CustomFormEditText ovTXT_TabelaDePrecos { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TabelaDePrecos); } }
        private CustomFormEditText ovTXT_Safra { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra); } }
        #endregion

        #region Quarta Linha
        private EditText ovTXT_Agente { get { return FindViewById<EditText>(Resource.Id.ovTXT_Agente); } }
        private EditText ovTXT_FilialDeEntrega { get { return FindViewById<EditText>(Resource.Id.ovTXT_FilialDeEntrega); } }
        /// <summary>
        /// Label for the branch field, rewritten with the configured nomenclature for branch.
        /// </summary>
        private TextView ovTV_FilialDeEntrega { get { return FindViewById<TextView>(Resource.Id.ovTV_FilialDeEntrega); } }
        #endregion

        #region Quinta Linha
        /// <summary>
        /// Bonus percentage and value containers. controlaCamposPremiacao shows one or both,
        /// depending on configuration and on whether the partner receives bonuses.
        /// </summary>
        private LinearLayout ovLL_PercentualPremiacao { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PercentualPremiacao); } }
        private EditText ovTXT_PercentualPremiacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualPremiacao); } }
        private LinearLayout ovLL_ValorPremiacao { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ValorPremiacao); } }
        private EditText ovTXT_ValorPremiacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorPremiacao); } }
        /// <summary>
        /// Table price in currency format, passed to the calculation rule as text.
        /// </summary>
        private EditText ovTXT_ValorTabela { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorTabela); } }
        #endregion

        #region Sexta Linha
        /// <summary>
        /// Row for integrated product information. PreencheTela hides it unless information exists
        /// for the product at the context branch.
        /// </summary>
        private TableRow ovTR_InformacoesProdutoIntegrado { get { return FindViewById<TableRow>(Resource.Id.ovTR_InformacoesProdutoIntegrado); } }
        private CustomFormEditText ovTXT_InformacoesProdutoIntegrado { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_InformacoesProdutoIntegrado); } }
        #endregion

        #endregion

        #region } Parte do meio da tela {

        #region Quantidade
        /// <summary>
        /// Quantity field. ajustaUnidadeMedida sets its decimal places from the product's
        /// fractional step: 0 for whole steps, 4 otherwise.
        /// </summary>
        private CustomFormEditText ovTXT_Quantidade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade); } }
        #endregion

        #region Valor Liquido Unitario
        /// <summary>
        /// Net unit value, shown without freight. A change here triggers a recalculation keyed as
        /// valLiq, and AssociaValoresCampos checks it against the price table and the attendance
        /// date.
        /// </summary>
        private EditText ovTXT_ValorLiquidoUnitario { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorLiquidoUnitario); } }
        #endregion
        #region Comissão
        private EditText ovTXT_ValorComissao { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorComissao); } }
        /// <summary>
        /// Commission percentage, prefilled from the product's commission for new items. Leaving it
        /// changed recomputes the commission value from the total.
        /// </summary>
        private EditText ovTXT_PercentualComissao { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualComissao); } }
        #endregion

        #region TotalSemDesconto
        /// <summary>
        /// Total before discount, shown from itemPedido.totalSemDesconto after each recalculation.
        /// </summary>
        private EditText ovTXT_SubTotal { get { return FindViewById<EditText>(Resource.Id.ovTXT_SubTotal); } }
        #endregion

        #region Desconto
        /// <summary>
        /// Regular discount percentage. Together with the punctuality, supplier and additional
        /// percentages, it triggers the percDesconto recalculation.
        /// </summary>
        private EditText ovTXT_PercentualDesconto { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualDesconto); } }
        private EditText ovTXT_PercentualDescontoPontualidade { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualDescontoPontualidade); } }
        /// <summary>
        /// Containers of the discount row. Their layout parameters are rewritten when the
        /// punctuality discount is off.
        /// </summary>
        private LinearLayout PedidoItens_ovLL_PercentualDescontoPontualidade { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PercentualDescontoPontualidade); } }
        private LinearLayout PedidoItens_ovLL_ValorDesconto { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ValorDesconto); } }
        private LinearLayout PedidoItens_ovLL_PercentualDesconto { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PercentualDesconto); } }
        private EditText ovTXT_ValorDesconto { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorDesconto); } }
        /// <summary>
        /// Agent commission, shown with three decimals when a saved item is loaded.
        /// </summary>
        private EditText ovTXT_ValorComissaoAgente { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorComissaoAgente); } }
        #endregion

        #region Data de Entrega
        /// <summary>
        /// Delivery date. It is editable only when PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO is 1,
        /// and its text is parsed into itemPedido.dataEntrega when values are copied.
        /// </summary>
        private CustomFormEditText ovTXT_DataDeEntrega { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataDeEntrega); } }
        #endregion

        #region Observacao
        private EditText ovTXT_Observacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Observacao); } }
        #endregion

        #region Total
        /// <summary>
        /// Item total in currency format. It is also the base that CalculaValorComissao uses for
        /// the commission value.
        /// </summary>
        private EditText ovTXT_Total { get { return FindViewById<EditText>(Resource.Id.ovTXT_Total); } }
        #endregion

        #region Percentual Desconto
        private EditText ovTXT_PercentualDescontoFornecedor { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualDescontoFornecedor); } }
        private EditText ovTXT_PercentualDescontoAdicional { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualDescontoAdicional); } }
        #endregion
        /// <summary>
        /// Table-price container. It takes the whole row when stock is not shown.
        /// </summary>
        private LinearLayout ovLL_ValorTabela { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ValorTabela); } }
        private LinearLayout ovLL_SelecionarDisponibilidade { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_SelecionarDisponibilidade); } }
        private TableRow ovTR_Safra { get { return FindViewById<TableRow>(Resource.Id.ovTR_Safra); } }
        private TableRow ovTR_TotalSemDesconto { get { return FindViewById<TableRow>(Resource.Id.ovTR_TotalSemDesconto); } }
        private TableRow ovTR_Comissao { get { return FindViewById<TableRow>(Resource.Id.ovTR_Comissao); } }
        private TableRow ovTR_Premiacao { get { return FindViewById<TableRow>(Resource.Id.ovTR_Premiacao); } }
        private TableRow ovTR_Agente { get { return FindViewById<TableRow>(Resource.Id.ovTR_Agente); } }
        private TableRow ovTR_ValorComissaoAgente { get { return FindViewById<TableRow>(Resource.Id.ovTR_ValorComissaoAgente); } }
        private TableRow ovTR_Desconto { get { return FindViewById<TableRow>(Resource.Id.ovTR_Desconto); } }
        /// <summary>
        /// Opens the stock popup for the product.
        /// </summary>
        private ImageButton ovIB_SelecionarDisponibilidade { get { return FindViewById<ImageButton>(Resource.Id.ovIB_SelecionarDisponibilidade); } }
        private TableRow ovTR_Observacao { get { return FindViewById<TableRow>(Resource.Id.ovTR_Observacao); } }
        /// <summary>
        /// Minus and plus buttons change the quantity through RegraItemPedido and recalculate at
        /// once, without waiting for a focus change.
        /// </summary>
        private Button ovBT_Menos { get { return FindViewById<Button>(Resource.Id.ovBT_Menos); } }
        private Button ovBT_Mais { get { return FindViewById<Button>(Resource.Id.ovBT_Mais); } }

        private TableRow ovTR_DistanciaEntreFilialEntregaEFilialContexto { get { return FindViewById<TableRow>(Resource.Id.ovTR_DistanciaEntreFilialEntregaEFilialContexto); } }
        /// <summary>
        /// Distance between the product's origin branch and the local branch. It is shown and
        /// required only in FOB freight mode for industrialised products.
        /// </summary>
        private CustomFormEditText ovTXT_DistanciaEntreFilialEntregaEFilialContexto { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DistanciaEntreFilialEntregaEFilialContexto); } }
        private LinearLayout ovLL_ValorFreteUnitario { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ValorFreteUnitario); } }
        /// <summary>
        /// Unit freight field. Its text is one of the inputs that CalculaValores hands to the
        /// calculation rule.
        /// </summary>
        private EditText ovTXT_ValorFreteUnitario { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorFreteUnitario); } }

        #endregion

        #endregion

        #region PROPRIEDADES
        /// <summary>
        /// Shared by all focus handlers. It is captured when a field gains focus and compared when
        /// it loses focus, so only real edits trigger a recalculation.
        /// </summary>
        private static string valorAtual { get; set; }
        /// <summary>
        /// The item being edited. It starts as a placeholder built in OnCreate and is replaced by
        /// the stored record for existing items. It receives every calculated and copied value
        /// before saving.
        /// </summary>
        private ItemPedido itemPedido
        {
            get;
            set;
        }
        /// <summary>
        /// Product from the intent for new items. For existing items it is reloaded from the
        /// repository and overlaid with the freight fields saved on the item.
        /// </summary>
        private Produto produto
        {
            get;
            set;
        }
        private long idProduto
        {
            get;
            set;
        }
        /// <summary>
        /// Selected price-table entry. Null means no table. The price-based calculations and the
        /// discount check read its preco.
        /// </summary>
        private ItemTabelaPreco itemTabelaPreco
        {
            get;
            set;
        }
        /// <summary>
        /// Crop picked in its popup. Freight is recalculated with totals whenever a crop is picked.
        /// </summary>
        private Safra safra
        {
            get;
            set;
        }
        /// <summary>
        /// Agent picked in its popup, or null after the none option is chosen.
        /// </summary>
        private Agente agente
        {
            get;
            set;
        }
        /// <summary>
        /// Delivery branch used for stock lookups and saved on the item. Reading it returns the
        /// backing field with no side effects.
        /// </summary>
        private UsuarioFilial filialDeEntrega
        {
            get
            {
                return _filialDeEntrega;
            }
            set
            {
                _filialDeEntrega = value;
                // Setting the branch also refreshes the shown text and stock, because stock is
                // queried per delivery branch.
                selecionaFilialEntrega();
            }
        }

        /// <summary>
        /// Reads this.itemPedido.novo, so it must not be read before OnCreate assigns itemPedido.
        /// The listItemPedido check also expects RegraPedido.pedido to be set.
        /// </summary>
        private bool permiteAlteracaoFilialEntrega
        {
            get
            {
                // The delivery branch can be changed when the parameter allows it, when the order
                // has no items yet, or when an existing item is being edited. The first item
                // effectively fixes the branch for later new items.
                return
                    ((DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO") ?? "0").Equals("1")) ||
                     (Arquitetura.regras.pedido.RegraPedido.pedido.listItemPedido == null || Arquitetura.regras.pedido.RegraPedido.pedido.listItemPedido.Count == 0) ||
                     (!this.itemPedido.novo);
            }
        }

        /// <summary>
        /// Seller for the attendance start date, loaded on first read. Stock visibility, the rule
        /// for selling without a price and the distance edit permission all come from this object.
        /// </summary>
        private Vendedor vendedor
        {
            get
            {
                if (_vendedor == null)
                {
                    _vendedor = vendedorDAO.findVendedor(Arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataInicio);
                }
                return _vendedor;
            }
        }

        private bool reprocessarPrecoBaseVencimentos
        {
            get
            {
                // A payment condition that is not found counts as reprocessing the base price, and
                // that hides the distance-based freight.
                return condicaoDePagamentoDAO.GetPorID(Arquitetura.regras.pedido.RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos ?? true;
            }
        }

        #endregion
        /// <summary>
        /// Both flags are computed once, when the activity object is constructed, from the order
        /// and attendance current at that moment. Later changes to those objects are not seen by
        /// these fields.
        /// </summary>
        private bool isParceiroAssociado = Arquitetura.repository.parceiroassociado.ParceiroAssociadoRepository.Instance.IsParceiroAssociado(Arquitetura.regras.pedido.RegraPedido.pedido.idParceiro);
        private bool permiteEditarAtendimentoRetroativo = Arquitetura.regras.atendimento.RegraAtendimento.PermiteEditarAtendimentoRetroativo(Arquitetura.regras.atendimento.RegraAtendimento.atendimento);

        private bool SalvarConsultaItens = Arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool("SALVAR_ULTIMA_CONSULTA", "1");
        /// <summary>
        /// Currency format used for every {0:C} display and for ParseCurrency, so the values shown
        /// and the values read back use the same symbol and decimals.
        /// </summary>
        private readonly NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Comercializacao), TipoMonetario.TransacaoEntreRegistrantes);

        /// <summary>
        /// The order of steps matters. The content view must exist before any view property is
        /// read, itemPedido must exist before PreencheTela, and the event handlers are attached
        /// last.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity()) return;

            // From here on the view properties resolve, because they look up ids in this layout.
            this.SetContentView(Resource.Layout.PedidoItens);

            bool retirarAdicionalVencimento = false;
            // An idItemPedido extra means an existing item. The string goes through
            // Convert.ToInt64, so non-numeric text throws here.
            if (!String.IsNullOrEmpty(this.Intent.GetStringExtra("idItemPedido")))
            {
                retirarAdicionalVencimento = this.Intent.GetBooleanExtra("retirarAdicionalVencimento", false);
                // Only the order and item ids are set here. PreencheTela replaces this object with
                // the stored record.
                this.itemPedido = new ItemPedido()
                {
                    idPedido = Arquitetura.regras.pedido.RegraPedido.pedido.idPedido,
                    idItemPedido = Convert.ToInt64(this.Intent.GetStringExtra("idItemPedido")),
                    novo = false
                };
            }
            else
            {
                // An id of -1 marks an unsaved item. The delete option stays hidden, OnBackPressed
                // always asks before leaving, and AssociaValoresCampos swaps the id for a sequence
                // value.
                this.itemPedido = new ItemPedido()
                {
                    idPedido = Arquitetura.regras.pedido.RegraPedido.pedido.idPedido,
                    idItemPedido = -1,
                    novo = true
                };
                // When the delivery branch is restricted, new items are fixed to the context
                // branch.
                if (RestringeFilialEntrega)
                {
                    // The setter also asks for stock, but produto has not been deserialized yet,
                    // so that lookup stops after showing 0. The real lookup runs later, from
                    // InicializaProduto.
                    this.filialDeEntrega = usuarioFilialDAO.GetPorIDFilial(Contexto.Instance.IDFilial);
                    ovTXT_FilialDeEntrega.Text = this.filialDeEntrega.descricao;
                }
            }

            // The product arrives serialized as JSON in the produto extra. For existing items,
            // InicializaSeletores later reloads it from the repository.
            this.produto = JsonConvert.DeserializeObject<Produto>(this.Intent.GetStringExtra("produto"));


            // The packaging row is shown by default, because the configuration read falls back to
            // 1.
            if (!Arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool("EXIBIR_EMBALAGEM_ITEMPEDIDO", "1"))
                ovTR_Embalagem.Visibility = ViewStates.Gone;

            // Sets a static flag on RegraItemPedido for the context branch. It therefore holds for
            // every later caller in the process, not only for this screen.
            Arquitetura.regras.pedido.RegraItemPedido.exibeMensagemEstoqueIndisponivel = "1".Equals(DCParametro.getParameterValue("EXIBE_MENSAGEM_ESTOQUE_INDISPONIVEL", Contexto.Instance.IDFilial));
            
            // Fills the screen before any handler is attached below, so the writes made while
            // filling do not trigger recalculations.
            PreencheTela(retirarAdicionalVencimento);

            // Collects the form items under the root layout into the static FormElements that
            // validation uses.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(this.ovTL_Parent, false, false, false);
            string simbolo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Comercializacao), TipoMonetario.TransacaoEntreRegistrantes).CurrencySymbol;
            // Replaces the SIMBOLO_MONETARIO token in each label with the trimmed currency symbol
            // of the commercial currency.
            foreach (ItemForm f in CRMActivity.FormElements)
            {
                f.Label.Text = f.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simbolo.Trim(), true);
            }
            // Fields become read-only when retroactive attendance edits are not allowed.
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, !permiteEditarAtendimentoRetroativo, true);

            #region Eventos
            ovIB_SelecionarDisponibilidade.Click += OvIB_SelecionarDisponibilidade_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Agente.Click += OvTXT_Agente_Click;
            ovTXT_FilialDeEntrega.Click += OvTXT_FilialDeEntrega_Click;
            // Quantity has two handlers. Text changes recompute freight at every keystroke, and
            // focus loss recalculates all values.
            ovTXT_Quantidade.FocusChange += OvTXT_Quantidade_FocusChange;
            ovTXT_Quantidade.TextChanged += OvTXT_Quantidade_TextChanged;
            ovTXT_ValorLiquidoUnitario.FocusChange += OvTXT_ValorLiquidoUnitario_FocusChange;
            ovTXT_ValorFreteUnitario.TextChanged += OvTXT_ValorFreteUnitario_TextChanged;
            ovTXT_PercentualDesconto.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            // The regular, punctuality, supplier and additional percentages share one focus
            // handler, so a change to any of them triggers the same recalculation.
            ovTXT_PercentualDescontoPontualidade.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualDescontoFornecedor.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualDescontoAdicional.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualComissao.FocusChange += OvTXT_PercentualComissao_FocusChange;
            ovTXT_ValorDesconto.FocusChange += OvTXT_ValorDesconto_FocusChange;
            ovTXT_DistanciaEntreFilialEntregaEFilialContexto.FocusChange += OvTXT_DistanciaEntreFilialEntregaEFilialContexto_FocusChange;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;

            #endregion
        }

        /// <summary>
        /// Sets up a new item from produto in a fixed order: texts, then price table and defaults,
        /// freight without totals, the net unit value from the table, one full recalculation, and
        /// finally stock and distance. An exception at any step ends the sequence without a
        /// message, leaving the remaining fields as they were.
        /// </summary>
        private void InicializaProduto()
        {
            try
            {
                ovTXT_Produto.Text = produto.ToString();
                ovTXT_Embalagem.Text = produto.Embalagem;
                ovTV_Quantidade.Text = this.GetString(Resource.String.lb_quantidade) + " (" + produto.um_sigla + ")";
                // The overload sets crop visibility, the quantity step, the default commission and
                // the branch, and it chooses the price table. The net unit value below depends on
                // that table.
                InicializaProduto(produto, Arquitetura.regras.pedido.RegraPedido.pedido.idCondicaoPagamento);
                if (produto != null)
                {
                    // false keeps freight from recalculating totals here, because CalculaValores
                    // below does that once, after the net unit value is set.
                    recuperaValorFreteUnitario(false);
                }
                controlaCampoTabelaDePreco();
                recuperaValorLiquidoUnitario();
                // Passes an empty field name because no single field was edited. Quantity messages
                // stay enabled.
                CalculaValores(String.Empty, true);
                recuperaDisponibilidadeEstoque();
                controlaCampoDistanciaEntreFilialEntregaEFilialContexto();
                recuperaDistanciaEntreFilialEntregaEFilialContexto();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles manual distance edits. When the field gains focus its text is stored in
        /// valorAtual; when it loses focus, a changed value is recorded for the route and freight
        /// is recomputed with totals.
        /// </summary>
        private void OvTXT_DistanciaEntreFilialEntregaEFilialContexto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
            string atual = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = atual;
            }
            else
            {
                if (!valorAtual.Equals(atual))
                {
                    // A distance typed by the user is saved for the order only in FOB mode for
                    // industrialised products, and only when the field is not empty.
                    if (produto.industrializado && RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif &&
                        !String.IsNullOrEmpty(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text))
                    {
                        // The route runs from the product's origin branch, or from the context
                        // branch when none is set, to the local branch.
                        // salvaControleFreteDistancia replaces the entry held for that route.
                        ControleFreteDistancia controleFreteDistancia = new ControleFreteDistancia()
                        {
                            origem = (decimal)(produto.idFilialOrigem ?? Contexto.Instance.IDFilial),
                            destino = (decimal)MobileContext.Instance.getIdLocalFilial(),
                            distancia = !String.IsNullOrEmpty(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text) ? (decimal?)Convert.ToDecimal(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text) : null
                        };
                        salvaControleFreteDistancia(controleFreteDistancia);
                    }
                    recuperaValorFreteUnitario();
                }
            }
        }

        private void OvTXT_ValorFreteUnitario_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (naoProcessarEventos) return;
        }

        private void OvTXT_Quantidade_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (naoProcessarEventos) return;
            // Each quantity change recalculates freight, because the freight rule depends on
            // quantity.
            recuperaValorFreteUnitario(true);
        }

        private void LimparCampos()
        {
            ovTXT_PercentualPremiacao.Text = null;
            ovTXT_ValorPremiacao.Text = null;
            ovTXT_ValorTabela.Text = null;
            ovTXT_Quantidade.Text = null;
            ovTXT_ValorLiquidoUnitario.Text = null;
            ovTXT_ValorComissao.Text = null;
            ovTXT_PercentualComissao.Text = null;
            ovTXT_SubTotal.Text = null;
            ovTXT_PercentualDesconto.Text = null;
            ovTXT_ValorDesconto.Text = null;
            ovTXT_Total.Text = null;
            ovTXT_ValorFreteUnitario.Text = null;
            itemPedido.valorPostergacaoAntecipacao = 0m;
            itemPedido.taxaPostergacaoAntecipacao = RegraPedido.taxa ?? 0.0;
            itemPedido.valorDesconto = 0;
            itemPedido.valorDescontoUnitario = 0;
            itemPedido.valorLiquidoUnitarioVendedor = 0;
            itemPedido.valorLiquidoUnitario = 0;
            itemPedido.percentualDesconto = 0m;
            itemPedido.percentualDescontoFornecedor = 0m;
            itemPedido.percentualDescontoAdicional = 0m;
            itemPedido.totalSemDesconto = 0m;
            itemPedido.total = 0m;

            ControlarComponentes();
        }

        /// <summary>
        /// RegraItemPedido.MaisQuantidade returns a success flag and the new quantity, computed
        /// from the current text and the product. On failure only the rule's messages are shown and
        /// the field is left unchanged.
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            var quantidade = RegraItemPedido.MaisQuantidade(ovTXT_Quantidade.Text, produto);
            if (!quantidade.Item1)
            {
                MostrarMensagens(GravityFlags.Center);
                return;
            }
            // Mutes handlers while the quantity is rewritten. CalculaValores clears the flag at
            // the end, so it must run after this.
            naoProcessarEventos = true;
            // Formats the new quantity with the product's fractional step, so the text matches the
            // decimals allowed in the field.
            ovTXT_Quantidade.Text = RegraItemPedido.ajustaUnidadeMedidaQuantidade(quantidade.Item2, this.produto.quantidadeFracao);
            // Freight is recomputed without totals, because CalculaValores on the next line
            // recalculates them once. Quantity messages are off for this change.
            recuperaValorFreteUnitario(false);
            CalculaValores("qtde", false);
        }

        /// <summary>
        /// Mirror of the plus button, using MenosQuantidade. The same muting and the same order of
        /// calls apply.
        /// </summary>
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            var quantidade = RegraItemPedido.MenosQuantidade(ovTXT_Quantidade.Text, produto);
            if (!quantidade.Item1)
            {
                MostrarMensagens(GravityFlags.Center);
                return;
            }
            naoProcessarEventos = true;
            ovTXT_Quantidade.Text = RegraItemPedido.ajustaUnidadeMedidaQuantidade(quantidade.Item2, this.produto.quantidadeFracao);
            recuperaValorFreteUnitario(false);
            CalculaValores("qtde", false);
        }

        /// <summary>
        /// Opens a stock popup for the product with a payment-condition filter. Picking an entry
        /// can update the product's stock and the delivery branch.
        /// </summary>
        private async void OvIB_SelecionarDisponibilidade_Click(object sender, EventArgs e)
        {
            List<Estoque> disponibilidadeEstoque = null;

            #region } LISTA DE ESTOQUES {
            if (produto != null)
            {
                Int64 idFilialEstoque = (this.filialDeEntrega?.idFilial ?? Contexto.Instance.IDFilial);
                // Same visibility rule as in recuperaDisponibilidadeEstoque: the seller's
                // permission first, then registrant exceptions, then the
                // EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO configuration.
                bool exibirEstoque = "1".Equals(Arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO)?.valor ?? "0");
                List<UsuarioRegistranteExcecoesTabela> listaUsuarioRegistranteExcecoesTabela = new UsuarioRegistranteExcecoesTabelaBO().GetListPorUsuario(vendedor.idUsuario);
                bool consultaEstoque =
                    vendedor.consultaEstoque ? true :
                    listaUsuarioRegistranteExcecoesTabela != null && listaUsuarioRegistranteExcecoesTabela.Count() > 0 ? false : exibirEstoque;
                if (!consultaEstoque)
                {
                    List<long?> listRegistrantesPermitidos = new List<long?>();
                    if (listaUsuarioRegistranteExcecoesTabela != null && listaUsuarioRegistranteExcecoesTabela.Count() > 0)
                    {
                        // When exceptions exist, the list passed to the stock query holds the ids
                        // of the products owned by the exception registrants.
                        var produtosPosseRegistranteExcecao = new ProdutoBO().GetListIDsByIDsRegistrante(listaUsuarioRegistranteExcecoesTabela.Select(x => x.IDRegistrante).ToList());
                        listRegistrantesPermitidos = produtosPosseRegistranteExcecao?.Select(x => (long?)x.IDProduto).ToList();
                    }
                    else
                        listRegistrantesPermitidos = null;
                    disponibilidadeEstoque = await EstoqueRepository.Instance.findEstoqueProdutoAsync(produto.idProduto, null, consultaEstoque, listRegistrantesPermitidos);
                }
                else
                    disponibilidadeEstoque = await EstoqueRepository.Instance.findEstoqueProdutoAsync(produto.idProduto, null, consultaEstoque);
            }
            else
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msgEstoqueProdutoSemSelecao, GetString(Resource.String.btnBuscarProduto)));
            #endregion

            #region } LISTA DE CONDICOES DE PAGAMENTO {
            // Payment conditions valid at the attendance start date for the order's billing
            // location. They fill the popup's filter list.
            List<CondicaoDePagamento> listaCondicoes = await SeletorRepository.CondicaoDePagamentoAsync(Arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataInicio, Arquitetura.regras.pedido.RegraPedido.pedido.idLocalFaturamento);
            // The "---" entry with id -1 sits at the top of the payment-condition selector.
            listaCondicoes.Insert(0, new CondicaoDePagamento() { idCondicaoPagamento = -1, descricao = "---" });
            #endregion

            #region } ABRE SELETOR DE ESTOQUE {
            // The title names the branch with the configured nomenclature. Each filter item
            // carries the order's own payment condition as objeto.
            abreSeletorPopup<DBNull>(string.Format(GetString(Resource.String.lbl_disponibilidade_filial_condicao_vendedor), Arquitetura.cm.geral.MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.lb_filial))),
                disponibilidadeEstoque, ((View)sender), new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(
                (s1, e1) =>
                {
                    // The picked row is cast back to Estoque. Its flag decides whether its
                    // quantity becomes the product's stock, and a null quantity is taken as 0.
                    var estoque = e1.Parent.GetItemAtPosition(e1.Position).Cast<Estoque>();
                    if (estoque.exibirestoque)
                    {
                        produto.estoque = estoque.quantidade.GetValueOrDefault();
                    }
                    // The delivery branch changes only for stock listed under the order's own
                    // payment condition.
                    if (estoque.idCondicaoDePagamento.GetValueOrDefault().Equals(RegraPedido.pedido.idCondicaoPagamento))
                    {
                        // Goes through the setter, so the branch text and the stock are refreshed
                        // for the new branch.
                        filialDeEntrega = usuarioFilialDAO.GetPorIDFilial(estoque.idFilial);
                    }
                }), todos: () => DBNull.Value, adicionarTodas: true, adicionarBtnVoltar: false,
                    consulta: listaCondicoes.Select(s => new Item() { id = s.idCondicaoPagamento, descricao = s.descricao, objeto = RegraPedido.pedido.idCondicaoPagamento }).ToList());
            #endregion

        }

        /// <summary>
        /// Validates a changed commission percentage against the product's commission and the
        /// total, then rewrites the commission value and shows any messages raised.
        /// </summary>
        private void OvTXT_PercentualComissao_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
            string atual = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = atual;
            }
            else
            {
                if (!valorAtual.Equals(atual))
                {
                    // The rule returns a validity flag, an optional allowed percentage and a
                    // commission value.
                    var comissao = RegraItemPedido.ValidaCampoPercentualComissao(ovTXT_PercentualComissao.Text, produto?.comissao, ovTXT_Total.Text);
                    if (!comissao.Item1)
                    {
                        if (comissao.Item2.HasValue)
                        {
                            // An invalid percentage is replaced by the allowed one, and the value
                            // is recomputed from the total afterwards in every case.
                            ovTXT_PercentualComissao.Text = comissao.Item2.Value.ToPercentual();
                        }
                        ovTXT_ValorComissao.Text = string.Format(configMonetaria, "{0:C}", comissao.Item3);
                    }
                    ovTXT_ValorComissao.Text = RegraItemPedido.CalculaValorComissao(ovTXT_Total.Text, ovTXT_PercentualComissao.Text);
                    MostrarMensagens(GravityFlags.Center);
                }
            }
        }

        /// <summary>
        /// When any of the four discount percentages has changed on focus loss, values are
        /// recalculated with the percDesconto key.
        /// </summary>
        private void OvTXT_PercentualDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
            string atual = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = atual;
            }
            else
            {
                if (!valorAtual.Equals(atual))
                {
                    CalculaValores("percDesconto");
                }
            }
        }
        /// <summary>
        /// Recalculates with the valLiq key when the net unit value changed while the field had
        /// focus.
        /// </summary>
        private void OvTXT_ValorLiquidoUnitario_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
            string atual = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = atual;
            }
            else
            {
                if (!valorAtual.Equals(atual))
                {
                    CalculaValores("valLiq");
                }
            }
        }

        /// <summary>
        /// Recalculates with the valDesc key when the discount value changed while the field had
        /// focus.
        /// </summary>
        private void OvTXT_ValorDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
            string atual = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = atual;
            }
            else
            {
                if (!valorAtual.Equals(atual))
                {
                    CalculaValores("valDesc");
                }
            }
        }

        private void OvTXT_PercentualDescontoFornecedor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
        }
        /// <summary>
        /// Quantity edits take effect on focus loss. All values are then recomputed, with quantity
        /// messages enabled.
        /// </summary>
        private void OvTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos) return;
            string atual = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = atual;
            }
            else
            {
                if (!valorAtual.Equals(atual))
                {
                    // A quantity of zero or an unparseable one is replaced by the product's
                    // fractional step rather than left at zero.
                    if (((EditText)sender).Text.ToDecimal().GetValueOrDefault() == 0M)
                        ((EditText)sender).Text = produto.quantidadeFracao.GetValueOrDefault().ToNumero(4);
                    CalculaValores("qtde");
                }
            }
        }

        /// <summary>
        /// Loads crops through UtilsEDroid.EditTextTask with the tapped field and opens a popup.
        /// Picking a crop sets safra, shows its description and recomputes freight with totals.
        /// </summary>
        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            listSeletorSafras = await UtilsEDroid.EditTextTask(async () => await SeletorRepository.SafrasAsync(), ((EditText)sender));
            abreSeletorPopup<DBNull>(Resource.String.lb_safra, listSeletorSafras, ((View)sender), new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(
            (s1, e1) =>
             {
                 safra = e1.Parent.GetItemAtPosition(e1.Position).Cast<Safra>();
                 ((EditText)sender).Text = safra.descricao;
                 recuperaValorFreteUnitario();
             }), function: () => DBNull.Value);
        }

        /// <summary>
        /// Loads agents and opens a popup with a none option. Picking sets agente and shows its
        /// name; none sets agente to null, which is saved as no agent.
        /// </summary>
        private async void OvTXT_Agente_Click(object sender, EventArgs e)
        {
            listSeletorAgentes = await UtilsEDroid.EditTextTask(async () => await SeletorRepository.AgentesAsync(), ((EditText)sender));
            abreSeletorPopup<DBNull>(Resource.String.lb_agente, listSeletorAgentes, ((View)sender), new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(
            (s1, e1) =>
             {
                 agente = e1.Parent.GetItemAtPosition(e1.Position).Cast<Agente>();
                 ((EditText)sender).Text = agente.nome;
             }), function: () => DBNull.Value, adicionarNenhum: true, adicionarBtnVoltar: false, nenhum: (s2, e2) =>
              {
                  agente = null;
              });
        }

        /// <summary>
        /// Loads the user's branches. A pick goes through the filialDeEntrega setter, and then the
        /// freight field's visibility and the freight value are refreshed.
        /// </summary>
        private async void OvTXT_FilialDeEntrega_Click(object sender, EventArgs e)
        {
            listSeletorFiliaisDeEntrega = await UtilsEDroid.EditTextTask(async () => await SeletorRepository.FiliaisDoUsuarioAsync(), ((EditText)sender));
            abreSeletorPopup<DBNull>(String.Format(GetString(Resource.String.lbl_filial_entrega_vendedor), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.lb_filial))), listSeletorFiliaisDeEntrega, ((View)sender), new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(
            (s1, e1) =>
            {
                filialDeEntrega = e1.Parent.GetItemAtPosition(e1.Position).Cast<UsuarioFilial>();
                controlaCampoValorFreteUnitario();
                recuperaValorFreteUnitario();
            }), function: () => DBNull.Value);
        }

        /// <summary>
        /// Save is visible only when the order can be edited and retroactive edits are allowed, and
        /// it is hidden again for read-only items in FOB freight mode. Delete also requires a saved
        /// item, one whose id is not -1.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            this.MenuInflater.Inflate(Resource.Menu.activity_menu_ok_remover, menu);
            menuItemSalvar = menu.FindItem(Resource.Id.opc_ok);
            menuItemSalvar.SetVisible(RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo);
            if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif)
            {
                if (itemPedido.somenteLeitura.Equals(1))
                {
                    menuItemSalvar.SetVisible(false);
                }
            }
            menu.FindItem(Resource.Id.opc_excluir).SetVisible(RegraPedido.PedidoPodeSerEditado(false) && itemPedido.idItemPedido != -1 && permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Delete asks for confirmation first. Save runs Salvar on the UI thread through
        /// ExecuteTask; on success the screen returns Ok with its own Intent and closes.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.opc_excluir:
                    excluirItemPedido(itemPedido);
                    break;
                case Resource.Id.opc_ok:
                    // Read-only items are never saved.
                    if (!itemPedido.somenteLeitura.Equals(1))
                        this.RunOnUiThread(async () =>
                        await UtilsEDroid.ExecuteTask(() =>
                        this.RunOnUiThread(() =>
                        {
                            if (Salvar(itemPedido, produto))
                            {
                                SetResult(Result.Ok, Intent);
                                this.Finish();
                            }
                        })));
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// After confirmation the item is unchecked and deleted through the rule. The screen
        /// returns Ok and closes whether or not the rule reported success, while the order flag and
        /// the product cache change only on success.
        /// </summary>
        private void excluirItemPedido(ItemPedido itemPedido)
        {
            this.abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.msg_confirmacao_exclusao, (s2, e2) =>
            {
                itemPedido.check = false;

                if (RegraItemPedido.ExcluirItemPedido(itemPedido.idItemPedido))
                {
                    // An order left without items no longer counts as new.
                    if (Arquitetura.regras.pedido.RegraPedido.pedido.listItemPedido?.Count == 0)
                        Arquitetura.regras.pedido.RegraPedido.pedido.novo = false;

                    // The sellable-products cache is cleared so the list reflects the removal.
                    Arquitetura.repository.produto.ProdutoRepository.cacheProdutosQueEuPossoVenderMulti?.Clear();
                }
                SetResult(Result.Ok, Intent);
                this.Finish();
            }, (s2, e2) => { });
        }

        /// <summary>
        /// Fills the screen either from the stored item or as a new item. It then applies, in this
        /// order, credit data, component visibility, the punctuality layout, integrated product
        /// information and the read-only state.
        /// </summary>
        private void PreencheTela(bool retirarAdicionalVencimento = false)
        {
            // Captured before itemPedido is replaced by the stored record. It decides at the end
            // whether InicializaProduto runs.
            bool novo = itemPedido.novo;
            if (!itemPedido.novo)
            {
                // The stored record replaces the placeholder, so every later read sees the saved
                // values.
                itemPedido = itemPedidoDAO.GetPorID(itemPedido.idItemPedido);
                if (retirarAdicionalVencimento)
                {
                    // Drops the due-date addition by rebuilding the price from the table price
                    // plus the surcharge. For example, 100 + 3 = 103 per unit, and with a quantity
                    // of 10 the total is 1030.
                    var valorUnitario = (itemPedido.valorItemTabelaPreco ?? 0) + itemPedido.valorAcrescimo;
                    itemPedido.total = valorUnitario * itemPedido.quantidade;
                    itemPedido.valorItemUnitario = valorUnitario;
                    itemPedido.valorLiquidoUnitario = valorUnitario;
                    itemPedido.valorLiquidoUnitarioVendedor = itemPedido.valorLiquidoUnitario;
                }
                // Must run after the record is loaded, because it reads the item's product, price
                // table, crop, agent and branch ids. It also replaces produto.
                InicializaSeletores();
                // The saved rate is a percentage, while the screen and RegraPedido.taxa work with
                // a fraction. For example, 2.5 becomes 0.025. This must run once per load, or the
                // rate would be divided twice.
                itemPedido.taxaPostergacaoAntecipacao = itemPedido.taxaPostergacaoAntecipacao / 100;
                RegraPedido.taxa = itemPedido.taxaPostergacaoAntecipacao;
                ovTXT_Produto.Text = itemPedido.produto;
                ovTXT_Embalagem.Text = itemPedido.embalagem;
                ovTV_Quantidade.Text = this.GetString(Resource.String.lb_quantidade) + " (" + itemPedido.sigla + ")";
                // A later write with itemTabelaDePreco overwrites this text, and that later value
                // is what the field shows.
                ovTXT_TabelaDePrecos.Text = itemPedido.tabelaDePreco;
                ovTXT_ValorTabela.Text = itemPedido.valorItemTabelaPreco.HasValue ? string.Format(configMonetaria, "{0:C}", itemPedido.valorItemTabelaPreco.Value) : null;
                // The quantity is formatted with the item's fractional step, so whole steps show
                // no decimals.
                ovTXT_Quantidade.Text = RegraItemPedido.ajustaUnidadeMedidaQuantidade(itemPedido.quantidade, itemPedido.quantidadeFracao);
                ovTXT_ValorPostergacaoAntecipacao.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorPostergacaoAntecipacao);
                // The stored net unit value includes freight, and the field shows it without
                // freight. For example, 105 stored with 5 of freight is displayed as 100.
                itemPedido.valorLiquidoUnitario -= itemPedido.valorFreteUnitario;
                ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario);
                ovTXT_ValorFreteUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorFreteUnitario);
                ovTXT_PercentualDesconto.Text = itemPedido.percentualDesconto.ToPercentual();
                ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorDesconto);
                ovTXT_PercentualDescontoFornecedor.Text = itemPedido.percentualDescontoFornecedor.ToPercentual();
                ovTXT_PercentualDescontoAdicional.Text = itemPedido.percentualDescontoAdicional.ToPercentual();
                ovTXT_ValorComissao.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorComissao);
                ovTXT_PercentualComissao.Text = itemPedido.percentualComissao.ToPercentual();
                ovTXT_ValorPremiacao.Text = itemPedido.valorPremiacao.HasValue ? string.Format(configMonetaria, "{0:C}", itemPedido.valorPremiacao.Value) : null;
                ovTXT_PercentualPremiacao.Text = itemPedido.percentualPremiacao.HasValue ? itemPedido.percentualPremiacao.Value.ToPercentual() : null;
                ovTXT_DataDeEntrega.Text = itemPedido.dataEntrega.HasValue ? itemPedido.dataEntrega.Value.ToShortDateString() : null;
                ovTXT_Observacao.Text = itemPedido.observacao;
                ovTXT_SubTotal.Text = string.Format(configMonetaria, "{0:C}", itemPedido.totalSemDesconto);
                ovTXT_Safra.Text = itemPedido.safra;
                ovTXT_TabelaDePrecos.Text = itemPedido.itemTabelaDePreco;
                ovTXT_FilialDeEntrega.Text = itemPedido.filialEntrega;
                ovTXT_Agente.Text = itemPedido.agente;
                // The agent commission shows three decimals, and a null value leaves the field
                // empty.
                ovTXT_ValorComissaoAgente.Text = itemPedido.valorComissaoAgente.HasValue ? itemPedido.valorComissaoAgente.Value.ToNumero(3) : null;
                ovTXT_PercentualDescontoPontualidade.Text = itemPedido.percentualDescontoPontualidade.ToPercentual();
                // The total is rebuilt from the unit value times the quantity, not read from the
                // saved total.
                ovTXT_Total.Text = string.Format(configMonetaria, "{0:C}", (itemPedido.valorItemUnitario * itemPedido.quantidade));
                // Once the texts are set, stock, the distance row, the distance, the freight field
                // and the quantity decimals are refreshed for the loaded item.
                recuperaDisponibilidadeEstoque();
                controlaCampoDistanciaEntreFilialEntregaEFilialContexto();
                recuperaDistanciaEntreFilialEntregaEFilialContexto();
                controlaCampoValorFreteUnitario();
                ajustaUnidadeMedida(itemPedido.quantidadeFracao);
                // For an existing item, crop visibility comes from the repository's product rule,
                // and a required crop makes the crop field mandatory.
                if (!produtoDAO.ProdutoRequerSafra(produto.idProduto))
                {
                    ovTR_Safra.Visibility = ViewStates.Gone;
                    CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
                }
                else
                {
                    ovTR_Safra.Visibility = ViewStates.Visible;
                    ovTXT_Safra.attr_isRequired = true;
                    CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
                }
            }
            else
            {
                // A new item starts with the crop row hidden. InicializaProduto shows it when the
                // product requires a crop.
                ovTR_Safra.Visibility = ViewStates.Gone;

                // A new item takes the order's delivery date when the order has one.
                ovTXT_DataDeEntrega.Text = Arquitetura.regras.pedido.RegraPedido.pedido.dataEntrega?.ToShortDateString();

                // A single available branch is picked automatically. Otherwise the branch of the
                // order's first item, by lowest id, is reused; if that branch is not in the user's
                // list, the setter receives null.
                List<UsuarioFilial> usuariosFilial = SeletorRepository.FiliaisDoUsuario();
                if (usuariosFilial != null && usuariosFilial.Count == 1)
                    filialDeEntrega = usuariosFilial.FirstOrDefault();
                else
                {
                    if (Arquitetura.regras.pedido.RegraPedido.pedido.listItemPedido?.Count > 0)
                    {
                        ItemPedido item = Arquitetura.regras.pedido.RegraPedido.pedido.listItemPedido.OrderBy(s => s.idItemPedido).FirstOrDefault();
                        if (item != null)
                            filialDeEntrega = usuariosFilial.Where(s => s.idFilial == item.idFilialEntrega).FirstOrDefault();
                    }
                }
            }
            // Refreshes the partner's credit table and makes sure a LimiteCredito object exists,
            // even if the table left none.
            Arquitetura.regras.pedido.RegraPedidoVencimento.PreencherTabelaLimiteCredito(Arquitetura.regras.atendimento.RegraAtendimento.atendimento.idParceiro);
            Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.limiteCredito = Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.limiteCredito ?? new Arquitetura.regras.pedido.LimiteCredito();
            // Credit still free after this item. For example, 5000 available minus an item total
            // of 1200 leaves 3800. A missing available amount counts as 0.
            Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = ((Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0) - itemPedido.total);
            // Runs after filling, because several of its choices depend on field texts such as the
            // supplier and additional discounts and the delivery date.
            ControlarComponentes();
            // The punctuality discount is shown only when PedidoActivity's selected payment
            // condition has pontualidadeDesconto set.
            if (!PedidoActivity.condicaoDePagamentoSelecionada.pontualidadeDesconto)
            {
                PedidoItens_ovLL_PercentualDescontoPontualidade.Visibility = ViewStates.Gone;
                // Collapses the punctuality field and splits its space between percentage and
                // value in a 0.63/0.37 ratio. The 16 dp margin becomes pixels through density; at
                // density 2 that is 32 px.
                var param = new TableRow.LayoutParams(0, 0) { Weight = 0 };
                PedidoItens_ovLL_PercentualDescontoPontualidade.LayoutParameters = param;
                var paramDesconto = new TableRow.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent)
                {
                    RightMargin = 0,
                    Weight = 0.63f
                };
                PedidoItens_ovLL_PercentualDesconto.LayoutParameters = paramDesconto;
                var paramValorDesconto = new TableRow.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent)
                {
                    LeftMargin = Convert.ToInt32(16 * Resources.DisplayMetrics.Density),
                    RightMargin = 0,
                    Weight = 0.37f
                };
                PedidoItens_ovLL_ValorDesconto.LayoutParameters = paramValorDesconto;
            }
            else
            {
                PedidoItens_ovLL_PercentualDescontoPontualidade.Visibility = ViewStates.Visible;
            }
            // Only now, after visibility and parameters are applied, does a new item get its price
            // table and defaults.
            if (novo)
            {
                InicializaProduto();
            }
            ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Gone;
            ovTXT_InformacoesProdutoIntegrado.Text = string.Empty;
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);

            // Integrated product information for the product at the context branch. The row stays
            // hidden when the result is null or its text is empty.
            var informacoesProdutoIntegrado = new InformacoesProdutoIntegradoBO().GetInformacoesProdutoIntegradoByIDProdutoIDFilial(produto.idProduto, MobileContext.Instance.getIdFilial());
            if (informacoesProdutoIntegrado != null &&
                informacoesProdutoIntegrado.InformacoesProduto != null &&
                informacoesProdutoIntegrado.InformacoesProduto != "")
            {
                ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Visible;
                ovTXT_InformacoesProdutoIntegrado.Text = informacoesProdutoIntegrado.InformacoesProduto;
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
            }

            // Read-only items or orders that cannot be edited disable every field after filling.
            if (!RegraPedido.PedidoPodeSerEditado(false) || itemPedido.somenteLeitura.Equals(1))
            {
                CRMActivity.el.SetEnableAll(ovTL_Parent, false);
            }
        }

        /// <summary>
        /// Rebuilds the selections for an existing item. The product is reloaded and then overlaid
        /// with the weight, industrialised flag, freight type and origin branch saved on the item,
        /// so freight uses the item's values.
        /// </summary>
        private void InicializaSeletores()
        {
            this.produto = produtoDAO.GetPorID(itemPedido.idProduto);
            produto.peso = itemPedido.peso;
            produto.industrializado = itemPedido.industrializado;
            produto.tipoFrete = itemPedido.TipoFrete;
            produto.idFilialOrigem = itemPedido.idFilialOrigem;
            produto.filialOrigem = itemPedido.filialOrigem;

            if (itemPedido.idItemTabelaDePreco != null)
            {
                // Looks for the saved table item among the price tables that SeletorRepository
                // returns for the product, matching by item id.
                this.itemTabelaPreco = SeletorRepository.TabelaPrecoPorProduto(produto.idProduto)
                    .Where(s => s.IDItemTabelaDePreco == itemPedido.idItemTabelaDePreco.Value).FirstOrDefault();
            }
            if (this.itemTabelaPreco == null)
            {
                if (itemPedido.idItemTabelaDePreco != null)
                {
                    // When the saved table is no longer offered, a stub keeps only its id and
                    // description. Price-based code therefore sees the default price.
                    this.itemTabelaPreco = new ItemTabelaPreco();
                    this.itemTabelaPreco.IDItemTabelaDePreco = itemPedido.idItemTabelaDePreco.Value;
                    this.itemTabelaPreco.descricao = itemPedido.itemTabelaDePreco;
                }
            }
            // -1 marks no agent or crop, and saving turns it back into null.
            this.agente = new Agente() { idAgente = itemPedido.idAgente ?? -1, nome = itemPedido.agente };
            this.safra = new Safra() { idSafra = itemPedido.idSafra ?? -1, descricao = itemPedido.safra };
            // The setter refreshes the text and the stock for the saved branch.
            this.filialDeEntrega = usuarioFilialDAO.GetPorIDFilial(itemPedido.idFilialEntrega);
            selecionaFilialEntrega();
        }

        /// <summary>
        /// Applies parameter-driven visibility and enablement. Each parameter read falls back to 0
        /// when missing, which hides the commission and discount rows and keeps the observation row
        /// visible.
        /// </summary>
        private void ControlarComponentes()
        {
            if ("0".Equals(DataUtils.GetParameterValue("EXIBIR_COMISSAO_NO_PEDIDO") ?? "0"))
            {
                ovTR_Comissao.Visibility = ViewStates.Gone;
            }
            if ("0".Equals(DataUtils.GetParameterValue("EXIBIR_DESCONTO_RS_PEDIDO") ?? "0"))
            {
                ovTR_Desconto.Visibility = ViewStates.Gone;
                ovTR_TotalSemDesconto.Visibility = ViewStates.Gone;
            }
            bool recebePremiacao = false;
            // The bonus fields depend on the first partner returned for the attendance's partner.
            // When there is no partner, there is no bonus.
            Parceiro parceiro = parceiroDAO.findParceirosDoUsuario(Arquitetura.regras.atendimento.RegraAtendimento.atendimento.idParceiro).FirstOrDefault();
            if (parceiro != null)
                recebePremiacao = parceiro.recebePremiacao;
            controlaCamposPremiacao(recebePremiacao);
            // The delivery date is editable only when the parameter is 1.
            if ((DataUtils.GetParameterValue("PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO") ?? "0").Equals("1"))
            {
                ovTXT_DataDeEntrega.Enabled = true;
            }
            else
            {
                ovTXT_DataDeEntrega.Enabled = false;
            }
            // Without registered agents, both agent rows are hidden.
            if (!agenteDAO.ExisteAgentes())
            {
                ovTR_Agente.Visibility = ViewStates.Gone;
                ovTR_ValorComissaoAgente.Visibility = ViewStates.Gone;
            }
            if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO", null, false) ?? "0").Equals("1"))
            {
                ovLL_PercentualDescontoFornecedor.Visibility = ViewStates.Visible;
                deveValidarDescontos = true;
            }
            else if (!ovTXT_PercentualDescontoFornecedor.Text.IsNullOrEmpty())
            {
                ovLL_PercentualDescontoFornecedor.Visibility = ViewStates.Visible;
                ovTXT_PercentualDescontoFornecedor.Enabled = false;
            }
            if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO", null, false) ?? "0").Equals("1"))
            {
                ovLL_PercentualDescontoAdicional.Visibility = ViewStates.Visible;
                // When the supplier field is hidden, the additional field takes the full row width
                // with weight 1.
                if (ovLL_PercentualDescontoFornecedor.Visibility == ViewStates.Gone)
                {
                    ovLL_PercentualDescontoAdicional.LayoutParameters = new TableRow.LayoutParams(0, WindowManagerLayoutParams.WrapContent, 1);
                }
                deveValidarDescontos = true;
            }
            else
            {
                if (ovLL_PercentualDescontoFornecedor.Visibility == ViewStates.Visible)
                {
                    // When only the supplier field is visible, it takes the full row width.
                    ovLL_PercentualDescontoFornecedor.LayoutParameters = new TableRow.LayoutParams(0, WindowManagerLayoutParams.WrapContent, 1);
                }
                if (!ovTXT_PercentualDescontoAdicional.Text.IsNullOrEmpty())
                {
                    ovLL_PercentualDescontoFornecedor.Visibility = ViewStates.Visible;
                    ovTXT_PercentualDescontoAdicional.Enabled = false;
                }
            }

            // Summed-discount validation is off when the discount applies to the net unit value.
            deveValidarDescontos = deveValidarDescontos && !RegraPedido.descontoSobreValorLiquidoUnitario;

            // Disabled when the user is restricted, or when the parameter is off, the order
            // already has items and this item is new.
            ovTXT_FilialDeEntrega.Enabled = !this.RestringeFilialEntrega && this.permiteAlteracaoFilialEntrega;

            if ((DataUtils.GetParameterValue("OCULTAR_OBSERVACAO_ITEMPEDIDO") ?? "0").Equals("1"))
            {
                ovTR_Observacao.Visibility = ViewStates.Gone;
            }
            // The branch label uses the configured nomenclature for branch.
            ovTV_FilialDeEntrega.Text = String.Format(GetString(Resource.String.lbl_filial_entrega_vendedor), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.lb_filial)));

            // A new item with a locked, required date gets today's date.
            if (itemPedido.novo && !ovTXT_DataDeEntrega.Enabled)
            {
                if (itemPedido.dataEntrega == null && ovTXT_DataDeEntrega.Text.IsNullOrEmpty() && ovTXT_DataDeEntrega.attr_isRequired)
                {
                    ovTXT_DataDeEntrega.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
                }
            }

            if (itemPedido.dataEntrega == null)
            {
                // Products or classes that require a manual delivery date start with the field
                // empty.
                if (new ClasseDeProdutoBO().GetByProduto(produto?.idProduto ?? -1)?.InformarDataEntregaManual ?? false)
                    ovTXT_DataDeEntrega.Text = string.Empty;
            }

            if (itemPedido.dataEntrega == null)
            {
                // The product's own flag can also empty the date, checked after the product class.
                if (new ProdutoBO().Get(produto?.idProduto ?? -1)?.InformarDataEntregaManual ?? false)
                    ovTXT_DataDeEntrega.Text = string.Empty;
            }

            // These refresh the price-table requirement and the distance and freight rows.
            // controlaCampoTabelaDePreco re-enables the discount, commission and bonus fields, so
            // the read-only step below must come after it.
            this.controlaCampoTabelaDePreco();
            this.controlaCampoDistanciaEntreFilialEntregaEFilialContexto();
            this.controlaCampoValorFreteUnitario();
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
            if (!RegraPedido.PedidoPodeSerEditado(false))
            {
                CRMActivity.el.SetEnableAll(ovTL_Parent, false);
            }
        }

        /// <summary>
        /// Função que controla os campos relacionados a premiação da tela que o usuario ve para calcular o pedido
        /// </summary>
        /// <param name="recebePremiacao">Se o usuario que está fazendo o pedido tem permissã para receber premiação</param>
        private void controlaCamposPremiacao(bool recebePremiacao)
        {
            var exibirPremiacao = ConfiguracoesDAO.GetConfiguracao(DCConfiguracao.EXIBIR_PREMIACAO_ITEMPEDIDO)?.Valor ?? "0";
            // Configuration values: 1 shows percentage and value, 2 shows only the percentage, 3
            // shows only the value, and anything else hides the bonus row. Nothing is shown if the
            // partner does not receive bonuses.
            if ((exibirPremiacao == "2" || exibirPremiacao == "1") & recebePremiacao)
            {
                RecuperaPremiacao();
                ovTR_Premiacao.Visibility = ViewStates.Visible;
                ovLL_PercentualPremiacao.Visibility = ViewStates.Visible;
                if (exibirPremiacao == "1")
                {
                    ovLL_ValorPremiacao.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovLL_ValorPremiacao.Visibility = ViewStates.Gone;
                    ovTXT_ValorPremiacao.Text = null;
                }
            }
            else
            {
                if (exibirPremiacao == "3" & recebePremiacao)
                {
                    RecuperaPremiacao();
                    ovTR_Premiacao.Visibility = ViewStates.Visible;
                    ovLL_ValorPremiacao.Visibility = ViewStates.Visible;
                    ovLL_PercentualPremiacao.Visibility = ViewStates.Gone;
                    ovTXT_PercentualPremiacao.Text = null;
                }
                else
                {
                    ovTR_Premiacao.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Função que verifica se esta criando um novo registro pedido, e recupera a premiação da tablea de preço 
        /// </summary>
        private void RecuperaPremiacao()
        {
            // Bonuses are copied from the price table only for new items, so an edited item keeps
            // the values it was saved with.
            if (!itemPedido.novo)
                return;
            if (this.itemTabelaPreco != null)
            {
                ovTXT_PercentualPremiacao.Text = itemTabelaPreco.percentualPremiacao.HasValue ? itemTabelaPreco.percentualPremiacao.Value.ToPercentual() : null;
                ovTXT_ValorPremiacao.Text = itemTabelaPreco.valorPremiacao.HasValue ? string.Format(configMonetaria, "{0:C}", itemTabelaPreco.valorPremiacao.Value) : null;
            }
            else
            {
                ovTXT_PercentualPremiacao.Text = null;
                ovTXT_ValorPremiacao.Text = null;
            }
        }

        /// <summary>
        /// Copies screen values into itemPedido. With validar true it also runs every check and may
        /// offer to block the order. With false it only copies, failing on an empty quantity, a
        /// date problem with no branch, or a cleared deveSalvar. It returns true at once, without
        /// copying, when the order cannot be edited.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            if (!RegraPedido.PedidoPodeSerEditado(false))
                return true;

            if (validar)
            {
                if (!CRMActivity.fv.Validate(CRMActivity.FormElements)) return false;
                // Moving focus to the container fires the focus-loss handler of the field being
                // edited, so its recalculation runs before the values are read below.
                ovTL_Parent.RequestFocus();
                // The quantity must satisfy the product rules. On failure the field takes focus
                // and the queued messages are shown.
                if (!RegraItemPedido.ValidaCampoQuantidade(ovTXT_Quantidade.Text, produto))
                {
                    ovTXT_Quantidade.RequestFocus();
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }
                // The rule checks the net unit value against the table and the attendance start
                // date. Only its flag is used here.
                Tuple<bool, decimal?> retornoDoValidaCampoValorLiquidoUnitario = RegraItemPedido.ValidaCampoValorLiquidoUnitario(ovTXT_ValorLiquidoUnitario.Text, itemTabelaPreco, Arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataInicio);
                if (!retornoDoValidaCampoValorLiquidoUnitario.Item1)
                {
                    ovTXT_ValorLiquidoUnitario.RequestFocus();
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Summed discount check. It shows its own message when it fails.
                if (!validouDescontos(ovTXT_PercentualDescontoFornecedor.Text, ovTXT_PercentualDesconto.Text, ovTXT_PercentualDescontoAdicional.Text))
                {
                    return false;
                }
            }

            // deveSalvar works as a one-shot switch. When something has cleared it, this call
            // restores it to true and refuses exactly once, so the next attempt goes through.
            if (!RegraPedido.deveSalvar)
            {
                RegraPedido.deveSalvar = true;
                return false;
            }

            // Unidade de Medida
            if (produto != null)
            {
                // Product identity, unit, weight, volume and freight data are copied onto the
                // item, and a missing weight is stored as 0.
                itemPedido.idProduto = produto.idProduto;
                itemPedido.codigo_produto = produto.codigo;
                itemPedido.produto = produto.descricao;
                itemPedido.sigla = produto.um_sigla;
                itemPedido.peso = produto.peso ?? 0;
                itemPedido.volume = produto.volumeCubico;
                itemPedido.TipoFrete = produto.tipoFrete;
                itemPedido.industrializado = produto.industrializado;
                itemPedido.idFilialOrigem = produto.idFilialOrigem;
            }

            // Tabela de preços
            itemPedido.idTabelaDePreco = itemTabelaPreco?.IDTabelaDePreco;
            itemPedido.tabelaDePreco = itemTabelaPreco?.descricao ?? "";
            // Item da tabela de preços
            itemPedido.idItemTabelaDePreco = itemTabelaPreco?.IDItemTabelaDePreco;
            itemPedido.itemTabelaDePreco = itemTabelaPreco?.descricao ?? "";
            itemPedido.valorPremiacaoItemTabelaDePreco = itemTabelaPreco?.valorPremiacao;
            itemPedido.percentualPremiacaoItemTabelaDePreco = itemTabelaPreco?.percentualPremiacao;
            itemPedido.descontoMaximo = itemTabelaPreco?.descontoMaximo;

            // Quantidade
            if (String.IsNullOrEmpty(ovTXT_Quantidade.Text)) return false;
            // Value throws if the text is not empty but cannot be parsed. The empty case is
            // already rejected on the line above.
            itemPedido.quantidade = ovTXT_Quantidade.Text.ToDecimal().Value;

            // Copies the rate as the fraction held in RegraPedido.taxa, or 0 when it is unset.
            itemPedido.taxaPostergacaoAntecipacao = RegraPedido.taxa ?? 0.0;
            // Percentages whose text ToDecimal turns into null count as 0, and every percentage
            // passes through RegraGeral.ajustaValor.
            itemPedido.percentualDescontoFornecedor = RegraGeral.ajustaValor(ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault());
            itemPedido.percentualDescontoAdicional = RegraGeral.ajustaValor(ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault());
            itemPedido.percentualComissao = RegraGeral.ajustaValor(ovTXT_PercentualComissao.Text.ToDecimal().GetValueOrDefault());
            if (!String.IsNullOrEmpty(ovTXT_ValorComissao.Text))
                itemPedido.valorComissao = RegraGeral.ajustaValor(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorComissao.Text, configMonetaria), configMonetaria.CurrencyDecimalDigits);
            itemPedido.percentualPremiacao = RegraGeral.ajustaValor(ovTXT_PercentualPremiacao.Text.ToDecimal().GetValueOrDefault());
            if (!String.IsNullOrEmpty(ovTXT_ValorPremiacao.Text))
                itemPedido.valorPremiacao = RegraGeral.ajustaValor(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorPremiacao.Text, configMonetaria), configMonetaria.CurrencyDecimalDigits);
            itemPedido.observacao = ovTXT_Observacao.Text;
            itemPedido.percentualDescontoPontualidade = RegraGeral.ajustaValor(ovTXT_PercentualDescontoPontualidade.Text.ToDecimal().GetValueOrDefault());

            // A branch with idFilial -1 counts as no branch. In that case the item is accepted
            // without a delivery branch only if the date check passes; otherwise a validation
            // message is queued and the copy stops.
            if (filialDeEntrega != null && filialDeEntrega.idFilial != -1)
            {
                // The chosen branch is also stored on the shared RegraPedido control object, and
                // the item takes its id and description from there.
                Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.item.dataFilialEntrega = this.filialDeEntrega;
                itemPedido.idFilialEntrega = Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.item.dataFilialEntrega.idFilial;
                itemPedido.filialEntrega = Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.item.dataFilialEntrega.descricao;
            }
            else if (itemPedidoDAO.VerificaDataEntrega(itemPedido, false))
            {
                Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.item.dataFilialEntrega = null;
                itemPedido.idFilialEntrega = -1;
                itemPedido.filialEntrega = null;
            }
            else
            {
                Arquitetura.regras.geral.RegraGeral.AddMensagemValidacao(GetString(Resource.String.msg_alguns_produtos_incompativeis_com_DataDeEntrega_selecionada));
                return false;
            }

            itemPedido.dataEntrega = ovTXT_DataDeEntrega.Text.ParseDateTime();

            if (this.safra != null && this.safra.idSafra != -1)
            {
                itemPedido.idSafra = safra.idSafra;
                itemPedido.safra = safra.descricao;
            }
            else
            {
                itemPedido.idSafra = null;
                itemPedido.safra = null;
            }

            if (this.agente != null && this.agente.idAgente != -1)
            {
                itemPedido.idAgente = this.agente.idAgente;
                itemPedido.agente = this.agente.nome;
            }
            else
            {
                itemPedido.idAgente = null;
                itemPedido.agente = null;
            }

            // Delivery-date rules are checked only when validating, after the branch, crop and
            // agent have been copied.
            if (validar && !RegraItemPedido.ValidaDataEntregaItemPedido(itemPedido))
            {
                MostrarMensagens(GravityFlags.Center);
                return false;
            }

            // Only a positive agent commission is stored. Zero, negative or unparseable text
            // leaves the value null.
            itemPedido.valorComissaoAgente = null;
            decimal valor = ovTXT_ValorComissaoAgente.Text.ToDecimal().GetValueOrDefault();
            valor = RegraGeral.ajustaValor(valor);
            if (valor > 0)
                itemPedido.valorComissaoAgente = valor;

            // The new id is drawn from the ITEMPEDIDO sequence even when validar is false. This
            // means the back-press and freight paths also give a new item a real id before it is
            // saved.
            itemPedido.idItemPedido = (itemPedido.idItemPedido == -1 ? DralaTra.getInstance().getNextID("ITEMPEDIDO") : itemPedido.idItemPedido);

            if (validar)
            {
                // Item-level rules run after the id is assigned.
                if (!RegraItemPedido.ValidaItemPedido(itemPedido))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Credit check for this item against the partner's limit.
                if (!RegraItemPedido.ValidaLimiteDeCredito(itemPedido))
                {
                    // The order is flagged as credit-blocked before the parameter is read, so the
                    // flag stays set whichever path follows.
                    RegraPedido.regraPedidoControle.bloqueadoPorLimiteDeCredito = true;
                    bool parameterLimiteBloqueiaItemPedido = false;
                    try
                    {
                        // A missing or unreadable parameter counts as "does not block", so the
                        // user is offered to block the whole order instead.
                        parameterLimiteBloqueiaItemPedido = (DCParametro.getParameterValue("LIMITECREDITO_BLOQUEIA_ITEMPEDIDO")?.Equals("1") ?? false);
                    }
                    catch { }
                    // With the parameter on, the item is refused with a message at the top.
                    if (parameterLimiteBloqueiaItemPedido)
                    {
                        DCUtils.MostraMensagem(String.Empty, Resource.String.msgErro_pedido_limite_credito, DCMessagePosition.Top);
                        return false;
                    }
                    else
                    {
                        // If the order is already blocked, an item over the limit is accepted
                        // without asking again.
                        if (RegraPedido.pedido.bloqueado)
                        {
                            return true;
                        }
                        // Confirming blocks the whole order, but this save still returns false.
                        // The user has to save the item again afterwards.
                        abreConfirmacao(Resource.String.companhia, Resource.String.msg_confirmacao_bloquear, (s, a) =>
                        {
                            RegraPedido.BloquearPedido();
                        }, null, false);
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Checks that the supplier, regular and additional percentages add up to the percentage
        /// that RegraItemPedido.CalcularPercentualDescontoAlcada derives from the table price and
        /// the net unit value. It returns true at once when deveValidarDescontos is false.
        /// </summary>
        public bool validouDescontos(string percentualdescontoFornecedorTxt, string percentualdescontoAlcadaTxt, string percentualdescontoAdicionalTxt)
        {
            if (this.deveValidarDescontos)
            {
                // The seller's discount is the sum of the supplier, regular and additional
                // percentages. For example, 2 + 5 + 1 = 8.
                decimal percentualDescontoVendedor = ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault() +
                    ovTXT_PercentualDesconto.Text.ToDecimal().GetValueOrDefault() + ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault();

                // Requires itemTabelaPreco to be set whenever deveValidarDescontos is true.
                decimal percentualDescontoAutorizado = RegraItemPedido.CalcularPercentualDescontoAlcada(itemTabelaPreco.preco, ovTXT_ValorLiquidoUnitario.Text.ToDecimal().GetValueOrDefault());

                // An authorised discount of zero or less disables the check, so any combination
                // passes.
                if (percentualDescontoAutorizado > 0)
                {
                    // Both percentages are compared as formatted currency strings, so they count
                    // as equal once rounded to the currency's decimals. For example, 10.004 and
                    // 10.00 match with 2 digits.
                    if (!string.Format(configMonetaria, "{0:C}", percentualDescontoAutorizado).Equals(string.Format(configMonetaria, "{0:C}", percentualDescontoVendedor)))
                    {
                        // The message shows the expected percentage in currency format, and the
                        // save stops.
                        DCUtils.MostraMensagem(string.Empty, String.Format(GetString(Resource.String.msg_utilizacao_descontos_vendedor_diferente_alcada), String.Format(configMonetaria, "{0:C}", percentualDescontoAutorizado)), DCMessagePosition.Top);
                        return false;
                    }
                }
            }

            return true;
        }

        private void atualizaValoresParaValorLiquidoUnitario()
        {
            var itemPedido = RegraItemPedido.AtualizaValoresParaValorLiquidoUnitario(ovTXT_Quantidade.Text, ovTXT_ValorLiquidoUnitario.Text, ovTXT_PercentualDesconto.Text, ovTXT_ValorFreteUnitario.Text, ovTXT_ValorPostergacaoAntecipacao.Text, itemTabelaPreco);
            ovTXT_ValorPostergacaoAntecipacao.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario);
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario - itemPedido.valorDescontoUnitario);
            ovTXT_PercentualDesconto.Text = itemPedido.percentualDesconto.ToPercentual();
            ovTXT_PercentualDescontoFornecedor.Text = itemPedido.percentualDescontoFornecedor.ToPercentual();
            ovTXT_PercentualDescontoAdicional.Text = itemPedido.percentualDescontoAdicional.ToPercentual();
            ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorDesconto);
            ovTXT_SubTotal.Text = string.Format(configMonetaria, "{0:C}", itemPedido.totalSemDesconto);
            ovTXT_Total.Text = string.Format(configMonetaria, "{0:C}", itemPedido.total);
            ovTXT_ValorComissao.Text = RegraItemPedido.CalculaValorComissao(ovTXT_Total.Text, ovTXT_PercentualComissao.Text);
        }

        private void atualizaValoresParaValorFreteUnitario()
        {
            var itemPedido = RegraItemPedido.AtualizaValoresParaValorLiquidoUnitario(ovTXT_Quantidade.Text, ovTXT_ValorLiquidoUnitario.Text, ovTXT_PercentualDesconto.Text, ovTXT_ValorFreteUnitario.Text, ovTXT_ValorPostergacaoAntecipacao.Text, itemTabelaPreco);
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario - itemPedido.valorFreteUnitario);
            ovTXT_PercentualDesconto.Text = itemPedido.percentualDesconto.ToPercentual();
            ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorDesconto);
            ovTXT_SubTotal.Text = string.Format(configMonetaria, "{0:C}", itemPedido.totalSemDesconto);
            ovTXT_Total.Text = string.Format(configMonetaria, "{0:C}", itemPedido.total);
            ovTXT_ValorComissao.Text = RegraItemPedido.CalculaValorComissao(ovTXT_Total.Text, ovTXT_PercentualComissao.Text);
        }

        public void validaCampoPercentualDesconto()
        {
            if (!RegraItemPedido.ValidaCampoPercentualDesconto(itemTabelaPreco, ovTXT_PercentualDesconto.Text, ovTXT_PercentualDescontoFornecedor.Text, ovTXT_PercentualDescontoAdicional.Text, ovTXT_PercentualDescontoPontualidade.Text))
            {
                MostrarMensagens(GravityFlags.Center);
            }
        }

        /// <summary>
        /// Runs as async void from the branch setter, InicializaProduto and PreencheTela, so
        /// callers do not wait for it. The fields change when the lookup completes.
        /// </summary>
        private async void recuperaDisponibilidadeEstoque()
        {
            // Resets before the asynchronous lookup, so a failed or missing result shows 0 rather
            // than the previous branch's stock.
            ovTXT_Disponibilidade.Text = "0";
            if (produto == null) return;

            // Stock is looked up at the delivery branch, or at the context branch when none is
            // set.
            var idFilialEstoque = this.filialDeEntrega?.idFilial ?? Contexto.Instance.IDFilial;
            var exibirEstoque = "1".Equals(Arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO)?.valor ?? "0");

            List<UsuarioRegistranteExcecoesTabela> listaUsuarioRegistranteExcecoesTabela = new UsuarioRegistranteExcecoesTabelaBO().GetListPorUsuario(vendedor.idUsuario);

            Tuple_BoolDescomposicao retorno;
            // A seller who may check stock always sees it. Users with registrant exceptions never
            // see it, and for everyone else the configuration decides.
            bool consultaEstoque = vendedor.consultaEstoque ? true : 
                listaUsuarioRegistranteExcecoesTabela != null && listaUsuarioRegistranteExcecoesTabela.Count() > 0 ? false : exibirEstoque;
            if (!consultaEstoque)
            {
                List<long?> listRegistrantesPermitidos = new List<long?>();
                if (listaUsuarioRegistranteExcecoesTabela != null && listaUsuarioRegistranteExcecoesTabela.Count() > 0)
                {
                    var produtosPosseRegistranteExcecao = new ProdutoBO().GetListIDsByIDsRegistrante(listaUsuarioRegistranteExcecoesTabela.Select(x => x.IDRegistrante).ToList());
                    listRegistrantesPermitidos = produtosPosseRegistranteExcecao?.Select(x => (long?)x.IDProduto).ToList();
                }
                else
                    listRegistrantesPermitidos = null;
                // The first item of the returned tuple gates the update, the third is the
                // quantity, and the fourth says whether stock is shown.
                retorno = await RegraItemPedido.RecuperaDisponibilidadeEstoque(idFilialEstoque, produto.idProduto, consultaEstoque, listRegistrantesPermitidos);
            }
            else
                retorno = await RegraItemPedido.RecuperaDisponibilidadeEstoque(idFilialEstoque, produto.idProduto, consultaEstoque);
            
            if (retorno.Item1)
            {
                // A null quantity counts as 0, and that value drives the unavailable marker below.
                produto.estoque = retorno.Item3.GetValueOrDefault();
                if (consultaEstoque)
                {
                    var mensagemSemSaldo = "INDISPONÍVEL";
                    if (produto.estoque <= 0)
                    {
                        // Both markers are removed before one is appended, so repeated lookups
                        // never stack it. For example, a text that already ends in " -
                        // INDISPONÍVEL" keeps a single marker while stock stays at 0.
                        ovTXT_Produto.Text = ovTXT_Produto.Text.Replace($" - {{indisponivel}}", "").Replace(" - " + mensagemSemSaldo, "") + " - " + mensagemSemSaldo;
                    }
                    else
                    {
                        ovTXT_Produto.Text = ovTXT_Produto.Text.Replace($" - {{indisponivel}}", "").Replace(" - " + mensagemSemSaldo, "");
                    }
                }
                // Shown through ToMilhar. A null quantity leaves the field empty rather than 0.
                ovTXT_Disponibilidade.Text = retorno.Item3?.ToMilhar();
            }
            // When the rule reports that stock is not shown, its fields are hidden and the price
            // field takes the whole row.
            if (!retorno.Item4)
            {
                ovLL_Disponibilidade.Visibility = ViewStates.Gone;
                ovLL_SelecionarDisponibilidade.Visibility = ViewStates.Gone;
                ovLL_ValorTabela.LayoutParameters = new TableRow.LayoutParams(0, WindowManagerLayoutParams.WrapContent, 1);
            }
        }

        /// <summary>
        /// Sets the table price and the initial net unit value from the selected table and the
        /// order's rate. The arithmetic is done in double before formatting.
        /// </summary>
        public void recuperaValorLiquidoUnitario()
        {
            double valorLiquido = 0;
            decimal valorDeTabela = 0;
            if (itemTabelaPreco != null)
            {
                // The table price is also the starting net value.
                valorDeTabela = itemTabelaPreco.preco;
                valorLiquido = (double)valorDeTabela;
            }
            if (RegraPedido.taxa != null)
            {
                // Applies the payment-term rate on top of the table price. For example, a price of
                // 200 with a rate of 0.02 gives 204. Without a price table both values stay 0.
                valorLiquido += valorLiquido * RegraPedido.taxa.Value;
            }
            ovTXT_ValorTabela.Text = string.Format(configMonetaria, "{0:C}", valorDeTabela);
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", valorLiquido);
        }

        /// <summary>
        /// Prepares the fields for a product and payment condition. A null product clears the
        /// quantity, discount, commission and bonus fields; a product sets the crop, quantity step
        /// and commission before the branch and price table are chosen.
        /// </summary>
        public void InicializaProduto(Produto produto, long? idCondicaoDePagamento)
        {
            controlaCampoValorFreteUnitario();
            ovTR_Safra.Visibility = ViewStates.Gone;
            if (produto == null)
            {
                ovTXT_Quantidade.Text = null;
                ovTXT_ValorDesconto.Text = null;
                ovTXT_PercentualDesconto.Text = null;
                ovTXT_PercentualDescontoFornecedor.Text = null;
                ovTXT_PercentualDescontoAdicional.Text = null;
                ovTXT_ValorComissao.Text = null;
                ovTXT_PercentualComissao.Text = null;
                ovTXT_ValorPremiacao.Text = null;
                ovTXT_PercentualPremiacao.Text = null;
            }
            else
            {
                // The crop field becomes required or optional together with its row, and
                // validation is prepared again so the change takes effect.
                if (produto.requerSafra)
                {
                    ovTR_Safra.Visibility = ViewStates.Visible;
                    ovTXT_Safra.attr_isRequired = true;
                    CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
                }
                else
                {
                    ovTR_Safra.Visibility = ViewStates.Gone;
                    ovTXT_Safra.attr_isRequired = false;
                    CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
                }
                ajustaUnidadeMedida(produto.quantidadeFracao);
                ovTXT_PercentualComissao.Text = produto.comissao.HasValue ? produto.comissao.Value.ToPercentual() : null;
            }

            // A branch is picked only when none is set, the item has none saved, and changes are
            // allowed.
            if (filialDeEntrega == null && itemPedido.idFilialEntrega == -1 && permiteAlteracaoFilialEntrega)
            {
                selecionaFilialEntrega();
            }
            if (produto != null && idCondicaoDePagamento != null)
            {
                // A price table is chosen only when both the product and a payment condition are
                // known.
                this.SelecionaTabelaDePrecoNaInicializacaoDoProduto(produto.idProduto, (long)idCondicaoDePagamento);
            }
        }

        /// <summary>
        /// Sets the quantity decimals and text from the fractional step. A null step leaves the
        /// field untouched.
        /// </summary>
        private void ajustaUnidadeMedida(decimal? quantFracao)
        {
            if (!quantFracao.HasValue) return;

            // Whole-number steps allow no decimals, and any fractional step allows four.
            if (quantFracao.Value.IsInt())
            {
                ovTXT_Quantidade.attr_casasDecimais = "0";
                // A quantity already on the item takes precedence over the step value.
                ovTXT_Quantidade.Text = itemPedido.quantidade != 0 ? itemPedido.quantidade.ToNumero(0) : quantFracao.HasValue ? quantFracao.Value.ToNumero(0) : null;
            }
            else
            {
                ovTXT_Quantidade.attr_casasDecimais = "4";
                ovTXT_Quantidade.Text = itemPedido.quantidade != 0 ? itemPedido.quantidade.ToNumero(4) : quantFracao.HasValue ? quantFracao.Value.ToNumero(4) : null;
            }
            ovTXT_Quantidade.Commit();
        }

        /// <summary>
        /// Refreshes the branch text, which is empty when no branch is set, and then the stock for
        /// that branch. The setter calls this, so assigning filialDeEntrega is enough.
        /// </summary>
        private void selecionaFilialEntrega()
        {
            ovTXT_FilialDeEntrega.Text = null;
            if (filialDeEntrega != null)
            {
                ovTXT_FilialDeEntrega.Text = filialDeEntrega.descricao;
            }
            recuperaDisponibilidadeEstoque();
        }

        /// <summary>
        /// Fills the distance field for the product's route, and moves the delivery branch to the
        /// origin when changes are allowed.
        /// </summary>
        private void recuperaDistanciaEntreFilialEntregaEFilialContexto()
        {
            decimal? distanciaEntreFilialEntregaEFilialContexto = null;
            try
            {
                // Distance applies only to FOB orders when the freight-on-product parameter is on
                // and the payment condition does not reprocess prices. Every early return still
                // clears the field in the finally block.
                if (!RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB || RegraPedido.pedido.freteCif)
                    return;
                else if (condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos ?? true)
                    return;

                if (produto == null || !produto.industrializado || produto.tipoFrete.Equals(-1))
                    return;
                // The origin falls back to the context branch, and that id is used for both the
                // route key and the lookup.
                long idFilialOrigem = produto.idFilialOrigem ?? Contexto.Instance.IDFilial;

                // Without an origin branch, the context branch is assumed and the user is told so.
                if (!produto.idFilialOrigem.HasValue)
                {
                    DCUtils.MostraMensagem(
                        string.Empty,
                        "Não há informação de " + MobileContext.Instance.getNomenclaturaFilial() + " de Origem do produto selecionado. " +
                        "Assumindo a " + MobileContext.Instance.getNomenclaturaFilial() + " do Contexto da aplicação (" + MobileContext.Instance.getFilialDescricao() + ") como sendo a " + MobileContext.Instance.getNomenclaturaFilial() + " de Origem do produto.");
                }
                UsuarioFilial filialOrigem = usuarioFilialDAO.GetPorIDFilial(idFilialOrigem);
                // If the origin is not linked to the user, the context branch is used instead.
                if(filialOrigem == null)
                {
                    DCUtils.MostraMensagem(string.Empty, "A filial de origem do Produto não está vinculada ao usuário!");
                    filialOrigem = usuarioFilialDAO.GetPorIDFilial(Contexto.Instance.IDFilial);
                }
                if (this.permiteAlteracaoFilialEntrega)
                {
                    // When the branch may be changed, the product's origin becomes the delivery
                    // branch. Through the setter this also refreshes stock.
                    filialDeEntrega = filialOrigem;
                }

                // The field is locked while the value is worked out, and the last step unlocks it
                // when allowed.
                ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Enabled = false;
                // Prefers a distance already entered in this order for the same origin and
                // destination over the stored one.
                ControleFreteDistancia controleFreteDistancia = RegraPedido.ControleFreteDistancias.Where(o => o.origem == (decimal)idFilialOrigem && o.destino == (decimal)MobileContext.Instance.getIdLocalFilial()).FirstOrDefault();
                if (controleFreteDistancia != null && controleFreteDistancia.distancia != null)
                {
                    distanciaEntreFilialEntregaEFilialContexto = controleFreteDistancia.distancia;
                }
                else
                {
                    // Stored distance from the local branch to the origin branch.
                    distanciaEntreFilialEntregaEFilialContexto = vinculoLocalFilialDAO.findDistanciaLocalFilial(MobileContext.Instance.getIdLocalFilial(), idFilialOrigem);
                    // An origin equal to the context branch always has a distance of 0, whatever
                    // is stored.
                    if (idFilialOrigem.Equals(Contexto.Instance.IDFilial))
                    {
                        distanciaEntreFilialEntregaEFilialContexto = 0m;
                    }

                    controleFreteDistancia = new ControleFreteDistancia();
                    controleFreteDistancia.origem = (decimal)idFilialOrigem;
                    controleFreteDistancia.destino = (decimal)MobileContext.Instance.getIdLocalFilial();
                    controleFreteDistancia.distancia = distanciaEntreFilialEntregaEFilialContexto;
                    // The looked-up distance is recorded in the order's list, which the lookup
                    // above checks first.
                    salvaControleFreteDistancia(controleFreteDistancia);
                }

                // The distance can be edited only when none is known or the seller may change
                // freight.
                ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Enabled = (distanciaEntreFilialEntregaEFilialContexto == null || vendedor.alteraFrete);
            }
            finally
            {
                ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text = distanciaEntreFilialEntregaEFilialContexto == null ? null : distanciaEntreFilialEntregaEFilialContexto.Value.ToNumero(3);
            }
        }

        /// <summary>
        /// Chooses the price table for a product and payment condition from the seller's tables,
        /// using the cooperative price for associated partners.
        /// </summary>
        private void SelecionaTabelaDePrecoNaInicializacaoDoProduto(long idProduto, long idCondicaoDePagamento)
        {
            listSeletorTabelasDePrecos = tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(idProduto, idCondicaoDePagamento);
            if (listSeletorTabelasDePrecos != null && isParceiroAssociado)
            {
                foreach (ItemTabelaPreco itemTabelaPreco in listSeletorTabelasDePrecos)
                {
                    // For an associated partner, the list's price is overwritten with the
                    // cooperative price, and every later price calculation uses that value.
                    itemTabelaPreco.preco = itemTabelaPreco.precoCooperado;
                }
            }
            // Keeps only entries whose item id equals the item's stored idTabelaDePreco. For a new
            // item this normally leaves nothing, and the branches below then pick a table.
            listSeletorTabelasDePrecos = listSeletorTabelasDePrecos?.Where(s => s.IDItemTabelaDePreco == itemPedido.idTabelaDePreco).ToList();

            if (listSeletorTabelasDePrecos?.Count() > 0)
            {
                listSeletorTabelasDePrecos = listSeletorTabelasDePrecos.ToList();
            }
            else
            {
                // An existing item saved without a price table stays without one when the seller
                // may sell without a price.
                if (itemPedido.idItemTabelaDePreco == null && vendedor.vendeProdutoSemPreco && itemPedido.novo == false) 
                {
                    ovTXT_TabelaDePrecos.Text = null;
                    itemTabelaPreco = null;
                }
                else if (idProduto == -1 || idCondicaoDePagamento == -1)
                {
                    ovTXT_TabelaDePrecos.Text = null;
                }
                else
                {
                    // Queries again, without the filter above, to get every candidate table.
                    listSeletorTabelasDePrecos = tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(idProduto, idCondicaoDePagamento).ToList();
                    if (listSeletorTabelasDePrecos != null && isParceiroAssociado)
                    {
                        foreach (ItemTabelaPreco itemTabelaPreco in listSeletorTabelasDePrecos)
                        {
                            itemTabelaPreco.preco = itemTabelaPreco.precoCooperado;
                        }
                    }
                    if (listSeletorTabelasDePrecos?.Count() > 0)
                    {
                        // Sorts ascending by price, so the cheapest table becomes the default.
                        listSeletorTabelasDePrecos.Sort((x, y) => (x.preco < y.preco) ? -1 : (x.preco > y.preco) ? 1 : 0);
                        // For example, tables priced 120, 95 and 110 give 95 as the default.
                        itemTabelaPreco = listSeletorTabelasDePrecos.FirstOrDefault();
                        ovTXT_ValorTabela.Text = string.Format(configMonetaria, "{0:C}", itemTabelaPreco.preco);
                        ovTXT_TabelaDePrecos.Text = itemTabelaPreco.descricao;
                        // The postponement/advance amount is price times rate. For example, 200 ×
                        // 0.02 = 4. A null rate gives 0.
                        ovTXT_ValorPostergacaoAntecipacao.Text = string.Format(configMonetaria, "{0:C}", (itemTabelaPreco.preco * (decimal)(RegraPedido.taxa ?? 0.0)));
                        // Bonus fields are then filled from the chosen table, for new items only.
                        RecuperaPremiacao();
                    }
                    else
                    {
                        itemTabelaPreco = null;
                        ovTXT_TabelaDePrecos.Text = null;
                    }
                }
            }
        }
        /// <summary>
        /// Makes the price table required when a product is set, and enables the commission,
        /// discount and bonus fields. ControlarComponentes disables everything afterwards when the
        /// order cannot be edited.
        /// </summary>
        private void controlaCampoTabelaDePreco()
        {
            if (produto != null)
            {
                ovTXT_TabelaDePrecos.attr_isRequired = true;
            }
            ovTXT_PercentualComissao.Enabled = true;
            ovTXT_ValorDesconto.Enabled = true;
            ovTXT_PercentualDesconto.Enabled = true;
            ovTXT_ValorPremiacao.Enabled = true;
            ovTXT_PercentualPremiacao.Enabled = true;
        }

        /// <summary>
        /// On an editable order, back press asks whether to save, except for industrialised
        /// products in FOB mode.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!RegraPedido.PedidoPodeSerEditado(false))
            {
                base.OnBackPressed();
                return;
            }
            // For industrialised products in FOB freight mode, leaving skips the save prompt.
            if ((RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif) &&
                (produto != null) &&
                produto.industrializado)
            {
                base.OnBackPressed();
                return;
            }

            // A new item always asks before leaving. An existing one asks only if the copied
            // screen values differ from the saved record.
            if (itemPedido.idItemPedido.Equals(-1) || (AssociaValoresCampos(false) && RegraItemPedido.AlterouRegistro(itemPedido)))
            {
                abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.msg_confirmacao_saida, (s, a) =>
                {
                    // Resgata as alterações feitas pelo usuário
                    if (Salvar(itemPedido, produto))
                    {
                        this.SetResult(Result.Ok, Intent);
                        base.OnBackPressed();
                        return;
                    }
                }, (s, a) =>
                {
                    // Declining the prompt tells the list screen that nothing was saved.
                    ConsultaPedidoMultiProdutosActivity.salvouItem = false;
                    base.OnBackPressed();
                    return;
                }, false);
            }
            else
            {
                base.OnBackPressed();
                return;
            }
        }

        /// <summary>
        /// Shows the distance row, and makes it required, only in FOB mode for an industrialised
        /// product with a freight type, when the payment condition does not reprocess base prices.
        /// A condition that is not found counts as not reprocessing here.
        /// </summary>
        private void controlaCampoDistanciaEntreFilialEntregaEFilialContexto()
        {
            var precisaControlarCampo =
                RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif &&
                (produto != null && produto.industrializado && !produto.tipoFrete.Equals(-1))
                && condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos != true;

            ovTR_DistanciaEntreFilialEntregaEFilialContexto.Visibility = precisaControlarCampo ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_DistanciaEntreFilialEntregaEFilialContexto.attr_isRequired = precisaControlarCampo;
        }

        private bool atualizaValoresParaDescontos()
        {
            decimal valorFinal = RegraItemPedido.CalcularPercentualDescontos(ovTXT_ValorLiquidoUnitario.Text.ToDecimal().Value, itemTabelaPreco.preco, ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault(), ovTXT_PercentualDesconto.Text.ToDecimal().GetValueOrDefault(), ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault());
            // A negative result is shown as 0.
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", valorFinal > 0 ? valorFinal : 0);
            return true;
        }

        /// <summary>
        /// Shows unit freight under the same FOB and product conditions as distance, without the
        /// payment-condition check.
        /// </summary>
        private void controlaCampoValorFreteUnitario()
        {
            var precisaControlarCampo = RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif &&
                (produto != null && produto.industrializado && !produto.tipoFrete.Equals(-1));
            ovLL_ValorFreteUnitario.Visibility = precisaControlarCampo ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Central recalculation. RegraItemPedido.ModificaValores receives the edited field's key,
        /// the relevant texts, the product, the table and itemPedido.
        /// </summary>
        private void CalculaValores(string campo, bool exibeMsgQtde = true)
        {
            // The rule leaves its results in itemPedido, which is why the texts below are read
            // from it.
            RegraItemPedido.ModificaValores(campo, ovTXT_Quantidade.Text, ovTXT_ValorLiquidoUnitario.Text, ovTXT_ValorTabela.Text, ovTXT_ValorPostergacaoAntecipacao.Text, ovTXT_PercentualDesconto.Text, ovTXT_ValorDesconto.Text, ovTXT_ValorFreteUnitario.Text, produto, itemTabelaPreco, itemPedido, exibeMsgQtde);

            // Only the writes below are muted. The messages raised by the rule are shown after the
            // flag is cleared.
            naoProcessarEventos = true;
            // Displays the net unit value without freight. For example, 110 with 10 of freight
            // shows 100.
            ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario - itemPedido.valorFreteUnitario) ?? null;
            ovTXT_PercentualDesconto.Text = itemPedido.percentualDesconto.ToPercentual();
            ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorDesconto) ?? null;
            ovTXT_PercentualDescontoFornecedor.Text = itemPedido.percentualDescontoFornecedor.ToPercentual();
            ovTXT_PercentualDescontoAdicional.Text = itemPedido.percentualDescontoAdicional.ToPercentual();
            ovTXT_SubTotal.Text = string.Format(configMonetaria, "{0:C}", itemPedido.totalSemDesconto);
            ovTXT_Total.Text = string.Format(configMonetaria, "{0:C}", itemPedido.total);
            naoProcessarEventos = false;
            MostrarMensagens(GravityFlags.Center);
        }

        /// <summary>
        /// Refreshes the unit freight field and, unless told otherwise, the totals.
        /// </summary>
        private void recuperaValorFreteUnitario(bool calculaValores = true)
        {
            // Shows the stored freight first, so the field holds a value even if a later step
            // throws before the finally block.
            ovTXT_ValorFreteUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido?.valorFreteUnitario ?? 0m);
            decimal? valorFreteUnitario = null;
            try
            {
                // Freight applies only in FOB mode for industrialised products that have a freight
                // type. Every other case ends with the field at zero.
                if (!RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB) return;
                if (RegraPedido.pedido.freteCif) return;
                if (produto == null || !produto.industrializado || produto.tipoFrete.Equals(-1)) return;
                // Copies screen values into itemPedido without validation so the freight rule sees
                // the current quantity and branch. A false result, such as an empty quantity,
                // skips the lookup and the field ends at zero.
                if (!AssociaValoresCampos(false)) return;
                // The item's stored freight is kept here and written back after the lookup, so the
                // freshly computed unit freight reaches only the on-screen field, never
                // itemPedido.valorFreteUnitario.
                decimal ValorFreteUnitario = itemPedido.valorFreteUnitario;
                valorFreteUnitario = RegraItemPedido.recuperaValorFreteUnitario(itemPedido);
                itemPedido.valorFreteUnitario = ValorFreteUnitario;
            }
            finally
            {
                ovTXT_ValorFreteUnitario.Text = string.Format(configMonetaria, "{0:C}", valorFreteUnitario ?? 0m);
                // The finally block runs on every early return as well. The field is always
                // overwritten, with zero when no freight applies, and the totals are recalculated
                // unless the caller asked not to.
                if (calculaValores) this.CalculaValores("frete", true);
            }
        }

        private void salvaControleFreteDistancia(ControleFreteDistancia distancia)
        {
            // A distance that is null is never added back. Whether an existing entry gets removed
            // depends on how ControleFreteDistancia defines equality.
            if (RegraPedido.ControleFreteDistancias.Contains(distancia))
            {
                RegraPedido.ControleFreteDistancias.Remove(distancia);
            }
            if (distancia.distancia != null)
            {
                RegraPedido.ControleFreteDistancias.Add(distancia);
            }
        }

        /// <summary>
        /// The parameters shadow the fields. AssociaValoresCampos fills the field itemPedido, so
        /// callers pass the field for the saved object to carry the screen values.
        /// </summary>
        private bool Salvar(ItemPedido itemPedido, Produto produto)
        {
            try
            {
                if (!AssociaValoresCampos(true))
                    return false;

                // Saves or updates the item with the attendance id, partner and start date. A
                // false result shows the rule's messages and keeps the screen open.
                if (!RegraItemPedido.SalvarOuAtualizar(itemPedido
                        , Arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento
                        , Arquitetura.regras.atendimento.RegraAtendimento.atendimento.idParceiro
                        , Arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataInicio, true, false))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                Arquitetura.regras.pedido.RegraPedidoVencimento.PreencherTabelaLimiteCredito(Arquitetura.regras.atendimento.RegraAtendimento.atendimento.idParceiro);
                if (Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.limiteCredito != null)
                {
                    // After saving, the check value is reset to the full available credit, because
                    // the saved item is now part of what the credit table reflects.
                    Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = Arquitetura.regras.pedido.RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0;
                }

                //Salvando frete e Distancia
                if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif && produto.industrializado)
                {
                    // No distance is set here, so this call can only remove an entry and never add
                    // one.
                    ControleFreteDistancia controleFreteDistancia = new ControleFreteDistancia();
                    // The route key uses the same origin fallback that was used when the distance
                    // was recorded.
                    controleFreteDistancia.origem = (decimal)(produto.idFilialOrigem ?? Contexto.Instance.IDFilial);
                    controleFreteDistancia.destino = (decimal)MobileContext.Instance.getIdLocalFilial();
                    salvaControleFreteDistancia(controleFreteDistancia);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception is reported through DCUtils.EnviaInsights, and the save counts as
                // failed.
                DCUtils.EnviaInsights(ex);
            }

            return false;
        }
    }
}
