/*
 * Drives a price-and-stock lookup screen. The user narrows products by manufacturer, parent
 * product, product class, product, payment condition, branch, description and an optional due
 * date, then sees the matching price tables and, for a chosen product, its stock per branch. The
 * selector handlers only store the picked entities in fields. RealizarConsulta reads those fields,
 * fills the price-table list through PreencheListPrecoTabela and switches the screen between its
 * filter panel and its results panel. Tapping a price-table row runs ProdutoItemClick, which loads
 * that product's stock and reuses the last stock result while its cache key is unchanged. Which
 * fields are required depends on a configuration value and on the "no table link" checkbox, and
 * FormElements is rebuilt after each change to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.condicaopagamento;
using CRM.Entidades.entidades;
using com.pelnedex;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.adapters.precoestoque;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.registrante;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.estoque;
using System.Threading.Tasks;
using CRM.Entidades.enums;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.arquitetura.repository.usuariofilial;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.configuracao;
using com.pelnedex.crm.domain.configuracao;
using Android.Graphics;
using Android.Views.InputMethods;
using Java.Lang;
using CRM.Regras;
using Produto = com.pelnedex.crm.domain.produto.Produto;
using CondicaoDePagamento = com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento;
using Registrante = com.pelnedex.crm.domain.registrante.Registrante;
using UsuarioFilial = com.pelnedex.crm.domain.usuariofilial.UsuarioFilial;
using Vendedor = com.pelnedex.crm.domain.vendedor.Vendedor;
using TabelaDePreco = com.pelnedex.crm.domain.tabelapreco.TabelaDePreco;
using Estoque = com.pelnedex.crm.domain.estoque.Estoque;
using ClasseDeProduto = com.pelnedex.crm.domain.ClasseDeProduto.ClasseDeProduto;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;

namespace com.pelnedex.crm.activities.precoestoque
{
    /// <summary>
    /// ConfigurationChanges stops Android from recreating the activity on rotation, screen-size or
    /// keyboard changes, so the chosen filters and loaded lists held in fields survive them.
    /// View.IOnTouchListener is implemented for the two nested ListViews.
    /// </summary>
    [Activity(Label = "ConsultaPrecoEstoqueActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPrecoEstoqueActivity : CRMActivity, View.IOnTouchListener
    {
        /// <summary>
        /// Entities picked in the selectors. Each stays null until it is chosen, and a null entity
        /// is passed to the repository queries as a null id.
        /// </summary>
        private Produto produto;
        private Produto produtoSuperior;
        /// <summary>
        /// Product classes confirmed in the multi-choice dialog. It is null before any confirmation
        /// and becomes an empty list if the dialog is confirmed with nothing checked.
        /// </summary>
        private List<ClasseDeProduto> classeDeProduto;
        private Registrante registrante;
        private CondicaoDePagamento condicaoPagamento;
        private UsuarioFilial filial;
        private Configuracao configProduto;
        private Vendedor _vendedor;
        /// <summary>
        /// Loaded on first read through the static vendedorDAO and kept for the life of the
        /// activity. A null result is fetched again on the next read.
        /// </summary>
        private Vendedor vendedor
        {
            get
            {
                if (_vendedor == null)
                {
                    _vendedor = vendedorDAO.findVendedor();
                }
                return _vendedor;
            }
        }

        /// <summary>
        /// Set while a selector is loading or opening, so that repeated taps on the manufacturer,
        /// parent product or payment condition fields don't start a second load. It is cleared once
        /// the popup call returns.
        /// </summary>
        private bool consultandoSeletor = false;
        /// <summary>
        /// Shared repository singletons. pedidoDAO serves the selector lists and both result grids.
        /// </summary>
        private PedidoRepository pedidoDAO = PedidoRepository.Instance;
        private ProdutoRepository ProdutoDAO = ProdutoRepository.Instance;
        private CondicaoDePagamentoRepository CondicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;
        private TabelaPrecoRepository TabelaPrecoDAO = TabelaPrecoRepository.Instance;
        private IConfiguracaoRepository configuracaoDAO { get; set; } = ConfiguracaoRepository.Instance;

        /// <summary>
        /// Registrant exceptions for the current seller, reloaded on each search. In
        /// PreencheEstoque they decide whether stock is limited to those registrants' products, and
        /// they are part of the stock cache key.
        /// </summary>
        private List<UsuarioRegistranteExcecoesTabela> listEx;
        /// <summary>
        /// Last items loaded into each selector. The manufacturer and payment-condition lists are
        /// kept and reused while they are non-empty; the other lists are replaced on every tap.
        /// </summary>
        private List<UsuarioFilial> listSeletorFiliaisDeEntrega = new List<UsuarioFilial>();
        private List<ClasseDeProduto> listSelectorClasseDeProduto = new List<ClasseDeProduto>();
        private List<Registrante> listSelectorFabricante = new List<Registrante>();
        private List<Produto> listSelectorProdutoSuperior = new List<Produto>();
        private List<Produto> listSelectorProduto = new List<Produto>();
        private List<CondicaoDePagamento> listSelectorCondicaoPagamento = new List<CondicaoDePagamento>();

        /// <summary>
        /// Each view property calls FindViewById on every access. They hold no state and only
        /// return views after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent { get { return this.FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }
        private TextView ovTXT_ProdutoSuperior { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoSuperior); } }
        private TextView ovTXT_Produto { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_Produto); } }
        private TextView ovTXT_Fabricante { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_Fabricante); } }
        private TextView ovTXT_ClasseDeProduto { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_ClasseDeProduto); } }
        private CheckBox ovCB_SemVinculoTabela { get { return this.FindViewById<CheckBox>(Resource.Id.ovCB_SemVinculoTabela); } }
        private TextView ovTXT_Filial { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_Filial); } }
        private CustomFormEditText ovTXT_CondicaoPagamento { get { return this.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CondicaoPagamento); } }
        private ListView ovLV_PrecoTabela { get { return this.FindViewById<ListView>(Resource.Id.ovLV_PrecoTabela); } }
        private ListView ovLV_PrecoEstoque { get { return this.FindViewById<ListView>(Resource.Id.ovLV_PrecoEstoque); } }

        private LinearLayout PrecoTabela_ovLL_empty { get { return this.FindViewById<LinearLayout>(Resource.Id.PrecoTabela_ovLL_empty); } }
        private LinearLayout PrecoEstoque_ovLL_empty { get { return this.FindViewById<LinearLayout>(Resource.Id.PrecoEstoque_ovLL_empty); } }
        private LinearLayout ovLBL_Filtro { get { return this.FindViewById<LinearLayout>(Resource.Id.ovLBL_Filtro); } }
        private Button ovBTN_Consultar { get { return this.FindViewById<Button>(Resource.Id.ovBTN_Consultar); } }
        private TextView ovLBL_TituloPrecoTabela { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_TituloPrecoTabela); } }
        private TextView ovLBL_TituloPrecoEstoque { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_TituloPrecoEstoque); } }

        private LinearLayout ovLBL_Resultado { get { return this.FindViewById<LinearLayout>(Resource.Id.ovLBL_Resultado); } }
        private LinearLayout ovLinearLayoutResultados { get { return this.FindViewById<LinearLayout>(Resource.Id.ovLinearLayoutResultados); } }
        private LinearLayout ovLinear_PrecoEstoque_EstoqueDisponivelDoProduto { get { return this.FindViewById<LinearLayout>(Resource.Id.ovLinear_PrecoEstoque_EstoqueDisponivelDoProduto); } }
        private TextView ovTXT_ProdutoDescricao { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoDescricao); } }


        private TextView ovLBL_Fabricante { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_Fabricante); } }

        private CustomFormEditText ovTXT_DataVencimento { get { return this.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataVencimento); } }
        private TableRow ovTR_DataVencimento { get { return this.FindViewById<TableRow>(Resource.Id.ovTR_DataVencimento); } }
        private TableRow ovTR_InformacoesProdutoIntegrado { get { return this.FindViewById<TableRow>(Resource.Id.ovTR_InformacoesProdutoIntegrado); } }

        private CustomFormEditText ovTXT_InformacoesProdutoIntegrado { get { return this.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_InformacoesProdutoIntegrado); } }



        /// <summary>
        /// Static, so it outlives any single instance. OnCreate resets it to null, and
        /// ProdutoItemClick sets it to the tapped price-table row position.
        /// </summary>
        public static int? posicaoSelecionada;

        /// <summary>
        /// -1 means no restriction. Any other value is a price-table id from the Intent, and
        /// PreencheListPrecoTabela then keeps that table as the only one shown.
        /// </summary>
        private long IDTabelaDePrecoMultiselecao = -1;
        private List<long?> idsProdutosEx = new List<long?>();
        /// <summary>
        /// Latest query results. listPrecoEstoque together with parametrosSelectorPrecoEstoque
        /// forms the one-entry stock cache that PreencheEstoque checks.
        /// </summary>
        private List<TabelaDePreco> listPrecoTabela = null;
        private List<Estoque> listPrecoEstoque = null;
        private string parametrosSelectorPrecoEstoque = null;
        /// <summary>
        /// Row last highlighted in the price-table list, kept so LimparSelecao can clear it.
        /// </summary>
        private View lastSelectedView = null;

        public ConsultaPrecoEstoqueActivity() : base(Resource.Layout.layout_mobile_loader, "", true, false) {}


        /// <summary>
        /// When the Intent carries a product id, and optionally a payment condition id, those
        /// entities are loaded and a search starts at once; otherwise the screen waits for the
        /// user. Missing extras read as -1.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity returns true, nothing below runs, not even SetContentView.
            if (FechandoActivity()) { return; }
            this.SetContentView(Resource.Layout.activity_consulta_preco_produto);

            long idCondicaoDePagamento = Intent.GetLongExtra("idCondicaoDePagamento", -1);
            long idProduto = Intent.GetLongExtra("idProduto", -1);
            // Saved before the search so that PreencheListPrecoTabela can narrow the first result
            // to that single table.
            IDTabelaDePrecoMultiselecao = Intent.GetLongExtra("idTabelaDePreco", -1);

            if (idProduto != -1)
            {
                if (idCondicaoDePagamento != -1)
                {
                    condicaoPagamento = CondicaoDePagamentoDAO.GetPorID(idCondicaoDePagamento);
                    ovTXT_CondicaoPagamento.Text = condicaoPagamento.descricao;
                }
                if (idProduto != -1)
                {
                    produto = ProdutoDAO.GetPorID(idProduto);
                    // Only the displayed text drops "- " plus the no-stock label;
                    // produto.descricao itself is left unchanged.
                    ovTXT_Produto.Text = produto.descricao.Replace("- " + GetString(Resource.String.label_valor_sem_estoque), string.Empty);
                }
                // RealizarConsulta is not awaited. It runs synchronously up to its first pending
                // await and then returns, so the empty views, listeners and due-date configuration
                // below are applied while it may still be running.
                RealizarConsulta();
            }

            // Each ListView shows its empty layout whenever its adapter is null or has no rows.
            ovLV_PrecoTabela.EmptyView = PrecoTabela_ovLL_empty;
            ovLV_PrecoEstoque.EmptyView = PrecoEstoque_ovLL_empty;

            ovTXT_ClasseDeProduto.Click += OvTXT_ClasseDeProduto_Click;
            ovTXT_ProdutoSuperior.Click += ovTXT_ProdutoSuperior_Click;
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            ovTXT_Fabricante.Click += ovTXT_Fabricante_Click;
            ovTXT_CondicaoPagamento.Click += ovTXT_CondicaoPagamento_Click;
            ovTXT_Filial.Click += OvTXT_Filial_Click;
            ovBTN_Consultar.Click += ovBTN_Consultar_Click;
            ovLV_PrecoTabela.ItemClick += ovLV_PrecoTabela_ItemClick;
            // Both result lists route their touches through OnTouch so they can scroll inside the
            // outer layout.
            ovLV_PrecoTabela.SetOnTouchListener(this);
            ovLV_PrecoEstoque.SetOnTouchListener(this);
            ovTXT_ProdutoDescricao.EditorAction += OvTXT_ProdutoDescricao_EditorAction;
            ovCB_SemVinculoTabela.CheckedChange += OvCB_SemVinculoTabela_CheckedChange;

            // Sets the due-date and payment-condition fields from configuration before
            // FormElements is built below.
            ValidaConfiguracaoDataVencimento();
            ovLBL_Fabricante.Text = MobileContext.Instance.getNomenclaturaFabricante();
            ovLV_PrecoTabela.ChoiceMode = ChoiceMode.Single;

            // Clears a row position left behind by an earlier instance, since the field is static.
            posicaoSelecionada = null;
            // FormElements is built last, after each field's enabled and required state has been
            // set.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true, null);
        }

        /// <summary>
        /// Loads the user's branches on every tap, opens the single-choice selector and keeps the
        /// picked branch in filial. The DialogClickEventArgs callback sets filial back to null. The
        /// branch feeds the stock query and the integrated-product information.
        /// </summary>
        private async void OvTXT_Filial_Click(object sender, EventArgs e)
        {
            var lista = await DroidUtils.EditTextTask(async delegate () { return await SeletorRepository.FiliaisDoUsuarioAsync(); }, sender);
            listSeletorFiliaisDeEntrega = lista;
            abreSeletorPopup(string.Format(GetString(Resource.String.label_informe_a_filial), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.label_informe_a_filial))),
                listSeletorFiliaisDeEntrega,
                sender as View,
                (object s1, AdapterView.ItemClickEventArgs e1) =>
                {
                    filial = ObjectTypeHelper.Cast<UsuarioFilial>(e1.Parent.GetItemAtPosition(e1.Position));
                    (sender as EditText).Text = filial.descricao;
                },
                delegate () { return System.DBNull.Value; },
                null,
                (object s1, DialogClickEventArgs e1) =>
                {
                    filial = null;
                });
        }

        /// <summary>
        /// When checked, price tables without a link are searched, so the payment condition and due
        /// date are cleared, disabled and no longer required. Unchecking reapplies the
        /// configuration rules, which re-enable the condition field but leave condicaoPagamento
        /// null until one is picked again.
        /// </summary>
        private void OvCB_SemVinculoTabela_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                ovTXT_CondicaoPagamento.Enabled = false;
                ovTXT_CondicaoPagamento.Text = null;
                condicaoPagamento = null;

                ovTXT_CondicaoPagamento.attr_isRequired = false;

                ovTXT_DataVencimento.Enabled = false;
                ovTXT_DataVencimento.Text = null;
                ovTXT_DataVencimento.attr_isRequired = false;

                // FormElements is rebuilt because required flags changed. The unchecked branch
                // gets the same rebuild inside ValidaConfiguracaoDataVencimento.
                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                fv.PrepareValidation(FormElements, false, true, null);
            }
            else
            {
                ValidaConfiguracaoDataVencimento();
            }
        }

        /// <summary>
        /// Loads the product classes of existing products and opens a multi-choice dialog,
        /// preselected from the positions kept in the field's Tag. On OK the selection replaces
        /// classeDeProduto entirely; any other result leaves it unchanged.
        /// </summary>
        async private void OvTXT_ClasseDeProduto_Click(object sender, EventArgs e)
        {
            var lista = await DroidUtils.EditTextTask(async delegate () { return await ProdutoRepository.Instance.GetClassesDeProdutoDeProdutosAsync(); }, sender);

            listSelectorClasseDeProduto = lista;
            Show_Dialog.AlertPopUpMultipleAsync(GetString(Resource.String.CLASSEDEPRODUTO),
                 listSelectorClasseDeProduto,
                 (sender as EditText).Tag,
                 delegate (object s1, TypeDialog tipo)
                 {
                     if (tipo.messageResult == Show_Dialog.MessageResult.OK)
                     {
                         classeDeProduto = new List<ClasseDeProduto>();
                         // CheckedItemPositions maps list positions to checked flags and can hold
                         // entries whose flag is false. Each entry's value is therefore tested
                         // before its key is used as the position. Example: entries {2:true,
                         // 5:false} add only the item at position 2.
                         for (int i = 0; i < tipo.listView.CheckedItemPositions.Size(); i++)
                         {
                             if (tipo.listView.CheckedItemPositions.ValueAt(i))
                             {
                                 classeDeProduto.Add(ObjectTypeHelper.Cast<ClasseDeProduto>(tipo.listView.GetItemAtPosition(tipo.listView.CheckedItemPositions.KeyAt(i))));
                             }
                         }
                         (sender as EditText).Text = string.Join(",", classeDeProduto);
                         (sender as EditText).Tag = tipo.listView.CheckedItemPositions;
                     }
                 },
                  null, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.CANCEL, null);
        }

        /// <summary>
        /// The button works as a toggle handled by RealizarConsulta, and validation runs first in
        /// both directions. Resetting IDTabelaDePrecoMultiselecao means only the first,
        /// Intent-driven search is limited to one price table.
        /// </summary>
        private void ovBTN_Consultar_Click(object sender, EventArgs e)
        {
            if (!fv.Validate(FormElements)) { return; }

            IDTabelaDePrecoMultiselecao = -1;

            RealizarConsulta();
        }

        private void OvTXT_ProdutoDescricao_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The keyboard's Search action behaves exactly like tapping the button, validation
            // included.
            if (e.ActionId == ImeAction.Search)
            {
                this.ovBTN_Consultar_Click(ovBTN_Consultar, null);
            }
        }

        /*Aqui controla se mostra os lists da primeira visão e dps o detalhe do produto clicado */
        private async Task RealizarConsulta()
        {
            // The due-date check runs before the panel test, so a past date also blocks returning
            // to the filter. The parsed date is compared with today at midnight: today passes,
            // while yesterday shows the message and stops. Convert.ToDateTime parses the text with
            // the current culture.
            if (ovTXT_DataVencimento.Enabled && !ovTXT_DataVencimento.Text.IsNullOrEmpty())
            {
                //valida que a data da pesquisa deve ser maior ou igual a data atual
                if (Convert.ToDateTime(ovTXT_DataVencimento.Text) < Contexto.Instance.DataHoraAtual.Date)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.alert_validacao_DataIgualOuMaiorQueHoje, DCMessagePosition.BOTTOM);
                    return;
                }
            }

            // When the filter panel is visible, this call runs a search and switches to the
            // results; otherwise it only returns to the filter panel and leaves every result
            // untouched.
            if (ovLBL_Filtro.Visibility == ViewStates.Visible)
            {
                //Valida a descrição do produto para não listar todos caso o usuário tenha apagado
                if (!ovTXT_ProdutoDescricao.Text.IsNullOrEmpty() && ovTXT_ProdutoDescricao.Text.Trim().Length < 3)
                {
                    // Empty text passes. A non-empty text shorter than 3 characters after
                    // trimming, such as " ab ", shows the message with the minimum of 3, and the
                    // search does not start.
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetText(Resource.String.msg_metodo_desabilitado), GetText(Resource.String.label_descricao), 3), DCMessagePosition.BOTTOM);
                    return;
                }

                // With no seller, listEx keeps whatever it held before, which is null on the first
                // search.
                if (vendedor != null)
                {
                    listEx = new UsuarioRegistranteExcecoesTabelaBO().GetListPorUsuario(vendedor.idUsuario);
                }

                // Awaited so that the price tables, the stock list and listPrecoEstoque are filled
                // before the integrated-info step sizes the stock list.
                await PreencheListPrecoTabela();

                if (filial != null && produto != null)
                {
                    // Runs after the stock fill, so the height it sets replaces the one
                    // PreencheEstoque set.
                    ValidaHabilitarCampoInformacoesProdutoIntegrado(produto.idProduto, filial.idFilial);
                }
                else
                {
                    // Without both a branch and a product, the integrated-info row is hidden and
                    // its text cleared.
                    ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Gone;
                    ovTXT_InformacoesProdutoIntegrado.Text = string.Empty;
                }
                // Panels switch only after the search has finished. The button then reads "back to
                // search", which the else branch below and OnBackPressed undo.
                ovLBL_Filtro.Visibility = ViewStates.Gone;
                ovLinearLayoutResultados.Visibility = ViewStates.Visible;

                ovBTN_Consultar.Text = Resources.GetString(Resource.String.label_voltar_a_pesquisar);


                fv.PrepareValidation(FormElements, false, true, null);

            }
            else
            {
                // Returning to the filter keeps every filter and the last results, so the next
                // search starts from the same choices.
                ovLBL_Filtro.Visibility = ViewStates.Visible;
                ovLinearLayoutResultados.Visibility = ViewStates.Gone;

                ovBTN_Consultar.Text = Resources.GetString(Resource.String.label_consultar);

            }
        }

        /// <summary>
        /// Form for a branch picked from the user's branches (its id may be null): with no branch
        /// there is nothing to check.
        /// </summary>
        private void ValidaHabilitarCampoInformacoesProdutoIntegrado(long IDProduto, long? IDFilial)
        {
            // A non-null branch id goes to the long overload. A null id leaves the info row and
            // the stock-list height as they are.
            if (IDFilial.HasValue)
                ValidaHabilitarCampoInformacoesProdutoIntegrado(IDProduto, IDFilial.Value);
        }

        /// <summary>
        /// Shows the latest integrated-product text for the product and branch when there is any,
        /// then sizes the stock list by its row count. 0 or 1 rows wrap; 2 rows get a height of
        /// 620; 3 or more rows get 620 with the info row shown and 930 without it. Example: 4 stock
        /// rows and no info text give 930.
        /// </summary>
        private void ValidaHabilitarCampoInformacoesProdutoIntegrado(long IDProduto, long IDFilial)
        {
            //Carrega o ultimo InformacoesProdutoIntegrado
            InformacoesProdutoIntegrado informacoesProdutoIntegrado = new InformacoesProdutoIntegradoBO().GetInformacoesProdutoIntegradoByIDProdutoIDFilial(IDProduto, IDFilial);

            bool possuiInformacoesProdutoIntegrado = false;
            // A null or empty text leaves the info row as it was; this method does not hide it.
            if (informacoesProdutoIntegrado != null && informacoesProdutoIntegrado.InformacoesProduto != null && informacoesProdutoIntegrado.InformacoesProduto != "")
            {
                ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Visible;
                ovTXT_InformacoesProdutoIntegrado.Text = informacoesProdutoIntegrado.InformacoesProduto;
                possuiInformacoesProdutoIntegrado = true;
            }

            // listPrecoEstoque is null only while no stock fill has finished, and then the list
            // simply wraps its content.
            if (listPrecoEstoque != null)
            {

                switch (listPrecoEstoque.Count())
                {
                    case 0:
                    case 1:
                        {   //Vai esticar a quantidade necessária para aparecer apenas a quantidade de itens da lista, sem vazio abaixo
                            ovLV_PrecoEstoque.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                            break;
                        }
                    case 2:
                        {   //Vai esticar o suficiente para o usuario saber que existe mais de um item, não importando se o outro é complementar
                            ovLV_PrecoEstoque.LayoutParameters.Height = 620;
                            break;
                        }
                    default:
                        {
                            if (possuiInformacoesProdutoIntegrado)
                            {
                                ovLV_PrecoEstoque.LayoutParameters.Height = 620;
                            }
                            else
                            {
                                ovLV_PrecoEstoque.LayoutParameters.Height = 930;
                            }
                            break;
                        }
                }
            }
            else
            {
                ovLV_PrecoEstoque.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
            }
            // PrepareValidation is called again because the info field's visibility may have just
            // changed.
            fv.PrepareValidation(FormElements, false, true, null);
        }

        /// <summary>
        /// Loads manufacturers once and reuses them while the list is non-empty. The picked entry
        /// goes to registrante, and the selector title uses the configured manufacturer name. The
        /// DialogClickEventArgs callback clears registrante, while any parent product or product
        /// chosen earlier keeps its value.
        /// </summary>
        private async void ovTXT_Fabricante_Click(object sender, EventArgs e)
        {
            if (!consultandoSeletor)
            {
                consultandoSeletor = true;
                if (listSelectorFabricante.Count == 0)
                {
                    listSelectorFabricante = await DroidUtils.EditTextTask(async delegate ()
                    {
                        return await pedidoDAO.findRegistrantesDeProdutoAsync();
                    }
                    , (sender as EditText));
                }

                abreSeletorPopup(MobileContext.Instance.getNomenclaturaFabricante(),
                          listSelectorFabricante,
                          sender as View,
                          (object s1, AdapterView.ItemClickEventArgs e1) =>
                          {
                              Java.Lang.Object a = e1.Parent.GetItemAtPosition(e1.Position);
                              registrante = ObjectTypeHelper.Cast<Registrante>(a);
                              ovTXT_Fabricante.Text = registrante.descricao;
                          },
                          delegate () { return System.DBNull.Value; },
                          null,
                          (object s1, DialogClickEventArgs e1) =>
                          {
                              registrante = null;
                          });
                consultandoSeletor = false;
            }
        }

        /// <summary>
        /// Loads parent products for the current manufacturer on every tap, passing a null id when
        /// none is chosen. It then opens a limited selector whose search callback queries again by
        /// the typed name with the same manufacturer.
        /// </summary>
        private async void ovTXT_ProdutoSuperior_Click(object sender, EventArgs e)
        {
            if (!consultandoSeletor)
            {
                consultandoSeletor = true;
                var _sender = sender as View;
                // The manufacturer id is stored on the view's Tag as a JavaObject before the list
                // is loaded.
                _sender.Tag = new JavaObject<decimal?>((decimal?)registrante?.idRegistrante);

                listSelectorProdutoSuperior = await DroidUtils.EditTextTask(() => pedidoDAO.findProdutosSuperioresAsync(registrante?.idRegistrante), sender);

                abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_informe_produtosuperior),
                           listSelectorProdutoSuperior,
                           sender as View,
                           (object s1, AdapterView.ItemClickEventArgs e1) =>
                           {
                               Java.Lang.Object a = e1.Parent.GetItemAtPosition(e1.Position);
                               produtoSuperior = ObjectTypeHelper.Cast<Produto>(a);
                               ovTXT_ProdutoSuperior.Text = produtoSuperior.descricao;
                           },
                           async delegate (string nome) { return await pedidoDAO.findProdutosSuperioresAsync(registrante?.idRegistrante, nome); },
                           null,
                           null);
                consultandoSeletor = false;
            }
        }

        /// <summary>
        /// Stores the manufacturer and parent-product ids on the Tag, then filters products by
        /// today's date, manufacturer, parent product and chosen classes. The same filters are used
        /// for the first list and for the by-name search, so changing any of them changes what is
        /// offered.
        /// </summary>
        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            (sender as View).Tag = new JavaObject<Tuple<long?, long?>>(new Tuple<long?, long?>(registrante?.idRegistrante, produtoSuperior?.idProduto));

            listSelectorProduto = await DroidUtils.EditTextTask(() => pedidoDAO.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, registrante?.idRegistrante, false, produtoSuperior?.idProduto, classeDeProduto?.Select(s => s.idClasseDeProduto).ToList()), sender);

            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_informe_produto),
                       listSelectorProduto,
                       sender as View,
                       (object s1, AdapterView.ItemClickEventArgs e1) =>
                       {
                           Java.Lang.Object a = e1.Parent.GetItemAtPosition(e1.Position);
                           produto = ObjectTypeHelper.Cast<Produto>(a);
                           // Only the displayed text loses the no-stock suffix.
                           ovTXT_Produto.Text = produto.descricao.Replace("- " + base.GetString(Resource.String.label_valor_sem_estoque), string.Empty);
                       },
                       async delegate (string nome) { return await pedidoDAO.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, registrante?.idRegistrante, false, produtoSuperior?.idProduto, classeDeProduto?.Select(s => s.idClasseDeProduto).ToList(), nome); },
                       null,
                       (object s1, DialogClickEventArgs e1) =>
                       {
                           // Clearing produto means the next search no longer restricts the tables
                           // to one product and the stock list is cleared.
                           produto = null;
                       });
        }

        /// <summary>
        /// Loads the seller's payment conditions valid today once and reuses them while the list is
        /// non-empty. The picked condition feeds the linked price-table query, the stock query and
        /// the stock cache key.
        /// </summary>
        private async void ovTXT_CondicaoPagamento_Click(object sender, EventArgs e)
        {
            if (!consultandoSeletor)
            {

                consultandoSeletor = true;

                if (listSelectorCondicaoPagamento.Count == 0)
                {
                    listSelectorCondicaoPagamento = await DroidUtils.EditTextTask(async delegate () { return await pedidoDAO.findCondicaoPagamentoVendedorAsync(Contexto.Instance.DataHoraAtual.Date); }, sender);
                }

                abreSeletorPopup(Resource.String.label_condicaopagamento,
                           listSelectorCondicaoPagamento,
                           sender as View,
                           (object s1, AdapterView.ItemClickEventArgs e1) =>
                           {
                               Java.Lang.Object a = e1.Parent.GetItemAtPosition(e1.Position);
                               condicaoPagamento = ObjectTypeHelper.Cast<CondicaoDePagamento>(a);
                               ovTXT_CondicaoPagamento.Text = condicaoPagamento.descricao;
                           },
                           delegate () { return System.DBNull.Value; },
                           null,
                           (object s1, DialogClickEventArgs e1) =>
                           {
                               condicaoPagamento = null;
                           });
                consultandoSeletor = false;
            }
        }

        /// <summary>
        /// Removes the row highlight, then hides and empties the integrated-info row before a new
        /// row is handled.
        /// </summary>
        public void LimparSelecao()
        {
            if (lastSelectedView != null)
            {
                lastSelectedView.SetBackgroundColor(Color.Transparent);
                // ListView reuses row views, so every visible child is reset, not only
                // lastSelectedView. Nothing is reset until a row has been chosen once.
                for (int i = 0; i < ovLV_PrecoTabela.ChildCount; i++)
                {
                    ovLV_PrecoTabela.GetChildAt(i).SetBackgroundColor(Color.Transparent);
                }
            }

            ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Gone;
            ovTXT_InformacoesProdutoIntegrado.Text = string.Empty;

            fv.PrepareValidation(FormElements, false, true, null);
        }
        //Vai carregar o preco produto

        private void ovLV_PrecoTabela_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // ProdutoItemClick starts without being awaited; its stock step catches and reports
            // its own errors.
            ProdutoItemClick(e);
        }

        /// <summary>
        /// The tapped row is highlighted, and its product's stock is loaded through a Produto
        /// holding only the id, which is all PreencheListPrecoEstoque reads. Integrated info is
        /// checked only when a branch is chosen, and only after the stock load, so its list height
        /// is the one that applies.
        /// </summary>
        private async Task ProdutoItemClick(AdapterView.ItemClickEventArgs e)
        {
            Java.Lang.Object a = e.Parent.GetItemAtPosition(e.Position);
            TabelaDePreco tabelaPreco = ObjectTypeHelper.Cast<TabelaDePreco>(a);

            LimparSelecao();
            lastSelectedView = e.View;
            e.View.SetBackgroundColor(Color.LightGray);
            posicaoSelecionada = e.Position;

            await PreencheListPrecoEstoque(new Produto { idProduto = tabelaPreco.IDProduto });

            if (filial != null)
            {
                ValidaHabilitarCampoInformacoesProdutoIntegrado(tabelaPreco.IDProduto, filial.idFilial);
            }
        }

        /// <summary>
        /// Preenche a grid de Preço Tabela
        /// </summary>
        new async Task PreencheListPrecoTabela()
        {
            // The button stays disabled and the result label invisible until the finally block, so
            // both are restored even when a query throws.
            SetProgressBarIndeterminateVisibility(true);

            ovBTN_Consultar.Enabled = false;
            ovLBL_Resultado.Visibility = ViewStates.Invisible;

            try
            {

                var idRegistrante = registrante?.idRegistrante;
                var idcondicaopagamento = condicaoPagamento?.idCondicaoPagamento;
                var idprodutosuperior = produtoSuperior?.idProduto;
                // Null when no class was ever confirmed; an empty list after a confirmation with
                // nothing checked.
                List<long> idsClassesDeProduto = classeDeProduto?.Select(s => s.idClasseDeProduto)?.ToList();
                List<long> idsProdutos = new List<long>();
                string descricaoProduto = ovTXT_ProdutoDescricao.Text.Trim();

                if (produto != null )
                {
                    idsProdutos.Add(produto.idProduto);
                }

                // idsProdutos holds at most the chosen product's id. An id of 0 is dropped, which
                // leaves the same empty list as when no product is chosen.
                idsProdutos = idsProdutos.Where(x => x != 0).ToList();

                DateTime? dataVencimento = null;
                if (ovTXT_DataVencimento.Text != null && ovTXT_DataVencimento.Text != "")
                {
                    // The due date is only handed to the adapter; it is not part of either query.
                    dataVencimento = Convert.ToDateTime(ovTXT_DataVencimento.Text);
                }

                PrecoTabelaPrecoAdapter adapter = null;

                //Tabelas de preço SEM VINCULO
                if (ovCB_SemVinculoTabela.Checked)
                {
                    // Unlinked tables ignore the payment condition. The description argument is
                    // the chosen product's DescricaoProdutoOrder when that is not null, and the
                    // trimmed typed text otherwise; for example, order text "ABC" wins over typed
                    // "xy".
                    listPrecoTabela = await pedidoDAO.findTabelaPrecoPorUsuarioProdutoNaoVigentesAsync(idsClassesDeProduto, idRegistrante, idsProdutos, idprodutosuperior, produto?.DescricaoProdutoOrder != null ? produto?.DescricaoProdutoOrder : descricaoProduto);
                }
                //Tabelas de preço com VINCULO
                else
                {
                    // Linked tables are also filtered by the payment condition. The last argument
                    // is true only when the due-date configuration value equals the string "1".
                    listPrecoTabela = await pedidoDAO.findTabelaPrecoPorUsuarioProdutoCondicaoDePagamentoAsync(idsClassesDeProduto,
                        idRegistrante,
                        idsProdutos,
                        idcondicaopagamento,
                        idprodutosuperior,
                        produto?.DescricaoProdutoOrder != null ? produto?.DescricaoProdutoOrder : descricaoProduto,
                        "1".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO)?.valor)
                    );
                }

                if (IDTabelaDePrecoMultiselecao != -1)
                {
                    // Only the Intent-driven first search reaches this point with an id, since the
                    // button resets it to -1.
                    listPrecoTabela = listPrecoTabela.Where(x => x.IDTabelaDePreco == IDTabelaDePrecoMultiselecao).ToList();
                }

                // The adapter also receives the due date and the checkbox state, and the title
                // shows the number of tables.
                adapter = new PrecoTabelaPrecoAdapter(this, listPrecoTabela, dataVencimento, ovCB_SemVinculoTabela.Checked);
                ovLV_PrecoTabela.Adapter = adapter;

                ovLBL_TituloPrecoTabela.Text = (string.Format(GetString(Resource.String.label_resultado_preco_com_tabelas), listPrecoTabela.Count));

                // Stock is loaded only when produto's id is in idsProdutos. With no product the
                // list is empty, so Any returns false without running the lambda and the stock
                // list is cleared; a product id of 0 clears it too.
                await PreencheListPrecoEstoque(idsProdutos.Any(x => x == produto.idProduto) ? produto : null);

            }
            catch (System.Exception ex)
            {
                // Errors are reported through DCUtils.EnviaInsights and are not rethrown.
                DCUtils.EnviaInsights(ex);
            }
            finally
            {

                ovLBL_Resultado.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Enabled = true;
                SetProgressBarIndeterminateVisibility(false);

            }

        }

        /// <summary>
        /// A null product clears the stock list by setting zero height, no adapter and a title
        /// count of 0. Any error is reported and swallowed, so callers that don't await this task
        /// see no exception.
        /// </summary>
        private async Task PreencheListPrecoEstoque(Produto produto)
        {
            try
            {
                if (produto != null)
                {
                    await PreencheEstoque(produto.idProduto);
                }
                else
                {
                    ovLV_PrecoEstoque.LayoutParameters.Height = 0;
                    ovLV_PrecoEstoque.Adapter = null;
                    ovLBL_TituloPrecoEstoque.Text = (string.Format(GetString(Resource.String.label_resultado_preco_com_estoque), 0));
                }
            }
            catch (System.Exception ex)
            {
                DCUtils.EnviaInsights(ex);
            }
        }

        private async Task PreencheEstoque(long _IDProduto)
        {

            // Cache key built as "product-date-condition-branch-exceptions", e.g. product 42, today,
            // condition 7 starts with "42-<date>-7"; a null condition or branch leaves its part empty.
            var parametros = string.Format("{0}-{1}-{2}-{3}-{4}", _IDProduto, Contexto.Instance.DataHoraAtual.Date, (decimal?)condicaoPagamento?.idCondicaoPagamento, (decimal?)filial?.idFilial, string.Join(",", listEx?.Select(x => x.IDRegistrante.ToString()) ?? new string[0]));

            // The stock list stays disabled unless rows are found below.
            ovLV_PrecoEstoque.Enabled = false;

            // Stock is fetched again only when product, today's date, payment condition, branch or
            // the exception list changed.
            if (listPrecoEstoque == null || !parametros.Equals(parametrosSelectorPrecoEstoque))
            {
                SetProgressBarIndeterminateVisibility(true);

                // The restricted mode applies only when the seller lacks the stock-in-any-table
                // permission and has at least one registrant exception. Otherwise
                // findEstoqueProdutoAsync gets true with no product-id list. Example: permission
                // false with 2 exceptions gives false; permission true gives true whatever listEx
                // holds.
                bool consultarTodosEstoquesMaiorQueZero;

                // verifica se o vendedor tem a permissão de acesso ao estoque em qualquer tabela de preço
                if (!vendedor.consultaEstoqueTabelaPrecoEstoque && (listEx != null && listEx.Count() > 0))
                {
                    consultarTodosEstoquesMaiorQueZero = false;
                }
                else
                {
                    consultarTodosEstoquesMaiorQueZero = true;
                }


                if (!consultarTodosEstoquesMaiorQueZero)
                {

                    if (listEx != null && listEx.Count() > 0)
                    {
                        // The product ids of the exception registrants become idsProdutosEx, which
                        // is passed to the stock query together with false.
                        var listProduto = new ProdutoBO().GetListIDsByIDsRegistrante(listEx.Select(x => x.IDRegistrante).ToList());
                        idsProdutosEx = listProduto?.Select(x => (long?)x.IDProduto).ToList() ?? null;
                    }
                    else
                    {
                        idsProdutosEx = null;
                    }
                    listPrecoEstoque = await pedidoDAO.findEstoqueProdutoAsync(_IDProduto, Contexto.Instance.DataHoraAtual.Date, condicaoPagamento?.idCondicaoPagamento, filial?.idFilial, false, idsProdutosEx);

                }
                else
                {
                    listPrecoEstoque = await pedidoDAO.findEstoqueProdutoAsync(_IDProduto, Contexto.Instance.DataHoraAtual.Date, condicaoPagamento?.idCondicaoPagamento, filial?.idFilial, true, null);
                }
                // The progress bar is turned on and off only around a fetch; a cache hit never
                // shows it.
                SetProgressBarIndeterminateVisibility(false);
            }
            // A null result becomes an empty list, so the cache is still set and the title count
            // reads 0.
            listPrecoEstoque = listPrecoEstoque ?? new List<Estoque>();

            if ((listPrecoEstoque?.Count ?? 0) > 0)
            {
                // Rows are shown sorted by branch description, while listPrecoEstoque keeps the
                // order in which they were fetched.
                ovLV_PrecoEstoque.Adapter = new PrecoEstoqueAdapter(this, listPrecoEstoque.OrderBy(s => s.filial_descricao).ToList());
                ovLV_PrecoEstoque.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;

                ovLV_PrecoEstoque.Enabled = true;
            }
            else
            {
                ovLV_PrecoEstoque.Adapter = null;
                // A zero height hides the list entirely; it stays zero until stock is found again.
                ovLV_PrecoEstoque.LayoutParameters.Height = 0;
            }

            // The stock title is made visible even when the count is 0.
            ovLBL_TituloPrecoEstoque.Visibility = ViewStates.Visible;
            ovLBL_TituloPrecoEstoque.Text = string.Format(GetString(Resource.String.label_resultado_preco_com_estoque), (listPrecoEstoque?.Count ?? 0));
            // The key is stored only at the end, so a fetch that throws leaves the old key in
            // place and the next call fetches again.
            parametrosSelectorPrecoEstoque = parametros;
        }

        /// <summary>
        /// Only the configuration value "1" turns the due date on: its row is shown and both the
        /// due date and the payment condition become required. Any other value, or no
        /// configuration, hides the date and makes the condition optional. The condition field is
        /// enabled in both cases.
        /// </summary>
        private void ValidaConfiguracaoDataVencimento()
        {
            if ("1".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO)?.valor))
            {
                ovTXT_DataVencimento.Enabled = true;
                ovTR_DataVencimento.Visibility = ViewStates.Visible;
                ovTXT_DataVencimento.attr_isRequired = true;
                ovTXT_CondicaoPagamento.Enabled = true;
                ovTXT_CondicaoPagamento.attr_isRequired = true;
            }
            else
            {
                ovTXT_DataVencimento.Enabled = false;
                ovTR_DataVencimento.Visibility = ViewStates.Gone;
                ovTXT_DataVencimento.attr_isRequired = false;
                ovTXT_CondicaoPagamento.Enabled = true;
                ovTXT_CondicaoPagamento.attr_isRequired = false;
            }

            // FormElements is rebuilt from ovTL_Parent after the required flags change.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true, null);
        }

        /// <summary>
        /// Static, so it is initialized before any instance reads vendedor.
        /// </summary>
        private static VendedorRepository vendedorDAO = VendedorRepository.Instance;

        #region Listas de Touch em Scroll
        /// <summary>
        /// Quando um View se torna um touch listener (o grid ListView de preco tabela), ele recebe
        /// callbacks quando o usuario touch a tela, bem como 
        /// dispatchTouchEvent(MotionEvent).

        /// O "v"(View) é o view na tela sendo tocado..
        /// O "e"(motionevent) é o objeto que descreve o evento.

        /// Retorna um valor verdader do callback consome o evento e o associado de uma gesture não deve ser processado por qualuqer outro 
        /// gesture detector 
        /// </summary>
        /// <param name="v"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool OnTouch(View v, MotionEvent e)
        {
            // Handle ListView touch events.
            switch (e.Action)
            {
                // On Down the ancestors are asked not to intercept, so the nested list scrolls
                // instead of the outer layout; Up hands interception back. Other actions leave it
                // unchanged.
                case MotionEventActions.Down:
                    // Do not let the ScrollView intercept touch events.
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }
            // The event is passed to the list by hand, because a listener that returns true
            // consumes it and the list's own OnTouchEvent would not otherwise run.
            v.OnTouchEvent(e);

            return true;
        }

        /// <summary>
        /// Quando pressiona o botão ir Voltar, irá redirecionar para a activity anterior (Menu Principal/ Menu de Outras Consultas) ou volta para a tela de filtros da consulta caso ja estiver na tela de resultado da consulta
        /// </summary>
        public override void OnBackPressed()
        {
            // From the filter panel the activity closes as usual. From the results panel, Back
            // only switches panels and restores the button text, keeping the filters and the
            // results.
            if (ovLBL_Filtro.Visibility == ViewStates.Visible)
            {
                base.OnBackPressed();
            }
            else
            {
                ovLinearLayoutResultados.Visibility = ViewStates.Gone;
                ovLBL_Filtro.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Text = GetString(Resource.String.label_consultar);
            }
        }
        #endregion
    }
}
