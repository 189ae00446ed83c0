/*
 * Android screen for adding or editing one item of the current order (RegraPedido.pedido) within
 * the current attendance (RegraAtendimento.atendimento). OnCreate checks the "idItemPedido" intent
 * extra to decide between a new and an existing item. It then applies configuration switches,
 * fills the screen through PreencheTela, relabels and prepares the form for validation, and only
 * after that attaches the click, focus and text handlers. Each selector field follows one pattern:
 * reload its list asynchronously, keep it in a list field, and open a popup whose select callback
 * stores the chosen entity and shows its description, while the clear callback nulls it. Several
 * field initializers read RegraPedido.pedido and RegraAtendimento.atendimento, so both must be set
 * before the activity is constructed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using com.pelnedex.crm;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiroassociado;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using Produto = com.pelnedex.crm.domain.produto.Produto;
using com.pelnedex.crm.domain.safra;
using Safra = com.pelnedex.crm.domain.safra.Safra;
using com.pelnedex.crm.domain.usuariofilial;
using UsuarioFilial = com.pelnedex.crm.domain.usuariofilial.UsuarioFilial;
using com.pelnedex.crm.domain.vendedor;
using Vendedor = com.pelnedex.crm.domain.vendedor.Vendedor;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Math = System.Math;
using R = com.pelnedex.crm.Resource;
using Agente = com.pelnedex.crm.domain.agente.Agente;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "ItensActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public partial class PedidoItensActivity : CRMActivity
    {
        private CRM.Entidades.entidades.ConfiguradorPedidoMultiSelecao ConfiguradorMulti;
        private bool PodeExibirMensagemEstoque;

        private ConfiguracoesDAO ConfiguracoesDAO = new ConfiguracoesDAO();
        /// <summary>
        /// Backing field for filialDeEntrega; writing it directly skips the selecionaFilialEntrega
        /// call made by the property setter.
        /// </summary>
        private UsuarioFilial _filialDeEntrega;
        private bool deveValidarDescontos;
        private Vendedor _vendedor;
        bool naoProcessarEventos;
        /// <summary>
        /// The selector list fields hold the list most recently loaded for each popup and are
        /// replaced every time that popup is opened.
        /// </summary>
        private List<TipoDePagamento> listSeletorTipoDePagamento;
        private List<TipoDeProfissional> listSeletorTipoDeProfissional;
        private List<TipoDeOrdem> listSeletorTipoDeOrdem;
        private List<TipoDeVenda> listSeletorTipoDeVenda;
        private List<ItemPedido> listHistoricoPreco;
        private List<Produto> listSeletorProduto;
        private List<ItemTabelaPreco> listSeletorTabelasDePrecos;
        private List<Safra> listSeletorSafras;
        private List<Agente> listSeletorAgentes;
        private List<UsuarioFilial> listSeletorFiliaisDeEntrega;
        private bool salvando;
        
        /// <summary>
        /// Evaluated once when the activity is constructed, so later changes to the static
        /// attendance are not seen; OnCreate passes its negation to fv.PrepareValidation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Computed once at construction from the order's partner id; reading it throws a
        /// NullReferenceException if RegraPedido.pedido is null at that moment.
        /// </summary>
        private bool isParceiroAssociado = ParceiroAssociadoRepository.Instance.IsParceiroAssociado(RegraPedido.pedido.idParceiro);
        
        /// <summary>
        /// Configuration flag read once at construction, with "1" given as the second argument of
        /// GetConfiguracaoBool.
        /// </summary>
        private bool SalvarConsultaItens = ConfiguracaoRepository.Instance.GetConfiguracaoBool("SALVAR_ULTIMA_CONSULTA", "1");
        /// <summary>
        /// Formatter for the company default currency, built with false as its first argument;
        /// OnCreate builds a second formatter with true only to read its CurrencySymbol.
        /// </summary>
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Empresa), TipoMonetario.DivisaoTransacional);

        /// <summary>
        /// Each view property calls FindViewById on every access and caches nothing, so these
        /// properties are only usable after SetContentView in OnCreate; before that, Android
        /// lookups return null.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.oviTL_PedidoItens_TableLayout_Principal);
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_Produto);
        private TableRow ovTR_Embalagem => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Embalagem);
        private EditText ovTXT_Embalagem => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_Embalagem);
        private TextView ovTXT_ValorPostergacaoAntecipacao => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorPostergacaoAntecipacao);
        private TextView ovTV_Quantidade => FindViewById<TextView>(Resource.Id.PedidoItens_ovTV_Quantidade);
        private EditText ovTXT_Disponibilidade => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_Disponibilidade);
        private LinearLayout ovLL_Disponibilidade => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_Disponibilidade);
        private LinearLayout ovLL_PercentualDescontoFornecedor => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_PercentualDescontoFornecedor);
        private LinearLayout ovLL_PercentualDescontoAdicional => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_PercentualDescontoAdicional);
        private TableRow ovTR_PercentualDescontoFornecedorAdicional => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_PercentualDescontoFornecedorAdicional);
        private CustomFormEditText ovTXT_TabelaDePrecos => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_TabelaDePrecos);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_Safra);
        private EditText ovTXT_Agente => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_Agente);
        private EditText ovTXT_FilialDeEntrega => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_FilialDeEntrega);
        private TextView ovTV_FilialDeEntrega => FindViewById<TextView>(Resource.Id.PedidoItens_ovTV_FilialDeEntrega);
        private LinearLayout ovLL_PercentualPremiacao => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_PercentualPremiacao);
        private EditText ovTXT_PercentualPremiacao => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_PercentualPremiacao);
        private LinearLayout ovLL_ValorPremiacao => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_ValorPremiacao);
        private EditText ovTXT_ValorPremiacao => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorPremiacao);
        private EditText ovTXT_ValorTabela => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorTabela);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_Quantidade);
        private EditText ovTXT_ValorLiquidoUnitario => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorLiquidoUnitario);
        private EditText ovTXT_ValorComissao => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorComissao);
        private EditText ovTXT_PercentualComissao => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_PercentualComissao);
        private EditText ovTXT_SubTotal => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_SubTotal);
        private EditText ovTXT_PercentualDesconto => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_PercentualDesconto);
        private EditText ovTXT_PercentualDescontoPontualidade => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_PercentualDescontoPontualidade);
        private LinearLayout PedidoItens_ovLL_PercentualDescontoPontualidade => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_PercentualDescontoPontualidade);
        private LinearLayout PedidoItens_ovLL_ValorDesconto => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_ValorDesconto);
        private LinearLayout PedidoItens_ovLL_PercentualDesconto => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_PercentualDesconto);
        private EditText ovTXT_ValorDesconto => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorDesconto);
        private EditText ovTXT_ValorComissaoAgente => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorComissaoAgente);
        private CustomFormEditText ovTXT_DataDeEntrega => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_DataDeEntrega);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_Observacao);
        private EditText ovTXT_Total => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_Total);
        private EditText ovTXT_PercentualDescontoFornecedor => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_PercentualDescontoFornecedor);
        private EditText ovTXT_PercentualDescontoAdicional => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_PercentualDescontoAdicional);
        private LinearLayout ovLL_ValorTabela => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_ValorTabela);
        private LinearLayout ovLL_SelecionarDisponibilidade => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_SelecionarDisponibilidade);
        private TableRow ovTR_Safra => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Safra);
        private TableRow ovTR_TotalSemDesconto => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_TotalSemDesconto);
        private TableRow ovTR_Comissao => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Comissao);
        private TableRow ovTR_Premiacao => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Premiacao);
        private TableRow ovTR_Agente => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Agente);
        private TableRow ovTR_ValorComissaoAgente => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_ValorComissaoAgente);
        private TableRow ovTR_Desconto => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Desconto);
        private TableRow ovTR_DataPrevisaoEntrega => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_DataPrevisaoEntrega);
        private TableRow ovTR_TipoDeVenda => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_TipoDeVenda);
        private TableRow ovTR_TipoDeOrdem => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_TipoDeOrdem);
        private TableRow ovTR_TipoDeProfissional => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_TipoDeProfissional);
        private TableRow ovTR_NumeroDoProjeto => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_NumeroDoProjeto);
        private TableRow ovTR_NomeDoProfissional => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_NomeDoProfissional);
        private TableRow ovTR_TipoDePagamento => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_TipoDePagamento);
        private TableRow ovTR_ReceituarioAgronomico => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_ReceituarioAgronomico);
        private CustomFormEditText ovTXT_TipoDeVenda => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_TipoDeVenda);
        private CustomFormEditText ovTXT_DataPrevisaoDeEntrega => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_DataPrevisaoDeEntrega);
        private CustomFormEditText ovTXT_TipoDeOrdem => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_TipoDeOrdem);
        private CustomFormEditText ovTXT_TipoDeProfissional => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_TipoDeProfissional);
        private CustomFormEditText ovTXT_NumeroDoProjeto => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_NumeroDoProjeto);
        private CustomFormEditText ovTXT_NomeDoProfissional => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_NomeDoProfissional);
        private CustomFormEditText ovTXT_TipoDePagamento => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_TipoDePagamento);
        private CustomFormEditText ovTXT_ReceituarioAgronomico => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_ReceituarioAgronomico);
        private ImageButton ovIB_SelecionarDisponibilidade => FindViewById<ImageButton>(Resource.Id.PedidoItens_ovIB_SelecionarDisponibilidade);
        private TableRow ovTR_Observacao => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_Observacao);
        private TableRow ovTR_InformacoesProdutoIntegrado => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_InformacoesProdutoIntegrado);
        private CustomFormEditText ovTXT_InformacoesProdutoIntegrado => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_InformacoesProdutoIntegrado);
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.PedidoItens_ovBT_Menos);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.PedidoItens_ovBT_Mais);
        private ImageButton ovIB_HistoricoPreco => FindViewById<ImageButton>(Resource.Id.PedidoItens_ovIB_HistoricoPreco);
        private TableRow ovTR_DistanciaEntreFilialEntregaEFilialContexto => FindViewById<TableRow>(Resource.Id.PedidoItens_ovTR_DistanciaEntreFilialEntregaEFilialContexto);
        private CustomFormEditText ovTXT_DistanciaEntreFilialEntregaEFilialContexto => FindViewById<CustomFormEditText>(Resource.Id.PedidoItens_ovTXT_DistanciaEntreFilialEntregaEFilialContexto);
        private LinearLayout ovLL_ValorFreteUnitario => FindViewById<LinearLayout>(Resource.Id.PedidoItens_ovLL_ValorFreteUnitario);
        private EditText ovTXT_ValorFreteUnitario => FindViewById<EditText>(Resource.Id.PedidoItens_ovTXT_ValorFreteUnitario);

        /// <summary>
        /// Set in OnCreate: a new item gets idItemPedido -1 and novo true, and an edited item takes
        /// its id from the intent extra with novo false.
        /// </summary>
        private ItemPedido itemPedido { get; set; }
        private Produto produto { get; set; }
        private ItemTabelaPreco itemTabelaPreco { get; set; }
        private Safra safra { get; set; }
        private Agente agente { get; set; }
        private TipoDeVenda tipoDeVenda { get; set; }
        private TipoDeOrdem tipoDeOrdem { get; set; }
        private TipoDeProfissional tipoDeProfissional { get; set; }
        private TipoDePagamento tipoDePagamento { get; set; }

        /// <summary>
        /// Setting this property also runs selecionaFilialEntrega, so every assignment updates the
        /// delivery-branch state shown on screen.
        /// </summary>
        private UsuarioFilial filialDeEntrega
        {
            get { return _filialDeEntrega; }
            set
            {
                _filialDeEntrega = value;
                selecionaFilialEntrega();
            }
        }
        /// <summary>
        /// True when the order has no items, or when its only item is the one being edited; in any
        /// other case it depends on the parameter being exactly "1", with a missing value treated
        /// as "0". Example: 3 items and no parameter gives false; 1 item with itemPedido.novo false
        /// gives true; 1 item with a new item being added falls through to the parameter.
        /// </summary>
        private bool permiteAlteracaoFilialEntrega => RegraPedido.pedido.listItemPedido != null && RegraPedido.pedido.listItemPedido?.Count > 0 && (RegraPedido.pedido.listItemPedido?.Count != 1 || itemPedido.novo) ? (DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO", null, true) ?? "0").Equals("1") : true;
        private static string valorAtual { get; set; }
        /// <summary>
        /// Lazily loads the seller for the attendance start date and keeps it after the first
        /// lookup; a null result is not cached, so the lookup repeats on the next access.
        /// </summary>
        private Vendedor vendedor
        {
            get
            {
                if (_vendedor == null)
                {
                    _vendedor = vendedorDAO.findVendedor(RegraAtendimento.atendimento.dataInicio);
                }
                return _vendedor;
            }
        }

        /// <summary>
        /// Looks up the order's payment condition on every access; when no condition is found the
        /// null-conditional makes the result true.
        /// </summary>
        private bool reprocessarPrecoBaseVencimentos => condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos ?? true;

        public PedidoItensActivity() : base(2131558480, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Returns before SetContentView when FechandoActivity is true, so no layout, item or
            // handler is set up in that case.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.pedido_itens);
            bool infoVencimento = false;
            // A non-empty "idItemPedido" extra means an existing item is being edited;
            // Convert.ToInt64 throws a FormatException if the extra is not numeric.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idItemPedido")))
            {
                // The "retirarAdicionalVencimento" extra is read only on the edit path, defaults
                // to false, and is passed on to PreencheTela.
                infoVencimento = Intent.GetBooleanExtra("retirarAdicionalVencimento", false);
                itemPedido = new ItemPedido() { idPedido = RegraPedido.pedido.idPedido, idItemPedido = System.Convert.ToInt64(Intent.GetStringExtra("idItemPedido")), novo = false };
            }
            else
            {
                itemPedido = new ItemPedido() { idPedido = RegraPedido.pedido.idPedido, idItemPedido = -1, novo = true };
                // For new items with a restricted delivery branch, the branch of the current
                // context is preset through the property setter, so selecionaFilialEntrega runs
                // before the field text is filled.
                if (RegraAtendimento.restringeFilialEntrega)
                {
                    this.filialDeEntrega = usuarioFilialDAO.GetPorIDFilial(Contexto.Instance.IDFilial);
                    ovTXT_FilialDeEntrega.Text = filialDeEntrega.descricao;
                }
            }
            // The packaging row stays visible unless EXIBIR_EMBALAGEM_ITEMPEDIDO reads as false.
            if (!ConfiguracaoRepository.Instance.GetConfiguracaoBool("EXIBIR_EMBALAGEM_ITEMPEDIDO", "1"))
            {
                ovTR_Embalagem.Visibility = ViewStates.Gone;
            }
            // Static flag on RegraItemPedido, shared beyond this screen; it becomes true only when
            // the parameter for the current branch is exactly "1", and any other value, including
            // null, gives false.
            RegraItemPedido.exibeMensagemEstoqueIndisponivel = "1".Equals(DCParametro.getParameterValue("EXIBE_MENSAGEM_ESTOQUE_INDISPONIVEL", Contexto.Instance.IDFilial));

            // Called after itemPedido and any preset delivery branch exist, and before the
            // handlers below are attached, so the values it writes into fields do not fire the
            // TextChanged or FocusChange handlers.
            PreencheTela(infoVencimento);

            // The form elements go into the static CRMActivity.FormElements, which the relabel
            // loop and fv.PrepareValidation then read.
            CRMActivity.FormElements = el.ItensMenu(ovTL_Parent);
            // This formatter is built only to read the currency symbol, which is trimmed before it
            // is inserted into the labels.
            var simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Empresa), TipoMonetario.DivisaoTransacional).CurrencySymbol;
            foreach (var f in CRMActivity.FormElements)
            {
                // Each label's SIMBOLO_MONETARIO token is handed to ReplaceDC along with the
                // symbol; for example, with symbol "$", a label "Valor (SIMBOLO_MONETARIO)" is
                // meant to become "Valor ($)".
                f.Label.Text = DCExtension.ReplaceDC(f.Label.Text, "SIMBOLO_MONETARIO", simboloMonetario.Trim(), false);
            }
            // Validation is prepared with the negation of permiteEditarAtendimentoRetroativo as
            // its second argument.
            fv.PrepareValidation(CRMActivity.FormElements, !permiteEditarAtendimentoRetroativo);

            // Handlers are attached last so that the programmatic filling above does not trigger
            // them.
            ovIB_SelecionarDisponibilidade.Click += OvIB_SelecionarDisponibilidade_Click;
            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_TabelaDePrecos.Click += OvTXT_TabelaDePrecos_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Agente.Click += OvTXT_Agente_Click;
            ovTXT_TipoDeVenda.Click += OvTXT_TipoDeVenda_Click;
            ovTXT_TipoDeOrdem.Click += OvTXT_TipoDeOrdem_Click;
            ovTXT_TipoDeProfissional.Click += OvTXT_TipoDeProfissional_Click;
            ovTXT_TipoDePagamento.Click += OvTXT_TipoDePagamento_Click;
            ovTXT_FilialDeEntrega.Click += OvTXT_FilialDeEntrega_Click;
            ovTXT_Quantidade.FocusChange += OvTXT_Quantidade_FocusChange;
            // Quantity has both a focus handler and a text-changed handler, so edits there react
            // while typing as well as when focus changes.
            ovTXT_Quantidade.TextChanged += OvTXT_Quantidade_TextChanged;
            ovTXT_ValorLiquidoUnitario.FocusChange += OvTXT_ValorLiquidoUnitario_FocusChange;
            ovTXT_ValorFreteUnitario.TextChanged += OvTXT_ValorFreteUnitario_TextChanged;
            // All four discount-percentage fields share one focus handler.
            ovTXT_PercentualDesconto.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualDescontoPontualidade.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualDescontoFornecedor.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualDescontoAdicional.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_PercentualComissao.FocusChange += OvTXT_PercentualComissao_FocusChange;
            ovTXT_ValorDesconto.FocusChange += OvTXT_ValorDesconto_FocusChange;
            ovTXT_DistanciaEntreFilialEntregaEFilialContexto.FocusChange += OvTXT_DistanciaEntreFilialEntregaEFilialContexto_FocusChange;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;
            ovIB_HistoricoPreco.Click += OvIB_HistoricoPreco_Click;
        }

        /// <summary>
        /// Async void event handler. It awaits EditTextTask, which receives the loader and the
        /// clicked field, then stores the reloaded list and opens the popup with it. The popup gets
        /// the item layout, the list, the field, a select callback, a callback returning
        /// DBNull.Value, null, and a clear callback.
        /// </summary>
        private async void OvTXT_TipoDePagamento_Click(object sender, EventArgs e)
        {
            var listSeletorTipoDePagamentoReloaded = await DroidUtils.EditTextTask<CRM.Entidades.entidades.TipoDePagamento>(async () => await new TipoDePagamentoBO().GetListTipoDePagamentoAsync(), (EditText)sender);
            listSeletorTipoDePagamento = listSeletorTipoDePagamentoReloaded;
            this.abreSeletorPopup(Resource.Layout.list_item_tipodepagamento_selecao, listSeletorTipoDePagamento,
                (EditText)sender, (s1, e1) =>
                {
                    // GetItemAtPosition returns a Java object, so ObjectTypeHelper.Cast converts
                    // it to the entity before the description is shown in the clicked field.
                    tipoDePagamento = ObjectTypeHelper.Cast<TipoDePagamento>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = tipoDePagamento.Descricao;
                }, () => DBNull.Value, null, (s1, args) =>
                {
                    // The clear callback only nulls the selected payment type; the shown code does
                    // not change the field text here.
                    tipoDePagamento = null;
                });
        }

        /// <summary>
        /// Same reload-then-popup pattern as the payment-type selector, applied to the professional
        /// type.
        /// </summary>
        private async void OvTXT_TipoDeProfissional_Click(object sender, EventArgs e)
        {
            var listSeletorTipoDeProfissionalReloaded = await DroidUtils.EditTextTask<CRM.Entidades.entidades.TipoDeProfissional>(async () => await new TipoDeProfissionalBO().GetListTipoDeProfissionalAsync(), (EditText)sender);
            listSeletorTipoDeProfissional = listSeletorTipoDeProfissionalReloaded;
            this.abreSeletorPopup(Resource.Layout.list_item_tipodeprofissional_selecao, listSeletorTipoDeProfissional,
                (EditText)sender, (s1, e1) =>
                {
                    // Stores the chosen professional type and writes its Descricao into the field
                    // that was clicked.
                    tipoDeProfissional = ObjectTypeHelper.Cast<TipoDeProfissional>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = tipoDeProfissional.Descricao;
                }, () => DBNull.Value, null, (s1, args) =>
                {
                    // Clearing the popup nulls the selected professional type, leaving it unset
                    // for whatever reads tipoDeProfissional later.
                    tipoDeProfissional = null;
                });
        }
    }
}
