using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.modalidadefinanciamento;
using com.pelnedex.crm.services;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras;
using Refractored.Controls;
using static Android.Views.View;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    [Activity(Label = "ItensMultiSelecaoDetalhadoActivity", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ((ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)))]
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        /// <summary>
        /// Filled at the end of OnCreate with the elements under the parent table and handed to
        /// validation.
        /// </summary>
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();
        private bool isDialogOpen = false;
        private domain.itemtabelapreco.ItemTabelaPreco itemTabelaDePreco;
        /// <summary>
        /// Static, so the item outlives this activity and is shared by every instance. CarregarDados
        /// replaces it with the saved item or the one in SharedObjects.
        /// </summary>
        private static domain.pedido.ItemPedidoMultiSelecao itemPedidoMultiSelecao;
        private Produto produto;
        private long? idItemPedidoMultiSelecao = null;
        private long idClasseProduto;
        private long idItemTabelaDePreco;
        private long idCondicaoDePagamento;
        private Boolean alterouPrecoManualmente = false;
        private string valorUnitarioReal;
        private domain.condicaopagamento.CondicaoDePagamento condicaoDePagamento;
        private List<domain.pedido.ItemPedidoMultiSelecao> listItemPedidoMultiSelecao;
        private List<domain.pedido.ItemPedidoMultiSelecao> listItemPedidoMultiSelecaoAdicionados;
        private domain.local.Local localDeEntrega;
        private domain.banco.BancoCooperativa bancoCooperativa;
        private domain.modalidadefinanciamento.ModalidadeFinanciamento modalidadeFinanciamento;
        private domain.safra.Safra safra;
        private TipoDeVenda tipoDeVenda;
        private domain.usuariofilial.UsuarioFilial filialDeEntrega;
        private TipoDeOrdem tipoDeOrdemConf;
        private TipoDeProfissional tipoDeProfissional;
        private TipoDePagamento tipoDePagamento;
        private Boolean ocultarObservacao = false;
        private Boolean requerSafra = false;
        private Boolean deveValidarDescontos = false;
        private Boolean deveCalcularDescontosAlcadaAutomatico = false;
        private Boolean requerTipoDeVenda = false;
        private Boolean tipoDeVendaVisivel = false;
        private Boolean requerPrevisaoDeEntrega = false;
        private Boolean previsaoDeEntregaVisivel = false;
        private Boolean requerTipoDeOrdemConf = false;
        private Boolean tipoDeOrdemConfVisivel = false;
        private Boolean requerIrrigacao = false;
        private Boolean irrigacaoVisivel = false;
        private Boolean requerRA = false;
        private Boolean RAVisivel = false;
        private Boolean tipoDePagamentoVisivel = false;
        static int numeroColuna;
        private Boolean habilitarFrete = false;

        private EntidadeGenerica tipoDeOrdem;
        private Embalagem Embalagem;
        private Tipodocumentocobranca TipoDocumentoCobranca;
        private EntidadeGenerica tipoDeEntrega;
        private EntidadeGenerica _quinzena;

        private int quantidadeCasasDecimais;
        /// <summary>
        /// Both formatters are built once per instance from the default currency. The second one is
        /// used only for its currency symbol.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Moeda);
        private string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Moeda).CurrencySymbol;

        private List<domain.local.Local> listSeletorLocaisDeEntrega = new List<domain.local.Local>();
        private List<domain.safra.Safra> listSeletorSafras = new List<domain.safra.Safra>();
        private List<TipoDeVenda> listSeletorTipoDeVenda = new List<TipoDeVenda>();
        private List<TipoDeOrdem> listSeletorTipoDeOrdemConf = new List<TipoDeOrdem>();
        private List<TipoDeProfissional> listSeletorTipoDeProfissional = new List<TipoDeProfissional>();
        private List<TipoDePagamento> listSeletorTipoDePagamento = new List<TipoDePagamento>();
        private List<domain.usuariofilial.UsuarioFilial> listSeletorFiliaisDeEntrega = new List<domain.usuariofilial.UsuarioFilial>();

        private static MultiSelecaoDetalhadoActivity _Instance;
        /// <summary>
        /// Read on each access. True only when the parameter equals "1", and a null value throws
        /// NullReferenceException on Equals.
        /// </summary>
        private bool permiteAlteracaoFilialEntrega
        {
            get
            {
                return DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO").Equals("1");
            }
        }

        /// <summary>
        /// Creates the instance through the constructor on first access and returns that same
        /// object on every later call.
        /// </summary>
        public static MultiSelecaoDetalhadoActivity Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MultiSelecaoDetalhadoActivity();
                }
                return _Instance;
            }
        }
        string valorAtual;


        public MultiSelecaoDetalhadoActivity() : base(Resource.String.ItensMultiSelecaoDetalhado, string.Empty)
        { }

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.vMTL_Parent);
        private LinearLayout ovLL_Botoes => FindViewById<LinearLayout>(Resource.Id.vDLL_Botoes);
        private TextView ovTXT_DialogTitulo => FindViewById<TextView>(Resource.Id.vDTXT_Titulo);
        private TextView ovTXT_DialogEstoque => FindViewById<TextView>(Resource.Id.vDTXT_Estoque);
        private ImageButton ovBTN_DialogExcluir => FindViewById<ImageButton>(Resource.Id.vDBTN_Excluir);
        private ImageButton ovBTN_DialogOK => FindViewById<ImageButton>(Resource.Id.vDBTN_OK);
        private ImageButton ovBTN_DialogFechar => FindViewById<ImageButton>(Resource.Id.vDBTN_Fechar);

        private TextView ovTXT_ValorTotal => FindViewById<TextView>(Resource.Id.vDTXT_ValorTotal);

        private CustomFormEditText ovTXT_CondicaoPagamento => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_CondicaoPagamento);
        private LinearLayout ovLL_CondicaoPagamento => FindViewById<LinearLayout>(Resource.Id.vMLL_CondicaoPagamento);
        private CustomFormEditText ovTXT_LocalEntrega => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_LocalEntrega);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Safra);
        private LinearLayout ovLL_Safra => FindViewById<LinearLayout>(Resource.Id.vMLL_Safra);
        private CustomFormEditText ovTXT_FilialEntrega => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_FilialEntrega);
        private CustomFormEditText ovTXT_DataEntrega => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_DataEntrega);
        private LinearLayout ovLL_DataEntregara => FindViewById<LinearLayout>(Resource.Id.vMLL_DataEntrega);
        private CustomFormEditText ovTXT_DataEntregaMesAno => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_DataEntregaMesAno);
        private LinearLayout ovLL_DataEntregaraMesAno => FindViewById<LinearLayout>(Resource.Id.vMLL_DataEntregaMesAno);
        private CustomFormEditText ovTXT_Quinzena => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Quinzena);
        private LinearLayout ovLL_Quinzena => FindViewById<LinearLayout>(Resource.Id.vMLL_Quinzena);
        private CustomFormEditText ovTXT_TipoOrdem => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_TipoOrdem);
        private LinearLayout ovLL_TipoOrdem => FindViewById<LinearLayout>(Resource.Id.vMLL_TipoOrdem);
        private CustomFormEditText ovTXT_Embalagem => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Embalagem);
        private LinearLayout ovLL_Embalagem => FindViewById<LinearLayout>(Resource.Id.vMLL_Embalagem);
        private CustomFormEditText ovTXT_FormaPagamento => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_FormaPagamento);
        private LinearLayout ovLL_FormaPagamento => FindViewById<LinearLayout>(Resource.Id.vMLL_FormaPagamento);
        private CustomFormEditText ovTXT_TipoEntrega => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_TipoEntrega);
        private LinearLayout ovLL_TipoEntrega => FindViewById<LinearLayout>(Resource.Id.vMLL_TipoEntrega);
        private CustomFormEditText ovTXT_Roteiro => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Roteiro);
        private LinearLayout ovLL_Roteiro => FindViewById<LinearLayout>(Resource.Id.vMLL_Roteiro);
        private CustomFormEditText ovTXT_Contato => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Contato);
        private LinearLayout ovLL_Contato => FindViewById<LinearLayout>(Resource.Id.vMLL_Contato);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Quantidade);
        private CustomFormEditText ovTXT_Preco => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Preco);
        private CustomFormEditText ovTXT_PercentualDescontoFornecedor => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_PercentualDescontoFornecedor);
        private LinearLayout ovLL_PercentualDescontoFornecedor => FindViewById<LinearLayout>(Resource.Id.vMLL_PercentualDescontoFornecedor);
        private CustomFormEditText ovTXT_PercentualDescontoAlcada => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_PercentualDescontoAlcada);
        private LinearLayout ovLL_PercentualDescontoAlcada => FindViewById<LinearLayout>(Resource.Id.vMLL_PercentualDescontoAlcada);
        private CustomFormEditText ovTXT_PercentualDescontoAdicional => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_PercentualDescontoAdicional);
        private LinearLayout ovLL_PercentualDescontoAdicional => FindViewById<LinearLayout>(Resource.Id.vMLL_PercentualDescontoAdicional);
        private CustomFormEditText ovTXT_DataPrevisaoEntrega => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_DataPrevisaoEntrega);
        private LinearLayout ovLL_DataPrevisaoEntrega => FindViewById<LinearLayout>(Resource.Id.vMLL_DataPrevisaoEntrega);
        private CustomFormEditText ovTXT_TipoVenda => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_TipoVenda);
        private LinearLayout ovLL_TipoVenda => FindViewById<LinearLayout>(Resource.Id.vMLL_TipoVenda);
        private CustomFormEditText ovTXT_TipoOrdemConf => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_TipoOrdemConf);
        private LinearLayout ovLL_TipoOrdemConf => FindViewById<LinearLayout>(Resource.Id.vMLL_TipoOrdemConf);
        private CustomFormEditText ovTXT_NumeroProjeto => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_NumeroProjeto);
        private LinearLayout ovLL_NumeroProjeto => FindViewById<LinearLayout>(Resource.Id.vMLL_NumeroProjeto);
        private CustomFormEditText ovTXT_TipoProfissional => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_TipoProfissional);
        private LinearLayout ovLL_TipoProfissional => FindViewById<LinearLayout>(Resource.Id.vMLL_TipoProfissional);
        private CustomFormEditText ovTXT_NomeProfissional => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_NomeProfissional);
        private LinearLayout ovLL_NomeProfissional => FindViewById<LinearLayout>(Resource.Id.vMLL_NomeProfissional);
        private CustomFormEditText ovTXT_TipoPagamento => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_TipoPagamento);
        private LinearLayout ovLL_TipoPagamento => FindViewById<LinearLayout>(Resource.Id.vMLL_TipoPagamento);
        private CustomFormEditText ovTXT_Banco => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Banco);
        private LinearLayout ovLL_Banco => FindViewById<LinearLayout>(Resource.Id.vMLL_Banco);
        private CustomFormEditText ovTXT_ModalidadeFinanciamento => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_ModalidadeFinanciamento);
        private LinearLayout ovLL_ModalidadeFinanciamento => FindViewById<LinearLayout>(Resource.Id.vMLL_ModalidadeFinanciamento);
        private CustomFormEditText ovTXT_PercentualFinanciamento => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_PercentualFinanciamento);
        private LinearLayout ovLL_PercentualFinanciamento => FindViewById<LinearLayout>(Resource.Id.vMLL_PercentualFinanciamento);
        private CheckBox ovCB_Troca => FindViewById<CheckBox>(Resource.Id.vMCB_Troca);
        private CustomFormEditText ovTXT_PercentualTroca => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_PercentualTroca);
        private LinearLayout ovLL_PercentualTroca => FindViewById<LinearLayout>(Resource.Id.vMLL_PercentualTroca);
        private CustomFormEditText ovTXT_RA => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_RA);
        private LinearLayout ovLL_RA => FindViewById<LinearLayout>(Resource.Id.vMLL_RA);
        private CustomFormEditText ovTXT_Obervacao => FindViewById<CustomFormEditText>(Resource.Id.vMTXT_Observacao);

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before SetContentView. None of the views, listeners or data are set up for
            // an activity that is closing.
            if (FechandoActivity())
            {
                return;
            }

            // Any failure while reading the parameter leaves freight disabled instead of stopping
            // the screen from opening.
            try
            {
                habilitarFrete = "1".Equals(DCParametro.getParameterValue("HABILITAR_FRETE_PEDIDO_MULTI_SELECAO"));
            }
            catch
            {
                habilitarFrete = (false);
            }

            SetContentView(Resource.Layout.ItensMultiSelecaoDetalhado);
            ovBTN_DialogExcluir.SetImageResource(Resource.Drawable.DetalhadoExcluir);
            ovBTN_DialogOK.SetImageResource(Resource.Drawable.Detalhadook);
            ovBTN_DialogFechar.SetImageResource(Resource.Drawable.DetalhadoFechar);

            // Convert.ToInt64 on a missing extra (null string) gives 0, so absent ids become 0.
            // Non-numeric text throws FormatException.
            idItemTabelaDePreco = Convert.ToInt64(Intent.GetStringExtra("idItemTabelaDePreco"));
            idCondicaoDePagamento = Convert.ToInt64(Intent.GetStringExtra("idCondicaoDePagamento"));
            idClasseProduto = Convert.ToInt64(Intent.GetStringExtra("idClasseProduto"));
            // Stays null unless the extra is present and non-empty, which tells an existing line
            // apart from a new one.
            if (!Intent.GetStringExtra("idItemPedidoMultiSelecao").IsNullOrEmpty())
            {
                idItemPedidoMultiSelecao = Convert.ToInt64(Intent.GetStringExtra("idItemPedidoMultiSelecao"));
            }

            // A missing parameter counts as "0", so the observation stays visible.
            ocultarObservacao = (DataUtils.GetParameterValue("OCULTAR_OBSERVACAO_ITEMPEDIDO") ?? "0").Equals("1");

            // -1 when the caller passes no column number. Static, so it is shared across
            // instances.
            numeroColuna = Intent.GetIntExtra("numeroColuna", -1);

            ovTXT_CondicaoPagamento.Click += TextClickCondicaoDePagamento;
            ovTXT_LocalEntrega.Click += TextClickLocal;
            ovTXT_Safra.Click += TextClickSafra;
            ovTXT_DataEntrega.Click += TextClickData;
            ovTXT_DataEntregaMesAno.Click += TextClickDataEntregaMesAno;
            ovTXT_Quinzena.Click += TextClickQuinzena;
            ovTXT_TipoOrdem.Click += TextClickTipoDeOrdem;
            ovTXT_Embalagem.Click += TextClickEmbalagem;
            ovTXT_FormaPagamento.Click += TextClickFormaDePagamento;
            ovTXT_TipoEntrega.Click += TextClickTipoDeEntrega;
            ovTXT_Quantidade.FocusChange += FocusChangeQuantidade;
            ovTXT_Preco.FocusChange += FocusChangePreco;
            ovTXT_PercentualDescontoFornecedor.FocusChange += FocusChangePercentualDesconto;
            ovTXT_PercentualDescontoAlcada.FocusChange += FocusChangePercentualDesconto;
            ovTXT_PercentualDescontoAdicional.FocusChange += FocusChangePercentualDesconto;
            ovTXT_DataPrevisaoEntrega.Click += TextClickData;
            ovTXT_TipoVenda.Click += TextClickTipoDeVenda;
            ovTXT_TipoOrdemConf.Click += TextClickTipoDeOrdemConf;
            ovTXT_TipoProfissional.Click += TextClickTipoDeProfissional;
            ovTXT_TipoPagamento.Click += TextClickTipoDePagamento;
            ovTXT_Banco.Click += TextClickBanco;
            ovTXT_ModalidadeFinanciamento.Click += TextClickModalidadeFinanciamento;
            ovTXT_PercentualFinanciamento.TextChanged += TextChangedPercentual;
            ovCB_Troca.CheckedChange += CheckedChangeTroca;
            ovTXT_PercentualTroca.TextChanged += TextChangedPercentual;
            ovTXT_DialogEstoque.Click += TextClickDialogEstoque;

            // Starts unchanged and with the button bar disabled, so the buttons cannot act before
            // the item is loaded.
            registrosAlterados = false;
            ovLL_Botoes.Enabled = false;

            // OnCreate is async void, so Android carries on with the lifecycle while this awaits.
            // Listeners, ComtrolaComponentes and validation are set up only after CarregarDados
            // finishes, and the button bar stays disabled until then.
            SetProgressBarIndeterminateVisibility(true);
            await CarregarDados();
            SetProgressBarIndeterminateVisibility(false);

            // The delete listener gets the static item. It is built after CarregarDados, so it
            // receives the item that CarregarDados loaded.
            ovBTN_DialogExcluir.SetOnClickListener(new ButtonListener(this, MultiSelecaoDetalhadoActivity.itemPedidoMultiSelecao));
            ovBTN_DialogOK.SetOnClickListener(new ButtonListener(this));
            ovBTN_DialogFechar.SetOnClickListener(new ButtonListener(this));
            // Re-enabled only after all three button listeners are attached.
            ovLL_Botoes.Enabled = true;

            habilitaBotaoAbrirDetalhadoActivityEvent(string.Empty, true);

            ControlaComponentes();
            // The form elements are collected after ControlaComponentes has run, and validation is
            // prepared on exactly that list.
            formElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(formElements);
        }

#if MULTISELECAO_INICIALIZA_OUTRA_VERSAO
        /// <summary>
        /// Loads the item's values into the fields. It also decides the financing and trade-in
        /// percentage row visibility from product attributes for two specific hosts.
        /// </summary>
        protected async Task Inicializa()
        {
            // Product attribute rows control the financing and trade-in percentage rows only when
            // the app is connected to one of these two hosts. For other hosts the layout
            // visibility is left alone.
            if (AppServices.HostEstaContido("cliente-a.crm.example") || AppServices.HostEstaContido("cliente-a.portal.example"))
            {
                List<Produto> produto = new ProdutoDAO(null).ListarProdutosPorIds(new long[] { itemPedidoMultiSelecao.idProduto });
                // Acts only when exactly one product matches. Otherwise the two rows keep their
                // layout visibility.
                if (!(produto == null || produto.Count != 1))
                {
                    DAO.produtoatributo.ProdutoAtributoDAO atrProdDAO = new DAO.produtoatributo.ProdutoAtributoDAO(null);
                    List<DAO.produtoatributo.ProdutoAtributoRow> atributosProduto = atrProdDAO.ListarProdutoAtributo(produto[0].IdProduto);

                    if (atributosProduto != null && atributosProduto.Count > 0)
                    {
                        foreach (DAO.produtoatributo.ProdutoAtributoRow att in atributosProduto)
                        {
                            // A value above zero shows the financing percentage row and any other
                            // value hides it. If the attribute is not in the list, the row is left
                            // untouched.
                            if (att.IdAtributo == 109)
                            {
                                int valReaid = DCRound.GetInt(att.Valor.ToString());
                                if (valReaid > 0)
                                {
                                    ovLL_PercentualFinanciamento.Visibility = ViewStates.Visible;
                                }
                                else
                                {
                                    ovLL_PercentualFinanciamento.Visibility = ViewStates.Gone;
                                }
                            }

                            // Same rule for the trade-in percentage row.
                            if (att.IdAtributo == 108)
                            {
                                int valReaid = DCRound.GetInt(att.Valor.ToString());
                                if (valReaid > 0)
                                {
                                    ovLL_PercentualTroca.Visibility = ViewStates.Visible;
                                }
                                else
                                {
                                    ovLL_PercentualTroca.Visibility = ViewStates.Gone;
                                }
                            }
                        }
                    }
                    else
                    {
                        ovLL_PercentualFinanciamento.Visibility = ViewStates.Gone;
                        ovLL_PercentualTroca.Visibility = ViewStates.Gone;
                    }
                }
            }

            if (itemPedidoMultiSelecao == null)
            {
                itemPedidoMultiSelecao = new domain.pedido.ItemPedidoMultiSelecao();
            }

            // With no condition object on the item, the id comes from the intent, and only when it
            // is positive. With an object present, the item's id is resynced from it.
            if (itemPedidoMultiSelecao != null && itemPedidoMultiSelecao.condicaoDePagamento == null)
            {
                if (idCondicaoDePagamento > 0)
                {
                    itemPedidoMultiSelecao.idCondicaoDePagamento = new CondicaoDePagamentoRepository(null).GetPorID(idCondicaoDePagamento).idCondicaoPagamento;
                }
            }
            else if (itemPedidoMultiSelecao != null && itemPedidoMultiSelecao.condicaoDePagamento != null)
            {
                itemPedidoMultiSelecao.idCondicaoDePagamento = itemPedidoMultiSelecao.condicaoDePagamento.idCondicaoPagamento;
            }

            // Verifica se espelhamento ta ativo
            if (DCParametro.IsParametroAtivo("ENABLE_ESPELHAMENTO_FILIAL_ENTREGA_ITEM_PEDIDO"))
            {
                // Only when the item has no delivery branch. The branch is looked up from the
                // delivery place, and only for a positive idLocal.
                if (itemPedidoMultiSelecao != null && itemPedidoMultiSelecao.filialDeEntrega == null)
                {
                    if (itemPedidoMultiSelecao.idLocal > 0)
                    {
                        itemPedidoMultiSelecao.idFilaDeEntrega = new global::com.pelnedex.crm.arquitetura.repository.usuariofilial.UsuarioFilialRepository(null).BuscarUsuariopFilial(itemPedidoMultiSelecao.idLocal).id;
                    }

                    // Preenchendo valores do filial de entrega
                    if (itemPedidoMultiSelecao.filialDeEntrega != null)
                    {
                        itemPedidoMultiSelecao.idFilaDeEntrega = itemPedidoMultiSelecao.filialDeEntrega.id;
                        itemPedidoMultiSelecao.filialDeEntrega.id = itemPedidoMultiSelecao.filialDeEntrega.id;
                        itemPedidoMultiSelecao.filialDeEntrega.idLocal = itemPedidoMultiSelecao.idLocal;
                    }
                }
            }

            // Carrega a descrição dos componentes
            ovTXT_ValorTotal.Text = "Valor Total " + CRM.Regras.ValoresMonetarios.ToString(ValoresMonetarios.BASE_MOEDA_FIXA, itemPedidoMultiSelecao.valorTotal);

            if (itemPedidoMultiSelecao.localDeEntrega != null)
            {
                ovTXT_LocalEntrega.Text = itemPedidoMultiSelecao.localDeEntrega.nome;
            }

            if (itemPedidoMultiSelecao.safra != null)
            {
                ovTXT_Safra.Text = itemPedidoMultiSelecao.safra.nome;
            }

            if (itemPedidoMultiSelecao.tipoDeVenda != null)
            {
                ovTXT_TipoVenda.Text = itemPedidoMultiSelecao.tipoDeVenda.Descricao;
            }

            if (itemPedidoMultiSelecao.tipoDeOrdemConf != null)
            {
                ovTXT_TipoOrdemConf.Text = itemPedidoMultiSelecao.tipoDeOrdemConf.Descricao;
            }

            if (itemPedidoMultiSelecao.condicaoDePagamento != null)
            {
                ovTXT_CondicaoPagamento.Text = itemPedidoMultiSelecao.condicaoDePagamento.descricao;
            }

            if (itemPedidoMultiSelecao.filialDeEntrega != null)
            {
                ovTXT_FilialEntrega.Text = itemPedidoMultiSelecao.filialDeEntrega.nome;
            }

            // Dates are stored as strings. A blank value leaves the field's layout text unchanged.
            if (!itemPedidoMultiSelecao.dataDeEntrega.IsBlank())
            {
                ovTXT_DataEntrega.Text = itemPedidoMultiSelecao.dataDeEntrega;
            }

            if (!itemPedidoMultiSelecao.dataDeEntregaMesAno.IsBlank())
            {
                ovTXT_DataEntregaMesAno.Text = itemPedidoMultiSelecao.dataDeEntregaMesAno;
            }

            // This value and the packaging, order type, billing document and delivery type below
            // come from this activity's fields, not from the item.
            if (this._quinzena != null)
            {
                ovTXT_Quinzena.Text = this._quinzena.descricao;
            }

            if (itemPedidoMultiSelecao.talhao != null)
            {
                ovTXT_Embalagem.Text = itemPedidoMultiSelecao.talhao;
            }
            // The packaging description, when set, replaces the talhao text written just above.
            // The two share one field and the packaging wins.
            if (this.Embalagem != null)
            {
                ovTXT_Embalagem.Text = this.Embalagem.Descricao;
            }

            if (this.tipoDeOrdem != null)
            {
                ovTXT_TipoOrdem.Text = this.tipoDeOrdem.descricao;
            }

            if (TipoDocumentoCobranca != null)
            {
                ovTXT_FormaPagamento.Text = TipoDocumentoCobranca.Descricao;
            }

            if (this.tipoDeEntrega != null)
            {
                ovTXT_TipoEntrega.Text = this.tipoDeEntrega.descricao;
            }

            if (!itemPedidoMultiSelecao.roteiro.IsBlank())
            {
                ovTXT_Roteiro.Text = itemPedidoMultiSelecao.roteiro;
            }

            if (!itemPedidoMultiSelecao.contato.IsBlank())
            {
                ovTXT_Contato.Text = itemPedidoMultiSelecao.contato;
            }

            // A zero quantity leaves the field empty instead of showing 0. The same holds for the
            // positive-only percentage fields and the RA number below.
            if (itemPedidoMultiSelecao.quantidade > 0)
            {
                ovTXT_Quantidade.Text = ValoresMonetarios.ToString(ValoresMonetarios.QUANTIDADE, itemPedidoMultiSelecao.quantidade);
            }

            // Shown only when an informed unit price exists, but the field displays the real unit
            // value. The formatted text is kept in valorUnitarioReal exactly as it appears in the
            // field.
            if (itemPedidoMultiSelecao.valorUnitarioInformado > 0)
            {
                ovTXT_Preco.Text = ValoresMonetarios.ToString(ValoresMonetarios.BASE_MOEDA_FIXA, itemPedidoMultiSelecao.valorUnitarioReal);
                valorUnitarioReal = ovTXT_Preco.Text;
            }

            if (itemPedidoMultiSelecao.percentualDescontoFornecedor > 0)
            {
                ovTXT_PercentualDescontoFornecedor.Text = ValoresMonetarios.ToString(ValoresMonetarios.PERCENTUAL_FIXO, itemPedidoMultiSelecao.percentualDescontoFornecedor);
            }

            if (itemPedidoMultiSelecao.percentualDescontoAlcada > 0)
            {
                ovTXT_PercentualDescontoAlcada.Text = ValoresMonetarios.ToString(ValoresMonetarios.PERCENTUAL_FIXO, itemPedidoMultiSelecao.percentualDescontoAlcada);
            }


            // The automatic discount is displayed in the "adicional" field.
            if (itemPedidoMultiSelecao.percentualDescontoAutomatico > 0)
            {
                ovTXT_PercentualDescontoAdicional.Text = ValoresMonetarios.ToString(ValoresMonetarios.PERCENTUAL_FIXO, itemPedidoMultiSelecao.percentualDescontoAutomatico);
            }

            // Only null is skipped here. Unlike the delivery dates above, an empty string is
            // written to the field as it is.
            if (itemPedidoMultiSelecao.dataDePrevisaoEntrega != null)
            {
                ovTXT_DataPrevisaoEntrega.Text = itemPedidoMultiSelecao.dataDePrevisaoEntrega;
            }

            if (itemPedidoMultiSelecao.tipoDeProfissional != null)
            {
                ovTXT_TipoProfissional.Text = itemPedidoMultiSelecao.tipoDeProfissional.Descricao;
            }
            if (itemPedidoMultiSelecao.nomeProfissional != null)
            {
                ovTXT_NomeProfissional.Text = itemPedidoMultiSelecao.nomeProfissional;
            }

            if (itemPedidoMultiSelecao.tipoDePagamento != null)
            {
                ovTXT_TipoPagamento.Text = itemPedidoMultiSelecao.tipoDePagamento.Descricao;
            }

            if (itemPedidoMultiSelecao.banco != null)
            {
                ovTXT_Banco.Text = itemPedidoMultiSelecao.banco.Descricao;
            }

            if (itemPedidoMultiSelecao.modalidadeFinanciamento != null)
            {
                ovTXT_ModalidadeFinanciamento.Text = itemPedidoMultiSelecao.modalidadeFinanciamento.Descricao;
            }

            if (itemPedidoMultiSelecao.percentualFinanciamento > 0)
            {
                // TextChangedPercentual is already attached to this field and to the trade-in
                // percentage, so filling them here runs that handler during load.
                ovTXT_PercentualFinanciamento.Text = ValoresMonetarios.ToString(ValoresMonetarios.PERCENTUAL_FIXO, itemPedidoMultiSelecao.percentualFinanciamento);
            }

            // CheckedChangeTroca is already attached. Setting Checked runs it whenever the stored
            // value differs from the checkbox's current state.
            ovCB_Troca.Checked = itemPedidoMultiSelecao.troca;

            if (itemPedidoMultiSelecao.percentualTroca > 0)
            {
                ovTXT_PercentualTroca.Text = ValoresMonetarios.ToString(ValoresMonetarios.PERCENTUAL_FIXO, itemPedidoMultiSelecao.percentualTroca);
            }

            if (itemPedidoMultiSelecao.numeroRA > 0)
            {
                ovTXT_RA.Text = Convert.ToString(itemPedidoMultiSelecao.numeroRA);
            }
        }
#endif


        /// <summary>
        /// Sets tipoDePagamentoVisivel from the payment condition currently in effect.
        /// </summary>
        private void VerificaConfigCondicaoDePagamento()
        {
            long idCondPag = this.idCondicaoDePagamento;

            // A condition held on the activity takes precedence over the id passed in the intent.
            if (this.condicaoDePagamento != null)
            {
                idCondPag = this.condicaoDePagamento.idCondicaoPagamento;
            }

            domain.condicaopagamento.CondicaoDePagamento cond = condicaoDePagamentoDAO.GetPorID(idCondPag);

            // Visible only when the condition exists and requires a payment type. A missing
            // condition hides the field.
            if (cond != null && cond.ObrigarTipoDePagamento)
            {
                tipoDePagamentoVisivel = true;
            }
            else
            {
                tipoDePagamentoVisivel = false;
            }
        }

        /// <summary>
        /// Contains no await, so it runs to completion synchronously.
        /// </summary>
        private async Task VerificaConfiguracaPedidoMultiselecao()
        {

            requerSafra = (DataUtils.GetParameterValue("REQUERER_SAFRA") ?? "0").Equals("1");
            requerTipoDeVenda = (DataUtils.GetParameterValue("REQUERER_TIPO_DE_VENDA_ITEM_PEDIDO") ?? "0").Equals("1");
            requerTipoDeOrdemConf = (DataUtils.GetParameterValue("REQUERER_TIPO_DE_ORDEM_CONF") ?? "0").Equals("1");

            // These reads have no "?? \"0\"" fallback. The parameters must exist, because Equals
            // on a null value throws NullReferenceException.
            tipoDePagamentoVisivel = DataUtils.GetParameterValue("TIPO_DE_PAGAMENTO_ITEM_PEDIDO").Equals("1");

            // Runs after the TIPO_DE_PAGAMENTO_ITEM_PEDIDO read and replaces its result. The
            // payment condition alone decides whether the payment type is visible.
            VerificaConfigCondicaoDePagamento();

            previsaoDeEntregaVisivel = DataUtils.GetParameterValue("PREV_ENTREGA_ITEM_PEDIDO").Equals("1");
            requerPrevisaoDeEntrega = DataUtils.GetParameterValue("REQUER_PREV_ENTREGA_ITEM_PEDIDO").Equals("1");

            tipoDeVendaVisivel = DataUtils.GetParameterValue("TIPO_DE_VENDA_ITEM_PEDIDO").Equals("1");
            requerTipoDeVenda = DataUtils.GetParameterValue("REQUERER_TIPO_DE_VENDA_ITEM_PEDIDO").Equals("1");

            tipoDeOrdemConfVisivel = DataUtils.GetParameterValue("TIPO_ORDEM_ITEM_PEDIDO").Equals("1");
            // Overwrites the value read from REQUERER_TIPO_DE_ORDEM_CONF above, so only this key
            // takes effect. requerTipoDeVenda is likewise read twice from the same key.
            requerTipoDeOrdemConf = DataUtils.GetParameterValue("REQUERER_TIPO_ORDEM_ITEM_PEDIDO").Equals("1");

            // Reads the same parameter again without the try/catch used in OnCreate and replaces
            // that value.
            habilitarFrete = (DCParametro.getParameterValue("HABILITAR_FRETE_PEDIDO_MULTI_SELECAO").Equals("1"));


            // When RA is hidden, requerRA is not read and keeps its previous value, which defaults
            // to false.
            if (DataUtils.GetParameterValue("OCULTAR_CAMPO_RA_NO_CRM") != null && DataUtils.GetParameterValue("OCULTAR_CAMPO_RA_NO_CRM").Equals("1"))
            {
                ovLL_RA.Visibility = ViewStates.Gone;
                RAVisivel = false;
            }
            else
            {
                RAVisivel = DataUtils.GetParameterValue("RA_ITEM_PEDIDO").Equals("1");
                requerRA = DataUtils.GetParameterValue("REQUERER_RA_ITEM_PEDIDO").Equals("1");
            }


        }
    }
}
