/*
 * Edits one line of an exchange simulation: a product with dose, area, number of applications,
 * quantity and values. OnCreate reads string IDs from the intent, loads the simulation, its
 * campaign and the line from repository singletons. Assigning the campaign builds the currency
 * formatters and configures the monetary fields, and AjustaCamposPelaCampanhaTroca and
 * PreencheTela then shape and fill the screen. Text-change handlers chain calculaQuantidade into
 * calculaValorTotal, which write the computed quantities and values back into the fields. Salvar
 * validates, detects changes, copies the fields into the line and persists it, and
 * RecalcularVencimentos then rebuilds the due-date installments, balances their rounding and saves
 * them. The installment list is shared through the static
 * SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico, which calculaValorTotal and
 * RecalcularVencimentos read and SalvarVencimentos replaces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.campanhatroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// The listed configuration changes are handled by the running activity instead of restarting
    /// it, so rotating or resizing keeps the selected product, class and loaded entities held in
    /// instance fields.
    /// </summary>
    [Activity(Label = "ItemSimulacaoTrocaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden |
                                                                           ConfigChanges.Orientation |
                                                                           ConfigChanges.ScreenSize)]
    public class ItemSimulacaoTrocaActivity : CRMActivity
    {
        /// <summary>
        /// Passed by ref to abreConfirmacao for the delete confirmation, so the same builder field
        /// is reused on every delete request.
        /// </summary>
        AlertDialog.Builder builder;
        /// <summary>
        /// Currency of the current campaign, chosen in the campanhaTroca setter. It stays null
        /// until a campaign is assigned, and AtribuirValormOEDA writes it back into each monetary
        /// field.
        /// </summary>
        private Moeda moeda = null;

        private CampanhaTroca _campanhaTroca = null;
        /// <summary>
        /// Optional silo from the intent. When it has a value, installment terms are looked up by
        /// campaign and silo first, and the campaign-only terms are used when that lookup returns
        /// none.
        /// </summary>
        private long? IDSilo;

        /// <summary>
        /// The setter does real work beyond storing the value. It fills a missing campaign currency
        /// from configuration, picks the currency, rebuilds the three formatters with the
        /// campaign's decimal counts, and reconfigures the monetary fields. Because it touches
        /// views, it must be assigned only after SetContentView. Assigning null stores null and
        /// skips everything else, which leaves the formatters built by the field initializers.
        /// </summary>
        private CampanhaTroca campanhaTroca
        {
            get { return this._campanhaTroca; }
            set
            {
                _campanhaTroca = value;
                if (_campanhaTroca == null)
                {
                    return;
                }
                if (_campanhaTroca.Moeda == null)
                {
                    // Writes the configured currency into the loaded campaign object itself, so
                    // later reads of Moeda in this activity see the configured value.
                    _campanhaTroca.Moeda = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA)?.valor;
                }
                // Starts from the default currency and replaces it only when the campaign has a
                // non-empty Moeda. The handled string must convert to an integer through
                // Convert.ToInt64.
                moeda = DCConfiguracoesMonetarias.GetMoedaPadrao();
                if (!string.IsNullOrEmpty(_campanhaTroca.Moeda))
                {
                    moeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(_campanhaTroca.Moeda)));
                }
                // The prefixed formatter supplies the currency symbol for labels in OnCreate. The
                // unprefixed one parses typed values in AlterouRegistro. Both use CasasDecimais,
                // so with 2 decimals a value is written as 12,50 or 12.50, depending on culture.
                configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(moeda, true);
                configMonetariaComPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaComPrefixo.NumberDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(moeda, false);
                configMonetariaSemPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                configMonetariaSemPrefixo.NumberDecimalDigits = _campanhaTroca.CasasDecimais;
                // A third formatter uses CasasDecimais_ValorComercial instead. This lets
                // commercial totals carry a different precision than money values.
                configMonetariaSemPrefixo_ValorComercial = DCConfiguracoesMonetarias.GetNumberFormatter(moeda, false);
                configMonetariaSemPrefixo_ValorComercial.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais_ValorComercial;
                configMonetariaSemPrefixo_ValorComercial.NumberDecimalDigits = _campanhaTroca.CasasDecimais_ValorComercial;
                // Os campos monetários precisam ser exibidos com base nas configurações de quantidades de casas decimais da Campanha Troca.
                ovTXT_ValorProduto.attr_isMonetario = true;
                ovTXT_ValorProduto.attr_monetarioMoeda = moeda;
                ovTXT_ValorProduto.attr_monetarioExibirSimbolo = false;
                ovTXT_ValorProduto.attr_casasDecimais = _campanhaTroca.CasasDecimais.ToString();
                ovTXT_ValorProduto.Commit();
                ovTXT_Valor.attr_isMonetario = true;
                ovTXT_Valor.attr_monetarioMoeda = moeda;
                ovTXT_Valor.attr_monetarioExibirSimbolo = false;
                ovTXT_Valor.attr_casasDecimais = _campanhaTroca.CasasDecimais.ToString();
                ovTXT_Valor.Commit();
                ovTXT_ValorProdutoPostergacao.attr_isMonetario = true;
                ovTXT_ValorProdutoPostergacao.attr_monetarioMoeda = moeda;
                ovTXT_ValorProdutoPostergacao.attr_monetarioExibirSimbolo = false;
                ovTXT_ValorProdutoPostergacao.attr_casasDecimais = _campanhaTroca.CasasDecimais.ToString();
                ovTXT_ValorProdutoPostergacao.Commit();
                // The commercial total is a plain number, not a monetary value, so only its
                // decimal count is set and no currency is attached.
                ovTXT_TotalComercial.attr_isMonetario = false;
                ovTXT_TotalComercial.attr_casasDecimais = _campanhaTroca.CasasDecimais_ValorComercial.ToString();
                ovTXT_TotalComercial.Commit();
                // Validation is prepared on the current FormElements first, and FormElements is
                // then rebuilt from the parent table. OnActivityResult follows the same order, and
                // OnCreate uses the reverse order.
                fv.PrepareValidation(FormElements);
                FormElements = el.ItensMenu(ovTL_Parent);
            }
        }

        private SimulacaoTroca simulacaoTroca { get; set; }
        private ItemSimulacaoTroca itemSimulacaoTroca { get; set; }
        //a área é setada no fragment de listagem dos itensDaSimulacaoTroca
        private decimal? area { get; set; }

        /// <summary>
        /// Repository singletons captured once per activity instance. All loads and saves in this
        /// screen go through these, except the installment repository, which is reached through its
        /// Instance each time.
        /// </summary>
        private global::com.pelnedex.crm.arquitetura.repository.campanhatroca.CampanhaTrocaRepository campanhaTrocaDAO { get; set; } = global::com.pelnedex.crm.arquitetura.repository.campanhatroca.CampanhaTrocaRepository.Instance;
        private SimulacaoTrocaRepository simulacaoTrocaDAO { get; set; } = SimulacaoTrocaRepository.Instance;
        private ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO { get; set; } = ItemSimulacaoTrocaRepository.Instance;
        private ProdutoRepository produtoDAO { get; set; } = global::com.pelnedex.crm.arquitetura.repository.produto.ProdutoRepository.Instance;

        /// <summary>
        /// Initial formatters built from the default currency. They remain in use when no
        /// simulation ID arrives, because the campaign setter then never runs.
        /// </summary>
        private NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao());
        private NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao());
        private NumberFormatInfo configMonetariaSemPrefixo_ValorComercial = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao());

		private ProdutoTroca _produtoSelecionado = null;
		/// <summary>
		/// The setter normalizes the product in place. A null or zero presentation or fraction
		/// quantity becomes 1, and a negative one becomes its absolute value, so -6 becomes 6. This
		/// guarantees that calculaQuantidade never divides by zero or by a negative size. The
		/// normalization changes the ProdutoTroca object returned by the repository.
		/// </summary>
		private ProdutoTroca produtoSelecionado
		{
			get { return this._produtoSelecionado; }
			set { _produtoSelecionado = value;
				if(_produtoSelecionado != null)
				{
					if(_produtoSelecionado.quantidadeApresentacao.GetValueOrDefault() == 0)
					{
						_produtoSelecionado.quantidadeApresentacao = 1;
					}
					if(_produtoSelecionado.quantidadeApresentacao < 0)
					{
						_produtoSelecionado.quantidadeApresentacao = Math.Abs(_produtoSelecionado.quantidadeApresentacao.Value);
					}

					if(_produtoSelecionado.quantidadeFracao.GetValueOrDefault() == 0)
					{
						_produtoSelecionado.quantidadeFracao = 1;
					}
					if(_produtoSelecionado.quantidadeFracao < 0)
					{
						_produtoSelecionado.quantidadeFracao = Math.Abs(_produtoSelecionado.quantidadeFracao.Value);
					}
				}
			}
		}
		private ClasseDeProduto classedeProdutoSelecionada = null;
		private List<ProdutoTroca> produtosDisponiveis = null;
		private List<ClasseDeProduto> classesDeProdutosDisponiveis = null;
		/// <summary>
		/// Read once when the activity is constructed, and true only when the configured value is
		/// exactly "1". When true, base units are computed by dividing by each term's own price.
		/// When false, they are divided by the campaign's ValorTroca.
		/// </summary>
		private bool habilitarPrazos = "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SIMULACAOTROCA_HABILITARPRAZOS)?.valor);

		#region "OBJETOS"
		/// <summary>
		/// Every view property calls FindViewById on each access. The properties return nothing
		/// useful before SetContentView, and each use repeats the lookup.
		/// </summary>
		private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.TL_Parent); } }
		private TableRow ovTR_AreaDose { get { return FindViewById<TableRow>(Resource.Id.TR_AreaDose); } }

		private LinearLayout ovLL_NumeroAplicacao { get { return FindViewById<LinearLayout>(Resource.Id.LL_NumeroAplicacao); } }

		private CustomFormEditText ovTXT_Produto { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Produto); } }
		private TextView ovLB_Dose { get { return FindViewById<TextView>(Resource.Id.LB_Dose); } }
		private EditText ovTXT_Dose { get { return FindViewById<EditText>(Resource.Id.TXT_Dose); } }
		private TextView ovLB_Area { get { return FindViewById<TextView>(Resource.Id.LB_Area); } }
		private EditText ovTXT_Area { get { return FindViewById<EditText>(Resource.Id.TXT_Area); } }
		private TextView ovLB_NumeroAplicacao { get { return FindViewById<TextView>(Resource.Id.LB_NumeroAplicacao); } }
		private EditText ovTXT_NumeroAplicacao { get { return FindViewById<EditText>(Resource.Id.TXT_NumeroAplicacao); } }
		private CustomFormEditText ovTXT_QuantidadeCalculada { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_QuantidadeCalculada); } }
		private CustomFormEditText ovTXT_Quantidade { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Quantidade); } }
		private CustomFormEditText ovTXT_QuantidadeCalculadaUnBase { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_QuantidadeCalculadaUnBase); } }
		private CustomFormEditText ovTXT_QuantidadeCalculadaUnBaseSigla { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_QuantidadeCalculadaUnBase_Sigla); } }
		private CustomFormEditText ovTXT_QuantidadeCalculadaSigla { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_QuantidadeCalculada_Sigla); } }
		private CustomFormEditText ovTXT_QuantidadeSigla { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Quantidade_Sigla); } }
		private TextView ovLB_QuantidadeCalculada { get { return FindViewById<TextView>(Resource.Id.LB_QuantidadeCalculada); } }
		private TextView ovLB_QuantidadeCalculadaUnBase { get { return FindViewById<TextView>(Resource.Id.LB_QuantidadeCalculadaUnBase); } }
		private TextView ovLB_QuantidadeCalculadaUnBaseSigla { get { return FindViewById<TextView>(Resource.Id.LB_QuantidadeCalculadaUnBase_Sigla); } }
		private TextView ovLB_QuantidadeCalculadaSigla { get { return FindViewById<TextView>(Resource.Id.LB_QuantidadeCalculada_Sigla); } }
		private TextView ovLB_QuantidadeSigla { get { return FindViewById<TextView>(Resource.Id.LB_Quantidade_Sigla); } }
		private TextView ovLB_Valor { get { return FindViewById<TextView>(Resource.Id.LB_Valor); } }
		private CustomFormEditText ovTXT_Valor { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_Valor); } }
		private TextView ovLB_ValorPostergacao { get { return FindViewById<TextView>(Resource.Id.LB_ValorPostergacao); } }
		private EditText ovTXT_ValorPostergacao { get { return FindViewById<EditText>(Resource.Id.TXT_ValorPostergacao); } }
		private LinearLayout ovLL_TotalBase { get { return FindViewById<LinearLayout>(Resource.Id.LL_TotalBase); } }
		private TextView ovLB_TotalBase { get { return FindViewById<TextView>(Resource.Id.LB_TotalBase); } }
		private CustomFormEditText ovTXT_TotalBase { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_TotalBase); } }
		private LinearLayout ovLL_TotalComercial { get { return FindViewById<LinearLayout>(Resource.Id.LL_TotalComercial); } }
		private TextView ovLB_TotalComercial { get { return FindViewById<TextView>(Resource.Id.LB_TotalComercial); } }
		private CustomFormEditText ovTXT_TotalComercial { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_TotalComercial); } }
		private CustomFormEditText ovTXT_ValorProduto { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorProduto); } }
		private CustomFormEditText ovTXT_ValorProdutoPostergacao { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorProdutoPostergacao); } }

		private LinearLayout ovLLQuantidade { get { return FindViewById<LinearLayout>(Resource.Id.LL_Quantidade); } }
		private LinearLayout ovLL_ValorProduto { get { return FindViewById<LinearLayout>(Resource.Id.LL_ValorProduto); } }
		private TableRow ovTR_ValorProduto { get { return FindViewById<TableRow>(Resource.Id.TR_ValorProduto); } }
		private TextView ovLB_ValorProduto { get { return FindViewById<TextView>(Resource.Id.LB_ValorProduto); } }
		private TextView ovLB_ValorProdutoPostergacao { get { return FindViewById<TextView>(Resource.Id.LB_ValorProdutoPostergacao); } }

		private CustomFormEditText ovTXT_ClasseDeProduto { get { return FindViewById<CustomFormEditText>(Resource.Id.TXT_ClasseDeProduto); } }
		#endregion

        public ItemSimulacaoTrocaActivity() : base(2131558933, string.Empty, false, false)
        {
        }

		/************************************EVENTS*************************************************/
		protected override void OnCreate(Bundle savedInstanceState)
        {
            // When FechandoActivity reports true, setup stops before the layout is inflated, and
            // no handlers or entities are loaded.
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) { return; }
            SetContentView(Resource.Layout.itemsimulacaotroca_layout);

            // IDs arrive as string extras and are converted with Convert.ToInt64. Setting
            // campanhaTroca here, after SetContentView, triggers the formatter and monetary-field
            // setup in its setter.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSimulacaoTroca")))
            {
                simulacaoTroca = simulacaoTrocaDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca")));
                campanhaTroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            }
            // An empty or missing IDSilo extra leaves IDSilo null, so only campaign-wide terms are
            // used when computing installments.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSilo")))
            {
                IDSilo = Convert.ToInt64(Intent.GetStringExtra("IDSilo"));
            }
            else
            {
                IDSilo = null;
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDItemSimulacaoTroca")))
            {
                itemSimulacaoTroca = itemSimulacaoTrocaDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDItemSimulacaoTroca")));
            }
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("Area")))
            {
                // Parsed with Convert.ToDecimal under the current culture. The string must
                // therefore use the device's decimal separator.
                area = Convert.ToDecimal(Intent.GetStringExtra("Area"));
            }

            // Form labels containing the SIMBOLO_MONETARIO token get the trimmed symbol of the
            // campaign currency, or of the default currency when there is no campaign.
            var monetario = configMonetariaComPrefixo.CurrencySymbol;
            foreach (ItemForm item in FormElements)
            {
                item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", monetario.Trim());
            }
            // These labels are format strings whose {0} receives the trimmed currency symbol. The
            // two total labels receive the simulation's base and commercial unit abbreviations
            // instead.
            ovLB_ValorProduto.Text = string.Format(ovLB_ValorProduto.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());
            ovLB_ValorProdutoPostergacao.Text = string.Format(ovLB_ValorProdutoPostergacao.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());
            ovLB_Valor.Text = string.Format(ovLB_Valor.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());
            ovLB_ValorPostergacao.Text = string.Format(ovLB_ValorPostergacao.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());
            ovLB_TotalBase.Text = string.Format(ovLB_TotalBase.Text, simulacaoTroca.Sigla_Base);
            ovLB_TotalComercial.Text = string.Format(ovLB_TotalComercial.Text, simulacaoTroca.Sigla_Comercial);
            // The dose label comes from configuration and falls back to "Dose" when the setting is
            // absent.
            ovLB_Dose.Text = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SIMULACAOTROCA_NOMENCLATURADOSE)?.valor ?? "Dose";
            // Must run before PreencheTela, because it attaches the Quantidade and product-value
            // handlers whose recalculations fire while PreencheTela writes those fields.
            AjustaCamposPelaCampanhaTroca();
            // Three decimals on the quantity fields matches the ToNumero(3) and "{0:n3}"
            // formatting used when they are filled.
            ovTXT_QuantidadeCalculadaUnBase.SetCasasDecimais(3);
            ovTXT_Quantidade.SetCasasDecimais(3);
            ovTXT_QuantidadeCalculada.SetCasasDecimais(3);

            // The dose, area and application handlers are attached only after PreencheTela.
            // Loading a stored line therefore does not recompute quantities through them, but the
            // Quantidade and product-value handlers attached earlier still call calculaValorTotal.
            PreencheTela();
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements);
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            ovTXT_Dose.TextChanged += ovTXT_Dose_TextChanged;
            ovTXT_Area.TextChanged += ovTXT_Area_TextChanged;
            ovTXT_NumeroAplicacao.TextChanged += ovTXT_NumeroAplicacao_TextChanged;
            ovTXT_ClasseDeProduto.Click += ovTXT_ClasseDeProduto_Click;
        }
        /// <summary>
        /// Writes a value into a monetary field in three steps. It switches monetary formatting off
        /// and commits, sets the raw text, then switches formatting back on with the campaign
        /// currency and decimals and commits again. It dereferences _campanhaTroca, so a campaign
        /// must be loaded. Callers pass "" rather than null for an empty value.
        /// </summary>
        private void AtribuirValormOEDA(CustomFormEditText Campo, string Valor)
        {
            Campo.attr_isMonetario = false;
            Campo.attr_monetarioMoeda = null;
            Campo.attr_monetarioExibirSimbolo = false;
            Campo.attr_casasDecimais = null;
            Campo.Commit();
            Campo.Text = Valor.ToString();
            Campo.attr_isMonetario = true;
            Campo.attr_monetarioMoeda = moeda;
            Campo.attr_monetarioExibirSimbolo = false;
            Campo.attr_casasDecimais = _campanhaTroca.CasasDecimais.ToString();
            Campo.Commit();
        }
        /// <summary>
        /// Returns without changes when there is no campaign. Each call attaches event handlers
        /// again, and OnCreate is its only caller.
        /// </summary>
        private void AjustaCamposPelaCampanhaTroca()
        {
            if (campanhaTroca == null)
            {
                return;
            }
            //campos numéricos
            if (campanhaTroca.TipoCampanhaInsumo.Equals(0))
            {
                ovLB_Dose.Visibility = ViewStates.Gone;
                ovTXT_Dose.Visibility = ViewStates.Gone;
                ovLB_Area.Visibility = ViewStates.Gone;
                ovTXT_Area.Visibility = ViewStates.Gone;
                ovLB_NumeroAplicacao.Visibility = ViewStates.Gone;
                ovTXT_NumeroAplicacao.Visibility = ViewStates.Gone;
                ovLL_NumeroAplicacao.Visibility = ViewStates.Gone;
                ovTXT_NumeroAplicacao.Visibility = ViewStates.Gone;
                ovLB_QuantidadeCalculada.Visibility = ViewStates.Gone;
                ovTXT_QuantidadeCalculada.Visibility = ViewStates.Gone;
                ovLB_QuantidadeCalculadaUnBase.Visibility = ViewStates.Gone;
                ovTXT_QuantidadeCalculadaUnBase.Visibility = ViewStates.Gone;
                ovLB_QuantidadeCalculadaSigla.Visibility = ViewStates.Gone;
                ovTXT_QuantidadeCalculadaSigla.Visibility = ViewStates.Gone;
                ovLB_QuantidadeCalculadaUnBaseSigla.Visibility = ViewStates.Gone;
                ovTXT_QuantidadeCalculadaUnBaseSigla.Visibility = ViewStates.Gone;
                ovTXT_Quantidade.Enabled = true;
                ovTXT_Quantidade.attr_isRequired = true;
                ovTXT_Quantidade.TextChanged += OvTXT_Quantidade_TextChanged;
            }
            else
            {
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
                ovTXT_Quantidade.Enabled = false;
                ovTXT_Quantidade.attr_isRequired = false;
                ovTXT_Quantidade.TextChanged += OvTXT_Quantidade_TextChanged;
            }
            // Verifica se o valor do Produto está habilitado para o usuário
            if (campanhaTroca.PermiteEditarValorProduto.Equals(1))
            {
                ovTXT_ValorProduto.Enabled = true;
                ovTXT_ValorProduto.FocusChange += OvTXT_ValorProduto_FocusChange;
                ovTXT_ValorProduto.TextChanged += OvTXT_ValorProduto_TextChanged;
            }
            // Verifica se os valores precisam ser ocultados de acordo com a Campanha/Regra
            if (campanhaTroca.OcultarValoresSimulacaoTroca.Equals(1))
            {
                ovLB_Valor.Visibility = ViewStates.Gone;
                ovTXT_Valor.Visibility = ViewStates.Gone;
                ovLB_ValorProduto.Visibility = ViewStates.Gone;
                ovTXT_ValorProduto.Visibility = ViewStates.Gone;
                ovLB_ValorProdutoPostergacao.Visibility = ViewStates.Gone;
                ovTXT_ValorProdutoPostergacao.Visibility = ViewStates.Gone;
                ovLB_ValorPostergacao.Visibility = ViewStates.Gone;
                ovTXT_ValorPostergacao.Visibility = ViewStates.Gone;
            }
            if (campanhaTroca.TipoCampanhaInsumo.Equals(0))
            {
                ovLL_ValorProduto.Visibility = ViewStates.Visible;
            }
            // Both totals are always hidden, whatever the campaign. They are still computed,
            // compared in AlterouRegistro and saved.
            ovLB_TotalComercial.Visibility = ViewStates.Gone;
            ovTXT_TotalComercial.Visibility = ViewStates.Gone;
            ovLB_TotalBase.Visibility = ViewStates.Gone;
            ovTXT_TotalBase.Visibility = ViewStates.Gone;
        }

        private void OvTXT_ValorProduto_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // An emptied price field does not trigger a recalculation. The previous totals stay on
            // screen until another input changes or focus leaves the field.
            if (string.IsNullOrEmpty(ovTXT_ValorProduto.Text))
                return;

            calculaValorTotal();
        }

        private void OvTXT_ValorProduto_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            // When the field loses focus empty and a product is selected, the catalog price is
            // restored. Salvar relies on this by moving focus away before reading the fields.
            if (!e.HasFocus && string.IsNullOrEmpty(ovTXT_ValorProduto.Text) && produtoSelecionado != null)
            {
                ovTXT_ValorProduto.Text = produtoSelecionado.Valor.ToNumero(campanhaTroca.CasasDecimais);
            }
        }

        /// <summary>
        /// This handler also fires when calculaQuantidade writes Quantidade. A dose, area or
        /// application edit therefore runs calculaValorTotal twice: once through this handler and
        /// once directly.
        /// </summary>
        private void OvTXT_Quantidade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            calculaValorTotal();
        }

        private void ovTXT_NumeroAplicacao_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Quantity is recomputed first because calculaValorTotal reads the Quantidade field
            // that calculaQuantidade writes.
            calculaQuantidade();
            calculaValorTotal();
        }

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

        //acerta tela ----------------------------------------------------------------------------------
        private void PreencheTela()
        {
            //campos que não estão no fragment
            ovTXT_Dose.Enabled = campanhaTroca?.AlteraDose ?? false;
            // The intent area is shown with three decimals, or left blank. For an existing line it
            // is overwritten a few lines below by the stored area.
            ovTXT_Area.Text = area.HasValue ? area.Value.ToNumero(3) : "";
            if (itemSimulacaoTroca != null)
            {
                // The product is looked up by campaign and product ID. It can come back null when
                // the product is no longer in the campaign, and the text then falls back to the
                // description stored on the line.
                produtoSelecionado = campanhaTrocaDAO.GetProdutoTrocaPorIDProduto(itemSimulacaoTroca.IDCampanhaTroca, itemSimulacaoTroca.IDProduto);
                classedeProdutoSelecionada = campanhaTrocaDAO.GetClasseDeProdutoPorProduto(itemSimulacaoTroca.IDProduto);
                ovTXT_Produto.Text = produtoSelecionado?.descricao ?? itemSimulacaoTroca.Produto_Descricao;
                ovTXT_ClasseDeProduto.Text = classedeProdutoSelecionada?.descricao ?? "";
                // Unit price is the stored ValorUnitarioProduto. When that is absent, it is Valor
                // divided by Quantidade, and 0 when there is no quantity. For example, Valor 150
                // and Quantidade 3 give 50.
                var produtoPrecoUnitario = itemSimulacaoTroca.ValorUnitarioProduto ?? (itemSimulacaoTroca.Quantidade == null ? 0 : itemSimulacaoTroca.Valor / itemSimulacaoTroca.Quantidade.Value);
                ovTXT_ValorProduto.Text = produtoPrecoUnitario.ToNumero(campanhaTroca.CasasDecimais);
                var valorProdutoPostergacao = itemSimulacaoTroca.ValorProdutoPostergacao.ToNumero(campanhaTroca.CasasDecimais);
                // Monetary fields are filled through AtribuirValormOEDA, so the formatted text is
                // written while monetary handling is off.
                AtribuirValormOEDA(ovTXT_ValorProdutoPostergacao, valorProdutoPostergacao);

                ovTXT_Dose.Text = itemSimulacaoTroca.Dose.ToNumero(3);
                ovTXT_Area.Text = itemSimulacaoTroca.Area.HasValue ? itemSimulacaoTroca.Area.ToNumero(3) : "";
                ovTXT_NumeroAplicacao.Text = itemSimulacaoTroca.NumeroAplicacao.ToString();
                ovTXT_QuantidadeCalculada.Text = itemSimulacaoTroca.QuantidadeCalculada.HasValue ? itemSimulacaoTroca.QuantidadeCalculada.ToNumero(3) : "";
                ovTXT_QuantidadeCalculadaSigla.Text = itemSimulacaoTroca.Sigla_Venda.ToString() ?? "";
                // Base-unit quantity is rebuilt as Dose × Area × NumeroAplicacao through a string
                // round trip. Dose 2, area 10 and 3 applications show 60.000.
                ovTXT_QuantidadeCalculadaUnBase.Text = Convert.ToString((Convert.ToDecimal(itemSimulacaoTroca.Dose.ToString()) * Convert.ToDecimal(itemSimulacaoTroca.Area.ToString()) * Convert.ToDecimal(itemSimulacaoTroca.NumeroAplicacao.ToString())).ToNumero(3)) ?? "";
                ovTXT_QuantidadeCalculadaUnBaseSigla.Text = itemSimulacaoTroca.UnidadeMedidaQuantidade.ToString() ?? "";
                ovTXT_Quantidade.Text = itemSimulacaoTroca.Quantidade.HasValue ? itemSimulacaoTroca.Quantidade.ToNumero(3) : "";
                ovTXT_QuantidadeSigla.Text = itemSimulacaoTroca.Sigla_Venda.ToString() ?? "";
                ovTXT_ValorPostergacao.Text = itemSimulacaoTroca.ValorTotalPostergacao.ToNumero(campanhaTroca.CasasDecimais);
                var valor = itemSimulacaoTroca.Valor.ToNumero(campanhaTroca.CasasDecimais);
                AtribuirValormOEDA(ovTXT_Valor, valor);
                // The base total is always shown with two decimals. The commercial total uses the
                // campaign's commercial decimal count, and a missing stored total shows as 0.
                ovTXT_TotalBase.Text = (itemSimulacaoTroca.TotalBase ?? 0).ToNumero(2);
                ovTXT_TotalComercial.Text = (itemSimulacaoTroca.TotalComercial ?? 0).ToNumero(campanhaTroca.CasasDecimais_ValorComercial);
                //desabilita campos se o usuário não tiver permissão para editar troca
                if (SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca == false)
                {
                    // Disabling applies only when an existing line is opened and the simulation
                    // screen's static flag denies editing. New lines stay editable.
                    el.SetEnableAll(ovTL_Parent, false);
                }
            }
        }

        //quando o campo produto é clicado-------------------------------------------------------------
        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            //passa a descrição da classe de produto selecionada como parâmetro, pois se mudar a classe de produto 
            //depois de ter produto selecionado, deve ser possível escolher outro produto sem vir o anterior
            var DescricaoDaClasseDeProduto = classedeProdutoSelecionada?.descricao;
            // Loads the campaign's products for the chosen class description, which is null when
            // no class is selected, with an empty search text. The list is filled inside
            // EditTextTask bound to the clicked field.
            produtosDisponiveis = await DroidUtils.EditTextTask(
                async () => await campanhaTrocaDAO.GetProdutosDaCampanhaTrocaPorDescricaoDaClasseDeProdutoEDescricaoOuCodigo(simulacaoTroca.IDCampanhaTroca, DescricaoDaClasseDeProduto, string.Empty),
                (EditText)sender);
            // Removes every product that already has a line in this simulation, including the line
            // being edited. This only trims the initial list; typed searches go through the search
            // callback below, which queries by campaign, user and name.
            foreach (var IDProduto in itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca).Select(i => i.IDProduto).ToList())
            {
                var produtoRedundate = produtosDisponiveis.Where(p => p.idProduto == IDProduto).FirstOrDefault();
                if (produtoRedundate != null)
                {
                    produtosDisponiveis.Remove(produtoRedundate);
                }
            }
            abreSeletorPopupLimitadoAsync(GetString(Resource.String.produto), produtosDisponiveis, sender as View, (s1, e1) =>
            {
                // Picking a product normalizes it through the setter and fills price, dose and
                // unit abbreviations. Writing the dose fires the dose handler, which recomputes
                // quantities, and the explicit calculaValorTotal then refreshes the values.
                produtoSelecionado = ObjectTypeHelper.Cast<ProdutoTroca>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Produto.Text = produtoSelecionado?.descricao;
                ovTXT_ValorProduto.Text = produtoSelecionado?.Valor.ToNumero(campanhaTroca.CasasDecimais) ?? "";
                ovTXT_Dose.Text = produtoSelecionado?.Dose?.ToNumero(3) ?? "";
                ovTXT_QuantidadeCalculadaSigla.Text = produtoSelecionado?.Sigla_Venda?.ToString() ?? "";
                ovTXT_QuantidadeCalculadaUnBaseSigla.Text = produtoSelecionado?.UnidadeMedidaQuantidade?.ToString() ?? "";
                ovTXT_QuantidadeSigla.Text = produtoSelecionado?.Sigla_Venda?.ToString() ?? "";
                calculaValorTotal();
            }, async (nome) =>
            {
                return await campanhaTrocaDAO.GetProdutosDisponiveisPorCampanhaTrocaAsync(simulacaoTroca.IDCampanhaTroca, Contexto.Instance.IDUsuario, nome);
            }, (s1, s2) =>
            {

            }, (s1, s2) =>
            {
                // Clearing resets only the product, price, dose and unit fields. The quantity and
                // value fields keep their last computed text.
                produtoSelecionado = null;
                ovTXT_Produto.Text = "";
                ovTXT_ValorProduto.Text = "";
                ovTXT_Dose.Text = "";
                ovTXT_QuantidadeCalculadaSigla.Text = "";
                ovTXT_QuantidadeCalculadaUnBaseSigla.Text = "";
                ovTXT_QuantidadeSigla.Text = "";
            });
        }

        //quando o campo Classe de Produto é clicado
        private async void ovTXT_ClasseDeProduto_Click(object sender, EventArgs e)
        {
            // Loads the classes that contain campaign products, with an empty search text, before
            // opening the selector.
            classesDeProdutosDisponiveis = await DroidUtils.EditTextTask(
                async () => await campanhaTrocaDAO.GetClasseDeProdutoDosProdutosDaCampanhaPorDescricaoAsync(simulacaoTroca.IDCampanhaTroca, string.Empty),
            (EditText)sender);
            abreSeletorPopupLimitadoAsync(GetString(Resource.String.CLASSEDEPRODUTO), classesDeProdutosDisponiveis, sender as View, (s1, e1) =>
            {
                // The previous class description is kept so that choosing a different class clears
                // the product fields. Choosing the same class again keeps the selected product.
                string descricaoClasseProduto = classedeProdutoSelecionada?.descricao ?? "";
                classedeProdutoSelecionada = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                if (descricaoClasseProduto != classedeProdutoSelecionada.descricao)
                {
                    limparCampos();
                }
                ovTXT_ClasseDeProduto.Text = classedeProdutoSelecionada?.descricao;
            }, async (classeDeProduto) =>
            {
                return await campanhaTrocaDAO.GetClasseDeProdutoDosProdutosDaCampanhaPorDescricaoAsync(simulacaoTroca.IDCampanhaTroca, classeDeProduto);
            }, (s1, s2) =>
            {

            }, (ev, ar) =>
           {
               // Clearing the class also clears the product fields, matching the rule that a
               // product must belong to the chosen class.
               classedeProdutoSelecionada = null;
               limparCampos();
               ovTXT_ClasseDeProduto.Text = "";
           });
        }

        /// <summary>
        /// Only save and delete can appear, and only when the simulation screen's static edit
        /// permission is true. Cancel, new, duplicate and the detailed budget items are always
        /// hidden.
        /// </summary>
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.excluir_salvar_cancelar_menu, menu);
            menu.FindItem(Resource.Id.action_cancelar).SetVisible(false);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca);
            menu.FindItem(Resource.Id.action_novo).SetVisible(false);
            menu.FindItem(Resource.Id.action_excluir).SetVisible(SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca);
            menu.FindItem(Resource.Id.action_duplicar).SetVisible(false);
            menu.FindItem(Resource.Id.action_orcamentoDetalhado).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// A line not yet stored always counts as changed. Otherwise the fields are compared in
        /// order, and the first difference returns true. Decimal comparison ignores trailing zeros,
        /// so an area typed as 10,000 equals a stored 10. A null stored value never equals a parsed
        /// number, so it counts as changed. The dose, area, application and quantity fields are
        /// read with .Value, so they must hold parsable text.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (itemSimulacaoTroca == null)
            {
                return true;
            }
            else if (!produtoSelecionado.idProduto.Equals(itemSimulacaoTroca.IDProduto))
            {
                return true;
            }
            else if (!ovTXT_Dose.Text.ToDecimal().Value.Equals(itemSimulacaoTroca.Dose))
            {
                return true;
            }
            else if (!ovTXT_Area.Text.ToDecimal().Value.Equals(itemSimulacaoTroca.Area))
            {
                return true;
            }
            else if (!ovTXT_NumeroAplicacao.Text.ToInt().Value.Equals(itemSimulacaoTroca.NumeroAplicacao))
            {
                return true;
            }
            else if (!string.IsNullOrEmpty(ovTXT_QuantidadeCalculada.Text))
            {
                if (!ovTXT_QuantidadeCalculada.Text.ToDecimal().Value.Equals(itemSimulacaoTroca.QuantidadeCalculada))
                {
                    return true;
                }
            }
            // This separate if runs only when none of the earlier branches returned.
            if (!ovTXT_Quantidade.Text.ToDecimal().Value.Equals(itemSimulacaoTroca.Quantidade))
            {
                return true;
            }
            else if (!DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, configMonetariaSemPrefixo).Equals(itemSimulacaoTroca.Valor))
            {
                return true;
            }
            else if (!DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorPostergacao.Text, configMonetariaSemPrefixo).Equals(itemSimulacaoTroca.ValorTotalPostergacao))
            {
                return true;
            }
            else if (!ovTXT_TotalBase.Text.ToDecimal().Equals(itemSimulacaoTroca.TotalBase))
            {
                return true;
            }

            else if (!ovTXT_TotalComercial.Text.ToDecimal().Equals(itemSimulacaoTroca.TotalComercial))
            {

                return true;
            }
            return false;
        }
        /// <summary>
        /// The area must be non-empty, greater than zero and no larger than the simulation's area.
        /// With a simulation area of 100, typing 120 shows the second message. The first failure
        /// also clears Area on the line object, which AssociaValoresCampos has already filled by
        /// the time Salvar calls this.
        /// </summary>
        private bool ValidaDados()
        {
            if (ovTXT_Area.Text == "" || ovTXT_Area.Text.ToDecimal() <= 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.validar_area_maior_0, DCMessagePosition.Center);
                itemSimulacaoTroca.Area = null;
                ovTXT_Area.Text = "";
                ovTXT_Area.RequestFocus();
                return false;
            }
            else if (ovTXT_Area.Text.ToDecimal() > simulacaoTroca.Area)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.validar_area_maior_area_da_sim_troca, DCMessagePosition.Center);
                ovTXT_Area.RequestFocus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Order matters here. Form validation runs first. Focus then moves to the parent table, so
        /// the product-price focus handler can restore an empty price. Change detection follows,
        /// then the fields are copied and the area is checked, and finally the line is saved. An
        /// unchanged line returns true without saving or recalculating installments. Installments
        /// are recalculated only after a successful save.
        /// </summary>
        public bool Salvar()
        {
            if (!fv.Validate(FormElements))
            {
                return false;
            }
            ovTL_Parent.RequestFocus();
            if (AlterouRegistro())
            {
                AssociaValoresCampos();
                if (!ValidaDados())
                {
                    return false;
                }
                var retorno = itemSimulacaoTrocaDAO.Salvar(itemSimulacaoTroca);
                if (retorno)
                {
                    RecalcularVencimentos();
                    return retorno;
                }
                return false;
            }
            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Deleting a line that was never stored just closes the screen. A successful
                // delete recalculates installments and returns Result.Ok. A failed delete keeps
                // the screen open with no message.
                case Resource.Id.action_excluir:
                    abreConfirmacao(ref builder, Resource.String.pergunta, Resource.String.pergunta_confirmar_exclusao, delegate
                    {
                        if (itemSimulacaoTroca == null)
                        {
                            Finish();
                        }
                        else if (itemSimulacaoTrocaDAO.Excluir(itemSimulacaoTroca.IDItemSimulacaoTroca))
                        {
                            RecalcularVencimentos();
                            SetResult(Result.Ok);
                            Finish();
                        }
                    }, delegate
                    {
                        //nada a fazer
                    });
                    break;
                case Resource.Id.action_salvar:

                    // For type 1 campaigns, an empty or zero number of applications blocks saving.
                    // For example, a blank field counts as 0 and shows the message. The screen
                    // closes only when Salvar returns true.
                    if (campanhaTroca.TipoCampanhaInsumo == 1 && (string.IsNullOrEmpty(ovTXT_NumeroAplicacao.Text) ? 0 : ovTXT_NumeroAplicacao.Text.ToInt().Value) == 0)
                    {
                        DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.validar_numero_aplicacao_maior_0), DCMessagePosition.Center);
                        break;
                    }
                    if (Salvar())
                    {
                        Finish();
                    }
                    break;
                default:
                    break;
            }

            // Every menu item, handled or not, still falls through to the base implementation.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Skips everything without edit permission. It takes the installments from the shared
        /// static list, or from the repository when that list is empty. It then either creates one
        /// installment per campaign term, when none exist, or recomputes the existing active ones.
        /// The installments are then evened for type 0 campaigns, balanced for rounding and
        /// persisted.
        /// </summary>
        private void RecalcularVencimentos()
        {
            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca)
            {
                return;
            }
            List<VencimentoSimulacaoTroca> vencimentos = null;
            // The static list is preferred, so installments already loaded or edited on the
            // simulation screen are recomputed instead of the stored copies.
            if (SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico is null || SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico.Count == 0)
            {
                vencimentos = VencimentoSimulacaoTrocaRepository.Instance.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            }
            else
            {
                vencimentos = SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico;
            }
            // The campaign is reloaded here only to get its ID for the campaign-wide term lookup.
            // All other rules come from the campanhaTroca field.
            CampanhaTroca camtroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            // Lines are reloaded from the repository, so the line just saved or deleted is already
            // reflected in the sums.
            List<ItemSimulacaoTroca> itens = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            List<PrazoCampanhaTroca> prazos = new List<PrazoCampanhaTroca>();
            if (IDSilo.HasValue)
            {
                prazos = VencimentoSimulacaoTrocaRepository.Instance.GetPrazosPorCampanhaESilo(campanhaTroca.IDCampanhaTroca, IDSilo.Value);
            }
            if (prazos is null || prazos.Count == 0)
            {
                prazos = VencimentoSimulacaoTrocaRepository.Instance.GetPrazosPorCampanha(camtroca.IDCampanhaTroca);
            }
            if (vencimentos is null || vencimentos.Count == 0)
            {
                //indica que será criado os vencimentos
                if (prazos != null && prazos.Count > 0 && itens != null && itens.Count > 0)
                {
                    foreach (PrazoCampanhaTroca prazo in prazos)
                    {
                        var v = new VencimentoSimulacaoTroca();
                        // Novo = 1 makes SalvarVencimentos insert this installment. The ID comes
                        // from DralaTra getNextID keyed by the installment table name.
                        v.Novo = 1;
                        v.Removido = 0;
                        v.IDVencimentoSimulacaoTroca = DralaTra.getInstance().getNextID("VENCIMENTOSIMULACAOTROCA");
                        v.IDSimulacaoTroca = simulacaoTroca.IDSimulacaoTroca;
                        v.Parcela = prazo.Parcela;
                        int dias = 0;
                        // The due date starts as today and moves ahead by DiasVencimento when that
                        // is set. A fixed DataVencimento overrides it, and the day count is
                        // recomputed from it. For example, 30 days gives Prazo 30, and a fixed
                        // date 45 days ahead gives Prazo 45.
                        DateTime vencimento = Contexto.Instance.DataHoraAtual.Date;
                        if (prazo.DiasVencimento.HasValue)
                        {
                            dias = (int)prazo.DiasVencimento.Value;
                            vencimento = Contexto.Instance.DataHoraAtual.Date.AddDays(dias);
                        }
                        if (prazo.DataVencimento.HasValue)
                        {
                            vencimento = prazo.DataVencimento.Value;
                            dias = (int)(vencimento - Contexto.Instance.DataHoraAtual.Date).TotalDays;
                        }
                        v.Prazo = dias;
                        v.DataVencimento = vencimento;
                        if (prazo.IDPrazoCampanhaTroca.Equals(0))
                        {
                            // Esse campo deve ser nulo para os planos que Não possuem Terceiro Nivel
                            v.IDPrazoCampanhaTroca = null;
                        }
                        else
                        {
                            v.IDPrazoCampanhaTroca = prazo.IDPrazoCampanhaTroca;
                        }
                        // Silo, unit and markup data are copied from the term. ValorPrazo and
                        // ValorPrazoOriginal both start as the term's price.
                        v.IDSiloPrazoCampanhaTroca = prazo.IDSiloPrazoCampanhaTroca;
                        v.IDUnidadeDeMedidaBase = prazo.IDUnidadeDeMedidaBase;
                        v.UnidadeDeMedidaBase = prazo.UnidadeDeMedidaBase;
                        v.IDUnidadeDeMedidaComercial = prazo.IDUnidadeDeMedidaComercial;
                        v.UnidadeDeMedidaComercial = prazo.UnidadeDeMedidaComercial;
                        v.PercentualAcrescimoPostergacao = prazo.PercentualAcrescimoPostergacao;
                        v.ValorPrazo = prazo.Valor;
                        v.ValorPrazoOriginal = prazo.Valor;
                        var valorPrazo = prazo.Valor;
                        decimal? valorTotalEmDolar = 0;
                        decimal valorVencimento = 0;
                        var valorComercial = 0m;
                        if (prazo.PercentualAcrescimoPostergacao > 0)
                        {
                            // The markup compounds monthly over the term's days: factor = (1 +
                            // p/100)^(dias/30). With p = 2 and 60 days, the factor is 1.0404. Each
                            // line's unit price is split evenly across the terms and multiplied by
                            // this factor. A price of 100 over 2 terms gives 52.02, and 10 units
                            // give 520.20.
                            var taxajurosADia = (decimal)Math.Pow((double)(1 + prazo.PercentualAcrescimoPostergacao.Value / 100), ((double)dias / 30));
                            foreach (ItemSimulacaoTroca item in itens)
                            {
                                var valorPorPrazo = Math.Round((((item.ValorUnitarioProduto ?? 0) / prazos.Count) * taxajurosADia), campanhaTroca.CasasDecimais);
                                // Quantity is the typed Quantidade, then QuantidadeCalculada, then
                                // 0. Both the per-unit and per-line amounts are rounded to
                                // CasasDecimais.
                                var valorPorPrazoPorQuantidade = Math.Round(valorPorPrazo * (item.Quantidade ?? item.QuantidadeCalculada ?? 0), campanhaTroca.CasasDecimais);
                                valorVencimento += valorPorPrazoPorQuantidade;
                                // Base units are added only when the term's price is non-zero. The
                                // divisor is that price when habilitarPrazos is on, and the
                                // campaign's ValorTroca otherwise. For example, 520.20 / 25 gives
                                // 20.808.
                                if (valorPrazo != 0)
                                {
                                    valorTotalEmDolar += valorPorPrazoPorQuantidade / (habilitarPrazos ? valorPrazo : campanhaTroca.ValorTroca);
                                }
                            }
                        }
                        else
                        {
                            // Without markup, the split is just the unit price divided by the
                            // number of terms. A price of 100 over 2 terms and 10 units gives
                            // 500.00 per installment.
                            foreach (ItemSimulacaoTroca item in itens)
                            {
                                var o = Math.Round(((item.ValorUnitarioProduto ?? 0) / prazos.Count), campanhaTroca.CasasDecimais);
                                var q = Math.Round(o * (item.Quantidade ?? item.QuantidadeCalculada ?? 0), campanhaTroca.CasasDecimais);
                                valorVencimento += q;
                                if (valorPrazo != 0)
                                {
                                    valorTotalEmDolar += q / (habilitarPrazos ? valorPrazo : campanhaTroca.ValorTroca);
                                }
                            }
                        }

                        // Base units are rounded up only for type 1 campaigns with either
                        // base-rounding flag set. For example, 20.808 becomes 21.
                        if (campanhaTroca.ArredondarUnidadeMedidaBase || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                        {
                            if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                            {
                                valorTotalEmDolar = Math.Ceiling(valorTotalEmDolar.Value);
                            }
                        }

                        //calcula valor usando conversão
                        valorComercial = valorTotalEmDolar.Value;
                        // The commercial value is base units divided by FatorConversao, or equal
                        // to the base when the factor is 0. It is rounded up under the
                        // total-rounding flags for type 1 campaigns. For example, 21 / 20 = 1.05,
                        // which becomes 2.
                        if (campanhaTroca.FatorConversao != 0)
                        {
                            valorComercial = valorTotalEmDolar.Value / campanhaTroca.FatorConversao;
                        }
                        if (campanhaTroca.ArredondarTotal || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                        {
                            if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                            {
                                valorComercial = Math.Ceiling(valorComercial);
                            }
                        }
                        // Valor holds the money amount, ValorUndBase the base units and
                        // ValorUndComercial the commercial units. The new installment is appended
                        // to the list that will be balanced and saved.
                        v.Valor = valorVencimento;
                        v.ValorUndBase = valorTotalEmDolar.Value;
                        v.ValorUndComercial = valorComercial;
                        vencimentos.Add(v);
                    }
                }
            }
            else
            {
                // Removed installments are skipped. Each active one is marked Atualizado so
                // SalvarVencimentos updates it. The split divisor is the count of active
                // installments, recounted for every line.
                foreach (VencimentoSimulacaoTroca v in vencimentos.Where(s => !s.Removido.Equals(1)))
                {
                    v.Atualizado = 1;
                    v.Novo = 0;
                    v.Removido = 0;
                    //calcula valores de cada vencimento
                    decimal valorTotalEmDolar = 0;
                    decimal valorVencimento = 0;
                    if (v.PercentualAcrescimoPostergacao > 0)
                    {
                        // The stored Prazo days drive the compounding here. A null Prazo converts
                        // to 0, giving a factor of 1.
                        var taxajurosADia = (decimal)Math.Pow((double)(1 + v.PercentualAcrescimoPostergacao.Value / 100), Convert.ToDouble(v.Prazo) / 30);
                        foreach (ItemSimulacaoTroca item in itens)
                        {
                            var valorPorPrazo = Math.Round((((item.ValorUnitarioProduto ?? 0) / vencimentos.Where(s => !s.Removido.Equals(1)).ToList().Count) * taxajurosADia), campanhaTroca.CasasDecimais);
                            var valorPorPrazoPorQuantidade = Math.Round((valorPorPrazo * (item.Quantidade ?? item.QuantidadeCalculada ?? 0)), campanhaTroca.CasasDecimais);
                            valorVencimento += valorPorPrazoPorQuantidade;
                            // The installment's own ValorPrazo, not the term's current price, is
                            // used as the divisor and the zero guard.
                            if (v.ValorPrazo != 0)
                            {
                                valorTotalEmDolar += valorPorPrazoPorQuantidade / (habilitarPrazos ? v.ValorPrazo : campanhaTroca.ValorTroca);
                            }
                        }
                    }
                    else
                    {
                        foreach (ItemSimulacaoTroca item in itens)
                        {
                            var o = Math.Round(((item.ValorUnitarioProduto ?? 0) / vencimentos.Where(s => !s.Removido.Equals(1)).ToList().Count), campanhaTroca.CasasDecimais);
                            var q = Math.Round((o * (item.Quantidade ?? item.QuantidadeCalculada ?? 0)), campanhaTroca.CasasDecimais);
                            valorVencimento += q;
                            if (v.ValorPrazo != 0)
                            {
                                valorTotalEmDolar += q / (habilitarPrazos ? v.ValorPrazo : campanhaTroca.ValorTroca);
                            }
                        }
                    }
                    if (campanhaTroca.ArredondarUnidadeMedidaBase || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                    {
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                        {
                            valorTotalEmDolar = Math.Ceiling(valorTotalEmDolar);
                        }
                    }

                    //calcula valor usando conversão
                    var valorComercial = valorTotalEmDolar;
                    if (campanhaTroca.FatorConversao != 0)
                    {
                        valorComercial = valorTotalEmDolar / campanhaTroca.FatorConversao;
                    }
                    if (campanhaTroca.ArredondarTotal || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                    {
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                        {
                            valorComercial = Math.Ceiling(valorComercial);
                        }
                    }
                    v.Valor = valorVencimento;
                    v.ValorUndBase = valorTotalEmDolar;
                    v.ValorUndComercial = valorComercial;
                }
            }
            // For type 0 campaigns with a conversion factor, every active installment gets the
            // same commercial value: the ceiling of the average base units divided by the factor.
            // For example, bases 30 and 50 with factor 15 give 40 / 15 = 2.67, so each gets 3.
            if (campanhaTroca.TipoCampanhaInsumo.Equals(0) && campanhaTroca.FatorConversao != 0)
            {
                var total = vencimentos.Where(s => !s.Removido.Equals(1)).Sum(s => s.ValorUndBase.GetValueOrDefault());
                var count = vencimentos.Where(s => !s.Removido.Equals(1)).Count();
                foreach (var v in vencimentos.Where(s => !s.Removido.Equals(1)))
                {
                    v.ValorUndComercial = Math.Ceiling((total / count) / campanhaTroca.FatorConversao);
                }
            }
            // Rounding is balanced only after all amounts are recomputed, and persistence comes
            // last, so the balanced values are the ones saved.
            vencimentos = CorrigirArredondamento(vencimentos);
            SalvarVencimentos(vencimentos);
        }

        /// <summary>
        /// Only type 1 campaigns are balanced. The method sums the lines' deferred totals, base
        /// totals and commercial totals, each rounded like its field, and compares them with the
        /// sums over the active installments. When any of the three differs, every difference is
        /// added to the first active installment. For example, lines totalling 1000.00 against
        /// installments of 333.33 three times leave 0.01, so the first installment becomes 333.34.
        /// </summary>
        public List<VencimentoSimulacaoTroca> CorrigirArredondamento(List<VencimentoSimulacaoTroca> listVencimentoSimulacaoTroca)
        {
            if (campanhaTroca.TipoCampanhaInsumo == 0)
            {
                return listVencimentoSimulacaoTroca;
            }

            if (listVencimentoSimulacaoTroca is null || listVencimentoSimulacaoTroca.Count == 0)
            {
                return listVencimentoSimulacaoTroca;
            }

            // Lines are reloaded from the repository, so the sums include the line saved just
            // before RecalcularVencimentos.
            var listItemSimulacoes = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            if (listItemSimulacoes is null || listItemSimulacoes.Count == 0)
            {
                return listVencimentoSimulacaoTroca;
            }

            decimal valorTotalPrazos = listItemSimulacoes.Sum(o => Math.Round(Convert.ToDecimal(o.ValorTotalPostergacao), campanhaTroca.CasasDecimais));
            decimal totalBase = listItemSimulacoes.Sum(ist => Math.Round(ist.TotalBase ?? 0, 2));
            decimal totalComercial = listItemSimulacoes.Sum(ist => Math.Round(ist.TotalComercial ?? 0, campanhaTroca.CasasDecimais_ValorComercial));

            decimal valorTotalPrazosVencimentoSimulacaoTroca = listVencimentoSimulacaoTroca.Where(x => !x.Removido.Equals(1)).Sum(x => Math.Round(x.Valor, campanhaTroca.CasasDecimais));
            decimal totalBase2 = listVencimentoSimulacaoTroca.Where(x => !x.Removido.Equals(1)).Sum(x => Math.Round(x.ValorUndBase ?? 0, 2));
            decimal totalComercial2 = listVencimentoSimulacaoTroca.Where(x => !x.Removido.Equals(1)).Sum(x => Math.Round(x.ValorUndComercial ?? 0, campanhaTroca.CasasDecimais_ValorComercial));

            // When any sum differs, all three adjustments are applied together. A sum that already
            // matches adds a zero difference.
            if (valorTotalPrazos != valorTotalPrazosVencimentoSimulacaoTroca ||
                totalBase != totalBase2 ||
                totalComercial != totalComercial2)
            {
                //corrige o total primeiro prazo
                listVencimentoSimulacaoTroca.Where(x => !x.Removido.Equals(1)).First().Valor += (valorTotalPrazos - valorTotalPrazosVencimentoSimulacaoTroca);
                listVencimentoSimulacaoTroca.Where(x => !x.Removido.Equals(1)).First().ValorUndBase += (totalBase - totalBase2);
                listVencimentoSimulacaoTroca.Where(x => !x.Removido.Equals(1)).First().ValorUndComercial += (totalComercial - totalComercial2);
            }

            return listVencimentoSimulacaoTroca;
        }

        /// <summary>
        /// Removed installments are deleted first, and any failure throws with the
        /// calcular_saldo_erro message. Later failures also throw after earlier rows were already
        /// written.
        /// </summary>
        private void SalvarVencimentos(List<VencimentoSimulacaoTroca> vencimentos)
        {
            // Exclui Registros que foram deletados pelo usuário nessa última alteração
            foreach (VencimentoSimulacaoTroca v in vencimentos)
            {
                if (v.Removido.Equals(1))
                {
                    if (!VencimentoSimulacaoTrocaRepository.Instance.Excluir(v.IDVencimentoSimulacaoTroca))
                    {
                        throw new Exception(GetString(Resource.String.calcular_saldo_erro));
                    }
                }
            }
            // Mantém apenas os registros que não foram removidos
            vencimentos = vencimentos.Where(s => !s.Removido.Equals(1)).ToList();
            //recalcula os valores em unidade base e comercial de cada vencimento
            foreach (var vs in vencimentos)
            {
                // Base units are rounded up again under the same type 1 rules. The commercial
                // value is then rederived from the base, which replaces any commercial value set
                // before this call, including CorrigirArredondamento's adjustment.
                if (vs.ValorUndBase != null)
                    if (campanhaTroca.ArredondarUnidadeMedidaBase || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                            vs.ValorUndBase = Math.Ceiling(vs.ValorUndBase.Value);
                vs.ValorUndComercial = campanhaTroca.FatorConversao != 0 ? vs.ValorUndBase / campanhaTroca.FatorConversao : vs.ValorUndBase;
                if (vs.ValorUndComercial != null)
                    if (campanhaTroca.ArredondarTotal || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                            vs.ValorUndComercial = Math.Ceiling(vs.ValorUndComercial.Value);
            }
            // Repeats the type 0 evening on the active list, so each active installment's
            // commercial value equals the ceiling of the average base divided by the factor.
            if (campanhaTroca.TipoCampanhaInsumo.Equals(0) && campanhaTroca.FatorConversao != 0)
            {
                var total = vencimentos.Sum(s => s.ValorUndBase.GetValueOrDefault());
                var count = vencimentos.Count();
                foreach (var v in vencimentos)
                {
                    v.ValorUndComercial = Math.Ceiling((total / count) / campanhaTroca.FatorConversao);
                }
            }
            //salva o restante
            foreach (VencimentoSimulacaoTroca v in vencimentos)
            {
                // New installments are inserted and then flagged as no longer new but updated.
                // Existing ones flagged Atualizado are updated. Installments with neither flag are
                // left untouched.
                if (v.Novo == 1)
                {
                    if (!VencimentoSimulacaoTrocaRepository.Instance.Salvar(v))
                    {
                        throw new Exception(GetString(Resource.String.calcular_saldo_erro));
                    }
                    else
                    {
                        v.Novo = 0;
                        v.Atualizado = 1;
                    }
                }
                else if (v.Atualizado == 1)
                {
                    if (!VencimentoSimulacaoTrocaRepository.Instance.Atualizar(v))
                    {
                        throw new Exception(GetString(Resource.String.calcular_saldo_erro));
                    }
                }
            }
            // The shared static list is replaced with only the active installments. The next
            // calculation in this screen or in the simulation screen therefore reads them instead
            // of the repository.
            SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico = vencimentos;
        }

        /// <summary>
        /// Copies the screen into the line, creating a new line when none was loaded. An empty
        /// quantity field leaves the quantity null.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            // A new line object gets no ID here, and the repository's Salvar receives it as built.
            if (itemSimulacaoTroca == null)
            {
                itemSimulacaoTroca = new ItemSimulacaoTroca();
            }
            itemSimulacaoTroca.IDSimulacaoTroca = simulacaoTroca.IDSimulacaoTroca;
            // Dereferences the selected product, so a product must be chosen before saving.
            itemSimulacaoTroca.IDProduto = produtoSelecionado.idProduto;
            itemSimulacaoTroca.Produto_Descricao = produtoSelecionado.descricao;
            // Price, calculated quantity, quantity and totals keep null when their text is empty.
            // Dose, area and applications become 0 instead, through GetValueOrDefault.
            itemSimulacaoTroca.ValorUnitarioProduto = ovTXT_ValorProduto.Text.ToDecimal();
            itemSimulacaoTroca.Dose = ovTXT_Dose.Text.ToDecimal().GetValueOrDefault();
            itemSimulacaoTroca.Area = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
            itemSimulacaoTroca.NumeroAplicacao = ovTXT_NumeroAplicacao.Text.ToInt().GetValueOrDefault();
            itemSimulacaoTroca.QuantidadeCalculada = ovTXT_QuantidadeCalculada.Text.ToDecimal();
            itemSimulacaoTroca.Quantidade = ovTXT_Quantidade.Text.ToDecimal();
            itemSimulacaoTroca.Valor = ovTXT_Valor.Text.ToDecimalOrDefault();
            itemSimulacaoTroca.ValorProdutoPostergacao = ovTXT_ValorProdutoPostergacao.Text.ToDecimal().GetValueOrDefault();
            itemSimulacaoTroca.ValorTotalPostergacao = ovTXT_ValorPostergacao.Text.ToDecimalOrDefault();
            itemSimulacaoTroca.TotalBase = ovTXT_TotalBase.Text.ToDecimal();
            itemSimulacaoTroca.TotalComercial = ovTXT_TotalComercial.Text.ToDecimal();
            return true;
        }

        //calcula Quantidade--------------------------------------------------------
        private void calculaQuantidade()
        {
            // Quantity in sales units is dose × area × applications ÷ presentation size. Quantity
            // in base units is dose × area × applications. For example, dose 1.5, area 10 and 2
            // applications give 30 base units, and with a presentation of 20 that is 1.5 sales
            // units. Any missing product or input returns early, and the finally block then clears
            // all three fields.
            decimal? quantidade = null;
            decimal? _quantidade = null;
            decimal? quantidadeUnidadeMedidaBase = null;

            try
            {
                if (produtoSelecionado == null)
                {
                    return;
                }
                var dose = ovTXT_Dose.Text.ToDecimal();
                if (dose == null) return;
                var area = ovTXT_Area.Text.ToDecimal();
                if (area == null) return;
                var numeroAplicacao = ovTXT_NumeroAplicacao.Text.ToDecimal();
                if (numeroAplicacao == null) return;
                quantidade = (dose * area * numeroAplicacao) / produtoSelecionado.quantidadeApresentacao;
                _quantidade = quantidade;
                var subTotal = dose * area;
                quantidadeUnidadeMedidaBase = subTotal * numeroAplicacao;
            }
            finally
            {
                //arredonda para o múltiplo da fração
                if (_quantidade != null && campanhaTroca.ArredondarQuantidade)
                {
                    // With ArredondarQuantidade on, a quantity that is not a multiple of the
                    // fraction is rounded up to the next multiple. For example, 1.5 with a
                    // fraction of 1 leaves remainder 0.5 and becomes 2, while the calculated field
                    // still shows 1.500.
                    var anterior = _quantidade % produtoSelecionado.quantidadeFracao;
                    if (anterior != 0)
                    {
                        _quantidade = Math.Ceiling((_quantidade.Value / produtoSelecionado.quantidadeFracao.Value)) * produtoSelecionado.quantidadeFracao.Value;
                    }
                }

                // string.Format with "n3" uses the current culture's grouping and three decimals.
                // A null value formats as an empty string, so an early return blanks these fields.
                ovTXT_QuantidadeCalculada.Text = string.Format("{0:n" + 3 + "}", quantidade);
                ovTXT_Quantidade.Text = string.Format("{0:n" + 3 + "}", _quantidade);
                ovTXT_QuantidadeCalculadaUnBase.Text = string.Format("{0:n" + 3 + "}", quantidadeUnidadeMedidaBase);
            }
        }

        //calcula Valor Total----------------------------------------------
        private void calculaValorTotal()
        {
            // Installments and terms are loaded before the guards, using the same sources and
            // fallbacks as RecalcularVencimentos. This keeps the on-screen totals consistent with
            // the installments that will be saved.
            decimal? valorTotal = null;
            decimal? valorTotalBase = null;
            decimal? valorProdutoPostergacao = null;
            decimal? valorTotalPrazo = null;
            decimal? valorTotalComercial = null;

            List<VencimentoSimulacaoTroca> vencimentos = null;
            if (SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico is null || SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico.Count == 0)
            {
                vencimentos = VencimentoSimulacaoTrocaRepository.Instance.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            }
            else
            {
                vencimentos = SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico;
            }
            CampanhaTroca camtroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            List<PrazoCampanhaTroca> prazos = new List<PrazoCampanhaTroca>();
            if (IDSilo.HasValue)
            {
                prazos = VencimentoSimulacaoTrocaRepository.Instance.GetPrazosPorCampanhaESilo(campanhaTroca.IDCampanhaTroca, IDSilo.Value);
            }
            if (prazos is null || prazos.Count == 0)
            {
                prazos = VencimentoSimulacaoTrocaRepository.Instance.GetPrazosPorCampanha(camtroca.IDCampanhaTroca);
            }
            try
            {
                if (campanhaTroca == null)
                {
                    return;
                }
                // A zero conversion factor, no product or an unparsable quantity returns early.
                // The finally block then writes empty text for every value that was not computed.
                if (campanhaTroca.FatorConversao == 0)
                {
                    return;
                }
                if (produtoSelecionado == null)
                {
                    return;
                }
                var quantidade = ovTXT_Quantidade.Text.ToDecimal();
                if (quantidade == null)
                {
                    return;
                }
                // An empty price counts as 0. Non-empty text must parse, because .Value is read.
                decimal valorProduto = 0;
                if (!ovTXT_ValorProduto.Text.IsNullOrEmpty())
                {
                    valorProduto = ovTXT_ValorProduto.Text.ToDecimal().Value;
                }

                // Calcula o Total Base
                if (vencimentos is null || vencimentos.Count == 0)
                {
                    //indica que está sendo criado
                    if (prazos != null && prazos.Count > 0)
                    {
                        // With no installments but with terms, each term adds its share of the
                        // unit price, with compounding markup when it has one. Base units add
                        // share ÷ divisor × quantity. For example, price 100 over 2 terms with no
                        // markup gives 50 + 50, and with term price 25 and 10 units each term adds
                        // 20, for 40 base units in total.
                        valorProdutoPostergacao = 0;
                        valorTotalPrazo = 0;
                        foreach (PrazoCampanhaTroca prazo in prazos)
                        {
                            var dias = 0;
                            if (prazo.DiasVencimento.HasValue)
                            {
                                dias = (int)prazo.DiasVencimento.Value;
                            }
                            if (prazo.DataVencimento.HasValue)
                            {
                                var vencimento = prazo.DataVencimento.Value;
                                dias = (int)(vencimento - Contexto.Instance.DataHoraAtual.Date).TotalDays;
                            }
                            if (prazo.PercentualAcrescimoPostergacao > 0)
                            {
                                var taxajurosADia = (decimal)Math.Pow((double)(1 + prazo.PercentualAcrescimoPostergacao.Value / 100), ((double)dias / 30));
                                var alguma = Math.Round((valorProduto / prazos.Count) * taxajurosADia, campanhaTroca.CasasDecimais);
                                valorProdutoPostergacao += alguma;
                                if (prazo.Valor != 0)
                                {
                                    valorTotalPrazo += alguma / (habilitarPrazos ? prazo.Valor : campanhaTroca.ValorTroca) * quantidade.Value;
                                }
                            }
                            else
                            {
                                var alguma = Math.Round(valorProduto / prazos.Count, campanhaTroca.CasasDecimais);
                                valorProdutoPostergacao += alguma;
                                if (prazo.Valor != 0)
                                {
                                    valorTotalPrazo += alguma / (habilitarPrazos ? prazo.Valor : campanhaTroca.ValorTroca) * quantidade.Value;
                                }
                            }
                        }
                        // The deferred total is the sum of the per-term prices times the quantity,
                        // rounded. In the example, 100 × 10 gives 1000.
                        valorTotalBase = Math.Round((valorProdutoPostergacao.Value * quantidade.Value), campanhaTroca.CasasDecimais);
                    }
                }
                else
                {
                    valorProdutoPostergacao = 0;
                    valorTotalPrazo = 0;
                    // Existing active installments drive the same calculation, using their stored
                    // Prazo, markup and ValorPrazo, with the active count as the divisor.
                    foreach (VencimentoSimulacaoTroca v in vencimentos.Where(x => !x.Removido.Equals(1)))
                    {
                        if (v.PercentualAcrescimoPostergacao > 0)
                        {
                            var taxajurosADia = (decimal)Math.Pow((double)(1 + v.PercentualAcrescimoPostergacao.Value / 100), Convert.ToDouble(v.Prazo ?? 0) / 30);
                            var alguma = Math.Round(valorProduto / vencimentos.Where(s => !s.Removido.Equals(1)).ToList().Count * taxajurosADia, campanhaTroca.CasasDecimais);
                            valorProdutoPostergacao += alguma;
                            if (v.ValorPrazo != 0)
                            {
                                valorTotalPrazo += alguma / (habilitarPrazos ? v.ValorPrazo : campanhaTroca.ValorTroca) * quantidade.Value;
                            }
                        }
                        else
                        {
                            var alguma = Math.Round(valorProduto / vencimentos.Where(s => !s.Removido.Equals(1)).ToList().Count, campanhaTroca.CasasDecimais);
                            valorProdutoPostergacao += alguma;
                            if (v.ValorPrazo != 0)
                            {
                                valorTotalPrazo += alguma / (habilitarPrazos ? v.ValorPrazo : campanhaTroca.ValorTroca) * quantidade.Value;
                            }
                        }
                    }
                    valorTotalBase = Math.Round(valorProdutoPostergacao.Value * quantidade.Value, campanhaTroca.CasasDecimais);
                }
                // The plain total without markup. It also serves as the deferred total when
                // neither path produced one, and the product price likewise stands in for the
                // marked-up unit price.
                valorTotal = valorProduto * quantidade; // valor sem calculo de postergacao  
                if (!valorTotalBase.HasValue)
                {
                    valorTotalBase = valorTotal;
                }
                if (!valorProdutoPostergacao.HasValue)
                {
                    valorProdutoPostergacao = valorProduto;
                }
                // When no base units were produced, the average term price is used as the divisor.
                // With habilitarPrazos it comes from GetValorMedioPrazoCampanhaTroca, with
                // podeMultiplicarPrazo true when the first term has a silo ID. Without it,
                // ValorTroca is the divisor. For example, 100 × 10 / 25 gives 40.
                if ((valorTotalPrazo == null || valorTotalPrazo == 0))
                {
                    bool podeMultiplicarPrazo = false;
                    if (prazos != null && prazos.Count > 0)
                    {
                        if (prazos[0].IDSiloPrazoCampanhaTroca.HasValue)
                        {
                            podeMultiplicarPrazo = true;
                        }
                    }
                    var valorMedioPrazo = habilitarPrazos ? campanhaTrocaDAO.GetValorMedioPrazoCampanhaTroca(campanhaTroca.IDCampanhaTroca, podeMultiplicarPrazo) : campanhaTroca.ValorTroca;
                    if (valorMedioPrazo != 0)
                        valorTotalPrazo = (valorProduto * quantidade) / valorMedioPrazo;
                }
                if (valorTotalPrazo != null)
                {
                    // Only ArredondarUnidadeMedidaBase triggers this ceiling, and only for type 1
                    // campaigns. ArredondarUnidadeMedidaBaseETotal is not consulted in this
                    // method.
                    if (campanhaTroca.ArredondarUnidadeMedidaBase)
                    {
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                        {
                            valorTotalPrazo = Math.Ceiling(valorTotalPrazo.Value);
                        }
                    }
                }
                // The factor is non-zero here because of the earlier guard. For example, 40 / 15 =
                // 2.667, which becomes 3 only when ArredondarTotal is on and the campaign is type
                // 1.
                valorTotalComercial = valorTotalPrazo / campanhaTroca.FatorConversao;
                if (valorTotalComercial != null)
                {
                    if (campanhaTroca.ArredondarTotal)
                    {
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                        {
                            valorTotalComercial = Math.Ceiling(valorTotalComercial.Value);
                        }
                    }
                }
            }
            finally
            {
                //arredonda para finalizar os calculos do valor
                if (valorTotal != null)
                {
                    // Money values are rounded to CasasDecimais before display. Base units show
                    // two decimals and commercial units show the commercial decimal count.
                    // Monetary fields go through AtribuirValormOEDA.
                    valorTotal = Math.Round(valorTotal.Value, campanhaTroca.CasasDecimais);
                }

                if (valorTotalBase != null)
                {
                    valorTotalBase = Math.Round(valorTotalBase.Value, campanhaTroca.CasasDecimais);
                }
                if (valorProdutoPostergacao != null)
                {
                    valorProdutoPostergacao = Math.Round(valorProdutoPostergacao.Value, campanhaTroca.CasasDecimais);
                }
                AtribuirValormOEDA(ovTXT_Valor, valorTotal.HasValue ? valorTotal.ToNumero(campanhaTroca.CasasDecimais) : "");
                ovTXT_ValorPostergacao.Text = valorTotalBase.HasValue ? valorTotalBase.ToNumero(campanhaTroca.CasasDecimais) : "";
                AtribuirValormOEDA(ovTXT_ValorProdutoPostergacao, valorProdutoPostergacao.HasValue ? valorProdutoPostergacao.ToNumero(campanhaTroca.CasasDecimais) : "");
                ovTXT_TotalBase.Text = valorTotalPrazo.HasValue ? valorTotalPrazo.ToNumero(2) : "";
                ovTXT_TotalComercial.Text = valorTotalComercial.HasValue ? valorTotalComercial.ToNumero(campanhaTroca.CasasDecimais_ValorComercial) : "";
            }
        }

        //Calcula Total base e valor Comercial
        private void calculaTotalBaseEComercial()
        {
            // Computes only the base and commercial totals: price × quantity ÷ average term price,
            // with podeMultiplicarPrazo false, or ÷ ValorTroca. Either rounding flag rounds the
            // result up for type 1 campaigns. For example, 100 × 10 / 25 = 40, and with factor 15
            // that gives 2.667, which becomes 3.
            decimal? valorTotalBase = null;
            decimal? valorTotalComercial = null;

            try
            {
                if (produtoSelecionado == null)
                {
                    return;
                }
                if (campanhaTroca == null)
                {
                    return;
                }
                if (campanhaTroca.FatorConversao == 0)
                {
                    return;
                }
                var quantidade = ovTXT_Quantidade.Text.ToDecimal();
                if (quantidade == null)
                {
                    return;
                }
                // The price is parsed with the unprefixed currency formatter rather than
                // ToDecimal.
                var valorProduto = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorProduto.Text, configMonetariaSemPrefixo);
                var valorMedioPrazo = habilitarPrazos ? campanhaTrocaDAO.GetValorMedioPrazoCampanhaTroca(campanhaTroca.IDCampanhaTroca, false) : campanhaTroca.ValorTroca;
                if (valorMedioPrazo == 0)
                {
                    return;
                }
                valorTotalBase = (valorProduto * quantidade) / valorMedioPrazo;
                if (valorTotalBase != null)
                {
                    if (campanhaTroca.ArredondarUnidadeMedidaBase || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                    {
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                        {
                            valorTotalBase = Math.Ceiling(valorTotalBase.Value);
                        }
                    }
                }
                valorTotalComercial = valorTotalBase / campanhaTroca.FatorConversao;
                if (valorTotalComercial != null)
                {
                    if (campanhaTroca.ArredondarTotal || campanhaTroca.ArredondarUnidadeMedidaBaseETotal)
                    {
                        if (campanhaTroca.TipoCampanhaInsumo.Equals(1))
                        {
                            valorTotalComercial = Math.Ceiling(valorTotalComercial.Value);
                        }
                    }
                }
            }
            finally
            {
                // The finally block writes both totals even after an early return, leaving them
                // empty when nothing was computed.
                ovTXT_TotalBase.Text = valorTotalBase.HasValue ? valorTotalBase.ToNumero(2) : "";
                ovTXT_TotalComercial.Text = valorTotalComercial.HasValue ? valorTotalComercial.ToNumero(campanhaTroca.CasasDecimais_ValorComercial) : "";
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // After a child activity returns, validation is prepared on the current FormElements,
            // and FormElements is then rebuilt from the parent table.
            base.OnActivityResult(requestCode, resultCode, data);
            fv.PrepareValidation(FormElements);
            FormElements = el.ItensMenu(ovTL_Parent);
        }

        /// <summary>
        /// Clears the same fields as the product selector's clear callback, and also clears the
        /// selected product. The quantity and value fields keep their last computed text.
        /// </summary>
        private void limparCampos()
        {
            produtoSelecionado = null;
            ovTXT_Produto.Text = "";
            ovTXT_ValorProduto.Text = "";
            ovTXT_Dose.Text = "";
            ovTXT_QuantidadeCalculadaSigla.Text = "";
            ovTXT_QuantidadeCalculadaUnBaseSigla.Text = "";
            ovTXT_QuantidadeSigla.Text = "";
        }
    }
}
