/*
 * Edits one ItemSimulacaoTroca belonging to a SimulacaoTroca. OnCreate reads the simulation, item,
 * silo and area from the intent extras and loads the simulation and its campaign through the
 * repositories. It then applies the campaign's currency and field rules and fills the form.
 * Changes to dose, area or number of applications recompute the quantity, and quantity or unit
 * price changes recompute the total, through chained TextChanged handlers. Saving and deleting
 * both end in RecalcularVencimentos, which rebuilds the VencimentoSimulacaoTroca list and shares
 * it with SimulacaoTrocaActivity through its static listVencimentoSimulacaoTrocaEstatico.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.App;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Android.Widget;
using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.campanhatroca;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using com.pelnedex.crm.domain.ClasseDeProduto;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// For keyboard, keyboard-visibility and screen-size changes, Android keeps this instance
    /// instead of recreating it, so typed fields and loaded entities survive those changes.
    /// </summary>
    [Activity(Label = "ItemSimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ItemSimulacaoTrocaGraosActivity : CRMActivity
    {
        /// <summary>
        /// Passed by ref to abreConfirmacao when the delete confirmation is shown.
        /// </summary>
        private AlertDialog.Builder builder;
        private CampanhaTroca _campanhaTroca;
        private ProdutoTroca _produtoSelecionado;
        private ClasseDeProduto classedeProdutoSelecionada;
        /// <summary>
        /// Assigning the campaign also configures ovTXT_Valor, so it must happen after
        /// SetContentView. A null campaign is stored and nothing else happens. A campaign without
        /// Moeda gets the configured simulation currency written onto the object itself. When that
        /// is still empty, the default in-use currency is used; otherwise the code goes through
        /// TratarConfiguracaoMonetaria and GetMoeda.
        /// </summary>
        private CampanhaTroca campanhaTroca { get => _campanhaTroca; set {
                _campanhaTroca = value;
                if (_campanhaTroca == null) return;
                if(_campanhaTroca.Moeda == null)
                {
                    _campanhaTroca.Moeda = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA)?.valor;
                }
                Moeda moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaEmUso);
                if (!string.IsNullOrEmpty(_campanhaTroca.Moeda))
                {
                    moeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(_campanhaTroca.Moeda)));
                }
                // The unit price is shown as a number without symbol, using the campaign's decimal
                // places.
                ovTXT_Valor.attr_isMonetario = true;
                ovTXT_Valor.attr_monetarioMoeda = moeda;
                ovTXT_Valor.attr_monetarioExibirSimbolo = false;
                ovTXT_Valor.attr_casasDecimais = _campanhaTroca.CasasDecimais.ToString();
                ovTXT_Valor.Commit();

                fv.PrepareValidation(FormElements);
                FormElements = el.ItensMenu(ovTL_Parent);
            }  }
        SimulacaoTroca simulacaoTroca { get; set; }
        ItemSimulacaoTroca itemSimulacaoTroca { get; set; }
        /// <summary>
        /// Currency that AtribuirValorMoeda applies to price fields. OnCreate starts it at the
        /// default in-use currency and replaces it with the campaign's when the campaign names one.
        /// </summary>
        Moeda moeda { get; set; }
        /// <summary>
        /// Comes from the "Area" extra and prefills ovTXT_Area for a new item; an existing item's
        /// own area replaces it in PreencheTela.
        /// </summary>
        decimal? area { get; set; }
        /// <summary>
        /// The setter normalizes the product object in place, so calculaQuantidade can divide by
        /// quantidadeApresentacao and take the remainder by quantidadeFracao. Null or 0 becomes 1,
        /// and a negative value becomes its absolute value, e.g. -5 becomes 5. Assigning null only
        /// clears the selection.
        /// </summary>
        ProdutoTroca produtoSelecionado { get => _produtoSelecionado; set {
                int quantidadeDefault = 1;
                _produtoSelecionado = value;
                if (_produtoSelecionado == null) return;
                if (_produtoSelecionado.quantidadeApresentacao == null || _produtoSelecionado.quantidadeApresentacao == 0)
                    _produtoSelecionado.quantidadeApresentacao = quantidadeDefault;
                if (_produtoSelecionado.quantidadeApresentacao < 0)
                    _produtoSelecionado.quantidadeApresentacao = Math.Abs(_produtoSelecionado.quantidadeApresentacao.Value);
                if (_produtoSelecionado.quantidadeFracao == null || _produtoSelecionado.quantidadeFracao == 0)
                    _produtoSelecionado.quantidadeFracao = quantidadeDefault;
                if (_produtoSelecionado.quantidadeFracao < 0)
                    _produtoSelecionado.quantidadeFracao = Math.Abs(_produtoSelecionado.quantidadeFracao.Value);
            }  }
        CampanhaTrocaRepository campanhaTrocaDAO { get; set; } = CampanhaTrocaRepository.Instance;
        SimulacaoTrocaRepository simulacaoTrocaDAO { get; set; } = SimulacaoTrocaRepository.Instance;
        ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO { get; set; } = ItemSimulacaoTrocaRepository.Instance;
        ProdutoRepository produtoDAO { get; set; } = ProdutoRepository.Instance;
        /// <summary>
        /// Read once when the instance is built. Only the string "1" enables the schedule; any
        /// other value, or a missing setting, makes both RecalcularVencimentos and
        /// SalvarVencimentos return at once.
        /// </summary>
        bool habilitarPrazos = "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SIMULACAOTROCA_HABILITARPRAZOS)?.valor);
        /// <summary>
        /// Set from the "IDSilo" extra. When present, RecalcularVencimentos first looks for
        /// PrazoCampanhaTroca rows tied to it.
        /// </summary>
        long? IDSilo;

        /// <summary>
        /// Each view property runs FindViewById on every access, so none of them can be used before
        /// SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private TableRow ovTR_AreaDose => FindViewById<TableRow>(Resource.Id.ovTR_AreaDose);
        private LinearLayout ovLL_NumeroAplicacao => FindViewById<LinearLayout>(Resource.Id.ovLL_NumeroAplicacao);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Produto => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private TextView ovLB_Dose => FindViewById<TextView>(Resource.Id.ovLB_Dose);
        private EditText ovTXT_Dose => FindViewById<EditText>(Resource.Id.ovTXT_Dose);
        private TextView ovLB_Area => FindViewById<TextView>(Resource.Id.ovLB_Area);
        private EditText ovTXT_Area => FindViewById<EditText>(Resource.Id.ovTXT_Area);
        private TextView ovLB_NumeroAplicacao => FindViewById<TextView>(Resource.Id.ovLB_NumeroAplicacao);
        private EditText ovTXT_NumeroAplicacao => FindViewById<EditText>(Resource.Id.ovTXT_NumeroAplicacao);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_QuantidadeCalculada => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_QuantidadeCalculada);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Quantidade => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_QuantidadeCalculadaUnBase => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_QuantidadeCalculadaUnBase);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_QuantidadeCalculadaUnBaseSigla => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_QuantidadeCalculadaUnBaseSigla);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_QuantidadeCalculadaSigla => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_QuantidadeCalculadaSigla);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_QuantidadeSigla => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_QuantidadeSigla);
        private TextView ovLB_QuantidadeCalculada => FindViewById<TextView>(Resource.Id.ovLB_QuantidadeCalculada);
        private TextView ovLB_QuantidadeCalculadaUnBase => FindViewById<TextView>(Resource.Id.ovLB_QuantidadeCalculadaUnBase);
        private TextView ovLB_QuantidadeCalculadaUnBaseSigla => FindViewById<TextView>(Resource.Id.ovLB_QuantidadeCalculadaUnBaseSigla);
        private TextView ovLB_QuantidadeCalculadaSigla => FindViewById<TextView>(Resource.Id.ovLB_QuantidadeCalculadaSigla);
        private TextView ovLB_QuantidadeSigla => FindViewById<TextView>(Resource.Id.ovLB_QuantidadeSigla);
        private TextView ovLB_Valor => FindViewById<TextView>(Resource.Id.ovLB_Valor);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Valor => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Valor);
        private TextView ovLB_Total => FindViewById<TextView>(Resource.Id.ovLB_Total);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Total => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Total);
        private LinearLayout ovLLQuantidade => FindViewById<LinearLayout>(Resource.Id.ovLLQuantidade);
        private TableRow ovTR_ValorProduto => FindViewById<TableRow>(Resource.Id.ovTR_ValorProduto);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_ClasseDeProduto => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_ClasseDeProduto);

        /// <summary>
        /// Products offered by the last product picker, minus those already in the simulation.
        /// </summary>
        private List<ProdutoTroca> produtosDisponiveis;
        private List<ClasseDeProduto> classesDeProdutosDisponiveis;

        /// <summary>
        /// Both formatters start with the default in-use currency; OnCreate overwrites their
        /// symbol, separators and decimal digits when the campaign has its own currency. The
        /// prefix-less one writes ovTXT_Total and also parses it back in AlterouRegistro and
        /// AssociaValoresCampos, so writing and reading use the same separators.
        /// </summary>
        System.Globalization.NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false,
                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaEmUso));
        System.Globalization.NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true,
                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaEmUso));

        public ItemSimulacaoTrocaGraosActivity() : base(Resource.Layout.AddItemSimulacaoTrocaSoja, string.Empty, false, false)
        {
        }

        /// <summary>
        /// Everything is loaded before PreencheTela, and the dose, area and number-of-applications
        /// handlers are attached only after it. Filling an existing item therefore does not
        /// recompute its quantities from those fields.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Setup stops here, before any view or repository is touched, when FechandoActivity
            // returns true.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.AddItemSimulacaoTrocaSojaLayout);
            moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaEmUso);

            // Extras arrive as strings. An empty or missing extra leaves the related value null,
            // and a non-numeric one makes Convert.ToInt64 throw.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSilo")))
            {
                IDSilo = Convert.ToInt64(Intent.GetStringExtra("IDSilo"));
            }
            else
            {
                IDSilo = null;
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSimulacaoTroca")))
            {
                // The simulation and its campaign are used without null checks, and assigning
                // campanhaTroca runs the setter above.
                simulacaoTroca = simulacaoTrocaDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca")));
                campanhaTroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);

                // When the campaign has a currency, both formatters take its separators and the
                // campaign's decimal places. Only the prefixed one gets the symbol, so {0:C} with
                // the other prints just the number.
                if (!string.IsNullOrEmpty(campanhaTroca.Moeda))
                {
                    moeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(campanhaTroca.Moeda)));
                    configMonetariaComPrefixo.CurrencySymbol = moeda.Prefixo;
                    configMonetariaComPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
                    configMonetariaComPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;
                    configMonetariaComPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                    configMonetariaComPrefixo.PerMilleSymbol = moeda.ToString();
                    configMonetariaSemPrefixo.CurrencySymbol = "";
                    configMonetariaSemPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
                    configMonetariaSemPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;
                    configMonetariaSemPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                    configMonetariaSemPrefixo.PerMilleSymbol = moeda.ToString();
                }
            }
            // Present when editing an existing item; without it, AssociaValoresCampos creates a
            // new item on save.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDItemSimulacaoTroca")))
            {
                itemSimulacaoTroca = itemSimulacaoTrocaDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDItemSimulacaoTroca")));
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("Area")))
            {
                area = Convert.ToDecimal(Intent.GetStringExtra("Area"));
            }

            // The symbol is read after the campaign currency is applied, so the labels show the
            // campaign's symbol.
            var _CurrencySymbol = configMonetariaComPrefixo.CurrencySymbol;
            foreach (var item in FormElements)
            {
                item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", _CurrencySymbol.Trim());
            }
            // These labels hold a {0} placeholder that receives the trimmed symbol in parentheses.
            ovLB_Valor.Text = String.Format(ovLB_Valor.Text, ("(" + configMonetariaComPrefixo.CurrencySymbol.Trim() + ")"));
            ovLB_Total.Text = String.Format(ovLB_Total.Text, ("(" + configMonetariaComPrefixo.CurrencySymbol.Trim() + ")"));
            // The dose label comes from configuration, falling back to "Dose" when the setting or
            // its value is missing.
            ovLB_Dose.Text = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SIMULACAOTROCA_NOMENCLATURADOSE)?.valor ?? "Dose";
            // Runs before PreencheTela so the ovTXT_Quantidade and ovTXT_Valor handlers are
            // already attached while the form is filled.
            AjustaCamposPelaCampanhaTroca();

            // Quantities keep three decimals, the same precision ToNumero(3) and the n3 format use
            // elsewhere.
            ovTXT_QuantidadeCalculadaUnBase.SetCasasDecimais(3);
            ovTXT_Quantidade.SetCasasDecimais(3);
            ovTXT_QuantidadeCalculada.SetCasasDecimais(3);

            PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements);

            // Attached only now, so the text that PreencheTela assigned did not trigger
            // calculaQuantidade.
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            ovTXT_Dose.TextChanged += ovTXT_Dose_TextChanged;
            ovTXT_Area.TextChanged += ovTXT_Area_TextChanged;
            ovTXT_NumeroAplicacao.TextChanged += ovTXT_NumeroAplicacao_TextChanged;
            ovTXT_ClasseDeProduto.Click += ovTXT_ClasseDeProduto_Click;
        }
        
        /// <summary>
        /// Shows the dose, area, applications and calculated-quantity fields and wires
        /// campaign-dependent behaviour. Without a campaign, every view keeps its layout settings.
        /// </summary>
        private void AjustaCamposPelaCampanhaTroca()
        {
            if (campanhaTroca == null) return;

            ovLB_Dose.Visibility = ViewStates.Visible;
            ovTXT_Dose.Visibility = ViewStates.Visible;
            ovLB_Area.Visibility = ViewStates.Visible;
            ovTXT_Area.Visibility = ViewStates.Visible;
            ovLB_NumeroAplicacao.Visibility = ViewStates.Visible;
            ovTXT_NumeroAplicacao.Visibility = ViewStates.Visible;
            ovLL_NumeroAplicacao.Visibility = ViewStates.Visible;
            ovTXT_NumeroAplicacao.Visibility = ViewStates.Visible;
            ovLB_QuantidadeCalculada.Visibility = ViewStates.Visible;
            ovTXT_QuantidadeCalculada.Visibility = ViewStates.Visible;
            ovLB_QuantidadeCalculadaUnBase.Visibility = ViewStates.Visible;
            ovTXT_QuantidadeCalculadaUnBase.Visibility = ViewStates.Visible;
            ovLB_QuantidadeCalculadaSigla.Visibility = ViewStates.Visible;
            ovTXT_QuantidadeCalculadaSigla.Visibility = ViewStates.Visible;
            ovLB_QuantidadeCalculadaUnBaseSigla.Visibility = ViewStates.Visible;
            ovTXT_QuantidadeCalculadaUnBaseSigla.Visibility = ViewStates.Visible;

            // The quantity is computed, not typed. It is disabled, not required, and every change
            // to its text recomputes the total.
            ovTXT_Quantidade.Enabled = false;
            ovTXT_Quantidade.attr_isRequired = false;
            ovTXT_Quantidade.TextChanged += OvTXT_Quantidade_TextChanged;
            
            // Only when PermiteEditarValorProduto is 1 can the unit price be edited, with the
            // total following each keystroke.
            if (campanhaTroca.PermiteEditarValorProduto == 1)
            {
                ovTXT_Valor.Enabled = true;
                ovTXT_Valor.FocusChange += OvTXT_ValorProduto_FocusChange;
                ovTXT_Valor.TextChanged += OvTXT_ValorProduto_TextChanged;
            }
            // When OcultarValoresSimulacaoTroca is 1, the unit price label and field are removed
            // from the layout.
            if (campanhaTroca.OcultarValoresSimulacaoTroca == 1)
            {
                ovLB_Valor.Visibility = ViewStates.Gone;
                ovTXT_Valor.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// An empty price leaves the current total as it is.
        /// </summary>
        private void OvTXT_ValorProduto_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ovTXT_Valor.Text)) 
                return;
            calculaValorTotal();
        }

        /// <summary>
        /// When the price field loses focus while empty and a product is chosen, the product's own
        /// price is written back with the campaign's decimal places.
        /// </summary>
        private void OvTXT_ValorProduto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false && string.IsNullOrEmpty(ovTXT_Valor.Text) && produtoSelecionado != null)
            {
                AtribuirValorMoeda(ovTXT_Valor, produtoSelecionado.Valor.ToNumero(campanhaTroca.CasasDecimais));
            }
        }

        /// <summary>
        /// Also fires when calculaQuantidade writes the quantity, which chains dose, area and
        /// application edits into a new total.
        /// </summary>
        private void OvTXT_Quantidade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            calculaValorTotal();
        }
        /// <summary>
        /// Quantity comes first, then the total, because calculaValorTotal reads the
        /// ovTXT_Quantidade text that calculaQuantidade has just rewritten.
        /// </summary>
        private void ovTXT_NumeroAplicacao_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            calculaQuantidade();
            calculaValorTotal();
        }

        /// <summary>
        /// Same order as for the number of applications.
        /// </summary>
        private void ovTXT_Area_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            calculaQuantidade();
            calculaValorTotal();
        }

        private void ovTXT_Dose_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            calculaQuantidade();
            calculaValorTotal();
        }

        /// <summary>
        /// Fills the form from the intent area and, when editing, from the stored item, looking up
        /// the campaign product and its class by IDProduto. If no campaign product is found, the
        /// stored Produto_Descricao is shown.
        /// </summary>
        private void PreencheTela()
        {
            // Dose is editable only when the campaign's AlteraDose is set; with no campaign it
            // stays disabled.
            ovTXT_Dose.Enabled = campanhaTroca?.AlteraDose ?? false;
            ovTXT_Area.Text = area?.ToNumero(3) ?? "";
            if (itemSimulacaoTroca == null) 
                return;

            // Assigning through the property normalizes the product's presentation and fraction
            // quantities.
            produtoSelecionado = campanhaTrocaDAO.GetProdutoTrocaPorIDProduto(itemSimulacaoTroca.IDCampanhaTroca, itemSimulacaoTroca.IDProduto);
            classedeProdutoSelecionada = campanhaTrocaDAO.GetClasseDeProdutoPorProduto(itemSimulacaoTroca.IDProduto);

            ovTXT_Produto.Text = produtoSelecionado?.descricao ?? itemSimulacaoTroca.Produto_Descricao;
            ovTXT_ClasseDeProduto.Text = classedeProdutoSelecionada?.descricao ?? "";
            // The unit price falls back to Valor divided by Quantidade, and to 0 when Quantidade
            // is null; e.g. Valor 300 and Quantidade 4 give 75.
            var valor = itemSimulacaoTroca.ValorUnitarioProduto ?? (itemSimulacaoTroca.Quantidade == null ? 0 : (itemSimulacaoTroca.Valor / itemSimulacaoTroca.Quantidade.Value));
            AtribuirValorMoeda(ovTXT_Valor, valor.ToNumero(campanhaTroca.CasasDecimais));
            ovTXT_Dose.Text = itemSimulacaoTroca.Dose.ToNumero(3);
            ovTXT_Area.Text = itemSimulacaoTroca.Area?.ToNumero(3) ?? "";
            ovTXT_NumeroAplicacao.Text = itemSimulacaoTroca.NumeroAplicacao.ToString();
            ovTXT_QuantidadeCalculada.Text = itemSimulacaoTroca.QuantidadeCalculada?.ToNumero(3) ?? "";
            ovTXT_QuantidadeCalculadaSigla.Text = itemSimulacaoTroca.Sigla_Venda?.ToString() ?? "";
            // The base-unit quantity is dose × area × applications, with a missing area counting
            // as 0, e.g. 2 × 10 × 3 = 60. Unlike the calculated quantity, it is not divided by the
            // presentation size.
            ovTXT_QuantidadeCalculadaUnBase.Text = Convert.ToString((Convert.ToDecimal(itemSimulacaoTroca.Dose.ToString()) * (itemSimulacaoTroca.Area ?? 0)
                                                    * Convert.ToDecimal(itemSimulacaoTroca.NumeroAplicacao.ToString())).ToNumero(3)) ?? "";            ovTXT_QuantidadeCalculadaUnBaseSigla.Text = itemSimulacaoTroca.UnidadeMedidaQuantidade?.ToString() ?? "";
            // Assigning the quantity raises its TextChanged, so calculaValorTotal writes price ×
            // quantity into the total.
            ovTXT_Quantidade.Text = itemSimulacaoTroca.Quantidade?.ToNumero(3) ?? "";
            ovTXT_QuantidadeSigla.Text = itemSimulacaoTroca.Sigla_Venda?.ToString() ?? "";
            // Written after the quantity, so the stored Valor replaces the total that handler has
            // just computed.
            ovTXT_Total.Text = String.Format(configMonetariaSemPrefixo, "{0:C}", itemSimulacaoTroca.Valor);

            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca)
            {
                el.SetEnableAll(ovTL_Parent, false);
            }
        }

        /// <summary>
        /// Loads the campaign's products, filtered by the selected class description, through
        /// DroidUtils.EditTextTask with the tapped field. The description is null when no class is
        /// chosen.
        /// </summary>
        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            var DescricaoDaClasseDeProduto = classedeProdutoSelecionada?.descricao;

            async Task<List<ProdutoTroca>> produtosDisponiveisTask() => await campanhaTrocaDAO.GetProdutosDaCampanhaTrocaPorDescricaoDaClasseDeProdutoEDescricaoOuCodigo(simulacaoTroca.IDCampanhaTroca, DescricaoDaClasseDeProduto, string.Empty);
            produtosDisponiveis = await DroidUtils.EditTextTask(produtosDisponiveisTask, sender as EditText);

            // Every product already in this simulation is dropped, including the one held by the
            // item being edited. For each ID, only the first matching entry is removed.
            var excluir = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca).Select(i => i.IDProduto).ToList();
            foreach (var IDProduto in excluir)
            {
                var produto = produtosDisponiveis.Where(p => p.idProduto == IDProduto).FirstOrDefault();
                if (produto != null)
                    produtosDisponiveis.Remove(produto);
            }

            // A pick fills the price, dose and unit abbreviations from the product. Setting the
            // dose raises its TextChanged, which recomputes the quantity for the new product
            // before calculaValorTotal runs here.
            void actionSelecionaValores(object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                produtoSelecionado = ObjectTypeHelper.Cast<ProdutoTroca>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Produto.Text = produtoSelecionado?.descricao;
                // A null selection writes an empty price.
                AtribuirValorMoeda(ovTXT_Valor, produtoSelecionado?.Valor.ToNumero(campanhaTroca.CasasDecimais) ?? "");
                ovTXT_Dose.Text = produtoSelecionado?.Dose?.ToNumero(3) ?? "";
                ovTXT_QuantidadeCalculadaSigla.Text = produtoSelecionado?.Sigla_Venda?.ToString() ?? "";
                ovTXT_QuantidadeCalculadaUnBaseSigla.Text = produtoSelecionado?.UnidadeMedidaQuantidade?.ToString() ?? "";
                ovTXT_QuantidadeSigla.Text = produtoSelecionado?.Sigla_Venda?.ToString() ?? "";
                calculaValorTotal();
            }

            // The typed search calls GetProdutosDisponiveisPorCampanhaTrocaAsync with the
            // campaign, the current user ID and the typed text.
            async Task<IList> callbackBusca(string nome) => await campanhaTrocaDAO.GetProdutosDisponiveisPorCampanhaTrocaAsync(simulacaoTroca.IDCampanhaTroca, MobileContext.Instance.getIdUsuario(), nome);
            void actionOK(object s1, DialogClickEventArgs s2) { }
            // Clear resets the product and its dependent fields through limparCampos.
            void actionLimpar(object s1, DialogClickEventArgs s2) { limparCampos(); }

            abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_selecioneproduto), produtosDisponiveis, sender as View,
                new EventHandler<AdapterView.ItemClickEventArgs>(actionSelecionaValores), callbackBusca, actionOK, actionLimpar);
        }

        /// <summary>
        /// Lets the user pick a class among the classes of the campaign's products. The chosen
        /// description then filters the next product picker.
        /// </summary>
        private async void ovTXT_ClasseDeProduto_Click(object sender, EventArgs e)
        {
            classesDeProdutosDisponiveis = await DroidUtils.EditTextTask(async () => await campanhaTrocaDAO.GetClasseDeProdutoDosProdutosDaCampanhaPorDescricaoAsync(simulacaoTroca.IDCampanhaTroca, string.Empty),
                sender as EditText);
            void callbackItemAction(object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                // Description of the previous class, or "" when none was chosen.
                var classeDeProduto = classedeProdutoSelecionada?.descricao ?? "";

                classedeProdutoSelecionada = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));

                // Only a different class clears the product, because the next product list is
                // filtered by the new class; picking the same class keeps the product.
                if (classeDeProduto != classedeProdutoSelecionada.descricao)
                {
                    limparCampos();
                }
                ovTXT_ClasseDeProduto.Text = classedeProdutoSelecionada?.descricao;
            }
            void actionOK(object s1, DialogClickEventArgs s2) { }
            // Clearing drops the class filter and the product together.
            void actionLimpar(object ev, DialogClickEventArgs ar)
            {
                classedeProdutoSelecionada = null;
                limparCampos();
                ovTXT_ClasseDeProduto.Text = "";
            }
            async Task<IList> callbackBusca(string classeDeProduto) => await campanhaTrocaDAO.GetClasseDeProdutoDosProdutosDaCampanhaPorDescricaoAsync(simulacaoTroca.IDCampanhaTroca, classeDeProduto);
            abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_classedeprodutos), classesDeProdutosDisponiveis, sender as View, callbackItemAction, callbackBusca, actionOK, actionLimpar);
        }

        /// <summary>
        /// Photo, attachment, print and copy are always hidden. Save and delete appear only while
        /// SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca is true.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.AddItemSimulacaoTrocaSojaMenu, menu);

            menu.FindItem(Resource.Id.MENU_TIRAR_FOTO).SetVisible(false);
            menu.FindItem(Resource.Id.MENU_GRAVAR_CRONOGRAMA).SetVisible(SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca);

            menu.FindItem(Resource.Id.MENU_ANEXAR_ARQUIVO).SetVisible(false);
            menu.FindItem(Resource.Id.MENU_APAGAR).SetVisible(SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca);

            menu.FindItem(Resource.Id.MENU_IMPRIMIR).SetVisible(false);
            menu.FindItem(Resource.Id.MENU_COPIAR).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Writes Valor into a monetary field. Monetary mode is switched off, the raw text is set,
        /// then the mode is switched back on with the activity's moeda and the campaign's decimal
        /// places. This requires _campanhaTroca, whose CasasDecimais is read.
        /// </summary>
        private void AtribuirValorMoeda(CustomFormEditText Campo, string Valor)
        {
            Campo.attr_isMonetario = false;
            Campo.attr_monetarioMoeda = null;
            Campo.attr_monetarioExibirSimbolo = false;
            Campo.attr_casasDecimais = null;
            Campo.Commit();
            Campo.Text = Valor;
            Campo.attr_isMonetario = true;
            Campo.attr_monetarioMoeda = moeda;
            Campo.attr_monetarioExibirSimbolo = false;
            Campo.attr_casasDecimais = _campanhaTroca.CasasDecimais.ToString();
            Campo.Commit();
        }

        /// <summary>
        /// Tells Salvar whether anything differs from the stored item; a new item always counts as
        /// changed. produtoSelecionado must be set, because its idProduto is read.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (itemSimulacaoTroca == null)
                return true;
            if (!produtoSelecionado.idProduto.Equals(itemSimulacaoTroca.IDProduto))
                return true;
            if (!ovTXT_Dose.Text.ToDecimal().Equals(itemSimulacaoTroca.Dose))
                return true;
            if (!ovTXT_Area.Text.ToDecimal().Equals(itemSimulacaoTroca.Area))
                return true;
            if (!ovTXT_NumeroAplicacao.Text.ToInt().Equals(itemSimulacaoTroca.NumeroAplicacao))
                return true;
            if (!String.IsNullOrEmpty(ovTXT_QuantidadeCalculada.Text))
            {
                if (!ovTXT_QuantidadeCalculada.Text.ToDecimal().Value.Equals(itemSimulacaoTroca.QuantidadeCalculada))
                    return true;
            }
            if (!ovTXT_Quantidade.Text.ToDecimal().Equals(itemSimulacaoTroca.Quantidade))
                return true;
            // The total is parsed with configMonetariaSemPrefixo, the same formatter that wrote
            // it.
            if (!DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Total.Text, configMonetariaSemPrefixo).Equals(itemSimulacaoTroca.Valor))
                return true;
            return false;
        }

        /// <summary>
        /// Runs after AssociaValoresCampos, so itemSimulacaoTroca already exists. The area must be
        /// present, positive and no larger than the simulation's area; e.g. with a simulation area
        /// of 100, 120 is rejected and 100 passes.
        /// </summary>
        private bool ValidaDados()
        {
            if (ovTXT_Area.Text == "" || ovTXT_Area.Text.ToDecimal() <= 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_tarefa_obrigatoria, DCMessagePosition.Middle);
                // An invalid area is cleared on the item and in the field before the focus returns
                // to it.
                itemSimulacaoTroca.Area = null;
                ovTXT_Area.Text = "";
                ovTXT_Area.RequestFocus();
                return false;
            }
            if (ovTXT_Area.Text.ToDecimal() > simulacaoTroca.Area)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_tarefa_areaaplicadamaiorareatotal, DCMessagePosition.Middle);
                ovTXT_Area.RequestFocus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the typed quantity against the campaign's minimum for the product; a minimum of 0
        /// or less disables the check.
        /// </summary>
        private bool ValidarQuantidadeItens()
        {
            long? IdProduto = produtoSelecionado.idProduto;
            decimal? Quantidade = ovTXT_Quantidade.Text.ToDecimal();
            if (IdProduto != null)
            {
                decimal Quantidademinima = campanhaTrocaDAO.GetQuantidadeMinimaItem(simulacaoTroca.IDCampanhaTroca, IdProduto.Value);
                // With a null quantity the lifted comparison is false, so an empty quantity
                // passes. E.g. a minimum of 10 rejects 8 and accepts 10.
                if (Quantidademinima > 0 && Quantidademinima > Quantidade)
                {
                    // The message uses the product's sales unit abbreviation, or the currency
                    // prefix when that is null.
                    string sigla = ProdutoRepository.Instance.GetUnidadeMedidaVendaProduto(IdProduto.Value).sigla
                        ?? this.moeda.Prefixo;

                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_tarefa_quantidademinima)
                                                                + ": " + Quantidademinima.ToString() + " " + sigla + ". "
                                                                + GetString(Resource.String.msg_aumenteaquantidadeitem), DCMessagePosition.Middle);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the item was saved or nothing changed, and false when a check or the
        /// repository save fails. The order is form validation, minimum quantity, change check,
        /// copying the fields, area checks, save, then the schedule rebuild, which runs only after
        /// a successful save.
        /// </summary>
        public bool Salvar()
        {
            if (!fv.Validate(FormElements))
                return false;

            // If this takes focus from ovTXT_Valor, OvTXT_ValorProduto_FocusChange runs and
            // refills an empty price before the fields are read.
            ovTL_Parent.RequestFocus();

            if (!ValidarQuantidadeItens())
                return false;

            // An unchanged item skips both the save and RecalcularVencimentos but still counts as
            // success, so the menu handler closes the screen.
            if (!AlterouRegistro())
                return true;

            AssociaValoresCampos();

            if (!ValidaDados())
                return false;

            bool result = itemSimulacaoTrocaDAO.Salvar(itemSimulacaoTroca);
            if (result)
            {
                RecalcularVencimentos();
                return result;
            }
            else
                return false;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.MENU_GRAVAR_CRONOGRAMA:
                    // When TipoCampanhaInsumo is 1, an empty or zero number of applications blocks
                    // the save with a message.
                    if (campanhaTroca.TipoCampanhaInsumo == 1)
                    {
                        if ((string.IsNullOrEmpty(ovTXT_NumeroAplicacao.Text) ? 0 : ovTXT_NumeroAplicacao.Text.ToInt().Value) == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_tarefa_obriganumaplicacoes), DCMessagePosition.Middle);
                            return base.OnOptionsItemSelected(item);
                        }
                    }
                    // The screen closes only when Salvar returns true; otherwise it stays open
                    // with whatever message the checks showed.
                    if (Salvar())
                    {
                        Finish();
                    }
                    break;
                case Resource.Id.MENU_APAGAR:
                    this.abreConfirmacao(ref builder, Resource.String.label_confirmar,
                        Resource.String.msg_excluirregistro,
                                delegate (object s1, DialogClickEventArgs e1)
                                {
                                    // An item with an ID other than -1 is deleted and the schedule
                                    // rebuilt; if Excluir fails, the screen stays open. An item
                                    // that was never saved just closes with Result.Ok.
                                    if (itemSimulacaoTroca != null && itemSimulacaoTroca.IDItemSimulacaoTroca != -1)
                                    {
                                        if (itemSimulacaoTrocaDAO.Excluir(itemSimulacaoTroca.IDItemSimulacaoTroca))
                                        {
                                            RecalcularVencimentos();
                                            SetResult(Result.Ok);
                                            Finish();
                                        }
                                    }
                                    else
                                    {
                                        SetResult(Result.Ok);
                                        Finish();
                                    }
                                },
                                delegate (object s1, DialogClickEventArgs e1)
                                {
                                },
                        false);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Rebuilds the VencimentoSimulacaoTroca entries after the items change, only when
        /// habilitarPrazos is on and the simulation is editable. The list in
        /// SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico is used when it has entries;
        /// otherwise the list is read from the repository. The result then goes through
        /// CorrigirArredondamento and SalvarVencimentos.
        /// </summary>
        private void RecalcularVencimentos()
        {
            if (!habilitarPrazos)
                return;
            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca)
                return;
            var vencimentos = new List<VencimentoSimulacaoTroca>();
            if (SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico == null || SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico.Count == 0)
            {
                vencimentos = VencimentoSimulacaoTrocaRepository.Instance.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);

            }
            else
            {
                vencimentos = SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico;
            }
            CampanhaTroca campanha = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            var itens = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            var prazosCampanha = new List<PrazoCampanhaTroca>();
            // Silo-specific PrazoCampanhaTroca rows take precedence. The campaign-wide rows are
            // used when there is no silo or the silo has none.
            if (IDSilo.HasValue)
            {
                prazosCampanha = VencimentoSimulacaoTrocaRepository.Instance.GetPrazosPorCampanhaESilo(campanhaTroca.IDCampanhaTroca, IDSilo.Value);
            }
            if (prazosCampanha == null || prazosCampanha.Count == 0)
            {
                prazosCampanha = VencimentoSimulacaoTrocaRepository.Instance.GetPrazosPorCampanha(campanha.IDCampanhaTroca);
            }
            // With no existing entries, one new entry is created per PrazoCampanhaTroca, provided
            // both terms and items exist; otherwise the list stays empty.
            if (vencimentos == null || vencimentos.Count == 0)
            {
                foreach (var item in vencimentos)
                {
                    item.Removido = 1;
                    item.Novo = 0;
                }
                if (prazosCampanha != null && prazosCampanha.Count > 0
                    && itens != null && itens.Count > 0)
                {
                    // The item total is split evenly and rounded to the campaign's decimal places,
                    // e.g. 1000 over 3 terms gives 333.33 each at two decimals;
                    // CorrigirArredondamento may later add the remainder.
                    decimal SomaItens = itens.Sum(x => x.Valor);
                    foreach (var prazo in prazosCampanha)
                    {
                        VencimentoSimulacaoTroca novoVencimento = new VencimentoSimulacaoTroca();
                        novoVencimento.Novo = 1;
                        novoVencimento.Removido = 0;
                        novoVencimento.IDVencimentoSimulacaoTroca = DralaTra.getInstance().getNextID("VENCIMENTOSIMULACAOTROCA");

                        novoVencimento.IDSimulacaoTroca = simulacaoTroca.IDSimulacaoTroca;
                        novoVencimento.Parcela = prazo.Parcela;

                        // Without either field, the due date is today with 0 days. DiasVencimento
                        // gives today plus its whole days, since the cast drops fractions (30.7
                        // becomes 30). A DataVencimento, when set, wins, and the day count is
                        // recomputed from it.
                        var diasVencimento = 0;
                        var DataVencimento = CRM.DAO.Contexto.Instance.DataHoraAtual.Date;
                        if (prazo.DiasVencimento != null)
                        {
                            var diasVencimentoDecimal = prazo.DiasVencimento;
                            diasVencimento = (int)diasVencimentoDecimal.Value;

                            var DataHoraAtual = CRM.DAO.Contexto.Instance.DataHoraAtual.Date;
                            DataVencimento = DataHoraAtual.AddDays(diasVencimento);
                        }
                        if (prazo.DataVencimento != null)
                        {
                            DataVencimento = prazo.DataVencimento.Value;
                            diasVencimento = (int)(DataVencimento.Subtract(CRM.DAO.Contexto.Instance.DataHoraAtual.Date)).TotalDays;
                        }
                        novoVencimento.Prazo = (decimal)diasVencimento;
                        novoVencimento.DataVencimento = DataVencimento;
                        if (novoVencimento.IDPrazoCampanhaTroca != null && novoVencimento.IDPrazoCampanhaTroca != 0)
                            novoVencimento.IDPrazoCampanhaTroca = prazo.IDPrazoCampanhaTroca;
                        else
                            novoVencimento.IDPrazoCampanhaTroca = null;
                        novoVencimento.IDPrazoCampanhaTroca = prazo.IDSiloPrazoCampanhaTroca;

                        novoVencimento.IDUnidadeDeMedidaBase = null;
                        novoVencimento.UnidadeDeMedidaBase = "";
                        novoVencimento.IDUnidadeDeMedidaComercial = null;
                        novoVencimento.UnidadeDeMedidaComercial = "";
                        novoVencimento.PercentualAcrescimoPostergacao = 0;
                        // ValorPrazo and ValorPrazoOriginal keep the term's own value, while Valor
                        // holds this entry's share of the items.
                        novoVencimento.ValorPrazo = prazo.Valor;
                        novoVencimento.ValorPrazoOriginal = prazo.Valor;
                        novoVencimento.Valor = Math.Round((SomaItens / prazosCampanha.Count), campanhaTroca.CasasDecimais);
                        vencimentos.Add(novoVencimento);
                    }
                }
            }
            else
            {
                // Existing entries keep their dates. Each entry not marked removed is flagged
                // Atualizado and gets an equal share of the current item total, which is 0 when
                // the simulation has no items.
                decimal SomaItens = 0;
                if (itens != null && itens.Count > 0)
                {
                    SomaItens = itens.Sum(x => x.Valor);
                }
                foreach (var vencimento in vencimentos.Where(s => s.Removido != 1))
                {
                    vencimento.Atualizado = 1;
                    vencimento.Novo = 0;
                    vencimento.Removido = 0;
                    // E.g. items totalling 900 over two active entries give 450 each.
                    vencimento.Valor = Math.Round((SomaItens / (vencimentos.Where(s => s.Removido != 1).Count())), campanhaTroca.CasasDecimais);
                }
            }
            // Rounding is corrected before saving so the saved entries add up to the items.
            vencimentos = CorrigirArredondamento(vencimentos);
            SalvarVencimentos(vencimentos);
        }

        /// <summary>
        /// When TipoCampanhaInsumo is not 0, makes the active entries add up to the item total.
        /// Both sides are summed after rounding each value to the campaign's decimal places, and
        /// the difference goes onto the last active entry. E.g. items of 1000 and entries of 333.33
        /// × 3 = 999.99 move 0.01 to the last, which becomes 333.34; a negative difference lowers
        /// it.
        /// </summary>
        public List<VencimentoSimulacaoTroca> CorrigirArredondamento(List<VencimentoSimulacaoTroca> listVencimentoSimulacaoTroca)
        {
            if (campanhaTroca.TipoCampanhaInsumo == 0) return listVencimentoSimulacaoTroca;
            if (listVencimentoSimulacaoTroca == null || listVencimentoSimulacaoTroca.Count == 0) return listVencimentoSimulacaoTroca;
            var listOrcamentoItem = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            if (listOrcamentoItem == null || listOrcamentoItem.Count == 0) return listVencimentoSimulacaoTroca;
            decimal valorItemTotal = listOrcamentoItem.Sum(o => Math.Round(Convert.ToDecimal(o.Valor), campanhaTroca.CasasDecimais));
            decimal valorParcelasTotal = listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).Sum(x => Math.Round(x.Valor, campanhaTroca.CasasDecimais));
            if (valorItemTotal != valorParcelasTotal)
            {
                listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).Last().Valor += valorItemTotal - valorParcelasTotal;
            }
            return listVencimentoSimulacaoTroca;
        }

        /// <summary>
        /// Deletes the entries marked removed first, then inserts those marked Novo and updates
        /// those flagged Atualizado; any other entry is left alone. Each repository failure throws
        /// with msg_erroaosalvarvencimento.
        /// </summary>
        private void SalvarVencimentos(List<VencimentoSimulacaoTroca> vencimentos)
        {
            if (!habilitarPrazos)
                return;
            foreach (var vencimento in vencimentos)
            {
                if (vencimento.Removido == 1 && !VencimentoSimulacaoTrocaRepository.Instance.Excluir(vencimento.IDVencimentoSimulacaoTroca))
                {
                    throw new Exception(GetString(Resource.String.msg_erroaosalvarvencimento));
                }
            }
            // Removed entries are filtered out here, so they are neither saved nor shared.
            vencimentos = vencimentos.Where(s => s.Removido != 1).ToList();
            foreach (var vencimento in vencimentos)
            {
                if (vencimento.Novo == 1)
                {
                    if (!VencimentoSimulacaoTrocaRepository.Instance.Salvar(vencimento))
                    {
                        throw new Exception(GetString(Resource.String.msg_erroaosalvarvencimento));
                    }
                }
                else
                {
                    if (vencimento.Atualizado == 1 && !VencimentoSimulacaoTrocaRepository.Instance.Atualizar(vencimento))
                    {
                        throw new Exception(GetString(Resource.String.msg_erroaosalvarvencimento));
                    }
                }
            }
            // The surviving list becomes the shared static list, which the next
            // RecalcularVencimentos call uses instead of reading the repository.
            SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico = vencimentos;
        }

        /// <summary>
        /// Copies the form into the item and creates it if it is new. The total must
        /// parse, because .Value is called on it. Empty dose, area or number of applications
        /// become 0.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            if (itemSimulacaoTroca == null)
            {
                itemSimulacaoTroca = new ItemSimulacaoTroca();
            }
            itemSimulacaoTroca.IDSimulacaoTroca = simulacaoTroca.IDSimulacaoTroca;
            itemSimulacaoTroca.IDProduto = produtoSelecionado.idProduto;
            itemSimulacaoTroca.Produto_Descricao = produtoSelecionado.descricao;
            // The typed unit price is kept as ValorUnitarioProduto, which PreencheTela prefers
            // when the item is reopened.
            itemSimulacaoTroca.ValorUnitarioProduto = ovTXT_Valor.Text.ToDecimal();
            itemSimulacaoTroca.Dose = ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
            itemSimulacaoTroca.Area = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
            itemSimulacaoTroca.NumeroAplicacao = ovTXT_NumeroAplicacao.Text.ToInt().GetValueOrDefault();
            itemSimulacaoTroca.QuantidadeCalculada = ovTXT_QuantidadeCalculada.Text.ToDecimal();
            itemSimulacaoTroca.Quantidade = ovTXT_Quantidade.Text.ToDecimal();
            decimal? valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Total.Text, configMonetariaSemPrefixo);
            itemSimulacaoTroca.Valor = valor.Value;
            return true;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            fv.PrepareValidation(FormElements);
            FormElements = el.ItensMenu(ovTL_Parent);
        }

        /// <summary>
        /// The product is cleared first, so the recalculations that the cleared texts trigger see
        /// no product. Clearing the dose runs calculaQuantidade, which then writes empty
        /// quantities, and the emptied quantity sets the total to 0. Area and number of
        /// applications are kept.
        /// </summary>
        private void limparCampos()
        {
            produtoSelecionado = null;
            ovTXT_Produto.Text = "";
            ovTXT_Valor.Text = "";
            ovTXT_Dose.Text = "";
            ovTXT_QuantidadeCalculadaSigla.Text = "";
            ovTXT_QuantidadeCalculadaUnBaseSigla.Text = "";
            ovTXT_QuantidadeSigla.Text = "";
        }

        /// <summary>
        /// Computes the quantity in presentation units as dose × area × applications ÷
        /// quantidadeApresentacao, and the base quantity as the same product without the division.
        /// A missing product or input returns early, and the finally block then writes empty text
        /// to all three fields, because string.Format prints a null argument as empty.
        /// </summary>
        private void calculaQuantidade()
        {
            decimal? QuantidadeCalculada = null;
            decimal? Quantidade = null, qtdCalculadaBase = null;
            try
            {
                if (produtoSelecionado == null)
                    return;
                var Dose = ovTXT_Dose.Text.ToDecimal();
                if (!Dose.HasValue)
                    return;
                var Area = ovTXT_Area.Text.ToDecimal();
                if (!Area.HasValue)
                    return;
                var NumeroAplicacao = ovTXT_NumeroAplicacao.Text.ToDecimal();
                if (!NumeroAplicacao.HasValue)
                    return;
                // E.g. dose 2, area 10, 3 applications and a presentation of 20 give 60 ÷ 20 = 3.
                QuantidadeCalculada = (Dose * Area) * NumeroAplicacao / (produtoSelecionado.quantidadeApresentacao);

                Quantidade = QuantidadeCalculada;
                qtdCalculadaBase = (Dose * Area) * NumeroAplicacao;
            }
            finally
            {
                if(Quantidade != null)
                {
                    // With ArredondarQuantidade, a quantity that is not a multiple of
                    // quantidadeFracao is raised to the next multiple; e.g. 3 with a fraction of 2
                    // becomes ceiling(1.5) × 2 = 4, while the calculated quantity stays 3.
                    if(campanhaTroca.ArredondarQuantidade && Quantidade%produtoSelecionado.quantidadeFracao != 0)
                    {
                        Quantidade = Math.Ceiling(Quantidade.Value/produtoSelecionado.quantidadeFracao.Value) * produtoSelecionado.quantidadeFracao.Value;
                    }
                }
                // The nested Format builds "{0:n3}", so values show three decimals and the current
                // culture's group separators.
                ovTXT_QuantidadeCalculada.Text = string.Format(string.Format("{{0:n{0}}}", 3), QuantidadeCalculada);
                // Writing the quantity raises its TextChanged, which recalculates the total.
                ovTXT_Quantidade.Text = string.Format(string.Format("{{0:n{0}}}", 3), Quantidade);
                ovTXT_QuantidadeCalculadaUnBase.Text = string.Format(string.Format("{{0:n{0}}}", 3), qtdCalculadaBase);
            }
        }

        /// <summary>
        /// The total is unit price × quantity, written through configMonetariaSemPrefixo without a
        /// symbol and with that formatter's decimal places. A missing campaign, product or quantity
        /// writes 0 instead; e.g. price 12.5 × quantity 4 shows 50.
        /// </summary>
        private void calculaValorTotal()
        {
            decimal? valor = null;
            try
            {
                if (campanhaTroca == null)
                    return;

                if (produtoSelecionado == null)
                    return;
                var Quantidade = ovTXT_Quantidade.Text.ToDecimal();
                if (!Quantidade.HasValue)
                    return;

                decimal Valor = ovTXT_Valor.Text.ToDecimalOrDefault(0);
                valor = Valor * Quantidade;
            }
            finally
            {
                ovTXT_Total.Text = String.Format(configMonetariaSemPrefixo, "{0:C}", valor ?? 0);
            }
        }
    }
}
