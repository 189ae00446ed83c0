/*
 * Drives an Android form that creates or edits one partner record, either a person (tipoPessoa 1)
 * or a company (tipoPessoa 0), held in the shared static RegraParceiro.parceiro. OnCreate reads
 * display and lock settings, wires the view handlers and calls Inicializa. Inicializa either loads
 * the stored record through PreencheDados or prepares a blank one, then sets visibility and
 * enabled state. Most settings use "0" for optional, "1" for required and "2" for hidden. Popup
 * selectors write ids straight into the shared record; saving copies the form back into it,
 * persists it and then persists its dependent lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.local;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.filho;
using com.pelnedex.crm.arquitetura.repository.idioma;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.pessoafisica;
using com.pelnedex.crm.arquitetura.repository.pessoajuridica;
using com.pelnedex.crm.arquitetura.repository.segmentacao2;
using com.pelnedex.crm.arquitetura.repository.tecnicodoprodutor;
using com.pelnedex.crm.arquitetura.repository.tipoorigemoportunidadecliente;
using com.pelnedex.crm.arquitetura.repository.unidadefederativa;
using com.pelnedex.crm.arquitetura.repository.vendedorlocal;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.estadocivil;
using com.pelnedex.crm.domain.pessoafisica;
using com.pelnedex.crm.domain.pessoajuridica;
using com.pelnedex.crm.domain.segmentacao2;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Drarator.Commom;

using Color = Android.Graphics.Color;
using String = System.String;
using CRM.DAO;
using CRM;
using Local = com.pelnedex.crm.domain.local.Local;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;
using Idioma = com.pelnedex.crm.domain.idioma.Idioma;
using TipoOrigemClienteOportunidade = com.pelnedex.crm.domain.tipoorigemclienteoportunidade.TipoOrigemClienteOportunidade;
using PessoaFisica = com.pelnedex.crm.domain.pessoafisica.PessoaFisica;
using PessoaJuridica = com.pelnedex.crm.domain.pessoajuridica.PessoaJuridica;
using Segmentacao2 = com.pelnedex.crm.domain.segmentacao2.Segmentacao2;
using Cidade = com.pelnedex.crm.domain.cidade.Cidade;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// ConfigurationChanges makes Android deliver keyboard, screen-size and orientation changes to
    /// the running activity instead of recreating it, so rotating the device keeps the filled form,
    /// the loaded flag and the selector caches.
    /// </summary>
    [Activity(Label = "ParceiroActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ParceiroActivity : CRMActivity
    {
        /// <summary>
        /// Field settings keyed by names such as "PARCEIRO_EXIBICAO_EMAIL".
        /// AjustaCampoDeAcordoComConfigDeParceiro reloads them on every call, and the static
        /// AjustaCampo reads them. The dictionary is static, so it is shared by every instance of
        /// this screen.
        /// </summary>
        public static Dictionary<String, String> Configuracoes = new Dictionary<String, String>();

        /// <summary>
        /// Edit-lock settings keyed by names such as "PARCEIRO_EDICAONOME". BloquearCamposConfig
        /// loads them only while the dictionary is empty, so once filled they stay cached across
        /// instances for the life of the process.
        /// </summary>
        public static Dictionary<String, String> ConfiguracoesBloqueio = new Dictionary<String, String>();

        /// <summary>
        /// Setting "2" hides the CPF field, clears it and skips every CPF duplicate check. Any
        /// other value shows the field and makes it required. It stays "1" when the setting or its
        /// value is missing.
        /// </summary>
        private string PARCEIRO_EXIBIRCPF { get; set; } = "1";
        /// <summary>
        /// Setting "2" hides and empties the superior-partner field, and saving then writes a null
        /// idParceiroSuperior. Any other value shows the field.
        /// </summary>
        private string PARCEIRO_EXIBIRPARCEIROSUPERIOR { get; set; } = "1";
        /// <summary>
        /// Setting "2" hides and empties the default-location field, and saving then writes a null
        /// idLocalPadrao. Any other value shows the field.
        /// </summary>
        private string PARCEIRO_EXIBIRLOCALPADRAO { get; set; } = "1";

        /// <summary>
        /// Stays false until Inicializa finishes its setup. Until then
        /// ovRB_TipoPessoa_CheckedChange ignores events, so radio buttons checked by code during
        /// loading do not flip tipoPessoa.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// True when the record id was -1 at start. It allows the person type to be changed,
        /// unlocks the default location, sets IDUsuarioCriacao on save and is passed to the
        /// locations screen.
        /// </summary>
        private bool novoParceiro;

        /// <summary>
        /// Cache for the default-location popup. OnActivityResult clears it, so the list is queried
        /// again after returning from any sub-screen.
        /// </summary>
        private List<Local> listSeletorLocalPadrao;
        /// <summary>
        /// Cache for the superior-partner popup. It is filled on the first click with a non-empty
        /// result and is not reset anywhere in this class.
        /// </summary>
        private List<Parceiro> listSeletorParceiroSuperior;

        /// <summary>
        /// "0", the default when the setting is missing, attaches the phone mask handler to the
        /// four phone fields in OnCreate. Any other value leaves them unmasked.
        /// </summary>
        private string DESABILIAR_MASCARA_TELEFONE { get; set; } = "0";

        /// <summary>
        /// Stays null until OnCreateOptionsMenu runs. HabilitarFilhosEConjuge returns early while
        /// it is null.
        /// </summary>
        private Android.Views.IMenu menu;

        /// <summary>
        /// Four separate carrier caches, one per carrier field. Each is filled from the same
        /// OperadoraBO query the first time its own field is clicked.
        /// </summary>
        private List<Operadora> listOperadoras;
        private List<Operadora> listOperadorasCelular;
        private List<Operadora> listOperadoraTelefoneJuridico;
        private List<Operadora> listOperadoraCelularJuridico;

        /// <summary>
        /// Caches for the language and origin popups. Each is queried again on every click while it
        /// is null or empty.
        /// </summary>
        private List<Idioma> listSeletorIdioma;
        private List<TipoOrigemClienteOportunidade> listSeletorOrigem;

        /// <summary>
        /// Read only when the screen is opened with an "idParceiro" extra. It is true only when the
        /// setting value is exactly "1". PreencheDados then disables CPF or CNPJ editing for
        /// records that carry an ERP key.
        /// </summary>
        private bool BLOQUEAREDICAO_CPF_CNPJ { get; set; }


        /// <summary>
        /// Re-evaluated on every access. The resource text is passed to getNomenclaturaProdutor,
        /// whose result becomes the title and the name used in prompts.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txt_Parceiro));

        /// <summary>
        /// Passes no layout to the base class. OnCreate sets the layout later through
        /// SetContentView.
        /// </summary>
        public ParceiroActivity()
            : base(_layout: -1, _titulo: "Parceiro", _habilitaMenu: false, _habilitaFotos: false)
        {
        }

        /// <summary>
        /// Writes the id into the shared static record before this screen starts. Inicializa treats
        /// -1 as a new record and any other value as a record to load.
        /// </summary>
        public static void SetIdParceiro(long IdParceiro)
        {
            RegraParceiro.parceiro.idParceiro = IdParceiro;
        }

        /// <summary>
        /// Each view property calls FindViewById on every access instead of caching the view. None
        /// of them can be read before SetContentView in OnCreate, and every read repeats the
        /// lookup.
        /// </summary>
        private TableRow ovStatusGPS => FindViewById<TableRow>(2131300962);
        private ImageView ovIV_StatusGPS_ic => FindViewById<ImageView>(2131300925);
        private TextView ovTXT_StatusGPS => FindViewById<TextView>(2131301032);
        private RadioGroup ovRB_TipoPessoa => FindViewById<RadioGroup>(2131300966);
        private RadioButton ovRB_PessoaFisica => FindViewById<RadioButton>(2131300963);
        private RadioButton ovRB_PessoaJuridica => FindViewById<RadioButton>(2131300964);
        private TextView ovTXT_Validade => FindViewById<TextView>(2131301036);
        private RadioGroup ovRB_Sexo => FindViewById<RadioGroup>(2131300965);
        private RadioButton ovRB_SexoMasculino => FindViewById<RadioButton>(2131300917);
        private RadioButton ovRB_SexoFeminino => FindViewById<RadioButton>(2131300916);
        private CustomFormEditText ovTXT_Cpf => FindViewById<CustomFormEditText>(2131300983);
        private TextView ovTXT_DataNascimento => FindViewById<TextView>(2131300987);

        private TextView ovLBL_FoneTrabalho => FindViewById<TextView>(2131300933);
        private CustomFormEditText ovTXT_FoneTrabalho => FindViewById<CustomFormEditText>(2131301000);
        private LinearLayout ovLL_FoneTrabalho => FindViewById<LinearLayout>(2131300952);
        private ImageButton ovIB_FoneTrabalho => FindViewById<ImageButton>(2131300924);

        private TextView ovLBL_OperadoraFoneTrabalho => FindViewById<TextView>(2131300937);
        private CustomFormEditText ovTXT_OperadoraFoneTrabalho => FindViewById<CustomFormEditText>(2131301021);
        private LinearLayout ovLL_OperadoraFoneTrabalho => FindViewById<LinearLayout>(2131300955);

        private TextView ovLBL_FoneCelular => FindViewById<TextView>(2131300932);
        private CustomFormEditText ovTXT_FoneCelular => FindViewById<CustomFormEditText>(2131300999);
        private LinearLayout ovLL_FoneCelular => FindViewById<LinearLayout>(2131300951);
        private ImageButton ovIB_FoneCelular => FindViewById<ImageButton>(2131300923);

        private TextView ovLBL_OperadoraFoneCelular => FindViewById<TextView>(2131300936);
        private CustomFormEditText ovTXT_OperadoraFoneCelular => FindViewById<CustomFormEditText>(2131301020);
        private LinearLayout ovLL_OperadoraFoneCelular => FindViewById<LinearLayout>(2131300954);

        private EditText ovTXT_Hobby => FindViewById<EditText>(2131301002);
        private EditText ovTXT_Time => FindViewById<EditText>(2131301035);
        private TextView ovTXT_Cidade => FindViewById<TextView>(2131300979);
        private TextView ovTXT_EstadoCivil => FindViewById<TextView>(2131300995);
        private TextView ovTXT_PaisNacionalidade => FindViewById<TextView>(2131301025);
        private TextView ovTXT_PessoaPoliticamenteExposta => FindViewById<TextView>(2131301027);

        private TextView ovTXT_Idioma => FindViewById<TextView>(2131301004);
        private TextView ovTXT_Origem => FindViewById<TextView>(2131301024);
        private TextView ovTXT_RG => FindViewById<TextView>(2131301030);
        private TextView ovTXT_OrgaoExpedidor => FindViewById<TextView>(2131301023);
        private TextView ovTXT_Nome_Pai => FindViewById<TextView>(2131301016);
        private TextView ovTXT_DataNascimento_Pai => FindViewById<TextView>(2131300989);
        private TextView ovTXT_Nome_Mae => FindViewById<TextView>(2131301015);
        private TextView ovTXT_DataNascimento_Mae => FindViewById<TextView>(2131300988);

        private EditText ovTXT_Cnpj => FindViewById<EditText>(2131300981);
        private TextView ovTXT_DataRegistroJuntaComercial => FindViewById<TextView>(2131300990);
        private TextView ovTXT_DataFundacao => FindViewById<TextView>(2131300986);
        private TextView ovTXT_ValorFaturamentoAnual => FindViewById<TextView>(2131301038);
        private TextView ovTXT_ValorFaturamentoMes => FindViewById<TextView>(2131301039);
        private TextView ovTXT_CapitalSocial => FindViewById<TextView>(2131300976);
        private TextView ovTXT_NumeroFuncionarios => FindViewById<TextView>(2131301017);

        private LinearLayout ovLL_Telefone => FindViewById<LinearLayout>(Resource.Id.ovLL_Telefone);
        private TextView ovLBL_Telefone => FindViewById<TextView>(2131300942);
        private CustomFormEditText ovTXT_Telefone => FindViewById<CustomFormEditText>(2131301034);
        private LinearLayout ovLL_OperadoraTelefone => FindViewById<LinearLayout>(2131300956);
        private TextView ovLBL_OperadoraTelefone => FindViewById<TextView>(2131300938);
        private CustomFormEditText ovTXT_OperadoraTelefone => FindViewById<CustomFormEditText>(2131301022);

        private LinearLayout ovLL_Celular => FindViewById<LinearLayout>(2131300948);
        private TextView ovLBL_Celular => FindViewById<TextView>(2131300927);
        private CustomFormEditText ovTXT_Celular => FindViewById<CustomFormEditText>(2131300977);
        private LinearLayout ovLL_OperadoraCelular => FindViewById<LinearLayout>(2131300953);
        private TextView ovLBL_OperadoraCelular => FindViewById<TextView>(2131300935);
        private CustomFormEditText ovTXT_OperadoraCelular => FindViewById<CustomFormEditText>(2131301019);

        private TextView ovTXT_Nome => FindViewById<TextView>(2131301012);
        private TextView ovTXT_Descricao => FindViewById<TextView>(2131300992);
        private TextView ovLBL_Email => FindViewById<TextView>(2131300930);
        private CustomFormEditText ovTXT_Email => FindViewById<CustomFormEditText>(2131300993);
        private LinearLayout ovLL_Email => FindViewById<LinearLayout>(2131300949);
        private ImageButton ovIB_Email => FindViewById<ImageButton>(2131300922);
        private LinearLayout ovLLocalPadrao => FindViewById<LinearLayout>(2131303928);
        private TextView ovLBL_LocalPadrao => FindViewById<TextView>(2131300934);
        private TextView ovTXT_LocalPadrao => FindViewById<TextView>(2131301010);
        private TextView ovTXT_Observacao => FindViewById<TextView>(2131301018);
        private TextView ovTXT_Facebook => FindViewById<TextView>(2131300997);
        private TextView ovTXT_Instagram => FindViewById<TextView>(2131301005);
        private TextView ovTXT_Linkedin => FindViewById<TextView>(2131301007);
        private LinearLayout ovLParceiroSuperior => FindViewById<LinearLayout>(2131303929);
        private TextView ovTXT_ParceiroSuperior => FindViewById<TextView>(2131301026);
        private TextView ovLB_ParceiroSuperior => FindViewById<TextView>(2131300947);
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(2131300968);

        private LinearLayout ovLL_PessoaFisica => FindViewById<LinearLayout>(2131300957);
        private LinearLayout ovLL_PessoaJuridica => FindViewById<LinearLayout>(2131300958);

        private CheckBox ovCB_Ativo => FindViewById<CheckBox>(Resource.Id.ovCB_Ativo);
        private CheckBox ovCB_ClienteNaoCliente => FindViewById<CheckBox>(Resource.Id.ovCB_ClienteNaoCliente);
        private CheckBox ovCB_Prospect => FindViewById<CheckBox>(Resource.Id.ovCB_Prospect);
        private CheckBox ovCB_Revenda => FindViewById<CheckBox>(Resource.Id.ovCB_Revenda);
        private CheckBox ovCB_Bloqueado => FindViewById<CheckBox>(Resource.Id.ovCB_Bloqueado);
        private Button ovBT_InfoMotivoBloqueioParceiro => FindViewById<Button>(Resource.Id.ovBT_InfoMotivoBloqueioParceiro);

        private CheckBox ovCB_UtilizaServicoMaquinaTerceiro => FindViewById<CheckBox>(Resource.Id.ovCB_UtilizaServicoMaquinaTerceiro);
        private CheckBox ovCB_PrestaServicoMaquinaTerceiro => FindViewById<CheckBox>(Resource.Id.ovCB_PrestaServicoMaquinaTerceiro);

        private TextView ovLBL_Cpf => FindViewById<TextView>(2131300929);
        private TextView ovLBL_Cnpj => FindViewById<TextView>(2131300928);

        private TextView ovLBL_ValorFaturamentoAnual => FindViewById<TextView>(2131300943);
        private TextView ovLBL_ValorFaturamentoMes => FindViewById<TextView>(2131300944);
        private TextView ovLBL_CapitalSocial => FindViewById<TextView>(2131300926);

        //Componentes Comportamento
        private TableRow ovDIV_ComportamentoCompra => FindViewById<TableRow>(Resource.Id.ovDIV_ComportamentoCompra);
        private TextView ovTXT_ComportamentoCompra => FindViewById<TextView>(Resource.Id.ovTXT_ComportamentoCompra);
        private TextView ovIB_Cor => FindViewById<TextView>(Resource.Id.icon_Cor);
        private TextView ovTXT_LocalDeTrabalho => FindViewById<TextView>(Resource.Id.ovTXT_LocalDeTrabalho);
        private TextView ovTXT_NomeFantasia => FindViewById<TextView>(Resource.Id.ovTXT_NomeFantasia);

        /// <summary>
        /// All repositories are taken from their static Instance properties when the activity
        /// object is constructed, so every screen instance works with the same repository objects.
        /// </summary>
        private global::com.pelnedex.crm.arquitetura.repository.parceiro.ParceiroRepository parceiroDAO = global::com.pelnedex.crm.arquitetura.repository.parceiro.ParceiroRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository configuracaoDAO = global::com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.pessoafisica.PessoaFisicaRepository pessoaFisicaDAO = PessoaFisicaRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.pessoajuridica.PessoaJuridicaRepository pessoaJuridicaDAO = PessoaJuridicaRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.local.LocalRepository localDAO = LocalRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.vendedorlocal.VendedorLocalRepository vendedorLocalDAO = VendedorLocalRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.tecnicodoprodutor.TecnicoDoProdutorRepository tecnicoDoProdutorDAO = TecnicoDoProdutorRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.filho.FilhoRepository filhoDAO = FilhoRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.cidade.CidadeRepository cidadeDAO = CidadeRepository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.segmentacao2.Segmentacao2Repository Segmentacao2DAO = Segmentacao2Repository.Instance;
        private global::com.pelnedex.crm.arquitetura.repository.unidadefederativa.UnidadeFederativaRepository unidadeFederativaDAO = UnidadeFederativaRepository.Instance;

        //Metodos
        protected override void OnCreate(Bundle bundle)
        {
            // The whole setup runs inside one try. Any exception, including a malformed
            // "idParceiro" extra, is reported and shown as a message, and the activity stays open
            // with whatever setup had completed.
            try
            {
                base.OnCreate(bundle);

                // When FechandoActivity reports true, setup stops right after the base call,
                // before the layout is set or any view is touched.
                if (FechandoActivity())
                    return;

                // Must come before any ov* property is read, because those properties resolve
                // their views from this layout.
                SetContentView(Resource.Layout.parceiro);

                Configuracao configuracaoDesabilitarMascaraTelefone = configuracaoDAO.GetConfiguracao(DCConfiguracao.DESABILIAR_MASCARA_TELEFONE);
                // A missing setting is treated as "0", which keeps the phone mask enabled.
                DESABILIAR_MASCARA_TELEFONE = configuracaoDesabilitarMascaraTelefone != null ? configuracaoDesabilitarMascaraTelefone.valor : "0";

                ovRB_TipoPessoa.CheckedChange += ovRB_TipoPessoa_CheckedChange;
                ovTXT_LocalPadrao.Click += ovTXT_LocalPadrao_Click;
                ovTXT_EstadoCivil.Click += ovTXT_EstadoCivil_Click;
                ovTXT_PaisNacionalidade.Click += ovTXT_PaisNacionalidade_Click;
                ovTXT_Cidade.Click += ovTXT_Cidade_Click;
                ovTXT_PessoaPoliticamenteExposta.Click += ovTXT_PessoaPoliticamenteExposta_Click;
                ovTXT_ParceiroSuperior.Click += ovTXT_ParceiroSuperior_Click;

                // The mask handler is attached only when the value is exactly "0". For example,
                // "1" leaves all four phone fields without AfterTextChanged handlers.
                if (DESABILIAR_MASCARA_TELEFONE.Equals("0"))
                {
                    ovTXT_FoneTrabalho.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                    ovTXT_FoneCelular.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                    ovTXT_Telefone.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                    ovTXT_Celular.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                }

                ovTXT_OperadoraFoneTrabalho.Click += ovTXT_OperadoraFoneTrabalho_Click;
                ovTXT_OperadoraFoneCelular.Click += ovTXT_OperadoraFoneCelular_Click;
                ovTXT_OperadoraTelefone.Click += ovTXT_OperadoraTelefone_Click;
                ovTXT_OperadoraCelular.Click += ovTXT_OperadoraCelular_Click;
                ovTXT_Time.Click += ovTXT_Time_Click;
                // Each listener receives the text field it belongs to, and the e-mail button gets
                // the e-mail field. Which listener goes with which field depends only on these
                // three calls.
                ovIB_FoneTrabalho.SetOnClickListener(new IntentClickListener(this, TipoIntent.TELEFONE, ovTXT_FoneTrabalho));
                ovIB_FoneCelular.SetOnClickListener(new IntentClickListener(this, TipoIntent.TELEFONE, ovTXT_FoneCelular));
                ovIB_Email.SetOnClickListener(new IntentClickListener(this, TipoIntent.EMAIL, ovTXT_Email));

                ovTXT_Idioma.Click += ovTXT_Idioma_Click;
                ovTXT_Origem.Click += ovTXT_Origem_Click;


                // These two handlers keep Prospect and ClienteNaoCliente from both being checked:
                // checking either one unchecks the other.
                ovCB_Prospect.CheckedChange += OvCB_Prospect_CheckedChange;
                ovCB_ClienteNaoCliente.CheckedChange += OvCB_ClienteNaoCliente_CheckedChange;

                ovBT_InfoMotivoBloqueioParceiro.Click += OvBT_InfoMotivoBloqueioParceiro_Click;

                Title = nomenclaturaParceiro;
                // The label resource is a format string with one placeholder, filled with the
                // configured partner name.
                ovLB_ParceiroSuperior.Text = string.Format(GetString(Resource.String.TXT_PARCEIRO_SUPERIOR), nomenclaturaParceiro);

                string strSimboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol;

                // Replaces the "SIMBOLO_MONETARIO" placeholder in three money labels with the
                // trimmed currency symbol of the configured formatter. A label without the
                // placeholder is left unchanged.
                ovLBL_ValorFaturamentoAnual.Text = ovLBL_ValorFaturamentoAnual.Text.Replace("SIMBOLO_MONETARIO", strSimboloMonetario.Trim());
                ovLBL_ValorFaturamentoMes.Text = ovLBL_ValorFaturamentoMes.Text.Replace("SIMBOLO_MONETARIO", strSimboloMonetario.Trim());
                ovLBL_CapitalSocial.Text = ovLBL_CapitalSocial.Text.Replace("SIMBOLO_MONETARIO", strSimboloMonetario.Trim());


                // An "idParceiro" extra marks an existing record. Without it, the id already in
                // RegraParceiro.parceiro decides whether Inicializa loads or creates.
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
                {
                    // Convert.ToInt64 throws FormatException for non-numeric text. The catch below
                    // then shows its message, and Inicializa is never reached.
                    RegraParceiro.parceiro.idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

                    Configuracao cfg = configuracaoDAO.GetConfiguracao(DCConfiguracao.BLOQUEAREDICAO_CPF_CNPJ);

                    // Locks CPF/CNPJ editing only when the setting exists and its value is exactly
                    // "1". A null setting or any other value leaves editing open.
                    BLOQUEAREDICAO_CPF_CNPJ = cfg != null && cfg.valor == "1";

                }

                Configuracao configExibicaoCPF = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAOCPF);
                // A null setting or a null value falls back to "1", which shows the CPF field. The
                // two settings below follow the same rule.
                PARCEIRO_EXIBIRCPF = configExibicaoCPF != null && configExibicaoCPF.valor != null ? configExibicaoCPF.valor : "1";


                Configuracao configExibicaoParceiroSuperior = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAOPARCEIROSUPERIOR);
                PARCEIRO_EXIBIRPARCEIROSUPERIOR = configExibicaoParceiroSuperior != null && configExibicaoParceiroSuperior.valor != null ? configExibicaoParceiroSuperior.valor : "1";

                Configuracao configExibicaoLocalPadrao = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAOLOCALPADRAO);
                PARCEIRO_EXIBIRLOCALPADRAO = configExibicaoLocalPadrao != null && configExibicaoLocalPadrao.valor != null ? configExibicaoLocalPadrao.valor : "1";

                // Inicializa is async void, so this call does not wait for it. For an existing
                // record, control comes back here at its first await, so the lines below can run
                // before PreencheDados has filled the form. For a new record it runs to the end
                // before returning.
                Inicializa();
                // FormElements is built from the form's table layout. The validation preparation
                // and the optional field locking below work on that collection.
                FormElements = el.ItensMenu(ovTBL_Parent);
                // The record-wide lock is computed for the current branch. When it is set, every
                // form element is locked in the next step.
                RegraParceiro.parceiro.bloquearEdicao = DCUtils.BloquearEdicaoParceiro(Contexto.Instance.IDFilial);
                fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
                if (RegraParceiro.parceiro.bloquearEdicao)
                {
                    fv.BloquearCampos(FormElements, true);
                }

                // These three checkboxes are enabled again after the lock and after
                // BloquearCamposConfig, so they stay editable even when the record is locked.
                ovCB_ClienteNaoCliente.Enabled = true;
                ovCB_Prospect.Enabled = true;
                ovCB_Revenda.Enabled = true;

                // With the "cadastroAvalista" extra, the guarantor list opens right away on top of
                // this form, with the id passed as a string.
                if (Intent.GetBooleanExtra("cadastroAvalista", false))
                {
                    var intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.parceiro.ConsultaAvalistaActivity));
                    intent.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());

                    StartActivityForResult(intent, 0);
                }

                FormElements = el.ItensMenu(ovTBL_Parent);
                fv.PrepareValidation(FormElements);
            }
            catch (Exception ex)
            {
                // The exception is reported first, and then its message is shown to the user.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Applies the per-field settings to the contact fields. E-mail is always adjusted. The
        /// other fields are picked by tipoPessoa, so only the phone group of the current person
        /// type is changed.
        /// </summary>
        private void AjustaCampoDeAcordoComConfigDeParceiro()
        {
            // The settings are reloaded on every call and replace the static dictionary that
            // AjustaCampo reads.
            Configuracoes = RegraParceiro.GetConfiguracoesCamposParceiro();


            AjustaCampo(ovLBL_Email, ovTXT_Email, ovLL_Email, "PARCEIRO_NOMENCLATURA_EMAIL", "PARCEIRO_EXIBICAO_EMAIL");
            // A null tipoPessoa counts as 1 here, so a record without a type gets the person phone
            // settings.
            if ((RegraParceiro.parceiro.tipoPessoa ?? 1) == 1)
            {
                AjustaCampo(ovLBL_FoneTrabalho, ovTXT_FoneTrabalho, ovLL_FoneTrabalho, "PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO", "PARCEIRO_EXIBICAO_TELEFONEDETRABALHO");
                // An empty naming key makes AjustaCampo keep the carrier label text and apply only
                // the visibility and required rules.
                AjustaCampo(ovLBL_OperadoraFoneTrabalho, ovTXT_OperadoraFoneTrabalho, ovLL_OperadoraFoneTrabalho, "", "PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO");
                AjustaCampo(ovLBL_FoneCelular, ovTXT_FoneCelular, ovLL_FoneCelular, "PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR", "PARCEIRO_EXIBICAO_TELEFONEDECELULAR");
                AjustaCampo(ovLBL_OperadoraFoneCelular, ovTXT_OperadoraFoneCelular, ovLL_OperadoraFoneCelular, "", "PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR");

            }
            else if ((RegraParceiro.parceiro.tipoPessoa ?? 0) == 0)
            {
                AjustaCampo(ovLBL_Telefone, ovTXT_Telefone, ovLL_Telefone, "PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA", "PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA");
                AjustaCampo(ovLBL_OperadoraTelefone, ovTXT_OperadoraTelefone, ovLL_OperadoraTelefone, "", "PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA");
                AjustaCampo(ovLBL_Celular, ovTXT_Celular, ovLL_Celular, "PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA", "PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA");
                AjustaCampo(ovLBL_OperadoraCelular, ovTXT_OperadoraCelular, ovLL_OperadoraCelular, "", "PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA");
            }
        }

        /// <summary>
        /// Enables or disables single fields from the edit-lock settings when the whole record is
        /// not locked. Afterwards it removes phone validation from every disabled masked field, so
        /// a locked phone field cannot block saving.
        /// </summary>
        public void BloquearCamposConfig()
        {
            if (!RegraParceiro.parceiro.bloquearEdicao)
            {
                // The settings are fetched only while the static dictionary is null or empty, so
                // later calls reuse the first result.
                if (ConfiguracoesBloqueio == null || ConfiguracoesBloqueio.Count == 0)
                {
                    ConfiguracoesBloqueio = RegraParceiro.GetConfiguracoesBloqueio();
                }

                // The per-field locks apply only to records that have a non-empty ERP key. Without
                // one, BloquearCampos returns true and every listed field stays enabled.
                var bPossuiChaveERP = !RegraParceiro.parceiro.chaveErp.IsNullOrEmpty();

                // BloquearCampos returns the value for Enabled. False means locked, which happens
                // only when the record has an ERP key and the setting is "1".
                ovTXT_Nome.Enabled = BloquearCampos("PARCEIRO_EDICAONOME", bPossuiChaveERP);
                ovCB_ClienteNaoCliente.Enabled = BloquearCampos("PARCEIRO_EDICAOCLIENTE", bPossuiChaveERP);
                ovCB_Prospect.Enabled = BloquearCampos("PARCEIRO_EDICAOPROSPECT", bPossuiChaveERP);
                ovTXT_Descricao.Enabled = BloquearCampos("PARCEIRO_EDICAODESCRICAO", bPossuiChaveERP);
                ovTXT_Email.Enabled = BloquearCampos("PARCEIRO_EDICAOEMAIL", bPossuiChaveERP);
                ovTXT_Facebook.Enabled = BloquearCampos("PARCEIRO_EDICAOFACEBOOK", bPossuiChaveERP);
                ovTXT_Instagram.Enabled = BloquearCampos("PARCEIRO_EDICAOINSTAGRAM", bPossuiChaveERP);
                ovTXT_Linkedin.Enabled = BloquearCampos("PARCEIRO_EDICAOLINKEDIN", bPossuiChaveERP);
                ovTXT_ParceiroSuperior.Enabled = BloquearCampos("PARCEIRO_EDICAOPARCEIROSUPERIOR", bPossuiChaveERP);
                ovCB_UtilizaServicoMaquinaTerceiro.Enabled = BloquearCampos("PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO", bPossuiChaveERP);
                ovCB_PrestaServicoMaquinaTerceiro.Enabled = BloquearCampos("PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO", bPossuiChaveERP);
                ovTXT_Observacao.Enabled = BloquearCampos("PARCEIRO_EDICAOOBSERVACAO", bPossuiChaveERP);
                ovTXT_FoneTrabalho.Enabled = BloquearCampos("PARCEIRO_EDICAOTELEFONETRABALHO", bPossuiChaveERP);
                ovTXT_OperadoraFoneTrabalho.Enabled = BloquearCampos("PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO", bPossuiChaveERP);
                ovTXT_FoneCelular.Enabled = BloquearCampos("PARCEIRO_EDICAOTELEFONECELULAR", bPossuiChaveERP);
                ovTXT_OperadoraFoneCelular.Enabled = BloquearCampos("PARCEIRO_EDICAOTELEFONEOPERADORACELULAR", bPossuiChaveERP);
                ovTXT_Telefone.Enabled = BloquearCampos("PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA", bPossuiChaveERP);
                ovTXT_OperadoraTelefone.Enabled = BloquearCampos("PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA", bPossuiChaveERP);
                ovTXT_Celular.Enabled = BloquearCampos("PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA", bPossuiChaveERP);
                ovTXT_OperadoraCelular.Enabled = BloquearCampos("PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA", bPossuiChaveERP);
            }

            if (FormElements != null)
            {
                // The match uses the exact type name, so subclasses of CustomFormEditText are not
                // included. Items that are still enabled keep their validation.
                foreach (ItemForm itens in FormElements.Where(i => i.Input.Enabled == false && i.Input.GetType().Name == "CustomFormEditText"))
                {
                    CustomFormEditText item = (CustomFormEditText)itens.Input;
                    if (item.attr_validation == "fone")
                    {
                        // Clearing attr_validation only removes the "fone" rule. Other validation
                        // values on disabled fields stay in place.
                        item.attr_validation = null;
                    }
                }
            }
        }
        /// <summary>
        /// Applies one display setting to a label, input and container. "0" shows the field as
        /// optional, "1" shows it as required with a " *" marker, and "2" hides it together with
        /// its optional button. An empty keyNomenclatura keeps the current label text.
        /// </summary>
        public static void AjustaCampo(TextView ovLBL, CustomFormEditText ovTXT, LinearLayout ovLL, string keyNomenclatura, string keyExibicao, ImageButton ovBTN = null)
        {
            // The dictionary indexer throws KeyNotFoundException when keyExibicao is missing. A
            // value other than "0", "1" or "2" leaves all three views untouched.
            switch (Configuracoes[keyExibicao])
            {
                case "0":
                    if (!keyNomenclatura.IsNullOrEmpty())
                        ovLBL.Text = (Configuracoes[keyNomenclatura] == null || Configuracoes[keyNomenclatura].Trim().IsNullOrEmpty()) ? ovLBL.Text : Configuracoes[keyNomenclatura];

                    ovLL.Visibility = ViewStates.Visible;
                    ovTXT.attr_isRequired = false;

                    if (ovBTN != null)
                        ovBTN.Visibility = ViewStates.Visible;

                    break;
                case "1":
                    if (!keyNomenclatura.IsNullOrEmpty())
                        ovLBL.Text = (Configuracoes[keyNomenclatura] == null || Configuracoes[keyNomenclatura].Trim().IsNullOrEmpty()) ? ovLBL.Text : Configuracoes[keyNomenclatura];

                    ovLL.Visibility = ViewStates.Visible;
                    ovTXT.attr_isRequired = true;

                    // The marker is added only when the label has no "*" yet, so repeated calls on
                    // a required field keep a single " *".
                    if (!ovLBL.Text.Contains("*")) {
                        ovLBL.Text += " *";
                    }

                    if (ovBTN != null)
                        ovBTN.Visibility = ViewStates.Visible;

                    break;
                case "2":
                    // A hidden field is also made optional, so validation does not require a value
                    // the user cannot see.
                    ovLL.Visibility = ViewStates.Gone;
                    ovTXT.attr_isRequired = false;

                    if (ovBTN != null)
                        ovBTN.Visibility = ViewStates.Gone;

                    break;
                default:
                    break;
            }   
        }

        /// <summary>
        /// Returns the Enabled value for one field. With an ERP key and a setting of "1", it
        /// returns false (locked). Any other combination returns true. A missing key throws
        /// KeyNotFoundException, and a null value throws on Trim.
        /// </summary>
        public static bool BloquearCampos(string chaveConfig, bool PossuiChaveERP)
        {
            // Example: for a record with chaveErp "123" and PARCEIRO_EDICAONOME set to " 1 ", the
            // trimmed value is "1", so the result is false and the name field is disabled. Without
            // an ERP key, the result is true whatever the setting.
            if (PossuiChaveERP && !ConfiguracoesBloqueio[chaveConfig].Trim().IsNullOrEmpty() && ConfiguracoesBloqueio[chaveConfig].Trim().Equals("1"))
                return false;

            return true;
        }

        /// <summary>
        /// A new MascaraUtils is created on each text change and applies the phone mask to the
        /// EditText that raised the event. It is attached only when the mask is not disabled.
        /// </summary>
        private void ovTXT_Fone_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var mascaraUtils = new MascaraUtils();
            mascaraUtils.MascaraTelefone((EditText)sender);
        }

        /// <summary>
        /// Returns true and marks the CNPJ field with an error when another record already uses the
        /// entered CNPJ. The check runs only for a new record (id -1) or when the entered value
        /// differs from the loaded one.
        /// </summary>
        private bool VerificaCNPJExiste()
        {
            var cnpj = CRMActivity.getCNPJ(ovTXT_Cnpj);
            // For an existing record with no loaded pessoaJuridica, the whole check is skipped and
            // the method returns false.
            if (RegraParceiro.parceiro.idParceiro == -1 || (RegraParceiro.parceiro.pessoaJuridica != null && RegraParceiro.parceiro.pessoaJuridica.cnpj != cnpj))
            {
                // Only a value 14 characters long is looked up. Shorter or longer input never
                // counts as a duplicate here. The current record's id is passed to the repository
                // check along with the CNPJ.
                if (cnpj.Length == 14 && pessoaJuridicaDAO.VerificaCNPJExiste(RegraParceiro.parceiro.idParceiro, cnpj))
                {
                    ovTXT_Cnpj.Error = string.Format(Resources.GetString(Resource.String.exception_parceiro_cnpj_ja_cadastrado), MobileContext.Instance.getNomenclaturaCNPJ());
                    ovTXT_Cnpj.RequestFocus();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the CPF the same way the CNPJ check above does, but requires 11 characters and is
        /// skipped entirely when the CPF field is hidden.
        /// </summary>
        private bool VerificaCPFExiste()
        {
            var cpf = CRMActivity.getCPF(ovTXT_Cpf);
            // With the CPF hidden ("2"), the field was cleared, so there is nothing to compare and
            // the method reports no duplicate.
            if (PARCEIRO_EXIBIRCPF.Equals("2"))
            {
                return false;
            }
            if (RegraParceiro.parceiro.idParceiro == -1 || (RegraParceiro.parceiro.pessoaFisica != null && RegraParceiro.parceiro.pessoaFisica.cpf != cpf))
            {
                if (cpf.Length == 11 && pessoaFisicaDAO.VerificaCPFExiste(RegraParceiro.parceiro.idParceiro, cpf))
                {
                    ovTXT_Cpf.Error = string.Format(Resources.GetString(Resource.String.exception_parceiro_cpf_ja_cadastrado), MobileContext.Instance.getNomenclaturaCPF());
                    ovTXT_Cpf.RequestFocus();
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Toggles tipoPessoa instead of reading which radio is checked, then updates the sections.
        /// The toggle stays in step with the radios as long as each user change raises one event.
        /// </summary>
        private void ovRB_TipoPessoa_CheckedChange(object sender, EventArgs e)
        {
            // Ignores events raised while Inicializa or PreencheDados set the radios by code.
            if (!loaded)
                return;

            // A value of 1 becomes 0. Anything else, including null, becomes 1. Both branches
            // check the masculine radio when neither sex radio is checked, so a sex value exists
            // after any type switch.
            if (RegraParceiro.parceiro.tipoPessoa == 1)
            {
                RegraParceiro.parceiro.tipoPessoa = 0;
                if (!(ovRB_SexoMasculino.Checked) && !(ovRB_SexoFeminino.Checked))
                    ovRB_SexoMasculino.Checked = true;
            }
            else
            {
                RegraParceiro.parceiro.tipoPessoa = 1;
                if (!(ovRB_SexoMasculino.Checked) && !(ovRB_SexoFeminino.Checked))
                    ovRB_SexoMasculino.Checked = true;
            }


            // Re-applies section visibility, the CPF rules and the per-type phone settings for the
            // new type.
            ControlaGuiasTipoPessoa();
        }

        /// <summary>
        /// Shows or hides the spouse and children menu items. A missing permission hides an item
        /// even when Habilitar is true.
        /// </summary>
        private void HabilitarFilhosEConjuge(bool Habilitar)
        {
            // Before the options menu is created there is nothing to change. OnCreateOptionsMenu
            // calls ControlaGuiasTipoPessoa after storing the menu, so the visibility is applied
            // then.
            if (menu == null)
                return;

            menu.FindItem(Resource.Id.mnu_conjuge).SetVisible(Habilitar);
            if (!DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_CONJUGE))
            {
                menu.FindItem(Resource.Id.mnu_conjuge).SetVisible(false);
            }


            menu.FindItem(Resource.Id.mnu_filhos).SetVisible(Habilitar);
            if (!DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_FILHOS))
            {
                menu.FindItem(Resource.Id.mnu_filhos).SetVisible(false);
            }
        }

        /// <summary>
        /// Decides whether the person/company radios can be changed. They are enabled only when the
        /// record is not locked, has no ERP key, and either the PARCEIRO_EDITAR_TIPO parameter is
        /// "1" or the record is new.
        /// </summary>
        private void ControlaCampoTipoPessoa()
        {
            try
            {
                // The parameter is read for the current branch before any decision. If the read
                // throws, the catch shows the message and the radios keep their previous state.
                string strParametroTipoPessoa = DataUtils.GetParameterValue("PARCEIRO_EDITAR_TIPO", Contexto.Instance.IDFilial);

                if (!RegraParceiro.parceiro.bloquearEdicao)
                {
                    // This test is for null only, so an ERP key stored as an empty string counts
                    // as present here and disables the radios.
                    if (RegraParceiro.parceiro.chaveErp == null)
                    {
                        if (strParametroTipoPessoa == "1" || novoParceiro)
                        {
                            ovRB_PessoaFisica.Enabled = true;
                            ovRB_PessoaJuridica.Enabled = true;
                        }
                        else
                        {
                            ovRB_PessoaFisica.Enabled = false;
                            ovRB_PessoaJuridica.Enabled = false;
                        }
                    }
                    else
                    {
                        ovRB_PessoaFisica.Enabled = false;
                        ovRB_PessoaJuridica.Enabled = false;
                    }
                }
                else
                {
                    ovRB_PessoaFisica.Enabled = false;
                    ovRB_PessoaJuridica.Enabled = false;

                }
            }
            catch (Exception ex)
            {
               
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Shows the person or company section, with the workplace field and the spouse/children
        /// menu items, then applies the CPF visibility and the per-field settings. Stored records
        /// are judged by tipoPessoa and new ones by the checked radio.
        /// </summary>
        private void ControlaGuiasTipoPessoa()
        {
            try
            {
                if (RegraParceiro.parceiro != null)
                {
                    // A stored record is judged by its saved type, because the radios may not have
                    // been set yet when this runs.
                    if (RegraParceiro.parceiro.idParceiro != -1)
                    {
                        // Any value other than 1, including null, shows the company section.
                        if (RegraParceiro.parceiro.tipoPessoa == 1)
                        {
                            el.GetAllChildren(ovLL_PessoaFisica).ForEach(s => s.Visibility = ViewStates.Visible);
                            el.GetAllChildren(ovLL_PessoaJuridica).ForEach(s => s.Visibility = ViewStates.Gone);
                            ovTXT_LocalDeTrabalho.Visibility = ViewStates.Visible;
                            HabilitarFilhosEConjuge(true);
                        }
                        else
                        {
                            el.GetAllChildren(ovLL_PessoaFisica).ForEach(s => s.Visibility = ViewStates.Gone);
                            el.GetAllChildren(ovLL_PessoaJuridica).ForEach(s => s.Visibility = ViewStates.Visible);
                            ovTXT_LocalDeTrabalho.Visibility = ViewStates.Gone;
                            HabilitarFilhosEConjuge(false);

                        }
                    }
                    else
                    {
                        // For a new record tipoPessoa can still be unset, so the radio decides.
                        // Neither radio checked shows the company section.
                        if (ovRB_PessoaFisica.Checked)
                        {
                            el.GetAllChildren(ovLL_PessoaFisica).ForEach(s => s.Visibility = ViewStates.Visible);
                            el.GetAllChildren(ovLL_PessoaJuridica).ForEach(s => s.Visibility = ViewStates.Gone);
                            ovTXT_LocalDeTrabalho.Visibility = ViewStates.Visible;
                            HabilitarFilhosEConjuge(true);

                        }
                        else
                        {
                            el.GetAllChildren(ovLL_PessoaFisica).ForEach(s => s.Visibility = ViewStates.Gone);
                            el.GetAllChildren(ovLL_PessoaJuridica).ForEach(s => s.Visibility = ViewStates.Visible);
                            ovTXT_LocalDeTrabalho.Visibility = ViewStates.Gone;
                            HabilitarFilhosEConjuge(false);
                        }
                    }
                }

                // The CPF rules run even when the record is null. Hiding the field also empties
                // it, so a hidden CPF is saved as an empty value.
                if (PARCEIRO_EXIBIRCPF.Equals("2"))
                {
                    ovTXT_Cpf.attr_isRequired = false;
                    ovLBL_Cpf.Visibility = ViewStates.Gone;
                    ovTXT_Cpf.Visibility = ViewStates.Gone;
                    ovTXT_Cpf.Text = string.Empty;
                }
                else
                {
                    ovTXT_Cpf.attr_isRequired = true;
                    ovLBL_Cpf.Visibility = ViewStates.Visible;
                    ovTXT_Cpf.Visibility = ViewStates.Visible;
                }

                // Runs last, so the phone settings follow the type chosen above.
                AjustaCampoDeAcordoComConfigDeParceiro();
            }
            catch (Exception ex)
            {
               
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);

            }
        }

        /// <summary>
        /// Opens a yes/no popup built from the enum values. Choosing an item stores its numeric
        /// value in pessoaFisica and shows its description, and clearing stores null. No current
        /// selection is passed (DBNull.Value).
        /// </summary>
        private async void ovTXT_PessoaPoliticamenteExposta_Click(object sender, EventArgs e)
        {
           
            var lstSimNao = Enum.GetValues(typeof(global::CRM.Entidades.enums.ConfiguradorPainelAtendimentos_SimNao)).Cast<global::CRM.Entidades.enums.ConfiguradorPainelAtendimentos_SimNao>().ToList();
            // The description list is built in the same order as lstSimNao, so the clicked
            // position indexes straight back into the enum list.
            abreSeletorPopup(GetString(Resource.String.title_pessoa_politicamente_exposta), lstSimNao.Select(s => s.GetEnumDescription()).ToList(), (View)sender, (s1, e1) =>
            {
                simNao = lstSimNao.ToArray()[e1.Position];
               
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();
                
                // Convert.ToInt64 turns the enum into its underlying number. PreencheDados later
                // shows 1 as the yes text, 0 as the no text and any other value as empty.
                RegraParceiro.parceiro.pessoaFisica.PessoaPoliticamenteExposta = Convert.ToInt64(simNao);
                ovTXT_PessoaPoliticamenteExposta.Text = simNao.GetEnumDescription();
                
            },currentselection: () => DBNull.Value,
            null,
            (s2, e2) =>
            {
                // The clear action creates pessoaFisica when missing, like selection.
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.PessoaPoliticamenteExposta = null;
                ovTXT_PessoaPoliticamenteExposta.Text = "";
                simNao = null;
            });
        }

        /// <summary>
        /// Holds the last yes/no choice from the popup. Clearing sets it back to null.
        /// </summary>
        public global::CRM.Entidades.enums.ConfiguradorPainelAtendimentos_SimNao? simNao { get; set; }

        /// <summary>
        /// Description of the current choice, computed on every read.
        /// </summary>
        public string simNao_Descricao => simNao.GetEnumDescription();

        /// <summary>
        /// Opens the default-location popup. It does nothing for a stored record with an ERP key
        /// when PARCEIRO_EDICAOLOCALPADRAO is "1", the same rule Inicializa uses to disable the
        /// field.
        /// </summary>
        private async void ovTXT_LocalPadrao_Click(object sender, EventArgs e)
        {
            // A missing setting counts as "0", which leaves the field editable.
            string paramEditarParceiroComLocalPadraoErp = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALPADRAO) ?? "0";
            if (!novoParceiro && paramEditarParceiroComLocalPadraoErp == "1" && !String.IsNullOrEmpty(RegraParceiro.parceiro.chaveErp))
            {
                return;
            }
            try
            {
                // The query runs only when the cache is null or empty, so an empty result is
                // queried again on the next click.
                if ((listSeletorLocalPadrao ?? new List<Local>()).Count == 0)
                {
                    listSeletorLocalPadrao = await DroidUtils.ExecuteTask(func: () => localDAO.findLocaisPorParceiro(RegraParceiro.parceiro.idParceiro, includeInativos: false, verifyModuleDispositivo: true, verifyVisita: false, verifyListaInventario: false, incluirLocalParceiro: false));
                }

                // A location list already attached to the record replaces the queried list, even
                // when that list is empty.
                if (RegraParceiro.parceiro.listLocal != null)
                    listSeletorLocalPadrao = RegraParceiro.parceiro.listLocal;

                abreSeletorPopup(Resource.String.local_padrao,
                listSeletorLocalPadrao,
                (View)sender, (s1, e1) =>
                {
                    Local _local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                    // Shows "description - address". Only idLocalPadrao is written to the record
                    // here, and save copies the shown text into localEndereco.
                    ovTXT_LocalPadrao.Text = _local.descricao + " - " + _local.endereco;
                    RegraParceiro.parceiro.idLocalPadrao = _local.idLocal;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    // Clearing resets only the id. The text shown in the field stays as it was.
                    RegraParceiro.parceiro.idLocalPadrao = null;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Opens the superior-partner popup with the user's partners minus the current one, and
        /// refuses any choice that fails the relationship lookup below.
        /// </summary>
        private async void ovTXT_ParceiroSuperior_Click(object sender, EventArgs e)
        {
            try
            {
                if ((listSeletorParceiroSuperior ?? new List<Parceiro>()).Count == 0)
                {
                    // The current record is filtered out by id, so it cannot be its own superior.
                    // The ?. yields null when the shared record is null, and then no partner is
                    // filtered out.
                    listSeletorParceiroSuperior = await DroidUtils.ExecuteTask(func: () => 
                    parceiroDAO.findParceirosDoUsuario()
                        .Where(s => s.idParceiro != RegraParceiro.parceiro?.idParceiro)
                        .ToList());
                }

                abreSeletorPopup(string.Format(GetString(Resource.String.TXT_PARCEIRO_SUPERIOR), nomenclaturaParceiro),
                listSeletorParceiroSuperior,
                (View)sender, (s1, e1) =>
                {
                    Parceiro parceiroSelecionado = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));

                    //Antes de deixar escolher: Verificar se esse parceiro tem esse parceiro em um campo anterior.
                    ParceiroBO parceiroBO = new ParceiroBO();
                    // The lookup takes the current id and the chosen id. A non-null result blocks
                    // the choice, and its name appears in the message.
                    CRM.Entidades.entidades.Parceiro parceiroComParceiroSuperior = parceiroBO.GetPorIDParceiroEPorIDParceiroSuperior(RegraParceiro.parceiro.idParceiro, parceiroSelecionado.idParceiro);

                    // The id is assigned only after the loop check passes.
                    if (parceiroComParceiroSuperior != null)
                    {
                        DCUtils.MostraMensagem(string.Empty, RegraParceiro.parceiro.nome + " já definido como Superior de " + parceiroComParceiroSuperior.nome);
                        this.ovTXT_ParceiroSuperior.Text = "";
                        return;
                    }

                    // Reached only when the lookup returned null, so both the id and the shown
                    // name come from the chosen partner.
                    RegraParceiro.parceiro.idParceiroSuperior = parceiroSelecionado.idParceiro;
                    this.ovTXT_ParceiroSuperior.Text = parceiroSelecionado.nome;
                    


                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    // Clearing resets only the stored id. The text shown in the field is left
                    // unchanged.
                    RegraParceiro.parceiro.idParceiroSuperior = null;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// The marital-status list is queried on every click, with no cache. Both choosing and
        /// clearing create pessoaFisica when it is missing.
        /// </summary>
        private async void ovTXT_EstadoCivil_Click(object sender, EventArgs e)
        {
            List<EstadoCivil> lista = await DroidUtils.ExecuteTask(func: () => parceiroDAO.findEstadoCivil());


            abreSeletorPopup(Resource.String.estado_civil, lista,
            (View)sender, (s1, e1) =>
            {
                EstadoCivil eCivil = ObjectTypeHelper.Cast<EstadoCivil>(e1.Parent.GetItemAtPosition(e1.Position));


                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();


                // The id is stored for the relation, and the description goes only to the field.
                // Save later copies the field text into pessoaFisica.estadoCivil.
                RegraParceiro.parceiro.pessoaFisica.idEstadoCivil = eCivil.idEstadoCivil;
                ovTXT_EstadoCivil.Text = eCivil.descricao;
            }, function: () => DBNull.Value,
            null,
            (s1, e1) =>
            {
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.idEstadoCivil = null;
            });
        }

        /// <summary>
        /// The nationality list is queried on every click. The chosen country's id is stored, and
        /// its Nacionalidade text is shown.
        /// </summary>
        private async void ovTXT_PaisNacionalidade_Click(object sender, EventArgs e)
        {
            List<CRM_Mobile.Domain.com.pelnedex.cm.domain.Pais> lista = await DroidUtils.ExecuteTask(func: () => parceiroDAO.findNacionalidade());


            abreSeletorPopup(Resource.String.pais_nacionalidade, lista,
            (View)sender, (s1, e1) =>
            {
                CRM_Mobile.Domain.com.pelnedex.cm.domain.Pais pais = ObjectTypeHelper.Cast<CRM_Mobile.Domain.com.pelnedex.cm.domain.Pais>(e1.Parent.GetItemAtPosition(e1.Position));
                
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.idPaisNacionalidade = pais.idpais;
                ovTXT_PaisNacionalidade.Text = pais.Nacionalidade;

            }, function: () => DBNull.Value,
            null,
            (s1, e1) =>
            {
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.idPaisNacionalidade = null;
            });
        }

        /// <summary>
        /// The city list is queried on every click. The chosen city's id is stored as the birth
        /// city.
        /// </summary>
        private async void ovTXT_Cidade_Click(object sender, EventArgs e)
        {
            List<Cidade> lista = await DroidUtils.ExecuteTask(func: () => cidadeDAO.findCidadesSeletor(""));


            abreSeletorPopup(Resource.String.cidade, lista,
            (View)sender, (s1, e1) =>
            {
                Cidade cidade = ObjectTypeHelper.Cast<Cidade>(e1.Parent.GetItemAtPosition(e1.Position));


                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.idCidadeNascimento = cidade.idCidade;
                // Shows "city - state abbreviation". Save copies this text into cidadeNascimento.
                ovTXT_Cidade.Text = cidade.descricao + " - " + cidade.sigla;
            }, function: () => DBNull.Value,
            null,
            (s1, e1) =>
            {
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.idCidadeNascimento = null;
            });
        }

        /// <summary>
        /// Inflates the shared register menu, keeps a reference to it, and shows each item
        /// according to its permission. It then re-runs the person-type controls, now with the menu
        /// available.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_cadastros, menu);
            // Must be stored before ControlaGuiasTipoPessoa below, because HabilitarFilhosEConjuge
            // returns early while menu is null.
            this.menu = menu;

            // The save item is hidden only when bloquearEdicao is true. A null record or a false
            // flag keeps it visible.
            menu.FindItem(Resource.Id.mnu_salvar).SetVisible(RegraParceiro.parceiro?.bloquearEdicao != true);

            // Menu parceiro bens
            menu.FindItem(Resource.Id.mnu_bens).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.MENU_LATERAL_PARCEIRO_BENS));

            // Menu parceiro conjuge
            menu.FindItem(Resource.Id.mnu_conjuge).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_CONJUGE));

            // Menu parceiro filhos
            menu.FindItem(Resource.Id.mnu_filhos).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_FILHOS));

            // Menu parceiro referencias
            menu.FindItem(Resource.Id.mnu_referencias).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_REFERENCIAS));

            // Menu parceiro renda
            menu.FindItem(Resource.Id.mnu_renda).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_RECEITA));

            // Menu parceiro endereco
            menu.FindItem(Resource.Id.mnu_endereco).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_ENDERECO));

            // Menu parceiro area
            menu.FindItem(Resource.Id.mnu_area).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_AREA));

            // Menu parceiro fornecedores
            menu.FindItem(Resource.Id.mnu_fornecedores).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_FORNECEDORES));

            // Menu parceiro locais
            menu.FindItem(Resource.Id.mnu_locais).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_LOCAIS));

            // Menu parceiro imagem
            menu.FindItem(Resource.Id.mnu_imagem).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_IMAGEM));

            // Menu parceiro canal
            menu.FindItem(Resource.Id.mnu_canal).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_CANAL));

            // Menu parceiro consultoria
            menu.FindItem(Resource.Id.mnu_consultoria).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_CONSULTORIA));

            // Menu parceiro socios
            menu.FindItem(Resource.Id.mnu_socios).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_SOCIOS));

            // Menu parceiro maquina
            menu.FindItem(Resource.Id.mnu_maquinas).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_MAQUINAS));

            // Menu parceiro gerente
            menu.FindItem(Resource.Id.mnu_gerente).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_GERENTE));

            // Menu parceiro consultor
            menu.FindItem(Resource.Id.mnu_consultor).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_CONSULTOR));

            // Menu parceiro propriedade
            menu.FindItem(Resource.Id.mnu_propriedade).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_PROPRIEDADE));

            // Menu parceiro planosafra
            menu.FindItem(Resource.Id.mnu_plano_safra).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_PLANOSAFRA));

            // Menu parceiro obras
            menu.FindItem(Resource.Id.mnu_obras).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_OBRAS));

            // Menu parceiro oportunidades
            menu.FindItem(Resource.Id.mnu_oportunidade).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_OPORTUNIDADES));

            // Menu parceiro area de negócio
            menu.FindItem(Resource.Id.mnu_area_negocio).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_AREANEGOCIO));

            // Menu parceiro avalista
            menu.FindItem(Resource.Id.mnu_avalista).SetVisible(ValidaMenuAvalista(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CRM_MOBILE_FORM_PARCEIRO_AVALISTA)));

            // Menu parceiro classificação
            menu.FindItem(Resource.Id.mnu_classificacao).SetTitle(Drarator.Commom.TZ.TXT_CLASSIFICACAO());
            // The item title is replaced before its visibility is set from the classification
            // permission.
            menu.FindItem(Resource.Id.mnu_classificacao).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_CLASSIFICACAO));

            // Menu parceiro tipo parceiro
            menu.FindItem(Resource.Id.mnu_tipo_parceiro).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_TIPOPARCEIRO));

            // Menu parceiro dap
            menu.FindItem(Resource.Id.mnu_dap).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.FORM_PARCEIRO_DAP));

            // Runs after menu is stored, so the spouse and children items also follow the current
            // person type, in addition to their permissions set above.
            ControlaGuiasTipoPessoa();
            ControlaCampoTipoPessoa();
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Returns the permission value, except that a granted permission becomes false when the
        /// group's order configuration uses AVALISTA_MOBILE. For example: permission true and
        /// AVALISTA_MOBILE gives false; permission false gives false without reading the
        /// configuration.
        /// </summary>
        private Boolean ValidaMenuAvalista(Boolean temPermissao)
        {
            if (temPermissao)
                if (new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarial().UtilizarTipoAvalista == CRM.Entidades.enums.TipoAvalistaEnum.AVALISTA_MOBILE)
                {
                    return !temPermissao;
                }

            return temPermissao;
        }

        /// <summary>
        /// Save closes the screen only when SalvarOuAtualizar succeeds. Every other item opens its
        /// sub-screen with request code 0, and only after the Validate call on FormElements returns
        /// true. Whatever the branch, the base handler runs afterwards.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnu_salvar:
                    // On failure the screen stays open, and the messages or field errors from the
                    // save attempt explain why.
                    if (SalvarOuAtualizar())
                    {
                        Finish();
                    }
                    break;
                case Resource.Id.mnu_bens:
                    if (fv.Validate(FormElements))
                    {
                       var intentBens = new Intent(this, typeof(ConsultaBensActivity));
                       StartActivityForResult(intentBens, 0);
                    }
                    break;
                case Resource.Id.mnu_conjuge:
                    if (fv.Validate(FormElements))
                    {
                        var intentConjuge = new Intent(this, typeof(ConsultaConjugeActivity));
                        StartActivityForResult(intentConjuge, 0);
                    }
                    break;
                case Resource.Id.mnu_filhos:
                     if (fv.Validate(FormElements))
                     {
                         var intentFilho = new Intent(this, typeof(ConsultaFilhosActivity));
                         StartActivityForResult(intentFilho, 0);
                     }
                    break;
                case Resource.Id.mnu_referencias:
                    if (fv.Validate(FormElements))
                    {
                        var intentReferencias = new Intent(this, typeof(ConsultaReferenciasActivity));
                        StartActivityForResult(intentReferencias, 0);
                    }
                    break;
                case Resource.Id.mnu_renda:
                    if (fv.Validate(FormElements))
                    {
                        var intentRendas = new Intent(this, typeof(ConsultaReceitaActivity));
                        StartActivityForResult(intentRendas, 0);
                    }
                    break;
                case Resource.Id.mnu_endereco:
                    if (fv.Validate(FormElements))
                    {
                        var intentEndereco = new Intent(this, typeof(ConsultaContatoActivity));
                        StartActivityForResult(intentEndereco, 0);
                    }
                    break;
                case Resource.Id.mnu_area:
                    if (fv.Validate(FormElements))
                    {
                        var intentArea = new Intent(this, typeof(ConsultaAreaActivity));
                        StartActivityForResult(intentArea, 0);
                    }
                break;
                case Resource.Id.mnu_fornecedores:
                    if (fv.Validate(FormElements))
                    {
                        var intentFornecedor = new Intent(this, typeof(global::com.pelnedex.crm.activities.parceiro.ConsultaFornecedoresActivity));
                        StartActivityForResult(intentFornecedor, 0);
                    }
                    break;
                case Resource.Id.mnu_locais:
                    if (fv.Validate(FormElements))
                    {
                        // The locations screen gets the id as a string, novoParceiro as a boolean,
                        // recebeuDeParceiro true, and atualizarCoordenadas as the string "true"
                        // rather than a boolean.
                        Intent intentLocal = new Intent(this, typeof(ConsultaLocalActivity));
                        intentLocal.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        intentLocal.PutExtra("novoParceiro", novoParceiro);
                        intentLocal.PutExtra("recebeuDeParceiro", true);
                        intentLocal.PutExtra("atualizarCoordenadas", "true");
                        StartActivityForResult(intentLocal, 0);
                    }
                    break;
                case Resource.Id.mnu_imagem:
                    if (fv.Validate(FormElements))
                    {
                        var intentImagem = new Intent(this, typeof(ConsultaParceiroImagemActivity));
                        StartActivityForResult(intentImagem, 0);
                    }
                    break;
                case Resource.Id.mnu_canal:
                    if (fv.Validate(FormElements))
                    {
                        var intentCanal = new Intent(this, typeof(ConsultaCanalActivity));
                        StartActivityForResult(intentCanal, 0);
                    }
                    break;
                case Resource.Id.mnu_consultoria:
                    if (fv.Validate(FormElements))
                    {
                        var intentConsultoria = new Intent(this, typeof(ConsultaConsultoriaActivity));
                        StartActivityForResult(intentConsultoria, 0);
                    }
                    break;
                case Resource.Id.mnu_socios:
                    if (fv.Validate(FormElements))
                    {
                        var intentSocios = new Intent(this, typeof(ConsultaSociosActivity));
                        StartActivityForResult(intentSocios, 0);
                    }
                    break;
                case Resource.Id.mnu_maquinas:
                    if (fv.Validate(FormElements))
                    {
                        var intentMaquinas = new Intent(this, typeof(ConsultaMaquinasActivity));
                        StartActivityForResult(intentMaquinas, 0);
                    }
                    break;
                case Resource.Id.mnu_gerente:
                    if (fv.Validate(FormElements))
                    {
                        var intentGerente = new Intent(this, typeof(ConsultaGerenteActivity));
                        StartActivityForResult(intentGerente, 0);
                    }
                    break;
                case Resource.Id.mnu_consultor:
                    if (fv.Validate(FormElements))
                    {
                        var intentConsultor = new Intent(this, typeof(ConsultaConsultorActivity));
                        StartActivityForResult(intentConsultor, 0);

                    }
                    break;
                case Resource.Id.mnu_propriedade:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentPropriedade = new Intent(this, typeof(ConsultaPropriedade_Parceiro_Activity));
                        intentPropriedade.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentPropriedade, 0);
                    }
                    break;
                case Resource.Id.mnu_plano_safra:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentPlanoSafra = new Intent(this, typeof(ConsultaPlanoSafra_Parceiro_Activity));
                        intentPlanoSafra.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentPlanoSafra, 0);

                    }
                    break;
                case Resource.Id.mnu_obras:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentObras = new Intent(this, typeof(ConsultaObras_Parceiro_Activity));
                        intentObras.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentObras, 0);

                    }
                    break;
                case Resource.Id.mnu_oportunidade:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentOportunidades = new Intent(this, typeof(ConsultaOportunidade_Parceiro_Activity));
                        intentOportunidades.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentOportunidades, 0);

                    }
                    break;
                case Resource.Id.mnu_area_negocio:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentAreaNegocios = new Intent(this, typeof(ConsultaAreaNegocio_Parceiro_Activity));
                        intentAreaNegocios.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentAreaNegocios, 0);

                    }
                    break;
                case Resource.Id.mnu_avalista:
                    if (fv.Validate(FormElements))
                    {
                        var intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.parceiro.ConsultaAvalistaActivity));
                        intent.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());

                        StartActivityForResult(intent, 0);
                    }
                    break;
                case Resource.Id.mnu_classificacao:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentClassificacao = new Intent(this, typeof(global::com.pelnedex.crm.com.pelnedex.crm.activities.parceiro.ConsultaClassificacaoActivity));
                        intentClassificacao.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentClassificacao, 0);
                    }
                    break;
                case Resource.Id.mnu_tipo_parceiro:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentTipoDeParceiro = new Intent(this, typeof(ConsultaTipoParceiroActivity));
                        intentTipoDeParceiro.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        StartActivityForResult(intentTipoDeParceiro, 0);
                    }
                break;
                case Resource.Id.mnu_dap:
                    if (fv.Validate(FormElements))
                    {
                        Intent intentDAP = new Intent(this, typeof(global::com.pelnedex.crm.activities.parceiro.DAP.ConsultaDAPActivity));
                        StartActivityForResult(intentDAP, 0);
                    }
                break;
            }
            // Always forwards the item to the base class, including after Finish from a successful
            // save.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Resets the companion RegraParceiroNew state and the static opinion texts, then either
        /// loads the stored record or prepares a blank one. It then applies the lock and visibility
        /// rules and the purchase-behaviour row, and finally converts the record into
        /// RegraParceiroNew.
        /// </summary>
        private async void Inicializa()
        {
            try
            {
                // Cleared before anything is loaded. RegraParceiroNew.Parceiro later supplies the
                // DAP, income and guarantor lists that SalvarOuAtualizar saves.
                RegraParceiroNew.Limpar();
                // The CPF and CNPJ labels are renamed only when the CPF is shown. With "2" both
                // keep their layout text.
                if (!PARCEIRO_EXIBIRCPF.Equals("2"))
                {
                    ovLBL_Cpf.Text = MobileContext.Instance.getNomenclaturaCPF();
                    ovLBL_Cnpj.Text = MobileContext.Instance.getNomenclaturaCNPJ();
                }

                // Resets the opinion texts that the manager and consultant screens leave in static
                // fields, so text entered for a previous record is not saved on this one.
                ConsultaGerenteActivity.parecerGerente = string.Empty;
                ConsultaConsultorActivity.parecerConsultor = string.Empty;

                if (RegraParceiro.parceiro.idParceiro != -1)
                {
                    novoParceiro = false;

                    // Waits for the stored record and fills the form. The rest of this method runs
                    // after that, even if PreencheDados closed the screen because the record was
                    // missing.
                    await PreencheDados();
                }
                else
                {
                    // A new record starts with empty CPF and CNPJ, active checked, both sex radios
                    // unchecked and novo set on the shared record.
                    setCPF(ovTXT_Cpf, "");
                    setCNPJ(ovTXT_Cnpj, "");
                   
                    ovCB_Ativo.Checked = true;
                    novoParceiro = true;
                    RegraParceiro.parceiro.novo = true;
                    ovRB_SexoMasculino.Checked = false;
                    ovRB_SexoFeminino.Checked = false;
                    // For a new record PreencheDados is not called, so the per-field locks are
                    // applied here instead.
                    BloquearCamposConfig();
                }
                string paramEditarParceiroComLocalPadraoErp = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALPADRAO) ?? "0";
                // Same rule as the default-location click: a stored record with an ERP key is
                // read-only here when PARCEIRO_EDICAOLOCALPADRAO is "1".
                if (!novoParceiro && paramEditarParceiroComLocalPadraoErp == "1" && !String.IsNullOrEmpty(RegraParceiro.parceiro.chaveErp))
                {
                    ovTXT_LocalPadrao.Enabled = false;
                    ovTXT_LocalPadrao.FocusableInTouchMode = false;
                }
                else
                {
                    ovTXT_LocalPadrao.Enabled = true;
                    ovTXT_LocalPadrao.FocusableInTouchMode = true;
                }

                // Hiding also empties the field. Save then writes a null idParceiroSuperior.
                if (PARCEIRO_EXIBIRPARCEIROSUPERIOR.Equals("2"))
                {
                    ovLParceiroSuperior.Visibility = ViewStates.Gone;
                    ovLB_ParceiroSuperior.Visibility = ViewStates.Gone;
                    ovTXT_ParceiroSuperior.Visibility = ViewStates.Gone;
                    this.ovTXT_ParceiroSuperior.Text = string.Empty;

                }
                else
                {
                    ovLParceiroSuperior.Visibility = ViewStates.Visible;
                    ovLB_ParceiroSuperior.Visibility = ViewStates.Visible;
                    ovTXT_ParceiroSuperior.Visibility = ViewStates.Visible;
                }

                // Hiding also empties the field. Save then writes an empty localEndereco and a
                // null idLocalPadrao.
                if (PARCEIRO_EXIBIRLOCALPADRAO.Equals("2"))
                {
                    ovLLocalPadrao.Visibility = ViewStates.Gone;
                    ovLBL_LocalPadrao.Visibility = ViewStates.Gone;
                    ovTXT_LocalPadrao.Visibility = ViewStates.Gone;
                    ovTXT_LocalPadrao.Text = string.Empty;
                }
                else
                {
                    ovLLocalPadrao.Visibility = ViewStates.Visible;
                    ovLBL_LocalPadrao.Visibility = ViewStates.Visible;
                    ovTXT_LocalPadrao.Visibility = ViewStates.Visible;
                }

                // The radios' enabled state is set first, then the sections are shown by type.
                ControlaCampoTipoPessoa();
                ControlaGuiasTipoPessoa();
                // Active and blocked are display-only and are never editable on this screen.
                ovCB_Ativo.Enabled = false;
                ovCB_Bloqueado.Enabled = false;
                // From here on, user changes to the person-type radio toggle tipoPessoa.
                loaded = true;

                //Comportamento
                ovTXT_ComportamentoCompra.Enabled = false;

                // The row starts hidden. PopulaComportamentoCompra shows it only when there is a
                // segment to display.
                ovDIV_ComportamentoCompra.Visibility = ViewStates.Gone;
                ovTXT_ComportamentoCompra.Visibility = ViewStates.Gone;

                PopulaComportamentoCompra();
                
                // Runs after the load has finished, so the converted record reflects the data read
                // from the repository.
                RegraParceiroNew.ConvertParceiroOldToParceiroNew(RegraParceiro.parceiro);
            }
            catch (Exception ex)
            {
                
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);

            }
        }

        /// <summary>
        /// Validates, checks for duplicates, copies the form into the shared record and saves it,
        /// then saves the dependent lists. Each step's message is shown, and the result is true
        /// only when both saves succeed.
        /// </summary>
        private bool SalvarOuAtualizar()
        {
            // Validation failures stop the save before any field is copied into the record.
            if (!fv.Validate(FormElements))
                return false;

            string paramLiberarSalvarCPFCNPJDuplicado = DataUtils.GetParameterValue("LIBERAR_CNPJ_DUPLICADO", Contexto.Instance.IDFilial);
            // Duplicates are blocked unless the parameter is set to something other than "0". For
            // example, "1" skips the duplicate check entirely.
            if (String.IsNullOrEmpty(paramLiberarSalvarCPFCNPJDuplicado) || paramLiberarSalvarCPFCNPJDuplicado.Equals("0"))
            {
                if (ExisteCpfCnpj())
                {
                    return false;
                }
            }

            // Uses the stored type, not the radio, and counts null as a person. The radio value is
            // copied into tipoPessoa further down.
            if ((RegraParceiro.parceiro.tipoPessoa ?? 1) == 1)
            {
                DateTime? pDataNascimento = ovTXT_DataNascimento.Text.Trim().ParseDateTime();

                // A birth date after today stops the save. An empty or unparsable date gives null,
                // and a comparison with null is false, so that case passes.
                if (pDataNascimento > Contexto.Instance.DataHoraAtual.Date)
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.exception_parceiro_data_nascimento_menor_atual));
                    return false;
                }
            }

            // Image bytes are read from their file paths before the record is handed to the save.
            ReferenciaImagens();
            Tuple<bool, string> retorno = null;

            // A non-empty opinion from the manager sub-screen wins over the stored one. Otherwise
            // the stored opinion is kept as it is.
            string _parecerGerente = !string.IsNullOrEmpty(ConsultaGerenteActivity.parecerGerente) ? ConsultaGerenteActivity.parecerGerente : RegraParceiro.parceiro.parecerGerente;
            string _parecerConsultor = !string.IsNullOrEmpty(ConsultaConsultorActivity.parecerConsultor) ? ConsultaConsultorActivity.parecerConsultor : RegraParceiro.parceiro.parecerConsultor;

            RegraParceiro.parceiro.nome = ovTXT_Nome.Text.Trim();
            RegraParceiro.parceiro.descricao = ovTXT_Descricao.Text.Trim();
            RegraParceiro.parceiro.email = ovTXT_Email.Text.Trim();
            RegraParceiro.parceiro.observacao = ovTXT_Observacao.Text.Trim();

            RegraParceiro.parceiro.Facebook = ovTXT_Facebook.Text.Trim();
            RegraParceiro.parceiro.Instagram = ovTXT_Instagram.Text.Trim();
            RegraParceiro.parceiro.Linkedin = ovTXT_Linkedin.Text.Trim();

            RegraParceiro.parceiro.localEndereco = ovTXT_LocalPadrao.Text.Trim();
            // A hidden field saves null, even when an id was chosen earlier.
            RegraParceiro.parceiro.idLocalPadrao = PARCEIRO_EXIBIRLOCALPADRAO == "2" ? null : RegraParceiro.parceiro.idLocalPadrao;
            RegraParceiro.parceiro.idParceiroSuperior = PARCEIRO_EXIBIRPARCEIROSUPERIOR == "2" ? null : RegraParceiro.parceiro.idParceiroSuperior;

            
            // The radio decides the saved type: person checked gives 1, anything else gives 0.
            RegraParceiro.parceiro.tipoPessoa = ovRB_PessoaFisica.Checked ? 1 : 0;
            RegraParceiro.parceiro.clientenaocliente = ovCB_ClienteNaoCliente.Checked ? 1 : 0;
            RegraParceiro.parceiro.Prospect = ovCB_Prospect.Checked ? 1 : 0;
            RegraParceiro.parceiro.Revenda = ovCB_Revenda.Checked ? 1 : 0;

            // An opinion that differs from the stored text sets the last-editor id to -1. The
            // comparison uses the untrimmed texts.
            RegraParceiro.parceiro.IDUsuarioUltimaAlteracaoParecerGerente = _parecerGerente != RegraParceiro.parceiro.parecerGerente ? -1 : RegraParceiro.parceiro.IDUsuarioUltimaAlteracaoParecerGerente;
            RegraParceiro.parceiro.IDUsuarioUltimaAlteracaoParecerConsultor = _parecerConsultor != RegraParceiro.parceiro.parecerConsultor ? -1 : RegraParceiro.parceiro.IDUsuarioUltimaAlteracaoParecerConsultor;
            // The changed flag compares the new opinions with the loaded ones, so it runs before
            // they are overwritten below.
            if ((_parecerGerente ?? string.Empty).Trim() != (RegraParceiro.parceiro.parecerGerente?.Trim() ?? string.Empty))
            {
                RegraParceiro.parceiro.alterouParecerGerenteOuConsultor = true;
            }

            if ((_parecerConsultor ?? string.Empty).Trim() != (RegraParceiro.parceiro.parecerConsultor?.Trim() ?? string.Empty))
            {
                RegraParceiro.parceiro.alterouParecerGerenteOuConsultor = true;
            }

            RegraParceiro.parceiro.parecerGerente = _parecerGerente;
            RegraParceiro.parceiro.parecerConsultor = _parecerConsultor;

            RegraParceiro.parceiro.utilizaServicoMaquinaTerceiro = ovCB_UtilizaServicoMaquinaTerceiro.Checked ? 1 : 0;
            RegraParceiro.parceiro.prestaServicoMaquinaTerceiro = ovCB_PrestaServicoMaquinaTerceiro.Checked ? 1 : 0;

            // The creator id is set only for a new record. The last-editor id below is set on
            // every save.
            if (novoParceiro)
                RegraParceiro.parceiro.IDUsuarioCriacao = Contexto.Instance.IDUsuario;

            RegraParceiro.parceiro.IDUsuarioAlteracao = Contexto.Instance.IDUsuario;

            // Only the sub-record of the chosen type is filled. The other one, if loaded, is left
            // unchanged on the shared record.
            if (RegraParceiro.parceiro.tipoPessoa == 1)
            {
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.idPessoaFisica = RegraParceiro.parceiro.idParceiro;
                // getCPF reads the CPF field. When the CPF is hidden, the field was emptied, so an
                // empty value is stored.
                RegraParceiro.parceiro.pessoaFisica.cpf = getCPF(ovTXT_Cpf);
                RegraParceiro.parceiro.pessoaFisica.foneTrabalho = ovTXT_FoneTrabalho.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.celular = ovTXT_FoneCelular.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.estadoCivil = ovTXT_EstadoCivil.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.paisNacionalidade = ovTXT_PaisNacionalidade.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.cidadeNascimento = ovTXT_Cidade.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.dataNascimento = ovTXT_DataNascimento.Text.Trim().ParseDateTime();
                RegraParceiro.parceiro.pessoaFisica.localTrabalho = ovTXT_LocalDeTrabalho.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.hobby = ovTXT_Hobby.Text.Trim();
                RegraParceiro.parceiro.pessoaFisica.timeFutebol = ovTXT_Time.Text.Trim();
                // Sex resets to null and is set only when a radio is checked: masculine gives 1,
                // feminine gives 0.
                RegraParceiro.parceiro.pessoaFisica.sexo = null;

                RegraParceiro.parceiro.pessoaFisica.rg = ovTXT_RG.Text;
                RegraParceiro.parceiro.pessoaFisica.orgaoExpedidor = ovTXT_OrgaoExpedidor.Text;
                RegraParceiro.parceiro.pessoaFisica.nomePai = ovTXT_Nome_Pai.Text;
                RegraParceiro.parceiro.pessoaFisica.dataNascimentoPai = ovTXT_DataNascimento_Pai.Text.Trim().ParseDateTime();
                RegraParceiro.parceiro.pessoaFisica.nomeMae = ovTXT_Nome_Mae.Text;
                RegraParceiro.parceiro.pessoaFisica.dataNascimentoMae = ovTXT_DataNascimento_Mae.Text.Trim().ParseDateTime();
                if (ovRB_SexoMasculino.Checked)
                {
                    RegraParceiro.parceiro.pessoaFisica.sexo = 1;
                }
                else if (ovRB_SexoFeminino.Checked)
                {
                    RegraParceiro.parceiro.pessoaFisica.sexo = 0;
                }
            }
            else
            {
                if (RegraParceiro.parceiro.pessoaJuridica == null)
                    RegraParceiro.parceiro.pessoaJuridica = new PessoaJuridica();

                RegraParceiro.parceiro.pessoaJuridica.idPessoaJuridica = RegraParceiro.parceiro.idParceiro;
                RegraParceiro.parceiro.pessoaJuridica.cnpj = getCNPJ(ovTXT_Cnpj);
                RegraParceiro.parceiro.pessoaJuridica.nomeFantasia = ovTXT_NomeFantasia.Text.Trim();
                RegraParceiro.parceiro.pessoaJuridica.dataRegistroJuntaComercial = ovTXT_DataRegistroJuntaComercial.Text.Trim().ParseDateTime();
                RegraParceiro.parceiro.pessoaJuridica.dataFundacao = ovTXT_DataFundacao.Text.Trim().ParseDateTime();
                // Empty money fields are stored as 0. Non-empty ones are parsed with the formatter
                // used to display them in PreencheDados.
                RegraParceiro.parceiro.pessoaJuridica.valorFaturamentoAnual = !ovTXT_ValorFaturamentoAnual.Text.Trim().IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorFaturamentoAnual.Text.Trim(), DCConfiguracoesMonetarias.GetNumberFormatter(false)) : 0;
                RegraParceiro.parceiro.pessoaJuridica.valorFaturamento = !ovTXT_ValorFaturamentoMes.Text.Trim().IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorFaturamentoMes.Text.Trim(), DCConfiguracoesMonetarias.GetNumberFormatter(false)) : 0;
                RegraParceiro.parceiro.pessoaJuridica.valorCapitalSocial = !ovTXT_CapitalSocial.Text.Trim().IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_CapitalSocial.Text.Trim(), DCConfiguracoesMonetarias.GetNumberFormatter(false)) : 0;
                // An empty employee count is stored as 0.
                RegraParceiro.parceiro.pessoaJuridica.numeroFuncionarios = !ovTXT_NumeroFuncionarios.Text.Trim().IsNullOrEmpty() ? ovTXT_NumeroFuncionarios.Text.Trim().ToInt() : 0;
                RegraParceiro.parceiro.pessoaJuridica.NumeroTelefone = ovTXT_Telefone.Text.Trim();
                RegraParceiro.parceiro.pessoaJuridica.NumeroCelular = ovTXT_Celular.Text.Trim();
                RegraParceiro.parceiro.pessoaJuridica.DescOperadoraTelefone = ovTXT_OperadoraTelefone.Text.Trim();
                RegraParceiro.parceiro.pessoaJuridica.DescOperadoraCelular = ovTXT_OperadoraCelular.Text.Trim();
            }

            // Returns a success flag and a message. The message is shown whether the save
            // succeeded or failed.
            retorno = RegraParceiro.SalvarOuAtualizar(RegraParceiro.parceiro, string.Format(GetString(Resource.String.TXT_PARCEIRO_CADASTRADO), MobileContext.Instance.getNomenclaturaProdutor("Parceiro")));


            DCUtils.MostraMensagem(string.Empty, retorno.Item2);

            // When the main save fails, the dependent lists are not saved.
            if (!retorno.Item1)
                return retorno.Item1;

            // Each action receives the id of the saved record. They save DAP entries, income
            // entries and guarantors from RegraParceiroNew.Parceiro.
            retorno = RegraParceiro.SalvarOuAtualizarDependentes(new List<Action<long>>()
            {
                (_IdParceiro) =>
                {
                    new global::com.pelnedex.crm.com.pelnedex.crm.activities.parceiro.DAP.DAPRegrasNew().SalvarDAPBanco(RegraParceiroNew.Parceiro.listDAP, _IdParceiro);
                },
                (_IdParceiro) =>
                {
                    new ReceitaBO().SaveChangesRange(RegraParceiroNew.Parceiro.listReceita);
                },
                (_IdParceiro) =>
                {
                    new ParceiroAvalistaBO().SaveChangesRange(RegraParceiroNew.Parceiro.listParceiroAvalistas, _IdParceiro);
                }
            }
            );

            // The second message is shown whatever the outcome, and its flag becomes the method's
            // result.
            DCUtils.MostraMensagem(string.Empty, retorno.Item2);

            return retorno.Item1;

        }

        /// <summary>
        /// Loads the stored record and fills the form for its type. A missing record, an invalid
        /// type or a missing sub-record shows a message and closes the screen. Any other error
        /// shows a generic message and leaves the form as it is.
        /// </summary>
        private async Task PreencheDados()
        {
            // The info button text comes from FAUtil.GetCheatSheet("info-circle") and is drawn
            // with the icon font set on the next line.
            ovBT_InfoMotivoBloqueioParceiro.Text = FAUtil.GetCheatSheet("info-circle");
            ovBT_InfoMotivoBloqueioParceiro.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            try
            {
                // The loaded record replaces the shared object. The lookup uses the id set before
                // this screen opened.
                RegraParceiro.parceiro = await DroidUtils.ExecuteTask(func: () => parceiroDAO.findParceiroDoUsuario(RegraParceiro.parceiro.idParceiro));

                if (RegraParceiro.parceiro == null)
                {
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.exception_parceiro_nao_encontrado), nomenclaturaParceiro));
                    Finish();

                    return;
                }

                // Recupera o parametro de bloqueio de edição se esse parametro estiver habilitado os campos irão ser bloqueados para alteração 
                RegraParceiro.parceiro.bloquearEdicao = DCUtils.BloquearEdicaoParceiro(Contexto.Instance.IDFilial);
                // Runs after the load, so the ERP key checked for field locks comes from the
                // stored record.
                BloquearCamposConfig();

                // Only 0 and 1 are accepted. A null type counts as 0 here, passes, and is filled
                // as a company below.
                if ((RegraParceiro.parceiro.tipoPessoa ?? 0) != 0 && (RegraParceiro.parceiro.tipoPessoa ?? 0) != 1)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.exception_parceiro_tipo_pessoa_invalido);
                    Finish();
                    return;
                }

                if (RegraParceiro.parceiro.tipoPessoa == 1)
                {
                    // The person sub-record is read directly rather than awaited. A null result
                    // closes the screen.
                    RegraParceiro.parceiro.pessoaFisica = pessoaFisicaDAO.findPessoaFisica(RegraParceiro.parceiro.idParceiro);

                    if (RegraParceiro.parceiro.pessoaFisica == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.exception_pessoa_fisica_nao_encontrada);
                        Finish();
                        return;
                    }

                    // When the CPF is hidden, the field is set empty even if a CPF is stored.
                    if (!PARCEIRO_EXIBIRCPF.Equals("2"))
                    {
                        setCPF(ovTXT_Cpf, RegraParceiro.parceiro.pessoaFisica.cpf);
                        setCNPJ(ovTXT_Cnpj, "");
                    }
                    else
                    {
                        setCPF(ovTXT_Cpf, "");
                    }

                    ovTXT_DataNascimento.Text = RegraParceiro.parceiro.pessoaFisica.dataNascimento?.ToShortDateString();
                    ovTXT_FoneTrabalho.Text = RegraParceiro.parceiro.pessoaFisica.foneTrabalho;
                    ovTXT_OperadoraFoneTrabalho.Text = RegraParceiro.parceiro.pessoaFisica.DescricaoOperadora;
                    ovTXT_FoneCelular.Text = RegraParceiro.parceiro.pessoaFisica.celular;
                    ovTXT_OperadoraFoneCelular.Text = RegraParceiro.parceiro.pessoaFisica.DescricaoOperadoraCelular;
                    ovTXT_Time.Text = RegraParceiro.parceiro.pessoaFisica.timeFutebol;
                    ovTXT_Hobby.Text = RegraParceiro.parceiro.pessoaFisica.hobby;
                    ovTXT_EstadoCivil.Text = RegraParceiro.parceiro.pessoaFisica.estadoCivil;
                    ovTXT_PaisNacionalidade.Text = RegraParceiro.parceiro.pessoaFisica.paisNacionalidade;
                    ovTXT_Cidade.Text = RegraParceiro.parceiro.pessoaFisica.cidadeNascimento;
                    ovTXT_LocalDeTrabalho.Text = RegraParceiro.parceiro.pessoaFisica.localTrabalho;
                    // Stored 1 shows the yes text, 0 shows the no text, and null or any other
                    // value shows nothing.
                    ovTXT_PessoaPoliticamenteExposta.Text = RegraParceiro.parceiro.pessoaFisica.PessoaPoliticamenteExposta == 1 ? GetString(Resource.String.simNaoSim) : RegraParceiro.parceiro.pessoaFisica.PessoaPoliticamenteExposta == 0 ? GetString(Resource.String.simNaoNao) : "";
                    ovTXT_Idioma.Text = RegraParceiro.parceiro.pessoaFisica.Idioma;
                    ovTXT_Origem.Text = RegraParceiro.parceiro.pessoaFisica.TipoOrigemClienteOportunidade;
                    ovTXT_RG.Text = RegraParceiro.parceiro.pessoaFisica.rg;
                    ovTXT_OrgaoExpedidor.Text = RegraParceiro.parceiro.pessoaFisica.orgaoExpedidor;
                    ovTXT_Nome_Pai.Text = RegraParceiro.parceiro.pessoaFisica.nomePai;
                    ovTXT_DataNascimento_Pai.Text = RegraParceiro.parceiro.pessoaFisica.dataNascimentoPai.HasValue ? RegraParceiro.parceiro.pessoaFisica.dataNascimentoPai.Value.ToShortDateString() : "";
                    ovTXT_Nome_Mae.Text = RegraParceiro.parceiro.pessoaFisica.nomeMae;
                    ovTXT_DataNascimento_Mae.Text = RegraParceiro.parceiro.pessoaFisica.dataNascimentoMae.HasValue ? RegraParceiro.parceiro.pessoaFisica.dataNascimentoMae.Value.ToShortDateString() : "";

                    // Checked while loaded is still false, so the type radio handler does not
                    // toggle tipoPessoa.
                    ovRB_PessoaFisica.Checked = true;
                    // Setting these raises the mutual-exclusion handlers. If both flags are 1,
                    // Prospect is set second and unchecks ClienteNaoCliente, so only Prospect
                    // stays checked. The same happens again further down.
                    ovCB_ClienteNaoCliente.Checked = RegraParceiro.parceiro.clientenaocliente == 1;
                    ovCB_Prospect.Checked = RegraParceiro.parceiro.Prospect == 1;
                    // A null resale flag is written back as 0 on the record before the checkbox is
                    // set.
                    if (RegraParceiro.parceiro.Revenda == null)
                        RegraParceiro.parceiro.Revenda = 0;

                    ovCB_Revenda.Checked = RegraParceiro.parceiro.Revenda == 1;


                    // Verifica se o parceiro esta bloqueado se estiver não poderá ser feita nenhuma alteração
                    if (!RegraParceiro.parceiro.bloquearEdicao)
                    {
                        // The CPF is locked only when the record is not fully locked, has an ERP
                        // key and BLOQUEAREDICAO_CPF_CNPJ is set. Otherwise it is enabled.
                        if (!String.IsNullOrEmpty(RegraParceiro.parceiro.chaveErp) && BLOQUEAREDICAO_CPF_CNPJ == true)
                        {
                            ovTXT_Cpf.Enabled = false;
                        }
                        else
                        {
                            ovTXT_Cpf.Enabled = true;
                        }
                    }
                    else
                    {
                        // With the whole record locked, only the sex radios are disabled here.
                        ovRB_SexoMasculino.Enabled = false;
                        ovRB_SexoFeminino.Enabled = false;
                    }

                    // A null sex leaves both radios unchecked. A value other than 0 or 1 leaves
                    // them as they were.
                    if (RegraParceiro.parceiro.pessoaFisica.sexo == null)
                    {
                        ovRB_SexoMasculino.Checked = false;
                        ovRB_SexoFeminino.Checked = false;
                    }
                    else if (RegraParceiro.parceiro.pessoaFisica.sexo == 1)
                    {
                        ovRB_SexoMasculino.Checked = true;
                    }
                    else if (RegraParceiro.parceiro.pessoaFisica.sexo == 0)
                    {
                        ovRB_SexoFeminino.Checked = true;
                    }

                    // Re-applied after the radios are set, so the person section and the radio
                    // state reflect the loaded record.
                    ControlaGuiasTipoPessoa();
                    ControlaCampoTipoPessoa();
                }
                else
                {
                    RegraParceiro.parceiro.pessoaJuridica = pessoaJuridicaDAO.findPessoaJuridica(RegraParceiro.parceiro.idParceiro);

                    if (RegraParceiro.parceiro.pessoaJuridica == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.exception_pessoa_juridica_nao_encontrada);
                        Finish();
                        return;
                    }

                    // A company CNPJ is shown whatever the CPF setting. A hidden CPF only changes
                    // whether the CPF field is also reset.
                    if (!PARCEIRO_EXIBIRCPF.Equals("2"))
                    {
                        setCPF(ovTXT_Cpf, "");
                        setCNPJ(ovTXT_Cnpj, RegraParceiro.parceiro.pessoaJuridica.cnpj);
                    }
                    else if (RegraParceiro.parceiro.pessoaJuridica.cnpj != null)
                    {
                        setCNPJ(ovTXT_Cnpj, RegraParceiro.parceiro.pessoaJuridica.cnpj);
                    }
                    else
                    {
                        setCNPJ(ovTXT_Cnpj, "");
                    }


                    ovTXT_NomeFantasia.Text = RegraParceiro.parceiro.pessoaJuridica.nomeFantasia;
                    ovTXT_DataRegistroJuntaComercial.Text = RegraParceiro.parceiro.pessoaJuridica.dataRegistroJuntaComercial?.ToShortDateString();
                    ovTXT_DataFundacao.Text = RegraParceiro.parceiro.pessoaJuridica.dataFundacao?.ToShortDateString();

                    NumberFormatInfo formatInfo = DCConfiguracoesMonetarias.GetNumberFormatter(false);
                    // "{0:C}" formats with the configured currency format. A null value leaves the
                    // field empty, and save then stores it as 0.
                    ovTXT_ValorFaturamentoAnual.Text = RegraParceiro.parceiro.pessoaJuridica.valorFaturamentoAnual == null ? null : string.Format(formatInfo, "{0:C}", RegraParceiro.parceiro.pessoaJuridica.valorFaturamentoAnual.Value);
                    ovTXT_ValorFaturamentoMes.Text = RegraParceiro.parceiro.pessoaJuridica.valorFaturamento == null ? null : string.Format(formatInfo, "{0:C}", RegraParceiro.parceiro.pessoaJuridica.valorFaturamento.Value);
                    ovTXT_CapitalSocial.Text = RegraParceiro.parceiro.pessoaJuridica.valorCapitalSocial == null ? null : string.Format(formatInfo, "{0:C}", RegraParceiro.parceiro.pessoaJuridica.valorCapitalSocial.Value);
                    // The count is shown with ToMilhar. A null count leaves the field empty.
                    ovTXT_NumeroFuncionarios.Text = RegraParceiro.parceiro.pessoaJuridica.numeroFuncionarios == null ? null : RegraParceiro.parceiro.pessoaJuridica.numeroFuncionarios.Value.ToMilhar();

                    // Checked while loaded is false, so tipoPessoa keeps its stored value.
                    ovRB_PessoaJuridica.Checked = true;
                    ovTXT_Origem.Text = RegraParceiro.parceiro.pessoaJuridica.TipoOrigemClienteOportunidade;
                    ovTXT_Telefone.Text = RegraParceiro.parceiro.pessoaJuridica.NumeroTelefone;
                    ovTXT_OperadoraTelefone.Text = RegraParceiro.parceiro.pessoaJuridica.DescOperadoraTelefone;
                    ovTXT_Celular.Text = RegraParceiro.parceiro.pessoaJuridica.NumeroCelular;
                    ovTXT_OperadoraCelular.Text = RegraParceiro.parceiro.pessoaJuridica.DescOperadoraCelular;


                    // Verifica se o parceiro esta bloqueado se estiver não poderá ser feita nenhuma alteração
                    if (!RegraParceiro.parceiro.bloquearEdicao)
                    {
                        // The CNPJ follows the same lock rule as the CPF. When the whole record is
                        // locked, this block leaves the field state as it was.
                        if (!String.IsNullOrEmpty(RegraParceiro.parceiro.chaveErp) && BLOQUEAREDICAO_CPF_CNPJ == true)
                        {
                            ovTXT_Cnpj.Enabled = false;
                        }
                        else
                        {
                            ovTXT_Cnpj.Enabled = true;
                        }
                    }
                    ControlaGuiasTipoPessoa();
                    ControlaCampoTipoPessoa();
                }

                // Fields shared by both types are filled after the type-specific block.
                ovTXT_LocalPadrao.Text = RegraParceiro.parceiro.localEndereco;

                ovTXT_Nome.Text = RegraParceiro.parceiro.nome;
                ovTXT_Email.Text = RegraParceiro.parceiro.email;
                ovTXT_Descricao.Text = RegraParceiro.parceiro.descricao;

                // With the superior field hidden, its text stays empty even when a superior is
                // stored.
                if (PARCEIRO_EXIBIRPARCEIROSUPERIOR.Equals("2"))
                {
                    this.ovTXT_ParceiroSuperior.Text = string.Empty;
                }
                else
                {
                    this.ovTXT_ParceiroSuperior.Text = RegraParceiro.parceiro.nomeParceiroSuperior;
                }

                ovTXT_Observacao.Text = RegraParceiro.parceiro.observacao;
                ovTXT_Facebook.Text = RegraParceiro.parceiro.Facebook;
                ovTXT_Instagram.Text = RegraParceiro.parceiro.Instagram;
                ovTXT_Linkedin.Text = RegraParceiro.parceiro.Linkedin;

                // These are set again for both types, after the person branch already set some of
                // them. The mutual-exclusion handlers run again, so stored values of 1 for both
                // leave only Prospect checked.
                ovCB_Ativo.Checked = RegraParceiro.parceiro.ativo == 1;
                ovCB_ClienteNaoCliente.Checked = RegraParceiro.parceiro.clientenaocliente == 1;
                ovCB_Prospect.Checked = RegraParceiro.parceiro.Prospect == 1;
                ovCB_Revenda.Checked = RegraParceiro.parceiro.Revenda == 1;
                ovCB_Bloqueado.Checked = RegraParceiro.parceiro.bloqueado == 1;

              

                // A null blocked flag counts as 0 and hides the reason button. Any other value
                // shows it.
                if (RegraParceiro.parceiro.bloqueado.GetValueOrDefault() == 0)
                {
                    ovBT_InfoMotivoBloqueioParceiro.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovBT_InfoMotivoBloqueioParceiro.Visibility = ViewStates.Visible;
                }

                ovTXT_Validade.Text = RegraParceiro.parceiro.dataVencimento?.ToShortDateString();
                ovCB_UtilizaServicoMaquinaTerceiro.Checked = RegraParceiro.parceiro.utilizaServicoMaquinaTerceiro == 1;
                ovCB_PrestaServicoMaquinaTerceiro.Checked = RegraParceiro.parceiro.prestaServicoMaquinaTerceiro == 1;
            }
            catch (Exception ex)
            {
                // Any error during the load shows a fixed message and is reported under the
                // "PreencheDados" tag. The screen stays open with whatever was filled.
                DCUtils.MostraMensagem(string.Empty, "Problemas ao recuperar os dados do Cliente");
                DCUtils.EnviaInsights(ex, "PreencheDados");
            }
        }

        /// <summary>
        /// Chooses the duplicate check from the radios. A person with the CPF hidden, or neither
        /// radio checked, reports no duplicate.
        /// </summary>
        private bool ExisteCpfCnpj()
        {
            if (PARCEIRO_EXIBIRCPF.Equals("2") && ovRB_PessoaFisica.Checked)
            {
                return false;
            }
            if (ovRB_PessoaFisica.Checked)
            {
                return VerificaCPFExiste();
            }
            else if (ovRB_PessoaJuridica.Checked)
            {
                return VerificaCNPJExiste();
            }

            return false;
        }

        private bool AlterouRegistro()
        {
            string _parecerGerente = !string.IsNullOrEmpty(ConsultaGerenteActivity.parecerGerente) ? ConsultaGerenteActivity.parecerGerente : RegraParceiro.parceiro.parecerGerente;
            string _parecerConsultor = !string.IsNullOrEmpty(ConsultaConsultorActivity.parecerConsultor) ? ConsultaConsultorActivity.parecerConsultor : RegraParceiro.parceiro.parecerConsultor;

            if (RegraParceiro.parceiro == null || RegraParceiro.parceiro.idParceiro == -1)
                return true;

            if (ovTXT_Nome.Text.Trim() != (RegraParceiro.parceiro.nome ?? string.Empty))
                return true;

            if (ovTXT_Descricao.Text.Trim() != (RegraParceiro.parceiro.descricao ?? string.Empty))
                return true;

            if (ovTXT_LocalPadrao.Text.Trim() != (RegraParceiro.parceiro.localEndereco ?? string.Empty))
                return true;

            if (ovTXT_Email.Text.Trim() != (RegraParceiro.parceiro.email ?? string.Empty))
                return true;

            if (ovTXT_Observacao.Text.Trim() != (RegraParceiro.parceiro.observacao ?? string.Empty))
                return true;

            if (ovTXT_Facebook.Text.Trim() != (RegraParceiro.parceiro.Facebook ?? string.Empty))
                return true;

            if (ovTXT_Instagram.Text.Trim() != (RegraParceiro.parceiro.Instagram ?? string.Empty))
                return true;

            if (ovTXT_Linkedin.Text.Trim() != (RegraParceiro.parceiro.Linkedin ?? string.Empty))
                return true;

            if (this.ovTXT_ParceiroSuperior.Text.Trim() != (RegraParceiro.parceiro.nomeParceiroSuperior ?? string.Empty))
                return true;

            if ((_parecerGerente ?? string.Empty).Trim() != (RegraParceiro.parceiro.parecerGerente ?? string.Empty))
                return true;

            if ((_parecerConsultor ?? string.Empty).Trim() != (RegraParceiro.parceiro.parecerConsultor ?? string.Empty))
                return true;


            if (RegraParceiro.parceiro.tipoPessoa == 1)
            {
                if (ovTXT_LocalDeTrabalho.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.localTrabalho ?? string.Empty))
                    return true;

                if (RegraParceiro.parceiro.pessoaFisica == null || RegraParceiro.parceiro.pessoaFisica.idPessoaFisica == 0)
                    return true;

                if (getCPF(ovTXT_Cpf) != (RegraParceiro.parceiro.pessoaFisica.cpf ?? string.Empty))
                    return true;

                if (ovTXT_DataNascimento.Text.Trim().ParseDateTime() != RegraParceiro.parceiro.pessoaFisica.dataNascimento)
                    return true;

                if (ovTXT_FoneTrabalho.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.foneTrabalho ?? string.Empty))
                    return true;

                if (ovTXT_FoneCelular.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.celular ?? string.Empty))
                    return true;

                if (ovTXT_EstadoCivil.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.estadoCivil ?? string.Empty))
                    return true;

                if (ovTXT_Hobby.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.hobby ?? string.Empty))
                    return true;

                if (ovTXT_Time.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.timeFutebol ?? string.Empty))
                    return true;

                int sexo = ovRB_SexoMasculino.Checked ? 1 : 0;
                if (sexo != RegraParceiro.parceiro.pessoaFisica.sexo)
                    return true;

                if (ovTXT_RG.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.rg ?? string.Empty))
                    return true;

                if (ovTXT_OrgaoExpedidor.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.orgaoExpedidor ?? string.Empty))
                    return true;

                if (ovTXT_Nome_Pai.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.nomePai ?? string.Empty))
                    return true;

                if (ovTXT_DataNascimento_Pai.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.dataNascimentoPai.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_PaisNacionalidade.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.paisNacionalidade.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_Cidade.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.cidadeNascimento.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_PaisNacionalidade.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.PessoaPoliticamenteExposta.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_Nome_Mae.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.nomeMae ?? string.Empty))
                    return true;

                if (ovTXT_DataNascimento_Mae.Text.Trim() != (RegraParceiro.parceiro.pessoaFisica.dataNascimentoMae.ToString() ?? string.Empty))
                    return true;
            }
            else
            {
                if (RegraParceiro.parceiro.pessoaJuridica == null || RegraParceiro.parceiro.pessoaJuridica.idPessoaJuridica == 0)
                    return true;

                if (getCNPJ(ovTXT_Cnpj) != (RegraParceiro.parceiro.pessoaJuridica.cnpj ?? string.Empty))
                    return true;

                if (ovTXT_NomeFantasia.Text.Trim() != (RegraParceiro.parceiro.pessoaJuridica.nomeFantasia.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_DataRegistroJuntaComercial.Text.Trim().ParseDateTime() != RegraParceiro.parceiro.pessoaJuridica.dataRegistroJuntaComercial)
                    return true;

                if (ovTXT_DataFundacao.Text.Trim().ParseDateTime() != RegraParceiro.parceiro.pessoaJuridica.dataFundacao)
                    return true;

                if (ovTXT_Telefone.Text.Trim() != (RegraParceiro.parceiro.pessoaJuridica.NumeroTelefone.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_Celular.Text.Trim() != (RegraParceiro.parceiro.pessoaJuridica.NumeroCelular.ToString() ?? string.Empty))
                    return true;

                if (ovTXT_OperadoraTelefone.Text.Trim() != (RegraParceiro.parceiro.pessoaJuridica.DescOperadoraTelefone ?? string.Empty))
                    return true;

                if (ovTXT_OperadoraCelular.Text.Trim() != (RegraParceiro.parceiro.pessoaJuridica.DescOperadoraCelular ?? string.Empty))
                    return true;


                decimal? valorFaturamentoAnual = !ovTXT_ValorFaturamentoAnual.Text.IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorFaturamentoAnual.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false)) : 0;
                if (valorFaturamentoAnual != RegraParceiro.parceiro.pessoaJuridica.valorFaturamentoAnual)
                    return true;

                decimal? valorFaturamentoMes = !ovTXT_ValorFaturamentoMes.Text.IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorFaturamentoMes.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false)) : 0;
                if (valorFaturamentoMes != RegraParceiro.parceiro.pessoaJuridica.valorFaturamento)
                    return true;

                if (!ovTXT_CapitalSocial.Text.IsNullOrEmpty())
                    DCConfiguracoesMonetarias.ParseCurrency(ovTXT_CapitalSocial.Text, DCConfiguracoesMonetarias.GetNumberFormatter(false));
                if (valorFaturamentoAnual != RegraParceiro.parceiro.pessoaJuridica.valorCapitalSocial)
                    return true;

                decimal? numeroFuncionarios = ovTXT_NumeroFuncionarios.Text.ToDecimal();
                if (numeroFuncionarios != RegraParceiro.parceiro.pessoaJuridica.numeroFuncionarios)
                    return true;
            }

            return false;
        }
        /**
         * Retorno de resultado dessa activity via startActivityForResult
         */
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // After any sub-screen returns, the default-location cache is dropped so it is queried
            // again. FormElements is rebuilt from the table, since sub-screens may change the
            // shared record.
            base.OnActivityResult(requestCode, resultCode, data);
            listSeletorLocalPadrao = null;
            CRMActivity.FormElements = el.ItensMenu(ovTBL_Parent);

        }

        /// <summary>
        /// When RegraParceiro.AlterouRegistros reports changes, the user is asked whether to save.
        /// "Yes" leaves only after a successful save. "No" leaves without saving.
        /// </summary>
        public override void OnBackPressed()
        {
            if (RegraParceiro.AlterouRegistros())
            {
                // The question embeds the configured partner name through the format placeholder.
                abreConfirmacao(Resource.String.sim, string.Format("Gostaria de Salvar este {0}?", nomenclaturaParceiro),
                 (s, a) =>
                 {
                     //checar erros antes de salvar                     
                     if (SalvarOuAtualizar()) { base.OnBackPressed(); }
                 },
                 (s, a) =>
                 {
                     // The negative answer leaves the screen without saving.
                     base.OnBackPressed();
                 });
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
         
            CRM_GPS.SetControles(this);

        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Opens the football-team popup with the active teams, loaded on every click. Choosing
        /// stores the team id and name. Clearing stores an empty name and a null id but leaves the
        /// shown text.
        /// </summary>
        private async void ovTXT_Time_Click(object sender, EventArgs e)
        {
            var listaTimes = await new TimeDeFutebolBO().GetListAtivosAsync();

            abreSeletorPopup(Resource.String.title_time, listaTimes,
            (View)sender, (s1, e1) =>
            {

                CRM.Entidades.entidades.TimeDeFutebol time = ObjectTypeHelper.Cast<CRM.Entidades.entidades.TimeDeFutebol>(e1.Parent.GetItemAtPosition(e1.Position));

                // The field text is set before pessoaFisica is created, so it shows the team even
                // if creating the sub-record fails.
                ovTXT_Time.Text = time.Descricao;
                // Team selection and clearing create pessoaFisica when missing.
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.timeFutebol = time.Descricao;
                RegraParceiro.parceiro.pessoaFisica.IDTimeDeFutebol = time.IDTimeDeFutebol;

            }, function: () => DBNull.Value,
            null,
            (s1, e1) =>
            {
                if (RegraParceiro.parceiro.pessoaFisica == null)
                    RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                RegraParceiro.parceiro.pessoaFisica.timeFutebol = "";
                RegraParceiro.parceiro.pessoaFisica.IDTimeDeFutebol = null;
            });
        }

        /// <summary>
        /// For images marked new, altered or excluded, copies the bytes from the file path into
        /// imagem, both for the record's own images and for its machines' images.
        /// </summary>
        private void ReferenciaImagens()
        {
            // Referenciar imagens antes do save
            if (RegraParceiro.parceiro != null && RegraParceiro.parceiro.listImagem != null)
            {
                foreach (var imgPrc in RegraParceiro.parceiro.listImagem.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // A record image is read only when it is not excluded, has a path, and the
                    // file exists on the device.
                    if (!imgPrc.excluido && imgPrc.imagemReferencia != null &&
                        System.IO.File.Exists(imgPrc.imagemReferencia))
                    {
                        imgPrc.imagem = DroidUtils.PathToByte(imgPrc.imagemReferencia);
                    }
                }
            }

            if (RegraParceiro.parceiro != null && RegraParceiro.parceiro.listMaquina != null)
            {
                foreach (var mPrc in RegraParceiro.parceiro.listMaquina.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Machines marked as excluded are skipped with all their images.
                    if (mPrc.excluido)
                        continue;

                    if (mPrc.listImagensMaquina != null)
                    {
                        // For kept machines, each flagged image with a path whose file exists is
                        // read, whatever its own excluded flag.
                        foreach (var imgPrc in mPrc.listImagensMaquina.Where(s => s.excluido || s.alterado || s.novo))
                        {
                            if (imgPrc.imagemReferencia != null)
                            {
                                if (System.IO.File.Exists(imgPrc.imagemReferencia))
                                {
                                    imgPrc.imagem = DroidUtils.PathToByte(imgPrc.imagemReferencia);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Opens the work-phone carrier popup from its own cache. Choosing stores the carrier id
        /// and description on pessoaFisica. Clearing nulls both but leaves the shown text.
        /// </summary>
        private async void ovTXT_OperadoraFoneTrabalho_Click(object sender, EventArgs e)
        {
            try
            {
                // The carrier query runs when the cache is null or empty, so an empty result is
                // retried on the next click.
                if ((listOperadoras ?? new List<CRM.Entidades.entidades.Operadora>()).Count == 0)
                {
                    listOperadoras = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                }

                abreSeletorPopup(GetString(Resource.String.TITLE_OPERADORA),
                listOperadoras,
                (View)sender, (s1, e1) =>
                {
                    var Operadora = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Operadora>(e1.Parent.GetItemAtPosition(e1.Position));

                    // The ?? keeps an existing person sub-record and creates one only when it is
                    // missing.
                    RegraParceiro.parceiro.pessoaFisica = RegraParceiro.parceiro.pessoaFisica ?? new PessoaFisica();

                    RegraParceiro.parceiro.pessoaFisica.IDOperadora = Operadora.IDOperadora;
                    RegraParceiro.parceiro.pessoaFisica.DescricaoOperadora = Operadora.Descricao;
                    ovTXT_OperadoraFoneTrabalho.Text = Operadora.Descricao;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    RegraParceiro.parceiro.pessoaFisica = RegraParceiro.parceiro.pessoaFisica ?? new PessoaFisica();

                    RegraParceiro.parceiro.pessoaFisica.IDOperadora = null;
                    RegraParceiro.parceiro.pessoaFisica.DescricaoOperadora = null;

                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Same flow as the work-phone carrier, using its own cache and the IDOperadoraCelular and
        /// DescricaoOperadoraCelular fields.
        /// </summary>
        private async void ovTXT_OperadoraFoneCelular_Click(object sender, EventArgs e)
        {
            try
            {
                if ((listOperadorasCelular ?? new List<CRM.Entidades.entidades.Operadora>()).Count == 0)
                {
                    listOperadorasCelular = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                }

                abreSeletorPopup(GetString(Resource.String.TITLE_OPERADORA),
                listOperadorasCelular,
                (View)sender, (s1, e1) =>
                {
                    var Operadora = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Operadora>(e1.Parent.GetItemAtPosition(e1.Position));

                    RegraParceiro.parceiro.pessoaFisica = RegraParceiro.parceiro.pessoaFisica ?? new PessoaFisica();

                    RegraParceiro.parceiro.pessoaFisica.IDOperadoraCelular = Operadora.IDOperadora;
                    RegraParceiro.parceiro.pessoaFisica.DescricaoOperadoraCelular = Operadora.Descricao;
                    ovTXT_OperadoraFoneCelular.Text = Operadora.Descricao;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    RegraParceiro.parceiro.pessoaFisica = RegraParceiro.parceiro.pessoaFisica ?? new PessoaFisica();

                    RegraParceiro.parceiro.pessoaFisica.IDOperadoraCelular = null;
                    RegraParceiro.parceiro.pessoaFisica.DescricaoOperadoraCelular = null;

                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Company phone carrier: same flow, but it writes to pessoaJuridica, creating it when
        /// missing.
        /// </summary>
        private async void ovTXT_OperadoraTelefone_Click(object sender, EventArgs e)
        {
            try
            {
                if ((listOperadoraTelefoneJuridico ?? new List<CRM.Entidades.entidades.Operadora>()).Count == 0)
                {
                    listOperadoraTelefoneJuridico = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                }

                abreSeletorPopup(GetString(Resource.String.TITLE_OPERADORA),
                listOperadoraTelefoneJuridico,
                (View)sender, (s1, e1) =>
                {
                    var Operadora = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Operadora>(e1.Parent.GetItemAtPosition(e1.Position));

                    RegraParceiro.parceiro.pessoaJuridica = RegraParceiro.parceiro.pessoaJuridica ?? new PessoaJuridica();

                    RegraParceiro.parceiro.pessoaJuridica.IDOperadoraTelefone = Operadora.IDOperadora;
                    RegraParceiro.parceiro.pessoaJuridica.DescOperadoraTelefone = Operadora.Descricao;
                    ovTXT_OperadoraTelefone.Text = Operadora.Descricao;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    RegraParceiro.parceiro.pessoaJuridica = RegraParceiro.parceiro.pessoaJuridica ?? new PessoaJuridica();

                    RegraParceiro.parceiro.pessoaJuridica.IDOperadoraTelefone = null;
                    RegraParceiro.parceiro.pessoaJuridica.DescOperadoraTelefone = null;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Company mobile carrier: same flow, writing IDOperadoraCelular and DescOperadoraCelular
        /// on pessoaJuridica.
        /// </summary>
        private async void ovTXT_OperadoraCelular_Click(object sender, EventArgs e)
        {
            try
            {
                if ((listOperadoraCelularJuridico ?? new List<CRM.Entidades.entidades.Operadora>()).Count == 0)
                {
                    listOperadoraCelularJuridico = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                }

                abreSeletorPopup(GetString(Resource.String.TITLE_OPERADORA),
                listOperadoraCelularJuridico,
                (View)sender, (s1, e1) =>
                {
                    var Operadora = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Operadora>(e1.Parent.GetItemAtPosition(e1.Position));

                    RegraParceiro.parceiro.pessoaJuridica = RegraParceiro.parceiro.pessoaJuridica ?? new PessoaJuridica();

                    RegraParceiro.parceiro.pessoaJuridica.IDOperadoraCelular = Operadora.IDOperadora;
                    RegraParceiro.parceiro.pessoaJuridica.DescOperadoraCelular = Operadora.Descricao;

                    ovTXT_OperadoraCelular.Text = Operadora.Descricao;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    RegraParceiro.parceiro.pessoaJuridica = RegraParceiro.parceiro.pessoaJuridica ?? new PessoaJuridica();

                    RegraParceiro.parceiro.pessoaJuridica.IDOperadoraCelular = null;
                    RegraParceiro.parceiro.pessoaJuridica.DescOperadoraCelular = null;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Opens the language popup. Choosing stores the language id and description on
        /// pessoaFisica. Clearing nulls both but leaves the shown text.
        /// </summary>
        private async void ovTXT_Idioma_Click(object sender, EventArgs e)
        {
            try
            {
                if ((listSeletorIdioma ?? new List<Idioma>()).Count == 0)
                {
                    // Queried only while the cache is null or empty.
                    listSeletorIdioma = await IdiomaRepository.Instance.GetIdiomasAsync();
                }

                abreSeletorPopup(GetString(Resource.String.title_idiomas),
                listSeletorIdioma,
                (View)sender, (s1, e1) =>
                {
                    var _Idioma = ObjectTypeHelper.Cast<Idioma>(e1.Parent.GetItemAtPosition(e1.Position));

                    
                    // Language selection and clearing create pessoaFisica when missing.
                    if (RegraParceiro.parceiro.pessoaFisica == null)
                        RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                    RegraParceiro.parceiro.pessoaFisica.IdIdioma = _Idioma.IdIdioma;
                    RegraParceiro.parceiro.pessoaFisica.Idioma = _Idioma.Descricao;

                    this.ovTXT_Idioma.Text = _Idioma.Descricao;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    if (RegraParceiro.parceiro.pessoaFisica == null)
                        RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();

                    RegraParceiro.parceiro.pessoaFisica.IdIdioma = null;
                    RegraParceiro.parceiro.pessoaFisica.Idioma = null;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Opens the origin popup. The choice is written to the person or company sub-record
        /// according to the stored tipoPessoa, and the description is shown in the field.
        /// </summary>
        private async void ovTXT_Origem_Click(object sender, EventArgs e)
        {
            try
            {
                if ((listSeletorOrigem ?? new List<TipoOrigemClienteOportunidade>()).Count == 0)
                {
                    listSeletorOrigem = await TipoOrigemClienteOportunidadeRepository.Instance.GetTiposOrigemClienteAsync();
                }

                abreSeletorPopup(GetString(Resource.String.title_origem),
                listSeletorOrigem,
                (View)sender, (s1, e1) =>
                {
                    var tipoOrigem = ObjectTypeHelper.Cast<TipoOrigemClienteOportunidade>(e1.Parent.GetItemAtPosition(e1.Position));

                    // Uses the stored type, so for a new record whose type is still unset the
                    // company sub-record receives the origin.
                    if (RegraParceiro.parceiro.tipoPessoa == 1)
                    {
                        if (RegraParceiro.parceiro.pessoaFisica == null)
                        {
                            RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();
                        }

                        RegraParceiro.parceiro.pessoaFisica.IdTipoOrigemClienteOportunidade = tipoOrigem.Idtipoorigemclienteoportunidade;
                        // For a person, the chosen origin's description is written to the origin
                        // text property.
                        RegraParceiro.parceiro.pessoaFisica.TipoOrigemClienteOportunidade = tipoOrigem.Descricao;
                    }
                    else
                    {
                        if (RegraParceiro.parceiro.pessoaJuridica == null)
                        {
                            RegraParceiro.parceiro.pessoaJuridica = new PessoaJuridica();
                        }

                        // For a company only the id is stored. The description appears only in the
                        // field.
                        RegraParceiro.parceiro.pessoaJuridica.IdTipoOrigemClienteOportunidade = tipoOrigem.Idtipoorigemclienteoportunidade;
                    }

                    ovTXT_Origem.Text = tipoOrigem.Descricao;

                }, function: () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    if (RegraParceiro.parceiro.tipoPessoa == 1)
                    {
                        if (RegraParceiro.parceiro.pessoaFisica == null)
                        {
                            RegraParceiro.parceiro.pessoaFisica = new PessoaFisica();
                        }

                        RegraParceiro.parceiro.pessoaFisica.IdTipoOrigemClienteOportunidade = null;
                        // Clearing the origin for a person also clears the origin text, matching
                        // what the select branch writes.
                        RegraParceiro.parceiro.pessoaFisica.TipoOrigemClienteOportunidade = null;
                    }
                    else
                    {
                        if (RegraParceiro.parceiro.pessoaJuridica == null)
                        {
                            RegraParceiro.parceiro.pessoaJuridica = new PessoaJuridica();
                        }

                        RegraParceiro.parceiro.pessoaJuridica.IdTipoOrigemClienteOportunidade = null;

                    }
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Only checking unchecks the other box. Unchecking changes nothing, so both boxes can end
        /// up unchecked.
        /// </summary>
        private void OvCB_Prospect_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                ovCB_ClienteNaoCliente.Checked = false;
            }
        }

        /// <summary>
        /// Mirror of the Prospect handler: checking ClienteNaoCliente unchecks Prospect.
        /// </summary>
        private void OvCB_ClienteNaoCliente_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                ovCB_Prospect.Checked = false;
            }
        }

        /// <summary>
        /// Shows the blocking reason text picked by MotivoBloqueio. Values 0, 1 and 2 each select
        /// one message, and any other value, including null, shows nothing.
        /// </summary>
        private void OvBT_InfoMotivoBloqueioParceiro_Click(object sender, EventArgs e)
        {
            switch (RegraParceiro.parceiro.MotivoBloqueio)
            {
                case 0:
                    Show_Dialog.Alert(Drarator.Commom.TZ.TXT_MOTIVO_DO_BLOQUEIO().ToUpper(), Drarator.Commom.TZ.TXT_BLOQUEIOCADASTRAL().ToUpper(), false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE);
                    break;
                case 1:
                    Show_Dialog.Alert(Drarator.Commom.TZ.TXT_MOTIVO_DO_BLOQUEIO().ToUpper(), Drarator.Commom.TZ.TXT_BLOQUEIOPORINADIMPLENCIA().ToUpper(), false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE);
                    break;
                case 2:
                    Show_Dialog.Alert(Drarator.Commom.TZ.TXT_MOTIVO_DO_BLOQUEIO().ToUpper(), Drarator.Commom.TZ.TXT_BLOQUEIOPORCREDITO().ToUpper(), false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the purchase-behaviour text from the record's segment. It shows the row with its
        /// colour only when the text is not empty and MostrarComportamento allows it for the
        /// current user. Any error just empties the text.
        /// </summary>
        private void PopulaComportamentoCompra()
        {
            try
            {
                // A stored record with id -1 (new) is looked up like any other id. A null result
                // leaves the text null and the row hidden.
                Segmentacao2 segmenta = Segmentacao2DAO.GetPorIDParceiro(RegraParceiro.parceiro.idParceiro);
                if (segmenta != null)
                {
                    ovTXT_ComportamentoCompra.Text = segmenta.Segmento;
                }
                else
                {
                    ovTXT_ComportamentoCompra.Text = null;
                }

                if (ovTXT_ComportamentoCompra.Text != null && ovTXT_ComportamentoCompra.Text != "" && Segmentacao2DAO.MostrarComportamento(Contexto.Instance.IDUsuario))
                {
                    // GetColor repeats the segment lookup to read the colour, and returns white
                    // when it cannot.
                    int[] RGB = GetColor();
                    ovIB_Cor.SetBackgroundColor(Color.Rgb(RGB[0], RGB[1], RGB[2]));
                    ovDIV_ComportamentoCompra.Visibility = ViewStates.Visible;
                    ovTXT_ComportamentoCompra.Visibility = ViewStates.Visible;
                }

            }
            catch (Exception)
            {
                // The row keeps the hidden state that Inicializa set, because visibility is
                // changed only inside the try after a successful check.
                ovTXT_ComportamentoCompra.Text = "";
            }
        }

        /// <summary>
        /// Converts the segment's colour text into red, green and blue values. A missing segment,
        /// text shorter than six characters or invalid hex falls back to white (255, 255, 255).
        /// </summary>
        private int[] GetColor()
        {
            try
            {
                Segmentacao2 cor = Segmentacao2DAO.GetPorIDParceiro(RegraParceiro.parceiro.idParceiro);
                if (cor == null)
                {
                    // Raising here routes a missing segment to the same white fallback as a parse
                    // failure.
                    throw new Exception();
                }
                // Removing "#" lets both "#RRGGBB" and "RRGGBB" parse. The stripped value is
                // written back to the segment object.
                cor.Cor = cor.Cor.Replace("#", "");
                // Each pair is parsed as hex. For example, "1A2B3C" gives R = 0x1A = 26, G = 0x2B
                // = 43 and B = 0x3C = 60.
                int R = Int32.Parse(cor.Cor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int G = Int32.Parse(cor.Cor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int B = Int32.Parse(cor.Cor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                return new int[] { R, G, B };

            }
            catch (Exception)
            {
                return new int[] { 255, 255, 255 };
            }
        }
    }
}
