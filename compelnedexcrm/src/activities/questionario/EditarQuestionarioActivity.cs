/*
 * Drives a step-by-step questionnaire screen that shows one item of a questionnaire at a time,
 * either browsing an already applied questionnaire read-only or answering a new one. OnCreate
 * reads ids from the Intent, finds the questionnaire in the shared RegraAtendimento.atendimento
 * list and builds the item list, while listIndex marks the item on screen. Proximo and Anterior
 * move through the list: in answer mode they copy the fields into the current item, may open
 * AcaoCorretivaActivity (resumed through OnActivityResult) and, after the last item, persist
 * everything through RegraQuestionarioAplicado. Corrective actions pass between the two activities
 * through the static AcaoCorretivaActivity.acaoCorretivaQuestionario list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.acaocorretiva;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.questionario;
using com.pelnedex.crm.arquitetura.repository.itemquestionario;
using com.pelnedex.crm.arquitetura.repository.itemquestionarioaplicado;
using com.pelnedex.crm.arquitetura.repository.opcaoitemquestionario;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.contracts.itemquestionarioaplicado;
using com.pelnedex.crm.contracts.opcaoitemquestionario;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.contracts.questionarioaplicado;
using com.pelnedex.crm.domain.acaocorretiva;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.itemquestionario;
using com.pelnedex.crm.domain.itemquestionarioaplicado;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.opcaoitemquestionario;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.questionario
{
    /// <summary>
    /// Keyboard, orientation and screen-size changes are handled without recreating the activity,
    /// so in-memory state such as listIndex and the answered items survives a rotation.
    /// </summary>
    [Activity(Label = "EditarQuestionarioActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EditarQuestionarioActivity : CRMActivity
    {
        #region Propriedades
        /// <summary>
        /// Partner properties, loaded at most once through the ?? checks in OnCreate and
        /// ovTXT_Propriedade_Click and reused afterwards.
        /// </summary>
        List<Propriedade> propriedadeList;
        /// <summary>
        /// Selected property; VerificaCamposNulos checks this field, not the text box, when the
        /// questionnaire requires a property.
        /// </summary>
        Propriedade propriedade;
        Local local;
        List<QuestionarioAplicado> questionarioList;
        QuestionarioAplicado questionarioAplicado;
        /// <summary>
        /// Item currently on screen; it is the same object as itemQuestionarioList[listIndex], so
        /// saving writes straight into the list.
        /// </summary>
        ItemQuestionarioAplicado itemQuestionario;
        /// <summary>
        /// Options of the current item, reloaded by HabilitaTipoQuestionario each time the
        /// displayed item changes.
        /// </summary>
        List<OpcaoItemQuestionario> opcaoItemQuestionarioList;
        /// <summary>
        /// Option picked in the popup for the current item; set to null after each successful save
        /// and when the popup is cleared.
        /// </summary>
        OpcaoItemQuestionario opcaoItemQuestionario;
        IQuestionarioAplicadoRepository questionarioAplicadoDao = QuestionarioAplicadoRepository.Instance;
        ItemQuestionarioRepository ItemQuestionarioDao = ItemQuestionarioRepository.Instance;
        IPropriedadeRepository propriedadeDao = PropriedadeRepository.Instance;
        IItemQuestionarioAplicadoRepository itemQuestionarioAplicadoDao = ItemQuestionarioAplicadoRepository.Instance;
        IOpcaoItemQuestionarioRepository opcaoItemQuestionarioDao = OpcaoItemQuestionarioRepository.Instance;
        /// <summary>
        /// Starts empty so Count-based checks in Proximo and Anterior work before any item list is
        /// built.
        /// </summary>
        List<ItemQuestionarioAplicado> itemQuestionarioList = new List<ItemQuestionarioAplicado>();
        long? idParceiro;
        long? idAtendimento;
        long? idTalhao;

        string propriedade_descricao = string.Empty;
        string local_descricao = string.Empty;

        string parceiro_nome;
        /// <summary>
        /// Zero-based position of the displayed item; null until the end of OnCreate sets it to 0.
        /// </summary>
        int? listIndex;
        long? idPropriedade;
        /// <summary>
        /// When non-null, Proximo and Anterior only browse and never save; OnCreate clears it for a
        /// questionnaire marked excluido so that one is answered again.
        /// </summary>
        long? idQuestionarioAplicado;
        long? idLocal;
        long? idQuestionario;
        /// <summary>
        /// Dialog builder handed by ref to abreConfirmacao for the delete confirmation.
        /// </summary>
        Android.App.AlertDialog.Builder builder;
        /// <summary>
        /// Intent flag selecting answer mode (true) or read-only browsing (false); it defaults to
        /// false when absent.
        /// </summary>
        bool responder;
        string idsServicos;

        /// <summary>
        /// Each view property calls FindViewById on every access, so none of them can be used
        /// before SetContentView in OnCreate.
        /// </summary>
        TextView ovTXT_Questionario
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_Questionario);
            }
        }
        TextView ovTV_Propriedade
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_Propriedade);
            }
        }
        EditText ovTXT_Propriedade
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_Propriedade);
            }
        }
        TextView ovTV_Local
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_Local);
            }
        }
        EditText ovTXT_Local
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_Local);
            }
        }
        EditText ovTXT_Observacao
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_Observacao);
            }
        }
        TextView ovTV_ItemQuestionarioAplicado
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTV_ItemQuestionarioAplicado);
            }
        }
        /// <summary>
        /// Two value fields exist: the plain one and the formatted one; only one is visible, the
        /// formatted one when the item's valorNumerico is 1.
        /// </summary>
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_OpcaoItemQuestionarioValor
        {
            get
            {
                return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_OpcaoItemQuestionarioValor);
            }
        }
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_OpcaoItemQuestionarioValorFormatado
        {
            get
            {
                return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_OpcaoItemQuestionarioValorFormatado);
            }
        }
        EditText ovTXT_OpcaoItemQuestionario
        {
            get
            {
                return FindViewById<EditText>(Resource.Id.ovTXT_OpcaoItemQuestionario);
            }
        }
        LinearLayout ovLL_ItemQuestionario
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.ovLL_ItemQuestionario);
            }
        }
        TableRow ovTR_Local
        {
            get
            {
                return FindViewById<TableRow>(Resource.Id.ovTR_Local);
            }
        }
        TableRow ovTR_Propriedade
        {
            get
            {
                return FindViewById<TableRow>(Resource.Id.ovTR_Propriedade);
            }
        }
        TextView ovTXT_NumeroQuestoes
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_NumeroQuestoes);
            }
        }

        /// <summary>
        /// Evaluated once, when the activity instance is constructed, from the shared atendimento;
        /// it controls the visibility of the update and delete menu items.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        #endregion

        #region Metodos
        public EditarQuestionarioActivity() : base(Resource.String.questionario, "", false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before the layout is set when FechandoActivity reports true, so none of the
            // view properties are touched.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.questionarioupdate);

            #region browse
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTXT_OpcaoItemQuestionario.Click += ovTXT_OpcaoItemQuestionario_Click;
            #endregion

            #region pega parametros
            // Every id arrives as a string extra and is parsed with Convert.ToInt64; an absent or
            // empty extra leaves the nullable field null, and non-numeric text throws
            // FormatException.
            if (!Intent.GetStringExtra("idQuestionario").IsNullOrEmpty())
            {
                idQuestionario = Convert.ToInt64(Intent.GetStringExtra("idQuestionario"));
            }
            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
            {
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }
            if (!Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
            {
                idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));
            }
            if (!Intent.GetStringExtra("idQuestionarioAplicado").IsNullOrEmpty())
            {
                idQuestionarioAplicado = Convert.ToInt64(Intent.GetStringExtra("idQuestionarioAplicado"));
            }
            if (!Intent.GetStringExtra("parceiro_nome").IsNullOrEmpty())
            {
                parceiro_nome = Intent.GetStringExtra("parceiro_nome");
            }
            if (!Intent.GetStringExtra("idPropriedade").IsNullOrEmpty())
            {
                idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade"));
            }
            if (!Intent.GetStringExtra("propriedade_descricao").IsNullOrEmpty())
            {
                propriedade_descricao = Intent.GetStringExtra("propriedade_descricao");
            }
            if (!Intent.GetStringExtra("idLocal").IsNullOrEmpty())
            {
                idLocal = Convert.ToInt64(Intent.GetStringExtra("idLocal"));
            }
            if (!Intent.GetStringExtra("local_descricao").IsNullOrEmpty())
            {
                local_descricao = Intent.GetStringExtra("local_descricao");
            }
            if (!Intent.GetStringExtra("idTalhao").IsNullOrEmpty())
            {
                idTalhao = Convert.ToInt64(Intent.GetStringExtra("idTalhao"));
            }
            responder = Intent.GetBooleanExtra("responder", false);
            #endregion

            #region verifica Responder ou nao
            // Read-only mode: the applied questionnaire is looked up by questionnaire id and
            // applied id, so the idQuestionarioAplicado extra has to be present here.
            if (!responder)
            {
                var qs = RegraAtendimento.atendimento.listQuestionario.Where(w => w.idQuestionario == idQuestionario && w.idQuestionarioAplicado.HasValue && w.idQuestionarioAplicado.Value == idQuestionarioAplicado.Value).ToList();
                if (qs is null)
                {
                    return;
                }
                if (!idsServicos.IsNullOrEmpty())
                {
                    qs = qs.Where(s => s.listServicoQuestionario is not null && s.listServicoQuestionario.Exists(s2 => idsServicos.Split(',', StringSplitOptions.None).Contains(s2.idServico.ToString()))).ToList();
                }
                questionarioAplicado = qs[0];
                // Items are fetched from the repository only the first time and cached on the
                // shared questionnaire object, so opening it again reuses the list.
                if (questionarioAplicado.listItemQuestionarioAplicado is null)
                {
                    questionarioAplicado.listItemQuestionarioAplicado = itemQuestionarioAplicadoDao.findItensQuestionarioAplicado(
                        questionarioAplicado.idQuestionario,
                        questionarioAplicado.idQuestionarioAplicado);
                }
                itemQuestionarioList = questionarioAplicado.listItemQuestionarioAplicado;
                ovTXT_Questionario.Text = questionarioAplicado.questionario_descricao;
                ovTXT_Propriedade.Text = questionarioAplicado.propriedade_descricao.IsNullOrEmpty() ? null : questionarioAplicado.propriedade_descricao;
                ovTXT_Local.Text = questionarioAplicado.local_descricao.IsNullOrEmpty() ? null : questionarioAplicado.local_descricao;
                // All inputs are disabled because this mode only displays stored answers.
                ovTXT_Questionario.Enabled = false;
                ovTXT_OpcaoItemQuestionario.Enabled = false;
                ovTXT_OpcaoItemQuestionarioValor.Enabled = false;
                ovTXT_OpcaoItemQuestionarioValorFormatado.Enabled = false;
                ovTXT_Local.Enabled = false;
                ovTXT_Propriedade.Enabled = false;
                ovTXT_Observacao.Enabled = false;
                ovLL_ItemQuestionario.Visibility = ViewStates.Visible;
                // listIndex is still null here, so GetValueOrDefault returns 0 and the first item
                // is shown.
                itemQuestionario = itemQuestionarioList[listIndex.GetValueOrDefault()];
                HabilitaTipoQuestionario(itemQuestionario);
            }
            else if (idQuestionario is not null)
            {
                // Answer mode takes the first shared entry with the same questionnaire, property
                // and local that has no item list yet, meaning it has not been answered in memory;
                // the ids passed in are then written back onto it.
                questionarioAplicado = RegraAtendimento.atendimento.listQuestionario
                    .Where(w => w.idQuestionario == idQuestionario.Value
                        && w.idPropriedade == idPropriedade
                        && w.idLocal == idLocal
                        && w.listItemQuestionarioAplicado is null)
                    .ToList()[0];
                questionarioAplicado.idAtendimento = idAtendimento;
                questionarioAplicado.idPropriedade = idPropriedade;
                questionarioAplicado.idLocal = idLocal;
                if (questionarioAplicado.excluido)
                {
                    idQuestionarioAplicado = null;
                }
                // Each definition item becomes a fresh ItemQuestionarioAplicado that carries only
                // id, description, required flag and valorNumerico, so every answer starts empty.
                List<ItemQuestionario> listItemQuestionario = ItemQuestionarioDao.findItensQuestionario(questionarioAplicado.idQuestionario);

                itemQuestionarioList = listItemQuestionario.Select(s => new ItemQuestionarioAplicado
                {
                    idItemQuestionario = s.idItemQuestionario,
                    itemQuestionario_descricao = s.descricao,
                    itemQuestionario_obrigatorio = s.obrigatorio,
                    valorNumerico = s.valorNumerico
                }).ToList();
                itemQuestionario = itemQuestionarioList[listIndex.GetValueOrDefault()];
                HabilitaTipoQuestionario(itemQuestionario);
            }

            // With a property given, the row is shown read-only and the questionnaire's link id
            // and description come from the matching partner property; without a match both are
            // cleared.
            if (idPropriedade is not null)
            {
                // idParceiro.Value requires the idParceiro extra whenever a property list must be
                // loaded.
                propriedadeList = propriedadeList ?? propriedadeDao.findPropriedadesDoParceiro(idParceiro.Value, true, false);
                ovTR_Propriedade.Visibility = ViewStates.Visible;
                propriedade = propriedadeList.Where(w => w.idPropriedade == idPropriedade.Value).FirstOrDefault();
                if (propriedade is not null)
                {
                    questionarioAplicado.idVinculoImobiliario = propriedade.vi_idVinculoImobiliario;
                    questionarioAplicado.propriedade_descricao = propriedade.descricao;
                    ovTXT_Propriedade.Text = propriedade.descricao;
                }
                else
                {
                    questionarioAplicado.idVinculoImobiliario = null;
                    ovTXT_Propriedade.Text = null;
                }
                ovTXT_Propriedade.Enabled = false;
            }

            // A Local object is built only from the id and the description extra; the box shows
            // its descLocal and cannot be edited.
            if (idLocal is not null)
            {
                ovTR_Local.Visibility = ViewStates.Visible;
                local = new Local
                {
                    idLocal = idLocal.Value,
                    descricao = local_descricao
                };
                ovTXT_Local.Text = local.descLocal;
                ovTXT_Local.Enabled = false;
            }

            // With neither property nor local given, the property row is shown only when the
            // partner has at least one property.
            if (idPropriedade is null && idLocal is null)
            {
                propriedadeList = propriedadeList ?? propriedadeDao.findPropriedadesDoParceiro(idParceiro.Value, true, false);
                if (propriedadeList.Count > 0)
                {
                    ovTR_Propriedade.Visibility = ViewStates.Visible;
                }
            }
            #endregion

            // The current item is copied into the views in both modes.
            ovTXT_Questionario.Text = questionarioAplicado.questionario_descricao;
            ovTV_ItemQuestionarioAplicado.Text = itemQuestionario.itemQuestionario_descricao;
            ovTXT_OpcaoItemQuestionario.Text = itemQuestionario.opcaoItemQuestionario_valor;
            ovTXT_OpcaoItemQuestionarioValor.Text = itemQuestionario.itemQuestionarioAplicado_valor;
            ovTXT_OpcaoItemQuestionarioValorFormatado.Text = itemQuestionario.itemQuestionarioAplicado_valor;
            if (itemQuestionario.valorNumerico == 1)
            {
                ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Gone;
                ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Visible;
                ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Gone;
            }
            // Called after the value-field visibility above, so when the item has options the
            // selector is shown and both value fields are hidden again.
            HabilitaTipoQuestionario(itemQuestionario);
            ovTXT_Observacao.Text = itemQuestionario.observacao;
            // Normalising to 0 gives later listIndex.Value reads in SalvarItemQuestionarioAplicado
            // and GerarAcaoCorretiva a value.
            listIndex = (listIndex ?? 0);
            // Counter shown as position plus one against the total, for example index 0 of 4 items
            // gives the arguments "1" and 4.
            ovTXT_NumeroQuestoes.Text = string.Format(GetString(Resource.String.XdeX1), (listIndex.GetValueOrDefault() + 1).ToString(), itemQuestionarioList.Count);
            VerificaObrigatoriedade();
        }

        /// <summary>
        /// Appends " *" to the property label when the questionnaire requires a property, and to
        /// the item label when the item is required; the EndsWith check keeps repeated calls from
        /// adding the marker twice.
        /// </summary>
        private void VerificaObrigatoriedade()
        {
            if (questionarioAplicado is not null && questionarioAplicado.requerPropriedade == true && ovTV_Propriedade.Text.Trim().EndsWith(" *") == false)
            {
                ovTV_Propriedade.Text = ovTV_Propriedade.Text + " *";
            }
            if (itemQuestionario is not null && itemQuestionario.itemQuestionario_obrigatorio == true && ovTV_ItemQuestionarioAplicado.Text.Trim().EndsWith(" *") == false)
            {
                ovTV_ItemQuestionarioAplicado.Text = ovTV_ItemQuestionarioAplicado.Text + " *";
            }
        }

        void ovTXT_OpcaoItemQuestionario_Click(object sender, EventArgs e)
        {
            // The " *" marker is stripped so the popup title shows only the item text.
            this.abreSeletorPopup(ovTV_ItemQuestionarioAplicado.Text.Replace(" *", string.Empty), opcaoItemQuestionarioList, sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                // A chosen option becomes opcaoItemQuestionario and its valor goes into the
                // clicked box; the clear action resets only the field and leaves the box text
                // unchanged.
                opcaoItemQuestionario = ObjectTypeHelper.Cast<OpcaoItemQuestionario>(item);
                if (opcaoItemQuestionario is not null)
                {
                    (sender as EditText).Text = opcaoItemQuestionario.valor;
                }
            }, delegate
            {
                return DBNull.Value;
            }, null, delegate (object s1, DialogClickEventArgs e2)
            {
                opcaoItemQuestionario = null;
            });
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.questionario_edicao, menu);
            // Update is offered only when retroactive editing is allowed; delete also needs an
            // existing applied id.
            menu.FindItem(Resource.Id.Atualizar).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.ic_excluir).SetVisible(idQuestionarioAplicado is not null && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.ic_voltar).SetVisible(true);
            menu.FindItem(Resource.Id.ic_next).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Update and next both run Proximo, which saves or browses depending on
                // idQuestionarioAplicado.
                case Resource.Id.Atualizar:
                    {
                        Proximo();
                        break;
                    }
                case Resource.Id.ic_next:
                    {
                        Proximo();
                        break;
                    }
                case Resource.Id.ic_voltar:
                    {
                        Anterior();
                        break;
                    }
                case Resource.Id.ic_excluir:
                    {
                        if (idQuestionarioAplicado is not null)
                        {
                            abreConfirmacao(ref builder, Resource.String.confirma, Resource.String.exclui_questionario, delegate (object s1, DialogClickEventArgs e1)
                            {
                                try
                                {
                                    // Excluir returns success plus a message; the message is
                                    // always shown, and only on success does the activity return
                                    // Result.Ok and close.
                                    Tuple<bool, string> retorno = RegraQuestionarioAplicado.Excluir(idQuestionarioAplicado.Value);

                                    DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Bottom);

                                    if (retorno.Item1)
                                    {
                                        SetResult(Result.Ok);
                                        Finish();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any exception is reported through DCUtils.EnviaInsights and
                                    // its message shown, so the screen stays open.
                                    DCUtils.EnviaInsights(ex);
                                    DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                                }
                            }, delegate (object s1, DialogClickEventArgs e1)
                            {
                            });
                        }
                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Reloads the options of the given item and picks its input widget: the option selector
        /// when options exist, otherwise the formatted value box for valorNumerico 1 or the plain
        /// box for any other value.
        /// </summary>
        private void HabilitaTipoQuestionario(ItemQuestionarioAplicado itemQuestionarioAplicado)
        {
            //Pega a lista de opcoes a serem exibidas no pop para o item do questionario selecionado
            opcaoItemQuestionarioList = opcaoItemQuestionarioDao.findOpcoesItemQuestionario(itemQuestionarioAplicado.idItemQuestionario);

            // The option values "{{TZ_TXT_SIM}}" and "{{TZ_TXT_NAO}}" are replaced with the sim
            // and nao string resources, so the popup and the saved option text show the localized
            // words.
            foreach (OpcaoItemQuestionario opcao in opcaoItemQuestionarioList)
            {
                switch (opcao.valor)
                {
                    case "{{TZ_TXT_SIM}}":
                        opcao.valor = GetString(Resource.String.sim);
                        break;
                    case "{{TZ_TXT_NAO}}":
                        opcao.valor = GetString(Resource.String.nao);
                        break;
                }
            }

            //Verifica se existe essas opcoes
            //Caso nao tenha, esconde o campo da opcao e mostra apenas o campo texto para o usuario digitar a opcao
            if (opcaoItemQuestionarioList is not null && opcaoItemQuestionarioList.Count > 0)
            {
                ovTXT_OpcaoItemQuestionario.Visibility = ViewStates.Visible;
                ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Gone;
                ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Gone;
            }
            else
            {
                ovTXT_OpcaoItemQuestionario.Visibility = ViewStates.Gone;
                if (itemQuestionarioAplicado.valorNumerico == 1)
                {
                    ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Gone;
                    ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Gone;
                    ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Visible;
                }

            }
        }

        /// <summary>
        /// Advances one item. In browse mode it only redisplays, finishing after the last item; in
        /// answer mode it first saves the current item and can stop for a corrective action, and
        /// after the last item it persists the whole questionnaire.
        /// </summary>
        void Proximo()
        {
            if (idQuestionarioAplicado is not null) //apenas pesquisa/exibe
            {
                // Browse mode: with 3 items, index 0 or 1 advances, and index 2 equals Count-1, so
                // the activity finishes.
                if (listIndex.GetValueOrDefault() < itemQuestionarioList.Count - 1 && itemQuestionarioList.Count > 0)
                {
                    listIndex = listIndex.HasValue ? listIndex.Value + 1 : 0;
                    itemQuestionario = itemQuestionarioList[listIndex.Value];
                    HabilitaTipoQuestionario(itemQuestionario);

                    ovTV_ItemQuestionarioAplicado.Text = itemQuestionario.itemQuestionario_descricao;
                    ovTXT_OpcaoItemQuestionario.Text = itemQuestionario.opcaoItemQuestionario_valor;
                    ovTXT_OpcaoItemQuestionarioValor.Text = itemQuestionario.itemQuestionarioAplicado_valor;
                    ovTXT_OpcaoItemQuestionarioValorFormatado.Text = itemQuestionario.itemQuestionarioAplicado_valor;
                    ovTXT_Observacao.Text = itemQuestionario.observacao;

                    if (itemQuestionario.valorNumerico == 1)
                    {
                        ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Visible;
                        ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Gone;
                        ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Visible;
                    }
                }
                else if (listIndex.GetValueOrDefault() == itemQuestionarioList.Count - 1)
                {
                    Finish();
                }
            }
            else //grava e exibe/pesquisa proximo
            {
                // The advance happens only when validation passes and no corrective-action screen
                // is opened; otherwise the method returns before updating the counter.
                if (SalvarItemQuestionarioAplicado() && !GerarAcaoCorretiva())
                {
                    listIndex = listIndex.HasValue ? listIndex.Value + 1 : 0;

                    // Passing the last item saves everything; for example index 2 of 3 items
                    // becomes 3, equal to Count, so SalvarQuestionario runs instead of showing an
                    // item.
                    if (listIndex == itemQuestionarioList.Count)
                    {
                        SalvarQuestionario();
                    }
                    else
                    {
                        itemQuestionario = itemQuestionarioList[listIndex.Value];
                        ovTV_ItemQuestionarioAplicado.Text = itemQuestionario.itemQuestionario_descricao;
                        ovTXT_OpcaoItemQuestionario.Text = itemQuestionario.opcaoItemQuestionario_valor;
                        ovTXT_OpcaoItemQuestionarioValor.Text = itemQuestionario.itemQuestionarioAplicado_valor;
                        ovTXT_OpcaoItemQuestionarioValorFormatado.Text = itemQuestionario.itemQuestionarioAplicado_valor;
                        ovTXT_Observacao.Text = itemQuestionario.observacao;

                        if (itemQuestionario.valorNumerico == 1)
                        {
                            ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Visible;
                            ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Gone;
                            ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Visible;
                        }
                        HabilitaTipoQuestionario(itemQuestionario);

                    }
                }
                else
                {
                    return;
                }
            }
            // After a successful final save listIndex equals Count, so 3+1 <= 3 fails and the
            // counter is left alone; after a failed save listIndex is reset to Count-1 and the
            // counter reads "3" of 3 again.
            if (listIndex.GetValueOrDefault() + 1 <= itemQuestionarioList.Count)
            {
                ovTXT_NumeroQuestoes.Text = string.Format(GetString(Resource.String.XdeX1), (listIndex.GetValueOrDefault() + 1).ToString(), itemQuestionarioList.Count);
            }
            VerificaObrigatoriedade();
        }

        /// <summary>
        /// Steps back one item when not already on the first; in answer mode the current fields are
        /// saved first if any of them holds text, and the save result does not block moving back.
        /// </summary>
        void Anterior()
        {
            if (itemQuestionarioList.Count > 0 && listIndex.GetValueOrDefault() > 0)
            {
                // The value box checked is the visible one for the current item: the formatted box
                // when valorNumerico is 1, otherwise the plain box.
                if (itemQuestionarioList.Count > 0 &&
                    ((ovTXT_OpcaoItemQuestionario.Text.Trim().IsNullOrEmpty() == false || (((itemQuestionarioList[listIndex.GetValueOrDefault()].valorNumerico == 1) ? ovTXT_OpcaoItemQuestionarioValorFormatado.Text : ovTXT_OpcaoItemQuestionarioValor.Text).IsNullOrEmpty() == false || ovTXT_Observacao.Text.Trim().IsNullOrEmpty() == false))))
                {
                    if (idQuestionarioAplicado is null)
                    {
                        SalvarItemQuestionarioAplicado();
                    }
                }
                listIndex = listIndex.HasValue ? listIndex.Value - 1 : 0;
                itemQuestionario = itemQuestionarioList[listIndex.Value];
                ovTV_ItemQuestionarioAplicado.Text = itemQuestionario.itemQuestionario_descricao;
                ovTXT_OpcaoItemQuestionario.Text = itemQuestionario.opcaoItemQuestionario_valor;
                ovTXT_OpcaoItemQuestionarioValor.Text = itemQuestionario.itemQuestionarioAplicado_valor;
                ovTXT_OpcaoItemQuestionarioValorFormatado.Text = itemQuestionario.itemQuestionarioAplicado_valor;
                ovTXT_Observacao.Text = itemQuestionario.observacao;

                if (itemQuestionario.valorNumerico == 1)
                {
                    ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Visible;
                    ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovTXT_OpcaoItemQuestionarioValorFormatado.Visibility = ViewStates.Gone;
                    ovTXT_OpcaoItemQuestionarioValor.Visibility = ViewStates.Visible;
                }
                HabilitaTipoQuestionario(itemQuestionario);

            }
            // The counter and the required markers are refreshed even when the index did not
            // change.
            ovTXT_NumeroQuestoes.Text = string.Format(GetString(Resource.String.XdeX1), (listIndex.GetValueOrDefault() + 1).ToString(), itemQuestionarioList.Count);
            VerificaObrigatoriedade();
        }

        /// <summary>
        /// Completes the questionnaire: it attaches the item list and corrective actions, marks it
        /// not pending, adds idTalhao when given, and saves through
        /// RegraQuestionarioAplicado.SalvarOuAtualizar.
        /// </summary>
        void SalvarQuestionario()
        {
            questionarioAplicado.listItemQuestionarioAplicado = itemQuestionarioList;
            foreach (var itemQuestao in questionarioAplicado.listItemQuestionarioAplicado)
            {
                if (AcaoCorretivaActivity.acaoCorretivaQuestionario is not null)
                {
                    // Corrective actions are matched to items by comparing their
                    // idItemQuestionarioAplicado with the item's idItemQuestionario; when several
                    // match, the last one assigned stays.
                    foreach (AcaoCorretiva acao in AcaoCorretivaActivity.acaoCorretivaQuestionario
                        .Where(s => s.idItemQuestionarioAplicado == itemQuestao.idItemQuestionario))
                    {
                        itemQuestao.acaoCorretiva = acao;
                    }
                }
            }
            questionarioAplicado.pendente = false;
            if (idTalhao.HasValue)
            {
                questionarioAplicado.idTalhao = idTalhao;
            }
            Tuple<bool, string> retorno = RegraQuestionarioAplicado.SalvarOuAtualizar(questionarioAplicado);

            DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Bottom);

            if (!retorno.Item1)
            {
                // On failure the index returns to the last item, so the user stays on it and can
                // retry through Proximo.
                listIndex = itemQuestionarioList.Count - 1;
                return;
            }

            // The static list is cleared only after a successful save, so a failed save keeps the
            // corrective actions for the retry and the next questionnaire starts with none.
            AcaoCorretivaActivity.acaoCorretivaQuestionario = null;

            itemQuestionario = null;
            questionarioAplicado = null;

            DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.questionario_cadastrado), DCMessagePosition.Bottom);
            Finish();
        }

        /// <summary>
        /// The property list is loaded through DroidUtils.ExecuteTask before the popup opens, and
        /// the cached list is reused on later clicks.
        /// </summary>
        async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            await DroidUtils.ExecuteTask(delegate
            {
                propriedadeList = propriedadeList ?? propriedadeDao.findPropriedadesDoParceiro(idParceiro.Value, true, false);
            });
            // The popup is titled Local only when no property id was given but a local id was;
            // otherwise it is titled with the property string.
            this.abreSeletorPopup((idPropriedade is not null || (idPropriedade is null && idLocal is null)) ? Resource.String.propriedade : Resource.String.Local, propriedadeList, sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
             {
                 var item = e1.Parent.GetItemAtPosition(e1.Position);

                 propriedade = ObjectTypeHelper.Cast<Propriedade>(item);
                 // Choosing a property updates the box, the selected field and the questionnaire's
                 // link id and description together; the clear action resets all three but leaves
                 // the box text.
                 if (propriedade is not null)
                 {
                     (sender as TextView).Text = propriedade.descricao;
                     questionarioAplicado.idVinculoImobiliario = propriedade?.vi_idVinculoImobiliario;
                     questionarioAplicado.propriedade_descricao = propriedade?.descricao;
                 }
             }, delegate
             {
                 return DBNull.Value;
             }, null, delegate (object s1, DialogClickEventArgs e1)
             {
                 propriedade = null;
                 questionarioAplicado.idVinculoImobiliario = null;
                 questionarioAplicado.propriedade_descricao = null;
             });
        }

        /// <summary>
        /// Validates the screen and, when valid, copies the fields into the current item in
        /// itemQuestionarioList; it returns false, after showing the messages, when validation
        /// fails or there is no current item.
        /// </summary>
        bool SalvarItemQuestionarioAplicado()
        {
            if (itemQuestionario is null)
            {
                return false;
            }

            string mensagem = VerificaCamposNulos();

            if (mensagem.Equals(string.Empty)) //todos os campos preenchidos
            {
                ItemQuestionarioAplicado itemAtual = itemQuestionarioList[listIndex.Value];
                // Without a new pick in this visit the option id and corrective-action flag keep
                // their stored values, so revisiting an answered item does not lose its option.
                itemAtual.idOpcaoItemQuestionario = opcaoItemQuestionario is not null ?
                    opcaoItemQuestionario.idOpcaoItemQuestionario : itemAtual.idOpcaoItemQuestionario;

                // The plain box is read first and replaced by the formatted box for numeric items;
                // blank or whitespace-only text is stored as null.
                itemAtual.itemQuestionarioAplicado_valor = ovTXT_OpcaoItemQuestionarioValor.Text.Trim().IsNullOrEmpty() ? null : ovTXT_OpcaoItemQuestionarioValor.Text;
                if (itemAtual.valorNumerico == 1)
                {
                    itemAtual.itemQuestionarioAplicado_valor = ovTXT_OpcaoItemQuestionarioValorFormatado.Text.Trim().IsNullOrEmpty() ? null : ovTXT_OpcaoItemQuestionarioValorFormatado.Text;
                }
                itemAtual.opcaoItemQuestionario_valor = ovTXT_OpcaoItemQuestionario.Text.Trim().IsNullOrEmpty() ? null : ovTXT_OpcaoItemQuestionario.Text.Trim();
                itemAtual.observacao = ovTXT_Observacao.Text.Trim().IsNullOrEmpty() ? null : ovTXT_Observacao.Text.Trim();
                itemAtual.temAacaoCorretiva = opcaoItemQuestionario is not null ? opcaoItemQuestionario.temAacaoCorretiva : itemAtual.temAacaoCorretiva;
                // Clearing the pick means GerarAcaoCorretiva, which runs right after this in
                // Proximo, relies on the flag and id already copied into the item.
                opcaoItemQuestionario = null;

                return true;
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, mensagem, DCMessagePosition.Bottom);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string when everything required is filled; otherwise each problem adds
        /// a message ending in ". \n", and a missing questionnaire returns at once with a single
        /// message.
        /// </summary>
        string VerificaCamposNulos()
        {
            string retorno = "";

            if (questionarioAplicado is null)
            {
                retorno += GetString(Resource.String.erro_campo_vazio_selecione, GetString(Resource.String.questionario)) + ". \n";
                return retorno;
            }

            if (questionarioAplicado.requerPropriedade == true && propriedade is null)
            {
                retorno += GetString(Resource.String.erro_campo_vazio, GetString(Resource.String.propriedade)) + ". \n";
            }

            if (itemQuestionario is not null && itemQuestionario.itemQuestionario_obrigatorio == true)
            {
                // A required item counts as empty only when the visible value box, the option box
                // and the picked option are all empty.
                if ((((itemQuestionario.valorNumerico == 1) ? ovTXT_OpcaoItemQuestionarioValorFormatado : ovTXT_OpcaoItemQuestionarioValor).Text.IsNullOrEmpty() && ovTXT_OpcaoItemQuestionario.Text.IsNullOrEmpty() && opcaoItemQuestionario is null))
                {
                    retorno += GetString(Resource.String.erro_campo_vazio, GetString(Resource.String.item_quest)) + ". \n";
                }
            }
            return retorno;
        }

        /// <summary>
        /// Opens AcaoCorretivaActivity with request code 1 and returns true when the item or picked
        /// option calls for a corrective action and the static list has none for that item id yet;
        /// a true result makes Proximo stop without advancing.
        /// </summary>
        private bool GerarAcaoCorretiva()
        {
            ItemQuestionarioAplicado acao = itemQuestionarioList[listIndex.Value];
            if ((opcaoItemQuestionario is not null && opcaoItemQuestionario.temAacaoCorretiva) || acao.temAacaoCorretiva)
            {
                if (AcaoCorretivaActivity.acaoCorretivaQuestionario is null || AcaoCorretivaActivity.acaoCorretivaQuestionario.Where(s => s.idItemQuestionarioAplicado == (opcaoItemQuestionario is not null ? opcaoItemQuestionario.idItemQuestionario : acao.idItemQuestionario)).Count() == 0)
                {
                    Intent intent = new Intent(this, typeof(AcaoCorretivaActivity));
                    intent.PutExtra("idItemQuestionario", opcaoItemQuestionario is not null ? opcaoItemQuestionario.idItemQuestionario.ToString() : acao.idItemQuestionario.ToString());
                    intent.PutExtra("idParceiro", idParceiro.Value.ToString());
                    StartActivityForResult(intent, 1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On Result.Ok for request code 1 Proximo runs again and saves the same item from the
        /// fields still on screen; it advances if the static list now holds an action for the item,
        /// otherwise the corrective-action screen opens again.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                if (requestCode == 1)
                {
                    Proximo();
                }
            }
        }
        #endregion
    }
}
