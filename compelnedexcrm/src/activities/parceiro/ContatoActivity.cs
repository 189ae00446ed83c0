/*
 * Drives the Android screen for creating, editing and deleting one contact of the partner held in
 * RegraParceiro.parceiro. OnCreate marks fields as required from configuration keys, loads the
 * lookup lists and wires the selector popups. When an idContato extra arrives, it loads that
 * contact and fills the form. Each selector writes straight into the shared contato instance and
 * its text box. SalvarOuAtualizar then copies the plain text fields into that same instance and
 * hands it to RegraContato, so values picked in selectors survive until save. The options menu
 * hides save and delete when the partner's bloquearEdicao flag is set.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.arquitetura.repository.graudeinfluencia;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.contracts.contato;
using com.pelnedex.crm.contracts.graudeinfluencia;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.estadocivil;
using com.pelnedex.crm.domain.graudeescolaridade;
using com.pelnedex.crm.domain.graudeinfluencia;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.time;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.repository.idioma;
using com.pelnedex.crm.domain.idioma;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.Entidades.enums;
using com.pelnedex.crm.arquitetura.regras.contato;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using Contato = com.pelnedex.crm.domain.contato.Contato;
using Local = com.pelnedex.crm.domain.local.Local;
using Idioma = com.pelnedex.crm.domain.idioma.Idioma;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ContatoActivity", ConfigurationChanges = MetodosGerais.configChanges)]
    public class ContatoActivity : CRMActivity
    {
        /// <summary>
        /// Passed by ref to abreConfirmacao when delete is chosen, so the confirmation dialog
        /// builder is kept on the activity between calls.
        /// </summary>
        Android.App.AlertDialog.Builder builder;
        /// <summary>
        /// The four operator lists are separate caches, one per operator selector. Each starts null
        /// and is filled the first time its own field is clicked, then reused for the life of the
        /// activity.
        /// </summary>
        List<Operadora> listOperadoras;
        List<Operadora> listOperadorasCelular;
        List<Operadora> listOperadorasTelefone2;
        List<Operadora> listOperadorasCelular2;

        /// <summary>
        /// Repository singletons shared with the rest of the app; only their Instance is used here.
        /// </summary>
        IContatoRepository contatoDAO = ContatoRepository.Instance;
        IGrauInfluenciaRepository grauInfluenciaDAO = GrauInfluenciaRepository.Instance;
        IParceiroRepository parceiroRep = ParceiroRepository.Instance;
        ILocalRepository localRep = LocalRepository.Instance;

        /// <summary>
        /// The one contact record every handler reads and writes. It starts empty, and an idContato
        /// of 0 is what OnCreate and OnCreateOptionsMenu treat as a new contact. When editing,
        /// OnCreate replaces it with the loaded record.
        /// </summary>
        Contato contato = new Contato();

        /// <summary>
        /// The degree of influence currently chosen. SalvarOuAtualizar derives idGrauDeInfluencia
        /// and grauinfluencia_descricao from this field alone, so null here means both are saved as
        /// null.
        /// </summary>
        GrauInfluencia grauInfluencia;
        /// <summary>
        /// Loaded once in OnCreate and used both to preselect the saved degree and as the popup's
        /// item list.
        /// </summary>
        List<GrauInfluencia> listGrauInfluencia = new List<GrauInfluencia>();

        /// <summary>
        /// Locations of the current partner only, filled in OnCreate from
        /// RegraParceiro.parceiro.idParceiro.
        /// </summary>
        List<Local> listLocal = new List<Local>();

        List<GrauEscolaridade> listGrauEscolaridade = new List<GrauEscolaridade>();
        /// <summary>
        /// Language list, cached the same way as the operator lists: loaded on the first click of
        /// the language field.
        /// </summary>
        List<Idioma> listSeletorIdioma;

        ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        /// <summary>
        /// Read once in OnCreate. When true, the phone mask handlers are never attached, so phone
        /// fields keep exactly what the user types.
        /// </summary>
        private bool DesabilitaMaskaraTelefone { get; set; }

        /// <summary>
        /// Every one of these properties calls FindViewById on each access instead of caching the
        /// view. They only return views after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.parent);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.empty);
        private CustomFormEditText ovTXT_Nome => FindViewById<CustomFormEditText>(Resource.Id.TXT_Nome);
        private CustomFormEditText ovTXT_Cargo => FindViewById<CustomFormEditText>(Resource.Id.TXT_Cargo);
        private LinearLayout ovLL_Telefone => FindViewById<LinearLayout>(Resource.Id.row5);
        private TextView ovLBL_Telefone => FindViewById<TextView>(Resource.Id.LBL_Telefone);
        private CustomFormEditText ovTXT_Telefone => FindViewById<CustomFormEditText>(Resource.Id.TXT_Telefone);
        private LinearLayout ovLL_OperadoraTelefone => FindViewById<LinearLayout>(Resource.Id.row5OperadoraTelefone);
        private TextView ovLBL_OperadoraTelefone => FindViewById<TextView>(Resource.Id.LBL_OperadoraTelefone);
        private CustomFormEditText ovTXT_OperadoraTelefone => FindViewById<CustomFormEditText>(Resource.Id.TXT_OperadoraTelefone);
        private LinearLayout ovLL_Telefone2 => FindViewById<LinearLayout>(Resource.Id.row5_1);
        private TextView ovLBL_Telefone2 => FindViewById<TextView>(Resource.Id.LBL_Telefone2);
        private CustomFormEditText ovTXT_Telefone2 => FindViewById<CustomFormEditText>(Resource.Id.TXT_Telefone2);
        private LinearLayout ovLL_OperadoraTelefone2 => FindViewById<LinearLayout>(Resource.Id.row5OperadoraTelefone2);
        private TextView ovLBL_OperadoraTelefone2 => FindViewById<TextView>(Resource.Id.LBL_OperadoraTelefone2);
        private CustomFormEditText ovTXT_OperadoraTelefone2 => FindViewById<CustomFormEditText>(Resource.Id.TXT_OperadoraTelefone2);
        private LinearLayout ovLL_Celular => FindViewById<LinearLayout>(Resource.Id.row1);
        private TextView ovLBL_Celular => FindViewById<TextView>(Resource.Id.LBL_Celular);
        private CustomFormEditText ovTXT_Celular => FindViewById<CustomFormEditText>(Resource.Id.TXT_Celular);
        private LinearLayout ovLL_OperadoraCelular => FindViewById<LinearLayout>(Resource.Id.row1OperadoraCelular);
        private TextView ovLBL_OperadoraCelular => FindViewById<TextView>(Resource.Id.LBL_OperadoraCelular);
        private CustomFormEditText ovTXT_OperadoraCelular => FindViewById<CustomFormEditText>(Resource.Id.TXT_OperadoraCelular);
        private LinearLayout ovLL_Celular2 => FindViewById<LinearLayout>(Resource.Id.row1_1);
        private TextView ovLBL_Celular2 => FindViewById<TextView>(Resource.Id.LBL_Celular2);
        private CustomFormEditText ovTXT_Celular2 => FindViewById<CustomFormEditText>(Resource.Id.TXT_Celular2);
        private LinearLayout ovLL_OperadoraCelular2 => FindViewById<LinearLayout>(Resource.Id.row1OperadoraCelular2);
        private TextView ovLBL_OperadoraCelular2 => FindViewById<TextView>(Resource.Id.LBL_OperadoraCelular2);
        private CustomFormEditText ovTXT_OperadoraCelular2 => FindViewById<CustomFormEditText>(Resource.Id.TXT_OperadoraCelular2);
        private CustomFormEditText ovTXT_Email => FindViewById<CustomFormEditText>(Resource.Id.TXT_Email);
        private LinearLayout ovLL_Email2 => FindViewById<LinearLayout>(Resource.Id.row4_1);
        private TextView ovLBL_Email2 => FindViewById<TextView>(Resource.Id.LBL_Email2);
        private CustomFormEditText ovTXT_Email2 => FindViewById<CustomFormEditText>(Resource.Id.TXT_Email2);
        private CustomFormEditText ovTXT_GrauInfluencia => FindViewById<CustomFormEditText>(Resource.Id.TXT_GrauInfluencia);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.TXT_Observacao);
        private CustomFormEditText ovTXT_Hobby => FindViewById<CustomFormEditText>(Resource.Id.TXT_Hobby);
        private CustomFormEditText ovTXT_Time => FindViewById<CustomFormEditText>(Resource.Id.TXT_Time);
        private CustomFormEditText ovTXT_EstadoCivil => FindViewById<CustomFormEditText>(Resource.Id.TXT_EstadoCivil);
        private CustomFormEditText ovTXT_Cpf => FindViewById<CustomFormEditText>(Resource.Id.TXT_Cpf);
        private CustomFormEditText ovTXT_Local => FindViewById<CustomFormEditText>(Resource.Id.TXT_Local);
        private CustomFormEditText ovTXT_DataNascimento => FindViewById<CustomFormEditText>(Resource.Id.TXT_DataNascimento);
        private CustomFormEditText ovTXT_GrauEscolaridade => FindViewById<CustomFormEditText>(Resource.Id.TXT_GrauEscolaridade);
        private ImageButton ovBTN_Telefone => FindViewById<ImageButton>(Resource.Id.BTN_Telefone);
        private ImageButton ovBTN_Telefone2 => FindViewById<ImageButton>(Resource.Id.BTN_Telefone2);
        private ImageButton ovBTN_Celular => FindViewById<ImageButton>(Resource.Id.BTN_Celular);
        private ImageButton ovBTN_Celular2 => FindViewById<ImageButton>(Resource.Id.BTN_Celular2);
        private ImageButton ovBTN_Email => FindViewById<ImageButton>(Resource.Id.BTN_Email);
        private ImageButton ovBTN_Email2 => FindViewById<ImageButton>(Resource.Id.BTN_Email2);
        private CustomFormEditText ovTXT_Idioma => FindViewById<CustomFormEditText>(Resource.Id.TXT_Idioma);
        private TextView ovLBL_GrauInfluencia => FindViewById<TextView>(Resource.Id.LBL_GrauInfluencia);

        public ContatoActivity() : base(2131560503, "", false, false) { }

        /// <summary>
        /// Builds the form in a fixed order: required flags, then FormElements, then lookups and
        /// handlers, then the contact's data, and finally field visibility and validation setup.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, setup stops before the layout is even set, so
            // none of the views or handlers below exist.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.contato);

            // Required flags are set on each field before FormElements is gathered and before
            // fv.PrepareValidation runs at the end. A field's flag changed after those calls would
            // not be reflected in them.
            VerificaObrigatoriedadeCampoContato("CONTATO_CPF", ovTXT_Cpf);
            VerificaObrigatoriedadeCampoContato("CONTATO_LOCAL", ovTXT_Local);
            VerificaObrigatoriedadeCampoContato("CONTATO_GRAUINFLUENCIA", ovTXT_GrauInfluencia);
            VerificaObrigatoriedadeCampoContato("CONTATO_TELEFONE", ovTXT_Telefone);
            VerificaObrigatoriedadeCampoContato("CONTATO_OPERADORATELEFONE", ovTXT_OperadoraTelefone);
            VerificaObrigatoriedadeCampoContato("CONTATO_ESTADOCIVIL", ovTXT_EstadoCivil);
            VerificaObrigatoriedadeCampoContato("CONTATO_TIME", ovTXT_Time);
            VerificaObrigatoriedadeCampoContato("CONTATO_HOBBY", ovTXT_Hobby);
            VerificaObrigatoriedadeCampoContato("CONTATO_TELEFONEALTERNATIVO", ovTXT_Telefone2);
            VerificaObrigatoriedadeCampoContato("CONTATO_OPERADORATELEFONEALTERNATIVO", ovTXT_OperadoraTelefone2);
            VerificaObrigatoriedadeCampoContato("CONTATO_EMAIL", ovTXT_Email);
            VerificaObrigatoriedadeCampoContato("CONTATO_EMAILALTERNATIVO", ovTXT_Email2);
            VerificaObrigatoriedadeCampoContato("CONTATO_CARGO", ovTXT_Cargo);
            VerificaObrigatoriedadeCampoContato("CONTATO_CELULAR", ovTXT_Celular);
            VerificaObrigatoriedadeCampoContato("CONTATO_OPERADORACELULAR", ovTXT_OperadoraCelular);
            VerificaObrigatoriedadeCampoContato("CONTATO_DATANASCIMENTO", ovTXT_DataNascimento);
            VerificaObrigatoriedadeCampoContato("CONTATO_GRAUESCOLARIDADE", ovTXT_GrauEscolaridade);
            VerificaObrigatoriedadeCampoContato("CONTATO_OBSERVACAO", ovTXT_Observacao);
            VerificaObrigatoriedadeCampoContato("CONTATO_CELULARALTERNATIVO", ovTXT_Celular2);
            VerificaObrigatoriedadeCampoContato("CONTATO_OPERADORACELULARALTERNATIVO", ovTXT_OperadoraCelular2);
            VerificaObrigatoriedadeCampoContato("CONTATO_IDIOMA", ovTXT_Idioma);

            // FormElements is later handed to fv.PrepareValidation at the end of OnCreate and to
            // fv.Validate in SalvarOuAtualizar.
            FormElements = el.ItensMenu(ovParent);

            DesabilitaMaskaraTelefone = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESABILITAR_MASCARA_TELEFONE);

            // These three lookups run synchronously on the calling thread. The operator, language,
            // team and marital-status lists are fetched only when their field is clicked.
            listGrauInfluencia = grauInfluenciaDAO.findGrausInfluencia();
            listLocal = localRep.GetLocaisPorParceiro(RegraParceiro.parceiro.idParceiro);
            listGrauEscolaridade = SeletorRepository.Instance.GrausEscolaridade();

            ovTXT_GrauInfluencia.Click += ovTXT_GrauInfluencia_Click;
            // The same mask handler serves all four phone fields; it reads the field to mask from
            // sender.
            if (false == DesabilitaMaskaraTelefone)
            {
                ovTXT_Telefone.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                ovTXT_Telefone2.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                ovTXT_Celular.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
                ovTXT_Celular2.AfterTextChanged += ovTXT_Fone_AfterTextChanged;
            }
            ovTXT_OperadoraTelefone.Click += ovTXT_OperadoraTelefone_Click;
            ovTXT_OperadoraTelefone2.Click += ovTXT_OperadoraTelefone2_Click;
            ovTXT_OperadoraCelular.Click += ovTXT_OperadoraCelular_Click;
            ovTXT_OperadoraCelular2.Click += ovTXT_OperadoraCelular2_Click;
            ovTXT_Time.Click += ovTXT_Time_Click;
            ovTXT_EstadoCivil.Click += ovTXT_EstadoCivil_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;
            ovTXT_GrauEscolaridade.Click += ovTXT_GrauEscolaridade_Click;
            ovTXT_Idioma.Click += ovTXT_Idioma_Click;

            // The id arrives as a string extra. Convert.ToInt64 throws FormatException for text
            // that is not a whole number, while a missing or empty extra leaves the id at 0 (new
            // contact).
            if (false == string.IsNullOrEmpty(Intent.GetStringExtra("idContato")))
            {
                contato.idContato = Convert.ToInt64(Intent.GetStringExtra("idContato"));
            }

            // Puts the CPF field into its initial state with an empty value, so a new contact gets
            // the same formatting as an edited one. The editing branch below calls setCPF again
            // with the stored value.
            setCPF(ovTXT_Cpf, "");

            this.FindViewById<TextView>(Resource.Id.LBL_CPF).Text = MobileContext.Instance.getNomenclaturaCPF();

            ovLBL_GrauInfluencia.Text = MobileContext.Instance.getNomenclaturaGrauDeInfluencia();


            if (contato.idContato != 0)
            {
                // FindContato returns a tuple: Item1 is the contact, Item2 tells success, and
                // Item3 is a message. The message is shown before the success check. On failure
                // the method returns here, so the button listeners, field adjustments and
                // PrepareValidation below are not run.
                var result = RegraContato.FindContato(contato.idContato);
                DCUtils.MostraMensagem(string.Empty, result.Item3);
                if (!result.Item2)
                    return;
                contato = result.Item1;
                // Restores the selection object from the saved id. Without it, SalvarOuAtualizar
                // would write a null idGrauDeInfluencia for any contact whose influence selector
                // was not reopened.
                grauInfluencia = listGrauInfluencia.Where(s => s.idGrauInfluencia == contato.idGrauDeInfluencia).FirstOrDefault();

                ovTXT_Nome.Text = contato.nome;

                setCPF(ovTXT_Cpf, contato.cpf);
                // Looks the description up in the partner's location list. An id not in the list
                // gives null from FirstOrDefault and leaves the field blank; the same holds for
                // education level below.
                ovTXT_Local.Text = listLocal.Where(s => s.idLocal == contato.idLocal).Select(s => s.descricao).FirstOrDefault();
                // A null birth date shows as an empty field. Otherwise the culture's short date
                // format is used, which SalvarOuAtualizar reads back with ParseDateTime.
                ovTXT_DataNascimento.Text = contato.datanascimento != null ? ((DateTime)contato.datanascimento).ToShortDateString() : "";
                ovTXT_GrauEscolaridade.Text = listGrauEscolaridade.Where(s => s.idGrauEscolaridade == contato.idGrauDeEscolaridade).Select(s => s.Descricao).FirstOrDefault();
                ovTXT_Cargo.Text = contato.cargo;
                ovTXT_Telefone.Text = contato.telefone;
                ovTXT_Telefone2.Text = contato.telefone2;
                ovTXT_Celular.Text = contato.celular;
                ovTXT_Celular2.Text = contato.celular2;
                ovTXT_Email.Text = contato.email;
                ovTXT_Email2.Text = contato.email2;
                ovTXT_OperadoraTelefone.Text = contato.DescricaoOperadora;
                ovTXT_OperadoraTelefone2.Text = contato.DescricaoOperadoraTelefone2;
                ovTXT_OperadoraCelular.Text = contato.DescricaoOperadoraCelular;
                ovTXT_OperadoraCelular2.Text = contato.DescricaoOperadoraCelular2;
                ovTXT_Hobby.Text = contato.hobby;
                ovTXT_Time.Text = contato.timefutebol;
                ovTXT_EstadoCivil.Text = contato.estadoCivil;
                ovTXT_Idioma.Text = contato.Idioma;

                // The name stored on the contact wins. The description from the lookup list is
                // used only when the contact carries no name, and if neither exists the field
                // keeps its layout text.
                if (contato.nomeGrauInfluencia != null)
                {
                    ovTXT_GrauInfluencia.Text = contato.nomeGrauInfluencia;
                }
                else if (grauInfluencia != null)
                {
                    ovTXT_GrauInfluencia.Text = grauInfluencia.descricao;
                }

                ovTXT_Observacao.Text = contato.observacao;
            }

            // Each button gets a listener bound to its own text field, so a call or e-mail uses
            // whatever the field holds when the button is pressed, not the value loaded here.
            ovBTN_Telefone.SetOnClickListener(new IntentClickListener(this,TipoIntent.TELEFONE,ovTXT_Telefone));
            ovBTN_Telefone2.SetOnClickListener(new IntentClickListener(this, TipoIntent.TELEFONE, ovTXT_Telefone2));
            ovBTN_Celular.SetOnClickListener(new IntentClickListener(this, TipoIntent.TELEFONE, ovTXT_Celular));
            ovBTN_Celular2.SetOnClickListener(new IntentClickListener(this, TipoIntent.TELEFONE, ovTXT_Celular2));
            ovBTN_Email.SetOnClickListener(new IntentClickListener(this, TipoIntent.EMAIL, ovTXT_Email));
            ovBTN_Email2.SetOnClickListener(new IntentClickListener(this, TipoIntent.EMAIL, ovTXT_Email2));

            // Runs after the fields are filled, so visibility and label changes apply to the
            // loaded contact as well.
            AjustaCamposContatoDeAcordoComConfigDeParceiro();

            // Runs last, after the required flags and the field contents are in place, and passes
            // the partner's bloquearEdicao flag along with the elements.
            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
        }

        /// <summary>
        /// Each call passes a label, its field and its row layout, plus a nomenclature key and a
        /// display key for ParceiroActivity.AjustaCampo. The operator rows pass an empty
        /// nomenclature key and only a display key. The alternative e-mail row also passes its
        /// action button.
        /// </summary>
        private void AjustaCamposContatoDeAcordoComConfigDeParceiro()
        {
            ParceiroActivity.AjustaCampo(ovLBL_Telefone, ovTXT_Telefone, ovLL_Telefone, "CONTATO_CVC_NOMENCLATURA_TELEFONE", "CONTATO_CVC_EXIBICAO_TELEFONE");
            ParceiroActivity.AjustaCampo(ovLBL_OperadoraTelefone, ovTXT_OperadoraTelefone, ovLL_OperadoraTelefone, "", "CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE");
            ParceiroActivity.AjustaCampo(ovLBL_Telefone2, ovTXT_Telefone2, ovLL_Telefone2, "CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT", "CONTATO_CVC_EXIBICAO_TELEFONE_ALT");
            ParceiroActivity.AjustaCampo(ovLBL_OperadoraTelefone2, ovTXT_OperadoraTelefone2, ovLL_OperadoraTelefone2, "", "CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT");
            ParceiroActivity.AjustaCampo(ovLBL_Celular, ovTXT_Celular, ovLL_Celular, "CONTATO_CVC_NOMENCLATURA_CELULAR", "CONTATO_CVC_EXIBICAO_CELULAR");
            ParceiroActivity.AjustaCampo(ovLBL_OperadoraCelular, ovTXT_OperadoraCelular, ovLL_OperadoraCelular, "", "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR");
            ParceiroActivity.AjustaCampo(ovLBL_Celular2, ovTXT_Celular2, ovLL_Celular2, "CONTATO_CVC_NOMENCLATURA_CELULAR_ALT", "CONTATO_CVC_EXIBICAO_CELULAR_ALT");
            ParceiroActivity.AjustaCampo(ovLBL_OperadoraCelular2, ovTXT_OperadoraCelular2, ovLL_OperadoraCelular2, "", "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT");
            ParceiroActivity.AjustaCampo(ovLBL_OperadoraCelular, ovTXT_OperadoraCelular, ovLL_OperadoraCelular, "", "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR");
            ParceiroActivity.AjustaCampo(ovLBL_Email2, ovTXT_Email2, ovLL_Email2, "CONTATO_CVC_NOMENCLATURA_EMAIL_ALT", "CONTATO_CVC_EXIBICAO_EMAIL_ALT", ovBTN_Email2);
        }

        /// <summary>
        /// Creates a new MascaraUtils on every text change and applies the phone mask to whichever
        /// field raised the event.
        /// </summary>
        private void ovTXT_Fone_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            new MascaraUtils().MascaraTelefone((EditText)sender);
        }

        /// <summary>
        /// Opens the influence selector anchored on the tapped field. Picking an item updates the
        /// grauInfluencia field, the contact's id and name, and the field text together.
        /// </summary>
        private void ovTXT_GrauInfluencia_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup(Resource.Layout.grauinfluenciaitem, listGrauInfluencia, (View)sender,
            (s1, e1) =>
            {
                var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                grauInfluencia = ObjectTypeHelper.Cast<GrauInfluencia>(selectedobj);

                contato.nomeGrauInfluencia = grauInfluencia.descricao;
                contato.idGrauDeInfluencia = grauInfluencia.idGrauInfluencia;

                (sender as EditText).Text = grauInfluencia.descricao;
            },
            () => DBNull.Value,
            null,
            (s1, e1) =>
            {
                grauInfluencia = null;
            }
            );
        }

        /// <summary>
        /// Menu
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false here keeps the menu from being shown while the activity is closing.
            if (FechandoActivity())
            {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.EditarMenu, menu);
            // Delete visibility is only decided for an existing contact; for a new one (id 0) the
            // item keeps whatever visibility the EditarMenu resource gives it.
            if (contato.idContato != 0)
            {
                menu.FindItem(Resource.Id.action_excluir).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            }
            // Save is hidden whenever the partner is locked for editing, for new and existing
            // contacts alike.
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Determina ação para botões do menu.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Delete goes through a confirmation dialog. On confirmation, RegraContato.Excluir
                // returns a tuple whose Item2 is the message shown. The activity then sets
                // Result.Ok and finishes, whatever that result was. Cancelling does nothing.
                case Resource.Id.action_excluir:
                    this.abreConfirmacao(ref builder, Resource.Drawable.alert, Resource.String.cpvc_tela_android_confirma_exclusao,
                    (s1, e1) =>
                    {
                        var result = RegraContato.Excluir(contato.idContato);
                        DCUtils.MostraMensagem(string.Empty, result.Item2);
                        SetResult(Result.Ok);
                        Finish();
                        return;
                    }, (s1, e1) => { return; });
                    break;
                // The screen closes with Result.Ok only when SalvarOuAtualizar returns true. On
                // false it stays open with the validation or error message already shown.
                case Resource.Id.action_salvar:
                    if (SalvarOuAtualizar()) { SetResult(Result.Ok); Finish(); }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns true only when validation passes, the birth date is not in the future and
        /// RegraContato.SalvarOuAtualizar reports success. Selector-only values are not read back
        /// from the text boxes here: location, education, marital status, operators and language
        /// keep whatever the selectors or the loaded contact put into contato.
        /// </summary>
        public Boolean SalvarOuAtualizar()
        {
            // Validation runs before any field is copied, so a failed validation leaves contato as
            // it was.
            if (!fv.Validate(FormElements))
            {
                return false;
            }

            contato.nome = ovTXT_Nome.Text;
            contato.cargo = ovTXT_Cargo.Text;
            contato.cpf = getCPF(ovTXT_Cpf);
            contato.datanascimento = ovTXT_DataNascimento.Text.ParseDateTime();
            contato.telefone = ovTXT_Telefone.Text;
            contato.telefone2 = ovTXT_Telefone2.Text;
            contato.celular = ovTXT_Celular.Text;
            contato.celular2 = ovTXT_Celular2.Text;
            contato.email = ovTXT_Email.Text;
            contato.email2 = ovTXT_Email2.Text;
            contato.hobby = ovTXT_Hobby.Text;
            // The team is taken from the field text, so this overrides whatever the team selector
            // or its clear callback stored in contato.timefutebol.
            contato.timefutebol = ovTXT_Time.Text;
            // Both values come from the grauInfluencia field, not from the contact. A cleared
            // selection saves null id and null description.
            contato.idGrauDeInfluencia = grauInfluencia?.idGrauInfluencia;
            contato.grauinfluencia_descricao = grauInfluencia == null ? null : grauInfluencia.descricao;
            contato.idParceiro = RegraParceiro.parceiro.idParceiro;
            contato.observacao = ovTXT_Observacao.Text;

            // A default location is applied only when the partner has one and the contact has
            // none. For example, a partner default of 7 and a contact location of null gives 7,
            // while a contact already at 3 stays at 3.
            if ((RegraParceiro.parceiro.idLocalPadrao != null) && (contato.idLocal == null))
            {
                contato.idLocal = (long)RegraParceiro.parceiro.idLocalPadrao;
            }

            // Compares against the date part of DataHoraAtual, so a birth date of today passes and
            // tomorrow is rejected. A null birth date also passes, because a lifted comparison
            // with null is false. The fields copied above stay on contato even when this check
            // returns false.
            if (contato.datanascimento > CRM.DAO.Contexto.Instance.DataHoraAtual.Date)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.cpvc_tela_android_contato_data_nascimento_invalida));
                return false;
            }

            // The rule returns a tuple: Item1 is the success flag returned to the caller, and
            // Item2 is the message shown either way.
            var result = RegraContato.SalvarOuAtualizar(contato);
            DCUtils.MostraMensagem(string.Empty, result.Item2);
            return result.Item1;
        }


        /// <summary>
        /// The operator list for the landline is loaded on the first click and cached in
        /// listOperadoras. If the load returns an empty list, the next click loads it again, since
        /// only a count of 0 triggers the fetch.
        /// </summary>
        private async void ovTXT_OperadoraTelefone_Click(object sender, EventArgs e)
        {
            // The handler is async void, so this catch is what keeps a failed load or popup from
            // escaping the event. The error is shown to the user and also passed to
            // DCUtils.EnviaInsights.
            try
            {
                listOperadoras = listOperadoras ?? new List<Operadora>();
                if (listOperadoras.Count == 0)
                    listOperadoras = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                this.abreSeletorPopup(Resource.Layout.general_spinneritem, listOperadoras, (View)sender,
                       (s1, e1) =>
                       {
                           var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                           var operadora = ObjectTypeHelper.Cast<Operadora>(selectedobj);
                           // The id and the description are both stored on contato. The
                           // description is what OnCreate shows when the contact is reopened.
                           contato.IDOperadora = operadora.IDOperadora;
                           contato.DescricaoOperadora = operadora.Descricao;
                           ovTXT_OperadoraTelefone.Text = operadora.Descricao;
                       },
                       () => DBNull.Value,
                       null,
                       (s1, e1) =>
                       {
                           // Clearing nulls both the id and the description on contato; the text
                           // box is not touched by this callback.
                           contato.IDOperadora = null;
                           contato.DescricaoOperadora = null;
                       }
                       );
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Same flow as the landline operator, but with its own cache, listOperadorasCelular, and
        /// writing to the contact's mobile operator id and description.
        /// </summary>
        private async void ovTXT_OperadoraCelular_Click(object sender, EventArgs e)
        {
            try
            {
                listOperadorasCelular = listOperadorasCelular ?? new List<Operadora>();
                if (listOperadorasCelular.Count == 0)
                    listOperadorasCelular = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                this.abreSeletorPopup(Resource.Layout.general_spinneritem, listOperadorasCelular, (View)sender,
                    (s1, e1) =>
                    {
                        var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                        var operadora = ObjectTypeHelper.Cast<Operadora>(selectedobj);
                        contato.IDOperadoraCelular = operadora.IDOperadora;
                        contato.DescricaoOperadoraCelular = operadora.Descricao;
                        ovTXT_OperadoraCelular.Text = operadora.Descricao;
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        contato.IDOperadoraCelular = null;
                        contato.DescricaoOperadoraCelular = null;

                    }
                    );
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Same flow for the alternative landline, using listOperadorasTelefone2 and the contact's
        /// Telefone2 operator fields.
        /// </summary>
        private async void ovTXT_OperadoraTelefone2_Click(object sender, EventArgs e)
        {
            try
            {
                listOperadorasTelefone2 = listOperadorasTelefone2 ?? new List<Operadora>();
                if (listOperadorasTelefone2.Count == 0)
                    listOperadorasTelefone2 = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                this.abreSeletorPopup(Resource.Layout.general_spinneritem, listOperadorasTelefone2, (View)sender,
                       (s1, e1) =>
                       {
                           var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                           var operadora = ObjectTypeHelper.Cast<Operadora>(selectedobj);
                           contato.IDOperadoraTelefone2 = operadora.IDOperadora;
                           contato.DescricaoOperadoraTelefone2 = operadora.Descricao;
                           ovTXT_OperadoraTelefone2.Text = operadora.Descricao;
                       },
                       () => DBNull.Value,
                       null,
                       (s1, e1) =>
                       {
                           contato.IDOperadoraTelefone2 = null;
                           contato.DescricaoOperadoraTelefone2 = null;
                       }
                       );
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Same flow for the alternative mobile, using listOperadorasCelular2 and the contact's
        /// Celular2 operator fields.
        /// </summary>
        private async void ovTXT_OperadoraCelular2_Click(object sender, EventArgs e)
        {
            try
            {
                listOperadorasCelular2 = listOperadorasCelular2 ?? new List<Operadora>();
                if (listOperadorasCelular2.Count == 0)
                    listOperadorasCelular2 = await new OperadoraBO().GetOperadorasPorDescricaoAsync();
                this.abreSeletorPopup(Resource.Layout.general_spinneritem, listOperadorasCelular2, (View)sender,
                       (s1, e1) =>
                       {
                           var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                           var operadora = ObjectTypeHelper.Cast<Operadora>(selectedobj);
                           contato.IDOperadoraCelular2 = operadora.IDOperadora;
                           contato.DescricaoOperadoraCelular2 = operadora.Descricao;
                           ovTXT_OperadoraCelular2.Text = operadora.Descricao;
                       },
                       () => DBNull.Value,
                       null,
                       (s1, e1) =>
                       {
                           contato.IDOperadoraCelular2 = null;
                           contato.DescricaoOperadoraCelular2 = null;
                       }
                       );
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }



        /// <summary>
        /// The team list is fetched through DroidUtils.ExecuteTask on every click, with no cache
        /// and no try/catch around the await.
        /// </summary>
        private async void ovTXT_Time_Click(object sender, EventArgs e)
        {
            var listTime = await DroidUtils.ExecuteTask(() => { return parceiroRep.findTimes(); });
            this.abreSeletorPopup(Resource.Layout.grauinfluenciaitem, listTime, (View)sender,
                    (s1, e1) =>
                    {
                        var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                        var time = ObjectTypeHelper.Cast<Time>(selectedobj);
                        contato.timefutebol = time.nomeTime;
                        ovTXT_Time.Text = time.nomeTime;
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        // Clearing stores an empty string, not null, although SalvarOuAtualizar
                        // replaces it with the field text anyway.
                        contato.timefutebol = "";
                    }
                    );
        }

        /// <summary>
        /// Marital statuses are fetched on every click like teams. A pick stores both the id and
        /// the description on contato.
        /// </summary>
        private async void ovTXT_EstadoCivil_Click(object sender, EventArgs e)
        {
            var listEstadoCivil = await DroidUtils.ExecuteTask(() => { return parceiroRep.findEstadoCivil(); });
            this.abreSeletorPopup(Resource.Layout.general_spinneritem, listEstadoCivil, (View)sender,
                    (s1, e1) =>
                    {
                        var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                        var estadoCivil = ObjectTypeHelper.Cast<EstadoCivil>(selectedobj);
                        contato.idEstadoCivil = estadoCivil.idEstadoCivil;
                        contato.estadoCivil = estadoCivil.descricao;

                        ovTXT_EstadoCivil.Text = estadoCivil.descricao;
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        // Clearing nulls only idEstadoCivil; the description in
                        // contato.estadoCivil is left as it was.
                        contato.idEstadoCivil = null;
                    }
                    );
        }

        /// <summary>
        /// Uses the partner's location list loaded in OnCreate, so no fetch happens here. The
        /// chosen id is kept on contato and is not read back from the text at save.
        /// </summary>
        private void ovTXT_Local_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup(Resource.Layout.localitem, listLocal, (View)sender,
                    (s1, e1) =>
                    {
                        var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                        var local = ObjectTypeHelper.Cast<Local>(selectedobj);

                        contato.idLocal = local.idLocal;
                        ovTXT_Local.Text = local.descLocal;
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        contato.idLocal = null;
                    }
                    );
        }

        /// <summary>
        /// Uses the education list loaded in OnCreate. The id stored here is what the save sends,
        /// since the field text is not copied back.
        /// </summary>
        private void ovTXT_GrauEscolaridade_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup(Resource.Layout.graudeescolaridadeitem, listGrauEscolaridade, (View)sender,
                    (s1, e1) =>
                    {
                        var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                        var graudeescolaridade = ObjectTypeHelper.Cast<GrauEscolaridade>(selectedobj);

                        contato.idGrauDeEscolaridade = graudeescolaridade.idGrauEscolaridade;
                        ovTXT_GrauEscolaridade.Text = graudeescolaridade.Descricao;
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        contato.idGrauDeEscolaridade = null;
                    }
                    );
        }

        /// <summary>
        /// Languages are cached in listSeletorIdioma and loaded through IdiomaRepository on the
        /// first click, or again while the list is still empty.
        /// </summary>
        private async void ovTXT_Idioma_Click(object sender, EventArgs e)
        {
            try
            {
                listSeletorIdioma = listSeletorIdioma ?? new List<Idioma>();
                if (listSeletorIdioma.Count == 0)
                    listSeletorIdioma = await IdiomaRepository.Instance.GetIdiomasAsync();

                this.abreSeletorPopup(Resource.Layout.general_spinneritem, listSeletorIdioma, (View)sender,
                       (s1, e1) =>
                       {
                           var selectedobj = e1.Parent.GetItemAtPosition(e1.Position);
                           var idioma = ObjectTypeHelper.Cast<Idioma>(selectedobj);
                           contato.IdIdioma = idioma.IdIdioma;
                           contato.Idioma = idioma.Descricao;
                           contato.Idioma = idioma.Descricao;
                           contato.IdIdioma = idioma.IdIdioma;
                           ovTXT_Idioma.Text = idioma.Descricao;
                       },
                       () => DBNull.Value,
                       null,
                       (s1, e1) =>
                       {
                           // Clearing nulls both the language id and its description on contato.
                           contato.IdIdioma = null;
                           contato.Idioma = null;
                       }
                    );
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Marks a field as required only when the configuration entry for the key exists and its
        /// valor is exactly "1". A missing entry, "0" or any other text leaves the field optional.
        /// For example, CONTATO_CPF set to "1" makes the CPF field required.
        /// </summary>
        private void VerificaObrigatoriedadeCampoContato(string chave, CustomFormEditText Campo)
        {
            var item = configuracaoDAO.GetConfiguracao(chave);
            Campo.attr_isRequired = (item?.valor == "1") ? true : false;
        }

    }
}
