/*
 * Lists the products the current order's payment condition allows under a chosen price table, with
 * search, an item edit screen per product and running order totals. OnCreate and PreencheTela pick
 * the table on their own when exactly one exists; otherwise the user picks it from a popup.
 * Search, table choice and startup all load through PreencheListProdutos, which calls
 * SelecionaRegistrosAsync. A generation counter there drops stale results. Order, customer visit
 * and credit state are read from and written to the static RegraPedido and RegraAtendimento, and
 * results from the item screen come back through OnActivityResult, which updates check marks and
 * totals.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

using MenuItemCompat = Android.Support.V4.View.MenuItemCompat;
using ResourceAlias = Android.Resource;
using MobileContext = com.pelnedex.crm.arquitetura.cm.geral.MobileContext;
using DCUtils = com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using DCConfiguracao = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;
using DCConfiguracoesMonetarias = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias;
using DCMessagePosition = com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition;
using DroidUtils = com.pelnedex.crm.utils.DroidUtils;

using SearchView = Android.Widget.SearchView;
using TipoMonetario = com.pelnedex.crm.arquitetura.cm.geral.TipoMonetario;
using ParceiroRepository = com.pelnedex.crm.arquitetura.repository.parceiro.ParceiroRepository;
using CidadeRepository = com.pelnedex.crm.arquitetura.repository.cidade.CidadeRepository;
using ConfiguracaoRepository = com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository;
using TabelaPrecoRepository = com.pelnedex.crm.arquitetura.repository.tabelapreco.TabelaPrecoRepository;
using ProdutoRepository = com.pelnedex.crm.arquitetura.repository.produto.ProdutoRepository;
using ItemPedidoRepository = com.pelnedex.crm.arquitetura.repository.pedido.ItemPedidoRepository;
using PedidoRepository = com.pelnedex.crm.arquitetura.repository.pedido.PedidoRepository;
using AtendimentoRepository = com.pelnedex.crm.arquitetura.repository.atendimento.AtendimentoRepository;
using PedidoFreteRepository = com.pelnedex.crm.arquitetura.repository.pedido.PedidoFreteRepository;
using VendedorRepository = com.pelnedex.crm.arquitetura.repository.vendedor.VendedorRepository;

using RegraParceiro = com.pelnedex.crm.arquitetura.regras.parceiro.RegraParceiro;
using RegraAtendimento = com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento;
using RegraPedido = com.pelnedex.crm.arquitetura.regras.pedido.RegraPedido;
using RegraItemPedido = com.pelnedex.crm.arquitetura.regras.pedido.RegraItemPedido;
using RegraPedidoVencimento = com.pelnedex.crm.arquitetura.regras.pedido.RegraPedidoVencimento;

using Pedido = com.pelnedex.crm.domain.pedido.Pedido;
using ItemPedido = com.pelnedex.crm.domain.pedido.ItemPedido;
using Produto = com.pelnedex.crm.domain.produto.Produto;
using TabelaDePreco = com.pelnedex.crm.domain.tabelapreco.TabelaDePreco;
using Atendimento = com.pelnedex.crm.domain.atendimento.Atendimento;
using Cidade = com.pelnedex.crm.domain.cidade.Cidade;
using Vendedor = com.pelnedex.crm.domain.vendedor.Vendedor;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using UsuarioRegistranteExcecoesTabela = CRM.Entidades.entidades.UsuarioRegistranteExcecoesTabela;
using UsuarioRegistranteExcecoesTabelaBO = CRM.Regras.regras.UsuarioRegistranteExcecoesTabelaBO;
using ProdutoBO = CRM.Regras.regras.ProdutoBO;
using System.Threading.Tasks;
using com.pelnedex.crm.adapters.pedido;
using static com.pelnedex.crm.arquitetura.repository.produto.ProdutoRepository;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.utils;
using CRM.DAO;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// Rotation, screen size and keyboard changes do not recreate the activity, so the loaded list,
    /// the chosen table and the adapter survive them.
    /// </summary>
    [Activity(Label = "PedidoMultiProdutosActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaPedidoMultiProdutosActivity : CRMActivity, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Repository singletons are held in static fields, so every instance of this screen shares
        /// them.
        /// </summary>
        private static TabelaPrecoRepository tabelaPrecoDAO = TabelaPrecoRepository.Instance;
        private static ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;
        private static VendedorRepository vendedorDAO = VendedorRepository.Instance;

        /// <summary>
        /// Backing field for the lazy vendedor property below.
        /// </summary>
        private Vendedor _vendedor;

        private PedidoFreteRepository pedidoFreteDAO = PedidoFreteRepository.Instance;

        /// <summary>
        /// Stays null until a table is chosen. PreencheTela returns early while it is null, and
        /// SelecionaRegistrosAsync dereferences it when it builds first-page parameters.
        /// </summary>
        private TabelaDePreco tabelaPreco = null;
        private ProdutoMultiAdapter produtoMultiAdapter;
        private IMenu menu;
        private SearchView searchView;
        /// <summary>
        /// Assigned both inside SelecionaRegistrosAsync and, after the generation check, in
        /// PreencheListProdutos.
        /// </summary>
        private List<Produto> listProdutos;
        /// <summary>
        /// Holds at most one entry per idProduto, the latest copy returned from the item screen. It
        /// is emptied on each OnCreate.
        /// </summary>
        private List<Produto> listListaProdutoAdicionados = new List<Produto>();
        /// <summary>
        /// Parameters of the last first-page load, in order: payment condition, visit start date,
        /// table id, search text, offset 0. They are handed to the endless adapter so later pages
        /// repeat the same query.
        /// </summary>
        private object[] parametros;
        /// <summary>
        /// Incremented on every load so that only the newest load may publish its result.
        /// </summary>
        private int geracaoCarga;
        private List<TabelaDePreco> listSeletorTabelasDePrecos;
        /// <summary>
        /// Currency format used only for the total value text.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(global::com.pelnedex.crm.arquitetura.cm.geral.EnumMoedaPadrao.DOLLAR), TipoMonetario.PRICE, null);
        /// <summary>
        /// Static, so it is shared across instances. OnResume reads it to decide whether the
        /// remembered checkbox must be unchecked.
        /// </summary>
        public static bool salvouItem = true;
        #region Pais filhos
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only work after
        /// SetContentView has run.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }
        #endregion

        #region Pedido
        private TextView ovTV_TabelaDePrecos { get { return FindViewById<TextView>(Resource.Id.ovTV_TabelaDePrecos); } }
        private utils.componentes.CustomFormEditText ovTXT_TabelaDePrecos { get { return FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_TabelaDePrecos); } }
        #endregion

        #region Produtos
        private ListView ovLV_Produtos { get { return FindViewById<ListView>(Resource.Id.ovLV_Produtos); } }
        private TextView ovTXT_NumeroProdutos { get { return FindViewById<TextView>(Resource.Id.ovTXT_NumeroProdutos); } }
        private TextView ovTXT_QuantidadeTotal { get { return FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeTotal); } }
        private TextView ovTXT_ValorTotal { get { return FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal); } }
        #region empty list
        private LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovEmpty); } }
        #endregion
        #endregion
        /// <summary>
        /// Loads the seller on first use and reuses it afterwards. The lookup passes null.
        /// </summary>
        private Vendedor vendedor { get { if(_vendedor == null) { _vendedor = vendedorDAO.findVendedor(null); } return _vendedor; } }

        /// <summary>
        /// The base constructor receives a layout, but OnCreate replaces it with
        /// activity_consulta_pedido_multiproduto.
        /// </summary>
        public ConsultaPedidoMultiProdutosActivity() : base(Resource.Layout.form_serie_generica_offline, String.Empty, _habilitaMenu: false, _habilitaFotos: false)
        {
        }

        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops setup when the base class reports the activity is closing.
            if(FechandoActivity())
                return;
            SetContentView(Resource.Layout.activity_consulta_pedido_multiproduto);

            ovTXT_TabelaDePrecos.Click += OvTXT_TabelaDePrecos_Click;
            ovLV_Produtos.OnItemClickListener = this;

            listListaProdutoAdicionados.Clear();

            // A table is only selected automatically when the payment condition yields exactly
            // one. With zero or several tables, the list stays empty until the user picks one.
            var listTabelasDepreco = await tabelaPrecoDAO.findTabelaPrecoPorCondicaoDePagamentoAsync(RegraPedido.pedido.idCondicaoPagamento);
            if(listTabelasDepreco != null && listTabelasDepreco.Count == 1)
            {
                tabelaPreco = listTabelasDepreco.FirstOrDefault();
                ovTXT_TabelaDePrecos.Text = tabelaPreco.Descricao;
                // The table field is disabled while products load, so a second selection cannot
                // start a competing load.
                ovTXT_TabelaDePrecos.Enabled = false;
                await PreencheListProdutos();
                ovTXT_TabelaDePrecos.Enabled = true;
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if(FechandoActivity())
                return false;
            this.menu = menu;
            this.MenuInflater.Inflate(Resource.Menu.google, menu);
            menu.FindItem(Resource.Id.busca).SetVisible(true);
            menu.FindItem(Resource.Id.home).SetVisible(true);
            menu.FindItem(Resource.Id.home).SetShowAsAction(ShowAsAction.Always);
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// This can run many times. Each handler is removed before it is added, so it stays
        /// attached exactly once.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            searchView = (SearchView)MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.busca));
            searchView.SubmitButtonEnabled = true;
            searchView.QueryTextChange -= SearchView_QueryTextChange;
            searchView.QueryTextSubmit -= SearchView_QueryTextSubmit;
            searchView.QueryTextChange += SearchView_QueryTextChange;
            searchView.QueryTextSubmit += SearchView_QueryTextSubmit;
            searchView.SetBackgroundColor(Color.White);
            return base.OnPrepareOptionsMenu(menu);
        }

        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            if (!e.Query.IsNullOrEmpty())
            {
                // The message is only a warning. The search below still runs with the short text.
                if (e.Query.Trim().Length < 3)
                {
                    DCUtils.MostraMensagem(String.Empty, Resource.String.atencao_3carac, DCMessagePosition.TOP);
                }

                PreencheTela();

                // The keyboard is hidden and focus cleared only after the reload has been started.
                DroidUtils.EscondeTeclado(Application, searchView);
                DroidUtils.ClearFocus();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if(item.ItemId == Resource.Id.home)
            {
                // Home closes the screen. The base handler still receives the item.
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        private void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {

            // Clearing the search reloads the full list at once. Text of one or two characters
            // triggers no reload, and three or more characters do.
            if (e.NewText.IsNullOrEmpty())
            {
                PreencheTela();
                return;
            }

            if (e.NewText.Trim().Length >= 3)
            {
                try
                {
                    // PreencheTela catches and reports its own exceptions, so this catch only
                    // covers errors raised while scheduling it.
                    RunOnUiThread(() => {
                        PreencheTela();
                    });
                }
                catch (Exception ex)
                {
                   RunOnUiThread(() => {
                        SetProgressBarIndeterminateVisibility(false);
                   });
                   DCUtils.EnviaInsights(ex, "timer_Elapsed(BuscaItem)");
                }
            }
        }
        /// <summary>
        /// Saves the item through RegraItemPedido for the current visit. On success it refreshes
        /// the customer's credit limit and may record a freight distance, then returns true. A rule
        /// rejection shows the pending messages centered, an exception is reported, and both cases
        /// return false.
        /// </summary>
        private bool Salvar(ItemPedido itemPedido, Produto produto)
        {
            try
            {
                if (RegraItemPedido.SalvarOuAtualizar(itemPedido, RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio))
                {
                    RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);
                    // Available credit becomes the value to check. It is 0 when cpDisponivel is
                    // null.
                    if (RegraPedido.regraPedidoControle.limiteCredito != null)
                        RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0;

                    // Only for FOB orders of industrialized products when the freight-in-product
                    // setting is on. The origin is the product's own branch, or the context branch
                    // when the product has none.
                    if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif && produto.industrializado)
                    {
                        var dis = new global::com.pelnedex.crm.arquitetura.regras.pedido.ControleFreteDistancia();
                        dis.origem = (produto.idFilialOrigem != null) ? (decimal)produto.idFilialOrigem : CRM.DAO.Contexto.Instance.IDFilial;
                        dis.destino = MobileContext.Instance.getIdLocalFilial();
						salvaControleFreteDistancia(dis);
                    }

                    return true;
                }
                MostrarMensagens(GravityFlags.Center);
            }
            catch (Exception exception)
            {
                DCUtils.EnviaInsights(exception);
            }

            return false;
        }
        /// <summary>
        /// Replaces an equal entry. The new one is added only when it carries a distance, so an
        /// entry without a distance just removes its match.
        /// </summary>
        private void salvaControleFreteDistancia(global::com.pelnedex.crm.arquitetura.regras.pedido.ControleFreteDistancia distancia)
        {
            if(RegraPedido.ControleFreteDistancias.Contains(distancia))
                RegraPedido.ControleFreteDistancias.Remove(distancia);

            if(distancia.distancia != null)
                RegraPedido.ControleFreteDistancias.Add(distancia);
        }

        private void ControlaComponentes()
        {
            // The asterisk marks the table as a required field. This runs on every resume.
            ovTV_TabelaDePrecos.Text = GetString(Resource.String.tabela_de_precos) + " *";
        }
        private async void PreencheTela()
        {
            try
            {
                // The tables are fetched only while none is chosen. If exactly one comes back it
                // is taken; otherwise the method returns and waits for the popup.
                if (tabelaPreco == null)
                {
                    List<TabelaDePreco> listTabDePreco = await DroidUtils.EditTextTask(async () =>
                    {
                        return await tabelaPrecoDAO.findTabelaPrecoPorCondicaoDePagamentoAsync(RegraPedido.pedido.idCondicaoPagamento);
                    }, ovTXT_TabelaDePrecos);

                    listSeletorTabelasDePrecos = listTabDePreco;
                    if (listSeletorTabelasDePrecos.Count == 1)
                    {
                        tabelaPreco = listSeletorTabelasDePrecos.FirstOrDefault();
                        ovTXT_TabelaDePrecos.Text = tabelaPreco.Descricao;
                    }
                }

                if(tabelaPreco == null)
                    return;

                // The progress indicator and the disabled field bracket the load. The catch below
                // hides the indicator again on failure.
                SetProgressBarIndeterminateVisibility(true);
                ovTXT_TabelaDePrecos.Enabled = false;

                await PreencheListProdutos();

                ovTXT_TabelaDePrecos.Enabled = true;
                // Passing null refreshes the totals without touching the added-products list.
                AtualizaTotalizadores(null);

                SetProgressBarIndeterminateVisibility(false);
            }
            catch (Exception exception)
            {
                RunOnUiThread(() => {
                    SetProgressBarIndeterminateVisibility(false);
                });
                DCUtils.EnviaInsights(exception, "PreencheTela()");
            }
        }
        private async Task PreencheListProdutos()
        {
            // Example: typing "abc" starts load 1, and then "abcd" starts load 2. When load 1
            // finishes, geracaoCarga is 2, so its list is dropped and only load 2 reaches the
            // adapter.
            var geracao = ++geracaoCarga;
            var lista = await SelecionaRegistrosAsync();
            if (geracao != geracaoCarga)
                return;
            listProdutos = lista;
            if(listProdutos != null)
            {
                // The stock indicator shows only when the configuration value is "1". A missing
                // configuration counts as "0". Packaging display defaults to "1".
                produtoMultiAdapter = new ProdutoMultiAdapter(this, listProdutos,
                    "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO)?.valor ?? "0"),
                    ConfiguracaoRepository.Instance.GetConfiguracaoBool("EXIBIR_EMBALAGEM_ITEMPEDIDO", "1"));
                    // Lists longer than 40 rows are wrapped in an endless adapter that pages 100
                    // rows at a time, using SelecionaRegistrosAsync and the saved parametros to
                    // fetch more.
                    if (listProdutos.Count() > 40)
                    {
                        var endlessAdapter = new InfinitoAdapterAsync<Produto>(produtoMultiAdapter, 100, SelecionaRegistrosAsync, parametros);
                        ovLV_Produtos.Adapter = endlessAdapter;
                    }
                    else
                        ovLV_Produtos.Adapter = produtoMultiAdapter;

                // The empty-state view shows when the adapter in use has no rows.
                if (ovLV_Produtos.Adapter.Count > 0)
                {
                    ovEmpty.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovEmpty.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Called without arguments, it builds first-page parameters from the order, the chosen
        /// table and the current search text. Called with arguments, it uses them exactly as given.
        /// Slot 1, the date, is carried but not read here.
        /// </summary>
        private async Task<List<Produto>> SelecionaRegistrosAsync(params object[] param)
        {
            string strField = "";
            if (searchView != null)
            {
                strField = searchView.Query;
            }

            if (param == null || param.Length == 0)
            {
                parametros = new object[]
                {
                    RegraPedido.pedido.idCondicaoPagamento,
                    RegraPedido.pedido.dataInicioAtendimento,
                    tabelaPreco.IDTabelaDePreco,
                    strField,
                    0
                };
            } else
            {
                parametros = param;
            }

            #region Controle de exceções de tabela
            // These are the price-table exceptions registered for the seller's user.
            var listEx = new UsuarioRegistranteExcecoesTabelaBO(null, null).GetListPorUsuario(vendedor.idUsuario);
            var configAppMobile = "1".Equals((await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO))?.valor ?? "0");
            // Sellers who can check stock always get true. Otherwise, any exception forces false,
            // and with no exceptions the stock-indicator setting decides. Example: consultaEstoque
            // false and two exceptions gives false.
            bool retornaItensComEstoque =
                (!vendedor.consultaEstoque ? ((listEx?.Count() ?? 0) > 0 ? false : configAppMobile) : true);
            

            #endregion

            if (!retornaItensComEstoque)
            {
                // On this branch, the exceptions' registrant ids are turned into product ids and
                // passed as an extra filter. The filter is null when there are no exceptions.
                List<long?> idExcecoesRegistrante = new List<long?>();
                if (listEx?.Count() > 0)
                {
                    var result = new ProdutoBO(null, null, 0).GetListIDsByIDsRegistrante(listEx.Select(x => x.IDRegistrante).ToList());
                    idExcecoesRegistrante = result?.Select(x => (long?)x.IDProduto).ToList();
                }
                else
                    idExcecoesRegistrante = null;
                // Each call returns at most 100 rows, starting at the offset in slot 4.
                listProdutos = await ProdutoRepository.Instance.findProdutoComTabelaDePrecoViaCondicaoDePagamentoAsync(
                    Convert.ToInt64(parametros[0]), 
                    Convert.ToInt64(parametros[2]),
                    parametros[3]?.ToString(), 
                    RegraPedido.pedido.idPedido, 
                    Convert.ToInt32(parametros[4]),
                    100, retornaItensComEstoque,
                    idExcecoesRegistrante
                );
            }
            else
            {
                listProdutos = await ProdutoRepository.Instance.findProdutoComTabelaDePrecoViaCondicaoDePagamentoAsync(
                    Convert.ToInt64(parametros[0]), 
                    Convert.ToInt64(parametros[2]),
                    parametros[3]?.ToString(),
                    RegraPedido.pedido.idPedido, 
                    Convert.ToInt32(parametros[4]),
                    100, retornaItensComEstoque);
            }

            // The field listProdutos has also been overwritten as a side effect.
            // PreencheListProdutos sets it again only if its generation is still current.
            return listProdutos;
        }

        /// <summary>
        /// The tables are fetched again on each click, shown in a popup, and the pick becomes the
        /// active table, updates the field text and reloads the list.
        /// </summary>
        private async void OvTXT_TabelaDePrecos_Click(object sender, EventArgs e)
        {
            List<TabelaDePreco> listTabDePreco = await DroidUtils.EditTextTask(async () =>
            {
                return await tabelaPrecoDAO.findTabelaPrecoPorCondicaoDePagamentoAsync(RegraPedido.pedido.idCondicaoPagamento);
            }, (EditText)sender);

            listSeletorTabelasDePrecos = listTabDePreco;
            
            abreSeletorPopup(Resource.String.tabela_de_precos, listSeletorTabelasDePrecos, (View)sender, (s1, e1) =>
            {
                tabelaPreco = ObjectTypeHelper.Cast<TabelaDePreco>(e1.Parent.GetItemAtPosition(e1.Position));
                ((TextView)sender).Text = tabelaPreco.Descricao;
                PreencheTela();
            }, () => DBNull.Value, ignoreNulos : true);
        }

        /// <summary>
        /// The totals show "..." while loading. They are computed from the order's saved items in
        /// the database, not from the visible list, and they need produtoMultiAdapter to exist
        /// before NotifyDataSetChanged.
        /// </summary>
        public async void AtualizaTotalizadores(Produto prod)
        {
            ovTXT_NumeroProdutos.Text = "...";
            ovTXT_QuantidadeTotal.Text = "...";
            ovTXT_ValorTotal.Text = "...";
            AtualizaListaProdutoAdicionados(prod);

            var itensPedido = await itemPedidoDAO.GetPorIDPedidoAsync(RegraPedido.pedido.idPedido);
            // The count is held as a decimal so that ToNumero can format it.
            decimal numProdutos = itensPedido.Count();
            var Quantidade = itensPedido.Sum(s => s.quantidade);
            var valorTotal = itensPedido.Sum(s => s.total);

            ovTXT_NumeroProdutos.Text = "Nº de Produtos: " + numProdutos.ToNumero(qtdDecimais: 0);
            ovTXT_QuantidadeTotal.Text = "Qtd Total: " + Quantidade.ToNumero(qtdDecimais: 4);
            ovTXT_ValorTotal.Text = "Valor Total: " + String.Format(configMonetaria, "{0:C}", valorTotal);

            produtoMultiAdapter.NotifyDataSetChanged();
        }

        private void AtualizaListaProdutoAdicionados(Produto prod)
        {
            if (prod == null)
                return;

            // An earlier copy with the same idProduto is removed first, so the list keeps only the
            // newest copy.
            var prodSelecionado = listListaProdutoAdicionados.Where(s => s.idProduto == prod.idProduto).FirstOrDefault();
            if (prodSelecionado != null)
                listListaProdutoAdicionados.Remove(prodSelecionado);

            listListaProdutoAdicionados.Add(prod);
        }

        public override void OnBackPressed()
        {
            // With the search expanded, back first collapses it. Otherwise the shared product
            // cache from ProdutoRepository is cleared before leaving.
            if (!searchView.Iconified)
            {
                searchView.OnActionViewCollapsed();
                base.OnBackPressed();
            } else
            {
                cacheProdutosQueEuPossoVenderMulti?.Clear();
            }

            base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            Produto pro = null;
            // The product comes back as JSON under "produto". Without data or a product, nothing
            // changes.
            if(data != null)
                pro = Newtonsoft.Json.JsonConvert.DeserializeObject<Produto>(data.GetStringExtra("produto"));
            if(pro == null)
                return;

            if (resultCode == Android.App.Result.Ok)
            {
                // The check mark of the adapter row with the same codigo follows whether the order
                // now has an item for that product.
                if (itemPedidoDAO.findItemPedidoPorPedidoEProduto(RegraPedido.pedido.idPedido, pro.idProduto).FirstOrDefault() != null)
                    produtoMultiAdapter.GetItens().Where(s => s.codigo == pro.codigo).FirstOrDefault().check = true;
                else
                    produtoMultiAdapter.GetItens().Where(s => s.codigo == pro.codigo).FirstOrDefault().check = false;
            }
            // The totals refresh for any result code once a product was returned.
            AtualizaTotalizadores(pro);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            var itemselecionado = ObjectTypeHelper.Cast<Produto>(parent.GetItemAtPosition(position));
            // idItemPedido is sent as null when the product is not yet in the order, which lets
            // the item screen tell a new item from an edit.
            var item = itemPedidoDAO.findItemPedidoPorPedidoEProduto(RegraPedido.pedido.idPedido, itemselecionado.idProduto).FirstOrDefault();

            Intent intent = new Intent(this, typeof(PedidoMultiProdutosActivity));
            intent.PutExtra("idItemPedido", item?.idItemPedido.ToString());
            intent.PutExtra("idProduto", itemselecionado.idProduto.ToString());
            intent.PutExtra("produto", Newtonsoft.Json.JsonConvert.SerializeObject(itemselecionado));

            DroidUtils.AbreActivity(intent);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // If the last save did not complete, the checkbox the adapter remembered is unchecked
            // and the flag is reset. The remembered checkbox is then always forgotten.
            if(produtoMultiAdapter != null)
            {
                if(!salvouItem && produtoMultiAdapter.buttonViewSelecionado != null)
                {
                    produtoMultiAdapter.buttonViewSelecionado.Checked = false;
                    salvouItem = true;
                }
                produtoMultiAdapter.buttonViewSelecionado = null;
            }
            ControlaComponentes();
        }
    }
}
