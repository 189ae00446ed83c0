/*
 * Holds the per-screen state of an Android activity that edits one order item. The state covers
 * pricing amounts and percentages kept as decimal fields, the selected product with its class
 * levels, price table and campaign offer, and one lookup property per layout control. The class is
 * partial, so the code that fills and reads these members lives in its other parts. The view
 * properties call FindViewById on every access instead of caching, and the business-object
 * properties build one shared instance per type on first use. The activity declares orientation,
 * keyboard and screen-size changes as handled, so those changes do not recreate it and the
 * instance fields below keep their values across them.
 */
using Android.App;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using static CRM.Entidades.entidades.Agenda;
using static CRM.Entidades.entidades.Maquina;
using System.Collections.Generic;
using CRM.Regras.regras;
using CRM.Entidades.container;
using Android.Widget;
using Android.Content;
using System.Linq.Expressions;
using CRM.DAO;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using System.Threading.Tasks;
using Android.Text.Format;
using Android.Views.InputMethods;

namespace com.pelnedex.crm.activities.pvpedido
{
    [Activity(Label = "PVPedidoItemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public partial class PVPedidoItemActivity : CRMActivity
    {
        #region Atributos
        /// <summary>
        /// Static, so a single item is shared by every instance of this activity and by any code in
        /// the assembly. It keeps its value after the activity finishes until something replaces
        /// it, and two instances open at once would hold the same object reference.
        /// </summary>
        internal static PVPedidoItem pvPedidoItem;

        /// <summary>
        /// Starts null. A TaskCompletionSource completes only once, so awaiting the Task of one
        /// that has already completed returns its first EditText at once instead of waiting for a
        /// new one.
        /// </summary>
        private TaskCompletionSource<EditText> tarefaEvent = null;
        /// <summary>
        /// Working amounts for the item, all starting at zero. Being non-nullable decimals, they
        /// never hold null and can go straight into arithmetic.
        /// </summary>
        decimal ValorUnitario = 0;
        decimal ValorUnitarioLiquido = 0;
        decimal ValorUnitarioTabelaPreco = 0;
        /// <summary>
        /// Unlike the amounts around them, these three are nullable but start at zero, not null. In
        /// C# any arithmetic with a null operand yields null rather than zero, so once one of them
        /// is set to null, totals built from it become null too.
        /// </summary>
        decimal? PercentualDescontoComercial = 0;
        decimal? PercentualAcrescimo = 0;
        decimal? ValorDescontoComercial = 0;
        decimal ValorDescontoIncondicional = 0;
        decimal ValorAcrescimo = 0;
        long IDProdutoSelecionado = 0;
        /// <summary>
        /// Two separate precision counts, one for amounts and one for percentages, both zero until
        /// assigned.
        /// </summary>
        int casasDecimais = 0;
        int casasDecimaisPercentual = 0;
        /// <summary>
        /// Stored as its own field rather than derived on read, so it keeps its last assigned value
        /// until something recomputes it.
        /// </summary>
        decimal valorTotalItem = 0;
        /// <summary>
        /// This reference field and the entity fields below start null and stay null until loaded,
        /// so code that reads them before that must handle null.
        /// </summary>
        NivelMaquinario nivelMaquinario = null;
        string nomenclaturaProdutoSuperior = null;
        /// <summary>
        /// Paired flags, one for amounts and one for percentages, matching the two precision counts
        /// above; both start false.
        /// </summary>
        bool CortaValorCalculoEExibicao = false;
        bool CortaValorCalculoEExibicaoPercentual = false;
        string TextoValorSemaforo = "";
        /// <summary>
        /// An int rather than a bool, starting at 0, so it can carry more than two states.
        /// </summary>
        private int requerObservacaoPedidoItem;
        Produto produto;
        /// <summary>
        /// Five separate ClasseDeProduto fields, each of which can be set or cleared on its own
        /// without touching the others.
        /// </summary>
        ClasseDeProduto classeDeProduto;
        ClasseDeProduto classeDeProdutoGrupo;
        ClasseDeProduto classeDeProdutoMarca;
        ClasseDeProduto classeDeProdutoLinha;
        ClasseDeProduto classeDeProdutoFamilia;
        /// <summary>
        /// pvTabelaPreco also drives comTabelaPreco below: while it is non-null, that property
        /// reads true.
        /// </summary>
        PVTabelaPreco pvTabelaPreco;
        PVTabelaPrecoItem pvTabelaPrecoItem;
        /// <summary>
        /// Starts null, so a lookup result that was never stored can be told apart from one that
        /// was.
        /// </summary>
        ContainerBuscaPrecoPorPedidoOuContacaoRetorno containerBuscaPrecoPorPedidoOuContacaoRetorno = null;
        Agente agente;
        Cultura cultura;
        Safra safra;
        PVCampanhaOferta pvCampanhaOferta;
        Produto produtoSuperior;

        /// <summary>
        /// Each ov-prefixed property repeats FindViewById on every read rather than caching the
        /// view. It therefore reflects the layout currently set, returns null before SetContentView
        /// or when the layout has no such id, and fails the generic cast when the view under the id
        /// is of an incompatible type.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.TL_Parent);
        private EditText ovTXT_Grupo => FindViewById<EditText>(Resource.Id.TXT_Grupo);
        private EditText ovTXT_Marca => FindViewById<EditText>(Resource.Id.TXT_Marca);
        private EditText ovTXT_Linha => FindViewById<EditText>(Resource.Id.TXT_Linha);
        private EditText ovTXT_Familia => FindViewById<EditText>(Resource.Id.TXT_Familia);
        private EditText ovTXT_ClasseDeProduto => FindViewById<EditText>(Resource.Id.TXT_ClasseDeProduto);
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.TXT_Produto);
        /// <summary>
        /// The generic lookup is typed per property, CustomFormEditText here and EditText
        /// elsewhere, so changing a control's class in the layout means changing the matching
        /// property type here as well.
        /// </summary>
        private CustomFormEditText ovTXT_PedidodeCompraItem => FindViewById<CustomFormEditText>(Resource.Id.TXT_PedidodeCompraItem);
        private TableRow ovTR_PedidodeCompraItem => FindViewById<TableRow>(Resource.Id.TR_PedidodeCompraItem);
        private LinearLayout ovTR_PedidodeCompraItemLabel => FindViewById<LinearLayout>(Resource.Id.TR_PedidodeCompraItem);
        private CustomFormEditText ovTXT_ItemdoPedido => FindViewById<CustomFormEditText>(Resource.Id.TXT_ItemdoPedido);

        private TableRow ovTR_ItemdoPedido => FindViewById<TableRow>(Resource.Id.TR_ItemdoPedido);
        private LinearLayout ovTR_ItemdoPedidoLabel => FindViewById<LinearLayout>(Resource.Id.TR_PedidodeCompraItem);
        private CustomFormEditText ovTXT_Chassi => FindViewById<CustomFormEditText>(Resource.Id.TXT_Chassi);
        private EditText ovTXT_UnidadeMedidaComercial => FindViewById<EditText>(Resource.Id.TXT_UnidadeMedidaComercial);
        private EditText ovTXT_SaldoDisponivelParaFilial => FindViewById<EditText>(Resource.Id.TXT_SaldoDisponivelParaFilial);

        private EditText ovTXT_SaidaPrevista => FindViewById<EditText>(Resource.Id.TXT_SaidaPrevista);
        private EditText ovTXT_SaldoDisponivelFisico => FindViewById<EditText>(Resource.Id.TXT_SaldoDisponivelFisico);
        /// <summary>
        /// Caption TextViews are looked up apart from their value fields, so a caption and its
        /// value are separate objects to show, hide or restyle.
        /// </summary>
        private TextView ovLBL_SaldoDisponivelParaFilial => FindViewById<TextView>(Resource.Id.LBL_SaldoDisponivelParaFilial);
        private TextView ovLBL_SaidaPrevista => FindViewById<TextView>(Resource.Id.LBL_SaidaPrevista);
        private TextView ovLBL_SaldoDisponivelFisico => FindViewById<TextView>(Resource.Id.LBL_SaldoDisponivelFisico);


        /// <summary>
        /// Reading Text from these inputs yields strings, so any quantity or amount taken from them
        /// must be parsed before it can reach the decimal fields above.
        /// </summary>
        private EditText ovTXT_Quantidade => FindViewById<EditText>(Resource.Id.TXT_Quantidade);
        private EditText ovTXT_ValorUnitarioItem => FindViewById<EditText>(Resource.Id.TXT_ValorUnitarioItem);
        private EditText ovTXT_ValorUnitarioLiquidoItem => FindViewById<EditText>(Resource.Id.TXT_ValorUnitarioLiquidoItem);
        private TextView ovLBL_ValorUnitarioItem => FindViewById<TextView>(Resource.Id.LBL_ValorUnitarioItem);
        private TextView ovLBL_ValorUnitarioLiquidoItem => FindViewById<TextView>(Resource.Id.LBL_ValorUnitarioLiquidoItem);
        private EditText ovTXT_QuantidadeParaEntregaItem => FindViewById<EditText>(Resource.Id.TXT_QuantidadeParaEntregaItem);
        private CustomFormEditText ovTXT_SelectChassi => FindViewById<CustomFormEditText>(Resource.Id.TXT_SelectChassi);
        private EditText ovTXT_PrecoTabela => FindViewById<EditText>(Resource.Id.TXT_PrecoTabela);
        private CustomFormEditText ovTXT_ValorTotalItem => FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorTotalItem);


        //Descontos e acréscimos
        private EditText ovTXT_AcrescimoPercentual => FindViewById<EditText>(Resource.Id.TXT_AcrescimoPercentual);
        /// <summary>
        /// Discounts and surcharges come as a percentage control and a value control side by side.
        /// Nothing in these lookups links the two, so writing one does not update the other.
        /// </summary>
        private EditText ovTXT_AcrescimoValor => FindViewById<EditText>(Resource.Id.TXT_AcrescimoValor);
        private EditText ovTXT_DescontoIncondicionalPercentual => FindViewById<EditText>(Resource.Id.TXT_DescontoIncondicionalPercentual);
        private EditText ovTXT_DescontoIncondicionalValor => FindViewById<EditText>(Resource.Id.TXT_DescontoIncondicionalValor);
        private LinearLayout ovLL_ValorFreteItem => FindViewById<LinearLayout>(Resource.Id.LL_ValorFreteItem);
        private CustomFormEditText ovTXT_ValorFreteItem => FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorFreteItem);
        private EditText ovTXT_ComissaoPercentual => FindViewById<EditText>(Resource.Id.TXT_ComissaoPercentual);
        private EditText ovTXT_DescontoOfertaPercentual => FindViewById<EditText>(Resource.Id.TXT_DescontoOfertaPercentual);
        private EditText ovTXT_DescontoOfertaValor => FindViewById<EditText>(Resource.Id.TXT_DescontoOfertaValor);
        private EditText ovTXT_DescontoPontualidadePercentual => FindViewById<EditText>(Resource.Id.TXT_DescontoPontualidadePercentual);
        private EditText ovTXT_PontualidadeCondicional => FindViewById<EditText>(Resource.Id.TXT_PontualidadeCondicional);
        private EditText ovTXT_TotalDescontosPrevistos => FindViewById<EditText>(Resource.Id.TXT_TotalDescontosPrevistos);
        private EditText ovTXT_ValorUnitarioItemDescPrevistos => FindViewById<EditText>(Resource.Id.TXT_ValorUnitarioItemDescPrevistos);
        private EditText ovTXT_ValorTotalItemDescontosPrevistos => FindViewById<EditText>(Resource.Id.TXT_ValorTotalItemDescontosPrevistos);


        private TextView ovLBL_PagadorTransferenciaDocumental => FindViewById<TextView>(Resource.Id.LBL_PagadorTransferenciaDocumental);
        private CustomFormEditText ovTXT_PagadorTransferenciaDocumental => FindViewById<CustomFormEditText>(Resource.Id.TXT_PagadorTransferenciaDocumental);
        private TextView ovLBL_PercentualCliente => FindViewById<TextView>(Resource.Id.LBL_PercentualCliente);
        private EditText ovTXT_PercentualCliente => FindViewById<EditText>(Resource.Id.TXT_PercentualCliente);
        private TextView ovLBL_PercentualEmpresa => FindViewById<TextView>(Resource.Id.LBL_PercentualEmpresa);
        private EditText ovTXT_PercentualEmpresa => FindViewById<EditText>(Resource.Id.TXT_PercentualEmpresa);


        private EditText ovTXT_PossuiGarantia => FindViewById<EditText>(Resource.Id.TXT_PossuiGarantia);
        private CustomFormEditText ovTXT_ValorGarantia => FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorGarantia);
        /// <summary>
        /// Row and layout containers are looked up apart from the fields they hold, so a whole row
        /// can be hidden through its container with a single call.
        /// </summary>
        private TableRow ovTR_Garantia => FindViewById<TableRow>(Resource.Id.TR_Garantia);
        private TextView ovLL_DataInicioGarantia => FindViewById<TextView>(Resource.Id.LL_DataInicioGarantia);
        private CustomFormEditText ovTXT_DataInicioGarantia => FindViewById<CustomFormEditText>(Resource.Id.TXT_DataInicioGarantia);
        private CustomFormEditText ovTXT_Cultura => FindViewById<CustomFormEditText>(Resource.Id.TXT_Cultura);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.TXT_Safra);
        private CustomFormEditText ovTXT_ObservacaoItem => FindViewById<CustomFormEditText>(Resource.Id.TXT_ObservacaoItem);
        private TableRow ovTR_ObservacaoItem => FindViewById<TableRow>(Resource.Id.TR_ObservacaoItem);
        private TextView ovLBL_ObservacaoItem => FindViewById<TextView>(Resource.Id.LBL_ObservacaoItem);
        private EditText ovTXT_Agente => FindViewById<EditText>(Resource.Id.TXT_Agente);
        private EditText ovTXT_ComissaoPercentualFatorDesconto => FindViewById<EditText>(Resource.Id.TXT_ComissaoPercentualFatorDesconto);
        private CustomFormEditText ovTXT_TabelaPreco => FindViewById<CustomFormEditText>(Resource.Id.TXT_TabelaPreco);
        private CustomFormEditText ovTXT_CampanhaOferta => FindViewById<CustomFormEditText>(Resource.Id.TXT_CampanhaOferta);
        private EditText ovTXT_DescontoComercialPercentual => FindViewById<EditText>(Resource.Id.TXT_DescontoComercialPercentual);
        private TextView ovLBL_DescontoComercialPercentual => FindViewById<TextView>(Resource.Id.LBL_DescontoComercialPercentual);
        private EditText ovTXT_DescontoComercialValor => FindViewById<EditText>(Resource.Id.TXT_DescontoComercialValor);
        private TextView ovLBL_DescontoComercialValor => FindViewById<TextView>(Resource.Id.LBL_DescontoComercialValor);
        /// <summary>
        /// These properties only locate the buttons; none of them attaches a click handler.
        /// </summary>
        private Button ovBT_Calculadora => FindViewById<Button>(Resource.Id.BT_Calculadora);
        private Button ovBTN_InformacoesDeEntrega => FindViewById<Button>(Resource.Id.BTN_InformacoesDeEntrega);
        private Button ovBT_ExibirMargem => FindViewById<Button>(Resource.Id.BT_ExibirMargem);
        private Button ovBT_ExibirHistorico => FindViewById<Button>(Resource.Id.BT_ExibirHistorico);
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.BT_Menos);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.BT_Mais);
        private Button ovBT_SaldoDisponivelParaFilial => FindViewById<Button>(Resource.Id.BT_SaldoDisponivelParaFilial);
        private Button ovBT_Chassi => FindViewById<Button>(Resource.Id.BT_Chassi);
        private Button ovBT_SelectChassi => FindViewById<Button>(Resource.Id.BT_SelectChassi);
        private Button ovBT_SaidaPrevista => FindViewById<Button>(Resource.Id.BT_SaidaPrevista);
        private Button ovBT_SaldoDisponivelFisico => FindViewById<Button>(Resource.Id.BT_SaldoDisponivelFisico);
        private TextView ovTV_Quantidade => FindViewById<TextView>(Resource.Id.TV_Quantidade);
        private Button ovBT_CotaQuantidade => FindViewById<Button>(Resource.Id.BT_CotaQuantidade);
        private TableRow ovTR_TabelaPreco => FindViewById<TableRow>(Resource.Id.TR_TabelaPreco);
        private TableRow ovTR_CampanhaOferta => FindViewById<TableRow>(Resource.Id.TR_CampanhaOferta);
        private TableRow ovTR_PrecoTabela => FindViewById<TableRow>(Resource.Id.TR_PrecoTabela);
        private TableRow ovTR_ValorUnitarioLiquidoItem => FindViewById<TableRow>(Resource.Id.TR_ValorUnitarioLiquidoItem);
        private TableRow ovTR_QuantidadeParaEntregaItem => FindViewById<TableRow>(Resource.Id.TR_QuantidadeParaEntregaItem);
        private TableRow ovTR_Grupo => FindViewById<TableRow>(Resource.Id.TR_Grupo);
        private TableRow ovTR_Marca => FindViewById<TableRow>(Resource.Id.TR_Marca);
        private TableRow ovTR_Linha => FindViewById<TableRow>(Resource.Id.TR_Linha);
        private TableRow ovTR_Familia => FindViewById<TableRow>(Resource.Id.TR_Familia);
        private TableRow ovTR_ClasseDeProduto => FindViewById<TableRow>(Resource.Id.TR_ClasseDeProduto);
        private TableRow ovTR_Agente => FindViewById<TableRow>(Resource.Id.TR_Agente);
        private TableRow ovTR_PercentualComissao => FindViewById<TableRow>(Resource.Id.TR_PercentualComissao);
        private TableRow ovTR_PercentualFatorDescontoComissao => FindViewById<TableRow>(Resource.Id.TR_PercentualFatorDescontoComissao);
        private TableRow ovTR_DescontoIncondicionalPercentualValor => FindViewById<TableRow>(Resource.Id.TR_DescontoIncondicionalPercentualValor);
        private TableRow ovTR_DescontoPontualidadePercentualCondicional => FindViewById<TableRow>(Resource.Id.TR_DescontoPontualidadePercentualCondicional);
        private TableRow ovTR_TotalDescontosPrevistos => FindViewById<TableRow>(Resource.Id.TR_TotalDescontosPrevistos);
        private TableRow ovTR_ValorUnitarioItemDescPrevistos => FindViewById<TableRow>(Resource.Id.TR_ValorUnitarioItemDescPrevistos);
        private TableRow ovTR_ValorTotalItemDescontosPrevistos => FindViewById<TableRow>(Resource.Id.TR_ValorTotalItemDescontosPrevistos);
        private TableRow ovTR_SafraCultura => FindViewById<TableRow>(Resource.Id.TR_SafraCultura);
        private TableRow ovTR_DescontoOfertaPercentual => FindViewById<TableRow>(Resource.Id.TR_DescontoOfertaPercentual);
        private TableRow ovTR_Chassi => FindViewById<TableRow>(Resource.Id.TR_Chassi);
        private TableRow ovTR_SelectChassi => FindViewById<TableRow>(Resource.Id.TR_SelectChassi);
        private TableRow ovTR_DescontoComercialPercentualValor => FindViewById<TableRow>(Resource.Id.TR_DescontoComercialPercentualValor);
        /// <summary>
        /// LinearLayout containers, like the TableRows, are looked up anew on every read, so
        /// holding a reference across a layout change keeps the old view.
        /// </summary>
        private LinearLayout ovLL_SaldoDisponivelParaFilial => FindViewById<LinearLayout>(Resource.Id.LL_SaldoDisponivelParaFilial);
        private LinearLayout ovLL_SaidaPrevista => FindViewById<LinearLayout>(Resource.Id.LL_SaidaPrevista);
        private LinearLayout ovLL_SaldoDisponivelFisico => FindViewById<LinearLayout>(Resource.Id.LL_SaldoDisponivelFisico);
        private LinearLayout ovLL_UnidadeMedidaComercial => FindViewById<LinearLayout>(Resource.Id.LL_UnidadeMedidaComercial);
        private LinearLayout ovLL_Garantia => FindViewById<LinearLayout>(Resource.Id.LL_Garantia);
        private LinearLayout ovLL_ValorGarantia => FindViewById<LinearLayout>(Resource.Id.LL_ValorGarantia);
        private LinearLayout ovLL_Calculadora => FindViewById<LinearLayout>(Resource.Id.LL_Calculadora);
        private LinearLayout ovLL_Quantidade => FindViewById<LinearLayout>(Resource.Id.LL_Quantidade);
        private LinearLayout ovLL_CotaQuantidade => FindViewById<LinearLayout>(Resource.Id.LL_CotaQuantidade);
        private TextView ovLBL_QuantidadeTotalParaEntrega => FindViewById<TextView>(Resource.Id.LBL_QuantidadeTotalParaEntrega);
        private TableRow ovTR_ProdutoSuperior => FindViewById<TableRow>(Resource.Id.TR_ProdutoSuperior);
        private EditText ovTXT_Produto_Superior => FindViewById<EditText>(Resource.Id.TXT_Produto_Superior);
        private TextView ovLBL_ProdutoSuperior => FindViewById<TextView>(Resource.Id.LBL_ProdutoSuperior);
        private TableRow ovTR_DescontoPVCampanhaOferta => FindViewById<TableRow>(Resource.Id.TR_DescontoPVCampanhaOferta);
        private EditText ovTXT_PorcentagemDescontoPVCampanhaOferta => FindViewById<EditText>(Resource.Id.TXT_PorcentagemDescontoPVCampanhaOferta);
        private EditText ovTXT_ValorDescontoPVCampanhaOferta => FindViewById<EditText>(Resource.Id.TXT_ValorDescontoPVCampanhaOferta);
        private TableRow ovTR_ValorPremiacao => FindViewById<TableRow>(Resource.Id.TR_ValorPremiacao);
        private EditText ovTXT_ValorPremiacao => FindViewById<EditText>(Resource.Id.TXT_ValorPremiacao);
        private TableRow ovTR_ValorComissao => FindViewById<TableRow>(Resource.Id.TR_ValorComissao);
        private EditText ovTXT_ValorComissao => FindViewById<EditText>(Resource.Id.TXT_ValorComissao);
        private TableRow ovTR_Recomposicao => FindViewById<TableRow>(Resource.Id.TR_Recomposicao);
        private EditText ovTXT_ValorRecomposição => FindViewById<EditText>(Resource.Id.TXT_ValorRecomposição);
        private EditText ovTXT_PossuiRecomposicao => FindViewById<EditText>(Resource.Id.TXT_PossuiRecomposicao);
        private LinearLayout ovLL_ValorRecomposição => FindViewById<LinearLayout>(Resource.Id.LL_ValorRecomposição);
        private TableRow ovTR_ValorUnitarioItem => FindViewById<TableRow>(Resource.Id.TR_ValorUnitarioItem);
        private TableRow ovTR_AcrescimoPercentual => FindViewById<TableRow>(Resource.Id.TR_AcrescimoPercentual);
        private TableRow ovTR_ValorTotalItem => FindViewById<TableRow>(Resource.Id.TR_ValorTotalItem);
        private TableRow ovTR_SemaforoItem => FindViewById<TableRow>(Resource.Id.TR_SemaforoItem);
        private LinearLayout ovLL_SemaforoItem => FindViewById<LinearLayout>(Resource.Id.LL_SemaforoItem);
        private TableRow ovTR_Cota => FindViewById<TableRow>(Resource.Id.TR_Cota);
        /// <summary>
        /// These St_ lookups are typed as plain View, so only View members are available on them
        /// without a further cast.
        /// </summary>
        private View St_Valor => FindViewById<View>(Resource.Id.St_Valor);
        private View St_ValorUnitario => FindViewById<View>(Resource.Id.St_ValorUnitario);
        private View St_ValorTotal => FindViewById<View>(Resource.Id.St_ValorTotal);
        private View St_Descontos => FindViewById<View>(Resource.Id.St_Descontos);
        private View St_HaTrocaMaterial => FindViewById<View>(Resource.Id.St_HaTrocaMaterial);
        /// <summary>
        /// GridLayout resolves to Android.Widget.GridLayout through the Android.Widget using
        /// directive.
        /// </summary>
        private GridLayout GridLayout_CustoFrete => FindViewById<GridLayout>(Resource.Id.GridLayout_CustoFrete);
        private GridLayout GridLayout_ProdutoServicos => FindViewById<GridLayout>(Resource.Id.GridLayout_ProdutoServicos);
        private TextView ovLBL_ValorTotalItemImposto => FindViewById<TextView>(Resource.Id.LBL_ValorTotalItemImposto);
        private EditText ovTXT_DescontoPVCampanhaOfertaPVP => FindViewById<EditText>(Resource.Id.TXT_DescontoPVCampanhaOfertaPVP);
        private EditText ovTXT_DescontoPVCampanhaOfertaEmValor => FindViewById<EditText>(Resource.Id.TXT_DescontoPVCampanhaOfertaEmValor);
        private EditText ovTXT_ValorUnitarioItemImposto => FindViewById<EditText>(Resource.Id.TXT_ValorUnitarioItemImposto);
        private LinearLayout ovLL_CotaDisponivelProduto => FindViewById<LinearLayout>(Resource.Id.LL_CotaDisponivelProduto);
        private EditText ovTXT_CotaDisponivelProduto => FindViewById<EditText>(Resource.Id.TXT_CotaDisponivelProduto);
        private TableRow ovTRPvPedidoItemSobrePontoProdutos => FindViewById<TableRow>(Resource.Id.TR_PvPedidoItemSobrePontoProdutos);
        private EditText ovTXT_Comissao1 => FindViewById<EditText>(Resource.Id.TXT_Comissao1);
        private EditText ovTXT_Comissao2 => FindViewById<EditText>(Resource.Id.TXT_Comissao2);
        private EditText ovTXT_PercentualRepasseCampanhaOferta => FindViewById<EditText>(Resource.Id.TXT_PercentualRepasseCampanhaOferta);
        private EditText ovTXT_RepasseValorManchete => FindViewById<EditText>(Resource.Id.TXT_RepasseValorManchete);
        private EditText ovTXT_ValorDescontoIncondicional => FindViewById<EditText>(Resource.Id.TXT_ValorDescontoIncondicional);
        private EditText ovTXT_ValorRepasseCampanhaOferta => FindViewById<EditText>(Resource.Id.TXT_ValorRepasseCampanhaOferta);
        private TableRow ovTR_Produto => FindViewById<TableRow>(Resource.Id.TR_Produto);
        private EditText ovTXT_CotaDescricao => FindViewById<EditText>(Resource.Id.TXT_CotaDescricao);
        private EditText ovTXT_CotaQuantidade => FindViewById<EditText>(Resource.Id.TXT_CotaQuantidade);
        private LinearLayout ovLL_ValorPorTonelada => FindViewById<LinearLayout>(Resource.Id.LL_ValorPorTonelada);
        private CustomFormEditText ovTXT_ValorPorTonelada => FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorPorTonelada);

        /// <summary>
        /// The lists start null, not empty, until filled; enumerating one before that throws a
        /// NullReferenceException.
        /// </summary>
        private List<ProdutoChassi> listProdutoChassi;
        private ConfiguradorGeralDePedido configuradorGeralDePedido;
        /// <summary>
        /// Stored on its own, unlike comTabelaPreco below, which is computed; nothing in these
        /// declarations ties UsaTabela to pvTabelaPreco.
        /// </summary>
        private bool UsaTabela = false;
        /// <summary>
        /// Auto-property defaulting to false; both accessors are private, so only this class reads
        /// or sets it.
        /// </summary>
        private bool ModoVisualizacaoItem { get; set; }
        private List<ClasseDeProduto> listClasseDeProdutoGrupo;
        private List<ClasseDeProduto> listClasseDeProdutoMarca;
        private List<ClasseDeProduto> listClasseDeProdutoLinha;
        private List<ClasseDeProduto> listClasseDeProdutoFamilia;
        private List<ClasseDeProduto> listClasseDeProduto;
        private List<Produto> listProduto;
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool BuscandoPreco = false;
        /// <summary>
        /// Computed on each read from pvTabelaPreco, so there is no separate flag to keep in step.
        /// For example, once pvTabelaPreco is set back to null, this reads false with no other
        /// update.
        /// </summary>
        private bool comTabelaPreco => pvTabelaPreco != null;

        #endregion

        #region bos

        /// <summary>
        /// Each BO backing field is static and is filled on the first read of its property through
        /// the null-coalescing assignment. After that the same object serves every instance of this
        /// activity for the life of the process, since nothing here resets it.
        /// </summary>
        static PVPedidoBO _PVPedidoBO;
        /// <summary>
        /// Callers go through this getter, which builds the instance when the field is still null,
        /// so they never receive null from it.
        /// </summary>
        private static PVPedidoBO PVPedidoBO
        {
            get => _PVPedidoBO ?? (_PVPedidoBO = new PVPedidoBO());

        }
        static PVPedidoItemBO _PVPedidoItemBO;
        private static PVPedidoItemBO PVPedidoItemBO
        {
            get => _PVPedidoItemBO ?? (_PVPedidoItemBO = new PVPedidoItemBO());

        }

        static FilialBO _FilialBO;
        private static FilialBO FilialBO
        {
            get => _FilialBO ?? (_FilialBO = new CRM.Regras.regras.FilialBO());

        }
        static LocalBO _LocalBO;
        private static LocalBO LocalBO
        {
            get => _LocalBO ?? (_LocalBO = new CRM.Regras.regras.LocalBO());

        }
        static ProdutoBO _ProdutoBO;
        private static ProdutoBO ProdutoBO
        {
            // Same lazy pattern: the first read constructs a ProdutoBO and every later read
            // returns that same object.
            get => _ProdutoBO ?? (_ProdutoBO = new ProdutoBO());

        }
        static ConfiguracoesBO _ConfiguracoesBO;
        private static ConfiguracoesBO ConfiguracoesBO
        {
            get => _ConfiguracoesBO ?? (_ConfiguracoesBO = new ConfiguracoesBO());

        }

        static ProdutoClasseBO _ProdutoClasseBO;
        private static ProdutoClasseBO ProdutoClasseBO
        {
            get => _ProdutoClasseBO ?? (_ProdutoClasseBO = new ProdutoClasseBO());

        }

        static ClasseDeProdutoBO _ClasseDeProdutoBO;
        private static ClasseDeProdutoBO ClasseDeProdutoBO
        {
            get => _ClasseDeProdutoBO ?? (_ClasseDeProdutoBO = new ClasseDeProdutoBO());

        }

        static RegistranteBO _RegistranteBO;
        private static RegistranteBO RegistranteBO
        {
            get => _RegistranteBO ?? (_RegistranteBO = new RegistranteBO());

        }

        static UnidadeDeMedidaBO _UnidadeDeMedidaBO;
        private static UnidadeDeMedidaBO UnidadeDeMedidaBO
        {
            // Last of the lazily built BOs. Adding another means a static field plus a getter in
            // this same shape, so it is shared the same way.
            get => _UnidadeDeMedidaBO ?? (_UnidadeDeMedidaBO = new UnidadeDeMedidaBO());

        }

        #endregion
    }
}
