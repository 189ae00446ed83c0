/*
 * Shows one service of a request: its description, status, whether it needs a signature, its total
 * worked hours and its finished time entries. It also opens the signature, time-entry and image
 * screens and finalizes the service. The service is loaded into _SSServico from the id in the
 * intent. PreencheTela and AtualizaAdapter read it, and OnActivityResult reloads it. Finalizing
 * runs in this order: the signature check, a confirmation dialog, a check of the entries against
 * the responsible post's shifts, then a transaction that saves the service as Finalizada. That
 * transaction also marks the request Concluida when none of its services remain unfinished.
 */
using Drarator.Commom;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos;
using System.Linq;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Net;
using Java.Lang;
using Android.Content;
using static CRM.DAO.Contexto;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    [Activity(Label = "ExecucaoDeServicosSSServicoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public partial class ExecucaoDeServicosSSServicoActivity : CRMActivity
    {
        /// <summary>
        /// A value of -1 means no id, and the service is then not loaded.
        /// </summary>
        private long IDSSServico = -1;
        /// <summary>
        /// Stays null when nothing was loaded. PreencheTela and AtualizaAdapter check for null
        /// before using it.
        /// </summary>
        private SSServico _SSServico;
        /// <summary>
        /// Status of the request, received as a number in the intent and forwarded as an int string
        /// to the screens opened from here.
        /// </summary>
        public SSSolicitacao_Situacao? Situacao;
        /// <summary>
        /// Set when the finish action starts, and cleared when the user declines the signature
        /// prompt.
        /// </summary>
        private bool ClicouFinalizar = false;

        public ListView ovLV_Servicos_Horas { get { return FindViewById<ListView>(Resource.Id.ovLV_Servicos_Horas); } }
        public LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovEmpty); } }
        private TextView ovTXT_Servico { get { return FindViewById<TextView>(Resource.Id.ovTXT_Servico); } }
        private TextView ovTXT_HorasRealizadas { get { return FindViewById<TextView>(Resource.Id.ovTXT_HorasRealizadas); } }
        private TextView ovTXT_SituacaoServico { get { return FindViewById<TextView>(Resource.Id.ovTXT_SituacaoServico); } }
        private TextView ovTXT_RequerAssinatura { get { return FindViewById<TextView>(Resource.Id.ovTXT_RequerAssinatura); } }
        private Button ovBTN_ColetarAssinatura { get { return FindViewById<Button>(Resource.Id.ovBTN_ColetarAssinatura); } }

        public IMenu iMenu = null;

        public ExecucaoDeServicosSSServicoActivity() : base(TZ.TXT_SERVICOSPROPRIOS())
        { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                if (FechandoActivity())
                    return;

                SetContentView(Resource.Layout.activity_execucao_de_servicosssservico);

                // Both extras are read as strings and converted, so callers must put them as
                // strings.
                IDSSServico = Convert.ToInt64(this.Intent.GetStringExtra("idssservico"));
                Situacao = (SSSolicitacao_Situacao)Convert.ToInt64(this.Intent.GetStringExtra("Situacao"));

                if (IDSSServico != -1)
                {
                    _SSServico = new SSServicoBO().Get(IDSSServico, true);
                }

                // && binds tighter than ||, so the null check guards only the test of the
                // service's own status.
                if (Situacao == SSSolicitacao_Situacao.Finalizada || Situacao == SSSolicitacao_Situacao.Cancelada || _SSServico != null && _SSServico.Situacao == SSSolicitacao_Situacao_Servico.Finalizada)
                {
                    ovBTN_ColetarAssinatura.Enabled = false;
                }

                // The text is the glyph named "pencil", which only shows as an icon because the
                // Font Awesome typeface is set on the next line.
                ovBTN_ColetarAssinatura.Text = FAUtil.GetCheatSheet("pencil");
                ovBTN_ColetarAssinatura.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovBTN_ColetarAssinatura.SetTextColor(Color.DarkGreen);
                ovBTN_ColetarAssinatura.SetTextSize(ComplexUnitType.Dip, 15);

                ovBTN_ColetarAssinatura.Click += OvBTN_ColetarAssinatura_Click;

                ovLV_Servicos_Horas.ItemClick += OvLV_Servicos_Horas_ItemClick;

                // Any failure above is caught below and reported to insights and in a message,
                // instead of crashing the screen.
                this.PreencheTela();
            }
            catch (System.Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        private async Task<bool> VerificaSeServicoRequerAssinatura()
        {
            // Returns true, letting finalizing go on, when no signature is required or one is
            // already stored.
            if (_SSServico != null && _SSServico.RequerAssinatura && _SSServico.Assinatura == null)
            {
                string msg = string.Format(GetString(Resource.String.msg_ssservico_requer_assinatura), _SSServico.ServicoEntidade.Descricao);

                if (!await abreConfirmacaoAsync(Resource.String.strTituloDialogConfirmaExcluir, msg, false, false, true, true))
                {
                    ClicouFinalizar = false;
                    return false;
                }

                else
                {
                    Intent intentAssinatura = new Intent();
                    intentAssinatura = new Intent(this, typeof(ExecucaoDeServicoAssinaturaActivity));
                    intentAssinatura.PutExtra("idServico", IDSSServico);
                    // Accepting opens signature capture but still returns false, so the user must
                    // choose finish again after signing.
                    DroidUtils.AbreActivity(intentAssinatura);
                    return false;
                }
            }

            return true;
        }

        private void OvBTN_ColetarAssinatura_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent();

            intent = new Intent(this, typeof(ExecucaoDeServicoAssinaturaActivity));

            intent.PutExtra("idServico", IDSSServico);

            DroidUtils.AbreActivity(intent);
        }

        private void OvLV_Servicos_Horas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The list rows are SSServicoLancamento items, and the clicked entry's id goes to the
            // time-entry screen so it opens that entry.
            var clicked = ObjectTypeHelper.Cast<SSServicoLancamento>(e.Parent.GetItemAtPosition(e.Position));

            var intent = new Intent(this, typeof(ExecucaoDeServicosLancamentoHorasActivity));
            intent.PutExtra("IDSSServicoLancamento", clicked.IDSSServicoLancamento.ToString());
            intent.PutExtra("IDSSServico", this._SSServico.IDSSServico.ToString());
            intent.PutExtra("Situacao", ((int)Situacao).ToString());

            DroidUtils.AbreActivity(intent);
        }

        public void PreencheTela()
        {
            if (_SSServico != null)
            {
                ovTXT_Servico.Text = _SSServico.ServicoEntidade.Descricao;
                ovTXT_SituacaoServico.Text = _SSServico.Situacao.GetEnumDescription();
                ovTXT_RequerAssinatura.Text = (_SSServico.RequerAssinatura ? TZ.TXT_SIM() : TZ.TXT_NAO()).ToUpper();

                // The total is the sum of DataHoraFim minus DataHoraInicio over the entries that
                // have an end time; open entries add nothing.
                var HorasRealizadas = new TimeSpan(0, 0, 0);

                foreach (var item in _SSServico.listLancamentos.Where(x => x.DataHoraFim.HasValue))
                {
                    HorasRealizadas += item.DataHoraFim.Value - item.DataHoraInicio;
                }

                // Hours come from TotalHours, so totals past a day are not wrapped: 26 h 5 min 3 s
                // prints as "26:05:03".
                ovTXT_HorasRealizadas.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)HorasRealizadas.TotalHours, HorasRealizadas.Minutes, HorasRealizadas.Seconds);
            }

            AtualizaAdapter();
        }

        private void AtualizaAdapter()
        {
            // With no service loaded, only the empty view is shown and no adapter is set.
            if (_SSServico == null)
            {
                ovEmpty.Visibility = ViewStates.Visible;
                return;
            }

            // Lists only finished entries, the same set that makes up the total in PreencheTela.
            ovLV_Servicos_Horas.Adapter = new SSServicoHorasAdapter(this, _SSServico.listLancamentos.Where(x => x.DataHoraFim.HasValue).ToList());

            if (ovLV_Servicos_Horas.Adapter.Count > 0)
                ovEmpty.Visibility = ViewStates.Gone;
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_iniciarfinalizar_servico:
                    // No entry id is passed here, unlike a row tap, so the time-entry screen is
                    // opened for the service as a whole.
                    Intent intent = new Intent(this, typeof(ExecucaoDeServicosLancamentoHorasActivity));
                    intent.PutExtra("Situacao", ((int)Situacao).ToString());
                    intent.PutExtra("IDSSServico", this._SSServico.IDSSServico.ToString());
                    DroidUtils.AbreActivity(intent);
                    break;
                case Resource.Id.action_Coletarimagens_Servico:
                    Intent oIntent = new Intent(this, typeof(ConsultaExecucaoDeServicosImagemActivity));
                    oIntent.PutExtra("IDSSServico", this._SSServico.IDSSServico.ToString());
                    // Passes both the request status and the service's own status to the image
                    // screen.
                    oIntent.PutExtra("Situacao", ((int)Situacao.Value).ToString());
                    oIntent.PutExtra("SituacaoServico", ((int)_SSServico.Situacao).ToString());
                    DroidUtils.AbreActivity(oIntent, null);
                    break;
                case Resource.Id.action_conclusao_visita:
                    // The finish flow runs as an async lambda. The confirmation dialog is shown
                    // only when the signature check allows it, and Finish is called only when
                    // saving reports success.
                    RunOnUiThread(async () =>
                    {
                        ClicouFinalizar = true;
                        if (!await VerificaSeServicoRequerAssinatura())
                            return;
                        string msg = string.Format(GetString(Resource.String.msg_desejaRealmenteFinalizarSSServico), _SSServico.ServicoEntidade.Descricao);
                        this.abreConfirmacao(Resource.String.strTituloDialogConfirmaExcluir, msg, eventoSim: async (s1, e1) =>
                        {
                            await FinalizaSSServico((salvou) =>
                            {
                                if (salvou)
                                {
                                    Finish();
                                }
                            });
                        }, eventoNao: (s1, e1) =>
                        {
                        });
                    });
                    break;
                default:
                    {
                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            // Rebuilds the list from the service already in memory; reloading from storage happens
            // in OnActivityResult.
            this.AtualizaAdapter();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The service is reloaded with the same arguments as in OnCreate, then every field is
            // refilled.
            if (this._SSServico != null)
                this._SSServico = new SSServicoBO().Get(_SSServico.IDSSServico, true);
            this.PreencheTela();
        }

        private async Task FinalizaSSServico(Action<bool> callBack)
        {
            // The progress dialog is dismissed in finally on every path, and the using block
            // disposes the transaction.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.iconaguarde);

            using (var transactionDB = Util.TransactionDBNewInstance())
            {
                try
                {
                    tpd.Show();

                    var turnosDeTrabalhodeColaborador = new List<JornadaDeTrabalhoTurnosDeTrabalho>();

                    // On failure, the message lists the shifts that the entries had to fit. The
                    // callback gets false, and nothing has been written yet.
                    if (!ValidaLancamentoTurnos(_SSServico, out turnosDeTrabalhodeColaborador))
                    {
                        string msg = TZ.MSG_PLANEJAMENTOAGENDA_LANCAMENTOHORASINCORRETAS() + System.Environment.NewLine + System.Environment.NewLine;

                        // Shifts are listed in the order of their turn, each with its entry and
                        // exit times.
                        foreach (var turnoDeTrabalho in turnosDeTrabalhodeColaborador.OrderBy(x => x.TurnosJornadaDeTrabalho))
                        {
                            msg += TZ.MSG_PLANEJAMENTOAGENDA_TURNO() + " " + turnoDeTrabalho.TurnosJornadaDeTrabalho.GetEnumDescription() + ": " + turnoDeTrabalho.HoraEntrada + " até " + turnoDeTrabalho.HoraSaida + System.Environment.NewLine;
                        }

                        msg += System.Environment.NewLine + TZ.MSG_VERIFIQUE();

                        this.abreConfirmacao(Resource.String.strTituloDialogConfirmaExcluir, msg);

                        callBack.Invoke(false);

                        return;
                    }

                    // The transaction starts only after validation, so the early return above has
                    // nothing to roll back.
                    transactionDB.BeginTransaction();

                    _SSServico.Situacao = SSSolicitacao_Situacao_Servico.Finalizada;

                    new SSServicoBO(transactionDB).Salvar(_SSServico);

                    // Receives the same transaction, so the service save and any change to the
                    // request are committed or rolled back together.
                    await VerificaSeTodosServicosFinalizados(transactionDB);

                    transactionDB.Commit();

                    callBack.Invoke(true);
                }
                catch (System.Exception ex)
                {
                    // The rollback happens only if the transaction was begun, since an exception
                    // can occur before BeginTransaction.
                    if (transactionDB.InTransaction)
                    {
                        transactionDB.Rollback();
                    }

                    DroidUtils.MostraMensagem(ex.Message);
                    callBack.Invoke(false);
                }
                finally
                {
                    tpd.Dismiss();
                }
            }
        }

        private bool VerificaDiaDaSemana(DateTime Data, JornadaDeTrabalhoTurnosDeTrabalho Turno)
        {
            // Returns false when the shift does not cover the weekday of Data, and true otherwise.
            switch (Data.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    if (!Turno.Sexta)
                        return false;
                    break;
                case DayOfWeek.Monday:
                    if (!Turno.Segunda)
                        return false;
                    break;
                case DayOfWeek.Saturday:
                    if (!Turno.Sabado)
                        return false;
                    break;
                case DayOfWeek.Sunday:
                    if (!Turno.Domingo)
                        return false;
                    break;
                case DayOfWeek.Thursday:
                    if (!Turno.Quinta)
                        return false;
                    break;
                case DayOfWeek.Tuesday:
                    if (!Turno.Terca)
                        return false;
                    break;
                case DayOfWeek.Wednesday:
                    if (!Turno.Quarta)
                        return false;
                    break;
            }

            return true;
        }

        private async Task VerificaSeTodosServicosFinalizados(CRM.DAO.interfaces.ITransactionDB transactionDB)
        {
            // Loads all services of the same request through the transaction that saved this one
            // as Finalizada.
            var lista = await new SSServicoBO(transactionDB).GetByListParaEdicaoAsync(this._SSServico.IDSSSolicitacao.Value, false);

            var result = lista.Where(x => x.Situacao != SSSolicitacao_Situacao_Servico.Finalizada).Any();

            // When no service is unfinished, which also holds for an empty list, the request is
            // set to Concluida.
            if (!result)
            {
                var regraSSSolicitacao = new SSSolicitacaoBO(transactionDB);
                var SSSolicitacao = regraSSSolicitacao.Get(this._SSServico.IDSSSolicitacao.Value, false, false);
                regraSSSolicitacao.AtualizaSituacaoSolicitacao(SSSolicitacao, SSSolicitacao_Situacao.Concluida);
            }
        }
    
        /// <summary>
        /// The service's hour entries must lie within a shift of the work schedule of the
        /// request's responsible work post (at the context branch), on a weekday the shift covers;
        /// a shift with no end time recorded runs to the end of its day. turnos gives the
        /// schedule's shifts for the message. With no responsible post or no schedule there is
        /// nothing to check.
        /// </summary>
        private bool ValidaLancamentoTurnos(SSServico servico, out List<JornadaDeTrabalhoTurnosDeTrabalho> turnos)
        {
            // Starts empty, so the early returns below give the caller an empty shift list.
            turnos = new List<JornadaDeTrabalhoTurnosDeTrabalho>();
            if (servico?.IDSSSolicitacao == null)
                return true;
            var solicitacao = new SSSolicitacaoBO().Get(servico.IDSSSolicitacao.Value);
            if (solicitacao?.IDPostoDeTrabalhoResponsavel == null)
                return true;
            // Shifts are looked up for the branch in the static Contexto instance and for the
            // request's responsible post.
            turnos = new CRM.DAO.dao.JornadaDeTrabalhoTurnosDeTrabalhoDAO().GetByIDPostoDeTrabalhoEIDFilial(Instance.IDFilial, solicitacao.IDPostoDeTrabalhoResponsavel.Value);
            if (turnos.Count == 0)
                return true;

            // Uses the entries already in memory, and reads them from storage only when that list
            // is null.
            var lancamentos = servico.listLancamentos ?? new CRM.DAO.dao.SSServicoLancamentoDAO().GetListByIDSSServico(servico.IDSSServico);
            foreach (var lancamento in lancamentos)
            {
                var inicio = lancamento.DataHoraInicio;
                // An entry with no end time counts as ending at its start, so only its start has
                // to fit a shift.
                var fim = lancamento.DataHoraFim ?? inicio;
                // One covering shift is enough. For a Monday shift from 08:00 to 12:00, an entry
                // from 08:30 to 11:45 passes, and one starting at 07:50 fails. An entry that ends
                // on a later date fails every shift.
                bool dentroDeUmTurno = turnos.Any(t => TurnoCobreODia(t, inicio.DayOfWeek)
                                                       && fim.Date == inicio.Date
                                                       && inicio.TimeOfDay >= t.HoraEntrada.TimeOfDay
                                                       && (t.HoraSaida.TimeOfDay == TimeSpan.Zero || fim.TimeOfDay <= t.HoraSaida.TimeOfDay));
                // The first entry that fits no shift makes the whole check fail.
                if (!dentroDeUmTurno)
                    return false;
            }
            return true;
        }

        private static bool TurnoCobreODia(JornadaDeTrabalhoTurnosDeTrabalho turno, DayOfWeek dia)
        {
            switch (dia)
            {
                case DayOfWeek.Sunday: return turno.Domingo;
                case DayOfWeek.Monday: return turno.Segunda;
                case DayOfWeek.Tuesday: return turno.Terca;
                case DayOfWeek.Wednesday: return turno.Quarta;
                case DayOfWeek.Thursday: return turno.Quinta;
                case DayOfWeek.Friday: return turno.Sexta;
                // Saturday falls to the default case, since the other six days are listed.
                default: return turno.Sabado;
            }
        }
    }
}
