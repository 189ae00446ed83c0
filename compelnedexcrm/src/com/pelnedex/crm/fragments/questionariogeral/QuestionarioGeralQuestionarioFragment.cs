/*
 * Builds the screen where a general questionnaire is answered. It loads the questionnaire model
 * and its applied instance, then creates one block of input widgets per question, sorted by Ordem.
 * Each widget writes the user's input straight into its question's
 * ContainerQuestionarioGeralPreVisualizacao, so these methods share one state: the applied
 * questionnaire held in the static QuestionarioGeralController. OnCreateView inflates the layout
 * once and starts PreencheTelaAvaliacao, which calls AdicionarQuestao for each question.
 * ControlesDaTela locks the activity's menu while loading runs. When
 * QuestionarioGeralController.ModoVisualizacao is set, the inputs are built disabled.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral;
using com.pelnedex.crm.com.pelnedex.crm.adapters.questionariogeral;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.fragments.questionariogeral
{
    /// <summary>
    /// Depends on static state in QuestionarioGeralController and
    /// QuestionarioGeralActivity.ConsultaQuestionarioGeral, so both must be filled in before the
    /// view is created.
    /// </summary>
    public class QuestionarioGeralQuestionarioFragment : CRMFragment
    {
        /// <summary>
        /// Root view, inflated on the first OnCreateView call. Later calls return this already
        /// built form instead of rebuilding it.
        /// </summary>
        View view;
        /// <summary>
        /// Casts the base class's newActivity on every access and throws InvalidCastException if
        /// the host is not a QuestionarioGeralActivity.
        /// </summary>
        QuestionarioGeralActivity activity { get { return (QuestionarioGeralActivity)newActivity; } }
        /// <summary>
        /// Holds the last option picked or cleared in any single-choice list. All UnicaLista
        /// questions share this one field, so it reflects only the most recent action.
        /// </summary>
        QuestionarioGeralQuestaoOpcao questaoOpcao;
        /// <summary>
        /// Toggled by clicks on multiple-choice fields. While false, the next click opens the
        /// option activity; while true, the next click only resets the flag.
        /// </summary>
        bool multiseletorAberto = false;

        //------------------------------------------
        // criar controles
        public TableLayout ovTL_Parent { get { return view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }
        /// <summary>
        /// Like ovTL_Parent, these properties search the inflated view on every access. They must
        /// not be read before OnCreateView has set view, or a NullReferenceException follows.
        /// </summary>
        public TableLayout ovTL_Listagem { get { return view.FindViewById<TableLayout>(Resource.Id.ovTL_Listagem); } }
        public ListView ovLV_Listagem { get { return view.FindViewById<ListView>(Resource.Id.ovLV_Listagem); } }
        //------------------------------------------

        public override async void OnCreate(Bundle savedInstanceState)
        {
            // The menu calls go through activity.iMenu with ?., so when the activity has no menu
            // yet each whole call chain is skipped rather than failing.
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // When the controller already holds an applied questionnaire, FLP is hidden and FLA is
            // shown only outside view mode. FLE and FLC are hidden in every case.
            if (QuestionarioGeralController.QuestionarioGeralAplicado != null)
            {
                activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeraApp_FLP).SetVisible(false);
                activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeralApp_FLA).SetVisible(!QuestionarioGeralController.ModoVisualizacao);
            }
            activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeralApp_FLE).SetVisible(false);
            activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeralApp_FLC).SetVisible(false);
        }

        /// <summary>
        /// Builds the form only on the first call. Inflation must come first because ovTL_Parent
        /// reads view. The activity's elementForm and formValidation are then prepared on the fresh
        /// container before questions are loaded.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                // attachToRoot is false, so the container attaches the returned view itself.
                view = inflater.Inflate(Resource.Layout.activityQuestionarioGeralQuestionario, container, false);
                activity.elementForm = activity.elementsLayout.ItensMenu(ovTL_Parent);
                activity.formValidation.PrepareValidation(activity.elementForm);
                // This method is async void and returns at its first await. The view is therefore
                // returned while questions are still loading, and their widgets appear once
                // loading completes. Its errors are handled inside it.
                PreencheTelaAvaliacao();
            }

            return view;
        }

        /// <summary>
        /// Loads the model and the applied questionnaire, then rebuilds ovTL_Parent from scratch
        /// with one block per question.
        /// </summary>
        public async void PreencheTelaAvaliacao()
        {

            // Locks the menu and shows the progress indicator. The finally block unlocks them
            // again, including after an error.
            ControlesDaTela(false);
            try
            {
                var qgBO = new QuestionarioGeralBO();
                // The model is looked up by IDQuestionarioGeral from the activity's static query.
                // Its IncluirAnexos flag alone decides QuestionarioGeralController.ExibeImagens.
                var qa = await qgBO.GetAsync(QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDQuestionarioGeral);
                if (qa.IncluirAnexos)
                {
                    QuestionarioGeralController.ExibeImagens = true;
                }
                else
                {
                    QuestionarioGeralController.ExibeImagens = false;
                }
                // There are three cases. A real id with nothing in memory loads the saved
                // instance. Id -1 with nothing in memory creates a new instance from the model.
                // When emMemoria is true, the controller's current instance and its answers are
                // kept.
                if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDQuestionarioGeralAplicado != -1 && !QuestionarioGeralController.emMemoria)
                {
                    //id != -1 pega o aplicado existente 
                    var qgaBO = new QuestionarioGeralAplicadoBO();
                    QuestionarioGeralController.QuestionarioGeralAplicado = await qgaBO.GetAsync(QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDQuestionarioGeralAplicado, true, false);
                }
                else if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDQuestionarioGeralAplicado == -1 && !QuestionarioGeralController.emMemoria)
                {
                    //id -1 cria um QGA vazio com a lista de questões do modelo
                    var qgaBO = new QuestionarioGeralAplicadoBO();
                    QuestionarioGeralController.QuestionarioGeralAplicado = await qgaBO.GetNovoAsync(QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDQuestionarioGeral);
                }
                // Clearing first means a repeated call replaces the form instead of appending a
                // second copy.
                ovTL_Parent.RemoveAllViews();
                // Sorted by Ordem, so questions with Ordem 3, 1, 2 are shown as 1, 2, 3. Questions
                // with equal Ordem keep their list order, since OrderBy is stable.
                var perguntas = QuestionarioGeralController.QuestionarioGeralAplicado.QuestionarioGeralEntidade.listaQuestionarioGeralQuestao.OrderBy(x => x.Ordem);
                LinearLayout questaoComRelacionamento = new LinearLayout(Context);
                questaoComRelacionamento.Orientation = Android.Widget.Orientation.Vertical;
                // An empty container goes in before the first question. Its GetDp(10) right
                // padding matches the padding of the question blocks.
                questaoComRelacionamento.SetPadding(0, 0, GetDp(10), 0);
                ovTL_Parent.AddView(questaoComRelacionamento);
                // i is both the question's position and part of its view id, 999999 + i. The third
                // question (i = 2) gets id 1000001, so each question's id is distinct for
                // FindEditText.
                int i = 0;
                foreach (var questao in perguntas)
                {
                    var peso = i > 0 ? 1 : 2;
                    // AdicionarQuestao contains no await, so it finishes here and appends its
                    // block before the spacer below. The result is question, spacer, question,
                    // spacer.
                    AdicionarQuestao(999999 + i, "dd", peso, i, questao);
                    LinearLayout ll = new LinearLayout(Context);
                    ll.Orientation = Android.Widget.Orientation.Vertical;
                    ll.SetPadding(0, 0, 0, 20);
                    ovTL_Parent.AddView(ll);
                    i++;
                }
                //Só exibe o questionario que tem relacionamento se ele tiver operação vinculada 
                if (QuestionarioGeralController.QuestionarioGeralAplicado.QuestionarioGeralEntidade.UtilizaDocumentoRelacionado)
                {
                    // The related-documents list is shown only when the model uses related
                    // documents. Its adapter receives each related entry's document entity plus
                    // the current query.
                    ovTL_Listagem.Visibility = Android.Views.ViewStates.Visible;
                    var search = new DocumentosRelacionadosAdapter(activity, QuestionarioGeralController.QuestionarioGeralAplicado.QuestionarioGeralEntidade.listaQuestionarioGeralDocumentoRelacionado.Select(x => x.DocumentoDeRelacionamentoEntidade).ToList(), QuestionarioGeralActivity.ConsultaQuestionarioGeral);
                    ovLV_Listagem.Adapter = search;
                }
                var fields = el.ItensMenu(ovTL_Parent, true, true, true);
                fv.PrepareValidation(fields);
            }
            catch (Exception ex)
            {
                // Any failure while loading closes the screen and shows the exception message at
                // the bottom.
                activity.Finish();
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                ControlesDaTela(true);
            }
        }

        /// <summary>
        /// Builds one question block: a title plus the input that matches TipoOpcao. Each input's
        /// events write into item.ContainerQuestionarioGeralPreVisualizacao, and the block is then
        /// appended to ovTL_Parent.
        /// </summary>
        private async void AdicionarQuestao(int id, String titulo, int peso, int position, QuestionarioGeralQuestao item)
        {

            Boolean eMatriz = (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.MatrizNumeral || item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.MatrizTexto);
            // Created outside the try, so if building fails the message is shown and the partly
            // built block is still appended at the end.
            LinearLayout ll = new LinearLayout(Context);
            try
            {
                ll.Orientation = Android.Widget.Orientation.Vertical;
                // Matrix questions get extra bottom padding here, an indented title and, in their
                // case below, a bordered background, because their content is a series of labelled
                // cells.
                ll.SetPadding(0, 0, GetDp(10), eMatriz ? 20 : 0);
                TextView tvTitulo = new TextView(new Android.Views.ContextThemeWrapper(Context, Resource.Style.TableLayoutLabel), null, 0);
                tvTitulo.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // Only required Booleano questions get a trailing asterisk: a required yes/no
                // question titled "Possui filial?" shows "Possui filial?*". Other types carry the
                // requirement through attr_isRequired instead.
                tvTitulo.Text = $"{item.Descricao}{(item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.Booleano && item.Obrigatorio ? "*" : "")}";
                tvTitulo.SetPadding((eMatriz ? 10 : 0), 10, 0, 0);
                CustomFormEditText editValue = null;
                RadioGroup rg = null;
                int novoPosition = position;
                ll.AddView(tvTitulo);
                // Shared by the date field's click handler and the dialog buttons, so a second tap
                // while the picker is open does not open another one.
                var isDialogOpen = false;

                switch (item.TipoOpcao)
                {
                    case QuestionarioGeralQuestaoTipoOpcao.Data:
                        // Dates are entered through a dialog only. The field is neither focusable
                        // nor focusable in touch mode, so tapping it opens no keyboard.
                        editValue = new CustomFormEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.FormularioCelEditTextData), null, 0);
                        editValue.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                        editValue.Focusable = false;
                        editValue.FocusableInTouchMode = false;
                        // Shows the stored date in the device's short date format, or an empty
                        // string when RespostaData has no value.
                        editValue.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaData.HasValue ? item.ContainerQuestionarioGeralPreVisualizacao.RespostaData.Value.ToShortDateString() : "";
                        editValue.ContentDescription = "ovTXT_Data" + id.ToString();
                        // The id 999999 + position lets FindEditText find this field again inside
                        // ll from the click handler.
                        editValue.Id = id;
                        editValue.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        editValue.attr_isRequired = item.Obrigatorio;
                        editValue.Commit();
                        editValue.Click += delegate (object sender, EventArgs e)

                        {
                            if (!isDialogOpen)
                            {
                                isDialogOpen = true;
                                var editText = FindEditText(sender, ll);
                                // The picker starts from the date in the field. When ParseDateTime
                                // yields null, it starts from Contexto.Instance.DataHoraAtual
                                // instead.
                                DateTime data = DCExtension.ParseDateTime(((EditText)sender).Text) ?? Contexto.Instance.DataHoraAtual;
                                // DatePickerDialog uses zero-based months, hence Month - 1: 15
                                // March (Month 3) opens on index 2. The date-set callback updates
                                // only the local data variable; the stored answer comes from the
                                // OK button.
                                DatePickerDialog dataPicker = new DatePickerDialog(Context, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
                                {
                                    data = arg.Date;

                                }, data.Year, data.Month - 1, data.Day);
                                // Not cancelable, so the dialog closes only through OK or LIMPAR,
                                // and both reset isDialogOpen. If the dialog closed any other way,
                                // the flag would stay set and block the picker from opening again.
                                dataPicker.SetCancelable(false);

                                dataPicker.SetButton(GetString(Resource.String.res_OK), (s1, s2) =>
                                {
                                    // OK reads the picker's current date directly and writes it to
                                    // both the field text and RespostaData.
                                    editText.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaData = dataPicker.DatePicker.DateTime;
                                    isDialogOpen = false;
                                    dataPicker.Hide();
                                });
                                dataPicker.SetButton2(GetString(Resource.String.res_LIMPAR), (s1, s2) =>
                                {
                                    // LIMPAR clears both the field text and the stored answer,
                                    // putting RespostaData back to null.
                                    editText.Text = "";
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaData = null;
                                    isDialogOpen = false;
                                    dataPicker.Hide();
                                });

                                if (isDialogOpen)
                                {
                                    dataPicker.Show();
                                }
                                else
                                {
                                    dataPicker.Hide();
                                }
                            };
                        };

                        break;
                    case QuestionarioGeralQuestaoTipoOpcao.MatrizTexto:
                    case QuestionarioGeralQuestaoTipoOpcao.MatrizNumeral:
                        // The bordered background groups the whole matrix visually as one
                        // question.
                        ll.SetBackgroundResource(Resource.Drawable.layoutbordered);

                        if (editValue != null)
                        {
                            ll.AddView(editValue);
                            editValue.SetSingleLine(false);
                        }
                       
                        // Layout is column-major: each column label comes first, followed by every
                        // row label with its own input. Two columns and three rows give 2 column
                        // labels, 6 row labels and 6 inputs.
                        foreach (var coluna in item.listaQuestionarioGeralQuestaoOpcaoMatrizColuna)
                        {
                            TextView tvColuna = new TextView(new Android.Views.ContextThemeWrapper(Context, Resource.Style.TableLayoutLabel), null, 0);
                            tvColuna.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                            tvColuna.Text = coluna.DescricaoOpcao;
                            tvColuna.SetPadding(50, 15, 0, 0);
                            tvColuna.SetTextColor(Android.Graphics.Color.DarkSeaGreen);
                            ll.AddView(tvColuna);
                            foreach (var linha in item.listaQuestionarioGeralQuestaoOpcaoMatrizLinha)
                            {
                                TextView tvLinha = new TextView(new Android.Views.ContextThemeWrapper(Context, Resource.Style.TableLayoutLabel), null, 0);
                                tvLinha.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                                tvLinha.Text = linha.DescricaoOpcao;
                                tvLinha.SetPadding(50, 10, 0, 0);
                                ll.AddView(tvLinha);
                                CustomFormEditText editValueMatriz = null;
                                editValueMatriz = new CustomFormEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.FormularioCelEditTextCelular), null, 0);
                                editValueMatriz.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 0.5f);
                                // Pre-fills the cell from the answer whose column id and row id
                                // both match. FirstOrDefault gives null when the cell has no
                                // answer yet.
                                var resposta = item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz.Where(x => x.IDQuestionarioGeralQuestaoOpcaoColuna == coluna.IDQuestionarioGeralQuestaoOpcao && x.IDQuestionarioGeralQuestaoOpcaoLinha == linha.IDQuestionarioGeralQuestaoOpcao);
                                ContainerQuestionarioGeralMatrizPreVisualizacao respostaClasse = null;
                                if (resposta != null)
                                {
                                    respostaClasse = resposta.FirstOrDefault();
                                }
                                editValueMatriz.SetHeight(10);
                                // Numeric matrices use a decimal keyboard and show the stored
                                // Resposta. Text matrices use a text keyboard and show
                                // RespostaString.
                                if (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.MatrizNumeral)
                                {
                                    editValueMatriz.SetRawInputType(InputTypes.ClassNumber | InputTypes.NumberFlagDecimal);
                                    editValueMatriz.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                                    // Resposta?.ToString() yields null for a missing decimal,
                                    // which leaves the field empty.
                                    editValueMatriz.Text = respostaClasse == null ? "" : respostaClasse.Resposta?.ToString();
                                    editValueMatriz.attr_casasDecimais = "2";
                                }
                                else
                                {
                                    editValueMatriz.SetRawInputType(InputTypes.ClassText);
                                    editValueMatriz.InputType = InputTypes.ClassText;
                                    editValueMatriz.Text = respostaClasse != null ? respostaClasse.RespostaString : "";
                                }
                                editValueMatriz.FocusableInTouchMode = true;
                                editValueMatriz.ImeOptions = ImeAction.Done;
                                editValueMatriz.attr_maxLength = 13;
                                editValueMatriz.attr_isRequired = item.Obrigatorio;
                                editValueMatriz.ContentDescription = "ovTXT_Resposta" + novoPosition.ToString();
                                editValueMatriz.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                                // Each change updates the stored answer for this column and row.
                                // The loop updates any matching entries, and if none exists it
                                // appends one. Entries are added only for cells the user has typed
                                // in, and emptying a cell stores null instead of removing its
                                // entry.
                                editValueMatriz.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
                                {
                                    try
                                    {
                                        Boolean existeResposta = false;
                                        EditText auxControle = (EditText)sender;
                                        foreach (var y in item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz)
                                        {
                                            if (y.IDQuestionarioGeralQuestaoOpcaoColuna == coluna.IDQuestionarioGeralQuestaoOpcao
                                                && y.IDQuestionarioGeralQuestaoOpcaoLinha == linha.IDQuestionarioGeralQuestaoOpcao)
                                            {
                                                if (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.MatrizNumeral)
                                                {
                                                    // e.Text is the whole new field text, so a non-empty
                                                    // field is converted with ToDecimal and an empty one
                                                    // stores null.
                                                    y.Resposta = e.Text.Count() > 0 ? (auxControle.Text.ToDecimal()) : null;
                                                }
                                                else
                                                {
                                                    y.RespostaString = e.Text.Count() > 0 ? auxControle.Text : null;
                                                }
                                                existeResposta = true;
                                            }
                                        }
                                        if (!existeResposta)
                                        {
                                            if (item.TipoOpcao == QuestionarioGeralQuestaoTipoOpcao.MatrizNumeral)
                                            {
                                                item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz.Add(
                                                    new ContainerQuestionarioGeralMatrizPreVisualizacao()
                                                    {
                                                        IDQuestionarioGeralQuestaoOpcaoColuna = coluna.IDQuestionarioGeralQuestaoOpcao,
                                                        IDQuestionarioGeralQuestaoOpcaoLinha = linha.IDQuestionarioGeralQuestaoOpcao,
                                                        Resposta = e.Text.Count() > 0 ? (auxControle.Text.ToDecimal()) : null,
                                                    }
                                                );
                                            }
                                            else
                                            {
                                                item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaMatriz.Add(
                                                    new ContainerQuestionarioGeralMatrizPreVisualizacao()
                                                    {
                                                        IDQuestionarioGeralQuestaoOpcaoColuna = coluna.IDQuestionarioGeralQuestaoOpcao,
                                                        IDQuestionarioGeralQuestaoOpcaoLinha = linha.IDQuestionarioGeralQuestaoOpcao,
                                                        RespostaString = e.Text.Count() > 0 ? auxControle.Text : null,
                                                    }
                                                );
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Errors raised in the handler are shown as a centred
                                        // message, and the field keeps working.
                                        DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
                                    }
                                };
                                editValueMatriz.Commit();
                                // Each cell input sits in its own padded container, indented to
                                // line up under its row label.
                                LinearLayout ll1 = new LinearLayout(Context);
                                ll1.Orientation = Android.Widget.Orientation.Vertical;
                                ll1.SetPadding(50, 0, GetDp(10), 10);
                                ll1.AddView(editValueMatriz);
                                ll.AddView(ll1);
                            }
                        }
                        break;
                    case QuestionarioGeralQuestaoTipoOpcao.Multiplo:
                        // Multiple-choice answers are picked in
                        // QuestionarioGeralOpcaoMultiActivity, which is started with the question
                        // id and request code 0.
                        editValue = new CustomFormEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.FormularioCelEditTextDropDownKey), null, 0);
                        editValue.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                        editValue.SetWidth(10);
                        editValue.Click += delegate
                        {
                            // The flag alternates on each click. A click while it is false starts
                            // the activity and sets it; a click while it is true only clears it
                            // and opens nothing.
                            if (!multiseletorAberto)
                            {
                                Intent intent = new Intent(Context, typeof(QuestionarioGeralOpcaoMultiActivity));
                                intent.PutExtra("IDQuestionarioGeralQuestao", item.IDQuestionarioGeralQuestao);
                                StartActivityForResult(intent, 0);
                                multiseletorAberto = true;
                            }
                            else
                            {
                                multiseletorAberto = false;
                            }
                        };
                        editValue.Focusable = false;
                        editValue.FocusableInTouchMode = false;
                        editValue.attr_isRequired = item.Obrigatorio;
                        // Shows the options already chosen, joined by " - ": options A and B
                        // become "A - B". An empty list shows an empty field.
                        editValue.Text = string.Join(" - ", item.ContainerQuestionarioGeralPreVisualizacao.ListRespostaOpcao.Select(s => s.DescricaoOpcao).ToArray());
                        editValue.ContentDescription = "ovTXT_Resposta" + novoPosition.ToString();
                        editValue.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        editValue.Commit();
                        break;

                    case QuestionarioGeralQuestaoTipoOpcao.UnicaLista:
                        editValue = new CustomFormEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.FormularioCelEditTextDropDownKey), null, 0);
                        editValue.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                        editValue.SetWidth(10);
                        // Opens the activity's limited popup selector over this question's
                        // options. It passes callbacks for picking an option, filtering the list
                        // and clearing the choice.
                        editValue.Click += async delegate (object sender, EventArgs e)
                        {
                            // obter questaoopcao selecionada
                            String tituloSeletor = item.Descricao;
                            var listaQuestaoOpcao = item.listaQuestionarioGeralQuestaoOpcao;
                            activity.abreSeletorPopupLimitado(
                            tituloSeletor,
                            listaQuestaoOpcao,
                            (View)sender,
                            delegate (object s1, AdapterView.ItemClickEventArgs e1)
                            {
                                // A pick stores the option in the shared questaoOpcao and as this
                                // question's RespostaOpcao, and shows its description in the
                                // tapped field.
                                var p = e1.Parent.GetItemAtPosition(e1.Position);
                                questaoOpcao = ObjectTypeHelper.Cast<QuestionarioGeralQuestaoOpcao>(p);
                                ((EditText)sender).Text = questaoOpcao.DescricaoOpcao;
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao = questaoOpcao;
                            },
                            //função de filtragem da lista
                            (string descricao) =>
                            {
                                // The filter ignores the typed text and returns the full option
                                // list every time.
                                return item.listaQuestionarioGeralQuestaoOpcao;
                            },
                            null,
                            //função de limpeza do item
                            delegate (object ev, DialogClickEventArgs ar)
                            {
                                // Clearing sets both questaoOpcao and the stored RespostaOpcao to
                                // null. This callback does not change the field's text.
                                questaoOpcao = null;
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao = questaoOpcao;
                            }
                        );
                        };
                        editValue.Focusable = false;
                        editValue.FocusableInTouchMode = false;
                        editValue.attr_isRequired = item.Obrigatorio;
                        // Pre-fills with the stored option's description, or an empty string when
                        // nothing is selected.
                        editValue.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao != null ? item.ContainerQuestionarioGeralPreVisualizacao.RespostaOpcao.DescricaoOpcao : "";
                        editValue.ContentDescription = "ovTXT_Resposta" + novoPosition.ToString();
                        editValue.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        editValue.Commit();
                        break;


                    case QuestionarioGeralQuestaoTipoOpcao.Booleano:
                        // Yes/no answers are two radio buttons in one RadioGroup. RespostaBool
                        // stays null until one of them is checked.
                        rg = new RadioGroup(Context);
                        RadioButton rbtSim = new RadioButton(Context);
                        rbtSim.Text = TZ.TXT_SIM();
                        rbtSim.TextSize = 10;
                        rbtSim.Gravity = GravityFlags.Center;
                        rbtSim.ContentDescription = "ovTXT_Resposta" + novoPosition.ToString();
                        rbtSim.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        // The two handlers together keep RespostaBool equal to the Sim button's
                        // state. Sim checked stores true and Sim unchecked stores false. Because
                        // one button unchecks when the other is checked, both events of a switch
                        // write the same value.
                        rbtSim.CheckedChange += delegate (object sender, RadioButton.CheckedChangeEventArgs e)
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
                        // Restores a saved answer. When RespostaBool is null, neither button
                        // starts checked.
                        if (item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.HasValue)
                        {
                            rbtSim.Checked = item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.Value;
                        }
                        
                        RadioButton rbtNao = new RadioButton(Context);
                        rbtNao.Text = TZ.TXT_NAO();
                        rbtNao.TextSize = 10;
                        rbtNao.Gravity = GravityFlags.Center;
                        rbtNao.ContentDescription = "ovTXT_Resposta" + novoPosition.ToString();
                        rbtNao.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        // Mirrors the Sim handler: Nao checked stores false and Nao unchecked
                        // stores true.
                        rbtNao.CheckedChange += delegate (object sender, RadioButton.CheckedChangeEventArgs e)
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
                        if (item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.HasValue)
                        {
                            rbtNao.Checked = !item.ContainerQuestionarioGeralPreVisualizacao.RespostaBool.Value;
                        }
                        rg.AddView(rbtSim);
                        rg.AddView(rbtNao);
                        break;
                    case QuestionarioGeralQuestaoTipoOpcao.Texto:
                        editValue = new CustomFormEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.FormularioCelEditTextFloatingTextArea), null, 0);
                        editValue.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                        // Pre-fills the stored text. The handler below saves the field text
                        // unchanged on every change, including an empty string.
                        editValue.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaTexto;
                        editValue.FocusableInTouchMode = true;
                        editValue.ImeOptions = ImeAction.Done;
                        editValue.attr_maxLength = 13;
                        editValue.attr_isRequired = item.Obrigatorio;
                        editValue.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        editValue.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        editValue.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
                        {
                            try
                            {
                                EditText auxControle = (EditText)sender;
                                item.ContainerQuestionarioGeralPreVisualizacao.RespostaTexto = auxControle.Text;
                            }
                            catch (Exception ex)
                            {
                                DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
                            }
                        };
                        editValue.Commit();
                        break;
                    case QuestionarioGeralQuestaoTipoOpcao.Decimal:
                        editValue = new CustomFormEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.FormularioCelEditTextFloatingTextArea), null, 0);
                        editValue.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                        editValue.SetRawInputType(InputTypes.ClassNumber | InputTypes.NumberFlagDecimal);
                        editValue.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                        editValue.FocusableInTouchMode = true;
                        // Pre-fills with the stored decimal, or an empty string when there is
                        // none.
                        editValue.Text = item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal == null ? "" : item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal.ToString();
                        editValue.ImeOptions = ImeAction.Done;
                        editValue.attr_maxLength = 13;
                        editValue.attr_isRequired = item.Obrigatorio;
                        editValue.attr_casasDecimais = "2";
                        editValue.ContentDescription = "ovTXT_Resposta" + position.ToString();
                        editValue.Enabled = !QuestionarioGeralController.ModoVisualizacao;
                        editValue.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
                        {
                            try
                            {
                                EditText auxControle = (EditText)sender;
                                // A non-empty field is converted with ToDecimal; an empty field
                                // sets RespostaDecimal to null.
                                if (e.Text.Count() > 0)
                                {
                                    var resposta = auxControle.Text;
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal = resposta.ToDecimal();
                                }
                                else
                                {
                                    item.ContainerQuestionarioGeralPreVisualizacao.RespostaDecimal = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
                            }

                        };
                        editValue.Commit();
                        break;
                }
                // Radio groups and single edit fields are attached below the title here. Matrix
                // cells were already attached inside the switch.
                if (rg != null)
                {
                    ll.AddView(rg);
                }
                else if (editValue != null && item.TipoOpcao != QuestionarioGeralQuestaoTipoOpcao.MatrizNumeral)
                {
                    ll.AddView(editValue);
                    // SetSingleLine(false) lets the field's text wrap over several lines.
                    editValue.SetSingleLine(false);
                }
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, Android.Views.GravityFlags.Center);
            }
            // Appends the block even when an exception was caught above, so the form keeps one
            // block per question.
            ovTL_Parent.AddView(ll);
        }

        /// <summary>
        /// Finds the tapped field again by its id inside its own question block. The id is 999999 +
        /// position, so it is unique per question.
        /// </summary>
        CustomFormEditText FindEditText(object sender, LinearLayout ll)
        {
            var senderId = ((EditText)sender).Id;
            return ll.FindViewById<CustomFormEditText>(senderId);
        }

        /// <summary>
        /// Transforma um valor em DP
        /// </summary>
        int GetDp(int value)
        {
            // Converts dp to pixels and rounds to the nearest pixel. Density 1.75 with 10 dp gives
            // 17.5 + 0.5 = 18. Density 2.625 gives 26.25 + 0.5 = 26.75, truncated to 26.
            return (int)(value * Resources.DisplayMetrics.Density + 0.5f);
        }

        /// <summary>
        /// Each time the fragment becomes visible to the user, it sets
        /// CampoDemonstrativoAvaliacaoController.AlterouRegistro. Becoming hidden leaves the flag
        /// unchanged.
        /// </summary>
        public override bool UserVisibleHint
        {
            get =>
                base.UserVisibleHint;
            set
            {
                base.UserVisibleHint = value;
                if (value)
                {
                    CampoDemonstrativoAvaliacaoController.AlterouRegistro = true;
                }
            }
        }

        /// <summary>
        /// Locks (false) or unlocks (true) the screen. The activity's progress indicator shows
        /// while locked, and the four menu items are disabled. A null menu skips the item calls.
        /// </summary>
        void ControlesDaTela(Boolean liberarControles)
        {
            activity.SetProgressBarIndeterminateVisibility(!liberarControles);
            activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeraApp_FLP).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeralApp_FLA).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeralApp_FLE).SetEnabled(liberarControles);
            activity.iMenu?.FindItem(Resource.Id.aqQuestionarioGeralApp_FLC).SetEnabled(liberarControles);
        }
    }
}
