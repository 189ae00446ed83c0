/*
 * Shows the questionnaires for a partner within the current visit, filtered by service ids and
 * split into pending and finished lists by a radio group. OnCreate reads ids from the intent,
 * loads the questionnaires into the shared RegraAtendimento.atendimento object, then checks the
 * pending button, which fires CheckedChange to build the list. Tapping an item opens
 * EditarQuestionarioActivity with that questionnaire's ids. When a result comes back, the filter
 * runs again for the checked button. Back is refused while a mandatory questionnaire is still
 * pending, unless no service ids are known.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.questionario;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.contracts.questionarioaplicado;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.utils;

#endregion

namespace com.pelnedex.crm.activities.questionario
{
    [Activity(Label = "ConsultaQuestionarioActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaQuestionarioActivity : CRMActivity
    {
        private readonly IQuestionarioAplicadoRepository questionarioAplicadoDao =
            QuestionarioAplicadoRepository.Instance;

        private readonly IPlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;

        private long? idParceiro;
        private long? idAtendimento;

        private List<QuestionarioAplicado> questionarios;

        /// <summary>
        /// Evaluated on each access against the shared visit, so it reflects the visit's current
        /// state rather than its state at creation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo =>
            RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// These view properties call FindViewById on every access and only resolve after
        /// SetContentView has run.
        /// </summary>
        private RadioGroup ovRG_Questionarios => FindViewById<RadioGroup>(Resource.Id.ovRG_Questionarios);

        public string parceiro_nome;

        private RadioButton ovRG_Pendente => FindViewById<RadioButton>(Resource.Id.ovRG_Pendente);

        private ListView ovLV_Questionarios => FindViewById<ListView>(Resource.Id.ovLV_Questionarios);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.empty);

        /// <summary>
        /// Comma-separated service ids. Null until the intent or the first CheckedChange fills it;
        /// it drives both the list filter and the back-press check.
        /// </summary>
        private string idsServicos = null;

        public ConsultaQuestionarioActivity() : base(Resource.Layout.topbarthreeoption,
            string.Empty, true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Stops setup before any layout is set when the base reports the activity is
                // closing.
                if (FechandoActivity())
                {
                    return;
                }

                SetContentView(Resource.Layout.activity_consulta_questionario);

                // Handlers are attached before the pending button is checked, so that check raises
                // CheckedChange and fills the list.
                ovLV_Questionarios.ItemClick += ovLV_Questionarios_ItemClick;
                ovRG_Questionarios.CheckedChange += ovRG_Questionarios_CheckedChange;

                if (!Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
                {
                    // Convert.ToInt64 throws FormatException on non-numeric text; the catch below
                    // turns that into a footer message.
                    idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));
                }

                if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                {
                    idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
                }
                if (!Intent.GetStringExtra("parceiro_nome").IsNullOrEmpty())
                {
                    parceiro_nome = Intent.GetStringExtra("parceiro_nome");
                }
                if (!Intent.GetStringExtra("idsServicos").IsNullOrEmpty())
                {
                    idsServicos = Intent.GetStringExtra("idsServicos");
                }


                // Harvest ids taken from the visit's planting plans as strings; stays null when
                // the visit has no plans.
                string[] strSafra = null;

                if (RegraAtendimento.atendimento != null)
                {
                    if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                    {
                        strSafra = RegraAtendimento.atendimento.listPlanoPlantio.Select(x => x.idSafra.ToString()).ToArray();
                    }
                }

                // Needs both idParceiro and idAtendimento extras, since .Value on an empty
                // nullable throws. The result is stored on the shared visit so CheckedChange can
                // filter it later.
                RegraAtendimento.atendimento.listQuestionario =
                    questionarioAplicadoDao.findQuestionarios(idParceiro.Value, RegraAtendimento.atendimento.dataInicio, strSafra, idAtendimento.Value).ToList();

                // Setting Checked raises CheckedChange, which builds the pending list; without it
                // the list stays empty until the user picks a button.
                ovRG_Pendente.Checked = true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Footer);
            }
        }

        void ovLV_Questionarios_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var questionario = ObjectTypeHelper.Cast<QuestionarioAplicado>(e.Parent.GetItemAtPosition(e.Position));
                // When retroactive editing is not allowed, only questionnaires already applied
                // (with an idQuestionarioAplicado) can be opened; taps on the others are ignored.
                if (!permiteEditarAtendimentoRetroativo && (questionario.idQuestionarioAplicado == null))
                {
                    return;
                }

                var it = new Intent(this, typeof(EditarQuestionarioActivity));
                it.PutExtra("idParceiro", idParceiro.HasValue ? idParceiro.Value.ToString() : null);
                // All ids are passed as strings or null, matching how this activity itself reads
                // its extras with GetStringExtra.
                it.PutExtra("idAtendimento", idAtendimento.HasValue ? idAtendimento.ToString() : null);
                it.PutExtra("idPropriedade",
                            questionario.idPropriedade.HasValue ? questionario.idPropriedade.Value.ToString() : null);
                it.PutExtra("idLocal", questionario.idLocal.HasValue ? questionario.idLocal.Value.ToString() : null);
                it.PutExtra("local_descricao", questionario.local_descricao);
                it.PutExtra("idQuestionario", questionario.idQuestionario.ToString());
                it.PutExtra("idQuestionarioAplicado",
                            questionario.idQuestionarioAplicado != null
                                ? questionario.idQuestionarioAplicado.Value.ToString()
                                : null);
                it.PutExtra("parceiro_nome", questionario.parceiro_nome);
                // True when the pending tab is checked, so the editor is told whether the
                // questionnaire is being answered.
                it.PutExtra("responder", ovRG_Pendente.Checked);
                it.PutExtra("idsServicos", idsServicos);
                it.PutExtra("idTalhao", questionario.idTalhao.HasValue ? questionario.idTalhao.Value.ToString() : null);

                DroidUtils.AbreActivity(it);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Footer);
            }
        }

        void ovRG_Questionarios_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs args)
        {
            try
            {
                // Loads the service ids only when none came in the intent. string.Join with ", "
                // gives, for example, "3, 7".
                if (idParceiro != null && idsServicos == null)
                {
                    List<long> listServ = QuestionarioAplicadoRepository.Instance.GetListIdsServico(idParceiro);
                    idsServicos = string.Join(", ", listServ);
                }


                // Keeps questionnaires linked to at least one listed service. For example, "3, 7"
                // splits into "3" and " 7", which are trimmed to "3" and "7", so a questionnaire
                // tied to service 7 is kept. Questionnaires whose service list is null are
                // dropped.
                questionarios = RegraAtendimento.atendimento.listQuestionario
                    .Where(s => s.listServicoQuestionario != null && s.listServicoQuestionario
                                    .Exists(s2 => idsServicos.Split(',')
                                                        .Select(id => id.Trim())
                                                        .Contains(s2.idServico.ToString())))
                    .ToList();

                // Adds questionnaires with an empty service list whatever the services are. They
                // cannot duplicate entries from the filter above, because Exists is false on an
                // empty list.
                questionarios.AddRange(RegraAtendimento.atendimento.listQuestionario.Where(x => x.listServicoQuestionario != null && x.listServicoQuestionario.Count == 0));

                // Any other checked id leaves the previous adapter in place.
                switch (args.CheckedId)
                {
                    case Resource.Id.ovRG_Finalizado:
                        ovLV_Questionarios.Adapter = new QuestionarioAdapter(this,
                                                                             questionarios.Where(s => !s.pendente)
                                                                                          .ToList());
                        break;
                    case Resource.Id.ovRG_Pendente:
                        ovLV_Questionarios.Adapter = new QuestionarioAdapter(this,
                                                                             questionarios.Where(s => s.pendente)
                                                                                          .ToList());
                        break;
                }

                // Shows the empty placeholder only when the chosen tab has no rows.
                if (ovLV_Questionarios.Adapter.Count > 0)
                {
                    ovEmpty.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovEmpty.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Footer);
            }
        }

        public override void OnBackPressed()
        {
            // With no service ids, back proceeds without setting a result.
            if (idsServicos.IsNullOrEmpty())
            {
                base.OnBackPressed();
                return;
            }

            // True if any questionnaire is both pending and mandatory; leaving is then refused and
            // a message is shown instead.
            var naoPreenchido = questionarios.Where(s => s.pendente).Where(s => s.questionario_obrigatorio == true).Count() > 0;

            if (naoPreenchido)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.obriga_questionario_preenchido, DCMessagePosition.Footer);
            }
            else
            {
                // Result.Ok tells the caller that no mandatory questionnaire is left pending.
                SetResult(Result.Ok);
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The editor may have changed pending states, so the list is rebuilt for the currently
            // checked button by calling the handler directly with hand-made args.
            var args = new RadioGroup.CheckedChangeEventArgs(ovRG_Questionarios.CheckedRadioButtonId);
            ovRG_Questionarios_CheckedChange(ovLV_Questionarios, args);
        }
    }
}
