/*
 * Shows a list of SSServico items as rows, each with a service description and a chronometer, and
 * uses the chronometer as a start/pause time log. Starting opens an SSServicoLancamento stamped
 * with DataHoraInicio, and pausing stamps its DataHoraFim; both are saved through
 * SSServicoLancamentoBO. A row keeps its elapsed time in a ContadorController, seeded from the
 * service's closed and open launches and advanced by AddTick on each chronometer tick. Tapping the
 * chronometer stops the row's timer without closing the open launch and opens a summary dialog
 * that shares the same ContadorController and launch list, so counting goes on there and is handed
 * back to the row when the dialog closes. From that dialog the user can take a photo, collect a
 * signature or mark the service Executado.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content.Res;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.enums;
using Java.IO;
using Java.Lang;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos;
using CRM;
using CRM.DAO;
using com.pelnedex.crm.utils.componentes;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    /// <summary>
    /// Array adapter whose row count and row data both come from listaSSServicos, the same list
    /// reference handed to the base ArrayAdapter.
    /// </summary>
    class SSSolicitacaoSSServicoCronometroAdapter : ArrayAdapter<SSServico>
    {
        /// <summary>
        /// Photo state shared by every row: OvBTN_Photo_Click overwrites these on each capture, so
        /// they only ever hold the last photo taken.
        /// </summary>
        private File file, dir;
        private string pathImagem;
        private byte[] imageByte;
        SolicitacaoDeServicosPrincipalActivity context;
        public List<SSServico> listaSSServicos;

        public SSSolicitacaoSSServicoCronometroAdapter(SolicitacaoDeServicosPrincipalActivity context, List<SSServico> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            listaSSServicos = list;
        }

        /// <summary>
        /// Returns the live backing list, not a copy, so callers that change it change what the
        /// adapter shows.
        /// </summary>
        public List<SSServico> GetItems()
        {
            return listaSSServicos;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
        }

        /// <summary>
        /// Reads the count straight from listaSSServicos rather than from the base adapter's own
        /// state.
        /// </summary>
        public override int Count
        {
            get
            {
                return listaSSServicos.Count;
            }
        }

        /// <summary>
        /// The row id is just the position, so ids are not stable when items are inserted or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag and read back when the
        /// view is recycled.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Servico;
            internal LinearLayout ovLL_Cronometro;
            internal Button ovBTN_Play;
            internal Chronometer ChroTimer;
            /// <summary>
            /// The service this row was built for; GetView compares it by reference to decide
            /// whether a recycled view can be reused.
            /// </summary>
            internal SSServico SSServico;
        }

        /// <summary>
        /// Elapsed time for one service, shared between the row and its summary dialog.
        /// DataHoraInicio is a virtual start time such that now minus it equals the time already
        /// counted; it is cleared whenever the timer is paused.
        /// </summary>
        internal class ContadorController
        {
            internal DateTime? DataHoraInicio;
            internal TimeSpan Contador;

            /// <summary>
            /// Called once per chronometer tick. On the first tick after a start or resume it
            /// anchors the start time from the counter; on later ticks it re-derives the counter
            /// from the wall clock. In both cases it then adds one second.
            /// </summary>
            internal void AddTick()
            {
                if (!DataHoraInicio.HasValue)
                {
                    // Example: if Contador is 00:05:00 and the first tick comes at 10:00:00, the
                    // start becomes 09:55:00 and the counter then grows to 00:05:01.
                    DataHoraInicio = DateTime.Now - Contador;
                }
                else
                {
                    var um = DataHoraInicio + Contador;
                    var dois = DateTime.Now;
                    // Whenever the anchored start plus the counter differs from the current time,
                    // the counter is resynced to the wall clock. This keeps it from drifting when
                    // ticks arrive late or the screen was away.
                    if (um != dois)
                    {
                        Contador = DateTime.Now - DataHoraInicio.Value;
                    }
                }
                Contador = Contador.Add(new TimeSpan(0, 0, 1));
            }
        }

        /// <summary>
        /// Builds a row. The click handlers, the tick handler, the local Ativo flag and the
        /// ContadorController are all created only when a new view is inflated. They capture this
        /// position's SSServico, so a view is reused only for the service it was first built for.
        /// Only visibility and the description are refreshed on reuse.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            ContadorController contadorController;

            // The service is read by position from the list each time, so both the reuse check and
            // the refresh below see the current item.
            var SSServico = listaSSServicos[position];

            // Each newly built row starts paused. An open launch flips it to running through the
            // auto-click further down, and the tick handler sets it back to true when something
            // outside the play button restarts the chronometer.
            bool Ativo = false;

            // A recycled view is kept only when its tag holds the very same SSServico instance.
            // Otherwise a fresh row and a fresh counter are built and the time is recomputed from
            // the launches.
            if (convertView == null || ((ViewHolder)convertView.Tag).SSServico != SSServico)
            {
                viewHolder = new ViewHolder();
                viewHolder.SSServico = SSServico;
                contadorController = new ContadorController();
                contadorController.Contador = TimeSpan.Zero;

                convertView = context.LayoutInflater.Inflate(Resource.Layout.item_lista_opcoes_execucaodeservicos, null);

                //Servico
                viewHolder.ovTXT_Servico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Servico);

                //Timer
                viewHolder.ovLL_Cronometro = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Cronometro);
                viewHolder.ovBTN_Play = convertView.FindViewById<Button>(Resource.Id.ovBTN_Play);
                viewHolder.ChroTimer = convertView.FindViewById<Chronometer>(Resource.Id.ovCHR_Timer);

                GradientDrawable gradLL = new GradientDrawable();
                gradLL.SetColor(Android.Graphics.Color.White);
                gradLL.SetStroke(2, Android.Graphics.Color.Rgb(162, 198, 82));
                gradLL.SetCornerRadius(7);
                viewHolder.ovLL_Cronometro.Background = gradLL;

                //Timer
                viewHolder.ovBTN_Play.Text = null;
                viewHolder.ovBTN_Play.Text = FAUtil.GetCheatSheet("play-circle");
                viewHolder.ovBTN_Play.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                viewHolder.ovBTN_Play.SetTextColor(Android.Graphics.Color.Rgb(42, 128, 57));
                viewHolder.ovBTN_Play.SetTextSize(ComplexUnitType.Pt, 24);
                viewHolder.ovBTN_Play.SetBackgroundColor(Color.Transparent);

                // Opens the summary only while the solicitation is Pausado or EmAndamento and the
                // service is not Executado. AbrirResumo gets the current Ativo by value, then the
                // row's chronometer is stopped and marked inactive, so the dialog's timer takes
                // over counting with the same ContadorController.
                viewHolder.ChroTimer.Click += (sender, e) =>
                {
                    if (context.Situacao == SSSolicitacao_Situacao.Pausado || context.Situacao == SSSolicitacao_Situacao.EmAndamento)
                    {
                        if (SSServico.Situacao != CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.Executado)
                        {
                            AbrirResumo(sender, e, SSServico, contadorController, viewHolder, Ativo);
                            viewHolder.ChroTimer.Stop();
                            Ativo = false;
                        }
                    }
                };

                // The tick also sets Ativo to true, which is how the row learns it is running
                // again when the summary's close or view button restarts ChroTimer without going
                // through the play button.
                viewHolder.ChroTimer.ChronometerTick += (a, b) => {
                    contadorController.AddTick();

                    viewHolder.ChroTimer.Text = FormatarHora(contadorController.Contador);
                    Ativo = true;
                };

                // Toggles between starting and pausing based on Ativo, with a progress dialog
                // covering the awaits. Any exception, including the one from First when no open
                // launch exists, is shown as a message, and the progress dialog is dismissed in
                // finally.
                viewHolder.ovBTN_Play.Click += async (a, b) => {

                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Style.TransparentProgressDialogTheme);
                    tpd.Show();

                    try
                    {
                        if (Ativo == false)
                        {// Iniciar
                            viewHolder.ovBTN_Play.Text = null;
                            viewHolder.ovBTN_Play.Text = FAUtil.GetCheatSheet("pause-circle");

                            Ativo = true;
                            viewHolder.ChroTimer.Start();
                            // An already-open launch (DataHoraFim null) is reused rather than
                            // duplicated. This matters when the auto-click below resumes a service
                            // that was left running.
                            var lancamento = SSServico.listLancamentos.FirstOrDefault(x => x.DataHoraFim == null);
                            if (lancamento == null)
                            {
                                lancamento = new SSServicoLancamento()
                                {
                                    DataHoraInicio = DateTime.Now,
                                    IDSSServico = SSServico.IDSSServico
                                };
                                SSServico.listLancamentos.Add(lancamento);
                                await new SSServicoLancamentoBO().SalvarAsync(lancamento);

                                // The first real start of the service switches it to EmAndamento,
                                // saves it and awaits the fragment's AtualizaAdapter. A service
                                // that is already EmAndamento skips the save and the refresh.
                                if (SSServico.Situacao != CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.EmAndamento)
                                {
                                    SSServico.Situacao = CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.EmAndamento;
                                    new SSServicoBO().Salvar(SSServico);
                                    await context.servicoFragment.AtualizaAdapter();
                                }
                            }
                        }
                        else if (Ativo == true)
                        {
                            viewHolder.ovBTN_Play.Text = null;
                            viewHolder.ovBTN_Play.Text = FAUtil.GetCheatSheet("play-circle");
                            Ativo = false;
                            viewHolder.ChroTimer.Stop();
                            // Clearing the anchor makes the next start re-anchor from the
                            // accumulated Contador, so time spent paused is not counted.
                            contadorController.DataHoraInicio = null;
                            // Closes the single open launch by stamping the current time; the
                            // loaded time is kept because the counter already holds it.
                            var lancamento = SSServico.listLancamentos.First(x => x.DataHoraFim == null);
                            lancamento.DataHoraFim = DateTime.Now;
                            await new SSServicoLancamentoBO().SalvarAsync(lancamento);
                            await context.servicoFragment.AtualizaAdapter();
                        };
                    }
                    catch (System.Exception ex)
                    {
                        DCUtils.MostraMensagem(ex.Message);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                };

                // Seeds the counter from the launch history. Example: a closed launch from 10:00
                // to 10:20 plus an open one begun at 11:00, viewed at 11:05, gives 00:25:00.
                if (SSServico.listLancamentos.Count > 0)
                {
                    foreach (var lancamento in SSServico.listLancamentos)
                    {
                        if (lancamento.DataHoraFim != null)
                        {
                            contadorController.Contador = contadorController.Contador + (lancamento.DataHoraFim.Value.Subtract(lancamento.DataHoraInicio));
                        }
                        else
                        {
                            contadorController.Contador = contadorController.Contador + (DateTime.Now.Subtract(lancamento.DataHoraInicio));
                            // An open launch means the service was left running, so the row clicks
                            // its own play button to resume. This works only because the click
                            // handler is attached above; the open launch is found and reused, so
                            // no new one is created.
                            viewHolder.ovBTN_Play.CallOnClick();
                        }
                    }
                }
                viewHolder.ChroTimer.Text = FormatarHora(contadorController.Contador);

                // The tag is set only on newly built rows; reused rows already carry their holder.
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // Recomputed on every GetView, including reuse, so the play button follows changes to
            // the solicitation or service state.
            if ((context.Situacao == SSSolicitacao_Situacao.Pausado || context.Situacao == SSSolicitacao_Situacao.EmAndamento) && SSServico.Situacao != CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.Executado)
            {
                viewHolder.ovBTN_Play.Visibility = ViewStates.Visible;
            }
            else
            {
                viewHolder.ovBTN_Play.Visibility = ViewStates.Gone;
            }
            viewHolder.ovTXT_Servico.Text = SSServico.ServicoEntidade.Descricao;

            return convertView;
        }

        private string FormatarHora(TimeSpan time)
        {
            // Hours come from TotalHours, so durations of a day or more keep counting hours. For
            // example, 1 day 2 h 3 min 4 s is shown as 26:03:04.
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Builds and shows a modal summary of the service and its solicitation with its own
        /// chronometer and play button. The dialog keeps its own Ativo flag but shares
        /// contadorController and SSServico.listLancamentos with the row. When
        /// cronometroPrincipalAtivo is true it resumes counting at once.
        /// </summary>
        private void AbrirResumo(object sender, EventArgs e, SSServico SSServico, ContadorController contadorController, ViewHolder viewHolderPrincipal, bool cronometroPrincipalAtivo)
        {
            View view = null;
            using (var layoutInflater = context.LayoutInflater)
            using (view = layoutInflater.Inflate(Resource.Layout.activity_resumo_servico_execucaodeservicos, null))
            {
                var ovTXT_Servico = view.FindViewById<TextView>(Resource.Id.ovTXT_Servico);
                var ovCHR_Timer = view.FindViewById<Chronometer>(Resource.Id.ovCHR_Timer);
                var ovBTN_Play = view.FindViewById<Button>(Resource.Id.ovBTN_Play);
                var ovTAB_PanelDetail = view.FindViewById<TableLayout>(Resource.Id.TAB_PanelDetail);

                var ovTXT_CentroServico = view.FindViewById<TextView>(Resource.Id.ovTXT_CentroServico);
                var ovTXT_CodSolicitacao = view.FindViewById<TextView>(Resource.Id.ovTXT_CodSolicitacao);
                var ovTXT_DocumentoDeOrigem = view.FindViewById<TextView>(Resource.Id.ovTXT_DocumentoDeOrigem);
                var ovTXT_DescricaoMaquinaParada = view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoMaquinaParada);
                var ovTXT_DescricaoCliente = view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoCliente);

                var ovTXT_DescricaoLocalServico = view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoLocalServico);
                var ovTXT_DescricaoProdutoMaquina = view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoProdutoMaquina);
                var ovTXT_Chassi = view.FindViewById<TextView>(Resource.Id.ovTXT_Chassi);
                var ovTXT_Potencia = view.FindViewById<TextView>(Resource.Id.ovTXT_Potencia);
                var ovTXT_AnoMaquina = view.FindViewById<TextView>(Resource.Id.ovTXT_AnoMaquina);

                var ovTXT_DescricaoPrioridade = view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoPrioridade);

                var ovBTN_Visualizar = view.FindViewById<Button>(Resource.Id.btn_visualizar);
                TextView ovBTN_FotoAntes = view.FindViewById<Button>(Resource.Id.btn_fotoantes);

                TextView ovBTN_Assinatura = view.FindViewById<Button>(Resource.Id.btn_assinar);
                TextView ovBTN_Finalizar = view.FindViewById<Button>(Resource.Id.btn_finalizar);

                var ovLL_ServicosSolicitados = view.FindViewById<LinearLayout>(Resource.Id.ovLL_ServicosSolicitados);

                GradientDrawable gradLL = new GradientDrawable();
                gradLL.SetColor(Android.Graphics.Color.White);
                gradLL.SetStroke(2, Android.Graphics.Color.Rgb(87, 132, 64));
                gradLL.SetCornerRadius(7);
                ovLL_ServicosSolicitados.Background = gradLL;

                // Header fields are filled under a progress dialog. Any exception is shown as a
                // message, and the fields after the failing one stay unfilled.
                TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Style.TransparentProgressDialogTheme);
                tpd.Show();
                try
                {
                    ovTXT_Servico.Text = SSServico.ServicoEntidade.Descricao;

                    // Solicitation details come from the static
                    // ControladorTimerExecucaoDeServicos.SSSolicitacao, not from the adapter. When
                    // it is null, these fields are left as laid out.
                    if (ControladorTimerExecucaoDeServicos.SSSolicitacao != null)
                    {
                        ovTXT_CodSolicitacao.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.Codigo.ToString();
                        ovTXT_DocumentoDeOrigem.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.DocumentoDeOrigem ?? "N/D";
                        ovTXT_DescricaoMaquinaParada.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.MaquinaParada.GetEnumDescription();
                        if (ControladorTimerExecucaoDeServicos.SSSolicitacao.ParceiroEntidade != null)
                        {
                            ovTXT_DescricaoCliente.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.ParceiroEntidade.Descricao;
                        }
                        else
                        {
                            ovTXT_DescricaoCliente.Text = string.Empty;
                        }
                        // Reading Value on a null IDPostoDeTrabalhoResponsavel throws
                        // InvalidOperationException, which lands in the catch below and leaves the
                        // machine, priority and location fields empty.
                        var PostoDeTrabalho = new PostoDeTrabalhoBO().Get(ControladorTimerExecucaoDeServicos.SSSolicitacao.IDPostoDeTrabalhoResponsavel.Value, true);
                        ovTXT_CentroServico.Text = PostoDeTrabalho.Descricao;
                        if (ControladorTimerExecucaoDeServicos.SSSolicitacao.MaquinaEntidade != null)
                        {
                            ovTXT_Chassi.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.MaquinaEntidade.Chassi;
                            ovTXT_Potencia.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.MaquinaEntidade.Potencia;
                            ovTXT_DescricaoProdutoMaquina.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.MaquinaEntidade.DescricaoProduto;
                            ovTXT_AnoMaquina.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.MaquinaEntidade.Ano.ToString();
                        }
                        else
                        {
                            ovTXT_Chassi.Text = "N/D";
                            ovTXT_Potencia.Text = "N/D";
                            ovTXT_DescricaoProdutoMaquina.Text = "N/D";
                            ovTXT_AnoMaquina.Text = "N/D";
                        }

                        ovTXT_DescricaoPrioridade.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.Prioridade.GetEnumDescription();

                        if (ControladorTimerExecucaoDeServicos.SSSolicitacao.LocalEntidade != null)
                        {
                            ovTXT_DescricaoLocalServico.Text = ControladorTimerExecucaoDeServicos.SSSolicitacao.LocalEntidade.Descricao;
                        }
                        else
                        {
                            ovTXT_DescricaoLocalServico.Text = string.Empty;
                        }
                    }

                    // Photo, signature and finish are enabled under the same rule as the row's
                    // play button: solicitation Pausado or EmAndamento and service not Executado.
                    if (SSServico != null)
                    {
                        if ((context.Situacao == SSSolicitacao_Situacao.Pausado || context.Situacao == SSSolicitacao_Situacao.EmAndamento) && SSServico.Situacao != SSSolicitacao_Situacao_Servico.Executado)
                        {
                            ovBTN_FotoAntes.Enabled = true;
                            ovBTN_Assinatura.Enabled = true;
                            ovBTN_Finalizar.Enabled = true;
                        }
                        else
                        {
                            ovBTN_FotoAntes.Enabled = false;
                            ovBTN_Assinatura.Enabled = false;
                            ovBTN_Finalizar.Enabled = false;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    DCUtils.MostraMensagem(ex.Message);
                }
                finally
                {
                    tpd.Dismiss();
                }

                // Dialog-local running flag, read by the handlers below at click time; it is
                // separate from the row's own Ativo.
                bool Ativo = false;

                ovBTN_FotoAntes.Click += async (sender, e) =>
                {
                    await OvBTN_Photo_Click(sender, e, SSServico.IDSSServico);
                };

                // Passes whether the dialog timer is running at the moment of the click, so
                // finishing can pause it first.
                ovBTN_Finalizar.Click += (sender, e) =>
                {
                    OvBTN_Finalizar_Click(sender, e, SSServico, Ativo, ovBTN_Play);
                };

                ovBTN_Assinatura.Click += (sender, e) =>
                {
                    OvBTN_ColetarAssinatura_Click(sender, e, SSServico.IDSSServico);
                };

                ovBTN_Visualizar.Text = FAUtil.GetCheatSheet("file-text-o");
                ovBTN_Visualizar.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovBTN_Visualizar.SetTextColor(Android.Graphics.Color.Rgb(79, 133, 61));
                ovBTN_Visualizar.SetTextSize(ComplexUnitType.Pt, 13);

                ovBTN_FotoAntes.Text = FAUtil.GetCheatSheet("camera");
                ovBTN_FotoAntes.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovBTN_FotoAntes.SetTextColor(Android.Graphics.Color.Rgb(79, 133, 61));
                ovBTN_FotoAntes.SetTextSize(ComplexUnitType.Pt, 13);

                ovBTN_Finalizar.Text = FAUtil.GetCheatSheet("check");
                ovBTN_Finalizar.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovBTN_Finalizar.SetTextColor(Android.Graphics.Color.Rgb(79, 133, 61));
                ovBTN_Finalizar.SetTextSize(ComplexUnitType.Pt, 13);

                ovBTN_Assinatura.Text = FAUtil.GetCheatSheet("pencil");
                ovBTN_Assinatura.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovBTN_Assinatura.SetTextColor(Android.Graphics.Color.Rgb(79, 133, 61));
                ovBTN_Assinatura.SetTextSize(ComplexUnitType.Pt, 13);


                ovBTN_Play.Text = null;
                ovBTN_Play.Text = FAUtil.GetCheatSheet("play-circle");
                ovBTN_Play.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                ovBTN_Play.SetTextColor(Android.Graphics.Color.Rgb(42, 128, 57));
                ovBTN_Play.SetTextSize(ComplexUnitType.Pt, 24);
                ovBTN_Play.SetBackgroundColor(Color.Transparent);

                // The dialog cannot be cancelled, so only the close button or the view button
                // dismiss it. Both push the dialog's running state back onto the row.
                var alert = new Android.App.AlertDialog.Builder(context);
                alert.SetView(view);
                alert.SetTitle(context.GetString(Resource.String.titulo_tela_resumo));
                alert.SetCancelable(false);
                AlertDialog alertDialog = alert.Create();
                // On close, a running dialog timer restarts the row's chronometer, whose next tick
                // sets the row's Ativo again. A stopped one just shows the shared counter and the
                // play icon on the row.
                alertDialog.SetButton(context.GetString(Resource.String.descricao_botao_fechar), (sender, args) =>
                {
                    //Controle do cronometro
                    if (Ativo)
                    {
                        viewHolderPrincipal.ChroTimer.Start();
                        viewHolderPrincipal.ovBTN_Play.Text = null;
                        viewHolderPrincipal.ovBTN_Play.Text = FAUtil.GetCheatSheet("pause-circle");
                    }
                    else
                    {
                        viewHolderPrincipal.ChroTimer.Text = FormatarHora(contadorController.Contador);
                        viewHolderPrincipal.ovBTN_Play.Text = null;
                        viewHolderPrincipal.ovBTN_Play.Text = FAUtil.GetCheatSheet("play-circle");
                    }

                    // Hides the row's play button when the solicitation is no longer Pausado or
                    // EmAndamento or the service was finished from this dialog.
                    if ((context.Situacao != SSSolicitacao_Situacao.EmAndamento && context.Situacao != SSSolicitacao_Situacao.Pausado) || SSServico.Situacao == CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.Executado)
                    {
                        viewHolderPrincipal.ovBTN_Play.Visibility = ViewStates.Gone;
                    }

                    ((AlertDialog)sender).Dismiss();
                });

                // The lambda reads Ativo when clicked, so the view handler gets the dialog's
                // current state, not the initial false.
                ovBTN_Visualizar.Click += (sender, e) => {
                    OvBTN_Visualizar_Click(sender, e, alertDialog, Ativo, contadorController, viewHolderPrincipal, SSServico);
                };

                // Ticks here advance the same ContadorController as the row, so the time shown
                // continues where the row left off.
                ovCHR_Timer.ChronometerTick += (a, b) => {
                    contadorController.AddTick();
                    ovCHR_Timer.Text = FormatarHora(contadorController.Contador);
                };

                // Same start/pause and launch logic as the row's play button. It does not change
                // the service's Situacao and does not refresh the fragment's adapter.
                ovBTN_Play.Click += async (a, b) => {

                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Style.TransparentProgressDialogTheme);
                    tpd.Show();

                    try
                    {
                        if (Ativo == false)
                        {// Iniciar

                            ovBTN_Play.Text = null;
                            ovBTN_Play.Text = FAUtil.GetCheatSheet("pause-circle");

                            Ativo = true;
                            ovCHR_Timer.Start();

                            var lancamento = SSServico.listLancamentos.FirstOrDefault(x => x.DataHoraFim == null);
                            if (lancamento == null)
                            {
                                lancamento = new SSServicoLancamento()
                                {
                                    DataHoraInicio = DateTime.Now,
                                    IDSSServico = SSServico.IDSSServico
                                };
                                SSServico.listLancamentos.Add(lancamento);
                                await new SSServicoLancamentoBO().SalvarAsync(lancamento);
                            }
                        }
                        else if (Ativo == true)
                        {
                            ovBTN_Play.Text = null;
                            ovBTN_Play.Text = FAUtil.GetCheatSheet("play-circle");
                            Ativo = false;
                            ovCHR_Timer.Stop();
                            contadorController.DataHoraInicio = null;
                            var lancamento = SSServico.listLancamentos.First(x => x.DataHoraFim == null);
                            lancamento.DataHoraFim = DateTime.Now;
                            await new SSServicoLancamentoBO().SalvarAsync(lancamento);
                        };
                    }
                    catch (System.Exception ex)
                    {
                        DCUtils.MostraMensagem(ex.Message);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                };

                // The row had an open launch running, so counting resumes here. The open launch is
                // reused and no new one is saved.
                if (cronometroPrincipalAtivo)
                {
                    ovBTN_Play.CallOnClick();
                }
                else
                {
                    ovCHR_Timer.Text = FormatarHora(contadorController.Contador);
                }

                alertDialog.Show();
            }
        }

        /// <summary>
        /// Takes a photo, keeps a copy and its bytes in the adapter's fields, stores them for this
        /// service, then opens ExecucaoDeServicosImagemActivity. If no photo is returned, nothing
        /// is stored and no activity opens.
        /// </summary>
        private async Task OvBTN_Photo_Click(object sender, EventArgs e, long IDSSServico)
        {
            if (DroidUtils.DispositivoTiraFotos())
            {
                dir = DroidUtils.CriarDiretorioDeFotos();
            }
            // file is reset first so that a cancelled capture does not leave an earlier photo's
            // file behind.
            file = null;
            var foto = await DroidUtils.TakePhotoFileResultAsync();
            if (foto != null)
            {
                file = await DroidUtils.LoadCopyPhotoAsync(foto);
                pathImagem = file.Path;
                imageByte = DroidUtils.PathToByte(pathImagem);

                // The image is stored before the activity is opened.
                SalvarImagem(IDSSServico);

                DroidUtils.AbreActivity(new Intent(context, typeof(ExecucaoDeServicosImagemActivity)));
            }
        }

        /// <summary>
        /// Keeps only one pending image: each call replaces the static SSServicoImagem on
        /// SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.
        /// </summary>
        private void SalvarImagem(long IDSSServico)
        {
            SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem = new SSServicoImagem()
            {
                IDSSServico = IDSSServico,
                Imagem = imageByte,
            };
        }

        /// <summary>
        /// Does the same hand-back to the row as the dialog's close button, then dismisses the
        /// summary.
        /// </summary>
        private void OvBTN_Visualizar_Click(object sender, EventArgs e, AlertDialog alertDialog, bool Ativo, ContadorController contadorController, ViewHolder viewHolderPrincipal, SSServico SSServico)
        {
            if (Ativo)
            {
                viewHolderPrincipal.ChroTimer.Start();
                viewHolderPrincipal.ovBTN_Play.Text = null;
                viewHolderPrincipal.ovBTN_Play.Text = FAUtil.GetCheatSheet("pause-circle");
            }
            else
            {
                viewHolderPrincipal.ChroTimer.Text = FormatarHora(contadorController.Contador);
                viewHolderPrincipal.ovBTN_Play.Text = null;
                viewHolderPrincipal.ovBTN_Play.Text = FAUtil.GetCheatSheet("play-circle");
            }

            if ((context.Situacao != SSSolicitacao_Situacao.EmAndamento && context.Situacao != SSSolicitacao_Situacao.Pausado) || SSServico.Situacao == CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.Executado)
            {
                viewHolderPrincipal.ovBTN_Play.Visibility = ViewStates.Gone;
            }

            alertDialog.Dismiss();
        }

        /// <summary>
        /// Opens the signature activity for this service, passing its id under the extra key
        /// idServico.
        /// </summary>
        private void OvBTN_ColetarAssinatura_Click(object sender, EventArgs e, long IDSSServico)
        {
            var intent = new Intent();
            var vAssinatura = new Intent(context, typeof(ExecucaoDeServicoAssinaturaActivity));
            vAssinatura.PutExtra("idServico", IDSSServico);
            DroidUtils.AbreActivity(vAssinatura, 0);
        }

        /// <summary>
        /// Runs on the UI thread. A service whose ServicoEntidade requires a signature and has none
        /// is sent to the signature prompt instead of being finished.
        /// </summary>
        private void OvBTN_Finalizar_Click(object sender, EventArgs e, SSServico _SSServico, bool TimerAtivo, Button ovBTN_Play)
        {
            context.RunOnUiThread(async () =>
            {
                if (_SSServico != null && _SSServico.ServicoEntidade != null && _SSServico.ServicoEntidade.RequerAssinatura && _SSServico.Assinatura == null)
                {
                    await VerificaSeServicoRequerAssinatura(_SSServico);
                }
                else
                {
                    // Otherwise the user is asked to confirm. Declining does nothing.
                    var command = string.Format(context.GetString(Resource.String.msg_confirmacao_finalizar_servico), _SSServico.ServicoEntidade.Descricao);

                    context.abreConfirmacao(Resource.String.label_confirmacao, command, (sender1, e1) =>
                    {
                        //Pausar o contador caso esteja em execução
                        if (TimerAtivo)
                        {
                            // A running dialog timer is paused first through its own play handler,
                            // which closes the open launch.
                            ovBTN_Play.CallOnClick();
                        }

                        // Marks the service Executado, saves it and hides the dialog's play
                        // button. The row catches up when the summary is closed.
                        _SSServico.Situacao = CRM.Entidades.enums.SSSolicitacao_Situacao_Servico.Executado;
                        new SSServicoBO().Salvar(_SSServico);

                        ovBTN_Play.Visibility = ViewStates.Gone;
                    }, (sender1, e1) => { });
                }
            });
        }

        /// <summary>
        /// Asks whether to collect the required signature, returning without action when the
        /// confirmation yields false; otherwise it opens the signature activity for this service.
        /// </summary>
        private async Task VerificaSeServicoRequerAssinatura(SSServico _SSServico)
        {
            var command = string.Format(context.GetString(Resource.String.msg_servicorequerassinatura), _SSServico.ServicoEntidade.Descricao);

            if (!await context.abreConfirmacaoAsync(Resource.String.label_confirmacao, command, false, false, true, true))
                return;

            var intent = new Intent();
            var vAssinatura = new Intent(context, typeof(ExecucaoDeServicoAssinaturaActivity));
            vAssinatura.PutExtra("idServico", _SSServico.IDSSServico);
            DroidUtils.AbreActivity(vAssinatura, 0);
        }
    }
}
