/*
 * Builds the Android screen for filling in or viewing an applied questionnaire: a read-only
 * header, one input block per question and an optional list of related documents that can be
 * opened as a PDF. OnCreate awaits PreencheTelaAvaliacao. That method locks the menu, checks
 * whether answering is allowed, and loads the questionnaire, the configurator and, unless it is
 * already in memory, the applied questionnaire. It then rebuilds ovTL_Parent from that data and
 * unlocks the menu. All of this state lives in static members of
 * CampoDemonstrativoAvaliacaoController, mainly questionarioGeralAplicado, ModoVisualizacao,
 * ExibeImagens, emMemoria and AlterouRegistro. Answers are not collected at save time. Each
 * input's event handlers write them straight into its question's
 * ContainerQuestionarioGeralPreVisualizacao as the user edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;
using DCExtension = System.DCExtension;
using Object = Java.Lang.Object;
using DatePickerDialog = Android.App.DatePickerDialog;

namespace com.pelnedex.crm.fragments.campodemonstrativoavaliacao
{
    /// <summary>
    /// The fragment reaches its host only through the activity property, which casts newActivity.
    /// It must therefore be hosted by CampoDemonstrativoAvaliacaoPrincipalActivity, or the first
    /// use of activity throws InvalidCastException.
    /// </summary>
    public class CampoDemonstrativoAvaliacaoFragment : CRMFragment
    {
        private Dictionary<int, LinearLayout> itens = new Dictionary<int, LinearLayout>();

        /// <summary>
        /// Derives from Java.Lang.Object so an instance can be handed to the Android
        /// SetOnClickListener call. It is attached only to the buttons built for Anexo questions in
        /// AdicionarQuestao.
        /// </summary>
        private class ButtonClickListener : Object, View.IOnClickListener
        {
            /// <summary>
            /// Kept so OnClick has a Context to build its Intent from; it is set once by the
            /// constructor.
            /// </summary>
            private CampoDemonstrativoAvaliacaoPrincipalActivity context;

            public ButtonClickListener(CampoDemonstrativoAvaliacaoPrincipalActivity context)
            {
                this.context = context;
            }

            public void OnClick(View v)
            {
                // The clicked view's Tag holds the question ID, set in the Anexo case of
                // AdicionarQuestao. A view without a Tag would make v.Tag.ToString() throw here.
                Intent itRAC = new Intent(context, typeof(ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoActivity));
                // The ID is put as a string extra, so the opened activity receives text, not a
                // long.
                itRAC.PutExtra("IDQuestionarioGeralQuestao", v.Tag.ToString());
                // Started through DroidUtils with request code 0 rather than through this
                // fragment.
                DroidUtils.AbreActivity(itRAC, 0);
            }
        }

        /// <summary>
        /// Cached inflated layout. OnCreateView inflates only while this is null, so later calls
        /// return the same tree with the views already built by PreencheTelaAvaliacao.
        /// </summary>
        View view;
        /// <summary>
        /// Holds the option most recently picked in any Lookup popup. It is shared by every Lookup
        /// question on the screen and set back to null when a popup selection is cleared.
        /// </summary>
        private QuestionarioGeralQuestaoOpcao questaoOpcao;
        /// <summary>
        /// Toggled by clicks on Seletor fields. A click while it is false opens the option activity
        /// and sets it. A click while it is true only clears it, so the following click opens the
        /// activity again.
        /// </summary>
        private bool multiseletorAberto;
        /// <summary>
        /// Casts on every access, so it always reflects the current newActivity.
        /// </summary>
        private CampoDemonstrativoAvaliacaoPrincipalActivity activity => (CampoDemonstrativoAvaliacaoPrincipalActivity)newActivity;

        /// <summary>
        /// Looks the table up in view on each call, so view must already be inflated by
        /// OnCreateView before any code reads this property.
        /// </summary>
        public TableLayout ovTL_Parent
        {
            get { return view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }
        }

        /// <summary>
        /// Same lookup-on-every-call pattern as ovTL_Parent, against the same cached view.
        /// </summary>
        public ListView ovLV_Listagem { get { return view.FindViewById<ListView>(Resource.Id.ovLV_Listagem); } }


        /// <summary>
        /// async void, so Android does not wait for the screen to fill. base.OnCreate and the start
        /// of PreencheTelaAvaliacao run at once, and the rest resumes after each await completes.
        /// </summary>
        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Lets the fragment take part in the options menu whose items PreencheTelaAvaliacao
            // and ControlesDaTela show, hide, enable and disable.
            HasOptionsMenu = true;
            // Awaited so the menu visibility below uses ModoVisualizacao as it was settled during
            // loading, including the read-only switch made when answering is refused.
            await PreencheTelaAvaliacao();

            // Skipped when loading left no applied questionnaire in the controller. The ?. on
            // iMenu skips each whole statement when the menu does not exist yet.
            if (CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado != null)
            {
                // In view mode the save and finish items are hidden, not merely disabled, so the
                // user cannot try to store a read-only evaluation.
                activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoGravarPesquisa).SetVisible(!CampoDemonstrativoAvaliacaoController.ModoVisualizacao);
                activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoFinalizarPesquisa).SetVisible(!CampoDemonstrativoAvaliacaoController.ModoVisualizacao);
            }
        }

        /// <summary>
        /// Builds the view tree only on the first call. Later calls return the cached view
        /// unchanged, so form elements are not registered twice.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.campodemonstrativo_avaliacao_principal, container, false);

                // At this point the table is still empty. The element list is taken with edit
                // texts, check boxes and radio buttons excluded, and is stored on the activity for
                // its form validation.
                activity.elementForm = activity.elementsLayout.ItensMenu(ovTL_Parent,
                   incluirEditText: false, incluirCheckBox: false, incluirRadioButton: false);
                activity.formValidation.PrepareValidation(activity.elementForm, false, true);
            }

            return view;
        }

        /// <summary>
        /// Drives the whole screen build. It loads the data, fills ovTL_Parent with header,
        /// questions and documents in that order, and prepares validation over the result. Any
        /// failure outside the inner guarded parts closes the activity.
        /// </summary>
        public async Task PreencheTelaAvaliacao()
        {
            // Disables the menu actions and shows the progress indicator. The finally block turns
            // them back on whether loading succeeds or fails.
            ControlesDaTela(liberarControles: false);

            try
            {
                // -1 marks that the extra was not supplied. Both checks below treat that value as
                // no applied questionnaire to load.
                long IDQuestionarioGeralAplicado = activity.Intent.GetLongExtra("IDQuestionarioGeralAplicado", -1);
                long IDQuestionarioGeral = activity.Intent.GetLongExtra("IDQuestionarioGeral", -1);

                // Only the permission check is guarded here. Whatever exception PermiteResponder
                // throws, the screen still loads, but as read-only with the message shown.
                try
                {
                    // Skipped when the applied questionnaire is already held in memory, so an
                    // evaluation that is still being edited is not checked again.
                    if (IDQuestionarioGeralAplicado != -1 && !CampoDemonstrativoAvaliacaoController.emMemoria)
                    {
                        await new QuestionarioGeralAplicadoBO().PermiteResponder(IDQuestionarioGeralAplicado);
                    }
                }
                catch (Exception ex)
                {
                    // Set before the message is shown, so every input built later in this run
                    // starts disabled.
                    CampoDemonstrativoAvaliacaoController.ModoVisualizacao = true;
                    DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                }

                // The questionnaire definition is needed only for its IncluirAnexos flag. A
                // failure here reaches the outer catch and finishes the activity.
                QuestionarioGeral QuestionarioGeral = await new QuestionarioGeralBO().GetAsync(IDQuestionarioGeral, false);
                // Read synchronously. Its AvaliacaoResultados setting decides further down whether
                // the culture row is shown.
                CRM.Entidades.entidades.ConfiguradorCampoDemonstrativo ConfiguradorCampoDemonstrativo = new ConfiguradorCampoDemonstrativoBO().GetFirst(false);

                // ExibeImagens simply mirrors IncluirAnexos, in both directions, and is stored on
                // the controller where other screens can read it.
                if (QuestionarioGeral.IncluirAnexos)
                {
                    CampoDemonstrativoAvaliacaoController.ExibeImagens = true;
                }
                else
                {
                    CampoDemonstrativoAvaliacaoController.ExibeImagens = false;
                }

                // The show-images menu item is visible only when the questionnaire includes
                // attachments.
                activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoExibirImagem).SetVisible(CampoDemonstrativoAvaliacaoController.ExibeImagens);
                // Loads the applied questionnaire only for a supplied ID when nothing is in
                // memory. Otherwise the instance already in the controller is displayed, together
                // with any answers already entered in it.
                if (IDQuestionarioGeralAplicado != -1 && !CampoDemonstrativoAvaliacaoController.emMemoria)
                    CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado = await new QuestionarioGeralAplicadoBO().GetAsync(IDQuestionarioGeralAplicado, true, true, false, true, true, false, true, true);

                // Clears the table first, so running this method again rebuilds the screen instead
                // of appending a second copy.
                ovTL_Parent.RemoveAllViews();

                // A deferred LINQ query. It is only enumerated by the question loop, after the
                // header and documents code has run.
                var dados = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.QuestionarioGeralEntidade.listaQuestionarioGeralQuestao.OrderBy(x => x.Ordem);

                // Header container. Each row is a green label followed by a disabled edit text,
                // padded on the right by 10 dp.
                LinearLayout ln = new LinearLayout(Context);
                ln.Orientation = Orientation.Vertical;
                ln.SetPadding(0, 0, GetDp(10), 0);

                // The style is applied through ContextThemeWrapper because views built in code
                // have no XML style attribute.
                var tv = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                tv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                tv.Text = Drarator.Commom.TZ.TXT_STATUS_DA_AVALIACAO();
                tv.SetPadding(0, 10, 0, 0);
                ln.AddView(tv);

                // The status field has weight 1 and a 0 dp height, so it takes its share of the
                // header's free height.
                CustomFormEditText editText = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                editText.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1f);
                editText.FocusableInTouchMode = true;
                // Shows the applied questionnaire's status description as stored. The field is
                // disabled, so the user cannot change it.
                editText.Text = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.SituacaoDescricao;
                editText.ImeOptions = ImeAction.Done;
                editText.attr_maxLength = 13;
                editText.Enabled = false;
                editText.ContentDescription = "Status";
                editText.Commit();
                ln.AddView(editText);

                editText.Commit();

                editText.SetSingleLine(false);

                var tv1 = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                tv1.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                tv1.Text = Drarator.Commom.TZ.TXT_ULTIMA_ATUALIZACAO();
                tv1.SetPadding(0, 10, 0, 0);
                ln.AddView(tv1);

                CustomFormEditText editText1 = null;

                editText1 = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                editText1.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1f);
                editText1.FocusableInTouchMode = true;
                // A null update date gives null text, so the field is shown empty rather than with
                // a default date.
                editText1.Text = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.DataHoraAtualizacao?.ToShortDateString();
                editText1.ImeOptions = ImeAction.Done;
                editText1.attr_maxLength = 15;
                editText1.Enabled = false;
                editText1.ContentDescription = "Data";
                editText1.Commit();
                ln.AddView(editText1);

                editText1.Commit();

                editText1.SetSingleLine(false);
                // The single-product row appears only when the evaluation points to a product. The
                // product-list rows below are independent, so both can appear together.
                if(CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.CampoDemonstrativoProdutoEntidade != null)
                {
                    var tv2 = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                    tv2.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    tv2.Text = Drarator.Commom.TZ.TXT_PRODUTO();
                    tv2.SetPadding(0, 10, 0, 0);
                    ln.AddView(tv2);

                    CustomFormEditText editText2 = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                    editText2.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1f);
                    editText2.FocusableInTouchMode = true;
                    editText2.Text = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.CampoDemonstrativoProdutoEntidade.ProdutoEntidade.Descricao;
                    editText2.ImeOptions = ImeAction.Done;
                    editText2.attr_maxLength = 13;
                    editText2.Enabled = false;
                    editText2.ContentDescription = "Produto";
                    editText2.Commit();
                    ln.AddView(editText2);

                    editText2.Commit();

                    editText2.SetSingleLine(false);
                }

                // Adds one heading, then one disabled field per linked product, in list order. An
                // empty list adds nothing at all, not even the heading.
                if (CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.listaQuestionarioGeralAplicadoProduto.Count > 0)
                {
                    var tv2 = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                    tv2.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    tv2.Text = Drarator.Commom.TZ.TXT_PRODUTOS();
                    tv2.SetPadding(0, 10, 0, 0);
                    ln.AddView(tv2);

                    foreach (QuestionarioGeralAplicadoProduto item in CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.listaQuestionarioGeralAplicadoProduto)
                    {
                        CustomFormEditText editText2 = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                        editText2.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1f);
                        editText2.FocusableInTouchMode = true;
                        editText2.Text = item.CampoDemonstrativoProdutoEntidade.ProdutoEntidade.Descricao;
                        editText2.ImeOptions = ImeAction.Done;
                        editText2.attr_maxLength = 13;
                        editText2.Enabled = false;
                        editText2.ContentDescription = "Produto";
                        editText2.Commit();
                        ln.AddView(editText2);

                        editText2.Commit();

                        editText2.SetSingleLine(false);
                    }
                }

                // The culture row appears only when the configurator limits results to the order's
                // crop season and the evaluation has a season set.
                if ((ConfiguradorCampoDemonstrativo.AvaliacaoResultados == ConfiguradorCampoDemonstrativoAvaliacaoResultadosEnum.SomenteSafraDoPedido) && CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.CampoDemonstrativoEntidade.IDSafra != null)
                {
                    var tv2 = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                    tv2.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    tv2.Text = Drarator.Commom.TZ.TXT_CULTURA();
                    tv2.SetPadding(0, 10, 0, 0);
                    ln.AddView(tv2);

                    CustomFormEditText editText2 = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                    editText2.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1f);
                    editText2.FocusableInTouchMode = true;

                    // The culture is fetched using the season's IDCultura, and only its
                    // description is displayed.
                    var cultura = await new CulturaBO().GetAsync(CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.CampoDemonstrativoEntidade.SafraEntidade.IDCultura, true);
                    editText2.Text = cultura.Descricao;
                    editText2.ImeOptions = ImeAction.Done;
                    editText2.attr_maxLength = 13;
                    editText2.Enabled = false;
                    editText2.ContentDescription = "Cultura";
                    editText2.Commit();
                    ln.AddView(editText2);

                    editText2.Commit();

                    editText2.SetSingleLine(false);
                }

                // Added before any question block, so the header always sits at the top of the
                // table.
                ovTL_Parent.AddView(ln);

                // i counts questions in display order and feeds the id, weight and position passed
                // to AdicionarQuestao.
                int i = 0;

                // The query is ordered by Ordem again here. Questions with equal Ordem keep their
                // list order, because OrderBy is a stable sort.
                foreach (QuestionarioGeralQuestao item in dados.OrderBy(d => d.Ordem))
                {
                    // The first question gets 2 and every later one gets 1.
                    int peso = i > 0 ? 1 : 2;
                    // The view ID counts up from 999999. For example, the third question (i = 2)
                    // gets 1000001, which the Data case uses to find its own field.
                    int idItem = 999999 + i;
                    // AdicionarQuestao contains no await, so each call builds and adds its whole
                    // block before returning, and the blocks end up in loop order.
                    AdicionarQuestao(idItem, "dd", peso, i, item);
                    i++;
                }

                // The related-documents section is built only when the questionnaire is set to use
                // related documents.
                if (CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado != null && CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.QuestionarioGeralEntidade.UtilizaDocumentoRelacionado)
                {
                    // Only the document entities are kept. Their list order sets the number suffix
                    // in each row's ContentDescription.
                    var DocumentosRelacionados = CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.QuestionarioGeralEntidade.listaQuestionarioGeralDocumentoRelacionado.Select(x => x.DocumentoDeRelacionamentoEntidade).ToList();

                    LinearLayout ll = new LinearLayout(Context);
                    ll.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                    ll.Orientation = Orientation.Vertical;
                    ll.SetPadding(0, 0, GetDp(10), 0);

                    var tv3 = new TextView(new ContextThemeWrapper(Context, Resource.Style.DesignDemonstrate_DataTime_Label), null, 0);
                    tv3.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    tv3.Text = "Documentos Relacionados";
                    tv3.SetPadding(0, 10, 0, 0);
                    ll.AddView(tv3);

                    // Each document becomes one horizontal row: its description on the left
                    // (weight 0.35) and a view button on the right (weight 0.65).
                    foreach (DocumentoDeRelacionamento doc in DocumentosRelacionados)
                    {
                        // Each row has its own try, so a failure while building one row shows a
                        // message and the remaining rows are still built.
                        try
                        {
                            LinearLayout ln1 = new LinearLayout(Context);
                            ln1.Orientation = Orientation.Horizontal;
                            ln1.SetPadding(0, 0, GetDp(10), GetDp(10));
                            ln1.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

                            LinearLayout ll1 = new LinearLayout(Context);
                            ll1.Orientation = Orientation.Horizontal;
                            ll1.SetPadding(0, 0, GetDp(10), 0);
                            ll1.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.35f);

                            CustomFormEditText editTextDoc = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                            editTextDoc.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                            editTextDoc.FocusableInTouchMode = true;
                            editTextDoc.Text = doc.Descricao;
                            editTextDoc.ImeOptions = ImeAction.Done;
                            // Caps the description at 950 characters; the length filter enforces
                            // that limit while typing.
                            editTextDoc.attr_maxLength = 950;
                            editTextDoc.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(editTextDoc.attr_maxLength) });
                            editTextDoc.attr_isRequired = false;
                            // IndexOf returns the first match, so if one document appears twice in
                            // the list, both rows get the same number.
                            editTextDoc.ContentDescription = "ovTXT_DocRelacionameno" + (DocumentosRelacionados.IndexOf(doc) + 1).ToString();
                            // The description is editable unless the screen is in view mode.
                            editTextDoc.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                            editTextDoc.Commit();

                            ll1.AddView(editTextDoc);
                            ln1.AddView(ll1);

                            //-- Buttons
                            LinearLayout ll2 = new LinearLayout(Context);
                            ll2.Orientation = Orientation.Horizontal;
                            ll2.SetPadding(0, 0, GetDp(10), 0);
                            ll2.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 0.65f);

                            // The button takes the default edit-text style, and its grey
                            // background is set just below.
                            Button button = new Button(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                            button.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                            button.FocusableInTouchMode = true;
                            button.Text = "Visualizar";
                            button.ImeOptions = ImeAction.Done;
                            editTextDoc.ContentDescription = "ovBTN_DocRelacionameno" + (DocumentosRelacionados.IndexOf(doc) + 1).ToString();
                            button.SetBackgroundResource(Resource.Drawable.Button_Cinza);
                            button.TextAlignment = TextAlignment.Center;
                            button.Gravity = GravityFlags.Center;
                            // In C# the foreach variable is new on each pass, so every button's
                            // handler opens the document of its own row.
                            button.Click += async (a, b) =>
                            {
                                await ExibirRelatorio(doc);
                            };

                            ll2.AddView(button);
                            ln1.AddView(ll2);

                            // The row is added to the section only after both of its halves are
                            // complete.
                            ll.AddView(ln1);

                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                        }
                    }

                    // The section is added after every question block, so it appears at the end of
                    // the table.
                    ovTL_Parent.AddView(ll);
                }

                // Runs only after the header, every question block and the documents section have
                // been added to ovTL_Parent.
                var itrans = el.ItensMenu(ovTL_Parent, incluirEditText: true, incluirCheckBox: true, incluirRadioButton: true);
                fv.PrepareValidation(itrans, false, true);
            }
            catch (Exception ex)
            {
                // Any failure not handled above closes the screen. The message is shown after
                // Finish is called.
                activity.Finish();
                DCUtils.MostraMensagem(ex.Message, posicaoMensagem: DCMessagePosition.Bottom);
            }
            finally
            {
                // Runs on both the success path and the failure path, so the menu is never left
                // disabled.
                ControlesDaTela(liberarControles: true);
            }
        }
         /// <summary>
         /// Entry point for the view buttons. An exception from preparing the PDF is shown as a
         /// message instead of escaping the async click handler.
         /// </summary>
         public async Task ExibirRelatorio(DocumentoDeRelacionamento DocumentoDeRelacionamento)
        {
            try
            {
                // Only failures raised before the delayed post reach this catch. GerarORelatorio
                // handles its own errors when it runs later.
                await ExibirDocumentoDeRelacionamento(DocumentoDeRelacionamento);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
        }

        /// <summary>
        /// Shows a progress dialog and builds the report HTML from the document and the
        /// evaluation's demonstration field. It then schedules PDF creation for later, and the
        /// dialog stays open until GerarORelatorio closes it.
        /// </summary>
        private async Task ExibirDocumentoDeRelacionamento(DocumentoDeRelacionamento DocumentoDeRelacionamento)
        {
            var tpd = new TransparentProgressDialog(Context, Resource.Drawable.pizza);
            tpd.Show();

            // A null document closes the dialog and shows a message to contact the administrator,
            // and nothing is generated.
            if (DocumentoDeRelacionamento == null)
            {
                tpd.Dismiss();
                DCUtils.MostraMensagem(
                    string.Empty,
                    "Não foi possível recuperar os dados do Documento de Relacionamento selecionado. Por gentileza, entre em contato com o Administrador do Sistema.",
                    posicaoMensagem: DCMessagePosition.Bottom);
                return;
            }

            // The PDF file is named after the document description plus ".pdf".
            var pdf = new DocumentoDeRelacionamentoPDF(Context, DocumentoDeRelacionamento.Descricao + ".pdf");
            string html;
            try
            {
                // Images are saved temporarily and included in the HTML. The second argument is
                // null, and the demonstration field comes from the applied questionnaire in the
                // controller.
                html = pdf.GravaImagensTEmporariamenteEPreparaHTML(DocumentoDeRelacionamento, null, CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.CampoDemonstrativoEntidade);
            }
            catch
            {
                // Closes the dialog before rethrowing, so the message shown by ExibirRelatorio is
                // not hidden behind the spinner.
                tpd.Dismiss();
                throw;
            }
            // new Handler() is bound to the looper of the current thread, which is the UI thread
            // when this runs from a click. Report generation therefore runs on that thread 5000 ms
            // later.
            new Handler().PostDelayed(() =>
            {
                GerarORelatorio(pdf, html, tpd);
            }, (5000));
        }

        /// <summary>
        /// Opens the PDF, writes the HTML into it and starts the viewer intent. EndPDF and Dismiss
        /// in finally run on every path, including after an error.
        /// </summary>
        public void GerarORelatorio(DocumentoDeRelacionamentoPDF pdf, string html, TransparentProgressDialog tpd)
        {
            // BeginPDF is called outside the try, so an exception from it skips EndPDF and leaves
            // the dialog open.
            pdf.BeginPDF();

            try
            {
                pdf.CreateReport(html);
                // StartActivity throws when no app can open the intent. That is the case reported
                // by the second message in the catch.
                Context.StartActivity(pdf.GetIntent());
            }
            catch (System.Exception ex)
            {
                // Shows the exception text first, then the no-viewer message.
                DCUtils.MostraMensagem(string.Empty, ex.Message, posicaoMensagem: DCMessagePosition.Bottom);
                DCUtils.MostraMensagem(string.Empty, "No Application Available to View PDF", posicaoMensagem: DCMessagePosition.Bottom);
                tpd.Dismiss();
            }
            finally
            {
                // The PDF is ended even when CreateReport or StartActivity failed.
                pdf.EndPDF();
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Passing false disables the five evaluation menu actions and shows the title-bar progress
        /// indicator; passing true does the reverse. PreencheTelaAvaliacao calls it at the start
        /// and in its finally block.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            // The progress indicator is visible exactly while the controls are locked.
            activity.SetProgressBarIndeterminateVisibility(!liberarControles);
            activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoGravarPesquisa).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoFinalizarPesquisa).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoExibirImagem).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoGravarImagem).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.IMenuCampoDemonstrativoIncluirImagem).SetEnabled(liberarControles);
        }

        /// <summary>
        /// Builds one vertical block for a question: a title label, then an input chosen by
        /// TipoOpcao and pre-filled from the question's stored answer. The block is added to
        /// ovTL_Parent even when building fails partway.
        /// </summary>
        private async void AdicionarQuestao(int id, string titulo, int peso, int position, QuestionarioGeralQuestao item)
        {
            // Created outside the try, so the block can still be added at the end after an
            // exception.
            LinearLayout ll = new LinearLayout(Context);
            try
            {
                ll.Orientation = Orientation.Vertical;
                // Matriz blocks get 20 px of bottom padding to separate their larger grid from the
                // next question.
                ll.SetPadding(0, 0, GetDp(10), item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.Matriz ? 20 : 0);

                var tv = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                tv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // The asterisk is added only to required yes/no questions. Required fields of
                // other types are marked through attr_isRequired instead.
                tv.Text = item.Descricao + (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.BooleanoSimNao && item.Obrigatorio ? "*" : "");
                tv.SetPadding(item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.Matriz ? 10 : 0, 10, 0, 0);

                CustomFormEditText editText = null;
                RadioGroup radioGroup = null;

                // The title is always the first child, so a failure later still leaves the
                // question's text on screen.
                ll.AddView(tv);

                // Captured by the Data click handler. Each question has its own flag, which stops
                // repeated taps from stacking several pickers.
                bool isDialogOpen = false;

                // Each case either sets editText or radioGroup for the common add-step after the
                // switch, or adds its views to ll directly (Matriz, LookupMultiplo, Anexo).
                switch (item.TipoOpcao)
                {
                    // A date question is a non-focusable field that opens a picker on click and
                    // stores the chosen date in RespostaData.
                    case QuestionarioGeralQuestaoTipoOpcao.Data:
                        isDialogOpen = false;
                        editText = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextEdit), null, 0);
                        editText.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 1f);
                        // Focus is turned off so a tap raises Click instead of bringing up the
                        // keyboard.
                        editText.Focusable = false;
                        editText.FocusableInTouchMode = false;
                        // A stored date is shown in the short date format of the current culture;
                        // no stored date leaves the field empty.
                        editText.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaData == null ? "" : item.ContainerQuestionarioGeralPreVisualizacao.RespostaData.Value.ToShortDateString();
                        editText.ContentDescription = "ovTXT_Data" + id.ToString();
                        // The view ID is set so FindEditText can look this field up in ll from the
                        // click sender.
                        editText.Id = id;
                        editText.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                        editText.attr_isRequired = item.Obrigatorio;

                        // The picker is opened only when no picker for this question is already
                        // open.
                        editText.Click += (sender, e) =>
                        {
                            if (!isDialogOpen)
                            {
                                isDialogOpen = true;
                                // Returns the sender itself, found in ll by its own ID, as a
                                // CustomFormEditText.
                                CustomFormEditText editText = FindEditText(sender, ll);
                                // Starts the picker on the date already shown, or on the current
                                // date from Contexto when the field is empty.
                                var data = DCExtension.ParseDateTime(((EditText)sender).Text) ?? Contexto.Instance.DataHoraAtual;

                                // DatePickerDialog months are 0-based, hence Month - 1. For
                                // example, 15/03 opens on month index 2. The date-set callback
                                // only updates the local data value.
                                var dataPicker = new DatePickerDialog(Context, (picker, arg) =>
                                {
                                    data = arg.Date;
                                }, data.Year, data.Month - 1, data.Day);

                                // Not cancelable, so the dialog closes only through the two
                                // buttons below, and each of them resets isDialogOpen.
                                dataPicker.SetCancelable(false);
                                // Save reads the date straight from the picker widget, writes it
                                // both to the field and to RespostaData, then hides the dialog.
                                dataPicker.SetButton(GetString(Resource.String.Salvar), (s1, s2) =>
                                {
                                    editText.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaData = dataPicker.DatePicker.DateTime;
                                    isDialogOpen = false;
                                    dataPicker.Hide();
                                });
                                // The second button clears the answer: empty text and a null
                                // RespostaData.
                                dataPicker.SetButton2(GetString(Resource.String.btn_No), (s1, s2) =>
                                {
                                    editText.Text = "";
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaData = null;
                                    isDialogOpen = false;
                                    dataPicker.Hide();
                                });
                                // isDialogOpen was set to true above this point, so the dialog is
                                // shown.
                                if(isDialogOpen)
                                    dataPicker.Show();
                                else
                                    dataPicker.Hide();
                            }
                        };                        
                        break;
                    // A selector question opens a separate activity where several options can be
                    // chosen. Here the field only displays the options already chosen.
                    case QuestionarioGeralQuestaoTipoOpcao.Seletor:
                        editText = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextEditLinear), null, 0);
                        editText.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 1f);
                        editText.SetWidth(10);
                        // The selector activity is started from this fragment with request code 0
                        // and receives the question ID.
                        editText.Click += (sender, e) =>
                        {
                            // Opens the activity only when the flag is clear; otherwise this click
                            // just resets the flag.
                            if (!multiseletorAberto)
                            {
                                Intent itMS = new Intent(Context, typeof(CampoDemonstrativoAvaliacaoOpcaoMultiActivity));
                                itMS.PutExtra("IDQuestionarioGeralQuestao", item.IDQuestionarioGeralQuestao);
                                StartActivityForResult(itMS, 0);
                                multiseletorAberto = true;
                            }
                            else
                            {
                                multiseletorAberto = false;
                            }
                        };
                        editText.Focusable = false;
                        editText.FocusableInTouchMode = false;
                        editText.attr_isRequired = item.Obrigatorio;
                        // The chosen option descriptions are joined with " - ". For example,
                        // options A and B are shown as "A - B", and no options show an empty
                        // field.
                        editText.Text = string.Join(" - ", item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaOpcao.Select(s => s.DescricaoOpcao).ToArray());
                        editText.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        editText.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                        editText.Commit();
                        break;
                    // A lookup question picks one option from a popup, and the choice is stored in
                    // RespostaOpcao.
                    case QuestionarioGeralQuestaoTipoOpcao.Lookup:
                        editText = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextEditLinear), null, 0);
                        editText.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 1f);
                        editText.SetWidth(10);
                        editText.Click += (sender, e) =>
                        {
                            // The popup gets the question title, its option list, the tapped
                            // field, a selection handler, a filter callback and a clear handler;
                            // the positional null and true arguments are passed as they stand.
                            activity.abreSeletorPopupLimitado(
                                item.Descricao,
                                item.listaQuestionarioGeralQuestaoOpcao, (View)sender,
                                (s1, e1) =>
                                {
                                    // The clicked row's item comes back as a Java object and is
                                    // converted to the option entity before it is shown and
                                    // stored.
                                    Java.Lang.Object selectedItem = e1.Parent.GetItemAtPosition(e1.Position);
                                    questaoOpcao = ObjectTypeHelper.Cast<QuestionarioGeralQuestaoOpcao>(selectedItem);
                                    ((EditText)sender).Text = questaoOpcao.DescricaoOpcao;
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao = questaoOpcao;
                                },
                                (descricao) =>
                                {
                                    // The filter callback ignores the text it receives and always
                                    // returns the question's full option list.
                                    return (item.listaQuestionarioGeralQuestaoOpcao);
                                },
                                null,
                                (ev, ar) =>
                                {
                                    // Clearing the popup stores a null option, so the question has
                                    // no answer again.
                                    questaoOpcao = null;
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao = questaoOpcao;
                                },
                                null,
                                true,
                                null);

                        };
                        // The field cannot take focus, so the user can only set the answer through
                        // the popup.
                        editText.Focusable = false;
                        editText.FocusableInTouchMode = false;
                        editText.attr_isRequired = item.Obrigatorio;
                        editText.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao != null ? item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao.DescricaoOpcao : "";
                        editText.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        editText.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                        editText.Commit();
                        break;
                    // A yes/no question is two radio buttons in one RadioGroup, so checking one
                    // unchecks the other.
                    case QuestionarioGeralQuestaoTipoOpcao.BooleanoSimNao:
                        // The group is left in radioGroup and added to ll after the switch.
                        radioGroup = new RadioGroup(Context);

                        RadioButton radioButton = new RadioButton(Context);
                        radioButton.Text = TZ.TXT_SIM();
                        radioButton.TextSize = 10;
                        radioButton.Gravity = GravityFlags.Center;
                        radioButton.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        radioButton.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;

                        // The yes button writes true when checked and false when unchecked. For
                        // example, moving from yes to no writes false on the uncheck, then false
                        // again when no is checked.
                        radioButton.CheckedChange += (sender, e) =>
                        {
                            if (e.IsChecked)
                            {
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool = true;
                            }
                            else
                            {
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool = false;
                            }
                        };

                        // A null answer leaves both buttons unchecked. The handler is attached
                        // before Checked is set, so restoring a value fires it and writes back the
                        // same value.
                        if (item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.HasValue)
                            radioButton.Checked = item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.Value;

                        // The no button is the mirror of the yes button: it writes false when
                        // checked and true when unchecked.
                        RadioButton radioButton1 = new RadioButton(Context);
                        radioButton1.Text = TZ.TXT_NAO();
                        radioButton1.TextSize = 10;
                        radioButton1.Gravity = GravityFlags.Center;
                        radioButton1.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        radioButton1.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                        radioButton1.CheckedChange += (sender, e) =>
                        {
                            if (e.IsChecked)
                            {
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool = false;
                            }
                            else
                            {
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool = true;
                            }
                        };

                        // Checked is set to the opposite of the stored answer, so the two buttons
                        // agree with each other.
                        if (item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.HasValue)
                            radioButton1.Checked = !item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.Value;

                        // Yes is added first, so it appears above no.
                        radioGroup.AddView(radioButton);
                        radioGroup.AddView(radioButton1);
                        break;

                    // A free-text question is written to RespostaTexto on every keystroke.
                    case QuestionarioGeralQuestaoTipoOpcao.Texto:
                        editText = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                        editText.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 1f);
                        editText.FocusableInTouchMode = true;
                        editText.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaTexto;
                        editText.ImeOptions = ImeAction.Done;
                        editText.attr_maxLength = 950;
                        // The length filter cuts input at 950 characters, the same value as
                        // attr_maxLength.
                        editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(editText.attr_maxLength) });
                        editText.attr_isRequired = item.Obrigatorio;
                        editText.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        editText.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                        // Any exception raised while storing the text is shown as a message
                        // instead of breaking the edit.
                        editText.TextChanged += (sender, e) =>
                        {
                            try
                            {
                                EditText editText = (EditText)sender;
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaTexto = editText.Text;

                            }
                            catch (Exception ex)
                            {
                                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                            }
                        };
                        editText.Commit();
                        break;
                    // A numeric question takes decimal input and keeps RespostaDecimal in step
                    // with the text.
                    case QuestionarioGeralQuestaoTipoOpcao.Numerico:
                        editText = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextDefault), null, 0);
                        editText.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 1f);
                        // Both the raw input type and the InputType are set, so the soft keyboard
                        // offers digits and a decimal separator.
                        editText.SetRawInputType(InputTypes.ClassNumber | InputTypes.NumberFlagDecimal);
                        editText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

                        editText.FocusableInTouchMode = true;
                        // A null decimal shows an empty field. Otherwise the value is shown with
                        // ToString in the current culture.
                        editText.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal == null ? "" : item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal.Value.ToString();
                        editText.ImeOptions = ImeAction.Done;
                        editText.attr_maxLength = 13;
                        editText.attr_isRequired = item.Obrigatorio;
                        editText.attr_casasDecimais = "2";
                        editText.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        editText.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
                        // Each change parses the whole field text again. A parse failure is shown
                        // as a message and leaves the previous value in place.
                        editText.TextChanged += (sender, e) =>
                        {
                            try
                            {
                                EditText editText = (EditText)sender;
                                // An empty field stores null rather than zero.
                                if (e.Text.Count() > 0)
                                {
                                    var val = editText.Text;
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal = val.ToDecimal();
                                }
                                else
                                {
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                            }
                        };
                        editText.Commit();
                        break;
                    // Matrix and multiple-lookup questions share one grid: for each column in
                    // Ordem, a column label, then each row label with its own small input. For
                    // example, 2 columns and 3 rows give 6 inputs.
                    case QuestionarioGeralQuestaoTipoOpcao.Matriz:
                    case QuestionarioGeralQuestaoTipoOpcao.LookupMultiplo:
                        // The green background sets the whole grid block apart from single-field
                        // questions.
                        ll.SetBackgroundResource(Resource.Drawable.labels_green_background);

                        if (editText != null)
                        {
                            ll.AddView(editText);
                            editText.SetSingleLine(false);
                        }


                        // Columns are the outer loop, so the grid is laid out as one column after
                        // another, each followed by all of its rows.
                        foreach (var coluna in item.listaQuestionarioGeralQuestaoOpcaoMatrizColuna.OrderBy(i => i.Ordem))
                        {
                            var tv1 = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                            tv1.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                            tv1.Text = coluna.DescricaoOpcao;
                            tv1.SetPadding(50, 15, 0, 0);
                            tv1.SetTextColor(Color.DarkSeaGreen);
                            ll.AddView(tv1);
                            // Row order is taken from Ordem, the same way for every column.
                            foreach (var linha in item.listaQuestionarioGeralQuestaoOpcaoMatrizLinha.OrderBy(i => i.Ordem))
                            {
                                var tv2 = new TextView(new ContextThemeWrapper(Context, Resource.Style.EditTextLabelGreen), null, 0);
                                tv2.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                                tv2.Text = linha.DescricaoOpcao;
                                tv2.SetPadding(50, 10, 0, 0);
                                ll.AddView(tv2);
                                // Each cell input has weight 0.5 and a 0 dp height, and is wrapped
                                // below in its own padded layout.
                                var editText1 = new CustomFormEditText(new ContextThemeWrapper(Context, Resource.Style.EditTextEdit_Mini), null, 0);
                                editText1.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 0.5f);
                                // The stored answer for a cell is the entry that matches both the
                                // column option ID and the row option ID. The first match wins,
                                // and no match means an empty cell.
                                var resposta = item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz.Where((ContainerQuestionarioGeralMatrizPreVisualizacao x) => x.IDQuestionarioGeralQuestaoOpcaoColuna == coluna.IDQuestionarioGeralQuestaoOpcao && x.IDQuestionarioGeralQuestaoOpcaoLinha == linha.IDQuestionarioGeralQuestaoOpcao)?.FirstOrDefault();
                                editText1.SetHeight(10);
                                // Matriz cells are decimal and stored in Resposta. LookupMultiplo
                                // cells are plain text and stored in RespostaString.
                                if (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.Matriz)
                                {
                                    editText1.SetRawInputType(InputTypes.ClassNumber | InputTypes.NumberFlagDecimal);
                                    editText1.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                                    editText1.Text = resposta == null ? "" : resposta.Resposta?.ToString();
                                    editText1.attr_casasDecimais = "2";
                                }
                                else
                                {
                                    // LookupMultiplo cells use a text keyboard and show
                                    // RespostaString, or an empty field when no answer exists.
                                    editText1.SetRawInputType(InputTypes.ClassText);
                                    editText1.InputType = InputTypes.ClassText;
                                    editText1.Text = resposta != null ? resposta.RespostaString : "";
                                }
                                editText1.FocusableInTouchMode = true;
                                editText1.ImeOptions = ImeAction.Done;
                                editText1.attr_maxLength = 13;
                                editText1.attr_isRequired = item.Obrigatorio;
                                editText1.ContentDescription = "ovTXT_Resposta" + position.ToString();
                                editText1.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;

                                // The shared cell handler updates every entry matching this cell's
                                // column and row. If none matches, it adds a new entry, so after
                                // the first call the cell always has one.
                                Action<object, TextChangedEventArgs> TextChangedEvent = (a, b) =>
                                {
                                    try
                                    {
                                        // flag records whether any entry matched, so a new entry
                                        // is added only when none did.
                                        bool flag = false;
                                        EditText editText = (EditText)a;
                                        foreach (var matriz in item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz)
                                        {
                                            if (matriz.IDQuestionarioGeralQuestaoOpcaoColuna == coluna.IDQuestionarioGeralQuestaoOpcao && matriz.IDQuestionarioGeralQuestaoOpcaoLinha == linha.IDQuestionarioGeralQuestaoOpcao)
                                            {
                                                if (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.Matriz)
                                                {
                                                    matriz.Resposta = b.Text.Count() > 0 ? editText.Text.ToDecimal() : null;
                                                }
                                                else
                                                {
                                                    matriz.RespostaString = b.Text.Count() > 0 ? editText.Text : null;
                                                }
                                                flag = true;
                                            }
                                        }
                                        // No entry exists for this column and row yet, so one is
                                        // created with the current value.
                                        if (!flag)
                                        {
                                            if (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.Matriz)
                                            {
                                                item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz.Add(new ContainerQuestionarioGeralMatrizPreVisualizacao()
                                                {
                                                    IDQuestionarioGeralQuestaoOpcaoColuna = coluna.IDQuestionarioGeralQuestaoOpcao,
                                                    IDQuestionarioGeralQuestaoOpcaoLinha = linha.IDQuestionarioGeralQuestaoOpcao,
                                                    Resposta = b.Text.Count() > 0 ? editText.Text.ToDecimal() : null
                                                });
                                            }
                                            else
                                            {
                                                item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz.Add(new ContainerQuestionarioGeralMatrizPreVisualizacao()
                                                {
                                                    IDQuestionarioGeralQuestaoOpcaoColuna = coluna.IDQuestionarioGeralQuestaoOpcao,
                                                    IDQuestionarioGeralQuestaoOpcaoLinha = linha.IDQuestionarioGeralQuestaoOpcao,
                                                    RespostaString = b.Text.Count() > 0 ? editText.Text : null
                                                });
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                                    }
                                };
                                // The handler is also called once directly below, so it is kept in
                                // a variable instead of written inline.
                                editText1.TextChanged += (sender, e) =>
                                {
                                    TextChangedEvent(sender, e);
                                };
                                editText1.Commit();

                                // Runs the handler once with the text the cell starts with. Every
                                // rendered cell therefore has an entry in ListRespostaMatriz
                                // before any edit, holding null when it is empty.
                                TextChangedEvent(editText1, new TextChangedEventArgs(editText1.Text, 0, 0, 0));

                                // Each cell gets its own wrapper, indented 50 px to line up under
                                // its row label.
                                var ll1 = new LinearLayout(Context);
                                ll1.Orientation = Orientation.Vertical;
                                ll1.SetPadding(50, 0, GetDp(10), 10);
                                ll1.AddView(editText1);

                                ll.AddView(ll1);
                            }
                        }
                        break;
                    // An attachment question is a single button whose Tag carries the question ID
                    // for ButtonClickListener.
                    case QuestionarioGeralQuestaoTipoOpcao.Anexo:
                        Button button = new Button(Context);
                        button.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, GetDp(0), 1f);
                        button.SetBackgroundColor(Color.LightGray);
                        button.SetTextColor(Color.White);
                        button.Text = item.Descricao;
                        // Tag is the only link between the button and its question when it is
                        // clicked.
                        button.Tag = item.IDQuestionarioGeralQuestao;
                        button.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                        // The listener gets the host activity as its context.
                        button.SetOnClickListener(new ButtonClickListener(activity));

                        ll.AddView(button);
                        break;
                }

                // Common step after the switch: attach the single edit text or the radio group
                // built above. Matriz is excluded because its cells were already added inside the
                // grid.
                if (radioGroup == null)
                {
                    // Questions that built neither an edit text nor a group, such as Anexo,
                    // already added their views above and skip this step.
                    if (editText != null && item.TipoOpcao != QuestionarioGeralQuestaoTipoOpcao.Matriz)
                    {
                        ll.AddView(editText);
                        editText.SetSingleLine(false);
                    }
                }
                else
                {
                    // Yes/no questions add their radio group in place of an edit text.
                    ll.AddView(radioGroup);
                }
            }
            catch (Exception ex)
            {
                // A failure while building one question is shown as a message, and the remaining
                // questions are still built.
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }

            // Outside the try, so every question adds its block, even one left partly built by an
            // error.
            ovTL_Parent.AddView(ll);
        }

        /// <summary>
        /// Resolves the sender to the CustomFormEditText with the same ID inside ll. For the Data
        /// case that is the tapped field itself, returned with its custom type.
        /// </summary>
        private CustomFormEditText FindEditText(object sender, LinearLayout ll)
        {
            EditText editText = (EditText)sender;
            int tb01ID = editText.Id;
            // Returns null when no view with that ID is found inside ll.
            return ll.FindViewById<CustomFormEditText>(tb01ID);
        }

        /// <summary>
        /// Converts dp to pixels and rounds to the nearest whole pixel. At density 2.0, 10 dp gives
        /// 20.5, cast to 20; at density 1.5, 10 dp gives 15.5, cast to 15.
        /// </summary>
        private int GetDp(int value)
        {
            // Adding 0.5 before the truncating int cast rounds to the nearest pixel instead of
            // always rounding down.
            return (int)(value * Resources.DisplayMetrics.Density + 0.5f);
        }

        /// <summary>
        /// Overridden only to react when the fragment is shown; the getter returns the base value
        /// unchanged.
        /// </summary>
        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                // The base value is stored first. Whenever the fragment becomes visible,
                // AlterouRegistro is then set to true on the controller.
                base.UserVisibleHint = value;
                if (value)
                {
                    CampoDemonstrativoAvaliacaoController.AlterouRegistro = true;
                }
            }
        }
    }
}
