/*
 * Drives an Android screen that walks a user through a post-sale questionnaire one question at a
 * time and stores the answers through the repository classes. OnCreate reads the ids passed in the
 * Intent and calls PreencheQuestoes, which loads the question rows and draws the first one through
 * HabilitaTipoQuestionario. That method picks the input panel for the question's type code and
 * refills it from any answer already stored. The menu's next and previous actions first call
 * SalvarQuestao, which finds or creates the applied-questionnaire header (optionally creating a
 * visit through GerarAtendimento) and writes the answer rows; only a successful save moves
 * listIndex. After the last question Proximo may open the signature screen, links the visit to the
 * schedule entry and closes, while the current question, its options, listIndex and the header
 * stay in fields shared across these calls and some visit data goes into the static
 * RegraAtendimento.atendimento state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO;
using CRM.Entidades;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.itemquestionarioposvenda;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.itemquestionarioposvendaaplicado;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.opcaoitemquestionarioposvenda;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.opcaoitemquestionarioposvendaaplicado;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.questionarioposvenda;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.questionarioposvendaaplicado;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvenda;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvendaaplicado;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvenda;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvendaaplicado;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvenda;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvendaaplicado;


using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.assinaturaatendimento;

namespace com.pelnedex.crm.activities.questionarioposvenda
{
    [global::Android.App.ActivityAttribute(Label = "QuestionarioPosVendaActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class QuestionarioPosVendaActivity : CRMActivity, global::Android.Widget.AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Id of the questionnaire, parsed from the "idQuestionarioPosVenda" extra.
        /// PreencheQuestoes reads its Value, so the screen needs this extra to open.
        /// </summary>
        private long? IDQuestionarioPosVenda;

        private long? IDParceiro;

        /// <summary>
        /// Visit id from the Intent. GerarAtendimento replaces it when it creates a visit, and
        /// answer lookups pass -1 instead when it is null.
        /// </summary>
        private long? IDAtendimento;

        private long? IDLocal;

        /// <summary>
        /// Position of the current question in listQuestionarioPosVenda. It stays null until
        /// HabilitaTipoQuestionario sets it to 0, and the code after that reads listIndex.Value, so
        /// those reads rely on that first draw having run.
        /// </summary>
        private int? listIndex;

        /// <summary>
        /// Schedule entry id. At the end of the questionnaire the visit is linked to it, but only
        /// when both ids are set.
        /// </summary>
        private long? IDAgenda;

        /// <summary>
        /// Type code of the question on screen, copied in HabilitaTipoQuestionario and read by
        /// ValidaCampos. Going by the panel each case shows, 0 is a pick-list, 1 multiple options,
        /// 2 yes/no, 3 a number and 4 free text.
        /// </summary>
        private decimal? tipoQuestao;

        private long? IDItemQuestionarioPosVenda;

        /// <summary>
        /// Becomes true once a save passes validation. From then on OnBackPressed no longer leaves
        /// the screen.
        /// </summary>
        private bool questionarioIniciado;

        /// <summary>
        /// Adapter for the multiple-choice list. It is rebuilt for each type 1 question from the
        /// option objects, so ticks made in the list land on those same objects.
        /// </summary>
        private global::com.pelnedex.crm.adapters.questionarioposvenda.OpcaoItemQuestionarioPosVendaAdapter adapterLV;

        /// <summary>
        /// Each view property calls FindViewById on every access rather than caching the view, so
        /// it only returns a view after SetContentView has run in OnCreate.
        /// </summary>
        private TextView ovTXT_Questionario
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_Questionario); }
        }

        private TextView ovTV_Propriedade
        {
            get { return FindViewById<TextView>(Resource.Id.ovTV_Propriedade); }
        }

        private EditText ovTXT_Propriedade
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_Propriedade); }
        }

        private TextView ovTV_Local
        {
            get { return FindViewById<TextView>(Resource.Id.ovTV_Local); }
        }

        private EditText ovTXT_Local
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_Local); }
        }

        private EditText ovTXT_Observacao
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_Observacao); }
        }

        private TextView ovTV_ItemQuestionarioAplicado
        {
            get { return FindViewById<TextView>(Resource.Id.ovTV_ItemQuestionarioAplicado); }
        }

        private LinearLayout ovLL_ItemQuestionario
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_ItemQuestionario); }
        }

        private TableRow ovTR_Local
        {
            get { return FindViewById<TableRow>(Resource.Id.ovTR_Local); }
        }

        private TableRow ovTR_Propriedade
        {
            get { return FindViewById<TableRow>(Resource.Id.ovTR_Propriedade); }
        }

        private TextView ovTXT_NumeroQuestoes
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_NumeroQuestoes); }
        }

        private LinearLayout ovLL_CheckBoxSimNao
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_CheckBoxSimNao); }
        }

        private RadioButton ovRB_Sim
        {
            get { return FindViewById<RadioButton>(Resource.Id.ovRB_Sim); }
        }

        private RadioButton ovRB_Nao
        {
            get { return FindViewById<RadioButton>(Resource.Id.ovRB_Nao); }
        }

        private LinearLayout ovLL_OpcoesComSeletor
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_OpcoesComSeletor); }
        }

        private EditText vTXT_OpcaoItemQuestionario
        {
            get { return FindViewById<EditText>(Resource.Id.vTXT_OpcaoItemQuestionario); }
        }

        private LinearLayout ovLL_OpcoesTipoTexto
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_OpcoesTipoTexto); }
        }

        private EditText ovTXT_OpcaoItemQuestionarioTexto
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_OpcaoItemQuestionarioTexto); }
        }

        private LinearLayout ovLL_OpcaoMultiplas
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_OpcaoMultiplas); }
        }

        private ListView ovLV_OpcoesMultiplas
        {
            get { return FindViewById<ListView>(Resource.Id.ovLV_OpcoesMultiplas); }
        }

        private LinearLayout ovLL_OpcoesTipoNumero
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_OpcoesTipoNumero); }
        }


        private EditText ovTXT_OpcaoItemQuestionarioNumero
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_OpcaoItemQuestionarioNumero); }
        }

        private string parceiro_nome = string.Empty;

        private string local_descricao = string.Empty;

        private string questionarioPosVenda = string.Empty;

        /// <summary>
        /// Id of the applied-questionnaire header that the answers attach to. SalvarQuestao
        /// overwrites it on every save.
        /// </summary>
        private long? IDQuestionarioPosVendaAplicado = 0L;

        private QuestionarioPosVendaRepository questionarioPosVendaDAO = new QuestionarioPosVendaRepository();

        private ItemQuestionarioPosVendaRepository itemquestionarioPosVendaDAO = new ItemQuestionarioPosVendaRepository();

        private OpcaoItemQuestionarioPosVendaRepository opcaoItemQuestionarioPosVendaDAO = new OpcaoItemQuestionarioPosVendaRepository();

        private QuestionarioPosVendaAplicadoRepository questionarioPosVendaAplicadoDAO = new QuestionarioPosVendaAplicadoRepository();

        private ItemQuestionarioPosVendaAplicadoRepository itemQuestionarioPosVendaAplicadoDAO = new ItemQuestionarioPosVendaAplicadoRepository();

        private OpcaoItemQuestionarioPosVendaAplicadoRepository opcaoItemQuestionarioPosVendaAplicadoDAO = new OpcaoItemQuestionarioPosVendaAplicadoRepository();

        public List<QuestionarioPosVenda> listQuestionarioPosVenda = new List<QuestionarioPosVenda>();

        /// <summary>
        /// Question row currently shown. HabilitaTipoQuestionario fills its
        /// listItemQuestionarioPosVenda, which supplies the item id used when saving.
        /// </summary>
        public QuestionarioPosVenda QuestionarioPosVenda = new QuestionarioPosVenda();

        /// <summary>
        /// Option last picked in the pick-list popup, or null after the popup's clear callback
        /// runs.
        /// </summary>
        public OpcaoItemQuestionarioPosVenda opcaoItemQuestionarioPosVenda = new OpcaoItemQuestionarioPosVenda();

        /// <summary>
        /// Holder for the current question's options: the pick-list source, the multiple-choice
        /// list whose Checked flags are the answer, and the values matched when the option link is
        /// saved.
        /// </summary>
        public ItemQuestionarioPosVenda itemQuestionarioPosVenda = new ItemQuestionarioPosVenda();

        /// <summary>
        /// Header of the applied questionnaire, set by SalvarQuestao and read by Proximo for the
        /// visit id. It holds the current header there because Proximo only runs after a successful
        /// save.
        /// </summary>
        public QuestionarioPosVendaAplicado QuestionarioPosVendaAplicado = new QuestionarioPosVendaAplicado();

        public ItemQuestionarioPosVendaAplicado itemQuestionarioPosVendaAplicado = new ItemQuestionarioPosVendaAplicado();

        public OpcaoItemQuestionarioPosVendaAplicado opcaoItemQuestionarioPosVendaAplicado = new OpcaoItemQuestionarioPosVendaAplicado();

        private List<ItemQuestionarioPosVendaAplicado> listItensQuestionario = new List<ItemQuestionarioPosVendaAplicado>();

        public QuestionarioPosVendaActivity()
            : base(Resource.String.QuestionarioPosVenda, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity returns true, the layout is not set and nothing below runs.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.questionarioposvenda);
            // Each extra arrives as a string. A missing or empty one leaves its field null or
            // empty, while a non-numeric id makes Convert.ToInt64 throw.
            if (!Intent.GetStringExtra("idQuestionarioPosVenda").IsNullOrEmpty())
            {
                IDQuestionarioPosVenda = Convert.ToInt64(Intent.GetStringExtra("idQuestionarioPosVenda"));
            }
            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
            {
                IDParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }
            if (!Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
            {
                IDAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));
            }
            if (!Intent.GetStringExtra("parceiro_nome").IsNullOrEmpty())
            {
                parceiro_nome = Intent.GetStringExtra("parceiro_nome");
            }
            if (!Intent.GetStringExtra("idLocal").IsNullOrEmpty())
            {
                IDLocal = Convert.ToInt64(Intent.GetStringExtra("idLocal"));
            }
            if (!Intent.GetStringExtra("local_descricao").IsNullOrEmpty())
            {
                local_descricao = Intent.GetStringExtra("local_descricao");
            }
            if (!Intent.GetStringExtra("idAgenda").IsNullOrEmpty())
            {
                IDAgenda = Convert.ToInt64(Intent.GetStringExtra("idAgenda"));
            }
            // The handlers are wired before PreencheQuestoes, so the first question's views
            // already respond once drawn.
            vTXT_OpcaoItemQuestionario.Click += vTXT_OpcaoItemQuestionario_Click;
            ovLV_OpcoesMultiplas.OnItemClickListener = this;
            PreencheQuestoes();
        }

        private void vTXT_OpcaoItemQuestionario_Click(object sender, EventArgs e)
        {
            // The popup title is the question label with its " *" marker removed. The choices are
            // the options loaded for the current pick-list question.
            abreSeletorPopup(ovTV_ItemQuestionarioAplicado.Text.Replace(" *", string.Empty), itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda, (View)sender, delegate(object s1, AdapterView.ItemClickEventArgs e1)
            {
                // The picked row is cast back to the option type. When the cast yields null, the
                // field text is left as it was.
                Java.Lang.Object itemAtPosition = e1.Parent.GetItemAtPosition(e1.Position);
                opcaoItemQuestionarioPosVenda = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<OpcaoItemQuestionarioPosVenda>(itemAtPosition);
                if (opcaoItemQuestionarioPosVenda != null)
                {
                    ((EditText)sender).Text = opcaoItemQuestionarioPosVenda.Valor;
                }
            }, () => DBNull.Value, null, delegate
            {
                // This callback only clears the picked option field; it does not touch the text
                // box itself.
                opcaoItemQuestionarioPosVenda = null;
            });
        }

        private void PreencheQuestoes()
        {
            // Fetches every question row of the questionnaire. IDQuestionarioPosVenda.Value throws
            // when the extra was not given.
            listQuestionarioPosVenda = questionarioPosVendaDAO.GetQuestionariosPosVenda(IDQuestionarioPosVenda.Value);
            QuestionarioPosVenda = listQuestionarioPosVenda.Where((QuestionarioPosVenda w) => w.IDQuestionarioPosVenda == IDQuestionarioPosVenda.Value).ToList()[0];
            // On the first call listIndex is still null, so GetValueOrDefault gives 0 and the
            // first row is the one drawn.
            QuestionarioPosVenda = listQuestionarioPosVenda[listIndex.GetValueOrDefault()];
            ovTXT_Questionario.Text = QuestionarioPosVenda.QuestionarioPosVendaDescricao;
            ovTV_ItemQuestionarioAplicado.Text = QuestionarioPosVenda.ItemQuestionarioPosVendaDescricao;
            IDItemQuestionarioPosVenda = QuestionarioPosVenda.IDItemQuestionarioPosVenda.Value;
            HabilitaTipoQuestionario(QuestionarioPosVenda);
            // The counter shows a 1-based position and the total. With listIndex 0 and five rows
            // the format receives 1 and 5.
            ovTXT_NumeroQuestoes.Text = string.Format(GetString(Resource.String.formatacao_item), listIndex.GetValueOrDefault() + 1, listQuestionarioPosVenda.Count);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.QuestionarioPosVendaMenu, menu);
            // All three navigation items are made visible. The two next items run the same logic
            // in OnOptionsItemSelected.
            menu.FindItem(Resource.Id.action_proximo_item1).SetVisible(true);
            menu.FindItem(Resource.Id.action_anterior).SetVisible(true);
            menu.FindItem(Resource.Id.action_proximo_item).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Both next items advance only when SalvarQuestao returns true, so a failed
                // validation or write keeps the user on the same question.
                case Resource.Id.action_proximo_item1:
                    if (SalvarQuestao())
                    {
                        Proximo();
                    }
                    break;
                case Resource.Id.action_proximo_item:
                    if (SalvarQuestao())
                    {
                        Proximo();
                    }
                    break;
                // Going back also saves first. The answer on screen is kept, and an unanswered
                // required question blocks going back as well.
                case Resource.Id.action_anterior:
                    if (SalvarQuestao())
                    {
                        Anterior();
                    }
                    break;
            }
            // The base handler still runs for every item, including these three.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Writes the answer on screen for the question at listIndex and returns false when the
        /// user must stay on it. It first makes sure an applied header exists, then takes one of
        /// two paths: ticked multiple options replace all stored rows for the question; otherwise a
        /// single value is gathered from the input fields and saved with an optional option link.
        /// Each failing repository write shows a message and returns false, leaving rows already
        /// written in place.
        /// </summary>
        private bool SalvarQuestao()
        {
            // Only a question flagged Obrigatorio is validated. An optional one is saved even when
            // its fields are empty, with an empty Valor.
            if (QuestionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].Obrigatorio && !ValidaCampos())
            {
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.validacao_nao_respondido), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                return false;
            }
            // This is set before any write, so a save that passes validation but then fails still
            // blocks the back button.
            questionarioIniciado = true;
            // The header is looked up by the current row's questionnaire id alone.
            QuestionarioPosVendaAplicado = questionarioPosVendaAplicadoDAO.GetQuestionarioPosVendaAplicado(QuestionarioPosVenda.IDQuestionarioPosVenda);
            if (QuestionarioPosVendaAplicado == null)
            {
                QuestionarioPosVendaAplicado = new QuestionarioPosVendaAplicado();
                // GerarAtendimento returns true in every case, so this branch always runs. The id
                // assigned is the one just created when a partner id exists, or else the one from
                // the Intent, which may be null.
                if (GerarAtendimento())
                {
                    QuestionarioPosVendaAplicado.IDAtendimento = IDAtendimento;
                }
                QuestionarioPosVendaAplicado.IDQuestionarioPosVenda = QuestionarioPosVenda.IDQuestionarioPosVenda;
                // A second lookup by the same questionnaire id. When it finds a header, that
                // header's id is kept and the new header is not saved.
                IDQuestionarioPosVendaAplicado = questionarioPosVendaAplicadoDAO.GetQuestionarioPosVendaAplicado(QuestionarioPosVenda.IDQuestionarioPosVenda.Value)?.IDQuestionarioPosVendaAplicado;
                // A failed header save stops here, before any answer row is written.
                if (!IDQuestionarioPosVendaAplicado.HasValue && !questionarioPosVendaAplicadoDAO.Salvar(QuestionarioPosVendaAplicado))
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.QuestionarioPosVendaAplicado), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                    return false;
                }
            }
            else
            {
                // Reusing a header also points the shared visit state at that header's visit, when
                // it has one.
                if (QuestionarioPosVendaAplicado.IDAtendimento.HasValue)
                {
                    global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento = QuestionarioPosVendaAplicado.IDAtendimento.Value;
                }
                IDQuestionarioPosVendaAplicado = QuestionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado.Value;
            }
            // Both paths take the id from the header object in QuestionarioPosVendaAplicado, and
            // every item row below attaches to that id.
            IDQuestionarioPosVendaAplicado = QuestionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado;
            // The stored answer for this header and question is reused when found, so the
            // single-value path below saves that same object again. A new object is used when none
            // is stored.
            itemQuestionarioPosVendaAplicado = itemQuestionarioPosVendaAplicadoDAO.GetItemQuestionarioPosVendaAplicado(IDQuestionarioPosVendaAplicado, QuestionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value);
            if (itemQuestionarioPosVendaAplicado == null)
            {
                itemQuestionarioPosVendaAplicado = new ItemQuestionarioPosVendaAplicado();
            }
            // The multiple-choice path runs only when options are loaded and at least one is
            // ticked. With nothing ticked, the single-value path below runs instead, even for a
            // multiple-choice question.
            if (itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda != null)
            {
                if (itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda.Where((OpcaoItemQuestionarioPosVenda s) => s.Checked).Count() > 0)
                {
                    // The old rows of this question are removed first, so saving again replaces
                    // them, including options no longer ticked, instead of adding duplicates. A
                    // failed delete shows a message but does not stop the save.
                    ItemQuestionarioPosVendaAplicado itemQuestionarioPosVendaAplicadoBanco;
                    while ((itemQuestionarioPosVendaAplicadoBanco = itemQuestionarioPosVendaAplicadoDAO.GetItemQuestionarioPosVendaAplicado(IDQuestionarioPosVendaAplicado, QuestionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value)) != null)
                    {
                        if (!itemQuestionarioPosVendaAplicadoDAO.Excluir(itemQuestionarioPosVendaAplicadoBanco.IDItemQuestionarioPosVendaAplicado.Value))
                        {
                            global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.QuestionarioPosVendaDel), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                            break;
                        }
                    }
                    // One item row plus one option row is written per ticked option. With three
                    // ticks, three item rows and three option rows are saved under the same
                    // question.
                    foreach (OpcaoItemQuestionarioPosVenda item2 in itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda.Where((OpcaoItemQuestionarioPosVenda s) => s.Checked))
                    {
                        if (!item2.Checked)
                        {
                            continue;
                        }
                        // A fresh object per option, so each Salvar call writes a separate row.
                        itemQuestionarioPosVendaAplicado = new ItemQuestionarioPosVendaAplicado();
                        itemQuestionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado = IDQuestionarioPosVendaAplicado.Value;
                        itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVenda = QuestionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value;
                        itemQuestionarioPosVendaAplicado.Observacao = ovTXT_Observacao.Text;
                        itemQuestionarioPosVendaAplicado.Valor = item2.Valor;
                        if (!itemQuestionarioPosVendaAplicadoDAO.Salvar(itemQuestionarioPosVendaAplicado))
                        {
                            global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.QuestionarioPosVendaAplicado), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                            return false;
                        }
                        opcaoItemQuestionarioPosVendaAplicado = new OpcaoItemQuestionarioPosVendaAplicado();
                        // Reads the id of the item row just saved, so Salvar is expected to fill
                        // IDItemQuestionarioPosVendaAplicado. A null id throws here.
                        opcaoItemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado = itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado.Value;
                        opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVenda = item2.IDOpcaoItemQuestionarioPosVenda;
                        if (!opcaoItemQuestionarioPosVendaAplicadoDAO.Salvar(opcaoItemQuestionarioPosVendaAplicado))
                        {
                            global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.QuestionarioPosVendaAplicado), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                            return false;
                        }
                    }
                    // Clearing the list means the options must be loaded again, which
                    // HabilitaTipoQuestionario does for the next question drawn.
                    itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda = null;
                    return true;
                }
            }
            // Single-value path: the observation and value are set on the reused or new item
            // object.
            itemQuestionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado = IDQuestionarioPosVendaAplicado.Value;
            itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVenda = QuestionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value;
            itemQuestionarioPosVendaAplicado.Observacao = ovTXT_Observacao.Text;
            itemQuestionarioPosVendaAplicado.Valor = string.Empty;
            // The value checks run in order and each overwrites the last. Picking a list value
            // clears the free-text field, so free text can only win when the pick-list is empty.
            // Example: pick-list "A" with number "7" saves "7"; with Sim also ticked the result is
            // the Sim string; with only free text "x" and Nao ticked the result is "x".
            if (!string.IsNullOrEmpty(vTXT_OpcaoItemQuestionario.Text))
            {
                itemQuestionarioPosVendaAplicado.Valor = vTXT_OpcaoItemQuestionario.Text;
                ovTXT_OpcaoItemQuestionarioTexto.Text = string.Empty;
            }
            // The number field is emptied after reading. LimparDados does not clear it, so this
            // and the type 3 branch are what reset it.
            if (!string.IsNullOrEmpty(ovTXT_OpcaoItemQuestionarioNumero.Text))
            {
                itemQuestionarioPosVendaAplicado.Valor = ovTXT_OpcaoItemQuestionarioNumero.Text;
                ovTXT_OpcaoItemQuestionarioNumero.Text = string.Empty;
            }
            // Yes/no answers are stored as the localized Sim and Nao resource strings.
            // HabilitaTipoQuestionario compares against the same strings when refilling the radio
            // buttons.
            if (ovRB_Nao.Checked)
            {
                itemQuestionarioPosVendaAplicado.Valor = GetString(Resource.String.Nao);
            }
            if (ovRB_Sim.Checked)
            {
                itemQuestionarioPosVendaAplicado.Valor = GetString(Resource.String.Sim);
            }
            if (!string.IsNullOrEmpty(ovTXT_OpcaoItemQuestionarioTexto.Text))
            {
                itemQuestionarioPosVendaAplicado.Valor = ovTXT_OpcaoItemQuestionarioTexto.Text;
                vTXT_OpcaoItemQuestionario.Text = string.Empty;
            }
            // The item row is written before its option link, because the link needs the item's
            // id.
            if (!itemQuestionarioPosVendaAplicadoDAO.Salvar(itemQuestionarioPosVendaAplicado))
            {
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.QuestionarioPosVendaAplicado), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                return false;
            }
            // The stored option link is looked up by the question's item id, not by the applied
            // item, and is reused when found.
            opcaoItemQuestionarioPosVendaAplicado = opcaoItemQuestionarioPosVendaAplicadoDAO.GetOpcaoItemQuestionarioPosVendaAplicado(QuestionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value);
            if (itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda != null && itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda.Count() > 0)
            {
                if (opcaoItemQuestionarioPosVendaAplicado == null)
                {
                    opcaoItemQuestionarioPosVendaAplicado = new OpcaoItemQuestionarioPosVendaAplicado();
                }
                opcaoItemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado = itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado.Value;
                // The option id is set only when an option's Valor exactly equals the saved value;
                // otherwise the link is saved with whatever option id it already had. Single
                // throws when two options share that value.
                if (itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda.Any((OpcaoItemQuestionarioPosVenda o) => o.Valor == itemQuestionarioPosVendaAplicado.Valor))
                {
                    opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVenda = itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda.Single((OpcaoItemQuestionarioPosVenda o) => o.Valor == itemQuestionarioPosVendaAplicado.Valor).IDOpcaoItemQuestionarioPosVenda.Value;
                }
                if (!opcaoItemQuestionarioPosVendaAplicadoDAO.Salvar(opcaoItemQuestionarioPosVendaAplicado))
                {
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.QuestionarioPosVendaAplicado), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when the field for the current type is empty: type 0 needs pick-list text,
        /// 1 at least one ticked option, 2 one of the radio buttons, and 4 free text. Type 3, any
        /// other code and a null type always pass.
        /// </summary>
        private bool ValidaCampos()
        {
            int tipoOpcoesMarcadas = 1;
            int tipoSimNao = 2;
            int tipoTexto = 4;
            decimal? tipo = tipoQuestao;
            decimal tipoVerificado = 0m;
            // Each check writes the nullable comparison out as GetValueOrDefault plus HasValue, so
            // a null type never matches, not even the 0 case.
            if (tipo.GetValueOrDefault() == tipoVerificado && tipo.HasValue && string.IsNullOrEmpty(vTXT_OpcaoItemQuestionario.Text))
            {
                return false;
            }
            tipo = tipoQuestao;
            tipoVerificado = (decimal)tipoOpcoesMarcadas;
            // Type 1 reads the option list directly, so it relies on HabilitaTipoQuestionario
            // having loaded the options for this question.
            if (tipo.GetValueOrDefault() == tipoVerificado && tipo.HasValue && itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda.Where((OpcaoItemQuestionarioPosVenda c) => c.Checked).Count() == 0)
            {
                return false;
            }
            tipo = tipoQuestao;
            tipoVerificado = (decimal)tipoSimNao;
            if (tipo.GetValueOrDefault() == tipoVerificado && tipo.HasValue && !ovRB_Nao.Checked && !ovRB_Sim.Checked)
            {
                return false;
            }
            tipo = tipoQuestao;
            tipoVerificado = (decimal)tipoTexto;
            if (tipo.GetValueOrDefault() == tipoVerificado && tipo.HasValue && string.IsNullOrEmpty(ovTXT_OpcaoItemQuestionarioTexto.Text))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws the question passed in. It clears the shared inputs, loads the item rows, pushes
        /// visit data from any stored header into the shared visit state, shows the one panel that
        /// fits the type code and refills it from a stored answer. Stored answers are searched by
        /// questionnaire, type, item and visit, with -1 passed when there is no visit id; type 4
        /// instead filters all answers of that type by item only.
        /// </summary>
        private void HabilitaTipoQuestionario(QuestionarioPosVenda questionarioPosVenda)
        {
            // Clears the observation, the pick-list and free-text fields and the radio buttons.
            // The number and text fields are set per type below.
            LimparDados();
            // Item rows are loaded on every draw. The same listIndex then selects both the row in
            // listQuestionarioPosVenda and the item here, so the two lists are expected to line up
            // one to one.
            questionarioPosVenda.listItemQuestionarioPosVenda = itemquestionarioPosVendaDAO.GetItensQuestionarioPosVenda(questionarioPosVenda.IDQuestionarioPosVenda.Value);
            // Turns a null index into 0, which keeps the later listIndex.Value reads here and in
            // SalvarQuestao from throwing.
            listIndex = listIndex.GetValueOrDefault();
            // This lookup uses the activity's questionnaire id, while SalvarQuestao looks up by
            // the current row's id.
            QuestionarioPosVendaAplicado questionarioAplicado = questionarioPosVendaAplicadoDAO.GetQuestionarioPosVendaAplicado(IDQuestionarioPosVenda);
            if (questionarioAplicado != null)
            {
                // An existing applied questionnaire puts its signature and visit, when it has one,
                // into the shared visit state before the question is drawn.
                global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.assinatura = questionarioAplicado.Assinatura;
                if (questionarioAplicado.IDAtendimento.HasValue)
                {
                    global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento = questionarioAplicado.IDAtendimento.Value;
                }
            }
            // Stored for ValidaCampos, which runs later against whatever question is on screen.
            tipoQuestao = questionarioPosVenda.ItemQuestionarioPosVendaTipo;
            switch (questionarioPosVenda.ItemQuestionarioPosVendaTipo)
            {
                // Pick-list: options are loaded for the popup, and the first stored answer refills
                // the text and the observation.
                case 0m:
                    {
                        itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda = opcaoItemQuestionarioPosVendaDAO.GetOpcoesItemQuestionarioPosVenda(questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value);
                        ovLL_OpcoesComSeletor.Visibility = ViewStates.Visible;
                        ovLL_CheckBoxSimNao.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoTexto.Visibility = ViewStates.Gone;
                        ovLL_OpcaoMultiplas.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoNumero.Visibility = ViewStates.Gone;
                        // FirstOrDefault takes a single stored answer. An empty result leaves the
                        // fields as LimparDados cleared them.
                        ItemQuestionarioPosVendaAplicado itemAplicado = itemQuestionarioPosVendaAplicadoDAO.GetItensQuestionarioRespondido(IDQuestionarioPosVenda, questionarioPosVenda.ItemQuestionarioPosVendaTipo, questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value, IDAtendimento.HasValue ? IDAtendimento : new long?(-1L)).FirstOrDefault();
                        if (itemAplicado != null)
                        {
                            vTXT_OpcaoItemQuestionario.Text = itemAplicado.Valor;
                            ovTXT_Observacao.Text = ((itemAplicado.Observacao != null) ? itemAplicado.Observacao : "");
                        }
                        break;
                    }
                // Multiple options: every option whose Valor equals any stored answer's Valor is
                // ticked. With several matches, the observation shown is the one from the last
                // match.
                case 1m:
                    {
                        itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda = opcaoItemQuestionarioPosVendaDAO.GetOpcoesItemQuestionarioPosVenda(questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value);
                        ovLL_CheckBoxSimNao.Visibility = ViewStates.Gone;
                        ovLL_OpcoesComSeletor.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoTexto.Visibility = ViewStates.Gone;
                        ovLL_OpcaoMultiplas.Visibility = ViewStates.Visible;
                        ovLL_OpcoesTipoNumero.Visibility = ViewStates.Gone;
                        List<ItemQuestionarioPosVendaAplicado> list = new List<ItemQuestionarioPosVendaAplicado>();
                        list = itemQuestionarioPosVendaAplicadoDAO.GetItensQuestionarioRespondido(IDQuestionarioPosVenda, questionarioPosVenda.ItemQuestionarioPosVendaTipo, questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value, IDAtendimento.HasValue ? IDAtendimento : new long?(-1L));
                        if (list != null && list.Count > 0)
                        {
                            foreach (OpcaoItemQuestionarioPosVenda opcao in itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda)
                            {
                                foreach (ItemQuestionarioPosVendaAplicado item in list)
                                {
                                    if (opcao.Valor == item.Valor)
                                    {
                                        opcao.Checked = true;
                                        ovTXT_Observacao.Text = ((item.Observacao != null) ? item.Observacao : "");
                                    }
                                }
                            }
                        }
                        // The new adapter wraps the same option objects, so OnItemClick's changes
                        // to Checked are what SalvarQuestao later reads.
                        adapterLV = new global::com.pelnedex.crm.adapters.questionarioposvenda.OpcaoItemQuestionarioPosVendaAdapter(this, itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda);
                        // The old adapter is detached first, so a question with no options shows
                        // an empty list instead of the previous question's options.
                        ovLV_OpcoesMultiplas.Adapter = null;
                        if (adapterLV.Count != 0)
                        {
                            ovLV_OpcoesMultiplas.Adapter = adapterLV;
                        }
                        break;
                    }
                // Yes/no: no options are kept, so SalvarQuestao takes the single-value path and
                // writes no option link.
                case 2m:
                    {
                        itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda = null;
                        ovLL_CheckBoxSimNao.Visibility = ViewStates.Visible;
                        ovLL_OpcoesComSeletor.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoTexto.Visibility = ViewStates.Gone;
                        ovLL_OpcaoMultiplas.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoNumero.Visibility = ViewStates.Gone;
                        ItemQuestionarioPosVendaAplicado itemAplicado = itemQuestionarioPosVendaAplicadoDAO.GetItensQuestionarioRespondido(IDQuestionarioPosVenda, questionarioPosVenda.ItemQuestionarioPosVendaTipo, questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value, IDAtendimento.HasValue ? IDAtendimento : new long?(-1L)).FirstOrDefault();
                        if (itemAplicado != null)
                        {
                            // The stored value is compared with the current Sim and Nao resource
                            // strings. A value saved under different strings ticks neither button.
                            if (itemAplicado.Valor == GetString(Resource.String.Sim))
                            {
                                ovRB_Sim.Checked = true;
                            }
                            if (itemAplicado.Valor == GetString(Resource.String.Nao))
                            {
                                ovRB_Nao.Checked = true;
                            }
                            ovTXT_Observacao.Text = ((itemAplicado.Observacao != null) ? itemAplicado.Observacao : "");
                        }
                        break;
                    }
                // Number: options are loaded too, so an option whose Valor equals the typed number
                // gets linked when saving. With no stored answer the field is emptied, since
                // LimparDados leaves it alone.
                case 3m:
                    {
                        ovLL_CheckBoxSimNao.Visibility = ViewStates.Gone;
                        ovLL_OpcoesComSeletor.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoTexto.Visibility = ViewStates.Gone;
                        ovLL_OpcaoMultiplas.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoNumero.Visibility = ViewStates.Visible;
                        itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda = opcaoItemQuestionarioPosVendaDAO.GetOpcoesItemQuestionarioPosVenda(questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value);
                        itemQuestionarioPosVendaAplicadoDAO.GetItensQuestionarioRespondido_selecao(IDQuestionarioPosVenda, questionarioPosVenda.ItemQuestionarioPosVendaTipo);
                        _ = listQuestionarioPosVenda[listIndex.Value];
                        ItemQuestionarioPosVendaAplicado itemAplicado = itemQuestionarioPosVendaAplicadoDAO.GetItensQuestionarioRespondido(IDQuestionarioPosVenda, questionarioPosVenda.ItemQuestionarioPosVendaTipo, questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value, IDAtendimento.HasValue ? IDAtendimento : new long?(-1L)).FirstOrDefault();
                        if (itemAplicado != null)
                        {
                            ovTXT_OpcaoItemQuestionarioNumero.Text = itemAplicado.Valor;
                            ovTXT_Observacao.Text = ((itemAplicado.Observacao != null) ? itemAplicado.Observacao : "");
                        }
                        else
                        {
                            ovTXT_OpcaoItemQuestionarioNumero.Text = string.Empty;
                        }
                        break;
                    }
                // Free text: answers come from GetItensQuestionarioRespondido_selecao, filtered by
                // the item id of the row in listQuestionarioPosVenda, with no visit filter
                // applied.
                case 4m:
                    {
                        itemQuestionarioPosVenda.listOpcoesQuestionarioPosVenda = opcaoItemQuestionarioPosVendaDAO.GetOpcoesItemQuestionarioPosVenda(questionarioPosVenda.listItemQuestionarioPosVenda[listIndex.Value].IDItemQuestionarioPosVenda.Value);
                        ovLL_OpcoesTipoTexto.Visibility = ViewStates.Visible;
                        ovLL_OpcoesComSeletor.Visibility = ViewStates.Gone;
                        ovLL_CheckBoxSimNao.Visibility = ViewStates.Gone;
                        ovLL_OpcaoMultiplas.Visibility = ViewStates.Gone;
                        ovLL_OpcoesTipoNumero.Visibility = ViewStates.Gone;
                        List<ItemQuestionarioPosVendaAplicado> list2 = itemQuestionarioPosVendaAplicadoDAO.GetItensQuestionarioRespondido_selecao(IDQuestionarioPosVenda, questionarioPosVenda.ItemQuestionarioPosVendaTipo);
                        QuestionarioPosVenda questao = listQuestionarioPosVenda[listIndex.Value];
                        ItemQuestionarioPosVendaAplicado itemAplicado = list2.Where((ItemQuestionarioPosVendaAplicado c) => c.IDItemQuestionarioPosVenda == questao.IDItemQuestionarioPosVenda).FirstOrDefault();
                        if (itemAplicado != null)
                        {
                            ovTXT_OpcaoItemQuestionarioTexto.Text = itemAplicado.Valor;
                            ovTXT_Observacao.Text = ((itemAplicado.Observacao != null) ? itemAplicado.Observacao : "");
                        }
                        else
                        {
                            ovTXT_OpcaoItemQuestionarioTexto.Text = string.Empty;
                        }
                        break;
                    }
                default:
                    break;
            }
            // The counter is refreshed after every draw. For example, the third of four questions
            // shows 3 and 4.
            ovTXT_NumeroQuestoes.Text = string.Format(GetString(Resource.String.formatacao_item), listIndex.GetValueOrDefault() + 1, listQuestionarioPosVenda.Count);
        }

        /// <summary>
        /// Advances after a successful save. A null index becomes 0, otherwise the index grows by
        /// one, and reaching Count ends the questionnaire instead of drawing a question. Example:
        /// with 3 questions and index 2, the new index 3 equals Count, so the end steps run.
        /// </summary>
        private void Proximo()
        {
            listIndex = (!listIndex.HasValue) ? new int?(0) : new int?(listIndex.Value + 1);
            if (listIndex == listQuestionarioPosVenda.Count)
            {
                // When the questionnaire needs a signature, the header's visit id is pushed into
                // the shared visit state before the signature screen opens. The extra carries the
                // text "True".
                if (questionarioPosVendaAplicadoDAO.RequerAssinatura(IDQuestionarioPosVenda))
                {
                    if (QuestionarioPosVendaAplicado.IDAtendimento.HasValue)
                    {
                        global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento = QuestionarioPosVendaAplicado.IDAtendimento.Value;
                    }
                    Intent intent = new Intent(this, typeof(AssinaturaActivity));
                    intent.PutExtra("QuestionarioPosVenda", true.ToString());
                    StartActivityForResult(intent, 0);
                }
                // Links the visit to the schedule entry when both a schedule id and a visit are
                // present.
                if (IDAgenda.HasValue && QuestionarioPosVendaAplicado.IDAtendimento.HasValue)
                {
                    global::com.pelnedex.crm.arquitetura.repository.agenda.AgendaRepository.Instance.insertAgendaAtendimento(IDAgenda.Value, QuestionarioPosVendaAplicado.IDAtendimento.Value);
                }
                // Finish runs right after the end steps, whether or not the signature screen was
                // started.
                Finish();
            }
            else
            {
                // Otherwise the next row is drawn. Its label is set here, and
                // HabilitaTipoQuestionario fills the rest.
                QuestionarioPosVenda = listQuestionarioPosVenda[listIndex.Value];
                ovTV_ItemQuestionarioAplicado.Text = QuestionarioPosVenda.ItemQuestionarioPosVendaDescricao;
                HabilitaTipoQuestionario(QuestionarioPosVenda);
            }
        }

        /// <summary>
        /// Called at the start of every draw and again by Anterior, so any field a type branch does
        /// not refill shows empty.
        /// </summary>
        private void LimparDados()
        {
            ovTXT_Observacao.Text = string.Empty;
            ovTXT_OpcaoItemQuestionarioTexto.Text = string.Empty;
            vTXT_OpcaoItemQuestionario.Text = string.Empty;
            ovRB_Sim.Checked = false;
            ovRB_Nao.Checked = false;
        }

        /// <summary>
        /// Moves one question back. At index 0 it stays on the current question and reloads
        /// it.
        /// </summary>
        private void Anterior()
        {
            // With a null index the comparison is false, so the else branch redraws the current
            // question.
            if (listIndex > 0 && listQuestionarioPosVenda.Count > 0)
            {
                listIndex = ((!listIndex.HasValue) ? new int?(0) : new int?(listIndex.Value - 1));
                QuestionarioPosVenda = listQuestionarioPosVenda[listIndex.Value];
                ovTV_ItemQuestionarioAplicado.Text = QuestionarioPosVenda.ItemQuestionarioPosVendaDescricao;
                LimparDados();
                HabilitaTipoQuestionario(QuestionarioPosVenda);
            }
            else
            {
                HabilitaTipoQuestionario(QuestionarioPosVenda);
            }
            // The counter shows the 1-based position; at index 0 it stays at 1 of Count.
            ovTXT_NumeroQuestoes.Text = string.Format(GetString(Resource.String.formatacao_item), listIndex.GetValueOrDefault() + 1, listQuestionarioPosVenda.Count);
        }

        /// <summary>
        /// Creates a visit for the partner when a partner id was passed and stores the new visit id
        /// in IDAtendimento. Without a partner nothing is created and IDAtendimento keeps its
        /// Intent value.
        /// </summary>
        public bool GerarAtendimento()
        {
            if (IDParceiro.HasValue)
            {
                global::com.pelnedex.crm.domain.atendimento.Atendimento atendimento = new global::com.pelnedex.crm.domain.atendimento.Atendimento();
                atendimento.idParceiro = IDParceiro.Value;
                atendimento.idTipoAtendimento = null;
                atendimento.idLocal = ((!IDLocal.HasValue) ? ((long?)null) : new long?(IDLocal.Value));
                List<global::com.pelnedex.crm.domain.local.Local> list = global::com.pelnedex.crm.arquitetura.repository.local.LocalRepository.Instance.findLocaisPorParceiroAtendimento(IDParceiro.Value, true);
                // The address comes from the first location found, and is left unset when the
                // partner has no location.
                atendimento.endereco = list.FirstOrDefault()?.endereco;
                // The start date keeps only the date, while the end holds the full current date
                // and time. Both hour strings come from the same moment, so the visit starts and
                // ends at the same minute; for example, at 14:05 both hours read "14:05".
                atendimento.dataInicio = Contexto.Instance.DataHoraAtual.Date;
                atendimento.horaInicio = Contexto.Instance.DataHoraAtual.TimeOfDay.ToString("hh\\:mm");
                atendimento.dataFim = Contexto.Instance.DataHoraAtual;
                atendimento.horaFim = Contexto.Instance.DataHoraAtual.TimeOfDay.ToString("hh\\:mm");
                // The insert's return value is converted to long and becomes the visit id that
                // SalvarQuestao puts on a new header.
                IDAtendimento = Convert.ToInt64(global::com.pelnedex.crm.arquitetura.repository.atendimento.AtendimentoRepository.Instance.insertAtendimento(atendimento));
            }
            return true;
        }

        /// <summary>
        /// Toggles the tick in the tapped row's check box and copies the new state onto the option
        /// object at that position, which is what ValidaCampos and SalvarQuestao read.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            CheckBox checkBox = view.FindViewById<CheckBox>(Resource.Id.vCB_viewSituacaoRespostaLista);
            if (checkBox.Checked)
            {
                checkBox.Checked = false;
            }
            else
            {
                checkBox.Checked = true;
            }
            global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<OpcaoItemQuestionarioPosVenda>(parent.GetItemAtPosition(position)).Checked = checkBox.Checked;
        }

        /// <summary>
        /// Back leaves the screen only until a save has passed validation. After that it shows a
        /// message telling the user to use next instead.
        /// </summary>
        public override void OnBackPressed()
        {
            if (questionarioIniciado)
            {
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(GetString(Resource.String.botao_proximo_para_prosseguir), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.Top);
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
