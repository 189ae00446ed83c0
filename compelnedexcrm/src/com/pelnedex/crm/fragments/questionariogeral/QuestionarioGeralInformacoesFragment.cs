/*
 * Shows the read-only header of a general questionnaire, taken from the static
 * QuestionarioGeralActivity.ConsultaQuestionarioGeral: partner identification plus one of the
 * segmentation, post-sale, standalone or service sections. OnCreateView inflates the layout once,
 * registers the controls under ovTL_Parent with the host activity's form element list and
 * validation, then calls PreencherTela to write labels and hide the sections that do not match the
 * questionnaire type. OnResume then fills and disables the fields of the post-sale, standalone and
 * service sections. The partner button opens ParceiroActivity after passing it the partner id
 * through a static setter. Every control property looks itself up on the cached view, so none can
 * be used before inflation.
 */
using System;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral;
using CRM.Entidades.enums;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using Android.Graphics;
using com.pelnedex.crm.activities.parceiro;


namespace com.pelnedex.crm.com.pelnedex.crm.fragments.questionariogeral
{
    public class QuestionarioGeralInformacoesFragment : global::com.pelnedex.crm.fragments.CRMFragment
    {
        #region Componentes

        /// <summary>
        /// Inflated layout kept across OnCreateView calls, so the form is built, registered for
        /// validation and wired to the click handler only once per fragment instance.
        /// </summary>
        Android.Views.View view;

        /// <summary>
        /// Casts the inherited newActivity on each access; the fragment only works when hosted by
        /// QuestionarioGeralActivity, otherwise the cast throws.
        /// </summary>
        private QuestionarioGeralActivity activity => ((QuestionarioGeralActivity)this.newActivity);

        #region Identificação
        /// <summary>
        /// Each control property runs FindViewById on every read instead of caching the widget;
        /// while view is still null any read throws NullReferenceException.
        /// </summary>
        Android.Widget.TableLayout ovTL_Parent => this.view.FindViewById<Android.Widget.TableLayout>(Resource.Id.ovTL_Parent);

        Android.Widget.TextView ovTxt_DadosDOparceiro => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_DadosDOparceiro);

        Android.Widget.TextView ovTxt_Codigo => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_Codigo);

        Android.Widget.TextView ovTxt_CodigoParceiro => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_CodigoParceiro);

        Android.Widget.TextView ovTxt_Parceiro => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_Parceiro);

        Android.Widget.TextView ovTxt_ParceiroNome => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_ParceiroNome);

        Android.Widget.TextView ovTxt_Segmentacao => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_Segmentacao);

        Android.Widget.TextView ovTxt_TipoSegmentacaogmentacao => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_TipoSegmentacaogmentacao);

        Android.Widget.Button ovBT_Parceiro => this.view.FindViewById<Android.Widget.Button>(Resource.Id.ovBT_Parceiro);
        #endregion

        #region  PosVenda
        Android.Widget.LinearLayout ovLL_InformacoesAdicionaisPosVenda => this.view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovLL_InformacoesAdicionaisPosVenda);

        Android.Widget.EditText TXT_NumeroNotaFiscal => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_NumeroNotaFiscal);

        Android.Widget.EditText TXT_DataEntrega => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_DataEntrega);

        Android.Widget.EditText TXT_DataFaturamento => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_DataFaturamento);

        Android.Widget.EditText TXT_Produto => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_Produto);

        Android.Widget.EditText TXT_ValorUnitario => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_ValorUnitario);

        Android.Widget.EditText TXT_ValorTotal => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_ValorTotal);

        Android.Widget.EditText TXT_Quantidade => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_Quantidade);
        #endregion

        #region Avulso
        Android.Widget.LinearLayout ovLL_InformacoesAdicionaisAvulso => this.view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovLL_InformacoesAdicionaisAvulso);

        Android.Widget.TextView ovTxt_QuestionarioAvulso => this.view.FindViewById<Android.Widget.TextView>(Resource.Id.ovTxt_QuestionarioAvulso);

        Android.Widget.EditText TXT_Telefone => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_Telefone);

        Android.Widget.EditText TXT_Email => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_Email);

        Android.Widget.EditText TXT_Filial => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_Filial);

        public Android.Widget.EditText TXT_Questionario => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_Questionario);
        #endregion

        #region Serviso
        public Android.Widget.EditText TXT_QuestionarioServico => this.view.FindViewById<Android.Widget.EditText>(Resource.Id.TXT_QuestionarioServico);

        Android.Widget.LinearLayout ovLL_InformacoesAdicionaisServico => this.view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovLL_InformacoesAdicionaisServico);
      
        #endregion

        #endregion

        /// <summary>
        /// Only turns on HasOptionsMenu so Android includes this fragment when the host builds its
        /// options menu; nothing is awaited despite the async modifier.
        /// </summary>
        public async override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Guards the whole setup so a recreated fragment view reuses the existing layout
            // rather than inflating again and adding a second Click handler.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.questionariogeralinformacoesform, container, false);
                // The element list built from the table is stored on the activity first because
                // PrepareValidation on the next line reads activity.elementForm; swapping the two
                // lines would validate the previous form.
                activity.elementForm = activity.elementsLayout.ItensMenu(ovTL_Parent, false, false, false);
                activity.formValidation.PrepareValidation(activity.elementForm, false, true);

                // Runs only after inflation because every control it touches is resolved through
                // view.
                PreencherTela();

                ovBT_Parceiro.Click += ovBT_Parceiro_Click;
            }
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            #region Pos Venda
            //Informações de Pos-Venda
            if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.AtendimentoPosVenda.IDAtendimento != -1)
            {
                // Runs whenever the post-sale attendance id is anything other than -1, independent
                // of TipoQuestionario, so these fields may be filled even when PreencherTela has
                // hidden their section. Disabling them makes the section display-only.
                TXT_NumeroNotaFiscal.Enabled = false;
                TXT_DataEntrega.Enabled = false;
                TXT_DataFaturamento.Enabled = false;
                TXT_Produto.Enabled = false;
                TXT_Quantidade.Enabled = false;
                TXT_ValorUnitario.Enabled = false;
                TXT_ValorTotal.Enabled = false;

                // The null-conditional call gives null for a missing invoice number, which leaves
                // the EditText empty instead of throwing.
                TXT_NumeroNotaFiscal.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.NumeroNotaFiscal?.ToString();
                // Dates are written only when present and formatted with the current culture's
                // short date pattern; when absent the field keeps whatever text it already had.
                if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.DataEntrega.HasValue)
                    TXT_DataEntrega.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.DataEntrega.Value.ToShortDateString();
                if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.DataFaturamento.HasValue)
                    TXT_DataFaturamento.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.DataFaturamento.Value.ToShortDateString();
                TXT_Produto.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.ProdutoDescricao;
                TXT_Quantidade.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.QTDENotaFiscal?.ToString();

                // The formatter is built for the default Real currency, and only its
                // CurrencySymbol is used; the amounts themselves go through ToNumero(2).
                var moeda = DCConfiguracoesMonetarias.GetNumberFormatter(true,
                                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real));

                // Symbol and amount are joined with a space; when ValorUnitario is null the field
                // shows just the symbol followed by a space.
                TXT_ValorUnitario.Text = moeda.CurrencySymbol + " " + QuestionarioGeralActivity.ConsultaQuestionarioGeral.ValorUnitario?.ToNumero(2);
                TXT_ValorTotal.Text = moeda.CurrencySymbol + " " + QuestionarioGeralActivity.ConsultaQuestionarioGeral.ValorTotal?.ToNumero(2);
            }
            #endregion

            #region Avulso
            // Standalone questionnaires show partner contact data read-only; ParceiroEntidade must
            // be loaded, since its members are read without null checks.
            if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.TipoQuestionario == QuestionarioGeralTipoQuestionario.Avulso)
            {
                TXT_Telefone.Enabled = false;
                TXT_Email.Enabled = false;
                TXT_Filial.Enabled = false;
                TXT_Questionario.Enabled = false;

                TXT_Email.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.Email_Parceiro;


                TXT_Filial.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.Filial_Parceiro;
                TXT_Questionario.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.DescricaoQuestionarioGeral;

                // A tipoPessoa of 0 takes the phone from pessoaJuridica; any other value reads
                // pessoaFisica instead.
                if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.ParceiroEntidade.tipoPessoa == 0)
                {
                    TXT_Telefone.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.ParceiroEntidade.pessoaJuridica.NumeroTelefone;
                }
                else
                {
                    // The mobile number wins when it is non-null and non-empty, otherwise the work
                    // phone is shown, which may itself be null and leave the field blank.
                    if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.ParceiroEntidade.pessoaFisica.celular != null &&
                        QuestionarioGeralActivity.ConsultaQuestionarioGeral.ParceiroEntidade.pessoaFisica.celular != "")
                    {
                        TXT_Telefone.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.ParceiroEntidade.pessoaFisica.celular;
                    }
                    else
                    {
                        TXT_Telefone.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.ParceiroEntidade.pessoaFisica.foneTrabalho;
                    }
                }
            }
            #endregion

            #region Servico
            if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.TipoQuestionario == QuestionarioGeralTipoQuestionario.Servico)
            {
                TXT_QuestionarioServico.Enabled = false;

                // Joins the questionnaire and service descriptions, e.g. "Q1" and "Oil change"
                // give "Q1 - Oil change"; a null part becomes empty, so a missing service gives
                // "Q1 - ".
                TXT_QuestionarioServico.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.DescricaoQuestionarioGeral + " - " + QuestionarioGeralActivity.ConsultaQuestionarioGeral.Descricao_Servico;
            }
            #endregion

        }

        void ovBT_Parceiro_Click(object sender, EventArgs e)
        {
            Android.Content.Intent intent = null;

            // The intent carries no extras; the partner to open is handed over on the next line.
            intent = new Android.Content.Intent(this.activity, typeof(ParceiroActivity));
            // The id travels through static state on ParceiroActivity, so it has to be set before
            // StartActivity for the new screen to pick it up.
            ParceiroActivity.SetIdParceiro(QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDParceiro);

            this.StartActivity(intent);
        }

        #region Metodos
        /// <summary>
        /// Writes translated labels and the partner code and name, then lets the questionnaire type
        /// decide which sections stay visible; each known type keeps only its own section and the
        /// segmentation labels appear only for Segmentacao.
        /// </summary>
        void PreencherTela()
        {
            try
            {
                #region Identificação
                ovTxt_DadosDOparceiro.Text = Drarator.Commom.TZ.TXT_DADOSPARCEIRO();
                ovTxt_Codigo.Text = Drarator.Commom.TZ.TXT_CODIGO() + ":";
                // A missing partner code becomes an empty string rather than null.
                ovTxt_CodigoParceiro.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral?.CodigoParceiro ?? "";
                ovTxt_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.TXT_PARCEIROS)) + ":";
                ovTxt_ParceiroNome.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral?.NomeParceiro;
                ovTxt_QuestionarioAvulso.Text = Drarator.Commom.TZ.TXT_QUESTIONARIOAVULSO();

                switch (QuestionarioGeralActivity.ConsultaQuestionarioGeral.TipoQuestionario)
                {
                    // Segmentation keeps the label and profile description visible and hides all
                    // three additional-information blocks.
                    case QuestionarioGeralTipoQuestionario.Segmentacao:
                        ovTxt_Segmentacao.Text = Drarator.Commom.TZ.MENU_SEGMENTACAO() + ":";

                        ovTxt_TipoSegmentacaogmentacao.Text = QuestionarioGeralActivity.ConsultaQuestionarioGeral.DescricaoPerfilSegmentacao;

                        ovLL_InformacoesAdicionaisPosVenda.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisAvulso.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisServico.Visibility = ViewStates.Gone;
                        break;

                    case QuestionarioGeralTipoQuestionario.PosVenda:
                        ovTxt_Segmentacao.Visibility = ViewStates.Gone;
                        ovTxt_TipoSegmentacaogmentacao.Visibility = ViewStates.Gone;

                        ovLL_InformacoesAdicionaisAvulso.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisServico.Visibility = ViewStates.Gone;
                        break;

                    case QuestionarioGeralTipoQuestionario.Avulso:
                        ovTxt_Segmentacao.Visibility = ViewStates.Gone;
                        ovTxt_TipoSegmentacaogmentacao.Visibility = ViewStates.Gone;

                        ovLL_InformacoesAdicionaisPosVenda.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisServico.Visibility = ViewStates.Gone;
                        break;

                    case QuestionarioGeralTipoQuestionario.Servico:
                        ovTxt_Segmentacao.Visibility = ViewStates.Gone;
                        ovTxt_TipoSegmentacaogmentacao.Visibility = ViewStates.Gone;

                        ovLL_InformacoesAdicionaisPosVenda.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisAvulso.Visibility = ViewStates.Gone;
                        break;

                    // Unknown types hide the segmentation labels and every additional block,
                    // leaving only the partner identification rows.
                    default:
                        ovTxt_Segmentacao.Visibility = ViewStates.Gone;
                        ovTxt_TipoSegmentacaogmentacao.Visibility = ViewStates.Gone;

                        ovLL_InformacoesAdicionaisPosVenda.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisAvulso.Visibility = ViewStates.Gone;
                        ovLL_InformacoesAdicionaisServico.Visibility = ViewStates.Gone;
                        break;
                }

                // The button text is the cheat-sheet glyph for "user", which the Font Awesome
                // typeface set next draws as an icon; without that typeface the raw character
                // would appear.
                ovBT_Parceiro.Text = FAUtil.GetCheatSheet("user");
                ovBT_Parceiro.SetTypeface(Typefaces.get(Context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

                #endregion

            }
            catch (Exception ex)
            {
                // Any failure while filling the screen is shown to the user and closes the host
                // activity, so a half-filled form is never left open.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Center);
                activity.Finish();
            }
        }

        /// <summary>
        /// Switches the screen between busy and ready: false shows the activity's indeterminate
        /// progress indicator and disables the PDF, save, save-and-return and restore menu items;
        /// true hides the indicator and enables them.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            this.activity.SetProgressBarIndeterminateVisibility(!liberarControles);

            // The null-conditional skips these calls while the activity's menu has not been
            // created yet.
            this.activity.iMenu?.FindItem(Resource.Id.ovMnItemGerarProjecaoPDF).SetEnabled(liberarControles);
            this.activity.iMenu?.FindItem(Resource.Id.ovMnItemGravar).SetEnabled(liberarControles);
            this.activity.iMenu?.FindItem(Resource.Id.ovMnItemGravarVoltar).SetEnabled(liberarControles);
            this.activity.iMenu?.FindItem(Resource.Id.ovMnItemRestaurarDados).SetEnabled(liberarControles);
        }
        #endregion
    }
}
