/*
 * Edits one quotation item held in CotacaoBO.CotacaoSelecionada.Item, a shared object that every
 * handler reads and writes directly. OnCreate reads the "TipoItem" and "novo" extras. For a new
 * item it copies defaults from the quote header, then shows or hides fields for Item or Formula,
 * fills the form and attaches handlers. Each picker stores its choice on the item and usually
 * reruns ProcuraTabelaPreco, which loads the price table and then runs ConvertProdutoToItem and
 * PreencheTela to reset prices and redraw. Numeric fields remember their text when focused and, if
 * it changed on blur, call CalculaValores with a field key; naoProcessarEventos mutes these
 * handlers while code writes the fields. The Save and Delete menu items validate the item, update
 * CotacaoBO.DBCotacaoItens and close the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using FFImageLoading.Work;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.tabelaprecofrete;
using com.pelnedex.crm.arquitetura.repository.local;

using Entidades = CRM.Entidades;
using DAO = CRM.DAO;
using Regras = CRM.Regras;

namespace com.pelnedex.crm.activities.cotacao
{
    /// <summary>
    /// ConfigurationChanges covers orientation and screen size, so Android keeps this activity
    /// instance, with its fields and the views' text, through a rotation instead of recreating it.
    /// </summary>
    [Activity(Label = "CotacaoItemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CotacaoItemActivity : CRMActivity
    {
        /// <summary>
        /// Currency symbol of the quote's format, read in OnCreate once SetConfigMonetaria has run;
        /// it replaces the SIMBOLO_MONETARIO placeholder in the form labels.
        /// </summary>
        private string simboloMonetario;
        /// <summary>
        /// Static, so every instance of this activity shares it and the most recent
        /// SetConfigMonetaria call decides it; GetDecimal and SetDecimal use it for monetary text,
        /// and CalculaValores reloads it when it is null.
        /// </summary>
        private static NumberFormatInfo ConfiguracaoMonetaria;
        /// <summary>
        /// Highest commission percent allowed for the current agent, as found by
        /// EncontraComissaoAgente from the commission bands; OvTXT_ComissaoAgente_FocusChange
        /// rejects typed values above it.
        /// </summary>
        private decimal ComissaoAgente;

        /// <summary>
        /// Selector lists are rebuilt from their DAO each time the matching field is clicked, so
        /// each popup shows fresh data.
        /// </summary>
        private List<ClasseDeProduto> listSelectorClasseProduto;
        private List<Produto> listSelectorProduto;
        private List<Local> locaisFaturamentoEntrega;
        private List<UsuarioFilial> centrosDistribuicao;

        /// <summary>
        /// While true, the quantity, discount, target and freight focus handlers return at once;
        /// PreencheTela and the Formula quantity buttons raise it around their own field writes so
        /// those writes do not start a recalculation.
        /// </summary>
        private bool naoProcessarEventos = false;
        private List<Embalagem> listEmbalagem;
        private List<Safra> listSeletorSafras;
        /// <summary>
        /// Filled by OvTXT_Agente_Click each time the agent field is clicked.
        /// </summary>
        private List<Agente> listSeletorAgentes;

        /// <summary>
        /// Passes the item layout to the base activity; OnCreate still calls SetContentView with
        /// the same layout.
        /// </summary>
        public CotacaoItemActivity() : base(Resource.Layout.cotacaoitem, "", true)
        {
        }

        /// <summary>
        /// Each view property calls FindViewById on every access instead of caching the view, so it
        /// only works after SetContentView and always returns the view of the current content.
        /// </summary>
        private LinearLayout Linear_Formulador => FindViewById<LinearLayout>(Resource.Id.Linear_Formulador);

        private TextView ovLBL_ClasseProduto => FindViewById<TextView>(Resource.Id.ovLBL_ClasseProduto);
        private LinearLayout Linear_ClasseProduto => FindViewById<LinearLayout>(Resource.Id.Linear_ClasseProduto);
        private LinearLayout Linear_Produto => FindViewById<LinearLayout>(Resource.Id.Linear_Produto);

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_Formulador => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Formulador);
        private CustomFormEditText ovTXT_ClasseProduto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ClasseProduto);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private LinearLayout Linear_UnidadeVenda => FindViewById<LinearLayout>(Resource.Id.Linear_UnidadeVenda);
        private CustomFormEditText ovTXT_UnidadeMedidaVenda => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UnidadeMedidaVenda);
        private TextView ovLBL_Info => FindViewById<TextView>(Resource.Id.ovLBL_Info);
        private TextView ovLBL_LocalFaturamentoEntrega => FindViewById<TextView>(Resource.Id.ovLBL_LocalFaturamentoEntrega);
        private CustomFormEditText ovTXT_LocalFaturamentoEntrega => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LocalFaturamentoEntrega);
        private CustomFormEditText ovTXT_CentroDistribuicao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CentroDistribuicao);
        private CustomFormEditText ovTXT_TabelaDePreco => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TabelaDePreco);
        private EditText ovTXT_ValorTabela => FindViewById<EditText>(Resource.Id.ovTXT_ValorTabela);
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.ovBT_Menos);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.ovBT_Mais);
        private CustomFormEditText ovTXT_ValorLiquidoUnitario => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorLiquidoUnitario);
        private CustomFormEditText ovTXT_PercentualDesconto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualDesconto);
        private CustomFormEditText ovTXT_ValorDesconto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorDesconto);
        private CustomFormEditText ovTXT_ValorPrecoAlvo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorPrecoAlvo);
        private CustomFormEditText ovTXT_PercentualDescontoAlvo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualDescontoAlvo);
        private CustomFormEditText ovTXT_TotalSemDesconto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TotalSemDesconto);
        private CustomFormEditText ovTXT_Embalagem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Embalagem);
        private CustomFormEditText ovTXT_ValorDescontoEmbalagem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorDescontoEmbalagem);
        private CustomFormEditText ovTXT_ValorUnitarioFreteTabela => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorUnitarioFreteTabela);
        private CustomFormEditText ovTXT_ValorUnitarioFreteNegociado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorUnitarioFreteNegociado);
        private CustomFormEditText ovTXT_Total => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Total);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
        private CustomFormEditText ovTXT_Agente => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Agente);
        private TextView ovLBL_MaxComissao => FindViewById<TextView>(Resource.Id.ovLBL_MaxComissao);
        private CustomFormEditText ovTXT_ComissaoAgente => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ComissaoAgente);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        /// <summary>
        /// Shared by ConvertProdutoToItem to look up the factor between the sale unit and the KG
        /// unit.
        /// </summary>
        private CRM.DAO.dao.UnidadeDeMedidaDAO unidadeDeMedidaDAO = new UnidadeDeMedidaDAO(null, null);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base class runs first, and FechandoActivity is checked right after it.
            base.OnCreate(savedInstanceState);

            // When FechandoActivity reports true, setup stops here: no layout is set, no field is
            // filled and no handler is attached.
            if (FechandoActivity())
            {
                return;
            }

            // The layout must be set before any view property above is read, since they all
            // resolve through FindViewById.
            SetContentView(Resource.Layout.cotacaoitem);

            // Only the exact extra "ITEM" yields an Item; any other text, or a missing extra
            // (null), yields a Formula.
            CotacaoBO.CotacaoSelecionada.Item.TipoItem = "ITEM".Equals(Intent.GetStringExtra("TipoItem")) ? CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Item : CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula;
            // "novo" defaults to true, so an intent without the extra is treated as a new item: it
            // is marked for insert with status 2 and no previous status, and it takes the quote's
            // delivery date.
            if (Intent.GetBooleanExtra("novo", true))
            {
                ComissaoAgente = 0;
                CotacaoBO.CotacaoSelecionada.Item.TipoRegistro = CRM.Entidades.entidades.CotacaoItem.EnumTipoRegistro.Insert;
                CotacaoBO.CotacaoSelecionada.Item.Status = 2; // 2 = Lançada
                CotacaoBO.CotacaoSelecionada.Item.StatusAnterior = null;

                CotacaoBO.CotacaoSelecionada.Item.DataEntrega = CotacaoBO.CotacaoSelecionada.DataEntrega;
                // Passing false resets the allowed maximum and the commission field state without
                // overwriting the item's AgenteComissao.
                EncontraComissaoAgente(false);
            }


            // Runs before the form is read so the product-class label already carries the
            // configured name.
            ProcessaNomenclaturas();
            // An Item hides every child of the Formula block, while a Formula hides the class,
            // product and sale-unit rows, drops their required flag so form validation does not
            // block on them, and locks the product and packaging pickers.
            if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Item)
            {
                for (int i = 0; i < Linear_Formulador.ChildCount; i++)
                {
                    Linear_Formulador.GetChildAt(i).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                Linear_Produto.Visibility = ViewStates.Gone;
                Linear_ClasseProduto.Visibility = ViewStates.Gone;
                Linear_UnidadeVenda.Visibility = ViewStates.Gone;

                ovTXT_Produto.attr_isRequired = false;
                ovTXT_ClasseProduto.attr_isRequired = false;

                LayoutUtils.EscondeIcone(this, ovTXT_Produto);
                ovTXT_Produto.Enabled = false;

                LayoutUtils.EscondeIcone(this, ovTXT_Embalagem);
                ovTXT_Embalagem.Enabled = false;
            }

            // A new item inherits packaging, distribution center, billing/delivery location and
            // crop from the quote header; an existing item keeps its own values.
            if (Intent.GetBooleanExtra("novo", true))
            {
                CotacaoBO.CotacaoSelecionada.Item.Embalagem = CotacaoBO.CotacaoSelecionada.Embalagem;
                CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao = CotacaoBO.CotacaoSelecionada.CentroDistribuicao;
                CotacaoBO.CotacaoSelecionada.Item.Embalagem = CotacaoBO.CotacaoSelecionada.Embalagem;
                CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega = CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega;
                CotacaoBO.CotacaoSelecionada.Item.Safra = CotacaoBO.CotacaoSelecionada.Safra;
            }

            // With a packaging set, its description is shown, and a Formula item cannot change it;
            // with none, the magnifier icon is shown and the picker is enabled.
            if (CotacaoBO.CotacaoSelecionada.Item.Embalagem != null)
            {
                ovTXT_Embalagem.Text = CotacaoBO.CotacaoSelecionada.Item.Embalagem.Descricao;

                if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula)
                {
                    LayoutUtils.EscondeIcone(this, ovTXT_Embalagem);
                    ovTXT_Embalagem.Enabled = false;
                }
            }
            else
            {
                LayoutUtils.ExibeIconeLupa(this, ovTXT_Embalagem);
                ovTXT_Embalagem.Enabled = true;
            }

            // The distribution center follows the same rule as packaging: locked for a Formula
            // that has one, open with the magnifier icon otherwise.
            if (CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao != null)
            {
                ovTXT_CentroDistribuicao.Text = CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao.Descricao;

                if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula)
                {
                    LayoutUtils.EscondeIcone(this, ovTXT_CentroDistribuicao);
                    ovTXT_CentroDistribuicao.Enabled = false;
                }
            }
            else
            {
                CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao = null;
                LayoutUtils.ExibeIconeLupa(this, ovTXT_CentroDistribuicao);
                ovTXT_CentroDistribuicao.Enabled = true;
            }

            if (CotacaoBO.CotacaoSelecionada.Item.Embalagem != null)
            {
                ovTXT_Embalagem.Text = CotacaoBO.CotacaoSelecionada.Item.Embalagem.Descricao;
            }

            // A restricted location (Restrito == 1) is announced once and its picker is locked, so
            // the item stays on that location.
            if (CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega != null)
            {
                ovTXT_LocalFaturamentoEntrega.Text = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega.Descricao;
                if (CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega.Restrito == 1)
                {
                    DCUtils.MostraMensagem("", "O Local selecionado é restrito!");
                    ovTXT_LocalFaturamentoEntrega.Enabled = false;
                    LayoutUtils.EscondeIcone(this, ovTXT_LocalFaturamentoEntrega);
                }
            }

            // The null-conditional makes a missing location compare as not equal to 1, so the info
            // label is only visible for a restricted location and otherwise stays invisible but
            // keeps its space.
            ovLBL_Info.Visibility = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega?.Restrito == 1 ? ViewStates.Visible : ViewStates.Invisible;

            if (CotacaoBO.CotacaoSelecionada.Item.Safra != null)
            {
                ovTXT_Safra.Text = CotacaoBO.CotacaoSelecionada.Item.Safra.Descricao;
            }

            if (CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco != null)
            {
                ovTXT_Safra.Text = CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco.Descricao;
            }

            // An existing agent's name is shown; the commission field itself is filled by
            // PreencheTela or EncontraComissaoAgente.
            if (CotacaoBO.CotacaoSelecionada.Item.Agente != null)
            {
                ovTXT_Agente.Text = CotacaoBO.CotacaoSelecionada.Item.Agente.Nome;
            }

            // Only an existing item copies every stored value into the form; a new item keeps the
            // defaults set above.
            if (!Intent.GetBooleanExtra("novo", true))
            {
                PreencheTela();
            }


            // Picker fields react to Click and open selection popups; numeric and text fields
            // react to FocusChange and store or recalculate when focus leaves them.
            ovTXT_Formulador.Click += OvTXT_Formulador_Click;
            ovTXT_ClasseProduto.Click += ovTXT_ClasseProduto_Click;
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            ovTXT_LocalFaturamentoEntrega.Click += ovTXT_LocalFaturamentoEntrega_Click;
            ovTXT_Embalagem.Click += ovTXT_Embalagem_Click;
            ovTXT_CentroDistribuicao.Click += OvTXT_CentroDistribuicao_Click;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovTXT_Quantidade.FocusChange += OvTXT_Quantidade_FocusChange;
            ovBT_Mais.Click += OvBT_Mais_Click;
            ovTXT_PercentualDesconto.FocusChange += OvTXT_PercentualDesconto_FocusChange;
            ovTXT_ValorDesconto.FocusChange += OvTXT_ValorDesconto_FocusChange;
            ovTXT_ValorPrecoAlvo.FocusChange += OvTXT_ValorPrecoAlvo_FocusChange;
            ovTXT_PercentualDescontoAlvo.FocusChange += OvTXT_PercentualDescontoAlvo_FocusChange;
            ovTXT_ValorUnitarioFreteNegociado.FocusChange += OvTXT_ValorUnitarioFreteNegociado_FocusChange;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Agente.Click += OvTXT_Agente_Click;
            ovTXT_ComissaoAgente.FocusChange += OvTXT_ComissaoAgente_FocusChange;
            ovTXT_Observacao.FocusChange += OvTXT_Observacao_FocusChange;

            // Loads the number format for the quote's currency, whose symbol is then used in the
            // labels below.
            SetConfigMonetaria();
            simboloMonetario = ConfiguracaoMonetaria.CurrencySymbol;

            // The form elements under ovTL_Parent are gathered once here and later passed to
            // fv.Validate when Save is chosen.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements);
            foreach (var item in FormElements)
            {
                // Each label's SIMBOLO_MONETARIO placeholder becomes the currency symbol, so with
                // a format whose symbol is "R$" a label "Total SIMBOLO_MONETARIO" reads "Total
                // R$".
                item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario, true);
            }
        }


        /// <summary>
        /// A configured name for product classes replaces the label text; when none is configured,
        /// the label's layout text is written back into the parameters so the class selector in
        /// ovTXT_ClasseProduto_Click still gets a title.
        /// </summary>
        private void ProcessaNomenclaturas()
        {
            if (!string.IsNullOrEmpty(CotacaoBO.Parametros.NomenclaturaClasseProduto))
            {
                ovLBL_ClasseProduto.Text = CotacaoBO.Parametros.NomenclaturaClasseProduto;
            }
            else
            {
                CotacaoBO.Parametros.NomenclaturaClasseProduto = ovLBL_ClasseProduto.Text;
            }

        }

        /// <summary>
        /// Builds the number format from the quote's PVMoeda id and stores it in the static
        /// ConfiguracaoMonetaria used by every monetary parse and display in this class.
        /// </summary>
        public void SetConfigMonetaria()
        {
            ConfiguracaoMonetaria = new PVMoedaBO().GetNumberFormatterPv(CotacaoBO.CotacaoSelecionada.PVMoeda.IDPVMoeda, true);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while closing keeps Android from showing the menu.
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.em_salvar, menu);
            // Save is shown for every item, while Delete is shown only when the "novo" extra is
            // false, meaning an existing item.
            menu.FindItem(Resource.Id.Salvar).SetVisible(true);
            if (!Intent.GetBooleanExtra("novo", true))
            {
                menu.FindItem(Resource.Id.Excluir).SetVisible(true);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Returns true only when a price table was found and the item was refilled from it. The
        /// caller in the product picker stops on false, while the location and center pickers
        /// ignore the result.
        /// </summary>
        private bool ProcuraTabelaPreco()
        {
            // A Formula returns before any clearing, so its displayed values stay as they are.
            if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula)
            {
                return false;
            }
            // Prices are cleared before the checks, so any later early return leaves the value
            // fields empty rather than showing figures from the previous selection.
            LimparValores();

            // Distribution center, location and product must all be chosen; a missing one ends the
            // lookup quietly with no message.
            if (CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao == null)
            {
                return false;
            }

            if (CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega == null)
            {
                return false;
            }

            if (CotacaoBO.CotacaoSelecionada.Item.Produto == null)
            {
                return false;
            }
            try
            {
                // The table is looked up and stored on the item by CotacaoBO; a thrown exception
                // is shown to the user and counts as no table.
                CotacaoBO.BuscaTabelaPreco();
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem(e.Message);
                return false;
            }

            // Recupera a Unidade de Medida correta
            UnidadeDeMedida unidadeDeMedida = new UnidadeDeMedidaDAO(null, null).GetUnidadeDeMedidaPorProduto(CotacaoBO.CotacaoSelecionada.Item.Produto.IDProduto);
            // The product's unit of measure is refreshed from the database before the table check,
            // and ConvertProdutoToItem takes the sale unit from Sigla_UnidadeDeMedida.
            CotacaoBO.CotacaoSelecionada.Item.Produto.Sigla_UnidadeDeMedida = unidadeDeMedida.Sigla;
            CotacaoBO.CotacaoSelecionada.Item.Produto.IDUnidadeDeMedida = unidadeDeMedida.IDUnidadeDeMedida;
            CotacaoBO.CotacaoSelecionada.Item.Produto.Descricao_UnidadeDeMedida = unidadeDeMedida.Descricao;

            // A lookup that returns without a table leaves the item unpriced and shows why.
            if (CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco == null)
            {
                DCUtils.MostraMensagem("Empresa opera com tabela de preço por filial e UF destino e não há tabela vigente para a Filial, UF e Produto solicitados");
                return false;
            }

            // The table description is shown first, then ConvertProdutoToItem copies prices onto
            // the item and redraws the form.
            PreencherTabelaPreco();
            ConvertProdutoToItem();
            return true;
        }

        /// <summary>
        /// Chooses how a quantity is formatted from the product's fraction: no fraction uses
        /// ToNumero, a fraction that passes IsInt uses ToMilhar, and any other fraction uses
        /// ToNumero.
        /// </summary>
        private string AjustaUnidadeMedidaQuantidade(decimal quantidade, decimal? quantFracao)
        {
            if (!quantFracao.HasValue)
            {
                return quantidade.ToNumero();
            }

            if (quantFracao.Value.IsInt())
            {
                return quantidade.ToMilhar(); // exige inteiro
            }
            else
            {
                return quantidade.ToNumero(); // decimais 
            }
        }

        private void PreencherTabelaPreco()
        {
            // A missing table shows an empty field instead of stale text.
            ovTXT_TabelaDePreco.Text = CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco?.Descricao ?? string.Empty;
        }

        /// <summary>
        /// Only the displayed values are cleared; the item's fields keep their numbers until
        /// ConvertProdutoToItem or CalculaValores overwrite them.
        /// </summary>
        private void LimparValores()
        {
            ovTXT_ValorTabela.Text = null;
            ovTXT_TotalSemDesconto.Text = null;
            ovTXT_ValorLiquidoUnitario.Text = null;
            ovTXT_ValorDesconto.Text = null;
            ovTXT_Total.Text = null;
        }

        /// <summary>
        /// Null, empty or unparseable text gives 0, because ToDecimal's nullable result passes
        /// through GetValueOrDefault. With monetario true the quote's currency format drives the
        /// parse, so text shown by SetDecimal in that currency can be read back.
        /// </summary>
        private static decimal GetDecimal(string text, bool monetario = false)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return (text.Trim()).ToDecimal(monetario ? ConfiguracaoMonetaria : null).GetValueOrDefault();
            }
            else
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Null gives an empty string, and so does zero when zeroRetornaVazio is set. Monetary
        /// values use the "C" format of ConfiguracaoMonetaria, so the currency's own decimal digits
        /// apply and casasDecimais is ignored. Other values use ToNumero with casasDecimais, for
        /// example 4 digits for percentages.
        /// </summary>
        private static string SetDecimal(decimal? valor, bool valorMonetario, bool zeroRetornaVazio = false, int casasDecimais = 2)
        {
            if (valor == null)
            {
                return string.Empty;
            }
            if (zeroRetornaVazio && valor == 0)
            {
                return string.Empty;
            }

            if (!valorMonetario)
            {
                return valor.Value.ToNumero(casasDecimais);
            }
            else
            {
                return string.Format(ConfiguracaoMonetaria, "{0:C}", valor);
            }
        }

        private void PreencheTela()
        {
            // The flag is raised for the whole redraw, so the focus handlers return at once while
            // these fields are written.
            naoProcessarEventos = true;

            ovTXT_ClasseProduto.Text = CotacaoBO.CotacaoSelecionada.Item.ClasseProduto?.Descricao;
            ovTXT_Produto.Text = CotacaoBO.CotacaoSelecionada.Item.Produto?.Descricao;
            ovTXT_UnidadeMedidaVenda.Text = CotacaoBO.CotacaoSelecionada.Item.UnidadeMedidaVenda;
            ovLBL_Info.Visibility = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega?.Restrito == 1 ? ViewStates.Visible : ViewStates.Invisible;

            ovTXT_LocalFaturamentoEntrega.Text = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega?.Descricao;
            ovTXT_CentroDistribuicao.Text = CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao?.Descricao;
            ovTXT_TabelaDePreco.Text = CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco?.Descricao;

            ovTXT_Safra.Text = CotacaoBO.CotacaoSelecionada.Item.Safra?.Descricao;
            ovTXT_Agente.Text = CotacaoBO.CotacaoSelecionada.Item.Agente?.Nome;
            ovTXT_ComissaoAgente.Text = ovTXT_PercentualDesconto.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.AgenteComissao, false, true, 4);
            ovTXT_Observacao.Text = CotacaoBO.CotacaoSelecionada.Item.Observacao;


            ovTXT_UnidadeMedidaVenda.Text = CotacaoBO.CotacaoSelecionada.Item.UnidadeMedidaVenda;
            // A null ValorTabela or ValorUnitario leaves its field empty.
            ovTXT_ValorTabela.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.ValorTabela, true);
            ovTXT_Quantidade.Text = CotacaoBO.CotacaoSelecionada.Item.Quantidade?.ToString();
            // Nullable multiplication yields null when quantity or table price is null, and
            // SetDecimal then leaves the field empty; quantity 10 at table price 25.00 shows
            // 250.00.
            ovTXT_TotalSemDesconto.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.Quantidade * CotacaoBO.CotacaoSelecionada.Item.ValorTabela, true);
            ovTXT_PercentualDesconto.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual, false, true, 4);
            ovTXT_ValorDesconto.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.DescontoValorTotal, true, true);
            ovTXT_PercentualDescontoAlvo.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.AlvoDesconto, false, true, 4);
            ovTXT_ValorPrecoAlvo.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.AlvoValor, true, true);
            // The packaging field shows the line total, with missing values counted as 0: quantity
            // 10 with EmbalagemValor 50 shows 500.
            ovTXT_ValorDescontoEmbalagem.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.Quantidade.GetValueOrDefault() * CotacaoBO.CotacaoSelecionada.Item.EmbalagemValor.GetValueOrDefault(), true);

            // The ?? applies to the whole product, so a null quantity or unit table freight gives
            // 0: quantity 20 at 15 per unit gives 300.
            decimal valorTotalFreteTabela = CotacaoBO.CotacaoSelecionada.Item.Quantidade * CotacaoBO.CotacaoSelecionada.Item.FreteUnitarioTabelaValor ?? 0;
            // With no table freight, the negotiated freight field is disabled; any non-zero total
            // enables it.
            if (valorTotalFreteTabela == 0)
            {
                ovTXT_ValorUnitarioFreteNegociado.Enabled = false;
            }
            else
            {
                ovTXT_ValorUnitarioFreteNegociado.Enabled = true;
            }
            // The table-freight field shows the line total, not the per-unit value kept on the
            // item.
            ovTXT_ValorUnitarioFreteTabela.Text = SetDecimal(valorTotalFreteTabela, true);
            // Negotiated freight is also shown as a line total; the "freteNegociado" case in
            // CalculaValores divides the typed total back by the quantity.
            ovTXT_ValorUnitarioFreteNegociado.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.Quantidade.GetValueOrDefault() * CotacaoBO.CotacaoSelecionada.Item.FreteUnitarioNegociadoValor.GetValueOrDefault(), true);
            // TotalValor is read from the item as it is; nothing in this method computes it.
            ovTXT_Total.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.TotalValor, true);

            ovTXT_ValorLiquidoUnitario.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.ValorUnitario, true);
            ovTXT_ComissaoAgente.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.AgenteComissao, false, true, 4);
            ovTXT_Observacao.Text = CotacaoBO.CotacaoSelecionada.Item.Observacao;

            // Lowered only after every field is written, so later user edits are processed again.
            naoProcessarEventos = false;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            CotacaoItem itemCotacao = null;

            // Save only proceeds when every form element passes fv.Validate; otherwise itemCotacao
            // stays null and nothing below changes.
            if (item.ItemId == Resource.Id.Salvar && fv.Validate(FormElements))
            {
                // If the container takes focus, a field still being edited loses it, and its focus
                // handler can store that field's value before GetItemValidado reads the item.
                ovTL_Parent.RequestFocus();

                // GetItemValidado returns null and a message when the item fails its rules; the
                // status history record is taken from the same item before saving.
                itemCotacao = CotacaoBO.CotacaoSelecionada.Item.GetItemValidado(out var mensagemValidacao);
                CotacaoItemStatusHistorico cotacaoItemStatusHistorico = CotacaoBO.CotacaoSelecionada.Item.GeraItemStatusHistorico();

                if (itemCotacao == null)
                {
                    DCUtils.MostraMensagem("", mensagemValidacao, DCMessagePosition.Bottom);
                }
                else
                {
                    try
                    {
                        // A true result closes the screen. The location's restriction is first
                        // read again from LocalRepository, and a restricted location is then also
                        // adopted by the quote header.
                        if (CotacaoBO.SalvarItensCotacao(itemCotacao, true))
                        {
                            CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega.Restrito = LocalRepository.Instance.IsLocalRestrito(CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega.IDLocal) ? 1 : 0;
                            if (CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega?.Restrito == 1)
                            {
                                CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega;
                            }

                            // History is recorded only when the status actually changed, and only
                            // after a save, so it can carry the saved item's id.
                            if (cotacaoItemStatusHistorico.idStatusCotacaoAnterior != cotacaoItemStatusHistorico.idStatusCotacaoNovo)
                            {
                                cotacaoItemStatusHistorico.idCotacaoItem = itemCotacao.IDCotacaoItem;
                                CotacaoBO.ListCotacaoItemStatusHistorico.Add(cotacaoItemStatusHistorico);
                            }


                            Finish();
                        }
                        else
                        {
                            // A refused or failed save clears itemCotacao so the list update at
                            // the end is skipped and the screen stays open.
                            itemCotacao = null;
                        }
                    }
                    catch (Exception e)
                    {
                        itemCotacao = null;
                        DCUtils.MostraMensagem("", "Não foi possível gravar o Item: " + e.Message);
                    }

                }
            }
            // Delete uses the same validation; an item never persisted (Insert) is dropped from
            // DBCotacaoItens, while a stored one is kept and marked Delete.
            if (item.ItemId == Resource.Id.Excluir)
            {
                itemCotacao = CotacaoBO.CotacaoSelecionada.Item.GetItemValidado(out var mensagemValidacao);

                if (itemCotacao == null)
                {
                    DCUtils.MostraMensagem("", mensagemValidacao, DCMessagePosition.Bottom);
                }
                else
                {
                    if (CotacaoBO.CotacaoSelecionada.Item.PodeExcluir(itemCotacao, ref mensagemValidacao))
                    {
                        if (itemCotacao.TipoRegistro == CRM.Entidades.entidades.CotacaoItem.EnumTipoRegistro.Insert)
                        {
                            // First() needs a matching id in DBCotacaoItens; with no match it
                            // throws InvalidOperationException.
                            CotacaoBO.DBCotacaoItens.Remove(CotacaoBO.DBCotacaoItens.Where(w => (w.IDCotacaoItem == itemCotacao.IDCotacaoItem)).First());
                        }
                        else
                        {
                            CotacaoBO.DBCotacaoItens.Where(w => (w.IDCotacaoItem == itemCotacao.IDCotacaoItem)).First().TipoRegistro = CRM.Entidades.entidades.CotacaoItem.EnumTipoRegistro.Delete;
                        }
                        // Both delete outcomes clear itemCotacao, so the list update below never
                        // runs after Delete.
                        itemCotacao = null;
                        Finish();
                    }
                    else
                    {
                        DCUtils.MostraMensagem("", mensagemValidacao, DCMessagePosition.Bottom);
                        itemCotacao = null;
                    }
                }

            }

            // Only a successful save reaches this block with a non-null item; every other path
            // above has left or set itemCotacao to null.
            if (itemCotacao != null)
            {
                // A new id is appended, while a known id replaces the first list entry with that
                // id; the success message is shown only on the replace path.
                if (CotacaoBO.DBCotacaoItens.Where(w => (w.IDCotacaoItem == itemCotacao.IDCotacaoItem)).FirstOrDefault() == null)
                {
                    CotacaoBO.DBCotacaoItens.Add(itemCotacao);
                }
                else
                {
                    for (int j = 0; j < CotacaoBO.DBCotacaoItens.Count; j++)
                    {
                        if (CotacaoBO.DBCotacaoItens[j].IDCotacaoItem == itemCotacao.IDCotacaoItem)
                        {
                            DCUtils.MostraMensagem("", "Item gravado com sucesso!");
                            CotacaoBO.DBCotacaoItens[j] = itemCotacao;
                            Finish();
                            break;
                        }
                    }
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Back only closes the screen, but the pickers and focus handlers have already written
            // their values onto the shared item object; DBCotacaoItens is changed only by Save or
            // Delete.
            base.OnBackPressed();
        }

        private void OvTXT_Formulador_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Refills the item from its price table and redraws the form. It sets the sale unit, table
        /// price, zero discounts, quantity, KG factor, packaging value and freight, then clears
        /// negotiated freight.
        /// </summary>
        private void ConvertProdutoToItem()
        {
            int fator = 1;
            int fatorKG = 1000;
            // A Formula is left untouched; an Item without a table gets only its sale unit.
            if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula)
            {
                return;
            }

            CotacaoBO.CotacaoSelecionada.Item.UnidadeMedidaVenda = CotacaoBO.CotacaoSelecionada.Item.Produto.Sigla_UnidadeDeMedida;
            if (CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco == null)
            {
                return;
            }

            CotacaoBO.CotacaoSelecionada.Item.ValorTabela = CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco.Preco;
            CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual = 0;
            CotacaoBO.CotacaoSelecionada.Item.DescontoValor = 0;
            // The quantity field becomes at least 1: empty or unparseable text gives 0 and then 1,
            // "0" or a negative gives 1, and "12" stays 12.
            CotacaoBO.CotacaoSelecionada.Item.Quantidade = Math.Max((ovTXT_Quantidade.Text.Trim()).ToDecimal() ?? 0, 1);

            // A sale unit equal to the KG unit's sigla gets factor 1; any other unit asks the DAO
            // for its factor to KG.
            if (CotacaoBO.CotacaoSelecionada.Item.UnidadeMedidaVenda.Equals(CotacaoBO.Parametros.UnidadeMedidaKG.Sigla))
            {
                CotacaoBO.CotacaoSelecionada.Item.FatorConversaoParaKG = fator;
            }
            else
            {
                CotacaoBO.CotacaoSelecionada.Item.FatorConversaoParaKG = unidadeDeMedidaDAO.FindFatorConveraoEntreUnidades(CotacaoBO.CotacaoSelecionada.Item.UnidadeMedidaVenda, CotacaoBO.Parametros.UnidadeMedidaKG.Sigla, false);
            }

            // A missing factor is only reported; processing continues, and GetValueOrDefault turns
            // the factor into 0 for the packaging value below.
            if (CotacaoBO.CotacaoSelecionada.Item.FatorConversaoParaKG == null)
            {
                DCUtils.MostraMensagem("", "Este item não poderá ser gravado pois não possui fator de conversão entre unidades!");
            }


            // EmbalagemValor = packaging Desconto × 1000 × factor, and null without packaging;
            // Desconto 0.05 with factor 2 gives 0.05 × 2000 = 100.
            CotacaoBO.CotacaoSelecionada.Item.EmbalagemValor = CotacaoBO.CotacaoSelecionada.Item.Embalagem?.Desconto * (fatorKG * CotacaoBO.CotacaoSelecionada.Item.FatorConversaoParaKG).GetValueOrDefault();

            // Only "CIF" looks up table freight per tonne for the center's branch and the
            // location's city; IDCidade.Value throws InvalidOperationException when the city is
            // null. Any other freight type stores 0, which PreencheTela turns into a disabled
            // negotiated freight field.
            if (CotacaoBO.CotacaoSelecionada.TipoFrete == "CIF")
            {
                CotacaoBO.CotacaoSelecionada.Item.FreteUnitarioTabelaValor = TabelaPrecoFreteRepository.Instance.FindFretePorTonelada(CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao.IDFilial, CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega.IDCidade.Value, (int)TabelaPrecoTipoFrete.Tonelada);
            }
            else
            {
                CotacaoBO.CotacaoSelecionada.Item.FreteUnitarioTabelaValor = 0;
            }

            // Negotiated freight is cleared so it cannot carry over from the previous table before
            // the form is redrawn.
            CotacaoBO.CotacaoSelecionada.Item.FreteUnitarioNegociadoValor = null;
            PreencheTela();
        }

        /// <summary>
        /// Finds the highest commission allowed for the item and updates the commission field; with
        /// modificaValor true, the item's commission is also set to that maximum.
        /// </summary>
        private void EncontraComissaoAgente(bool modificaValor)
        {
            // Sets the maximum; the field is enabled only with an agent and a non-zero maximum,
            // since SetDecimal turns zero into "" and an empty result disables the field and
            // blanks the label, for example 2.5 shows "Máximo: 2,500 %" or similar, with 3
            // decimals in the number format.
            Action<decimal> attComissao = comissao =>
            {
                ComissaoAgente = comissao;
                ovTXT_ComissaoAgente.Enabled = CotacaoBO.CotacaoSelecionada.Item.Agente != null;
                if (ovTXT_ComissaoAgente.Enabled)
                {
                    var comissaoMax = SetDecimal(this.ComissaoAgente, false, true, 3);
                    ovLBL_MaxComissao.Text = string.IsNullOrEmpty(comissaoMax) ? "" : "Máximo: " + comissaoMax + " %";
                    ovTXT_ComissaoAgente.Enabled = !string.IsNullOrEmpty(comissaoMax);
                    if (modificaValor)
                    {
                        // The remembered text is cleared, and the new commission goes both onto
                        // the item and into the field.
                        valorAtualComissaoAgente = "";
                        CotacaoBO.CotacaoSelecionada.Item.AgenteComissao = ComissaoAgente = comissao;
                        ovTXT_ComissaoAgente.Text = SetDecimal(CotacaoBO.CotacaoSelecionada.Item.AgenteComissao, false, true, 3);
                    }
                }
            };

            // Starts from 0, so when no band matches or class or table is missing, the maximum
            // stays 0; with modificaValor true the item's commission is then set to 0 too.
            attComissao(0);

            if (CotacaoBO.CotacaoSelecionada.Item.ClasseProduto == null || CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco == null)
                return;

            // Bands for the item's class and price table are tried in the order returned, and the
            // first match decides.
            var faixas = new TabelaComissaoFaixaItemDAO(null, null).FindFaixas(CotacaoBO.CotacaoSelecionada.Item.ClasseProduto.IDClasseDeProduto, CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco.IDPVTabelaPreco);

            foreach (var faixa in faixas)
            {
                bool verificaFaixa = false;

                // A band matches when the discount percent, with null taken as 0, lies in
                // [Descontoinicial, Descontofinal] with both ends included.
                if (CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual.GetValueOrDefault() >= faixa.Descontoinicial && CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual.GetValueOrDefault() <= faixa.Descontofinal)
                {
                    verificaFaixa = true;
                }

                // A band of TipoFaixa 2 must also contain the quantity in [Volumeinicial,
                // Volumefinal]; a null quantity never matches. With discount 3, band 0–5 and
                // volume 10–50, quantity 60 fails and the next band is tried.
                if (verificaFaixa && faixa.TipoFaixa == 2) // Checa volume
                {
                    if (CotacaoBO.CotacaoSelecionada.Item.Quantidade >= faixa.Volumeinicial && CotacaoBO.CotacaoSelecionada.Item.Quantidade <= faixa.Volumefinal)
                    {
                        verificaFaixa = true;
                    }
                    else
                    {
                        verificaFaixa = false;
                    }
                }

                if (verificaFaixa)
                {
                    attComissao(faixa.Percomissao);
                    break;
                }
            }

        }

        private void ovTXT_ClasseProduto_Click(object sender, EventArgs e)
        {
            // Classes are listed for the current business group, and the selector title is the
            // class name set up in ProcessaNomenclaturas.
            listSelectorClasseProduto = new ClasseDeProdutoDAO(null, null).findClasseProdutoPorDescricao(MobileContext.Instance.getIdGrupoEmpresarial());
            abreSeletorPopup(CotacaoBO.Parametros.NomenclaturaClasseProduto, listSelectorClasseProduto, sender, (s1, e1) =>
            {
                // Choosing a class clears the product and the table and unit texts, then
                // recomputes the commission, so a product from another class does not stay on the
                // form.
                CotacaoBO.CotacaoSelecionada.Item.ClasseProduto = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = CotacaoBO.CotacaoSelecionada.Item.ClasseProduto.Descricao;
                CotacaoBO.CotacaoSelecionada.Item.Produto = null;
                ovTXT_Produto.Text = null;

                ovTXT_TabelaDePreco.Text = null;
                ovTXT_UnidadeMedidaVenda.Text = null;

                LimparValores();
                EncontraComissaoAgente(true);
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // The second callback sets the class to null and clears the same texts and values.
                CotacaoBO.CotacaoSelecionada.Item.ClasseProduto = null;
                ovTXT_Produto.Text = null;

                ovTXT_TabelaDePreco.Text = null;
                ovTXT_UnidadeMedidaVenda.Text = null;

                LimparValores();
                EncontraComissaoAgente(true);
            });

        }

        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            // Products are searched for the current user and branch; any exception is swallowed,
            // leaving an empty list in the selector.
            var listSelectorProduto = new List<Produto>();
            try
            {
                // busca os produtos
                ContainerBuscaProdutoParametro containerBuscaProdutoParametro = new ContainerBuscaProdutoParametro();
                // Builds the search input from the current user and branch ids in Contexto.
                containerBuscaProdutoParametro.IDUsuario = Contexto.Instance.IDUsuario;
                containerBuscaProdutoParametro.IDFilial = Contexto.Instance.IDFilial;
                listSelectorProduto = new CRM.Regras.regras.BuscaProdutoBO(null, null).BuscaProduto(containerBuscaProdutoParametro, true);
            }
            catch
            {
            }

            abreSeletorPopup(Resource.String.buscar_produtos, listSelectorProduto, sender, (s1, e1) =>
            {
                // A chosen product without a class on the item creates one from the product, with
                // id -1 when the product has no class id.
                CotacaoBO.CotacaoSelecionada.Item.Produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = CotacaoBO.CotacaoSelecionada.Item.Produto.Descricao;
                if (CotacaoBO.CotacaoSelecionada.Item.ClasseProduto == null)
                {
                    CotacaoBO.CotacaoSelecionada.Item.ClasseProduto = new ClasseDeProduto()
                    {
                        IDClasseDeProduto = CotacaoBO.CotacaoSelecionada.Item.Produto.IDClasseDeProduto ?? -1,
                        Descricao = CotacaoBO.CotacaoSelecionada.Item.Produto.Descricao_ClasseDeProduto,
                    };
                }

                // The quantity is prefilled with the product's QuantidadeFracao, or left empty;
                // ConvertProdutoToItem then reads this text, so a fraction of 25 gives quantity 25
                // and no fraction gives 1.
                naoProcessarEventos = true;
                ovTXT_ClasseProduto.Text = CotacaoBO.CotacaoSelecionada.Item.Produto.Descricao_ClasseDeProduto;
                ovTXT_Quantidade.Text = CotacaoBO.CotacaoSelecionada.Item.Produto.QuantidadeFracao.HasValue ? CotacaoBO.CotacaoSelecionada.Item.Produto.QuantidadeFracao.Value.ToMilhar() : "";
                naoProcessarEventos = false;

                // Without a price table, commission and freight are not computed for this product.
                if (!ProcuraTabelaPreco())
                    return;


                // The commission is recomputed against the new table, and the item's commission is
                // set to the maximum found.
                EncontraComissaoAgente(true);

                // Executa frete apos ter CI
                TabelaPrecoFreteBO tabelaPrecoFreteBO = new TabelaPrecoFreteBO();
                // Freight is computed only when the price table has freight tables in force, and
                // only the first one is used.
                List<TabelaPrecoFrete> tabelaPrecoFretes = tabelaPrecoFreteBO.GetVigentesByTabelaPreco(CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco.IDPVTabelaPreco);
                if (tabelaPrecoFretes.Count > 0)
                {
                    try
                    {
                        // Delivery date, billing city, branch and delivery location come from the
                        // quote header, not the item; any missing value throws inside the try and
                        // is ignored, leaving the freight field as it was.
                        var resultadoCalcFrete = new CalculaFreteBO().CalculaFrete(new ContainerCalculaFrete
                        {
                            ListContainerItemCalculaFrete = new List<ContainerCalculaFreteItens>
                           {
                               new ContainerCalculaFreteItens
                               {
                                    // Dados de Cotação
                                    DataEntrega = CotacaoBO.CotacaoSelecionada.DataEntrega.Value,
                                    IDCidadeLocalFaturamento = CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega.IDCidade,
                                    IDFilial = CotacaoBO.CotacaoSelecionada.CentroDistribuicao.IDFilial,
                                    IDLocalEntrega = CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega.IDLocal,

                                    // Dados de Item
                                    IDProduto = CotacaoBO.CotacaoSelecionada.Item.Produto.IDProduto,
                                    IDTabelaPrecoFrete = tabelaPrecoFretes.FirstOrDefault().IDTabelaPrecoFrete,
                                    ModalidadeDeCobrancaFrete = PVFreteModalidade.Peso, // só vai entrar na primeira tabela de preco encontrada
                                    QuantidadeItem = CotacaoBO.CotacaoSelecionada.Item.Quantidade.Value,
                                    PesoEmQuilos = CotacaoBO.CotacaoSelecionada.Item.Produto.Peso,
                                    ValorTotalItem = CotacaoBO.CotacaoSelecionada.Item.TotalValor,
                                    TipoFreteItem = TabelaPrecoTipoFrete.Tonelada
                               }
                           }
                        });

                        // The computed freight of the single item sent is shown in the
                        // table-freight field; it is not stored on the item here.
                        decimal valorFreteItemCalculado = resultadoCalcFrete.ListContainerItemCalculaFrete.FirstOrDefault().ValorFreteItemCalculado;
                        ovTXT_ValorUnitarioFreteTabela.Text = valorFreteItemCalculado.ToMoeda();
                    }
                    catch (Exception)
                    {
                    }
                }
            }, () => DBNull.Value);
        }

        private void ovTXT_LocalFaturamentoEntrega_Click(object sender, EventArgs e)
        {
            var localDAO = new LocalDAO(null, null);

            // Only the partner's locations flagged FaturamentoEntrega are offered.
            locaisFaturamentoEntrega = localDAO
                .findLocaisPorParceiroSemRestricao(CotacaoBO.CotacaoSelecionada.Parceiro.IDParceiro)
                .Where(w => w.FaturamentoEntrega == true).ToList();
            abreSeletorPopup(Resource.String.buscar_local, locaisFaturamentoEntrega, sender, (s1, e1) =>
            {
                var local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                // Restriction is read from the DAO at selection time rather than taken from the
                // listed location.
                local.Restrito = localDAO.IsLocalRestrito(local.IDLocal) ? 1 : 0;

                if (local.Restrito == 1)
                {
                    // A restricted location is refused when the quote already has items not marked
                    // Delete and its own location is not restricted; otherwise it is accepted with
                    // a notice.
                    if (CotacaoBO.DBCotacaoItens.Where(w => w.TipoRegistro != CRM.Entidades.entidades.CotacaoItem.EnumTipoRegistro.Delete).Count() > 0)
                    {
                        // Se item for restrito, precisa de uma cotação só pra ele...
                        if ((CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega?.Restrito ?? 0) == 0)
                        {
                            DCUtils.MostraMensagem("", "O Local selecionado é restrito e necessita ter uma cotação própria!");
                            return;
                        }

                    }
                    DCUtils.MostraMensagem("", "O Local selecionado é restrito!");
                }

                // The first location chosen also becomes the quote header's location; later
                // choices change only the item.
                if (CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega == null)
                {
                    CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega = local;
                }
                CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega = local;
                ovLBL_Info.Visibility = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega?.Restrito == 1 ? ViewStates.Visible : ViewStates.Invisible;
                ovTXT_LocalFaturamentoEntrega.Text = CotacaoBO.CotacaoSelecionada.Item.LocalFaturamentoEntrega.Descricao;

                // A new location can change the price table, so prices are looked up again and the
                // result is ignored.
                ProcuraTabelaPreco();
            }, () => DBNull.Value);
        }

        private async void ovTXT_Embalagem_Click(object sender, EventArgs e)
        {
            // Packaging active and linked to branches is loaded with DroidUtils.ExecuteTask and
            // awaited, so the selector opens only after the list arrives.
            var list = await DroidUtils.ExecuteTask(() => new EmbalagemDAO(null, null).GetEmbalagensAtivasEVinculadasAFiliais());
            abreSeletorPopup(Resource.String.buscar_embalagem, list, sender, (s1, e1) =>
            {
                // The chosen packaging is set on the item, and its packaging discount is
                // recomputed.
                AtualizaEmbalagemItem(ObjectTypeHelper.Cast<Embalagem>(e1.Parent.GetItemAtPosition(e1.Position)));
                ovTXT_Embalagem.Text = CotacaoBO.CotacaoSelecionada.Item.Embalagem.Descricao;

            }, () => DBNull.Value, null, (s2, e2) =>
            {
                // Clearing the packaging clears it on the item.
                AtualizaEmbalagemItem(null);
            });
        }

        /// <summary>
        /// Stores the packaging and recomputes EmbalagemValor with the same formula as
        /// ConvertProdutoToItem, then redraws; Desconto 0.05 with factor 1 gives 50, and quantity
        /// 10 then shows 500 in the packaging field.
        /// </summary>
        private void AtualizaEmbalagemItem(Embalagem embalagem)
        {
            CotacaoBO.CotacaoSelecionada.Item.Embalagem = embalagem;
            CotacaoBO.CotacaoSelecionada.Item.EmbalagemValor = embalagem?.Desconto * (1000 * CotacaoBO.CotacaoSelecionada.Item.FatorConversaoParaKG).GetValueOrDefault();
            PreencheTela();
        }

        /// <summary>
        /// Reads and writes the item's branch, so the text shown after a selection is the chosen
        /// branch.
        /// </summary>
        private Filial filialDistribuicaoItem
        {
            get
            {
                return CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao;
            }
            set
            {
                CotacaoBO.CotacaoSelecionada.Item.CentroDistribuicao = value;
                selecionaFilialDistribuicao();
            }
        }

        /// <summary>
        /// The field is cleared first, so a null branch leaves it empty.
        /// </summary>
        private void selecionaFilialDistribuicao()
        {
            ovTXT_CentroDistribuicao.Text = null;

            if (filialDistribuicaoItem != null)
            {
                ovTXT_CentroDistribuicao.Text = filialDistribuicaoItem.Descricao;
            }
        }

        private void OvTXT_CentroDistribuicao_Click(object sender, EventArgs e)
        {
            // Offers the distribution branches assigned to the user.
            centrosDistribuicao = new UsuarioFilialDAO(null, null).FiliaisDistribuicaoDoUsuario();

            abreSeletorPopup(Resource.String.buscar_usuario_filial, centrosDistribuicao, sender, (s1, e1) =>
            {
                UsuarioFilial usuarioFilial = ObjectTypeHelper.Cast<UsuarioFilial>(e1.Parent.GetItemAtPosition(e1.Position));
                // A new Filial is built from the chosen UsuarioFilial; assigning it through the
                // property also updates the field text.
                filialDistribuicaoItem = new Filial()
                {
                    IDFilial = usuarioFilial.idFilial,
                    Descricao = usuarioFilial.descricao,
                    LocalEntidade = new Local() { Descricao = usuarioFilial.descricao },
                };

                // A new center can change the price table, so prices are looked up again.
                ProcuraTabelaPreco();
            }, () => DBNull.Value);
        }

        /// <summary>
        /// Text of the quantity field when it gained focus; static, so it is shared by all
        /// instances.
        /// </summary>
        private static string valorAtualQuantidade { get; set; }

        /// <summary>
        /// Uses the same formatting rules as AjustaUnidadeMedidaQuantidade; both quantity buttons
        /// pass fator 1 as the fraction.
        /// </summary>
        private string ajustaUnidadeMedidaQuantidade(decimal quantidade, decimal? quantFracao)
        {
            if (!quantFracao.HasValue)
            {
                return quantidade.ToNumero();
            }

            if (quantFracao.Value.IsInt())
            {
                return quantidade.ToMilhar(); // exige inteiro
            }
            else
            {
                return quantidade.ToNumero(); // decimais 
            }
        }

        /// <summary>
        /// Only Formula items respond: the parsed quantity, with empty counting as 0, goes up by 1,
        /// is written back with the flag raised and recalculated as "qtde"; for an Item the click
        /// has no effect.
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            int fator = 1;
            if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula)
            {
                naoProcessarEventos = true;
                ovTXT_Quantidade.Text = ajustaUnidadeMedidaQuantidade(GetDecimal(ovTXT_Quantidade.Text) + 1, fator); // add 1
                CalculaValores("qtde");
                naoProcessarEventos = false;
                return;
            }
        }

        /// <summary>
        /// Compares the text on blur with the text saved on focus and recalculates only on change,
        /// with the flag raised. Freight is then refreshed on both focus gain and loss whenever the
        /// item has a price table.
        /// </summary>
        private void OvTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            {
                return;
            }

            string valorNovoQuantidade = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtualQuantidade = valorNovoQuantidade;
            }
            else
            {
                if (!valorAtualQuantidade.Equals(valorNovoQuantidade))
                {
                    naoProcessarEventos = true;
                    CalculaValores("qtde");
                    naoProcessarEventos = false;
                }

            }

            // Without a table there is no freight table to look up, so the handler stops.
            if (CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco == null)
            {
                return;
            }

            // consulta frete apos atualizar qtde
            var tabelaPrecoFreteBO = new TabelaPrecoFreteBO();
            // Freight uses the first freight table in force for the item's price table.
            var tabelaPrecoFretes = tabelaPrecoFreteBO.GetVigentesByTabelaPreco(CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco.IDPVTabelaPreco);
            if (tabelaPrecoFretes.Count > 0)
            {
                try
                {
                    // Weight sent is the product weight times the quantity, for example 25 kg × 40
                    // = 1000; a null quantity or header value throws inside the try and the
                    // freight field keeps its text.
                    var resultadoCalcFrete = new CalculaFreteBO().CalculaFrete(new ContainerCalculaFrete
                    {
                        ListContainerItemCalculaFrete = new List<ContainerCalculaFreteItens>
                           {
                               new ContainerCalculaFreteItens
                               {
                                    // Dados de Cotação
                                    DataEntrega = CotacaoBO.CotacaoSelecionada.DataEntrega.Value,
                                    IDCidadeLocalFaturamento = CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega.IDCidade,
                                    IDFilial = CotacaoBO.CotacaoSelecionada.CentroDistribuicao.IDFilial,
                                    IDLocalEntrega = CotacaoBO.CotacaoSelecionada.LocalFaturamentoEntrega.IDLocal,

                                    // Dados de Item
                                    IDProduto = CotacaoBO.CotacaoSelecionada.Item.Produto.IDProduto,
                                    IDTabelaPrecoFrete = tabelaPrecoFretes.FirstOrDefault().IDTabelaPrecoFrete,
                                    ModalidadeDeCobrancaFrete = PVFreteModalidade.Peso, // só vai entrar na primeira tabela de preco encontrada
                                    QuantidadeItem = CotacaoBO.CotacaoSelecionada.Item.Quantidade.Value,
                                    PesoEmQuilos = CotacaoBO.CotacaoSelecionada.Item.Produto.Peso * CotacaoBO.CotacaoSelecionada.Item.Quantidade.Value,
                                    ValorTotalItem = CotacaoBO.CotacaoSelecionada.Item.TotalValor,
                                    TipoFreteItem = TabelaPrecoTipoFrete.Tonelada
                               }
                           }
                    });

                    // Only the first result item is read, matching the single item sent; the value
                    // is shown but not stored on the item.
                    decimal valorFreteItemCalculado = resultadoCalcFrete.ListContainerItemCalculaFrete.FirstOrDefault().ValorFreteItemCalculado;
                    ovTXT_ValorUnitarioFreteTabela.Text = valorFreteItemCalculado.ToMoeda();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Only Formula items respond: the quantity goes down by 1 but not below zero, so "0" gives
        /// -1, floored to 0, then it is recalculated as "qtde".
        /// </summary>
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            int fator = 1;
            if (CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula)
            {
                naoProcessarEventos = true;
                var quantidade = GetDecimal(ovTXT_Quantidade.Text) - 1;
                ovTXT_Quantidade.Text = ajustaUnidadeMedidaQuantidade(quantidade < 0 ? decimal.Zero : quantidade, fator); // Sub 1
                CalculaValores("qtde");
                naoProcessarEventos = false;
                return;
            }
        }

        /// <summary>
        /// Text of the percent discount field when it gained focus; static, so it is shared by all
        /// instances.
        /// </summary>
        private static string valorAtualDescontoPerc { get; set; }

        /// <summary>
        /// Recalculates as "percDesconto" only when the text on blur differs from the text on
        /// focus.
        /// </summary>
        private void OvTXT_PercentualDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            {
                return;
            }

            string valorNovoDescontoPerc = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtualDescontoPerc = valorNovoDescontoPerc;
            }
            else
            {
                if (!valorAtualDescontoPerc.Equals(valorNovoDescontoPerc))
                {
                    CalculaValores("percDesconto");
                }
            }
        }

        /// <summary>
        /// Text of the discount value field when it gained focus; static, so it is shared by all
        /// instances.
        /// </summary>
        private static string valorAtualDescontoValor { get; set; }

        /// <summary>
        /// Recalculates as "valorDesconto" only when the text on blur differs from the text on
        /// focus.
        /// </summary>
        private void OvTXT_ValorDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            {
                return;
            }

            string valorNovoDescontoValor = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtualDescontoValor = valorNovoDescontoValor;
            }
            else
            {
                if (!valorAtualDescontoValor.Equals(valorNovoDescontoValor))
                {
                    CalculaValores("valorDesconto");
                }
            }
        }

        /// <summary>
        /// Text of the target price field when it gained focus; static, so it is shared by all
        /// instances.
        /// </summary>
        private static string valorAtualPrecoAlvo { get; set; }

        /// <summary>
        /// Recalculates as "precoAlvo" only when the text on blur differs from the text on focus.
        /// </summary>
        private void OvTXT_ValorPrecoAlvo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            {
                return;
            }

            string valorNovoPrecoAlvo = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtualPrecoAlvo = valorNovoPrecoAlvo;
            }
            else
            {
                if (!valorAtualPrecoAlvo.Equals(valorNovoPrecoAlvo))
                {
                    CalculaValores("precoAlvo");
                }
            }
        }

        /// <summary>
        /// Text of the target discount field when it gained focus; static, so it is shared by all
        /// instances.
        /// </summary>
        private static string valorAtualDescontoAlvo { get; set; }

        /// <summary>
        /// Recalculates as "descontoAlvo" only when the text on blur differs from the text on
        /// focus.
        /// </summary>
        private void OvTXT_PercentualDescontoAlvo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            {
                return;
            }

            string valorNovoDescontoAlvo = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtualDescontoAlvo = valorNovoDescontoAlvo;
            }
            else
            {
                if (!valorAtualDescontoAlvo.Equals(valorNovoDescontoAlvo))
                {
                    CalculaValores("descontoAlvo");
                }
            }
        }

        /// <summary>
        /// Text of the negotiated freight field when it gained focus; static, so it is shared by
        /// all instances.
        /// </summary>
        private static string valorfreteNegociado { get; set; }

        /// <summary>
        /// Recalculates as "freteNegociado" only when the text on blur differs from the text on
        /// focus.
        /// </summary>
        private void OvTXT_ValorUnitarioFreteNegociado_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            {
                return;
            }

            string valorNovoDescontoAlvo = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorfreteNegociado = valorNovoDescontoAlvo;
            }
            else
            {
                if (!valorfreteNegociado.Equals(valorNovoDescontoAlvo))
                {
                    CalculaValores("freteNegociado");
                }
            }
        }
        /// <summary>
        /// Reads the field named by campo into the item, derives its related values and checks the
        /// result. A rejected value restores the previous item values, adds a message to
        /// RegraGeral.mensagensValidacao and returns without redrawing. Otherwise the form is
        /// redrawn when preencheTela is true.
        /// </summary>
        private void CalculaValores(string campo, bool preencheTela = true)
        {
            // Used only by the "precoAlvo" case, as the 100 in 100 − percent.
            int fator = 100;

            if (ConfiguracaoMonetaria == null)
            {
                SetConfigMonetaria();
            }

            // Holds the previous value of whichever field is being changed, so a rejected edit can
            // be undone; despite its name it is not always a total.
            decimal? valorTotalOld = 0;
            decimal? valorDescontoOld;
            // The minimum is 0 for a Formula or when there is no table, so those items always pass
            // the minimum checks below.
            decimal? valorMinimo = CotacaoBO.CotacaoSelecionada.Item.TipoItem == CRM.Entidades.entidades.CotacaoItem.EnumTipoItem.Formula ? 0 : (CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco != null ? CotacaoBO.CotacaoSelecionada.Item.TabelaDePreco.PrecoMinimo : 0);
            // The rejection message is built once with the currency symbol and the minimum in the
            // currency's decimal digits.
            string mensagem = string.Format("O valor informado está abaixo do valor mínimo permitido na tabela de preço: {0} {1}.", ConfiguracaoMonetaria.CurrencySymbol, valorMinimo.GetValueOrDefault().ToNumero(ConfiguracaoMonetaria.CurrencyDecimalDigits));
            switch (campo)
            {
                case "qtde":
                    // A total below the minimum puts the old quantity back and recomputes the
                    // commission; a null TotalValor compares as false and passes.
                    valorTotalOld = CotacaoBO.CotacaoSelecionada.Item.Quantidade;
                    CotacaoBO.CotacaoSelecionada.Item.Quantidade = GetDecimal(ovTXT_Quantidade.Text);
                    if (CotacaoBO.CotacaoSelecionada.Item.TotalValor < valorMinimo)
                    {
                        RegraGeral.mensagensValidacao.Add(mensagem);
                        CotacaoBO.CotacaoSelecionada.Item.Quantidade = valorTotalOld;
                        EncontraComissaoAgente(true);
                        return;
                    }
                    // With a discount percent present, the nested call without redraw recomputes
                    // DescontoValor from the fields and, through EncontraComissaoAgente, matches
                    // the commission bands against the new quantity.
                    if (CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual != null)
                    {
                        CalculaValores("percDesconto", false);
                    }
                    break;

                case "percDesconto":
                    valorTotalOld = CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual;
                    valorDescontoOld = CotacaoBO.CotacaoSelecionada.Item.DescontoValor;

                    CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual = GetDecimal(ovTXT_PercentualDesconto.Text);
                    // The unit discount is the table price times the percent: table price 200.00
                    // with 5 gives 200 × 0.05 = 10.00.
                    var perc = CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual / 100M;
                    CotacaoBO.CotacaoSelecionada.Item.DescontoValor = GetDecimal(ovTXT_ValorTabela.Text, true) * perc;

                    // A total below the minimum restores both percent and value; the commission is
                    // recomputed whether or not the change is kept.
                    if (CotacaoBO.CotacaoSelecionada.Item.TotalValor < valorMinimo)
                    {
                        RegraGeral.mensagensValidacao.Add(mensagem);
                        CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual = valorTotalOld;
                        CotacaoBO.CotacaoSelecionada.Item.DescontoValor = valorDescontoOld;
                        EncontraComissaoAgente(true);
                        return;
                    }
                    EncontraComissaoAgente(true);
                    break;

                case "valorDesconto":
                    valorTotalOld = CotacaoBO.CotacaoSelecionada.Item.DescontoValor;
                    // The field holds the line total of the discount, as PreencheTela shows
                    // DescontoValorTotal there; it is divided by the quantity, with null or below
                    // 1 counted as 1, to get the per-unit value: 100.00 over 4 units gives 25.00.
                    decimal valorDesconto = GetDecimal(ovTXT_ValorDesconto.Text);
                    CotacaoBO.CotacaoSelecionada.Item.DescontoValor = valorDesconto / Math.Max(CotacaoBO.CotacaoSelecionada.Item.Quantidade ?? 1, 1);

                    if (CotacaoBO.CotacaoSelecionada.Item.TotalValor < valorMinimo)
                    {
                        RegraGeral.mensagensValidacao.Add(mensagem);
                        CotacaoBO.CotacaoSelecionada.Item.DescontoValor = valorTotalOld;
                        return;
                    }

                    GetDecimal(ovTXT_ValorTabela.Text, true);
                    // Percent = unit discount × 100 / table price: 25 × 100 / 500 = 5. A null
                    // table price gives null, and a table price of zero makes the division throw
                    // DivideByZeroException.
                    decimal? result = CotacaoBO.CotacaoSelecionada.Item.DescontoValor * 100;
                    CotacaoBO.CotacaoSelecionada.Item.DescontoPercentual = result / CotacaoBO.CotacaoSelecionada.Item.ValorTabela;
                    break;

                case "descontoAlvo":
                    valorTotalOld = CotacaoBO.CotacaoSelecionada.Item.AlvoDesconto;
                    valorDescontoOld = CotacaoBO.CotacaoSelecionada.Item.AlvoValor;

                    // AlvoValor = total without discount × percent / 100: 1000.00 with 10 gives
                    // 100.00.
                    CotacaoBO.CotacaoSelecionada.Item.AlvoDesconto = GetDecimal(ovTXT_PercentualDescontoAlvo.Text);
                    var percDescontoAlvo = CotacaoBO.CotacaoSelecionada.Item.AlvoDesconto / 100M;
                    CotacaoBO.CotacaoSelecionada.Item.AlvoValor = GetDecimal(ovTXT_TotalSemDesconto.Text, true) * percDescontoAlvo;

                    // This fails only when the percent exceeds 100 for a positive total: 120 on
                    // 1000.00 gives 1200 > 1000, so both target fields return to their old values.
                    if (CotacaoBO.CotacaoSelecionada.Item.AlvoValor > GetDecimal(ovTXT_TotalSemDesconto.Text, true))
                    {
                        RegraGeral.mensagensValidacao.Add("O Preço Alvo não pode ultrapassar o preço do produto!");
                        CotacaoBO.CotacaoSelecionada.Item.AlvoDesconto = valorTotalOld;
                        CotacaoBO.CotacaoSelecionada.Item.AlvoValor = valorDescontoOld;
                        return;
                    }
                    break;

                case "precoAlvo":
                    // result is reused here as the line price, quantity × table price.
                    result = CotacaoBO.CotacaoSelecionada.Item.Quantidade * CotacaoBO.CotacaoSelecionada.Item.ValorTabela;
                    var precoAlvoValue = GetDecimal(ovTXT_ValorPrecoAlvo.Text);
                    // A typed target above the line price is rejected and nothing on the item
                    // changes.
                    if (precoAlvoValue > result)
                    {
                        RegraGeral.mensagensValidacao.Add("O Preço Alvo não pode ultrapassar o preço do produto!");
                        return;
                    }

                    CotacaoBO.CotacaoSelecionada.Item.AlvoValor = GetDecimal(ovTXT_ValorPrecoAlvo.Text);
                    // The target discount is 100 minus the target's share of the line price: a
                    // target of 900 on 1000 gives 100 − 90 = 10.
                    CotacaoBO.CotacaoSelecionada.Item.AlvoDesconto = fator - (CotacaoBO.CotacaoSelecionada.Item.AlvoValor.Value / result * 100);
                    break;

                case "freteNegociado":
                    // The negotiated freight is typed as the line total that PreencheTela shows,
                    // and is stored per unit.
                    var quantidadeFrete = CotacaoBO.CotacaoSelecionada.Item.Quantidade.GetValueOrDefault();
                    // Dividing by quantity gives the per-unit value: a total of 300 over 20 units
                    // stores 15; with quantity 0 the typed total is stored as it is.
                    var freteNegociadoTotal = GetDecimal(ovTXT_ValorUnitarioFreteNegociado.Text);
                    CotacaoBO.CotacaoSelecionada.Item.FreteUnitarioNegociadoValor = quantidadeFrete > 0 ? freteNegociadoTotal / quantidadeFrete : freteNegociadoTotal;
                    break;
            }

            // The nested "percDesconto" call from "qtde" passes false, so the form is redrawn
            // once, by the outer call.
            if (preencheTela)
            {
                PreencheTela();
            }
        }

        private async void OvTXT_Embalagem_Click(object sender, EventArgs e)
        {

        }

        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {

        }

        private async void OvTXT_Agente_Click(object sender, EventArgs e)
        {
            // The agent list is loaded again on each click.
            listSeletorAgentes = new AgenteDAO(null, null).findAgentesAsync();

            abreSeletorPopup(Resource.String.buscar_agente, listSeletorAgentes, sender, (s1, e1) =>
            {
                // Choosing an agent recomputes the commission maximum and sets the item's
                // commission to it.
                CotacaoBO.CotacaoSelecionada.Item.Agente = ObjectTypeHelper.Cast<Agente>(e1.Parent.GetItemAtPosition(e1.Position));
                (sender as TextView).Text = CotacaoBO.CotacaoSelecionada.Item.Agente.Nome;
                EncontraComissaoAgente(true);
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // The second callback removes the agent and blanks the commission field text.
                CotacaoBO.CotacaoSelecionada.Item.Agente = null;
                ovTXT_ComissaoAgente.Text = "";
            });

        }

        /// <summary>
        /// Text of the commission field when it gained focus; static, so it is shared by all
        /// instances, and EncontraComissaoAgente resets it to "" when it sets a new commission.
        /// </summary>
        private static string valorAtualComissaoAgente { get; set; }

        /// <summary>
        /// Unlike the price fields, this handler does not check naoProcessarEventos. On blur an
        /// unchanged text is ignored, a value above ComissaoAgente puts the previous text back with
        /// a message, and any other value is stored on the item: with a maximum of 2.5, typing 3 is
        /// undone.
        /// </summary>
        private void OvTXT_ComissaoAgente_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            string value = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtualComissaoAgente = value;
            }
            else
            {
                if (valorAtualComissaoAgente.Equals(value))
                    return;

                if (GetDecimal(value) > this.ComissaoAgente)
                {
                    ovTXT_ComissaoAgente.Text = valorAtualComissaoAgente;
                    DCUtils.MostraMensagem("", string.Format("A comissao do Agente não pode ser maior que {0}!", this.ComissaoAgente));
                    return;
                }
                else
                {
                    CotacaoBO.CotacaoSelecionada.Item.AgenteComissao = GetDecimal(value);
                }
            }
        }

        /// <summary>
        /// Stores the note only when focus leaves the field; an empty field is stored as a single
        /// space.
        /// </summary>
        private void OvTXT_Observacao_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            CotacaoBO.CotacaoSelecionada.Item.Observacao = ((EditText)sender)?.Text == "" ? " " : ((EditText)sender)?.Text;
        }
    }
}
