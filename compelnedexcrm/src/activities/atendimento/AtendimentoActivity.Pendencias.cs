/*
 * Checks the attendance screen for pending items and offers a follow-up for each. It looks for
 * open general questionnaires on saved services, pending questionnaires and sanitary controls,
 * locals and properties without coordinates, and properties with irregular reservoirs. Each check
 * either toggles a warning panel or queues an action for the user. Most checks read the current
 * attendance and partner from the static RegraAtendimento and RegraParceiro state rather than from
 * parameters, so that state must be loaded first. The back handler uses AlterouRegistro to decide
 * between asking to save, deleting an empty record, or closing. OnActivityResult refreshes the
 * panels and drops queued actions whose screen has returned.
 */
namespace com.pelnedex.crm.activities.atendimento
{
    using Android.App;
    using Android.Content;
    using Android.Views;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.repository.propriedade;
    using global::com.pelnedex.crm.domain.local;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.enuns;
    using CRM.Entidades.entidades;
    using CRM.Entidades.enums;
    using CRM.Regras.regras;
    using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.reservatorio;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using static global::com.pelnedex.crm.utils.Show_Dialog;
    using Local = global::com.pelnedex.crm.domain.local.Local;

    public partial class AtendimentoActivity : CRMActivity
    {
        /// <summary>
        /// Returns "OK" when at least one open general questionnaire was found and navigation or a
        /// confirmation dialog was started. Returns "" when there are no saved services or nothing
        /// open. The dialog handlers run later, so "OK" does not mean the user has answered or
        /// saved yet.
        /// </summary>
        private async Task<string> VerificaStatusQuestionarioGeralServico()
        {
            // Without saved services there are no service ids to build questionnaires from, so the
            // method falls through to the empty result.
            if (arquitetura.regras.atendimento.RegraAtendimento.atendimento.listServicoAtendimentoSalvos != null
                && arquitetura.regras.atendimento.RegraAtendimento.atendimento.listServicoAtendimentoSalvos.Count() > 0)
            {
                List<QuestionarioGeralAplicado> questionarioGeralAplicado = null;

                // The attendance passed to the questionnaire BO is fetched by id through
                // AtendimentoBO, not taken from the in-memory RegraAtendimento copy.
                var atendimento = await new AtendimentoBO().GetAsync(arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento);

                // One string id per saved service, in list order; for example, services 7 and 12
                // give ["7","12"].
                string[] cultivaresPatrocinadasID = arquitetura.regras.atendimento.RegraAtendimento.atendimento.listServicoAtendimentoSalvos.Select(x => x.idServico.ToString()).ToArray();

                questionarioGeralAplicado = await new QuestionarioGeralAplicadoBO().VerificaEGeraQuestionariosMultiPendentesAsync(
                    atendimento, cultivaresPatrocinadasID);

                // Only questionnaires still in the Aberto state count as pending; the rest of the
                // returned list is discarded here.
                questionarioGeralAplicado = questionarioGeralAplicado.Where(x => x.Situacao == QuestionarioGeralAplicadoSituacao.Aberto).ToList();

                // The questionnaire definition is loaded where it is not attached, because the
                // RespostaObrigatoriaMovel checks below dereference it.
                foreach (var item in questionarioGeralAplicado)
                    if (item.QuestionarioGeralEntidade == null) item.QuestionarioGeralEntidade = new QuestionarioGeralBO().Get(item.IDQuestionarioGeral);

                // With exactly one open questionnaire, a mandatory one is opened at once.
                // Otherwise a confirmation lets the user answer it or just save.
                if (questionarioGeralAplicado.Count() == 1)
                {
                    if (questionarioGeralAplicado[0].QuestionarioGeralEntidade.RespostaObrigatoriaMovel)
                    {
                        SalvaERespondeQuestionarioGeral(questionarioGeralAplicado);
                    }
                    else
                    {
                        abreConfirmacao(Resource.Drawable.ic_quest, GetString(Resource.String.msg_atendimento_questionario_pendente_confirmacao), (s, e) =>
                        {
                            SalvaERespondeQuestionarioGeral(questionarioGeralAplicado);
                        }, (s, e) =>
                        {
                            // Declining saves the attendance with SalvarOuAtualizar(false) and
                            // opens no questionnaire.
                            SalvarOuAtualizar(false);
                        });
                    }
                    return "OK";
                }
                else if (questionarioGeralAplicado.Count() > 1)
                {
                    // With several open questionnaires, a single mandatory one is enough to skip
                    // the confirmation and go straight to the questionnaire list screen.
                    if (questionarioGeralAplicado.Any(x => x.QuestionarioGeralEntidade.RespostaObrigatoriaMovel))
                    {
                        SalvaERespondeQuestionarioGeralMultiplos();
                    }
                    else
                    {
                        abreConfirmacao(Resource.Drawable.ic_quest, GetString(Resource.String.msg_atendimento_questionario_pendente_confirmacao), (s, e) =>
                        {
                            SalvaERespondeQuestionarioGeralMultiplos();
                        }, (s, e) =>
                        {
                            SalvarOuAtualizar(false);
                        });
                    }
                    return "OK";
                }
            }

            return "";
        }

        /// <summary>
        /// Saves first and opens the questionnaire list only after the save task completes. Being
        /// async void, callers such as the dialog handlers cannot await it.
        /// </summary>
        private async void SalvaERespondeQuestionarioGeralMultiplos()
        {
            await SalvarOuAtualizar(false);

            Intent intent = new Intent(this, typeof(com.pelnedex.crm.activities.questionariogeral.ConsultaQuestionarioGeralActivity));
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Saves, then looks up the questionnaire query for the first applied item only. The list
        /// must not be empty; VerificaStatusQuestionarioGeralServico calls this only when it holds
        /// exactly one item.
        /// </summary>
        private async void SalvaERespondeQuestionarioGeral(List<QuestionarioGeralAplicado> questionarioGeralAplicado)
        {
            await SalvarOuAtualizar(false);

            var ConsultaQuestionarioGeral = new QuestionarioGeralBO().GetQuestionarioServicoPorIDQuestionarioGeralAplicado(questionarioGeralAplicado[0].IDQuestionarioGeralAplicado);
            // When no query is found, the attendance stays saved but no questionnaire screen is
            // opened.
            if (ConsultaQuestionarioGeral == null)
            {
                return;
            }

            // QuestionarioGeralActivity takes its data from this static field rather than from the
            // intent, so the field must be set before StartActivityForResult.
            com.pelnedex.crm.activities.questionariogeral.QuestionarioGeralActivity.ConsultaQuestionarioGeral = ConsultaQuestionarioGeral;

            Intent intent = new Intent(this, typeof(com.pelnedex.crm.activities.questionariogeral.QuestionarioGeralActivity));
            StartActivityForResult(intent, 0);
        }

        private void VerificaStatusQuestionario()
        {
            try
            {
                // For a partner that is a lead, the panel is hidden and no pending check is made.
                if (parceiroSelecionado != null && parceiroSelecionado.IDLead != null)
                {
                    ovLL_QuestionarioPendente.Visibility = ViewStates.Gone;
                    return;
                }

                // Uses the in-memory attendance and selected partner. When something is pending,
                // the panel is shown and a confirmation offers to open it. Declining does nothing,
                // so the panel simply stays visible.
                bool temQuestionariosPendentes = arquitetura.regras.atendimento.RegraAtendimento.ExistemQuestionariosPendentes(arquitetura.regras.atendimento.RegraAtendimento.atendimento, parceiroSelecionado);
                ovLL_QuestionarioPendente.Visibility = temQuestionariosPendentes ? ViewStates.Visible : ViewStates.Gone;

                if (temQuestionariosPendentes)
                {
                    abreConfirmacao(Resource.Drawable.ic_quest, GetString(Resource.String.msg_atendimento_questionario_pendente_confirmacao), (s, e) =>
                    {
                        ovLL_QuestionarioPendente_Click(s, e);
                    }, (s, e) =>
                    {
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are sent to telemetry, logged and shown as a message, so a failing check
                // does not stop the screen; the panel keeps its previous visibility.
                DCUtils.EnviaInsights(ex);
                Log("CATCH| VerificaStatusQuestionario()");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Overload for when only the partner id and start date are known. It only toggles the
        /// panel: no lead check and no confirmation dialog.
        /// </summary>
        private void VerificaStatusQuestionario(long IDParceiro, DateTime? DataInicioAtendimento)
        {
            try
            {
                bool temQuestionariosPendentes = arquitetura.regras.atendimento.RegraAtendimento.ExistemQuestionariosPendentes(DataInicioAtendimento, IDParceiro);
                ovLL_QuestionarioPendente.Visibility = temQuestionariosPendentes ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                Log("CATCH| VerificaStatusQuestionario()");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        private void VerificaStatusControleSanitario()
        {
            try
            {
                // Only the selected partner is passed to the rule; the panel is shown or hidden
                // from its answer, with no dialog.
                bool temControlesSanitariosPendentes = arquitetura.regras.atendimento.RegraAtendimento.ExistemControlesSanitariosPedentes(parceiroSelecionado);
                ovLL_ControleSanitarioPendente.Visibility = temControlesSanitariosPendentes ? ViewStates.Visible : ViewStates.Gone;                
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                Log("CATCH| VerificaStatusControleSanitario()");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Counts the partner's locals that have no coordinates and, when any exist, queues an
        /// action to capture them. When not saving and a local point is not mandatory, it returns 0
        /// at once. When salvando is true, the check runs regardless of that setting.
        /// </summary>
        private int VerificaLocaisSemPontos(long idPar, bool salvando = false)
        {
            if (!salvando && !coletaPontoLocalObrigatorio) return 0;

            List<long> listLocaisPendentes = new List<long>();
            try
            {
                // When RegraParceiro has no cached local list, the database is asked. Otherwise
                // the cache is filtered to this partner's locals whose longitude is empty.
                if (arquitetura.regras.parceiro.RegraParceiro.parceiro.listLocal == null)
                    listLocaisPendentes = localDAO.findIdsPorParceiroSemPonto(idPar, true);
                else
                    listLocaisPendentes = arquitetura.regras.parceiro.RegraParceiro.parceiro.listLocal.Where(s => s.idParceiro != null
                          && s.idParceiro == idPar && s.longitude.IsNullOrEmpty()).Select(s => s.idLocal).ToList();

                // An empty result is checked again against the database, and the cache is cleared.
                // A cache holding only located locals therefore cannot hide a pending one, and
                // later calls read fresh data.
                if (listLocaisPendentes.Count == 0)
                {
                    listLocaisPendentes = localDAO.findIdsPorParceiroSemPonto(idPar, true);
                    arquitetura.regras.parceiro.RegraParceiro.parceiro.listLocal = null;
                }
            }
            catch (Exception ex)
            {
                // On failure the error is only reported. The list filled so far decides the
                // outcome; a throw before any assignment leaves the empty list and a result of 0.
                DCUtils.EnviaInsights(ex);
            }

            if (listLocaisPendentes.Count > 0)
            {
                string texto = null;

                // Outside saving, the plural resource is used for more than one local. While
                // saving, a fixed question naming the producer nomenclature is used instead.
                if (!salvando)
                    texto = listLocaisPendentes.Count > 1 ? string.Format(GetString(Resource.String.msg_locais_sem_ponto_varios), nomenclaturaParceiro) : string.Format(GetString(Resource.String.msg_locais_sem_ponto), nomenclaturaParceiro);
                else
                    texto = "Não foi encontrado um LOCAL do " + MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.nomenclaturaprodutor)) + " com coordenadas de localização, deseja atualizar?";

                ItemSeletorAcao acao = new ItemSeletorAcao();
                acao.requestCode = (int)RequestCodes.FiltroLocalActivity;
                acao.icone = Resource.Drawable.botao_marcador_folha;
                acao.texto = texto;
                acao.acao = requestCode =>
                {
                    AssociaValoresCampos();

                    // Several pending locals open the search screen with their ids joined by
                    // commas; for example, 4 and 9 give "4,9". A single local opens its edit
                    // screen with just its id.
                    Intent intent = new Intent(this, listLocaisPendentes.Count > 1 ? typeof(local.ConsultaLocalActivity) : typeof(local.LocalActivity));
                    intent.PutExtra("idParceiro", idPar.ToString());
                    intent.PutExtra("idLocal", listLocaisPendentes.Count > 1 ? string.Join(",", listLocaisPendentes) : listLocaisPendentes.FirstOrDefault().ToString());
                    intent.PutExtra("atualizarCoordenadas", "true");
                    // The action's request code is passed on unchanged, so OnActivityResult can
                    // match FiltroLocalActivity and remove this action from acoes.
                    StartActivityForResult(intent, requestCode);
                };

                // The callback handed to ExibeAcao calls Salvar(true) only when this check ran
                // during a save and perguntarSobreLocaisAntesDeSalvar is off.
                ExibeAcao(acao, () =>
                {
                    if (salvando)
                    {
                        if (!perguntarSobreLocaisAntesDeSalvar)
                        {
                            Salvar(true);
                        }                        
                    }                        
                });
            }

            return listLocaisPendentes.Count;
        }

        private bool AlterouRegistro()
        {
            //Caso não tenha nenhum ID retornará true para não gerar problemas com o app
            if (arquitetura.regras.atendimento.RegraAtendimento.atendimento == null || arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento == 0 || arquitetura.regras.atendimento.RegraAtendimento.atendimento.novo)
                return true;

            // The stored record is read by the activity's idAtendimento field. Null text in the
            // record is compared as an empty string, so blank against null is not a change.
            var atendimentoConsulta = atendimentoDAO.GetPorID(idAtendimento.Value);

            if (!ovTXT_Contato.Text.Trim().Equals(atendimentoConsulta.contato ?? string.Empty))
                return true;

            if (tipoAtendimentoSelecionado == null && atendimentoConsulta.idTipoAtendimento != null)
                return true;

            // Dates are parsed from the text fields before comparing. The end date is checked both
            // from the form and from the in-memory attendance, and the end time likewise below.
            if (!ovTXT_Data.Text.ParseDateTime().Equals(atendimentoConsulta.dataInicio))
                return true;

            if (!ovTXT_DataTermino.Text.ParseDateTime().Equals(atendimentoConsulta.dataFim))
                return true;

            if (!arquitetura.regras.atendimento.RegraAtendimento.atendimento.dataFim.Equals(atendimentoConsulta.dataFim))
                return true;

            if (!ovTXT_Hora.Text.Trim().Equals(atendimentoConsulta.horaInicio ?? string.Empty))
                return true;

            if (!ovTXT_HoraTermino.Text.Trim().Equals(atendimentoConsulta.horaFim ?? string.Empty))
                return true;

            if (!((arquitetura.regras.atendimento.RegraAtendimento.atendimento.horaFim ?? string.Empty) == (atendimentoConsulta.horaFim ?? string.Empty)))
                return true;

            if (tipoAtendimentoSelecionado != null && atendimentoConsulta.idTipoAtendimento != tipoAtendimentoSelecionado.idTipoAtendimento)
                return true;

            if (!(atendimentoConsulta.latitude ?? string.Empty).Equals(arquitetura.regras.atendimento.RegraAtendimento.atendimento.latitude ?? string.Empty))
                return true;

            if (!(atendimentoConsulta.longitude ?? string.Empty).Equals(arquitetura.regras.atendimento.RegraAtendimento.atendimento.longitude ?? string.Empty))
                return true;

            // The address is compared without trimming, unlike contact and times, so surrounding
            // spaces in the field count as a change.
            if (!ovTXT_Endereco.Text.Equals(arquitetura.regras.atendimento.RegraAtendimento.atendimento.endereco ?? string.Empty))
                return true;

            // The local counts as changed only when both the selection and the stored record have
            // one and their ids differ.
            if (localSelecionado != null && atendimentoConsulta.idLocal != null && !atendimentoConsulta.idLocal.Value.Equals(localSelecionado.idLocal))
                return true;

            // Signatures are compared byte by byte, with a missing one treated as an empty array.
            // Two nulls skip the block; one null against a non-empty array counts as changed.
            if (arquitetura.regras.atendimento.RegraAtendimento.atendimento.assinatura != null || atendimentoConsulta.assinatura != null)
            {
                var assinaturaAtendimentoConsulta = atendimentoConsulta.assinatura == null ? new byte[0] : atendimentoConsulta.assinatura;
                var assinaturaRegrasAtendimento = arquitetura.regras.atendimento.RegraAtendimento.atendimento.assinatura == null ? new byte[0] : arquitetura.regras.atendimento.RegraAtendimento.atendimento.assinatura;

                if (!assinaturaAtendimentoConsulta.SequenceEqual(assinaturaRegrasAtendimento))
                    return true;
            }

            // Nullable trip ids are compared directly, so null on both sides is equal.
            if (atendimentoConsulta?.idViagem != arquitetura.regras.atendimento.RegraAtendimento.atendimento.idViagem)
                return true;

            return false;
        }

        public override void OnBackPressed()
        {
            // Back presses act only while the save menu item is enabled; otherwise the press is
            // ignored.
            if (menu.FindItem(Resource.Id.menu_salvar).IsEnabled)
            {
                if (SomenteVoltarAoMenuInicial)
                {
                    // The flag is reset before leaving, so it only affects this one press.
                    SomenteVoltarAoMenuInicial = false;
                    arquitetura.regras.atendimento.RegraAtendimento.LimparMemoria();

                    FechandoActivity();
                    // The activity is closing here, so the change check below is skipped.
                    base.OnBackPressed();
                    SetResult(Result.Canceled);
                    this.Finish();
                    return;
                }

                // The save prompt appears for form changes (tested only when an attendance
                // exists), changed records in RegraAtendimento, a required closing request, or a
                // generated order or input plan. By operator precedence, the && binds only the
                // first two tests.
                if (arquitetura.regras.atendimento.RegraAtendimento.atendimento != null && AlterouRegistro() || arquitetura.regras.atendimento.RegraAtendimento.AlterouRegistros() || DeveSolicitarEncerramentoDoAtendimento() || _gerouPedido || _gerouPlanoDeInsumo)
                {
                    // When the configuration (default "1") forces saving after an input plan and
                    // one was generated, only an alert is shown. The user stays on the screen and
                    // must save.
                    if (configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_OBRIGARSALVARATENDIMENTOAPOSPLANOINSUMO, "1") && _gerouPlanoDeInsumo)
                    {
                        Show_Dialog.Alert(GetString(Resource.String.menu_plano_de_insumo),
                            GetString(Resource.String.msg_atendimento_forcar_salvar_aposplanoinsumo)
                            , false, false, MessageResult.OK, MessageResult.NONE);
                        return;
                    }

                    // Yes saves through Salvar(true). No discards the attendance, possibly
                    // deleting it, then clears shared memory and goes back with a canceled result.
                    abreConfirmacao(Resource.Drawable.ic_quest, Resource.String.sair_sem_salvar, (s, e) =>
                    {
                        Salvar(true);
                    }, (s, a) =>
                    {
                        if (arquitetura.regras.atendimento.RegraAtendimento.atendimento != null)
                        {
                            // Deletion is attempted when activities are not required or the record
                            // is new, and only when ExisteAtividades(true) finds none. The linked
                            // agenda entry is then set back to pending.
                            if (!arquitetura.regras.atendimento.RegraAtendimento.atendimentoRequerAtividade || arquitetura.regras.atendimento.RegraAtendimento.atendimento.novo)
                            {
                                if (!arquitetura.regras.atendimento.RegraAtendimento.ExisteAtividades(true))
                                {
                                    try
                                    {
                                        atendimentoDAO.Excluir(arquitetura.regras.atendimento.RegraAtendimento.atendimento.idAtendimento);
                                        if (idAgenda.HasValue)
                                            agendaDAO.updateStatusAgendaPendente(idAgenda.Value);
                                    }
                                    catch (Exception ex)
                                    {
                                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                                    }

                                    // The shared attendance is cleared even when the delete threw,
                                    // since that error is only shown as a message.
                                    arquitetura.regras.atendimento.RegraAtendimento.atendimento = null;
                                }
                            }
                        }

                        // An attendance that came from a trip is detached from the shared state
                        // whatever the deletion outcome.
                        if (arquitetura.regras.atendimento.RegraAtendimento.atendimento != null && arquitetura.regras.atendimento.RegraAtendimento.atendimento.originouDeViagem)
                            arquitetura.regras.atendimento.RegraAtendimento.atendimento = null;

                        _gerouPlanoDeInsumo = false;
                        arquitetura.regras.atendimento.RegraAtendimento.LimparMemoria();

                        base.OnBackPressed();
                        SetResult(Result.Canceled);
                    }, false);
                }
                else if (arquitetura.regras.atendimento.RegraAtendimento.atendimento != null)
                {
                    // With no changes, the screen closes only for new records or when activities
                    // are required, and only if no activities exist. Otherwise the press does
                    // nothing.
                    if (arquitetura.regras.atendimento.RegraAtendimento.atendimentoRequerAtividade || arquitetura.regras.atendimento.RegraAtendimento.atendimento.novo)
                    {
                        if (!arquitetura.regras.atendimento.RegraAtendimento.ExisteAtividades(true))
                        {
                            _gerouPlanoDeInsumo = false;
                            arquitetura.regras.atendimento.RegraAtendimento.LimparMemoria();

                            FechandoActivity();
                            base.OnBackPressed();
                            SetResult(Result.Canceled);
                            this.Finish();
                        }
                    }
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            CRMActivity.FormElements = el.ItensMenu(ovTL_Parent, false);

            // The sanitary control panel is refreshed on every return, but only when the user has
            // that field permission.
            if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.CampoAtendimento_ControleSanitario))
            {
                RunOnUiThread(() =>
                {
                    VerificaStatusControleSanitario();
                });
            }

            VerificaSeBloqueiaCampoLocal();

            switch (requestCode)
            {
                // A return from a partner, property or local screen removes the queued actions
                // with that request code. The loop walks a copy, so removing from acoes is
                // allowed; ExibeAcao is then called with no new action.
                case (int)RequestCodes.ParceiroSearch:
                case (int)RequestCodes.FiltroPropriedadeActivity:
                case (int)RequestCodes.FiltroLocalActivity:
                    if (acoes != null)
                    {
                        foreach (var acao in acoes.ToList()) 
                            if (acao.requestCode == requestCode)
                                acoes.Remove(acao);
                    }

                    ExibeAcao(null, null);
                    break;

                case (int)RequestCodes.FiltroNovoAtendimentoActivity:
                    // Coming back from the new-attendance filter drops the shared attendance.
                    arquitetura.regras.atendimento.RegraAtendimento.atendimento = null;
                    break;
            }
        }

        private void PopulaServicosAgenda(bool salvandoAntecipado = false, bool continua = false)
        {
            // The static _servicosAgenda flag on InserirServicoAtendimentoActivity is reset on
            // every call, even without an agenda.
            global::com.pelnedex.crm.activities.servicoatendimento.InserirServicoAtendimentoActivity._servicosAgenda = false;

            // When the screen was opened from an agenda entry that names a local, the local name
            // and address fields are filled from that entry.
            if (idAgenda != null)
            {
                global::com.pelnedex.crm.domain.agenda.Agenda agenda = arquitetura.repository.agenda.AgendaRepository.Instance.GetPorID((int)idAgenda);
                if (agenda.idLocal != null)
                {
                    ovTXT_Local.Text = agenda.local_nome;
                    ovTXT_Endereco.Text = agenda.local;

                    // The Local built here holds only the id and description, enough for code that
                    // reads localSelecionado.idLocal, such as AlterouRegistro.
                    localSelecionado = new Local
                    {
                        idLocal = agenda.idLocal.Value,
                        descricao = agenda.local_nome
                    };
                }
            }
        }

        /// <summary>
        /// Shows one alert listing the partner's properties with irregular reservoirs and returns
        /// how many there are. Repository errors are reported and count as none.
        /// </summary>
        private int VerificaPropriedadesComReservatorioIrregular(long idParceiro)
        {
            List<string> listPropriedadesComReservatoriosPendentes = new List<string>();

            try
            {
                listPropriedadesComReservatoriosPendentes = ReservatorioRepository.Instance.GetPropriedadesComReservatorioIrregular(idParceiro);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
            }

            if (listPropriedadesComReservatoriosPendentes.Count > 0)
            {
                string textoPropriedade_region = string.Empty;
                // Names are joined with commas and no spaces; for example, A and B give "A,B".
                foreach (string propriedade_region in listPropriedadesComReservatoriosPendentes)
                {
                    textoPropriedade_region += (textoPropriedade_region.Length > 0 ? "," : string.Empty) + propriedade_region;
                }

                // The dialog is built into the shared builder field and shown with a single
                // neutral OK button.
                builder = new AlertDialog.Builder(this);
                builder.SetTitle(Resource.String.AvisoSistema_titulo);
                builder.SetMessage(string.Format(GetString(Resource.String.msg_propriedades_com_reservatorios), nomenclaturaParceiro, textoPropriedade_region));
                builder.SetNeutralButton("OK", new DialogClickListener());
                builder.Show();
            }

            return listPropriedadesComReservatoriosPendentes.Count;
        }
        
        /// <summary>
        /// Same flow as VerificaLocaisSemPontos, but for properties. The mandatory-point setting is
        /// checked even when saving, the intent also carries the partner name from ovTXT_Produtor,
        /// and no callback follows the action.
        /// </summary>
        private int VerificaPropriedadesSemPontos(long idParceiro, bool salvando = false)
        {
            if (!coletaPontoPropriedadeObrigatorio) return 0;

            List<long> listPropriedadesPendentes = new List<long>();
            try
            {
                // Without a cached property list, the repository is asked. Otherwise the cache is
                // filtered to this partner's properties whose longitude is empty.
                if (arquitetura.regras.parceiro.RegraParceiro.parceiro.listPropriedade == null)
                    listPropriedadesPendentes = PropriedadeRepository.Instance.findIdsPorParceiroSemPonto(idParceiro, true);
                else
                    listPropriedadesPendentes = arquitetura.regras.parceiro.RegraParceiro.parceiro.listPropriedade.Where(s => s.vi_idParceiro != null
                          && s.vi_idParceiro == idParceiro && s.longitude.IsNullOrEmpty()).Select(s => s.idPropriedade).ToList();

                // An empty result is checked against the repository, and the cache is cleared so
                // later calls reload it.
                if (listPropriedadesPendentes.Count == 0)
                {
                    listPropriedadesPendentes = PropriedadeRepository.Instance.findIdsPorParceiroSemPonto(idParceiro, true);
                    arquitetura.regras.parceiro.RegraParceiro.parceiro.listPropriedade = null;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
            }

            if (listPropriedadesPendentes.Count > 0)
            {
                string texto = null;

                if (!salvando)
                    texto = listPropriedadesPendentes.Count > 1 ? string.Format(GetString(Resource.String.msg_propriedades_sem_ponto_varias), nomenclaturaParceiro) : string.Format(GetString(Resource.String.msg_propriedades_sem_ponto), nomenclaturaParceiro);
                else
                    texto = "Não foi encontrado uma PROPRIEDADE do " + MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.nomenclaturaprodutor)) + " com coordenadas de localização, deseja atualizar?";

                ItemSeletorAcao acao = new ItemSeletorAcao();
                acao.requestCode = (int)RequestCodes.FiltroPropriedadeActivity;
                acao.icone = Resource.Drawable.botao_marcador_folha;
                acao.texto = texto;
                acao.acao = requestCode =>
                {
                    AssociaValoresCampos();

                    Intent intent = new Intent(this, listPropriedadesPendentes.Count > 1 ? typeof(propriedade.ConsultaPropriedadeActivity) : typeof(propriedade.PropriedadeActivity));
                    intent.PutExtra("idParceiro", idParceiro.ToString());
                    intent.PutExtra("nomeParceiro", ovTXT_Produtor.Text);
                    // Several pending properties open the search screen with comma-joined ids; a
                    // single one opens its edit screen with just its id.
                    intent.PutExtra("idPropriedade", listPropriedadesPendentes.Count > 1 ? string.Join(",", listPropriedadesPendentes) : listPropriedadesPendentes.FirstOrDefault().ToString());
                    intent.PutExtra("atualizarCoordenadas", "true");
                    StartActivityForResult(intent, requestCode);
                };

                ExibeAcao(acao, null);
            }

            return listPropriedadesPendentes.Count();
        }
    }
}
