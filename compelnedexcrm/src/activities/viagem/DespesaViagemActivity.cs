/*
 * Android screen for adding, editing or deleting one expense entry of the trip held in
 * RegraViagem.viagem. OnCreate reads configuration and intent extras, loads an existing entry when
 * an id arrives, fills the form and wires the handlers, then sets which fields are visible and
 * required before preparing the shared validator. The quantity, unit value, total and exchange
 * rate fields recalculate each other through CalculaValorTotal when one of them loses focus with
 * changed text. The options menu and the back key go through salvar. It validates dates, quantity,
 * value, km and observation length, copies the form into despesaViagem through
 * AssociaValoresCampos, checks the entry against the trip's other expenses and persists it with
 * its apportionment. Visibility and required flags live in the static CRMActivity.FormElements, so
 * PrepareValidation is called again whenever they change.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.fornecedor;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.contracts.viagem;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.despesa;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.fornecedor;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Despesa = com.pelnedex.crm.domain.despesa.Despesa;
using Environment = System.Environment;

namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    ///item da viagem
    /// </summary>
    [Activity(Label = "DespesaViagemActivity" , ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize))]
    public class DespesaViagemActivity : CRMActivity
    {
        /// <summary>
        /// Becomes true only at the end of OnCreate, after the handlers are registered; the expense
        /// selector callback does nothing while it is false.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Entry being edited. It is null for a new entry until AssociaValoresCampos creates it
        /// inside salvar, and many visibility decisions below branch on that null.
        /// </summary>
        private DespesaViagem despesaViagem;
        /// <summary>
        /// Parsed from the "idDespesaViagem" extra; a missing extra gives 0, which is treated as a
        /// new entry. After a successful save it holds the saved id, so later menu actions pass a
        /// real id.
        /// </summary>
        private long? idDespesaViagem { get; set; }
        private IViagemRepository repViagem = ViagemRepository.Instance;
        /// <summary>
        /// Expense types loaded once in OnCreate and offered by the expense selector.
        /// </summary>
        private List<Despesa> listDespesas { get; set; }
        /// <summary>
        /// Id of the chosen expense type, 0 until one is loaded or picked; salvar looks the expense
        /// type up by it to read its observation rules.
        /// </summary>
        private long idDespesa = 0;
        /// <summary>
        /// From the "viagemAprovada" extra. When true, fields are locked, Save is hidden, and
        /// attachments, apportionment and Lei do Bem refuse to open.
        /// </summary>
        private bool viagemAprovada = false;
        /// <summary>
        /// Global flag that forces a supplier to be given; read in OnCreate and used by
        /// VerificaObrigacaoFornecedor and the checkbox handler.
        /// </summary>
        private bool ViagemFornecedorObrigatorio { get; set; }
        /// <summary>
        /// 0 shows the city as optional, 1 shows it as required, and any other value (2 when the
        /// configuration is missing) hides it.
        /// </summary>
        private int ViagemExibirCidade { get; set; }
        /// <summary>
        /// Currency whose Id is stored in despesaViagem.moeda and whose Prefixo is shown in the
        /// unit value label; it may be null when a loaded entry's currency matches no listed one.
        /// </summary>
        private Moeda moedaSelecionada = null;
        /// <summary>
        /// Passed by ref to abreConfirmacao for the delete confirmation.
        /// </summary>
        private AlertDialog.Builder builder;
        /// <summary>
        /// Scratch values for CalculaValorTotal, overwritten from the field texts on every call.
        /// </summary>
        private decimal? quantidade;
        private decimal? valorUnitario;
        private decimal? valorTotal;
        private decimal? valorCambio;

        /// <summary>
        /// TableRow que representa o LinearLayout de Fornecedor.
        /// </summary>
        private TableRow LIN_Fornecedor { get { return this.FindViewById<TableRow>(Phoebe.Resource.Id.DespesaViagem_LIN_Fornecedor); } }

        /// <summary>
        /// Each view property calls FindViewById on every read, so they return views only after
        /// SetContentView in OnCreate.
        /// </summary>
        private LinearLayout LIN_Data { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.DespesaViagem_LIN_Data); } }

        /// <summary>
        /// LinearLayout que representa a Quilometragem Atual.
        /// </summary>
        private LinearLayout LIN_KmAtual { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.Despesaviagem_LIN_KmAtual); } }

        /// <summary>
        /// LinearLayout que representa o numero do documento.
        /// </summary>
        private LinearLayout LIN_Documento { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.Despesaviagem_LIN_Documento); } }
                
        /// <summary>
        /// LinearLayout que representa a linha do checkbox Novo Fornecedor.
        /// </summary>
        private LinearLayout LIN_NovoFornecedor { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.DespesaViagem_LIN_NovoFornecedor); } }

        /// <summary>
        /// LinearLayout que representa a linha do ComboBox de Fornecedor.
        /// </summary>
        private LinearLayout LIN_SeletorFornecedor { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.DespesaViagem_LIN_SeletorFornecedor); } }

        private TableRow LIN_Moeda { get { return this.FindViewById<TableRow>(Phoebe.Resource.Id.DespesaViagem_LIN_Moeda); } }

        private EditText TXT_Moeda { get { return this.FindViewById<EditText>(Phoebe.Resource.Id.DespesaViagem_TXT_Moeda); } }

        /// <summary>
        /// Exchange rate text; CalculaValorTotal treats an empty or unparsable rate as 1, and
        /// AssociaValoresCampos stores 1 in that case.
        /// </summary>
        private CustomFormEditText TXT_ValorCambio { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.DespesaViagem_TXT_ValorCambio); } }
        private LinearLayout LIN_Quantidade { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.Despesaviagem_LIN_Quantidade); } }
        private LinearLayout LIN_Valor { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.Despesaviagem_LIN_Valor); } }
        private LinearLayout LIN_Observacao { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.Despesaviagem_LIN_Observacao); } }

        /// <summary>
        /// Opens the expense type selector on click instead of taking typed text.
        /// </summary>
        private EditText ovTXT_Despesa { get { return this.FindViewById<EditText>(Phoebe.Resource.Id.Despesaviagem_TXT_Despesa); } }

        /// <summary>
        /// Free-text supplier name, used when the "new supplier" checkbox is checked.
        /// </summary>
        private CustomFormEditText ovTXT_Fornecedor { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.Despesaviagem_TXT_Fornecedor); } }
        private CustomFormEditText ovTXT_Data { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.Despesaviagem_TXT_Data); } }

        private CustomFormEditText ovTXT_Quantidade { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.DespesaViagem_TXT_Quantidade); } }
        private CustomFormEditText ovTXT_Valor { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.DespesaViagem_TXT_Valor); } }
        private CustomFormEditText ovTXT_ValorTotal { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.DespesaViagem_TXT_ValorTotal); } }
        private CustomFormEditText ovTXT_KmAtual { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.Despesaviagem_TXT_KmAtual); } }
        private CustomFormEditText ovTXT_Observacao { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.Despesaviagem_TXT_Observacao); } }
        private CustomFormEditText ovTXT_NumeroDocumento { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.Despesaviagem_TXT_NumeroDocumento); } }
        private LinearLayout LIN_Cidade { get { return this.FindViewById<LinearLayout>(Phoebe.Resource.Id.Lin_Cidade); } }

        private CustomFormEditText TXT_Cidade { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.DespesaViagem_TXT_Cidade); } }

        private TableLayout ovTL_Parent { get { return this.FindViewById<TableLayout>(Phoebe.Resource.Id.Despesaviagem_TL_Parent); } }
        /// <summary>
        /// Acts as a combo: a click opens the supplier list, and the text shows the chosen
        /// supplier's ToString().
        /// </summary>
        private CustomFormEditText ovCMB_Fornecedor { get { return this.FindViewById<CustomFormEditText>(Phoebe.Resource.Id.Despesaviagem_SP_Fornecedor); } }
        private CheckBox ovCHK_NovoFornecedor { get { return this.FindViewById<CheckBox>(Phoebe.Resource.Id.Despesaviagem_CHK_NovoFornecedor); } }
        /// <summary>
        /// Its SIMBOLO_MONETARIO placeholder is replaced in OnCreate, and PreparaSiglaMoeda
        /// rewrites the label whenever a currency is set.
        /// </summary>
        private TextView ovLBL_Valor { get { return this.FindViewById<TextView>(Phoebe.Resource.Id.LBL_Valor); } }
        private TextView ovLBL_ValorTotal { get { return this.FindViewById<TextView>(Phoebe.Resource.Id.LBL_ValorTotal); } }

        /// <summary>
        /// Shows the minimum observation length, and only when the expense type requires an
        /// observation.
        /// </summary>
        private TextView ovLBL_ObservacaoCaracteres { get { return this.FindViewById<TextView>(Phoebe.Resource.Id.LBL_ObservacaoCaracteres); } }
        /// <summary>
        /// Loaded on the first supplier click and reused on later clicks.
        /// </summary>
        private List<global::com.pelnedex.crm.domain.fornecedor.Fornecedor> listFornecedor;
        /// <summary>
        /// Supplier picked from the list. AssociaValoresCampos stores its id only while the
        /// new-supplier checkbox is unchecked.
        /// </summary>
        private global::com.pelnedex.crm.domain.fornecedor.Fornecedor fornecedor;
        /// <summary>
        /// City picked in the selector; only its idCidade is saved. A loaded entry fills the city
        /// text but not this field.
        /// </summary>
        private global::com.pelnedex.crm.domain.cidade.Cidade Cidade;
        /// <summary>
        /// Configured travel currency name, compared with the KM currency name in quantity mode of
        /// CalculaValorTotal.
        /// </summary>
        private string _moeda = null;
        /// <summary>
        /// 1 when the current expense type requires a supplier; set from the loaded or picked
        /// expense type and read by VerificaObrigacaoFornecedor.
        /// </summary>
        private int obrigaFornecedorDespesa = 0;
        /// <summary>
        /// 1 when the current expense type requires attachments.
        /// </summary>
        private int obrigaImagemDespesa = 0;
        private CidadeRepository cidadeDAO = CidadeRepository.Instance;

        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar), TipoMonetario.Variavel);

        /// <summary>
        /// Formats values with "{0:C}" without a symbol, so the fields hold only the number;
        /// ParseCurrency reads the total back with the same formatter.
        /// </summary>
        private NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(formatWithSymbol: false,
                                                                                                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar), 
                                                                                                TipoMonetario.Variavel);

        /// <summary>
        /// Same idea for quantity, using the DespesaQuantidade digits so quantity gets its own
        /// decimal places.
        /// </summary>
        private NumberFormatInfo configMonetariaSemPrefixoDespesaQuantidade = DCConfiguracoesMonetarias.GetNumberFormatter(formatWithSymbol: false,
                                                                                                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar), 
                                                                                                TipoMonetario.DespesaQuantidade);

        /// <summary>
        /// Only its CurrencySymbol is used, to fill the value labels in OnCreate.
        /// </summary>
        private NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(formatWithSymbol: true,
                                                                                                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar),
                                                                                                TipoMonetario.Variavel);
        /// <summary>
        /// Armazena o valor atual do campo
        /// </summary>
        private string valorAtual { get; set; } = "";


        /// <summary>
        /// Atributo de tela menuImagem
        /// 0 - Menu Salvar
        /// 1 - Menu Anexo
        /// </summary>
        private int menuImagem = 0;

        /// <summary>
        /// Construtor padrão
        /// </summary>
        public DespesaViagemActivity() : base(Resource.Layout.WIDG_Seletor_Despesa, string.Empty, false, false)
        { }

        /// <summary>
        /// Evento onCreate
        /// </summary>
        /// <param name="bundle">objeto que contém os dados passados pela classe que o chamou</param>
        protected override void OnCreate(Bundle bundle)
        {
            // Base setup runs before anything else touches the activity.
            base.OnCreate(bundle);

            // When the base class reports the activity is closing, nothing below runs, not even
            // SetContentView.
            if (this.FechandoActivity()) return;

            // 0 keeps the attachment-image checks active in salvar; only the attach menu item sets
            // it to 1.
            menuImagem = 0;

            /*
             * Caso a configuração para exibir o botão de "Fornecedor" esteja habilitada
             * e a viagem seja uma requisição, então deve obrigar o usuário a selecionar ou criar
             * um fornecedor para poder lançar uma despesa nesta viagem
            */
            ViagemFornecedorObrigatorio = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.VIAGEM_FORNECEDOR_OBRIGATORIO);

            /*
             * Verifica se a configuração está habilitada, para ocultar a cidade.
            */
            ViagemExibirCidade = int.Parse(ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.VIAGEM_EXIBIRCIDADE) ?? "2");

            // Reset here and recomputed from the expense type when an entry is loaded.
            this.obrigaFornecedorDespesa = 0;
            this._moeda = ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA_VIAGEM)?.ToString();

            // Inicialização do componente de tela.
            this.SetContentView(Resource.Layout.Despesa_Viagem);
            // A configuration value of 1 hides thousand separators in the quantity field; a
            // missing value counts as "0". CustomFormEditText attribute changes are followed by
            // Commit throughout this class.
            this.ovTXT_Quantidade.attr_isOcultarPontosMilhar = (1 == int.Parse(ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.DESPESAVIAGEM_OCULTARPONTODEMILHAR) ?? "0"));
            this.ovTXT_Quantidade.Commit();

            // Default currency for the variable monetary type; a loaded entry replaces it further
            // down.
            this.moedaSelecionada = DCConfiguracoesMonetarias.GetMoedaPadrao(TipoMonetario.Variavel);
            this.TXT_Moeda.Text = moedaSelecionada?.Text;
            this.ovTXT_Valor.attr_monetarioMoeda = moedaSelecionada;
            this.ovTXT_Valor.Commit();

            // Writes into the shared trip object that the rest of the screen reads; a missing
            // extra converts to 0.
            RegraViagem.viagem.idViagem = Convert.ToInt64(Intent.GetStringExtra("idViagem"));

            // kmSaida is overwritten only when the extra is present, so an earlier value on the
            // shared trip survives otherwise.
            if (!Intent.GetStringExtra("kmSaida").IsNullOrEmpty())
            {
                RegraViagem.viagem.kmSaida = Convert.ToDecimal(Intent.GetStringExtra("kmSaida"));
            }

            this.idDespesaViagem = Convert.ToInt64(Intent.GetStringExtra("idDespesaViagem"));
            // A missing extra converts to false.
            this.viagemAprovada = Convert.ToBoolean(Intent.GetStringExtra("viagemAprovada"));
            // The static element list is built from the form's TableLayout and later handed to the
            // validator and BloquearCampos.
            CRMActivity.FormElements = el.ItensMenu(this.ovTL_Parent, false, true, false);

            var simbolo = this.configMonetariaComPrefixo.CurrencySymbol;

            // Both labels get the symbol of the dollar-based formatter; for a loaded entry
            // PreparaSiglaMoeda replaces the unit value label again.
            this.ovLBL_Valor.Text = this.ovLBL_Valor.Text.Replace("SIMBOLO_MONETARIO", simbolo.Trim());
            this.ovLBL_ValorTotal.Text = this.ovLBL_ValorTotal.Text.Replace("SIMBOLO_MONETARIO", simbolo.Trim());
            idDespesa = 0;
            // Expense types load before the entry so the selector works for both new and existing
            // entries.
            this.listDespesas = repViagem.findDespesas();
            // Only a non-zero id loads an existing entry; otherwise the form stays empty.
            if (idDespesaViagem != null && idDespesaViagem != 0)
            {
                // Item1 of the returned tuple is the entry, and it may be null.
                var ret = RegraDespesaViagem.FindDespesaViagem(this.idDespesaViagem.Value);
                this.despesaViagem = ret.Item1;
                if (this.despesaViagem != null)
                {
                    idDespesa = despesaViagem.idDespesa;
                    this.ovTXT_Despesa.Text = despesaViagem.despesa_descricao;

                    // Preenche os campos com os valores obtidos.
                    this.ovTXT_Data.Text = despesaViagem.data?.ToShortDateString();

                    // The expense type is read again because its Obrigar* flags decide which
                    // fields are required.
                    var despesa = repViagem.findDespesaPorID(idDespesa); 
                    this.obrigaFornecedorDespesa = despesa.ObrigarFornecedor == 1 ? 1 : 0;

                    // Caso o fornecedor esteja preenchido, quer dizer que o fornecedor foi criado pelo mobile, portanto já marca como checado o componente do novo fornecedor e preenche o nome deste.
                    if (this.despesaViagem.fornecedor != null)
                    {
                        this.ovCHK_NovoFornecedor.Checked = true;
                        this.ovTXT_Fornecedor.Text = despesaViagem.fornecedor;
                    }
                    // Caso o fornecedor esteja vazio mas o idFornecedor e o novoFornecedor não, quer dizer que o fornecedor foi criado no sistema e já sincronizado para o mobile, preenche o combo de fornecedor.
                    else if (this.despesaViagem.novoFornecedor == 0)
                    {
                        // A supplier created on the server is found by id in the full supplier
                        // list; no match leaves the combo text null.
                        this.fornecedor = FornecedorRepository.Instance.Select().FirstOrDefault(f => f.idFornecedor == despesaViagem.idFornecedor);

                        this.ovCMB_Fornecedor.Text = fornecedor?.ToString();

                    }



                    // The quantity is shown with the quantity formatter's decimal digits.
                    this.ovTXT_Quantidade.Text = this.despesaViagem.quantidade.ToNumero(configMonetariaSemPrefixoDespesaQuantidade.NumberDecimalDigits);

                    // The currency is matched by comparing each Id's string with the normalized
                    // stored currency; no match leaves the field empty.
                    this.TXT_Moeda.Text = DCConfiguracoesMonetarias.GetListaMoedas().Where(w => w.Id.ToString().Equals(MobileContext.Instance.TratarConfiguracaoMonetaria(this.despesaViagem.moeda))).FirstOrDefault()?.Text;

                    // The total is also rewritten by PreencheCamposValor once the handlers are
                    // registered.
                    this.ovTXT_ValorTotal.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", this.despesaViagem.valor);
                    // Km is shown with thousand grouping, or empty when unset.
                    this.ovTXT_KmAtual.Text = this.despesaViagem.kmAtual.HasValue ? this.despesaViagem.kmAtual.Value.ToMilhar() : string.Empty;
                    this.ovTXT_Observacao.Text = this.despesaViagem.observacao;
                    this.ovTXT_NumeroDocumento.Text = despesaViagem.numeroDocumento;
                    // Only the city description is shown; the Cidade field stays null unless the
                    // user picks again.
                    this.TXT_Cidade.Text = this.despesaViagem.desccidade?.ToString();


                    // Required flags come from the loaded expense type's rules: 1 means required.
                    this.ovTXT_Observacao.attr_isRequired = despesa.ObrigarObservacao == 1;
                    this.ovTXT_Observacao.Commit();

                    this.ovLBL_ObservacaoCaracteres.Visibility = despesa.ObrigarObservacao == 1 ? ViewStates.Visible : ViewStates.Gone;
                    // The resource string is formatted with the minimum character count, which
                    // salvar enforces.
                    this.ovLBL_ObservacaoCaracteres.Text = despesa.ObrigarObservacao == 1 ? string.Format(base.GetString(Resource.String.txt_min_obser_despesa_viagem), despesa.QuantidadeMinimaObservacao) : string.Empty;

                    this.ovTXT_NumeroDocumento.attr_isRequired = despesa.ObrigarDocumento == 1;
                    this.ovTXT_NumeroDocumento.Commit();

                    this.ovTXT_KmAtual.attr_isRequired = despesa.ObrigarKmAtual == 1;
                    this.ovTXT_KmAtual.Commit();

                    // Attachment requirement of the loaded expense type.
                    this.obrigaImagemDespesa = despesa.ObrigarAnexos == 1 ? 1 : 0;

                    // The currency object is matched the same way as its text above so
                    // PreparaSiglaMoeda can show its prefix.
                    this.moedaSelecionada = DCConfiguracoesMonetarias.GetListaMoedas().Where(w => w.Id.ToString().Equals(MobileContext.Instance.TratarConfiguracaoMonetaria(this.despesaViagem.moeda))).FirstOrDefault();
                    this.PreparaSiglaMoeda();
                }
            }

            // Registro dos eventos dos componentes da tela.
            this.ovTXT_Despesa.Click += ovTXT_Despesa_Click;
            // Each numeric field recalculates the others only on focus loss; the texts set above
            // do not pass through these handlers.
            this.ovTXT_Quantidade.FocusChange += ovTXT_Quantidade_FocusChange;
            this.ovTXT_Valor.FocusChange += ovTXT_Valor_FocusChange;
            this.ovTXT_ValorTotal.FocusChange += ovTXT_ValorTotal_FocusChange;
            this.TXT_ValorCambio.FocusChange += TXT_ValorCambio_FocusChange;
            this.ovCMB_Fornecedor.Click += ovCMB_Fornecedor_Click;
            // Registered before VerificaObrigacaoFornecedor runs, so that method's Checked
            // assignments fire this handler whenever they change the state.
            this.ovCHK_NovoFornecedor.CheckedChange += ovCHK_NovoFornecedor_CheckedChange;
            this.TXT_Moeda.Click += TXT_Moeda_Click;
            this.TXT_Cidade.Click += TXT_Cidade_Click;
            // From here on, the expense selector callback is allowed to act.
            this.loaded = true;

            // For a loaded entry this replaces the total, unit value, quantity and rate texts with
            // values derived from the stored entry.
            this.PreencheCamposValor();
            // Hides fields for requisition trips. It runs before the supplier and city methods,
            // which set those rows again.
            this.ControlacompontesRequisicao();

            // Supplier rows and flags depend on the global flag, the loaded entry and the expense
            // type's supplier rule.
            this.VerificaObrigacaoFornecedor();
            this.VerificaObrigacaoCidade();

            // Requisitions take no supplier. This overrides whatever VerificaObrigacaoFornecedor
            // made visible or required.
            if (RegraViagem.viagem.requisicao)
            {
                this.ovCMB_Fornecedor.attr_isRequired = false;
                this.ovTXT_Fornecedor.attr_isRequired = false;
                this.LIN_NovoFornecedor.Visibility = this.ovCHK_NovoFornecedor.Visibility = ViewStates.Gone;

                this.LIN_SeletorFornecedor.Visibility = this.ovCMB_Fornecedor.Visibility = ViewStates.Gone;
                this.LIN_Fornecedor.Visibility = ViewStates.Gone;
            }

            // Validation is prepared only after every visibility and required flag above is final.
            fv.PrepareValidation(CRMActivity.FormElements);

            // A trip that cannot be changed, is approved, or whose requisition is closed or
            // cancelled gets all form fields locked.
            if (RegraViagem.viagem != null)
                if (!RegraViagem.viagem.permitirAlteracao || this.viagemAprovada || RegraViagem.viagem.requisicaoFechada || RegraViagem.viagem.requisicaoCancelada)
                    fv.BloquearCampos(FormElements);
            
        }

        /// <summary>
        /// Chooses between the supplier list (an existing supplier) and free text (a new supplier)
        /// and sets their required flags. With the global flag off and a new entry, for example,
        /// the free-text row shows, the checkbox is checked and the text is required only when the
        /// expense type demands a supplier.
        /// </summary>
        private void VerificaObrigacaoFornecedor()
        {
            if (ViagemFornecedorObrigatorio)
            {
                this.LIN_NovoFornecedor.Visibility = ViewStates.Visible;

                // With the global flag on, a new entry starts with the list visible and the
                // free-text row hidden.
                this.LIN_SeletorFornecedor.Visibility = (despesaViagem == null || despesaViagem.novoFornecedor == 0) ? ViewStates.Visible : ViewStates.Gone;
                this.LIN_Fornecedor.Visibility = (despesaViagem == null || despesaViagem.novoFornecedor == 0) ? ViewStates.Gone : ViewStates.Visible;

                // The global flag makes the list required in every case.
                this.ovCMB_Fornecedor.attr_isRequired = true;

                // An entry linked to an existing supplier gets the combo refilled from the
                // supplier list.
                if (despesaViagem != null && despesaViagem.novoFornecedor == 0)
                {
                    this.fornecedor = FornecedorRepository.Instance.Select().FirstOrDefault(f => f.idFornecedor == despesaViagem.idFornecedor);
                    this.ovCMB_Fornecedor.Text = fornecedor?.ToString();
                }
                else
                {
                    // The checkbox handler clears the supplier text when it checks, so the text is
                    // written only after Checked is set to true.
                    this.ovCHK_NovoFornecedor.Checked = false;

                    if (despesaViagem != null)
                    {
                        this.ovCHK_NovoFornecedor.Checked = true;
                        this.ovTXT_Fornecedor.Text = despesaViagem.fornecedor;
                    }
                }

            }
            else if (!ViagemFornecedorObrigatorio)
            {
                // With the global flag off, new entries and new-supplier entries show the
                // free-text row.
                this.LIN_SeletorFornecedor.Visibility = (despesaViagem == null || despesaViagem.novoFornecedor == 1) ? ViewStates.Gone : ViewStates.Visible;
                this.LIN_Fornecedor.Visibility = (despesaViagem == null || despesaViagem.novoFornecedor == 1) ? ViewStates.Visible : ViewStates.Gone;

                // Checking the box fires the handler, which clears the text; the required flag is
                // then set again below from the expense type rule.
                this.ovCHK_NovoFornecedor.Checked = despesaViagem == null || despesaViagem.novoFornecedor == 1;



                if (despesaViagem != null && despesaViagem.novoFornecedor == 0)
                {
                    this.fornecedor = FornecedorRepository.Instance.Select().FirstOrDefault(f => f.idFornecedor == despesaViagem.idFornecedor);
                    this.ovCMB_Fornecedor.Text = fornecedor?.ToString();
                    // The list is required only when the expense type demands a supplier.
                    if (this.obrigaFornecedorDespesa == 1)
                    {
                        this.ovCMB_Fornecedor.attr_isRequired = true;
                    }
                    else
                    {
                        this.ovCMB_Fornecedor.attr_isRequired = false;
                    }
                }
                else
                {
                    // The free-text name is required only when the expense type demands a
                    // supplier.
                    if (this.obrigaFornecedorDespesa == 1)
                    {
                        this.ovTXT_Fornecedor.attr_isRequired = true;
                    }
                    else
                    {
                        this.ovTXT_Fornecedor.attr_isRequired = false;
                    }
                    // The stored name is restored after the handler has cleared it.
                    if (despesaViagem != null)
                    {
                        this.ovTXT_Fornecedor.Text = despesaViagem.fornecedor;
                    }
                }
            }
        }

        private void VerificaObrigacaoCidade()
        {
            // 0 and 1 show the city and only 1 makes it required; any other value hides both
            // views.
            if (ViagemExibirCidade == 0 || ViagemExibirCidade == 1)
            {
                this.LIN_Cidade.Visibility = ViewStates.Visible;
                this.TXT_Cidade.Visibility = ViewStates.Visible;                
                if (this.ViagemExibirCidade == 1)
                {
                    this.TXT_Cidade.attr_isRequired = true;
                }
                else
                {
                    this.TXT_Cidade.attr_isRequired = false;
                }
            }
            else
            {
                this.LIN_Cidade.Visibility = ViewStates.Gone;
                this.TXT_Cidade.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Evento Click do clique no txt despesa, abre menu seletor para informar a despesa.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void ovTXT_Despesa_Click(object sender, EventArgs e)
        {
            // Reset before the selector opens. It gets a new value only when an expense type is
            // picked for a non-requisition trip.
            this.obrigaFornecedorDespesa = 0;
            // The callback runs when the user picks an item from the list.
            this.abreSeletorPopup(Resource.Layout.WIDG_Seletor_Despesa, this.listDespesas, (View)sender, (_s1, e1) =>
            {
                // Ignores selections made before OnCreate has finished.
                if (!this.loaded) return;

                // Preenche ao campo da despesa, caso tenha selecionado uma.
                var despesa = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<Despesa>(e1.Parent.GetItemAtPosition(e1.Position));

                // The chosen id drives the observation-length check in salvar.
                idDespesa = despesa.idDespesa;
                this.ovTXT_Despesa.Text = despesa.descricao;

                // For a non-requisition trip the picked type's rules set the required fields; for
                // a requisition, observation, document and km are never required.
                if (!RegraViagem.viagem.requisicao)
                {

                    this.ovTXT_Observacao.attr_isRequired = despesa.ObrigarObservacao == 1;
                    this.ovLBL_ObservacaoCaracteres.Visibility = despesa.ObrigarObservacao == 1 ? ViewStates.Visible : ViewStates.Gone;
                    this.ovLBL_ObservacaoCaracteres.Text = despesa.ObrigarObservacao == 1 ? string.Format(base.GetString(Resource.String.txt_min_obser_despesa_viagem), despesa.QuantidadeMinimaObservacao) : string.Empty;

                    this.ovTXT_NumeroDocumento.attr_isRequired = despesa.ObrigarDocumento == 1;
                    this.ovTXT_KmAtual.attr_isRequired = despesa.ObrigarKmAtual == 1;
                    this.obrigaFornecedorDespesa = despesa.ObrigarFornecedor == 1 ? 1 : 0;
                    this.obrigaImagemDespesa = despesa.ObrigarAnexos == 1 ? 1 : 0;
                    // Reapplied because the supplier requirement may have changed. It can reset
                    // the checkbox and the supplier texts.
                    this.VerificaObrigacaoFornecedor();
                }
                else
                {
                    this.ovTXT_Observacao.attr_isRequired = false;
                    this.ovTXT_NumeroDocumento.attr_isRequired = false;
                    this.ovTXT_KmAtual.attr_isRequired = false;
                }
                // Commit runs on all three fields because either branch may have changed them.
                this.ovTXT_Observacao.Commit();
                this.ovTXT_KmAtual.Commit();
                this.ovTXT_NumeroDocumento.Commit();

                // The validator is prepared again so the new required flags take effect.
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);
            });
        }
        /// <summary>
        /// Evento Click do clique no txt Moeda, abre menu seletor para informar a moeda.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void TXT_Moeda_Click(object sender, EventArgs e)
        {
            // The picked currency becomes the value field's currency and the label's prefix.
            this.abreSeletorPopup(Resource.Layout.WIDG_Seletor_GenericaMonetario, DCConfiguracoesMonetarias.GetListaMoedas(), (View)sender, (_s1, e1) =>
            {
                var selecionado = e1.Parent.GetItemAtPosition(e1.Position);
                this.moedaSelecionada = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<Moeda>(selecionado);
                this.TXT_Moeda.Text = this.moedaSelecionada.ToString();
                this.ovTXT_Valor.attr_monetarioMoeda = this.moedaSelecionada;
                this.ovTXT_Valor.Commit();
                this.PreparaSiglaMoeda();
            });
        }

        /// <summary>
        /// Evento Click do clique no txt cidade, abre menu seletor para informar a cidade.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private async void TXT_Cidade_Click(object sender, EventArgs e)
        {
            // The city list is fetched on each click through DroidUtils.ExecuteTask with an empty
            // filter, and the popup opens after it completes.
            var listaDescidades = await DroidUtils.ExecuteTask(() => this.cidadeDAO.findCidadesSeletor(""));

            this.abreSeletorPopup(Resource.Layout.WIDG_Seletor, listaDescidades, (View)sender, (_s1, e1) =>
            {
                var selecionado = e1.Parent.GetItemAtPosition(e1.Position);
                this.Cidade = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.cidade.Cidade>(selecionado);
                // Shown as "description - abbreviation"; only the Cidade object's id is saved.
                this.TXT_Cidade.Text = this.Cidade.descricao + " - " + this.Cidade.sigla;
                return;
            }, () => DBNull.Value, null, (_s1, e1) => { });
        }

        /// <summary>
        /// Evento Focuschange do txt valor cambio.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void TXT_ValorCambio_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Captures the text on focus gain, then recalculates on focus loss only when the text
            // differs. valorAtual is shared by the four numeric fields, so each comparison uses
            // whichever field last gained focus.
            if (e.HasFocus)
            {
                this.valorAtual = ((EditText)sender).Text;
            }

            if (!(this.valorAtual.Equals(((EditText)sender).Text)) && !e.HasFocus)
            {
                // Rate change: the total is recomputed from quantity and unit value.
                this.CalculaValorTotal(EnumModoCalculo.CAMBIO);
            }
        }

        /// <summary>
        /// Evento Focuschange do txt quantidade.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void ovTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Example: quantity "2" on focus, edited to "3"; on leaving, the texts differ and
            // QUANTIDADE mode recomputes the total.
            if (e.HasFocus)
            {
                this.valorAtual = ((EditText)sender).Text;
            }

            if (!(this.valorAtual.Equals(((EditText)sender).Text)) && !e.HasFocus)
            {
                this.CalculaValorTotal(EnumModoCalculo.QUANTIDADE);
            }
        }

        /// <summary>
        /// Evento Focuschange do txt valor.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void ovTXT_Valor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Same capture-and-compare pattern as the quantity field.
            if (e.HasFocus)
            {
                this.valorAtual = ((EditText)sender).Text;
            }

            if (!(this.valorAtual.Equals(((EditText)sender).Text)) && !e.HasFocus)
            {
                this.CalculaValorTotal(EnumModoCalculo.VALOR);
            }
            // Set on every focus change of this field, gained or lost. salvar uses it once to
            // recompute Lei do Bem values and then clears it.
            ValorAlterado = true;
        }

        /// <summary>
        /// Evento Focuschange do txt valortotal.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void ovTXT_ValorTotal_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // A changed total derives the unit value, or the quantity, in TOTAL mode.
            if (e.HasFocus)
            {
                this.valorAtual = ((EditText)sender).Text;
            }

            if (!(this.valorAtual.Equals(((EditText)sender).Text)) && !e.HasFocus)
            {
                this.CalculaValorTotal(EnumModoCalculo.TOTAL);
            }
        }

        /// <summary>
        /// Evento Click do clique no txt fornecedor, abre menu seletor para informar o fornecedor.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private async void ovCMB_Fornecedor_Click(object sender, EventArgs e)
        {
            // The supplier list is fetched once asynchronously and kept for later clicks.
            if (this.listFornecedor == null)
            {
                this.listFornecedor = await FornecedorRepository.Instance.SelectAsync();
            }

            this.abreSeletorPopup(Resource.Layout.WIDG_Seletor, this.listFornecedor, (View)sender, (_s1, e1) =>
            {
                // The pick is kept as the object; AssociaValoresCampos stores its idFornecedor.
                this.fornecedor = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.fornecedor.Fornecedor>(e1.Parent.GetItemAtPosition(e1.Position));
                this.ovCMB_Fornecedor.Text = this.fornecedor.ToString();
            });
        }
        /// <summary>
        /// Evento de CheckedChange do Checkbox de Novo Fornecedor.
        /// </summary>
        /// <param name="sender">componente que desencadeou o evento</param>
        /// <param name="e">parâmetros do evento</param>
        private void ovCHK_NovoFornecedor_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Marca ou desmarca o uso de um novo fornecedor associado a despesa da viagem.
            if (!e.IsChecked)
            {
                this.LIN_Fornecedor.Visibility = ViewStates.Gone;
                this.LIN_SeletorFornecedor.Visibility = this.ovCMB_Fornecedor.Visibility = ViewStates.Visible;
                this.fornecedor = null;
                this.ovCMB_Fornecedor.Text = string.Empty;
                this.ovTXT_Fornecedor.attr_isRequired = true;
                if (ViagemFornecedorObrigatorio)
                {
                    this.ovCMB_Fornecedor.attr_isRequired = true;
                }
                else
                {
                    this.ovCMB_Fornecedor.attr_isRequired = false;
                }
            }
            else
            {
                // Checked means a new supplier: the text row shows and is emptied, so callers must
                // write the name after checking the box.
                this.LIN_Fornecedor.Visibility = ViewStates.Visible;
                this.LIN_SeletorFornecedor.Visibility = this.ovCMB_Fornecedor.Visibility = ViewStates.Gone;
                this.ovTXT_Fornecedor.Text = string.Empty;
                this.ovCMB_Fornecedor.attr_isRequired = false;
                if (ViagemFornecedorObrigatorio)
                {
                    this.ovTXT_Fornecedor.attr_isRequired = true;
                }
                else
                {
                    this.ovTXT_Fornecedor.attr_isRequired = false;
                }
            }

            // Required flags changed, so validation is prepared again.
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);
        }

        /// <summary>
        /// Verifica se o número informado é maior que zero.
        /// </summary>
        /// <param name="Numero">Valor numérico</param>
        /// <returns>True caso seja maior que zero, False caso seja menor ou igual a zero</returns>
        private bool IsNumberMaiorQueZero(decimal? Numero)
        {
            // null and 0 both count as not positive; for example 0.5 gives true and null gives
            // false.
            return Numero.HasValue ? Numero.Value > 0 : false;
        }

        /// <summary>
        /// Calcula o valor total da despesa a partir do quantidade e valor da despesa.
        /// </summary>
        private void CalculaValorTotal(EnumModoCalculo ModoCalculo)
        {
            // Called first so the quantity text is read without thousand separators, as
            // RemoverPonto's summary requires.
            this.RemoverPonto();

            // Every field is parsed into the nullable scratch values; arithmetic with a null
            // operand yields null.
            quantidade = this.ovTXT_Quantidade.Text.ToDecimal();
            valorUnitario = this.ovTXT_Valor.Text.ToDecimal();
            valorTotal = this.ovTXT_ValorTotal.Text.ToDecimal();


            valorCambio = this.TXT_ValorCambio.Text.ToDecimal();
            // A missing rate counts as 1, so totals equal quantity times unit value.
            if (!valorCambio.HasValue)
            {
                valorCambio = 1;
            }

            switch (ModoCalculo)
            {
                // Needs both quantity and unit value positive. Example: 2 × 10 × rate 3 = 60;
                // otherwise all three are cleared.
                case EnumModoCalculo.CAMBIO:       //combio
                    if (IsNumberMaiorQueZero(quantidade) && IsNumberMaiorQueZero(valorUnitario))
                    {
                        valorTotal = (quantidade * valorUnitario) * valorCambio;
                    }
                    else
                    {
                        quantidade = null;
                        valorUnitario = null;
                        valorTotal = null;
                    }

                    this.ovTXT_ValorTotal.Text = valorTotal.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", valorTotal.Value) : string.Empty;
                    this.ovTXT_Valor.Text = valorUnitario.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", valorUnitario.Value) : string.Empty;
                    // Unlike the other modes, the quantity is written with plain ToString.
                    this.ovTXT_Quantidade.Text = quantidade.HasValue ? quantidade.Value.ToString() : string.Empty;

                    break;
                case EnumModoCalculo.QUANTIDADE:       //Quantiddade

                    // Only the unit value is checked: quantity 4, unit 2.5, rate 1 gives 10, while
                    // a null quantity makes the total null and leaves the field empty.
                    if (IsNumberMaiorQueZero(valorUnitario))
                    {
                        valorTotal = (quantidade * valorUnitario.GetValueOrDefault()) * valorCambio;
                    }
                    else
                    {
                        valorUnitario = null;
                        valorTotal = null;
                    }

                    // When the travel currency is the KM currency and the quantity is below 0.01,
                    // the total field shows 1 instead of the product. Example: a quantity of 0.005
                    // shows 1 formatted.
                    if(_moeda == DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.KM).Name && quantidade.HasValue && quantidade < 0.01m)
                    {
                        this.ovTXT_ValorTotal.Text = valorTotal.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", 1) : string.Empty;
                    }
                    else
                    {
                        this.ovTXT_ValorTotal.Text = valorTotal.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", valorTotal.Value) : string.Empty;
                    }                   
                    // The quantity text is left as typed; only the unit value and total are
                    // rewritten.
                    this.ovTXT_Valor.Text = valorUnitario.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", valorUnitario.Value) : string.Empty;
                    break;

                case EnumModoCalculo.TOTAL:       //Valor Total

                    if (IsNumberMaiorQueZero(quantidade) && IsNumberMaiorQueZero(valorTotal) && IsNumberMaiorQueZero(valorCambio))
                    {
                        // Total-to-unit divides by quantity and exchange rate in that order, e.g.
                        // total 120, quantity 3, rate 2 gives unit 20; both divisors are checked
                        // above zero, so no division by zero here.
                        valorUnitario = valorTotal / quantidade / valorCambio;
                    }
                    else if (!IsNumberMaiorQueZero(quantidade) && IsNumberMaiorQueZero(valorTotal) && IsNumberMaiorQueZero(valorUnitario))
                    {
                        quantidade = valorTotal / valorUnitario;
                        this.ovTXT_Quantidade.Text = quantidade.HasValue ? quantidade.Value.ToNumero(configMonetariaSemPrefixoDespesaQuantidade.NumberDecimalDigits) : string.Empty;
                    }
                    else if(!IsNumberMaiorQueZero(valorTotal))
                    {
                        this.valorUnitario = valorTotal;
                    }

                    // The total field itself is not rewritten in this mode.
                    this.ovTXT_Valor.Text = valorUnitario.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", valorUnitario.Value) : string.Empty;
                    break;

                case EnumModoCalculo.VALOR:       //Unitario
                    // Example: unit 15 × quantity 2 × rate 1 = 30. A missing unit value counts as
                    // 0, and a non-positive quantity clears both quantity and total.
                    if (IsNumberMaiorQueZero(quantidade))
                    {
                        valorTotal = (valorUnitario.GetValueOrDefault() * quantidade) * valorCambio;
                    }
                    else
                    {
                        quantidade = null;
                        valorTotal = null;
                    }

                    // The quantity is written with "{0:C}" through the symbol-less quantity
                    // formatter, so it shows only its digits.
                    this.ovTXT_Quantidade.Text = quantidade.HasValue ? string.Format(configMonetariaSemPrefixoDespesaQuantidade, "{0:C}", quantidade.Value) : string.Empty;
                    this.ovTXT_ValorTotal.Text = valorTotal.HasValue ? string.Format(configMonetariaSemPrefixo, "{0:C}", valorTotal.Value) : string.Empty;
                    break;
            }

            // A loaded entry whose apportionment is not manual, with apportionment allowed, takes
            // the new total (or keeps the old one when the text does not parse) and has its
            // apportionment rebuilt.
            if ((this.despesaViagem != null) && this.despesaViagem.rateioManual == false && ConsultaViagemActivity.permiteInformarRateio)
            {
                this.despesaViagem.valor = this.ovTXT_ValorTotal.Text.ToDecimal() ?? this.despesaViagem.valor;

                RegraDespesaRateio.RemontarDespesaRateio(despesaViagem);
            }
        }

        /// <summary>
        /// Metodo que remove o ponto do valor da quantidade, quantidade tem atributo que define mascara monetária, este método
        /// tem que ser chamado toda vez que carrega em uma variavel local o valor da quantidade após desabilitar a configuração
        /// de ocultar o ponto no campo.
        /// </summary>
        public void RemoverPonto()
        {
            // Turns off separator hiding, then rebuilds the static element list from the form and
            // prepares the validator again with it.
            this.ovTXT_Quantidade.attr_isOcultarPontosMilhar = false;
            CRMActivity.FormElements = el.ItensMenu(this.ovTL_Parent, false, false, false);
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);
        }

        /// <summary>
        /// Método para realizar a conversão dos campos de valor, cambio e quantidade
        /// caso já exista uma despesa
        /// </summary>
        private void PreencheCamposValor()
        {
            // Only loaded entries are refilled; a new entry keeps its texts.
            if (despesaViagem == null) return;
            // A missing or non-positive rate is set to 1 on the entry itself, so
            // AssociaValoresCampos later reads 1 from the field.
            if (!IsNumberMaiorQueZero(despesaViagem.cambio)) despesaViagem.cambio = 1;
            this.ovTXT_ValorTotal.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", despesaViagem.valor);
            // The unit value is derived from the stored total. Example: total 90, quantity 3, rate
            // 1.5 gives (90 / 3) / 1.5 = 20.
            this.ovTXT_Valor.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", (despesaViagem.valor / despesaViagem.quantidade) / despesaViagem.cambio);
            this.ovTXT_Quantidade.Text = string.Format(configMonetariaSemPrefixoDespesaQuantidade, "{0:C}", despesaViagem.quantidade);
            // The rate goes through the money formatter too, so it shows with the currency's
            // decimal places.
            this.TXT_ValorCambio.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", despesaViagem.cambio);

        }

        /// <summary>
        /// Metodo controla campos caso viagem for uma requisição.
        /// </summary>
        private void ControlacompontesRequisicao()
        {
            // A requisition hides supplier, date, km, document, currency, quantity, observation
            // and unit value, leaving mainly the expense and its total.
            this.LIN_Fornecedor.Visibility = RegraViagem.viagem.requisicao ? ViewStates.Gone : ViewStates.Visible;
            this.ovTXT_Data.Visibility = this.LIN_Data.Visibility = RegraViagem.viagem.requisicao ? ViewStates.Gone : ViewStates.Visible;

            // Km and document follow the supplier row, which at this point reflects only the
            // requisition flag.
            this.LIN_KmAtual.Visibility = this.ovTXT_KmAtual.Visibility = this.LIN_Fornecedor.Visibility;
            this.LIN_Documento.Visibility = this.ovTXT_NumeroDocumento.Visibility = this.LIN_Fornecedor.Visibility;

            this.TXT_Moeda.Visibility = this.LIN_Moeda.Visibility = RegraViagem.viagem.requisicao ? ViewStates.Gone : ViewStates.Visible;
            this.ovTXT_Quantidade.Visibility = this.LIN_Quantidade.Visibility = RegraViagem.viagem.requisicao ? ViewStates.Gone : ViewStates.Visible;
            this.ovTXT_Observacao.Visibility = this.LIN_Observacao.Visibility = RegraViagem.viagem.requisicao ? ViewStates.Gone : ViewStates.Visible;
            this.ovTXT_Valor.Visibility = this.LIN_Valor.Visibility = RegraViagem.viagem.requisicao ? ViewStates.Gone : ViewStates.Visible;

            // For a requisition the total is the only amount field, so it becomes required and the
            // observation does not.
            if (RegraViagem.viagem.requisicao)
            {
                this.ovTXT_ValorTotal.attr_isRequired = true;
                this.ovTXT_ValorTotal.Commit();

                this.ovTXT_Observacao.attr_isRequired = false;
                this.ovTXT_Observacao.Commit();
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);
            }

            // The configuration can hide the currency even on non-requisition trips.
            if (!ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESPESAVIAGEM_PERMITEINFORMARMOEDA))
            {
                this.LIN_Moeda.Visibility = this.TXT_Moeda.Visibility = ViewStates.Gone;
            }

            // Same city rule as VerificaObrigacaoCidade, which OnCreate calls afterwards to also
            // set the required flag.
            if (this.ViagemExibirCidade == 0 || this.ViagemExibirCidade == 1)
            {
                this.LIN_Cidade.Visibility = this.TXT_Cidade.Visibility = ViewStates.Visible;
            }
            else
            {
                this.LIN_Cidade.Visibility = this.TXT_Cidade.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Evento OnCreateOptionsMenu executado ao criar o menu na tela
        /// </summary>
        /// <param name="menu">Menu a ser criado</param>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // No menu is built while the activity is closing.
            if (this.FechandoActivity()) return false;

            this.MenuInflater.Inflate(Resource.Menu.menu_despesaviagem, menu);

            // A trip that cannot be changed, or an approved one, hides Save; both branches show
            // attach and, by their flags, apportionment and Lei do Bem.
            if (RegraViagem.viagem != null && (!RegraViagem.viagem.permitirAlteracao || this.viagemAprovada))
            {
                menu.FindItem(Resource.Id.itemSalvarDespesa).SetVisible(false);
                menu.FindItem(Resource.Id.itemAnexarimagemDespesa).SetVisible(true);
                if (ConsultaViagemActivity.permiteInformarRateio)
                {
                    menu.FindItem(Resource.Id.itemRateioDespesa).SetVisible(true);
                }
                if (ConsultaViagemActivity.permiteInformarLeiDoBem)
                {
                    menu.FindItem(Resource.Id.itemLeiDoBemDespesa).SetVisible(true);
                }


            }
            else
            {
                menu.FindItem(Resource.Id.itemSalvarDespesa).SetVisible(true);
                menu.FindItem(Resource.Id.itemAnexarimagemDespesa).SetVisible(true);
                if (ConsultaViagemActivity.permiteInformarRateio)
                {
                    menu.FindItem(Resource.Id.itemRateioDespesa).SetVisible(true);
                }

                if (ConsultaViagemActivity.permiteInformarLeiDoBem)
                {
                    menu.FindItem(Resource.Id.itemLeiDoBemDespesa).SetVisible(true);
                }


            }

            // Delete is always shown. The next three lines override the branch results:
            // apportionment, Lei do Bem and attach show for any non-requisition trip.
            menu.FindItem(Resource.Id.itemExcluirDespesa).SetVisible(true);
            menu.FindItem(Resource.Id.itemRateioDespesa).SetVisible(RegraViagem.viagem != null && !RegraViagem.viagem.requisicao);
            menu.FindItem(Resource.Id.itemLeiDoBemDespesa).SetVisible(RegraViagem.viagem != null && !RegraViagem.viagem.requisicao);
            menu.FindItem(Resource.Id.itemAnexarimagemDespesa).SetVisible(RegraViagem.viagem != null && !RegraViagem.viagem.requisicao);

            // A configuration of "0", or none at all, finally hides apportionment; the same rule
            // follows for Lei do Bem.
            if ("0".Equals(DCUtils.GetValorConfiguracao(DCConfiguracao.DESPESAVIAGEM_PERMITEINFORMARRATEIO, "0")))
            {
                menu.FindItem(Resource.Id.itemRateioDespesa).SetVisible(false);
            }
            if ("0".Equals(DCUtils.GetValorConfiguracao(DCConfiguracao.DESPESAVIAGEM_PERMITE_INFROMAR_LEIDOBEM, "0")))
            {
                menu.FindItem(Resource.Id.itemLeiDoBemDespesa).SetVisible(false);
            }

            // The base call decides the return value after the items are set.
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Evento executado ao clicar em uma opção do menu (Salvar, Fechar)
        /// </summary>
        /// <param name="item">Objeto do Menu selecionado</param>
        /// <returns>False para que navegue no próprio menu</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                //Acao Excluir
                case Resource.Id.itemExcluirDespesa:

                    // An unsaved entry just closes without a result; a saved one asks for
                    // confirmation, deletes, and returns Ok.
                    if (idDespesaViagem != null && idDespesaViagem != 0)
                    {
                        this.abreConfirmacao(ref builder, Resource.Plurals.confirmacao, Resource.String.desejaExcluirDespesaViagem, (_s1, e1) =>
                        {
                            if (Excluir())
                            {
                                SetResult(Result.Ok);
                                this.Finish();
                            }
                        }, (_s1, e1) => { });

                    }
                    else
                    {
                        this.Finish();
                    }
                    break;

                case Resource.Id.itemSalvarDespesa:
                    {
                        menuImagem = 0;
                        // Saved for real (not in memory); on success the caller receives Ok and
                        // the screen closes.
                        if (salvar(false))
                        {
                            SetResult(Result.Ok);
                            this.Finish();
                        }
                        break;
                    }
                case Resource.Id.itemAnexarimagemDespesa:
                    // menuImagem 1 makes salvar skip the attachment-image checks before the
                    // attachment screen opens.
                    menuImagem = 1;
                    if (viagemAprovada)
                    {
                        DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.destituido_nao_altera);
                        return false;
                    }
                    // On an editable trip the entry is saved first so the next screen gets its id;
                    // a failed save stops here.
                    if (RegraViagem.viagem.permitirAlteracao && !salvar()) return false;
                    var it = new Android.Content.Intent(this, typeof(ConsultaDespesaAnexoActivity));
                    // The attachment screen reads the "idDespesaViagem" key, while apportionment
                    // and Lei do Bem use "IDDespesaViagem".
                    it.PutExtra("idDespesaViagem", idDespesaViagem.ToString());
                    StartActivityForResult(it, 0);
                    break;
                case Resource.Id.itemRateioDespesa:
                    if (viagemAprovada)
                    {
                        DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.destituido_nao_altera);
                        return false;
                    }
                    // The save happens before the apportionment permission check, so a refused
                    // screen still leaves the entry saved.
                    if (RegraViagem.viagem.permitirAlteracao && !salvar()) return false;
                    if (!ConsultaViagemActivity.permiteInformarRateio) return false;
                    var it1 = new Android.Content.Intent(this, typeof(ConsultaDespesaRateioActivity));
                    it1.PutExtra("IDDespesaViagem", idDespesaViagem.ToString());
                    DroidUtils.AbreActivity(it1);
                    break;
                case Resource.Id.itemLeiDoBemDespesa:
                    if (viagemAprovada)
                    {
                        DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.destituido_nao_altera);
                        return false;
                    }
                    // Same save-then-check order as apportionment.
                    if (RegraViagem.viagem.permitirAlteracao && !salvar()) return false;
                    if (!ConsultaViagemActivity.permiteInformarLeiDoBem) return false;
                    var it3 = new Android.Content.Intent(this, typeof(ConsultaDespesaLeiDoBemActivity));
                    it3.PutExtra("IDDespesaViagem", idDespesaViagem.ToString());
                    DroidUtils.AbreActivity(it3);
                    break;
            }
            // Every handled item that did not return early still reaches the base implementation.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Metodo para excluir a despesa
        /// </summary>
        /// <returns>true excluiu, false se nao</returns>
        private bool Excluir()
        {
            try
            {

                // Item1 tells whether the delete succeeded; Item2's message is shown in either
                // case.
                var ret = RegraDespesaViagem.Excluir((long)idDespesaViagem);
                DCUtils.MostraMensagem(string.Empty, ret.Item2);

                if (!ret.Item1)
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // An exception is reported and its message shown, and the method returns false, so
                // the screen stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                return false;
            }
            return true;
        }

        bool alterouRegistro() { return true; }
        /// <summary>
        /// Raised by the unit value field's focus handler and consumed once by salvar.
        /// </summary>
        private bool ValorAlterado = false;
        /// <summary>
        /// Método que valida e salva a despesa da viagem
        /// </summary>
        /// <param name="salvarEmMemoria">Indica se deve ou não salvar em memoria</param>
        /// <returns>salvou?</returns>
        private bool salvar(bool salvarEmMemoria = false)
        {
            // When this clears the current field's focus, its focus-loss handler recalculates
            // before the texts are validated and read.
            DroidUtils.ClearFocus();

            // The required flags set across the screen are enforced here first.
            if (!CRMActivity.fv.Validate(CRMActivity.FormElements))
            {
                return false;
            }

            // Only non-requisition trips have a visible date, so only they check it against the
            // trip's period.
            System.DateTime? datadespesa = null;
            if (!RegraViagem.viagem.requisicao)
            {
                datadespesa = DateTime.Parse(ovTXT_Data.Text);

                // A date before departure is rejected; a date after arrival is rejected only when
                // the trip has an arrival date.
                if (datadespesa < RegraViagem.viagem.dataSaida)
                {
                    ovTXT_Data.Error = this.GetString(Resource.String.erroDataSaidaMaiorChegada);
                    ovTXT_Data.FocusableInTouchMode = true;
                    ovTXT_Data.RequestFocus();
                    DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.erroDataSaidaMaiorChegada);

                    return false;
                }
                else if (RegraViagem.viagem.dataChegada != null && datadespesa > RegraViagem.viagem.dataChegada)
                {
                    ovTXT_Data.Error = this.GetString(Resource.String.erroDataDespesaMaiorChegadaViagem);
                    ovTXT_Data.FocusableInTouchMode = true;
                    ovTXT_Data.RequestFocus();
                    DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.erroDataDespesaMaiorChegadaViagem);

                    return false;
                }
            }

            // A quantity that parses to null makes the lifted comparison false, so it passes here
            // and AssociaValoresCampos later stores 1.
            var valor = ovTXT_Quantidade.Text.ToDecimal();
            if (valor <= 0)
            {
                ovTXT_Quantidade.Error = this.GetString(Resource.String.erroQuantidadeMaiorQueZero);
                ovTXT_Quantidade.FocusableInTouchMode = true;
                ovTXT_Quantidade.RequestFocus();
                DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.erroQuantidadeMaiorQueZero);

                return false;
            }

            // The unit value follows the same rule: only a parsed value of zero or less is
            // rejected.
            valor = ovTXT_Valor.Text.ToDecimal();

            if (valor <= 0)
            {
                ovTXT_Valor.Error = this.GetString(Resource.String.erroValorMaiorQueZero);
                ovTXT_Valor.FocusableInTouchMode = true;
                ovTXT_Valor.RequestFocus();
                DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.erroValorMaiorQueZero);
                return false;
            }

            // Km is checked only when typed. A km outside departure to arrival clears the field
            // and stops the save.
            if (!string.IsNullOrEmpty(ovTXT_KmAtual.Text))
            {
                decimal valorkm = (decimal)ovTXT_KmAtual.Text.ToDecimal();

                if (valorkm < RegraViagem.viagem.kmSaida)
                {
                    ovTXT_KmAtual.Text = "";
                    DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.KMAtualMenorKmanterior);
                    return false;
                }
                if (RegraViagem.viagem.kmChegada != null && valorkm > RegraViagem.viagem.kmChegada)
                {
                    ovTXT_KmAtual.Text = "";
                    DCUtils.MostraMensagem(Resource.String.app_name, Resource.String.KMAtualMaiorKmChegada);
                    return false;
                }

                // Repeats both km bounds, showing a different message.
                if (!ValidaDespesaKmMaiorKMChegada())
                {
                    return false;
                }
            }

            // The loaded entry picks up its apportionment, attachment and Lei do Bem lists from
            // the matching entry in the shared trip list; each is null when no entry matches.
            if (this.despesaViagem != null)
            {
                this.despesaViagem.listRateioDespesaViagem = RegraViagem.viagem.listDespesaViagem.Where(x => x.idDespesaViagem == despesaViagem.idDespesaViagem).Select(s => s.listRateioDespesaViagem).FirstOrDefault();
                this.despesaViagem.listDespesaAnexo = RegraViagem.viagem.listDespesaViagem.Where(x => x.idDespesaViagem == despesaViagem.idDespesaViagem).Select(s => s.listDespesaAnexo).FirstOrDefault();
                this.despesaViagem.listLeiDoBemDespesaViagem = RegraViagem.viagem.listDespesaViagem.Where(x => x.idDespesaViagem == despesaViagem.idDespesaViagem).Select(s => s.listLeiDoBemDespesaViagem).FirstOrDefault();

                // After the unit value was touched, the total is parsed and each Lei do Bem share
                // is rescaled and saved at once, e.g. 25% of 200 gives 50, before the remaining
                // checks run.
                if (this.ValorAlterado)
                {
                    this.ValorAlterado = false;
                    despesaViagem.valor = DCConfiguracoesMonetarias.ParseCurrency(this.ovTXT_ValorTotal.Text, this.configMonetariaSemPrefixo);
                    ViagemRepository.Instance.GetListLeiDoBemPorDespesaViagem(despesaViagem.idDespesaViagem).ForEach(l =>
                    {
                        l.Valor = (l.Percentual / 100) * despesaViagem.valor;
                        new DespesaLeiDoBemBO().Salvar(new DespesaLeiDoBem()
                        {
                            IDDespesaLeiDoBem = l.IDDespesaLeiDoBem,
                            IDDespesaViagem = l.IDDespesaViagem,
                            IDParceiro = l.IDParceiro,
                            IDServicoAtendimento = l.IDServicoAtendimento,
                            Percentual = l.Percentual,
                            Valor = l.Valor
                        });
                    });
                }
            }

            // The expense type is looked up by idDespesa to read its observation rule.
            var despesaEntidade = repViagem.findDespesaPorID(idDespesa);

            // Line breaks are not counted: "ab" + newline + "cd" counts 4 characters.
            var numeroCaracteres = ovTXT_Observacao.Text.Replace(Environment.NewLine, string.Empty);
            if (!RegraViagem.viagem.requisicao && despesaEntidade.ObrigarObservacao == 1
                && numeroCaracteres.Length < despesaEntidade.QuantidadeMinimaObservacao)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.txt_min_obser_despesa_viagem), despesaEntidade.QuantidadeMinimaObservacao));
                return false;
            }

            // A loaded entry must pass the attachment-image check unless the attach menu started
            // the save.
            if (!RegraViagem.viagem.requisicao && despesaViagem != null && menuImagem == 0 && !RegraDespesaAnexo.ValidaImagensDespesa(despesaViagem))
            {
                return false;
            }

            if (!alterouRegistro() && !RegraViagem.AlterouRegistros())
                return true;

            // Pipe-separated localized labels handed to RegraDespesaViagem before saving.
            RegraDespesaViagem.strAuxiliar = $"{GetString(Resource.String.viagem)}|{GetString(Resource.String.requisicao)}|{GetString(Resource.String.nfhotel)}|{GetString(Resource.String.despesa_sync)}";
            // Copies the form into despesaViagem, creating it for a new entry, so the code below
            // can use it.
            AssociaValoresCampos();

            // Repeated after AssociaValoresCampos, so a new entry, now created, is also checked.
            if(!RegraViagem.viagem.requisicao && menuImagem == 0 && !RegraDespesaAnexo.ValidaImagensDespesa(despesaViagem))
                return false;

            // Data object for DespesaViagemBO.ValidaDespesa, built from the entry and its
            // apportionment shares.
            Despesaviagem despesaEntidadeSend = new Despesaviagem();
            despesaEntidadeSend.iddespesaviagem = despesaViagem.idDespesaViagem;
            despesaEntidadeSend.iddespesa = despesaViagem.idDespesa;
            despesaEntidadeSend.idviagem = despesaViagem.idViagem;
            despesaEntidadeSend.Quantidade = despesaViagem.quantidade;
            despesaEntidadeSend.Valor = despesaViagem.valor;
            despesaEntidadeSend.Data = despesaViagem.data;

            if(despesaViagem.listRateioDespesaViagem != null)
            { 
                foreach (var rateio in despesaViagem.listRateioDespesaViagem)
                {
                    Rateiodespesaviagem rateioUsuario = new Rateiodespesaviagem();
                    rateioUsuario.idrateiodespesaviagem = rateio.IDRateioDespesaViagem;
                    rateioUsuario.iddespesaviagem = rateio.IDDespesaViagem;
                    rateioUsuario.idusuario = rateio.IDUsuario;
                    rateioUsuario.idareadenegocio = rateio.IDAreaDeNegocio;
                    rateioUsuario.Percentualrateio = rateio.PercentualRateio;
                    rateioUsuario.Valorrateio = rateio.ValorRateio;
                    despesaEntidadeSend.Rateios.Add(rateioUsuario);
                }
            }

            // All other expenses of the trip, matched by id, with their shares; missing share
            // lists are loaded from the repository and cached on the trip item.
            List<Despesaviagem> listDespesasViagens = new List<Despesaviagem>();
            foreach (var it in RegraViagem.viagem.listDespesaViagem)
            {
                Despesaviagem despesa = new Despesaviagem();
                despesa.iddespesaviagem = it.idDespesaViagem;
                if (!(despesa.iddespesaviagem.Equals(despesaViagem.idDespesaViagem))) {
                    despesa.iddespesa = it.idDespesa;
                    despesa.idviagem = it.idViagem;
                    despesa.Quantidade = it.quantidade;
                    despesa.Valor = it.valor;
                    despesa.Data = it.data;
                    if (it.listRateioDespesaViagem == null)
                    {
                        it.listRateioDespesaViagem = ViagemRepository.Instance.findRateiosDespesa(it.idDespesaViagem);
                    }
                    foreach (var rateio in it.listRateioDespesaViagem)
                    {
                        Rateiodespesaviagem rateioUsuario = new Rateiodespesaviagem();
                        rateioUsuario.idrateiodespesaviagem = rateio.IDRateioDespesaViagem;
                        rateioUsuario.iddespesaviagem = rateio.IDDespesaViagem;
                        rateioUsuario.idusuario = rateio.IDUsuario;
                        rateioUsuario.idareadenegocio = rateio.IDAreaDeNegocio;
                        rateioUsuario.Percentualrateio = rateio.PercentualRateio;
                        rateioUsuario.Valorrateio = rateio.ValorRateio;
                        despesa.Rateios.Add(rateioUsuario);
                    }
                    listDespesasViagens.Add(despesa);

                }
            }

            String mensagem = "";

            //VALIDA VALOR DESPESACAO NA ENTIDADE
            if (!new DespesaViagemBO().ValidaDespesa(CRM.DAO.Contexto.Instance.IDUsuario, despesaEntidadeSend, listDespesasViagens, ref mensagem))
            {
                if (!mensagem.IsNullOrEmpty())
                {
                    // From SDK 31 on the message uses Show_Dialog; older versions use DCUtils.
                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= 31)
                        global::com.pelnedex.crm.utils.Show_Dialog.Alert(this.GetString(global::Phoebe.Resource.String.app_name), mensagem, true, false, global::com.pelnedex.crm.utils.Show_Dialog.MessageResult.OK, global::com.pelnedex.crm.utils.Show_Dialog.MessageResult.NONE);
                    else
                        DCUtils.MostraMensagem(Resource.String.app_name, mensagem);
                }
                return false;
            }

            // Item1 reports success and Item2 the failure message; salvarEmMemoria is passed
            // through.
            var ret = RegraDespesaViagem.SalvarOuAtualizar(despesaViagem, salvarEmMemoria);

            if (!ret.Item1)
            {
                DCUtils.MostraMensagem(Resource.String.app_name, ret.Item2);
                return false;
            }

            // Shares are saved only when the entry has any.
            if (despesaViagem.listRateioDespesaViagem != null && despesaViagem.listRateioDespesaViagem.Count() > 0)
            {
                var rateio = new RegraDespesaRateio().SalvarOuAtualizarRateio(despesaViagem, salvarEmMemoria);

                if (!rateio.Item1)
                {
                    DCUtils.MostraMensagem(Resource.String.app_name, rateio.Item2);
                    return false;
                }
            }

            if (ConsultaViagemActivity.permiteInformarRateio)
            {
                RegraDespesaRateio.AdicionarRateio(despesaViagem, salvarEmMemoria);
            }


            // The id is kept so later menu actions and deletion use the saved entry.
            idDespesaViagem = despesaViagem.idDespesaViagem;

            return true;
        }

        /// <summary>
        /// Copies the form into despesaViagem, creating it when null. An empty quantity becomes 1
        /// and an empty rate 1.
        /// </summary>
        private void AssociaValoresCampos()
        {
            despesaViagem = despesaViagem ?? new DespesaViagem();

            despesaViagem.idDespesa = idDespesa;
            despesaViagem.despesa_descricao = this.ovTXT_Despesa.Text.Trim();
            despesaViagem.quantidade = this.ovTXT_Quantidade.Text.ToDecimal() ?? 1;

            // A requisition clears the supplier. A checked box stores the typed name as a new
            // supplier. Otherwise a picked supplier is stored by id; with no pick, the supplier
            // fields are left as they were.
            if (RegraViagem.viagem.requisicao)
            {
                this.despesaViagem.fornecedor = null;
                this.despesaViagem.idFornecedor = null;
                this.despesaViagem.novoFornecedor = 0;
            }
            else if (this.ovCHK_NovoFornecedor.Checked)
            {
                this.despesaViagem.fornecedor = string.IsNullOrEmpty(this.ovTXT_Fornecedor.Text) ? null : this.ovTXT_Fornecedor.Text.Trim();
                this.despesaViagem.idFornecedor = null;
                this.despesaViagem.novoFornecedor = 1;
            }
            else if (this.fornecedor != null)
            {
                this.despesaViagem.fornecedor = null;
                this.despesaViagem.idFornecedor = this.fornecedor.idFornecedor;
                this.despesaViagem.novoFornecedor = 0;
            }

            // The total is parsed with the same symbol-less formatter that wrote it.
            despesaViagem.valor = DCConfiguracoesMonetarias.ParseCurrency(this.ovTXT_ValorTotal.Text, this.configMonetariaSemPrefixo);
            despesaViagem.data = this.ovTXT_Data.Text.ParseDateTime();

            despesaViagem.idViagem = (long)RegraViagem.viagem.idViagem;
            // An empty observation is stored as null; otherwise it is trimmed.
            despesaViagem.observacao = this.ovTXT_Observacao.Text.IsNullOrEmpty() ? null : this.ovTXT_Observacao.Text.Trim();
            despesaViagem.kmAtual = this.ovTXT_KmAtual.Text.ToDecimal();
            despesaViagem.numeroDocumento = this.ovTXT_NumeroDocumento.Text;
            // A city id is written only when the city is shown and was picked in this session.
            if (this.ViagemExibirCidade == 0 || this.ViagemExibirCidade == 1)
            {
                if (this.Cidade != null)
                {
                    despesaViagem.idCidade = this.Cidade.idCidade;
                }
            }
            // A null currency stores null.
            despesaViagem.moeda = this.moedaSelecionada?.Id.ToString();
            despesaViagem.cambio = this.TXT_ValorCambio.Text.ToDecimal() ?? 1;
        }

        /// <summary>
        /// Função para validar se a despesa de km atual é maior que km chegada
        /// </summary>
        /// <returns>se é válido</returns>
        private bool ValidaDespesaKmMaiorKMChegada()
        {
            //valida se km atual é maior que km saida
            if (this.ovTXT_KmAtual.Text.ToDecimal() < RegraViagem.viagem.kmSaida)
            {
                // An empty km text parses to null, so both comparisons are false and the method
                // returns true.
                DCUtils.MostraMensagem(string.Empty, Resource.String.KMAtualMenorKm);
                return false;
            }

            //valida se km atual é maior que km chegada
            if (RegraViagem.viagem.kmChegada != null)
            {
                if (this.ovTXT_KmAtual.Text.ToDecimal() > RegraViagem.viagem.kmChegada)
                {
                    // Going past arrival shows the same message as falling below departure.
                    DCUtils.MostraMensagem(string.Empty, Resource.String.KMAtualMenorKm);
                    return false;
                }
            }
            return true;
        }

        private void PreparaSiglaMoeda()
        {
            var txt = base.GetString(Resource.String.txt_sigla);
            // The unit value label is rebuilt from the txt_sigla resource with the currency
            // prefix; a null currency removes the placeholder.
            this.ovLBL_Valor.Text = txt.Replace("SIMBOLO_MONETARIO", moedaSelecionada?.Prefixo?.Trim());
        }

        public override void OnBackPressed()
        {
            // A trip awaiting approval or already approved closes with Ok without asking.
            if (RegraViagem.viagem_aguardando_aprovacao || RegraViagem.viagem.aprovada)
            {
                SetResult(Result.Ok);
                this.Finish();
                return;
            }

            // Yes saves, and the screen closes only for a non-requisition trip with apportionment
            // allowed and valid shares; otherwise it stays open.
            this.abreConfirmacao(Resource.Plurals.confirmacao, Resource.String.deseja_salvar_viagem_antes_sair, (_s1, e1) =>
            {
                menuImagem = 0;
                if (salvar() && !RegraViagem.viagem.requisicao && ConsultaViagemActivity.permiteInformarRateio && RegraDespesaRateio.ValidaValorDespesaRateio(this.despesaViagem))
                {
                    base.OnBackPressed();
                }
            }, (_s1, e1) =>
            {
                // No leaves with Ok when there is no entry or its attachment images are valid;
                // otherwise the screen stays open.
                if (this.despesaViagem == null || RegraDespesaAnexo.ValidaImagensDespesa(despesaViagem))
                {
                    SetResult(Result.Ok);
                    this.Finish();
                }
            });
        }


    }
}
