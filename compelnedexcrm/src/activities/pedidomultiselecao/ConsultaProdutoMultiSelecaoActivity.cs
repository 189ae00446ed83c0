/*
 * Shows a landscape product lookup that narrows products through configured levels of product
 * classes and fills two side-by-side lists with the products of the chosen class. OnCreate
 * prepares a temporary table, reads the three level settings and loads the group list, then
 * InicializaNiveis builds the horizontal buttons and clicks the first one. That click runs
 * PreencheNivel02, which builds the vertical buttons and clicks the first one, and that click runs
 * PreencheProdutos to bind both lists. The group, product and similarity selectors in the action
 * bar reset the shared filter fields and restart this chain through Teste. The two scroll
 * listeners share the isLeftListEnabled and isRightListEnabled flags to keep both lists on the
 * same row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Util;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    /// <summary>
    /// The activity stays in landscape and handles keyboard, orientation and screen-size changes
    /// itself, so Android does not recreate it. Its fields and any loads still in progress survive
    /// those changes.
    /// </summary>
    [Activity(Label = "ItensMultiSeletorActivity", ScreenOrientation = ScreenOrientation.Landscape,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaProdutoMultiSelecaoActivity : CRMActivity
    {
        #region Controles

        /// <summary>
        /// Each of these expression-bodied properties calls FindViewById on every access, so they
        /// only return views after SetContentView has run in OnCreate.
        /// </summary>
        private LinearLayout ovLL_Parent => FindViewById<LinearLayout>(Resource.Id.ll_parent_consulta_item);
		public ListView ovLV_Itens => FindViewById<ListView>(Resource.Id.lvItens);
        private ListView ovLV_ItensProduto => FindViewById<ListView>(Resource.Id.lvItensProduto);
        /// <summary>
        /// These three are filled by SetupCustomActionBar from the inflated action bar layout, not
        /// from the content layout, and are null until it runs.
        /// </summary>
        private EditText ovTXT_SeletorGrupo;
        private EditText ovTXT_SeletorProduto;
        private CheckBox ovCKB_Similaridade;
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);
        private LinearLayout llBotoesSuperiores => FindViewById<LinearLayout>(Resource.Id.llbotoesSuperiores);
        private Button btnSuperiorPesquisar => FindViewById<Button>(Resource.Id.btnSuperiorPesquisar);
        /// <summary>
        /// Holds the buttons of llBotoesSuperiores in the same order as its children. The list is
        /// public because MenuHorizontalClickListener walks it to set each button's highlight.
        /// </summary>
        public List<Android.Widget.Button> botoesHorizontal = new List<Android.Widget.Button>();
        private LinearLayout llBotoesLaterais => FindViewById<LinearLayout>(Resource.Id.llBotoesLaterais);
        private LinearLayout ovLL_MenuHorizontal => FindViewById<LinearLayout>(Resource.Id.ll_MenuHorizontal);
        private LinearLayout ovLL_MenuVertical => FindViewById<LinearLayout>(Resource.Id.ll_MenuVertical);
        /// <summary>
        /// Holds the vertical buttons of llBotoesLaterais, read by MenuVerticalClickListener in the
        /// same way.
        /// </summary>
        public List<VerticalTextView> botoesVertical = new List<VerticalTextView>();
        private Button btnLateralPesquisar => FindViewById<Button>(Resource.Id.btnLateralPesquisar);
        private View ovPB_Itens => FindViewById(Resource.Id.pbListaItens);
        private HorizontalScrollView horizontalScrollView => FindViewById<HorizontalScrollView>(Resource.Id.horizontalScrollView);
        private ScrollView verticalScrollView => FindViewById<ScrollView>(Resource.Id.verticalScrollView);
        private View vLL_Titulos => FindViewById(Resource.Id.vLL_Titulos);
        private View ovTXT_Produto => FindViewById(Resource.Id.ovTXT_Produto);

        #endregion

        #region Variáveis

        /// <summary>
        /// Scroll-sync flags for the two lists. Touching one list clears the other list's flag, so
        /// only the touched list pushes its position across, and the follower's own scroll
        /// callbacks do not echo back. Both flags return to true when the list goes idle.
        /// </summary>
        public bool isLeftListEnabled = true, isRightListEnabled = true;
        public ConsultaProdutoMultiSelecaoActivity() : base(Resource.String.activity_consulta_multiseletor, string.Empty, false, false) { }
        /// <summary>
        /// Group picked in the group selector popup. While it is null, InicializaNiveis uses the
        /// first entry of listSeletorDeGrupo.
        /// </summary>
        private ClasseDeProduto classeDeProduto;

        /// <summary>
        /// -1 means no product filter. Otherwise it holds the idProduto picked in the product
        /// selector and narrows both the horizontal classes and the product query.
        /// </summary>
        private long idProdutoPesquisa = -1L;
        /// <summary>
        /// Configured class levels; null means the setting was not found. The level read from
        /// NIVEL_SELETORVERTICAL fills listSeletorHorizontal, and the level read from
        /// NIVEL_SELETORHORIZONTAL fills listSeletorVertical.
        /// </summary>
        private int? configuracaoNivelSeletorDeGrupo = null;
        private List<ClasseDeProduto> listSeletorDeGrupo;
        private int? configuracaoNivelSeletorHorizontal = null;
        private List<ClasseDeProduto> listSeletorHorizontal;
        private int? configuracaoNivelSeletorVertical = null;
        private List<ClasseDeProduto> listSeletorVertical;
        /// <summary>
        /// Rows currently shown. Both adapters receive this same list, so position i describes the
        /// same product in both list views.
        /// </summary>
        private List<ItemPedidoMultiSelecao> listProdutos;
        private ItemConsultaProdutoMultiSelecaoAdapter adapter = null;
        private ItemProdutoPedidoMultiSelecaoAdapter adapterProduto = null;
        /// <summary>
        /// Becomes true once the horizontal classes have been loaded with the product filter. Later
        /// InicializaNiveis calls then use the unfiltered class query until a selector resets the
        /// flag to false.
        /// </summary>
        public bool filtradoPorProduto = false;

        public static ItemTabelaPreco itemTabelaPreco;
        public static decimal qtdeItens;
        public static int numeroColuna = 0;
        /// <summary>
        /// Cached product list for the product selector popup. Setting it to null forces a reload;
        /// the group selector and the similarity checkbox both do this.
        /// </summary>
        private List<ItemPedidoMultiSelecao> listProdutosPesquisaSeletor;
        /// <summary>
        /// Id of the current group class. It is the parent for the horizontal classes and the scope
        /// of the product selector query.
        /// </summary>
        private long nivel01 = 0;
        /// <summary>
        /// Class whose products were last loaded. PreencheProdutos falls back to it when called
        /// with -1.
        /// </summary>
        private long idClasseDeProdutoUltimoEscolhido = 0;

        /// <summary>
        /// Derives from Java.Lang.Object so it can be passed to SetOnClickListener. It captures the
        /// id of the class shown by its button when the button is created.
        /// </summary>
        private class MenuHorizontalClickListener : Java.Lang.Object, View.IOnClickListener
        {
            ConsultaProdutoMultiSelecaoActivity ConsultaProdutoMultiSelecaoActivity;
            long idClasseDeProduto;
            public MenuHorizontalClickListener(ConsultaProdutoMultiSelecaoActivity ConsultaProdutoMultiSelecaoActivity, long idClasseDeProduto)
            {
                this.ConsultaProdutoMultiSelecaoActivity = ConsultaProdutoMultiSelecaoActivity;
                this.idClasseDeProduto = idClasseDeProduto;
            }

            /// <summary>
            /// Tags hold each button's list index, so comparing them by value gives the selected
            /// drawable to the clicked button only and resets every other button to button_view.
            /// </summary>
            public async void OnClick(View v)
            {
                foreach (Button button in ConsultaProdutoMultiSelecaoActivity.botoesHorizontal)
                {
                    if (v.Tag.Equals(button.Tag))
                    {
                        button.SetBackgroundResource(Resource.Drawable.selectioner_button_horizontal);
                    }
                    else
                    {
                        button.SetBackgroundResource(Resource.Drawable.button_view);
                    }
                }
                // Loads the second level under this button's class, which in turn loads products.
                await ConsultaProdutoMultiSelecaoActivity.PreencheNivel02(idClasseDeProduto);
            }
        }

        /// <summary>
        /// Click handler for a vertical button: it highlights that button the same way, then loads
        /// the products of its class directly.
        /// </summary>
        private class MenuVerticalClickListener : Java.Lang.Object, View.IOnClickListener
        {
            ConsultaProdutoMultiSelecaoActivity ConsultaProdutoMultiSelecaoActivity;
            long idClasseDeProduto;
            public MenuVerticalClickListener(ConsultaProdutoMultiSelecaoActivity ConsultaProdutoMultiSelecaoActivity, long idClasseDeProduto)
            {
                this.ConsultaProdutoMultiSelecaoActivity = ConsultaProdutoMultiSelecaoActivity;
                this.idClasseDeProduto = idClasseDeProduto;
            }

            public async void OnClick(View v)
            {
                foreach (VerticalTextView verticalTextView in ConsultaProdutoMultiSelecaoActivity.botoesVertical)
                {
                    if (v.Tag.Equals(verticalTextView.Tag))
                    {
                        verticalTextView.SetBackgroundResource(Resource.Drawable.selected_button_vertical);
                    }
                    else
                    {
                        verticalTextView.SetBackgroundResource(Resource.Drawable.button_view);
                    }
                }

                // Detaching the adapters and showing the progress view keeps the previous class's
                // rows off screen while the new query runs.
                ConsultaProdutoMultiSelecaoActivity.ovLV_Itens.Adapter = null;
                ConsultaProdutoMultiSelecaoActivity.ovLV_ItensProduto.Adapter = null;
                ConsultaProdutoMultiSelecaoActivity.ovPB_Itens.Visibility = ViewStates.Visible;
                ConsultaProdutoMultiSelecaoActivity.empty.Visibility = ViewStates.Gone;
                await ConsultaProdutoMultiSelecaoActivity.PreencheProdutos(false, idClasseDeProduto);
            }
        }

        /// <summary>
        /// Attached to ovLV_Itens. While that list is being dragged it moves ovLV_ItensProduto to
        /// the same position.
        /// </summary>
        private class ItensScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
        {
            ConsultaProdutoMultiSelecaoActivity context;
            public ItensScrollListener(ConsultaProdutoMultiSelecaoActivity ConsultaProdutoMultiSelecaoActivity)
            {
                this.context = ConsultaProdutoMultiSelecaoActivity;
            }

            public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                // GetChildAt(0) is the first visible row, and its Top is negative when the row is
                // partly scrolled off. Example: firstVisibleItem 12 with Top -30 places row 12 of
                // the other list 30 pixels above its top edge, so both lists line up to the pixel.
                View c = view.GetChildAt(0);
                if (c != null)
                {
                    // Only propagates while this list is the one being touched, because the touch
                    // cleared isRightListEnabled. Scroll callbacks caused by the other list's
                    // SetSelectionFromTop are ignored.
                    if (context.isLeftListEnabled && !context.isRightListEnabled)
                    {
                        context.ovLV_ItensProduto.SetSelectionFromTop(firstVisibleItem, c.Top);
                    }
                }
            }

            public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
            {
                // A touch drag makes this list the driver. A fling leaves the flags as the touch
                // set them until the list reaches Idle, which re-enables the other list.
                if (scrollState == ScrollState.TouchScroll)
                {
                    context.isRightListEnabled = false;
                }
                else if (scrollState == ScrollState.Idle)
                {
                    context.isRightListEnabled = true;
                }
            }
        }

        /// <summary>
        /// Mirror of ItensScrollListener for ovLV_ItensProduto: while that list is dragged it moves
        /// ovLV_Itens and clears isLeftListEnabled.
        /// </summary>
        private class ItensProdutoScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
        {
            ConsultaProdutoMultiSelecaoActivity context;
            public ItensProdutoScrollListener(ConsultaProdutoMultiSelecaoActivity ConsultaProdutoMultiSelecaoActivity)
            {
                this.context = ConsultaProdutoMultiSelecaoActivity;
            }

            public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                View c = view.GetChildAt(0);
                if (c != null)
                {
                    if (context.isRightListEnabled && !context.isLeftListEnabled)
                    {
                        context.ovLV_Itens.SetSelectionFromTop(firstVisibleItem, c.Top);
                    }
                }
            }

            public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
            {
                if (scrollState == ScrollState.TouchScroll)
                {
                    context.isLeftListEnabled = false;
                }
                else if (scrollState == ScrollState.Idle)
                {
                    context.isLeftListEnabled = true;
                }
            }
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Runs as async void from the Android lifecycle. The order matters: the action bar views
        /// must exist before the try block uses them, and the temporary table is built before any
        /// product or class query.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the base activity reports it is closing, the layout is never set and no loading
            // starts.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.conteudo_consulta_multiseletor);

            SetupCustomActionBar();
            btnSuperiorPesquisar.Click += btnHorizontalPesquisar_Click;
            btnLateralPesquisar.Click += btnLateralPesquisar_Click;

            // The dialog is dismissed in finally, so it closes on success, on exceptions and on
            // the early return when the group level is missing.
            TransparentProgressDialog progressDialog = new TransparentProgressDialog(this, Resource.Drawable.loading_transparent);
            try
            {
                progressDialog.Show();

                // Keeps the empty view's original text so it can be restored after loading. Until
                // then its image is hidden and a wait message is shown in its place.
                string text = ((TextView)empty.FindViewWithTag("TextViewEmpty")).Text;
                empty.FindViewWithTag("ImageViewEmpty").Visibility = ViewStates.Gone;
                ((TextView)empty.FindViewWithTag("TextViewEmpty")).Text = GetString(global::com.pelnedex.crm.Resource.String.msg_aguarde_consultando);

                await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1L, -1L);

                Configuracao configNivel01 = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORDEGRUPO");
                // The setting's valor is converted with ToInt. When the setting is missing, debug
                // builds fall back to levels 1, 2 and 3 for group, vertical and horizontal, while
                // other builds keep null.
                configuracaoNivelSeletorDeGrupo = configNivel01?.valor.ToInt() ?? (DroidUtils.isDebug() ? (int?)1 : null);

                Configuracao configNivel02 = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORVERTICAL");
                configuracaoNivelSeletorVertical = configNivel02?.valor.ToInt() ?? (DroidUtils.isDebug() ? (int?)2 : null);

                Configuracao configNivel03 = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORHORIZONTAL");
                configuracaoNivelSeletorHorizontal = configNivel03?.valor.ToInt() ?? (DroidUtils.isDebug() ? (int?)3 : null);

                // The group level is required. Without it a message is shown and the method
                // returns before InicializaNiveis, so both selectors stay disabled and no products
                // are loaded.
                if (configuracaoNivelSeletorDeGrupo != null)
                {
                    this.SetProgressBarIndeterminateVisibility(true);
                    // A null parent asks for every class of the configured level at the current
                    // date and time.
                    listSeletorDeGrupo = await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(Contexto.Instance.DataHoraAtual, (int)configuracaoNivelSeletorDeGrupo, null);
                    this.SetProgressBarIndeterminateVisibility(false);
                    // An empty result only warns here. InicializaNiveis then retries the query
                    // with the order's start date and stops early if the list is still empty.
                    if (listSeletorDeGrupo.Count == 0)
                        DCUtils.MostraMensagem(string.Empty, "Nenhum nível de Classe de Produto encontrada, verifique se foi configurado corretamente para o usuário.",
                            DCMessagePosition.botton);
                }
                else
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.parametro_nivelproduto_nao_configurado, DCMessagePosition.botton);
                    return;
                }

                await InicializaNiveis();

                // These steps run only after the levels are built: the selectors are enabled and
                // the empty view gets back its image and original text.
                SharedObjects.Instance.removeAllObservacoes();
                vLL_Titulos.Visibility = ViewStates.Visible;
                ovTXT_Produto.Visibility = ViewStates.Visible;
                ovTXT_SeletorGrupo.Enabled = true;
                ovTXT_SeletorProduto.Enabled = true;
                empty.FindViewWithTag("ImageViewEmpty").Visibility = ViewStates.Visible;
                ((TextView)empty.FindViewWithTag("TextViewEmpty")).Text = text;
            }
            catch (Exception er)
            {
                // On failure the error is sent through EnviaInsights and shown both as a message
                // and as the empty view text, and the action bar spinner is turned off.
                er.EnviaInsights("OnCreate ConsultaMultiSelecaoActivity");
                DCUtils.MostraMensagem(string.Empty, er.Message, DCMessagePosition.botton);
                ((TextView)empty.FindViewWithTag("TextViewEmpty")).Text = er.Message;
                this.SetProgressBarIndeterminateVisibility(false);
            }
            finally
            {
                progressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Inflates the custom action bar holding the group selector, the product selector and the
        /// similarity checkbox, and wires their handlers. Both selectors start disabled with italic
        /// placeholder text until OnCreate finishes.
        /// </summary>
        private void SetupCustomActionBar()
        {
            ActionBar actionBar = this.ActionBar;
            actionBar.SetDisplayShowCustomEnabled(true);
            actionBar.SetDisplayShowTitleEnabled(true);
            actionBar.SetIcon(DroidUtils.GetIconeDoTema(Start.currentActivity.PackageName));
            LayoutInflater li = (LayoutInflater)GetSystemService("layout_inflater");
            View customView = li.Inflate(Resource.Layout.titulo_item_consulta_multiseletor, null);

            this.ovTXT_SeletorGrupo = customView.FindViewById<EditText>(Resource.Id.txtSeletorGrupo);
            // Html.FromHtml turns the <i> markup into italic text set as the field's content.
            this.ovTXT_SeletorGrupo.TextFormatted = Html.FromHtml(string.Format("<i>{0}</i>", Application.Context.GetString(Resource.String.msg_aguarde_consultando)));
            this.ovTXT_SeletorGrupo.Enabled = false;
            this.ovTXT_SeletorGrupo.Click += OvTXT_SeletorGrupo_Click;

            this.ovTXT_SeletorProduto = customView.FindViewById<EditText>(Resource.Id.editTxtSeletorProduto);
            this.ovTXT_SeletorProduto.TextFormatted = Html.FromHtml(string.Format("<i>{0}</i>", "Produto a pesquisar..."));
            this.ovTXT_SeletorProduto.Enabled = false;
            this.ovTXT_SeletorProduto.Click += OvTXT_SeletorProduto_Click;

            this.ovCKB_Similaridade = customView.FindViewById<CheckBox>(Resource.Id.ckb_similaridade);
            this.ovCKB_Similaridade.CheckedChange += OvCKB_Similaridade_Check;

            // The custom view is centered in the action bar and the Up arrow is hidden.
            actionBar.SetCustomView(customView, new ActionBar.LayoutParams((int)GravityFlags.Center));
            actionBar.SetDisplayHomeAsUpEnabled(false);
        }

        /// <summary>
        /// Rebuilds the class levels after a selector change: LimpaMenus drops the old buttons,
        /// then InicializaNiveis loads again. Being async void, the popup callbacks that call it
        /// return without waiting for the load.
        /// </summary>
        async void Teste()
        {
            LimpaMenus();
            await InicializaNiveis();
            DroidUtils.ClearFocus();
        }

        /// <summary>
        /// Clears the value stored on the ProdutoRepository singleton, as the group and product
        /// selectors also do, so it does not carry over past this screen.
        /// </summary>
        protected override void OnDestroy()
        {
            ProdutoRepository.Instance.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = null;
            base.OnDestroy();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Builds the group text and the horizontal buttons, and then triggers the rest of the
        /// chain. If there are horizontal classes, clicking the first button loads the vertical
        /// level and the products. Otherwise the group's own products are loaded here.
        /// </summary>
        private async Task InicializaNiveis()
        {
            bool pesquisaPorSimilaridade = ovCKB_Similaridade.Checked;
            this.SetProgressBarIndeterminateVisibility(true);

            if (configuracaoNivelSeletorDeGrupo != null)
            {
                // Reloads the groups when empty, dated by the current multi-selection order's
                // dataInicio when one exists and by DateTime.Now otherwise.
                if (listSeletorDeGrupo is null || listSeletorDeGrupo.Count == 0)
                {
                    DateTime tabelaPreco = DateTime.Now;

                    if (RegraPedidoMultiSelecao.pedidoMultiSelecao != null)
                        tabelaPreco = RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio;

                    listSeletorDeGrupo = await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(tabelaPreco, (int)configuracaoNivelSeletorDeGrupo, null);
                }

                // With no groups there is nothing to select, so the spinner stops and the method
                // returns without touching the lists.
                if (listSeletorDeGrupo.Count > 0)
                {
                    if (classeDeProduto == null)
                        ovTXT_SeletorGrupo.Text = listSeletorDeGrupo.Select(s => s.descricao).FirstOrDefault();
                }
                else
                {
                    this.SetProgressBarIndeterminateVisibility(false);
                    return;
                }

                // An explicit group choice takes precedence over the first listed group; this
                // matches the text set just above.
                nivel01 = classeDeProduto?.idClasseDeProduto ?? listSeletorDeGrupo.Select(s => s.idClasseDeProduto).FirstOrDefault();

                if (configuracaoNivelSeletorVertical != null)
                {
                    // The product-filtered class query runs only once after a product is picked.
                    // It takes the similarity checkbox into account and its result is sorted by
                    // description like the unfiltered query.
                    if (idProdutoPesquisa != -1 && !filtradoPorProduto)
                    {
                        listSeletorHorizontal = (await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsyncComProdutoOuSimilaridade(Contexto.Instance.DataHoraAtual,
                                    (int)configuracaoNivelSeletorVertical, null, nivel01, idProdutoPesquisa, pesquisaPorSimilaridade))
                                    .OrderBy(s => s.descricao).ToList();
                        filtradoPorProduto = true;
                    }
                    else
                        listSeletorHorizontal = 
                            (await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(Contexto.Instance.DataHoraAtual,
                                    (int)configuracaoNivelSeletorVertical, null, nivel01)).OrderBy(s => s.descricao).ToList();

                    // PerformClick runs the listener's async OnClick, which this method does not
                    // await, so PreencheNivel02 continues after this method moves on.
                    if ((listSeletorHorizontal?.Count ?? 0) > 0)
                    {
                        AdicionarBotoesHorizontal();
                        if (botoesHorizontal.Count > 0)
                            botoesHorizontal[0].PerformClick();
                    }
                }
                // Without horizontal classes, or without a vertical level setting, the menus and
                // search buttons are hidden and the products of the group itself are loaded.
                if ((listSeletorHorizontal?.Count ?? 0) == 0 || configuracaoNivelSeletorVertical == null)
                {
                    this.ovLV_Itens.Adapter = null;
                    this.ovLV_ItensProduto.Adapter = null;
                    this.ovPB_Itens.Visibility = ViewStates.Visible;
                    this.ovLL_MenuHorizontal.Visibility = ViewStates.Gone;
                    this.ovLL_MenuVertical.Visibility = ViewStates.Gone;
                    this.btnLateralPesquisar.Visibility = ViewStates.Gone;
                    this.btnSuperiorPesquisar.Visibility = ViewStates.Gone;

                    await PreencheProdutos(false, nivel01);
                }
                else
                {
                    this.ovLL_MenuHorizontal.Visibility = ViewStates.Visible;
                    this.ovLL_MenuVertical.Visibility = ViewStates.Visible;
                    this.btnLateralPesquisar.Visibility = ViewStates.Visible;
                    this.btnSuperiorPesquisar.Visibility = ViewStates.Visible;
                }
            }

            this.SetProgressBarIndeterminateVisibility(false);
        }

        /// <summary>
        /// Besides removing the button views, clearing both lists keeps the listeners and the
        /// search handlers from reaching buttons of the previous group.
        /// </summary>
        void LimpaMenus()
        {
            ovPB_Itens.Visibility = ViewStates.Visible;
            llBotoesSuperiores.RemoveAllViews();
            botoesHorizontal.Clear();
            llBotoesLaterais.RemoveAllViews();
            botoesVertical.Clear();
        }

        /// <summary>
        /// Loads the child classes of the clicked horizontal class at the NIVEL_SELETORHORIZONTAL
        /// level. If there are any, it shows vertical buttons and clicks the first, which loads
        /// products through MenuVerticalClickListener. Otherwise it hides the vertical menu and
        /// loads the products of the horizontal class itself.
        /// </summary>
        public async Task PreencheNivel02(long idClasseDeProduto)
        {
            this.SetProgressBarIndeterminateVisibility(true);

            if (configuracaoNivelSeletorHorizontal != null)
            {
                var teste = await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsync(Contexto.Instance.DataHoraAtual,
                    (int)configuracaoNivelSeletorHorizontal, null, idClasseDeProduto);
                listSeletorVertical = teste;
            }

            // The null-conditional Count compares as false when the list is null, so that case
            // takes the else branch.
            if (listSeletorVertical?.Count > 0)
            {
                AdicionarBotoesVertical();
                this.ovLL_MenuVertical.Visibility = ViewStates.Visible;
                btnLateralPesquisar.Visibility = ViewStates.Visible;
                botoesVertical[0].PerformClick();
            }
            else
            {
                this.ovLL_MenuVertical.Visibility = ViewStates.Gone;
                btnLateralPesquisar.Visibility = ViewStates.Gone;
                await PreencheProdutos(false, idClasseDeProduto);
            }

            this.SetProgressBarIndeterminateVisibility(false);
        }

        /// <summary>
        /// Creates one button per horizontal class. Each button's Tag is its list index, used for
        /// highlighting and by btnHorizontalPesquisar_Click to map a button back to its class.
        /// </summary>
        private void AdicionarBotoesHorizontal()
        {
            llBotoesSuperiores.RemoveAllViews();
            botoesHorizontal.Clear();

            foreach (ClasseDeProduto classeProduto in listSeletorHorizontal)
            {
                Button btn = new Button(this);

                btn.Tag = listSeletorHorizontal.IndexOf(classeProduto);
                // Width is 250 dp converted to pixels with rounding. Example: density 2.625 gives
                // 656.25 + 0.5 = 656.75, truncated to 656 px.
                btn.LayoutParameters = new ViewGroup.LayoutParams((int)(250 * Resources.DisplayMetrics.Density + 0.5f), ViewGroup.LayoutParams.MatchParent);

                // Every button starts with the selected drawable. The first PerformClick then
                // resets all other buttons to button_view.
                btn.SetBackgroundResource(Resource.Drawable.selectioner_button_horizontal);
                btn.SetTextColor(Android.Graphics.Color.White);
                btn.SetText(classeProduto.descricao, TextView.BufferType.Normal);
                btn.SetTextSize(Android.Util.ComplexUnitType.Sp, 12f);
                btn.SetOnClickListener(new MenuHorizontalClickListener(this, classeProduto.idClasseDeProduto));
                this.botoesHorizontal.Add(btn);
                llBotoesSuperiores.AddView(btn);
            }
        }

        /// <summary>
        /// Same construction for the vertical level, using VerticalTextView at 250 by 60 dp. The
        /// Tag is again the list index, read by MenuVerticalClickListener and
        /// btnLateralPesquisar_Click.
        /// </summary>
        private void AdicionarBotoesVertical()
        {
            llBotoesLaterais.RemoveAllViews();
            botoesVertical.Clear();

            foreach (ClasseDeProduto classeProduto in listSeletorVertical)
            {
                VerticalTextView btn = new VerticalTextView(this);

                btn.Tag = listSeletorVertical.IndexOf(classeProduto);
                btn.LayoutParameters = new ViewGroup.LayoutParams((int)(250 * Resources.DisplayMetrics.Density + 0.5f), (int)(60 * Resources.DisplayMetrics.Density + 0.5f));
                btn.Gravity = GravityFlags.Center;
                btn.SetBackgroundResource(Resource.Drawable.selected_button_vertical);
                btn.SetOnClickListener(new MenuVerticalClickListener(this, classeProduto.idClasseDeProduto));

                btn.Text = classeProduto.descricao;
                llBotoesLaterais.AddView(btn);
                botoesVertical.Add(btn);
            }
        }

        /// <summary>
        /// Opens a popup over listSeletorDeGrupo. A pick replaces the group and clears everything
        /// that depends on it: the product filter, the cached product list, both adapters and the
        /// repository value. Then Teste rebuilds the levels.
        /// </summary>
        private void OvTXT_SeletorGrupo_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup<DBNull>(Resource.String.activity_campo_de_filtro, listSeletorDeGrupo, (View)sender,
            (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1) =>
            {
                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                classeDeProduto = obj.Cast<ClasseDeProduto>();
                ovTXT_SeletorGrupo.Text = classeDeProduto.descricao;
                ProdutoRepository.Instance.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = null;
                ovTXT_SeletorProduto.Text = string.Empty;
                listProdutosPesquisaSeletor = null;
                idProdutoPesquisa = -1L;
                ovLV_Itens.Adapter = null;
                ovLV_ItensProduto.Adapter = null;
                this.filtradoPorProduto = false;
                Teste();
            },
            () => DBNull.Value);
        }

        /// <summary>
        /// Loads the product picker list only when no cached list exists, scoped to the current
        /// group, today's date and the similarity checkbox. The EditText is passed to
        /// DroidUtils.EditTextTask along with the query.
        /// </summary>
        private async void OvTXT_SeletorProduto_Click(object sender, EventArgs e)
        {           
            this.SetProgressBarIndeterminateVisibility(true);

            if (listProdutosPesquisaSeletor is null)
            {
                listProdutosPesquisaSeletor =
                    await DroidUtils.EditTextTask(async () =>
                        await ItemPedidoMultiSelecaoRepository.Instance.findProdutosComTabelaPrecoAsync(nivel01, Contexto.Instance.DataHoraAtual.Date, ovCKB_Similaridade.Checked),
                        (EditText)sender);
            }

            this.SetProgressBarIndeterminateVisibility(false);

            // Picking a product sets idProdutoPesquisa and resets filtradoPorProduto, so the next
            // InicializaNiveis runs the product-filtered class query once. The last callback
            // removes the filter instead, unchecks similarity and rebuilds without it.
            this.abreSeletorPopup<DBNull>("Produto", listProdutosPesquisaSeletor, (View)sender,
                   (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1) =>
                   {
                       ItemPedidoMultiSelecao item = e1.Parent.GetItemAtPosition(e1.Position).Cast<ItemPedidoMultiSelecao>();
                       ovTXT_SeletorProduto.Text = item.descricao;
                       idProdutoPesquisa = item.idProduto;
                       ovLV_Itens.Adapter = null;
                       ovLV_ItensProduto.Adapter = null;
                       this.filtradoPorProduto = false;
                       Teste();
                   },
                   () => DBNull.Value,
                   null,
                   (s1, e1) =>
                   {
                       // Unchecking raises OvCKB_Similaridade_Check when the box was checked,
                       // which also drops the cached picker list.
                       ovCKB_Similaridade.Checked = false;
                       ovTXT_SeletorProduto.Text = string.Empty;
                       idProdutoPesquisa = -1L;
                       ProdutoRepository.Instance.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = null;
                       ovLV_ItensProduto.Adapter = null;
                       ovLV_Itens.Adapter = null;
                       Teste();
                   });
        }

        /// <summary>
        /// Only invalidates the product picker cache and its text. idProdutoPesquisa and the loaded
        /// lists stay as they are; the new checkbox state applies on the next query.
        /// </summary>
        private void OvCKB_Similaridade_Check(object sender, CompoundButton.CheckedChangeEventArgs e)
        {                     
            listProdutosPesquisaSeletor = null;
            ovTXT_SeletorProduto.Text = string.Empty;           
        }

        /// <summary>
        /// Loads the products of one class into both lists. The menu buttons are disabled during
        /// the query so no second load can start from a click. Passing -1 reloads the last class
        /// loaded.
        /// </summary>
        public async Task PreencheProdutos(bool isUpdate, long idClasseDeProduto = -1, ValoresLista valoresLista = null)
        {
            try
            {
                bool pesquisaPorSimilaridade = ovCKB_Similaridade.Checked;
                this.SetProgressBarIndeterminateVisibility(true);
                foreach (Button button in botoesHorizontal)
                {
                    button.Enabled = false;
                }
                foreach (VerticalTextView verticalTextView in botoesVertical)
                {
                    verticalTextView.Enabled = false;
                }
                // With -1 the last loaded class is reused and the progress view is left as it is.
                // An explicit id shows the progress view before the query.
                if (idClasseDeProduto == -1)
                {
                    idClasseDeProduto = idClasseDeProdutoUltimoEscolhido;
                    idClasseDeProdutoUltimoEscolhido = idClasseDeProduto;
                }
                else
                    ovPB_Itens.Visibility = ViewStates.Visible;
                idClasseDeProdutoUltimoEscolhido = idClasseDeProduto;
                empty.Visibility = ViewStates.Gone;

                // With a product filter, the class query is narrowed to that product, or to
                // similar products when the checkbox is set. Date strips the time so only the day
                // is passed.
                if (idProdutoPesquisa != -1)
                    listProdutos = await ItemPedidoMultiSelecaoRepository.Instance.findProdutosDaClasseComTabelaPrecoAsync(idClasseDeProduto, idProdutoPesquisa, Contexto.Instance.DataHoraAtual.Date, pesquisaPorSimilaridade);
                else
                    listProdutos = await ItemPedidoMultiSelecaoRepository.Instance.findProdutosDaClasseComTabelaPrecoAsync(idClasseDeProduto, Contexto.Instance.DataHoraAtual.Date);

                // The header columns are rebuilt from this result before the adapters are set, so
                // the header matches the columns the rows render.
                if (listProdutos is not null && listProdutos.Count > 0)
                {
                    //Cria as colunas das condiçoes de pagamento de acordo com a quantidade de condiçoes de pagamento e as tabelas de preço
                    CriarColunaTituloCondicaoPagamento(listProdutos);
                    // New scroll listeners replace the previous ones on each load, and the product
                    // list's scrollbar is hidden, leaving one visible scrollbar for the pair.
                    ovLV_Itens.SetOnScrollListener(new ItensScrollListener(this));
                    ovLV_Itens.OverScrollMode = OverScrollMode.Never;
                    ovLV_ItensProduto.SetOnScrollListener(new ItensProdutoScrollListener(this));
                    ovLV_ItensProduto.OverScrollMode = OverScrollMode.Never;
                    ovLV_ItensProduto.VerticalScrollBarEnabled = false;
                    // Both adapters wrap the same listProdutos, which is what makes the
                    // position-based scroll sync line up rows correctly.
                    adapterProduto = new ItemProdutoPedidoMultiSelecaoAdapter(this, listProdutos);
                    ovLV_ItensProduto.Adapter = adapterProduto;
                    adapter = new ItemConsultaProdutoMultiSelecaoAdapter(this, listProdutos);
                    ovLV_Itens.Adapter = adapter;
                    adapterProduto.NotifyDataSetChanged();
                    empty.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovLV_Itens.Adapter = null;
                    ovLV_ItensProduto.Adapter = null;
                    empty.Visibility = ViewStates.Visible;
                }
                ovPB_Itens.Visibility = ViewStates.Gone;
                foreach (Button button in botoesHorizontal)
                {
                    button.Enabled = true;
                }
                foreach (VerticalTextView verticalTextView in botoesVertical)
                {
                    verticalTextView.Enabled = true;
                }
                this.SetProgressBarIndeterminateVisibility(false);
            }
            catch (Exception er)
            {
                DCUtils.MostraMensagem(string.Empty, er.Message, DCMessagePosition.botton);
                this.SetProgressBarIndeterminateVisibility(false);
            }
        }

        /// <summary>
        /// Opens a popup over listSeletorHorizontal. For the picked class it finds the button whose
        /// Tag index points to that class, scrolls it into view and clicks it. Scrolling by i *
        /// Width relies on every button having the same 250 dp width.
        /// </summary>
        private void btnHorizontalPesquisar_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup<DBNull>("Nível Horizontal", listSeletorHorizontal, (View)sender,
            (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1) =>
            {
                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                ClasseDeProduto classeDeProduto = obj.Cast<ClasseDeProduto>();

                for (int i = 0; i < llBotoesSuperiores.ChildCount; i++)
                {
                    Button button = llBotoesSuperiores.GetChildAt(i) as Button;
                    if (listSeletorHorizontal[Convert.ToInt32(button.Tag)].idClasseDeProduto == classeDeProduto.idClasseDeProduto)
                    {
                        horizontalScrollView.ScrollTo(i * button.Width, 0);
                        button.PerformClick();
                        break;
                    }
                }
            },
            () => DBNull.Value);
        }
        
        /// <summary>
        /// Vertical counterpart of the horizontal search: it finds the VerticalTextView whose Tag
        /// points to the picked class, scrolls by i * Height since all buttons are 60 dp tall, and
        /// clicks it.
        /// </summary>
        private void btnLateralPesquisar_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup<DBNull>("Nível Vertical", listSeletorVertical, (View)sender,
            (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1) =>
            {
                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                ClasseDeProduto classeDeProduto = obj.Cast<ClasseDeProduto>();

                for (int i = 0; i < llBotoesLaterais.ChildCount; i++)
                {
                    VerticalTextView button = llBotoesLaterais.GetChildAt(i) as VerticalTextView;
                    if (listSeletorVertical[Convert.ToInt32(button.Tag)].idClasseDeProduto == classeDeProduto.idClasseDeProduto)
                    {
                        verticalScrollView.ScrollTo(0, i * button.Height);
                        button.PerformClick();
                        break;
                    }
                }
            },
            () => DBNull.Value);
        }

        /// <summary>
        /// Builds the two header rows: one title per payment condition, preceded by a thin
        /// separator, and beneath it one column per price table of that condition. After layout,
        /// two placeholder views are resized to match the header row heights so the product column
        /// lines up.
        /// </summary>
        private void CriarColunaTituloCondicaoPagamento(List<ItemPedidoMultiSelecao> listItemPedidoMultiSelecao)
        {
            List<Tuple<int, string>> listTabelaPreco = new List<Tuple<int, string>>();

            LinearLayout llTitCondPgto = FindViewById<LinearLayout>(Resource.Id.ovLL_TituloCondicaoPagamento);
            LinearLayout llDescTabPreco = FindViewById<LinearLayout>(Resource.Id.ovLL_DescricaoTabelaPreco);

            llTitCondPgto.RemoveAllViews();
            llDescTabPreco.RemoveAllViews();

            // Groups the conditions of all products by idCondicaoPagamento and keeps the first
            // instance of each, in order of first appearance.
            List<CondicaoDePagamento> listCondPgto = listItemPedidoMultiSelecao.SelectMany(s => s.listCondicaoPagamento).GroupBy(s => s.idCondicaoPagamento).
                                                        Select(s => s.FirstOrDefault()).ToList();
            foreach (CondicaoDePagamento item in listCondPgto)
            {
                // The condition's position becomes its title view's Id, and "10" followed by the
                // position becomes its separator's Id. Example: position 3 gives 103, position 12
                // gives 1012.
                int index = listCondPgto.IndexOf(item);

                foreach (TabelaDePreco itemTabela in item.listTabelaPreco)
                {
                    // The Id is the digits of the price table id followed by the condition id.
                    // Example: table 7 and condition 25 give "725", which is 725.
                    int id = Convert.ToInt32(itemTabela.IDTabelaDePreco.ToString() + item.idCondicaoPagamento.ToString());
                    // Removes repeated price tables within one condition, since listTabelaPreco is
                    // cleared after each condition.
                    if (listTabelaPreco.Where(s => s.Item1 == id).Count() == 0)
                        listTabelaPreco.Add(new Tuple<int, string>(id, itemTabela.Descricao));
                }

                // A condition is skipped when a view in the title row already has its position as
                // Id.
                if (llTitCondPgto.FindViewById(index) == null)
                {
                    // The number of price tables of this condition sets the title width, so the
                    // title spans exactly the columns added to the row below.
                    llTitCondPgto.AddView(CriarTextViewCondicaoPagamento("", Convert.ToInt32("10" + index.ToString()), listTabelaPreco.Count));
                    llTitCondPgto.AddView(CriarTextViewCondicaoPagamento(item.descricao, index, listTabelaPreco.Count));

                    foreach (Tuple<int, string> tuple in listTabelaPreco)
                    {
                        llDescTabPreco.AddView(CriarTextView(tuple.Item1, tuple.Item2));
                    }
                }
                listTabelaPreco.Clear();
            }

            TextView ovTXT_Produto = FindViewById<TextView>(Resource.Id.ovTXT_Produto);
            ViewGroup.LayoutParams layoutParametersProd = ovTXT_Produto.LayoutParameters;

            LinearLayout ovLL_CondicaoPagamentoVazia = FindViewById<LinearLayout>(Resource.Id.ovLL_CondicaoPagamentoVazia);
            ViewGroup.LayoutParams layoutParametersCondicaoPagamentoVazia = ovLL_CondicaoPagamentoVazia.LayoutParameters;
            // Post defers the work until after layout, when the header rows have measured heights.
            // The placeholders beside them take those heights: ovLL_CondicaoPagamentoVazia takes
            // the title row's height and ovTXT_Produto takes the price table row's height.
            llTitCondPgto.Post(() =>
            {
                layoutParametersCondicaoPagamentoVazia.Height = llTitCondPgto.Height;
                ovLL_CondicaoPagamentoVazia.LayoutParameters = layoutParametersCondicaoPagamentoVazia;
                ovLL_CondicaoPagamentoVazia.Visibility = ViewStates.Visible;
            });
            llDescTabPreco.Post(() =>
            {
                layoutParametersProd.Height = llDescTabPreco.Height;
                ovTXT_Produto.LayoutParameters = layoutParametersProd;
                ovTXT_Produto.Visibility = ViewStates.Visible;
            });
        }

		/// <summary>
		/// An empty text yields a 3 dp white separator. Otherwise the view is a centered title
		/// 169.8 dp wide per price table column.
		/// </summary>
		private TextView CriarTextViewCondicaoPagamento(string condPgto, int id, int qtdeColunas)
		{
		    // The ContextThemeWrapper applies listViewItemStyle14 to the new view.
		    TextView txtCond = new TextView(new ContextThemeWrapper(this, Resource.Style.listViewItemStyle14), null, 0);
		    // Subtracting 0.001 from the density makes the truncated width come out slightly
		    // smaller. Example: density 2 with 2 columns gives 169.8 * 2 * 1.999 = 678.86, which
		    // becomes 678 px.
		    float density = this.Resources.DisplayMetrics.Density - 0.001f;

		    if (condPgto.IsNullOrEmpty())
		    {
		        txtCond.LayoutParameters = new LinearLayout.LayoutParams((int)(3 * density + 0.5f), ViewGroup.LayoutParams.MatchParent);
		        txtCond.SetBackgroundColor(Android.Graphics.Color.White);
		        txtCond.Id = id;
		        return txtCond;
		    }

		    double left = (169.8 * qtdeColunas * density);
		    // At density 1 or lower one pixel is added back. Example: 2 columns give 169.8 * 2 *
		    // 0.999 = 339.26, truncated to 339, plus 1 makes 340 px.
		    int width = (int)left + (density > 1 ? 0 : 1);

            LinearLayout.LayoutParams parameters = new LinearLayout.LayoutParams(width, ViewGroup.LayoutParams.MatchParent);
            // The left margin is 3 * columns - 3 pixels: 0 for one column and 3 for two.
            parameters.LeftMargin = (3 * qtdeColunas) - 1 - 2;
		    parameters.Gravity = GravityFlags.Center;

		    txtCond.LayoutParameters = parameters;
		    txtCond.Id = id;
		    txtCond.Text = condPgto;
		    txtCond.SetTextColor(Android.Graphics.Color.White);
		    txtCond.Gravity = GravityFlags.Center;
		    txtCond.SetPadding(3, 3, 0, 3);
		    return txtCond;
		}

        /// <summary>
        /// Builds one price table column header. Its width is 120 dp plus 50 dp, each rounded
        /// separately: at density 2 that is 240 + 100 = 340 px. A left border drawable draws the
        /// divider between columns.
        /// </summary>
        private TextView CriarTextView(int id, string descricao)
        {
            int alt = (int)(120 * this.Resources.DisplayMetrics.Density + 0.5f);
            int margin = (int)(50 * this.Resources.DisplayMetrics.Density + 0.5f);
            LinearLayout.LayoutParams parameters = new LinearLayout.LayoutParams(alt + margin, ViewGroup.LayoutParams.MatchParent);
            parameters.LeftMargin = 3;
            parameters.Gravity = GravityFlags.CenterVertical;

            TextView txtCond = new TextView(new ContextThemeWrapper(this, Resource.Style.listViewItemStyle14), null, 0);
            txtCond.LayoutParameters = parameters;
            txtCond.Id = id;
            txtCond.Text = descricao;
            txtCond.SetPadding(3, 3, 0, 3);
            txtCond.Background = this.Resources.GetDrawable(Resource.Drawable.list_column_border_left);
            return txtCond;
        }

        #endregion
    }
}
