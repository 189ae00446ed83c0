/*
 * Edits one ItemPlanoDeInsumoParceiro. The item being edited is held in the static
 * RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro, and its parent plan and adjustment
 * rate live in RegraPlanoDeInsumoParceiro. OnCreate picks that working item, either from the
 * parent plan's in-memory list or as a new one, and then fills the screen. Numeric fields are
 * parsed when they lose focus and date fields on each text change. Each edit writes into the item,
 * calls calculaValores or calculaValoresReverso, and redraws only the amounts. The product and
 * billing-branch pickers store their choices in fields that associaValoresCampos copies into the
 * item before Salvar persists it. preenchendoTela keeps the screen's own writes from re-entering
 * the date handlers.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using ClasseDeProduto = CRM.Entidades.entidades.ClasseDeProduto;
using Produto = CRM.Entidades.entidades.Produto;
using ConfiguradorPlanoDeInsumos = CRM.Entidades.entidades.ConfiguradorPlanoDeInsumos;

namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>
    /// The activity handles locale, screen-size and orientation changes itself, so rotating the
    /// device does not rerun OnCreate. A rerun would rebuild the working item from the plan list or
    /// as a new item and discard values typed so far.
    /// </summary>
    [Activity(Label = "ItemPlanoDeInsumoParceiroActivity", ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ItemPlanoDeInsumoParceiroActivity : CRMActivity
    {
        /// <summary>
        /// Read once, when the activity is constructed, from RegraAtendimento.atendimento. OnCreate
        /// passes its negation to PrepareValidation. When it is false, OnBackPressed leaves without
        /// offering to save, and OnActivityResult skips the validation rebuild.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Every view property calls FindViewById on each access instead of caching the view. None
        /// of them can be used before SetContentView runs in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTablelayout); } }
        private CustomFormEditText ovTXT_Produto { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto); } }
        private CustomFormEditText ovTXT_DataBase { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataBase); } }
        private EditText ovTXT_ValorUnitarioTabela { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorUnitarioTabela); } }
        private CustomFormEditText ovTXT_PercentualDescontoComercial { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualDescontoComercial); } }
        private EditText ovTXT_ValorDescontoComercial { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorDescontoComercial); } }
        private EditText ovTXT_ValorUnitarioPraticado { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorUnitarioPraticado); } }
        private CustomFormEditText ovTXT_Quantidade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade); } }
        private EditText ovTXT_ValorTotalAdquirido { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorTotalAdquirido); } }
        private EditText ovTXT_PercentualCorrecao { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualCorrecao); } }
        private EditText ovTXT_ValorCorrecao { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorCorrecao); } }
        private EditText ovTXT_PercentualAntecipacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_PercentualAntecipacao); } }
        private EditText ovTXT_ValorAntecipacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorAntecipacao); } }
        private EditText ovTXT_ValorUnitarioCalculado { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorUnitarioCalculado); } }
        private EditText ovTXT_ValorTotalCalculado { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorTotalCalculado); } }
        private CustomFormEditText ovTXT_PercentualPontualidade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualPontualidade); } }
        private EditText ovTXT_ValorPontualidade { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorPontualidade); } }
        private CustomFormEditText ovTXT_PercentualBonus { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualBonus); } }
        private CustomFormEditText ovTXT_DataPagamentoBonus { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataPagamentoBonus); } }
        private EditText ovTXT_ValorBonus { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorBonus); } }
        private CustomFormEditText ovTXT_PercentualPacote { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualPacote); } }
        private EditText ovTXT_ValorPacote { get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorPacote); } }
        private CustomFormEditText ovTXT_ValorUnitarioLiquido { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorUnitarioLiquido); } }
        private CustomFormEditText ovTXT_ValorTotalLiquido { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorTotalLiquido); } }
        private CustomFormEditText ovTXT_FilialDeFaturamento { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FilialDeFaturamento); } }
        private EditText ovTXT_Tipo { get { return FindViewById<EditText>(Resource.Id.ovTXT_Tipo); } }
        private EditText ovTXT_Situacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Situacao); } }
        private EditText ovTXT_DataInclusao { get { return FindViewById<EditText>(Resource.Id.ovTXT_DataInclusao); } }
        private EditText ovTXT_Lista { get { return FindViewById<EditText>(Resource.Id.ovTXT_Lista); } }
        private EditText ovTXT_Campanha { get { return FindViewById<EditText>(Resource.Id.ovTXT_Campanha); } }
        private CustomFormEditText ovTXT_DataPrimeiroVencimento { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataPrimeiroVencimento); } }
        private CustomFormEditText ovTXT_DataSegundoVencimento { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataSegundoVencimento); } }
        private EditText ovTXT_DataRecebimento { get { return FindViewById<EditText>(Resource.Id.ovTXT_DataRecebimento); } }
        private EditText ovTXT_ListaPlano { get { return FindViewById<EditText>(Resource.Id.ovTXT_ListaPlano); } }
        private CustomFormEditText ovTXT_DataDeEntrega { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataDeEntrega); } }
        /// <summary>
        /// Both formatters use the default currency's decimal places. This one is read only for its
        /// CurrencySymbol.
        /// </summary>
        private NumberFormatInfo formatacaoPedidoComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(casasDecimais: DCConfiguracoesMonetarias.GetMoedaPadrao());
        /// <summary>
        /// Built with usarPrefixoNumerico false. Every monetary amount in preencheTela is formatted
        /// with it, and its CurrencyDecimalDigits also sets the rounding of Quantidade.
        /// </summary>
        private NumberFormatInfo formatacaoPedidoSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(usarPrefixoNumerico: false, casasDecimais: DCConfiguracoesMonetarias.GetMoedaPadrao());
        
        private ItemListaDePrecoRepository itemListaDePrecoDAO = ItemListaDePrecoRepository.Instance;
        private FilialRepository filialDAO = FilialRepository.Instance;
        
        private static ItemPlanoDeInsumoParceiroRepository itemPlanoDeInsumoParceiroDAO = ItemPlanoDeInsumoParceiroRepository.Instance;
        private string nomenclaturaParceiro { get => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.atendimento_produtor)); }
        /// <summary>
        /// Trimmed symbol that OnCreate puts in place of the SIMBOLO_MONETARIO placeholder in form
        /// labels.
        /// </summary>
        private string simboloMonetario { get => formatacaoPedidoComPrefixo.CurrencySymbol.Trim(); }
        /// <summary>
        /// Price-list entry behind the product field. It is set by the product picker, by
        /// aceleraSeletorProduto when only one entry exists, or by inicializaSeletores from a
        /// stored item. Null blocks the branch picker and makes associaValoresCampos leave the
        /// product fields of the item as they are.
        /// </summary>
        private ItemListaDePreco itemListaDePrecoSelecionado { get; set; }
        /// <summary>
        /// Billing branch to be copied into the item by associaValoresCampos. The product picker
        /// resets it to null whenever a product is chosen or cleared.
        /// </summary>
        private Filial filialDeFaturamentoSelecionada { get; set; }
        /// <summary>
        /// Number of days added to today's date for the default delivery date. CarregaConfiguracoes
        /// sets it from DataEntregaPadrao, and it is 0 when no configuration row exists.
        /// </summary>
        private int CONFIG_DATADEENTREGA;
        /// <summary>
        /// When true, preencheTela never fills a default delivery date and the user must type one.
        /// </summary>
        private bool INFORMAR_DATA_DE_ENTREGA_MANUAL;

        /// <summary>
        /// True only while preencheTela runs. The first-due-date, bonus-date and delivery-date
        /// handlers return at once while it is set. Without it, writing those fields during a fill
        /// would reset taxa, recompute and refill the screen from inside the fill.
        /// </summary>
        private bool preenchendoTela;
        public ItemPlanoDeInsumoParceiroActivity() : base(Resource.String.itempln_parceiro_title, string.Empty, true) {}
        /// <summary>
        /// The order of steps matters. The layout and form elements must exist before labels and
        /// validation are prepared. The working item must be chosen before preencheTela reads it.
        /// The event handlers are attached last, so the text written by the first fill does not
        /// fire them.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, no layout is set and nothing below runs.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.widget_plano_de_insumo_parceiro);
            FormElements = el.ItensMenu(ovTL_Parent, true, true, true);

            // Any label containing the SIMBOLO_MONETARIO placeholder gets that text replaced by
            // the trimmed currency symbol.
            foreach (ItemForm item in FormElements)
            {
                if (item.Label.Text.Contains("SIMBOLO_MONETARIO"))
                    item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
            }

            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            // An IDItemPlanoDeInsumoParceiro extra means an existing item is being edited. The ID
            // is looked up only in the parent plan's in-memory ListItemPlanoDeInsumoParceiro and
            // never read from storage.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDItemPlanoDeInsumoParceiro")))
            {
                // The extra is converted with Convert.ToInt32, so text that is not an integer
                // throws here before the lookup.
                long IDItemPlanoDeInsumoParceiro = Convert.ToInt32(Intent.GetStringExtra("IDItemPlanoDeInsumoParceiro"));
                ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiroSelecionado = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Where(x => x.IDItemPlanoDeInsumoParceiro == IDItemPlanoDeInsumoParceiro).FirstOrDefault();

                // When no list entry has the ID, the user sees an error and editing continues on a
                // blank item tied to the parent plan. preencheTela then treats it as new and fills
                // defaults.
                if (itemPlanoDeInsumoParceiroSelecionado == null)
                {
                    DCUtils.MostraMensagem(string.Empty, "Ocorreu um erro inesperado ao recuperar os dados do Item do Plano de Insumo selecionado.");
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro = new ItemPlanoDeInsumoParceiro
                    {
                        IDPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro,
                    };
                }
                else
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro = DCUtils.CloneObject(itemPlanoDeInsumoParceiroSelecionado);
            }
            else
            {
                // No extra means a new item. Its only starting link is the parent plan ID, and
                // preencheTela's else branch fills the rest from the plan.
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro = new ItemPlanoDeInsumoParceiro
                {
                    IDPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro
                };
            }

            preencheTela();

            // The product and branch fields open pickers when clicked. The percentage, quantity
            // and net-value fields commit their text when they lose focus.
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            ovTXT_FilialDeFaturamento.Click += ovTXT_FilialDeFaturamento_Click;
            ovTXT_PercentualDescontoComercial.FocusChange += ovTXT_PercentualDescontoComercial_FocusChange;
            ovTXT_Quantidade.FocusChange += ovTXT_Quantidade_FocusChange;
            ovTXT_PercentualPontualidade.FocusChange += ovTXT_PercentualPontualidade_FocusChange;
            ovTXT_PercentualBonus.FocusChange += ovTXT_PercentualBonus_FocusChange;
            ovTXT_DataPagamentoBonus.TextChanged += ovTXT_DataPagamentoBonus_TextChanged;
            ovTXT_PercentualPacote.FocusChange += ovTXT_PercentualPacote_FocusChange;
            ovTXT_ValorUnitarioLiquido.FocusChange += ovTXT_ValorUnitarioLiquido_FocusChange;
            ovTXT_ValorTotalLiquido.FocusChange += ovTXT_ValorTotalLiquido_FocusChange;

            // The due dates and the delivery date commit on every keystroke. Text that does not
            // parse yet is handled by each handler in its own way.
            ovTXT_DataPrimeiroVencimento.TextChanged += ovTXT_DataPrimeiroVencimento_TextChanged;
            ovTXT_DataSegundoVencimento.TextChanged += ovTXT_DataSegundoVencimento_TextChanged;

            ovTXT_DataDeEntrega.TextChanged += ovTXT_DataDeEntrega_TextChanged;
        }
        /// <summary>
        /// Returns true, meaning the date must be typed by hand, if the product's class flag is
        /// set, or else the product's own flag, or else if no positive default day count is
        /// configured. For example, with both flags false and DataEntregaPadrao 0, the result is
        /// true. CONFIG_DATADEENTREGA must already be loaded, which CarregaConfiguracoes ensures by
        /// setting it first.
        /// </summary>
        private bool GetInformarDataEntregaManual(long IdProduto)
        {
            ClasseDeProduto classe = new ClasseDeProdutoBO().GetByProduto(IdProduto);
            if (classe?.InformarDataEntregaManual == true)
                return true;

            Produto produto = new ProdutoBO().Get(IdProduto);
            if (produto?.InformarDataEntregaManual == true)
                return true;

            if (CONFIG_DATADEENTREGA <= 0)
                return true;

            return false;
        }
        /// <summary>
        /// Product picker entries are loaded once, by aceleraSeletorProduto or on the first click,
        /// and reused for as long as the activity lives.
        /// </summary>
        private List<ItemListaDePreco> listSeletorProdutos;
        /// <summary>
        /// Branch picker entries are loaded once, on the first branch click or in
        /// aceleraSeletorFilial, and then reused.
        /// </summary>
        private List<Filial> listSeletorFiliais;
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.edit_option_menu, menu);
            // Save is shown only while RegraItemPlanoDeInsumoParceiro allows editing the item.
            menu.FindItem(Resource.Id.Save).SetVisible(RegraItemPlanoDeInsumoParceiro.permiteEditarItemPlanoDeInsumo());

            IMenuItem delete = menu.FindItem(Resource.Id.Delete);
            // Delete also requires that the working item's ID is already in the parent plan's
            // list. A new item that was never added to the plan therefore shows no Delete.
            delete.SetVisible
            (
                (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Any(x => x.IDItemPlanoDeInsumoParceiro == RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro) == true) && RegraItemPlanoDeInsumoParceiro.permiteEditarItemPlanoDeInsumo()
            );

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                //Salvar
                case Resource.Id.Save:
                    // The screen closes only when Salvar succeeds. On failure it stays open with
                    // the messages shown.
                    if (Salvar())
                        Finish();
                    break;
                //Excluir
                case Resource.Id.Delete:
                    {
                        // Deletion runs only after the user confirms. The true argument is passed
                        // on to excluir, and the screen closes only when excluir reports success.
                        // Declining leaves everything unchanged.
                        abreConfirmacao(Resource.String.dialog_confirmation, Resource.String.dialog_deseja_excluir_registro, (s1, e1) =>
                        {
                            if (RegraItemPlanoDeInsumoParceiro.excluir(RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro, true))
                            {
                                Finish();
                            }
                        }
                        , (s1, e1) =>
                        {
                            //nao faz nada                        
                        });
                    }
                    break;
            }

            // The base handler is called for every item, including Save and Delete after they are
            // handled.
            return base.OnOptionsItemSelected(item);
        }
        public override void OnBackPressed()
        {
            // When the item or the service record cannot be edited, there is nothing to save, so
            // the screen closes at once.
            if (!RegraItemPlanoDeInsumoParceiro.permiteEditarItemPlanoDeInsumo() || !permiteEditarAtendimentoRetroativo)
            {
                base.OnBackPressed();
                return;
            }

            // Copies the pickers into the item without validating, so alterouRegistro sees the
            // current selections even when the form has errors.
            associaValoresCampos(validar: false);

            if (!RegraItemPlanoDeInsumoParceiro.alterouRegistro())
            {
                base.OnBackPressed();
                return;
            }

            // Answering yes saves and closes only when saving succeeds, so a failed save keeps the
            // user on the screen. Answering no closes without saving.
            abreConfirmacao(Resource.String.dialog_confirmation, "Gostaria de Salvar este " + GetString(Resource.String.itempln_parceiro_title) + "?", (s, a) =>
            {
                if (Salvar())
                    base.OnBackPressed();
            }, (s, a) =>
            {
                base.OnBackPressed();
            });
        }
        /// <summary>
        /// Rebuilds both picker selections from the working item. A later associaValoresCampos then
        /// writes the same product, package, price list and branch back when the user picks nothing
        /// new.
        /// </summary>
        private void inicializaSeletores()
        {
            itemListaDePrecoSelecionado = new ItemListaDePreco
            {
                IDProduto = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto,
                Produto = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Produto,

                IDPacotePlanoDeInsumo = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDPacotePlanoDeInsumo,
                PacotePlanoDeInsumo = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PacotePlanoDeInsumo,

                IDListaDePreco = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDListaDePreco,
                ListaDePreco = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ListaDePreco,
                IDItemListaDePreco = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDItemListaDePreco,
            };
            filialDeFaturamentoSelecionada = new Filial
            {
                idFilial = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDFilialPrevisaoFaturamento,
                descricaoLocal = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.FilialPrevisaoFaturamento,
            };
        }
        /// <summary>
        /// Returns true without copying anything when the item cannot be edited. With validar, the
        /// form rules run first, then the payment-date rule, then the delivery-date rule, and the
        /// method stops at the first failure. With validar false, the pickers are only copied into
        /// the item.
        /// </summary>
        private bool associaValoresCampos(bool validar = true)
        {
            if (!RegraItemPlanoDeInsumoParceiro.permiteEditarItemPlanoDeInsumo())
                return true;

            if (validar && !fv.Validate(FormElements))
                return false;

            // Moving focus to the layout takes it off the field being typed in. That field's
            // FocusChange handler then parses its last text into the item before anything is
            // copied or checked.
            ovTL_Parent.RequestFocus();

            if (itemListaDePrecoSelecionado != null)
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto = itemListaDePrecoSelecionado.IDProduto;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Produto = itemListaDePrecoSelecionado.Produto;

                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDPacotePlanoDeInsumo = itemListaDePrecoSelecionado.IDPacotePlanoDeInsumo;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PacotePlanoDeInsumo = itemListaDePrecoSelecionado.PacotePlanoDeInsumo;

                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDListaDePreco = itemListaDePrecoSelecionado.IDListaDePreco;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ListaDePreco = itemListaDePrecoSelecionado.ListaDePreco;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDItemListaDePreco = itemListaDePrecoSelecionado.IDItemListaDePreco;
            }
            // The branch is copied only when one is selected. A null selection leaves the item's
            // existing branch in place.
            if (filialDeFaturamentoSelecionada != null)
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDFilialPrevisaoFaturamento = filialDeFaturamentoSelecionada.idFilial;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.FilialPrevisaoFaturamento = filialDeFaturamentoSelecionada.descricaoLocal;
            }

            if (validar && !RegraItemPlanoDeInsumoParceiro.validaDataPagamentoItensPlanoDeInsumoParceiro())
            {
                MostrarMensagens();
                return false;
            }

            if (validar)
            {
                // Checks the delivery date stored in the item, which the delivery-date handler or
                // preencheTela's default wrote.
                if (!ValidaDataEntrega(RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataDeEntrega.Value))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Runs the full validating copy, then SalvarOuAtualizar. Returns false and keeps the
        /// screen open on either failure, showing the rule messages when the save itself is
        /// refused.
        /// </summary>
        bool Salvar()
        {
            if (!associaValoresCampos(validar: true))
                return false;

            ovTL_Parent.RequestFocus();

            if (!RegraItemPlanoDeInsumoParceiro.SalvarOuAtualizar())
            {
                MostrarMensagens();
                return false;
            }

            return true;
        }
        /// <summary>
        /// On return from another activity, the validation and FormElements are rebuilt with
        /// different flags when editing is allowed. controlarComponentes then reapplies which
        /// fields are enabled.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (RegraItemPlanoDeInsumoParceiro.permiteEditarItemPlanoDeInsumo() && permiteEditarAtendimentoRetroativo)
            {
                fv.PrepareValidation(FormElements, false, true);
                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            }

            controlarComponentes();
        }
        /// <summary>
        /// Resets the static taxa to 1 and, when the text parses to a date, replaces it with the
        /// adjustment rate for the current package and that date. The product list query also uses
        /// taxa. Any exception clears DataPagamento. The finally block recomputes the item and
        /// redraws the amounts, whatever the text was.
        /// </summary>
        private void ovTXT_DataPrimeiroVencimento_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (preenchendoTela)
            {
                return;
            }

            try
            {
                DateTime? dataVencimento1 = ((EditText)sender).Text.ParseDateTime();

                RegraPlanoDeInsumoParceiro.taxa = 1;

                if (dataVencimento1.HasValue)
                    RegraPlanoDeInsumoParceiro.taxa = RegraPlanoDeInsumoParceiro.getTaxaAjuste(RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo, dataVencimento1.Value);

                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataPagamento = dataVencimento1;

                // Messages appear when the plan fails validation or the payment date fails the
                // check against the service date. The date stays stored either way.
                if (!RegraPlanoDeInsumoParceiro.validaPlanoDeInsumoParceiro() || !RegraPlanoDeInsumoParceiro.validaDataPagamentoDataAtendimento(dataVencimento1))
                {
                    MostrarMensagens();
                }
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataPagamento = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// Only text that parses to a date is stored, keeping only the date part. Partial or
        /// invalid text leaves the previous delivery date in the item. A date in the past is still
        /// stored after the warning, and Salvar rejects it later.
        /// </summary>
        private void ovTXT_DataDeEntrega_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (preenchendoTela)
                return;

            DateTime? dataDeEntrega = ((EditText)sender).Text.ParseDateTime();

            if (dataDeEntrega != null)
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataDeEntrega = dataDeEntrega.Value.Date;
                ValidaDataEntrega(dataDeEntrega.Value);
            }
        }

        /// <summary>
        /// Compares date parts only, so today is accepted at any time of day while yesterday is
        /// not. On failure it shows a message and moves focus to the delivery-date field.
        /// </summary>
        private bool ValidaDataEntrega(DateTime data)
        {
            if (data.Date < Contexto.Instance.DataHoraAtual.Date)
            {
                DCUtils.MostraMensagem("A Data de Entrega deve ser maior ou igual a Data Atual.");
                ovTXT_DataDeEntrega.RequestFocus();
                return false;

            }
            return true;
        }
        /// <summary>
        /// Stores whatever ParseDateTime returns, with no try block. Unlike the other date
        /// handlers, it has no preenchendoTela check, so it also runs when preencheTela writes this
        /// field.
        /// </summary>
        private void ovTXT_DataSegundoVencimento_TextChanged(object sender, TextChangedEventArgs e)
        {
            RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataSegundoPagamento = ((EditText)sender).Text.ParseDateTime();

            if (!RegraPlanoDeInsumoParceiro.validaPlanoDeInsumoParceiro())
            {
                MostrarMensagens();
            }
        }

        /// <summary>
        /// When the item cannot be edited, every control under the layout is disabled. Otherwise
        /// only the package percentage changes state here, following the parent plan's Pacote flag.
        /// </summary>
        private void controlarComponentes()
        {
            if (!RegraItemPlanoDeInsumoParceiro.permiteEditarItemPlanoDeInsumo())
            {
                el.SetEnableAll(ovTL_Parent, false);
            }
            else
            {
                ovTXT_PercentualPacote.Enabled = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Pacote;
            }
        }
        /// <summary>
        /// On the first click, the price-list entries for the plan's package, the current taxa and
        /// the plan's billing branch are loaded asynchronously. The EditText is passed along with
        /// that load, and later clicks reuse the cached list.
        /// </summary>
        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            if (listSeletorProdutos == null)
            {
                listSeletorProdutos = await DroidUtils.EditTextTask(async () =>
                {
                    return await itemListaDePrecoDAO.getItemListaDePrecoPorPacotePlanoDeInsumo(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPacotePlanoDeInsumo, RegraPlanoDeInsumoParceiro.taxa, RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento.Value);
                }, sender as EditText);
            }

            abreSeletorPopup(Resource.String.fechamento_safra_title, listSeletorProdutos, sender as View,
                evento: (s1, e1) =>
                {
                    itemListaDePrecoSelecionado = ObjectTypeHelper.Cast<ItemListaDePreco>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((TextView)sender).Text = itemListaDePrecoSelecionado.Produto;
                    ((TextView)sender).Enabled = false;

                    // Choosing a product discards the previous branch. The entry's own billing
                    // branch is used when it has one; otherwise aceleraSeletorFilial picks the
                    // only available branch, if exactly one exists.
                    filialDeFaturamentoSelecionada = null;
                    if (itemListaDePrecoSelecionado.IDFilialPrevisaoFaturamento != null)
                        filialDeFaturamentoSelecionada = filialDAO.GetPorID(itemListaDePrecoSelecionado.IDFilialPrevisaoFaturamento.Value);
                    else
                        aceleraSeletorFilial();

                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDListaDePreco = itemListaDePrecoSelecionado.IDListaDePreco;
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ListaDePreco = itemListaDePrecoSelecionado.ListaDePreco;
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDItemListaDePreco = itemListaDePrecoSelecionado.IDItemListaDePreco;
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioTabela = itemListaDePrecoSelecionado.Valor;
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto = itemListaDePrecoSelecionado.IDProduto;

                    // After the recompute, the screen is refilled in full. For an item not yet in
                    // the plan list, that refill runs preencheTela's new-item branch again, which
                    // resets the branch, payment dates and campaign flag from the parent plan.
                    RegraItemPlanoDeInsumoParceiro.calculaValores();
                    preencheTela();
                },
                () => DBNull.Value,
                eventoLimpar: (s1, e1) =>
                {
                    // Clearing re-enables the product field and sets IDProduto to 0, which
                    // preencheTela treats as no product, so no delivery configuration is loaded.
                    // The amounts are not recomputed here.
                    itemListaDePrecoSelecionado = null;
                    ((TextView)sender).Text = string.Empty;
                    ((TextView)sender).Enabled = true;

                    filialDeFaturamentoSelecionada = null;

                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto = 0;
                    RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioTabela = null;

                    preencheTela();
                },
                null
                );
        }
        /// <summary>
        /// A branch can be chosen only after a product. The branch list is loaded once with an
        /// empty filter and then reused. Choosing a branch only updates the selection and the
        /// field, because the item receives it in associaValoresCampos. This picker has no clear
        /// action.
        /// </summary>
        private async void ovTXT_FilialDeFaturamento_Click(object sender, EventArgs e)
        {
            if (itemListaDePrecoSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.itempln_parceiro_erro_selecionar_produto));
                return;
            }

            if (listSeletorFiliais == null)
            {
                listSeletorFiliais = await DroidUtils.ExecuteTask(() =>
                {
                    return filialDAO.getFilialPorUsuario_PlanoDeInsumo("");
                });
            }

            abreSeletorPopup(Resource.String.fechamento_safra_filial_faturamento_title, listSeletorFiliais, sender as View,
                evento: (s1, e1) =>
                {
                    filialDeFaturamentoSelecionada = ObjectTypeHelper.Cast<Filial>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((TextView)sender).Text = filialDeFaturamentoSelecionada.descricaoLocal;
                },
                () => DBNull.Value,
                eventoLimpar: null,
                null
                );
        }
        /// <summary>
        /// In full mode, the working item is re-cloned from the plan list when an entry with its ID
        /// exists, which replaces values in the working item. A missing entry gets defaults from
        /// the parent plan instead. Both full and values-only modes then redraw every amount. The
        /// finally block always clears preenchendoTela, even when an exception is thrown.
        /// </summary>
        private void preencheTela(bool somenteValores = false)
        {
            preenchendoTela = true;
            try
            {
                if (!somenteValores)
                {
                    ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiroEdicao = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Where(x => x.IDItemPlanoDeInsumoParceiro == RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro).FirstOrDefault();
                    if (itemPlanoDeInsumoParceiroEdicao != null)
                    {
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro = DCUtils.CloneObject(itemPlanoDeInsumoParceiroEdicao);

                        inicializaSeletores();
                        ovTXT_Produto.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Produto;
                        ovTXT_Produto.Enabled = false;

                        if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(true))
                        {
                            MostrarMensagens();
                        }
                        // For a stored item, calculaValoresReverso recomputes the derived values
                        // starting from what was loaded.
                        RegraItemPlanoDeInsumoParceiro.calculaValoresReverso();
                    }
                    else
                    {
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDPlanoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDFilialPrevisaoFaturamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento.Value;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.FilialPrevisaoFaturamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.FilialPrevFaturamento;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataPagamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataSegundoPagamento = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.CondicaoCampanha = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.CondicaoCampanha;

                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataCadastro = Contexto.Instance.DataHoraAtual;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataUltimaAlteracao = Contexto.Instance.DataHoraAtual;

                        // Null entry fields start at 0. The display below still shows Quantidade
                        // and the commercial discount as blank while they are 0.
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade ?? 0;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualDescontoComercial = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualDescontoComercial ?? 0;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPontualidade = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPontualidade ?? 0;
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualBonus = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualBonus ?? 0;

                        // The product is picked first, because aceleraSeletorFilial does nothing
                        // until a product is selected.
                        aceleraSeletorProduto();
                        aceleraSeletorFilial();
                    }


                    // IDProduto values 0 and -1 both mean no product, so no delivery configuration
                    // is loaded and no default date is set. With a product and automatic dates, an
                    // empty date becomes today plus the configured days; for example, a
                    // DataEntregaPadrao of 5 gives a date five days from today.
                    if (RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto != 0 && RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto != -1)
                    {
                        CarregaConfiguracoes();
                        if (!INFORMAR_DATA_DE_ENTREGA_MANUAL && RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataDeEntrega == null)
                            RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataDeEntrega = Contexto.Instance.DataHoraAtual.Date.AddDays(CONFIG_DATADEENTREGA).Date;
                    }
                    ovTXT_DataDeEntrega.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataDeEntrega?.ToShortDateString();

                    ovTXT_DataBase.Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataBase.ToShortDateString();
                    // A branch chosen in the picker takes priority over the branch name stored in
                    // the item.
                    ovTXT_FilialDeFaturamento.Text = filialDeFaturamentoSelecionada != null ? filialDeFaturamentoSelecionada.descricaoLocal : RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.FilialPrevisaoFaturamento;

                    ovTXT_Tipo.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Tipo;
                    ovTXT_Situacao.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Situacao;
                    ovTXT_DataInclusao.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataCadastro.ToShortDateString();
                    ovTXT_Lista.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ListaDePreco;
                    ovTXT_Campanha.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.CondicaoCampanha ? "Sim" : "Não";

                    ovTXT_DataPrimeiroVencimento.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataPagamento?.ToShortDateString();

                    ovTXT_DataSegundoVencimento.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataSegundoPagamento?.ToShortDateString();

                    ovTXT_DataRecebimento.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataRecebimento?.ToShortDateString();

                    ovTXT_ListaPlano.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ListaDePreco;

                    controlarComponentes();
                }

                // Amounts use the formatter without the prefix. Percentages use three decimals and
                // the quantity four, all with the current culture, which is also what
                // Convert.ToDecimal parses back. For example, a Quantidade of 2.5 is shown as
                // 2.5000 written with the culture's decimal separator.
                ovTXT_ValorUnitarioTabela.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioTabela ?? 0);

                ovTXT_PercentualDescontoComercial.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualDescontoComercial > 0 ? string.Format("{0:N3}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualDescontoComercial ?? 0) : "";
                ovTXT_ValorDescontoComercial.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorDescontoComercial ?? 0);
                ovTXT_ValorUnitarioPraticado.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioPraticado ?? 0);
                ovTXT_Quantidade.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade > 0 ? string.Format("{0:N4}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade ?? 0) : "";
                ovTXT_ValorTotalAdquirido.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalAdquirido ?? 0);
                ovTXT_PercentualCorrecao.Text = string.Format("{0:N3}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualCorrecao ?? 0);
                ovTXT_ValorCorrecao.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorCorrecao ?? 0);
                ovTXT_PercentualAntecipacao.Text = string.Format("{0:N3}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualAntecipacao ?? 0);
                ovTXT_ValorAntecipacao.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorAntecipacao ?? 0);
                ovTXT_ValorUnitarioCalculado.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioCalculado ?? 0);
                ovTXT_ValorTotalCalculado.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalCalculado ?? 0);
                // Pontualidade and bonus show blank only when null, while the discount and
                // quantity above also show blank at 0.
                ovTXT_PercentualPontualidade.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPontualidade.HasValue ? string.Format("{0:N3}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPontualidade ?? 0) : "";
                ovTXT_ValorPontualidade.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorPontualidade ?? 0);
                ovTXT_PercentualBonus.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualBonus.HasValue ? string.Format("{0:N3}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualBonus ?? 0) : "";
                ovTXT_DataPagamentoBonus.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataBonus?.ToShortDateString();
                ovTXT_ValorBonus.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorBonus ?? 0);
                ovTXT_PercentualPacote.Text = string.Format("{0:N3}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPacote ?? 0);
                ovTXT_ValorPacote.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorPacote ?? 0);
                // A null ValorUnitarioLiquido shows as blank instead of a formatted zero, so the
                // user can type a value into it.
                ovTXT_ValorUnitarioLiquido.Text = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido.HasValue ? string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido ?? 0) : "";
                ovTXT_ValorTotalLiquido.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido ?? 0);
            }
            finally
            {
                preenchendoTela = false;
            }
        }
        /// <summary>
        /// CONFIG_DATADEENTREGA must be set before GetInformarDataEntregaManual runs, because its
        /// last check reads that field.
        /// </summary>
        private void CarregaConfiguracoes()
        {
            ConfiguradorPlanoDeInsumos config = new ConfiguradorPlanoDeInsumosBO().GetFirst();
            CONFIG_DATADEENTREGA = config?.DataEntregaPadrao ?? 0;
            INFORMAR_DATA_DE_ENTREGA_MANUAL = GetInformarDataEntregaManual(RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDProduto);
        }
        /// <summary>
        /// Loads the price-list entries synchronously, with the same arguments as the product
        /// picker. It auto-selects only when there is exactly one entry; with zero or several,
        /// nothing changes.
        /// </summary>
        private void aceleraSeletorProduto()
        {
            listSeletorProdutos = itemListaDePrecoDAO.getItemListaDePrecoPorPacotePlanoDeInsumoSync(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPacotePlanoDeInsumo, RegraPlanoDeInsumoParceiro.taxa, RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento.Value);

            if (listSeletorProdutos != null && listSeletorProdutos.Count == 1)
            {
                itemListaDePrecoSelecionado = listSeletorProdutos[0];
                ovTXT_Produto.Text = itemListaDePrecoSelecionado.Produto;
                ovTXT_Produto.Enabled = false;

                filialDeFaturamentoSelecionada = null;
                // The branch field is filled only when the entry names a branch. Otherwise the
                // selection stays null for aceleraSeletorFilial to fill.
                if (itemListaDePrecoSelecionado.IDFilialPrevisaoFaturamento != null)
                {
                    filialDeFaturamentoSelecionada = filialDAO.GetPorID(itemListaDePrecoSelecionado.IDFilialPrevisaoFaturamento.Value);
                    ovTXT_FilialDeFaturamento.Text = filialDeFaturamentoSelecionada.descricaoLocal;
                }

                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDListaDePreco = itemListaDePrecoSelecionado.IDListaDePreco;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ListaDePreco = itemListaDePrecoSelecionado.ListaDePreco;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.IDItemListaDePreco = itemListaDePrecoSelecionado.IDItemListaDePreco;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioTabela = itemListaDePrecoSelecionado.Valor;
                RegraItemPlanoDeInsumoParceiro.calculaValores();

                // preencheTela calls this method from its new-item branch, so a refill is started
                // only from outside a fill. This stops the two methods from calling each other
                // endlessly.
                if (!preenchendoTela)
                    preencheTela();
            }
        }
        /// <summary>
        /// Does nothing without a product or when a branch is already chosen. Otherwise it loads
        /// the branch list synchronously if needed and selects it only when exactly one branch
        /// exists.
        /// </summary>
        private void aceleraSeletorFilial()
        {
            if (itemListaDePrecoSelecionado == null)
                return;

            if (filialDeFaturamentoSelecionada != null)
                return;

            if (listSeletorFiliais == null)
            {
                listSeletorFiliais = filialDAO.getFilialPorUsuario_PlanoDeInsumo("");
            }

            if (listSeletorFiliais != null && listSeletorFiliais.Count == 1)
            {
                filialDeFaturamentoSelecionada = listSeletorFiliais[0];
                ovTXT_FilialDeFaturamento.Text = filialDeFaturamentoSelecionada.descricaoLocal;
            }
        }
        /// <summary>
        /// Commits on focus loss only. Blank or non-numeric text makes Convert.ToDecimal throw, and
        /// the catch stores null. The finally block recomputes the item and redraws the amounts in
        /// either case.
        /// </summary>
        private void ovTXT_PercentualDescontoComercial_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualDescontoComercial = Convert.ToDecimal(((EditText)sender).Text);
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualDescontoComercial = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// The typed quantity is passed through RegraGeral.ajustaValor with the currency's
        /// decimal-digit count before it is stored. Blank or invalid text stores null. The field is
        /// left enabled on both paths.
        /// </summary>
        private void ovTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade = RegraGeral.ajustaValor(Convert.ToDecimal(((EditText)sender).Text), formatacaoPedidoSemPrefixo.CurrencyDecimalDigits);
                ((EditText)sender).Enabled = true;
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade = null;
                ((EditText)sender).Enabled = true;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// Same flow as the commercial discount: parse on focus loss, null on bad text, then
        /// recompute and redraw the amounts.
        /// </summary>
        private void ovTXT_PercentualPontualidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPontualidade = Convert.ToDecimal(((EditText)sender).Text);
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPontualidade = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// Same parse, recompute and redraw flow, applied to the bonus percentage.
        /// </summary>
        private void ovTXT_PercentualBonus_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualBonus = Convert.ToDecimal(((EditText)sender).Text);
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualBonus = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// A date that fails validaDataBonus shows messages but is still stored. Only an exception
        /// during parsing or checking clears DataBonus. The item is recomputed afterwards either
        /// way.
        /// </summary>
        private void ovTXT_DataPagamentoBonus_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (preenchendoTela)
            {
                return;
            }

            try
            {
                DateTime? dataBonus = ((EditText)sender).Text.ParseDateTime();

                if (!RegraItemPlanoDeInsumoParceiro.validaDataBonus(dataBonus))
                {
                    MostrarMensagens();
                }

                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataBonus = dataBonus;
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.DataBonus = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// Same flow for the package percentage. controlarComponentes enables this field only when
        /// the parent plan is a package.
        /// </summary>
        private void ovTXT_PercentualPacote_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPacote = Convert.ToDecimal(((EditText)sender).Text);
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.PercentualPacote = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValores();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// The net unit value is the input here. The total is cleared, then set to unit times
        /// quantity when a quantity exists; for example, 12.50 × 4 gives 50.00. Bad text clears
        /// both values. The finally block then works the rest backwards with calculaValoresReverso.
        /// </summary>
        private void ovTXT_ValorUnitarioLiquido_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = Convert.ToDecimal(((EditText)sender).Text);
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido = null;

                if (RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido != null)
                {
                    if (RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade != null)
                    {
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido * RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade;
                    }
                }
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = null;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValoresReverso();
                preencheTela(somenteValores: true);
            }
        }
        /// <summary>
        /// The net total is the input here. The unit value becomes total divided by quantity; for
        /// example, 50 ÷ 4 gives 12.5. A quantity of 0 throws DivideByZeroException, and the catch
        /// clears both values before calculaValoresReverso runs.
        /// </summary>
        private void ovTXT_ValorTotalLiquido_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                return;

            try
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido = Convert.ToDecimal(((EditText)sender).Text);
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = null;

                if (RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido != null)
                {
                    if (RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade != null)
                    {
                        RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido / RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.Quantidade;
                    }
                }
            }
            catch
            {
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorTotalLiquido = null;
                RegraItemPlanoDeInsumoParceiro.itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = null;
            }
            finally
            {
                RegraItemPlanoDeInsumoParceiro.calculaValoresReverso();
                preencheTela(somenteValores: true);
            }
        }
    }
}
