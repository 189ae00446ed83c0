/*
 * Validates and saves the service-visit screen, then optionally emails a report. A save runs in
 * two passes through Salvar: the first runs the form validator, the open-visit limit and the rule
 * checks, then asks whether to close a visit that has no end date or time; the second pass does
 * the actual write through SalvarOuAtualizar. Both passes and ChamaItemServico call
 * AssociaValoresCampos after validation and then read the shared RegraAtendimento.atendimento.
 * GerarPDFRTREEnviarEmail builds its report only from saved services that have images, and sends
 * it to addresses gathered from the report configuration, the user hierarchy and culture-specific
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.agenda;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.activities.servicoatendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using HtmlAgilityPack;
using Debug = System.Diagnostics.Debug;
using DroidImage = Android.Graphics.Drawables.Drawable;
using DroidPaint = Android.Graphics.Paint;
using DroidRect = Android.Graphics.Rect;
using ServicoAtendimento = com.pelnedex.crm.domain.servicoatendimento.ServicoAtendimento;
using Task = System.Threading.Tasks.Task;
using com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral;
using Newtonsoft.Json;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity : CRMActivity
    {
        /// <summary>
        /// Returns false only when configuration PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP is "1" and the
        /// selected partner's chaveErp is null or empty. Any other value lets the partner through.
        /// </summary>
        private bool ValidaChaveErpParceiro()
        {
            // A missing configuration record or a null valor both become "0", which means no
            // blocking.
            string configuracaoValor = configuracaoDAO.GetConfiguracao(DCConfiguracao.PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP)?.valor ?? "0";

            if ("1".Equals(configuracaoValor))
            {
                return (parceiroSelecionado.chaveErp ?? string.Empty) != string.Empty;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Opens InserirServicoAtendimentoActivity for the current visit. requestCode goes to
        /// StartActivityForResult, so the result comes back to this activity. Each failed check
        /// returns without opening anything.
        /// </summary>
        private void ChamaItemServico(int requestCode = 0)
        {
            if (!fv.Validate(FormElements))
                return;

            // City and producer inputs are disabled as soon as the form is valid. They stay
            // disabled even if the open-visit check below returns early.
            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
            ovTL_Parent.RequestFocus();

            if (!ValidarQuantidadeAtendimentosAberto())
                return;

            // Runs before the agenda comparison, which reads idAtendimento and
            // listServicoAtendimento from RegraAtendimento.atendimento.
            AssociaValoresCampos();

            // The agenda service comparison runs only for a visit tied to an agenda when
            // RegraAtendimento.AgendaAcaoCorretiva is false.
            if (idAgenda != null && !RegraAtendimento.AgendaAcaoCorretiva)
            {
                global::com.pelnedex.crm.domain.agenda.Agenda agenda = AgendaRepository.Instance.GetPorID((long)idAgenda);

                // A missing agenda skips the comparison.
                if (agenda != null && ((agenda.ListaAgendaServico != null && agenda.ListaAgendaServico.Count > 0) || _fromAgenda))
                {
                    if (agenda != null)
                    {
                        List<ServicoAtendimento> lstAtendimentoSevicoBD = new List<ServicoAtendimento>();
                        // Prefers the services stored for this visit. If the stored list is null
                        // or empty, the in-memory listServicoAtendimento is used instead, so
                        // services not yet saved still count.
                        lstAtendimentoSevicoBD = ServicoAtendimentoRepository.Instance
                                                                        .findServicoAtendimento(RegraAtendimento.atendimento.idAtendimento, true);

                        if (lstAtendimentoSevicoBD == null || lstAtendimentoSevicoBD.Count == 0)
                        {
                            if (RegraAtendimento.atendimento.listServicoAtendimento != null)
                            {
                                lstAtendimentoSevicoBD = RegraAtendimento.atendimento.listServicoAtendimento;
                            }
                        }

                        // Set difference of agenda service ids minus visit service ids. Example:
                        // agenda {10, 20} and visit {10} leave {20}, so the count is 1 and the
                        // flags below change. A null visit list counts as empty, so every agenda
                        // service is missing.
                        if (agenda.ListaAgendaServico != null && agenda.ListaAgendaServico.Select(id => id.IDServico).ToList().Except((lstAtendimentoSevicoBD ?? new List<ServicoAtendimento>()).Select(id2 => id2.idServico).ToList()).ToList().Count() > 0)
                        {
                            _fromAgenda = false;
                            // _servicosAgenda is static, so the value is shared by every instance
                            // of InserirServicoAtendimentoActivity rather than passed with the
                            // intent.
                            InserirServicoAtendimentoActivity._servicosAgenda = true;
                        }
                    }
                }
            }
            var newIt = new Intent(this, typeof(InserirServicoAtendimentoActivity));

            newIt.PutExtra("idParceiro", parceiroSelecionado.idParceiro.ToString());
            if (parceiroSelecionado.IDLead != null)
                newIt.PutExtra("IDLead", parceiroSelecionado.IDLead.ToString());

            // An unsaved visit (null idAtendimento) is sent as "0".
            newIt.PutExtra("idAtendimento", (idAtendimento ?? 0).ToString());
            newIt.PutExtra("parceiro_nome", ovTXT_Produtor.Text);
            this.StartActivityForResult(newIt, requestCode);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows a top alert and
        /// returns false. The order is: start not in the future, start within the trip, then end
        /// date and time not before the start. Some failures also clear the offending field.
        /// </summary>
        private bool validaDataHora()
        {
            EditText ovTXT_DATA = FindViewById<EditText>(DC.Atendimento_FVS_ovTXT_DATA);
            EditText txtHoraInicioAtendimento = FindViewById<EditText>(DC.Atendimento_FVS_ovTXT_HORA);
            // Parsed with the app's format provider. Text that cannot be parsed raises
            // FormatException, which this method does not catch.
            DateTime dataAtendimento = Convert.ToDateTime(ovTXT_DATA.Text, MobileContext.Instance.getDateTimeFormat());
            // Today's date at midnight, produced by a round trip through the current culture's
            // short date string.
            DateTime dataAtual = Convert.ToDateTime(DateTime.Now.ToShortDateString());

            // Example: today is 10/05 and the entry is 11/05, so the comparison is greater than 0,
            // the date is cleared and the method rejects. An entry equal to today goes on to the
            // time check.
            if (dataAtendimento.CompareTo(dataAtual) > 0)
            {
                ovTXT_DATA.Text = "";

                DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.CORX_00__VALIDACAO__DATA_ATENDIMENTO_MAIOR_DATEHOJE, DCMessagePosition.TOP);
                return false;
            }

            // Only the time of day is used from this value; its date part is ignored.
            DateTime horaAtendimento = Convert.ToDateTime(txtHoraInicioAtendimento.Text, MobileContext.Instance.getDateTimeFormat());

            TimeSpan horaAtendimentoConvertida = horaAtendimento.TimeOfDay;
            TimeSpan horaAtual = DateTime.Now.TimeOfDay;

            // The time is compared only on today's date. Example: at 14:00, a start of 15:30 today
            // is rejected and cleared, while 15:30 on an earlier day passes.
            if (dataAtendimento.CompareTo(dataAtual) == 0 && horaAtendimentoConvertida.CompareTo(horaAtual) > 0)
            {
                txtHoraInicioAtendimento.Text = "";
                DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.COL_27__VALIDACAO__HORA_ATENDIMENTO_ATUAL, DCMessagePosition.TOP);
                return false;
            }

            if (viagem != null)
            {
                if (viagem.idViagem != null)
                {
                    // The trip's departure time is parsed with the same provider, and only its
                    // time of day is kept.
                    DateTime horaDeSaidaConvertida = Convert.ToDateTime(viagem.horaSaida, MobileContext.Instance.getDateTimeFormat());
                    TimeSpan horaDeSaidaDaViagem = horaDeSaidaConvertida.TimeOfDay;
                    // Requires dataSaida to have a value once the trip has an id. Reading .Value
                    // on an empty nullable throws InvalidOperationException.
                    DateTime dataSaidaDaViagem = viagem.dataSaida.Value.Date;

                    // The visit date must fall within the trip. A date before departure fails, and
                    // a date after dataChegada fails only when an arrival is set. Neither failure
                    // clears a field.
                    if (dataSaidaDaViagem.CompareTo(dataAtendimento) > 0 || (viagem.dataChegada != null && viagem.dataChegada.Value < dataAtendimento))
                    {
                        DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.COL_25__VALIDACAO__DATA_ATENDIMENTO_ANTERIOR_DATASAIDA, DCMessagePosition.TOP);
                        return false;
                    }

                    // The departure time is compared only when the visit is on the departure day;
                    // a visit on a later day may start at any time.
                    if (dataAtendimento.Date.CompareTo(dataSaidaDaViagem) == 0 && horaDeSaidaDaViagem.CompareTo(horaAtendimentoConvertida) > 0)
                    {
                        DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.COL_33__VALIDACAO__HORA_ATENDIMENTO_ANTERIOR_HORASAIDA, DCMessagePosition.TOP);
                        return false;
                    }
                }
            }

            //Validação Data/Hora Término
            if (!System.String.IsNullOrEmpty(ovTXT_HoraTermino.Text) && System.String.IsNullOrEmpty(ovTXT_DataTermino.Text))
            {
                // An end time with no end date is always refused. An end date with no time is
                // checked only when EXIBIR_HORA is "1".
                DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.COL_34__VALIDACAO__DATA_FIM_ATENDIMENTO, DCMessagePosition.TOP);
                return false;
            }

            // When EXIBIR_HORA is not "1", a filled end date is not compared with the start at
            // all.
            if ("1".Equals(EXIBIR_HORA) && !System.String.IsNullOrEmpty(ovTXT_DataTermino.Text))
            {
                if (System.String.IsNullOrEmpty(ovTXT_HoraTermino.Text))
                {
                    DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.CORX_11__VALIDACAO__HORA_FIM_ATENDIMENTO_VAZIO, DCMessagePosition.TOP);
                    return false;
                }

                DateTime dataAtendimentoFim = Convert.ToDateTime(ovTXT_DataTermino.Text, MobileContext.Instance.getDateTimeFormat());

                DateTime horaAtendimentoFim = Convert.ToDateTime(ovTXT_HoraTermino.Text, MobileContext.Instance.getDateTimeFormat());
                TimeSpan horaAtendimentoFimConvertida = horaAtendimentoFim.TimeOfDay;

                // Example: with a start of 10/05 14:00, an end date of 09/05 clears the end date.
                // An end of 10/05 13:00 keeps the date but clears the end time, because only
                // same-day times are compared.
                if (dataAtendimentoFim.CompareTo(dataAtendimento) < 0)
                {
                    ovTXT_DataTermino.Text = "";
                    DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.CORX_10__VALIDACAO__DATA_FIM_ATENDIMENTO, DCMessagePosition.TOP);
                    return false;
                }
                if ((dataAtendimentoFim.CompareTo(dataAtendimento) == 0) && (horaAtendimentoFimConvertida.CompareTo(horaAtendimentoConvertida) < 0))
                {
                    ovTXT_HoraTermino.Text = "";
                    DCUtils.MostraMensagem(DC.COR_03__TITULO_Label_ALERTA, DC.CORX_13__VALIDACAO__HORA_FIM_ATENDIMENTO, DCMessagePosition.TOP);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when a visit is loaded, solicitarEncerramentoAtendimento is set, and both end
        /// date and end time are empty. Either end field being filled counts as already closed.
        /// </summary>
        private bool DeveSolicitarEncerramentoDoAtendimento()
        {
            if (RegraAtendimento.atendimento == null)
                return false;

            if (!solicitarEncerramentoAtendimento)
                return false;

            if (!ovTXT_DataTermino.Text.IsNullOrEmpty())
                return false;

            if (!ovTXT_HoraTermino.Text.IsNullOrEmpty())
                return false;

            return true;
        }
        /// <summary>
        /// Called first with solicitarEncerramento true, which decides whether to prompt. Every
        /// route then calls Salvar(false, false), which skips the prompt and writes through
        /// SalvarOuAtualizar. The post-sale questionnaire route saves directly instead.
        /// </summary>
        private void Salvar(bool solicitarEncerramento = true, bool clicouBotaoSalvar = false)
        {
            try
            {
                if (!fv.Validate(FormElements))
                {
                    return;
                }

                if (!ValidarQuantidadeAtendimentosAberto())
                {
                    return;
                }

                AssociaValoresCampos();

                // When retroactive editing is not allowed, this returns silently after the field
                // values were already copied into the model.
                if (!permiteEditarAtendimentoRetroativo)
                {
                    return;
                }

                if (!ValidarAtendimento())
                    return;

                // In each returned tuple, Item1 true means a violation and Item2 holds its
                // message. A null idAtendimento is checked as 0.
                var tuple = RegraAtendimento.ValidaTamanhoObservacaoServicoEImagem(idAtendimento.GetValueOrDefault());
                if (tuple.Item1)
                {
                    DCUtils.MostraMensagem("", tuple.Item2);
                    return;
                }

                tuple = RegraAtendimento.ValidaServicoPossuiOportunidadeObrigatoria(idAtendimento.GetValueOrDefault());
                if (tuple.Item1)
                {
                    DCUtils.MostraMensagem("", tuple.Item2);
                    return;
                }

                // -1 means no post-sale questionnaire is pending. Any other value copies the
                // visit's fields into the static
                // QuestionarioGeralActivity.ConsultaQuestionarioGeral before saving.
                if (idParceiroQuestionarioPosVenda != -1)
                {
                    //Salvar o atendimento e depois direcionar para o questionario.
                     
                    QuestionarioGeralActivity.ConsultaQuestionarioGeral.AtendimentoPosVenda = new CRM.Entidades.entidades.Atendimento()
                    {
                        IDAtendimento = RegraAtendimento.atendimento.idAtendimento,
                        IDParceiro = RegraAtendimento.atendimento.idParceiro,
                        DataInicio = RegraAtendimento.atendimento.dataInicio,
                        dataFim = RegraAtendimento.atendimento.dataFim,
                        IDTipoDeAtendimento = RegraAtendimento.atendimento.idTipoAtendimento,
                        Contato = RegraAtendimento.atendimento.contato,
                        IDLocal = RegraAtendimento.atendimento.idLocal,
                        LocalDescricao = RegraAtendimento.atendimento.LocalDescricao,
                        Endereco = RegraAtendimento.atendimento.endereco,
                        idUsuario = MobileContext.Instance.getIdUsuario()
                    };

                    // The save is awaited inside the UI-thread callback, so Salvar returns before
                    // it finishes. The screen closes and the questionnaire opens only when
                    // SalvarOuAtualizar reports success.
                    RunOnUiThread(async () =>
                    {
                        if (await SalvarOuAtualizar(true))
                        {
                            FecharTela(false);
                            _gerouPlanoDeInsumo = false;
                            Intent intent = new Intent(this, typeof(QuestionarioGeralActivity));
                            StartActivityForResult(intent, 0);
                        }
                    });
                }
                else
                {
                    if (solicitarEncerramento)
                    {
                        // Both buttons lead to the saving pass. Confirming first stamps the end
                        // fields with the current date and time, e.g. the time "14:05" from the
                        // HH:mm pattern. Declining saves the visit still open.
                        if (DeveSolicitarEncerramentoDoAtendimento())
                        {
                            // Atendimento aberto
                            abreConfirmacao(DC.CORX_58__VALIDACAO_ATENDIMENTO_ENCERRAR,
                                            DC.CORX_59__VALIDACAO_ATENDIMENTO_AINDA_EM_ABERTO,
                                            (s1, e1) =>
                                            {
                                                ovTXT_DataTermino.Text = DateTime.Now.Date.ToShortDateString();
                                                ovTXT_HoraTermino.Text = DateTime.Now.ToString("HH:mm");

                                                // Após confirmar, salva novamente sem solicitar o encerramento do atendimento.
                                                Salvar(false, false);
                                            },
                                            (s1, e1) =>
                                            {
                                                Salvar(false, false);
                                            },
                                            false,
                                            true);
                        }
                        else
                        {
                            // No prompt is needed, so control goes straight to the saving pass.
                            Salvar(false, false);
                        }
                    }
                    else
                    {
                        // Atendimento ja finalizado - segue salvando os dados
                        menu.FindItem(Resource.Id.menu_salvar).SetEnabled(false);

                        // The finally block re-enables the save menu as soon as the callback is
                        // posted, not when the save completes. It also runs when ValidaAtividades
                        // fails.
                        try
                        {
                            if (!ValidaAtividades())
                                return;
                            RunOnUiThread(async () =>
                            {
                                // The boolean result of SalvarOuAtualizar is not used on this
                                // route.
                                await SalvarOuAtualizar();
                            });
                        }
                        finally
                        {
                            menu.FindItem(Resource.Id.menu_salvar).SetEnabled(true);
                        }
                    }
                }

            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns without sending anything when no saved service has stored images. Otherwise the
        /// report is built from those services and sent to the merged recipient list, provided the
        /// report content is not null.
        /// </summary>
        private async Task GerarPDFRTREEnviarEmail()
        {
            var dataAtendimento = RegraAtendimento.atendimento.dataInicio;
            long idServicoAtendimento = 0;

            var servicosParaSOLMERA = new List<ServicoAtendimento>();

            List<string> idsValidos = new List<string>();

            foreach (ServicoAtendimento servicoAtendimento in RegraAtendimento.atendimento.listServicoAtendimentoSalvos)
            {
                if ((servicoAtendimento.listServicoAtendimentoImagemSalvos != null && servicoAtendimento.listServicoAtendimentoImagemSalvos.Count > 0))
                {
                    // Ids are gathered as strings because findServicos takes a string array. The !
                    // operator assumes every saved service has an id.
                    idsValidos.Add(servicoAtendimento.idServicoAtendimento!.Value.ToString());
                }
            }

            ServicoAtendimentoRepository repository = ServicoAtendimentoRepository.Instance;
            // The services are reloaded from the repository in "ASC" order, so the report follows
            // repository order rather than the in-memory order.
            var list = repository.findServicos(idsValidos.ToArray(), "ASC");

            foreach (ServicoAtendimento serv in list)
            {
                // Images are read from the repository, not taken from
                // listServicoAtendimentoImagemSalvos. A service reaches the report only if at
                // least one stored image is found.
                var servicoAtendimento = ServicoAtendimentoRepository.Instance.findServicoAtendimentoImagens(serv.idServicoAtendimento!.Value);

                if (servicoAtendimento != null && servicoAtendimento.Count > 0)
                {
                    serv.listServicoAtendimentoImagem = new List<global::com.pelnedex.crm.domain.servicoatendimentoimagem.ServicoAtendimentoImagem>();
                    serv.listServicoAtendimentoImagem.AddRange(servicoAtendimento);

                    servicosParaSOLMERA.Add(serv);
                }
            }

            if (servicosParaSOLMERA.Count == 0)
                return;

            var servicosDescricao = servicosParaSOLMERA.Select(x => x.servico_descricao).ToList();

            // CriarRelatorio returns a location. GetContent, called on a separate SOLMERAActivity
            // instance, turns it into the report content checked before sending.
            var urlSOLMERA = await new SOLMERAActivity(this).CriarRelatorio("ServicoAtendimento", servicosParaSOLMERA);
            var iSOLMERA = new SOLMERAActivity();

            var relatorio = iSOLMERA.GetContent(urlSOLMERA);

            List<CRM.Entidades.entidades.Usuario> usuarios = new List<CRM.Entidades.entidades.Usuario>();
            long IDUsuario = MobileContext.Instance.getIdUsuario();

            // The GetFirst result is used without a null check, so an SOLMERA configuration must
            // exist.
            CRM.Entidades.entidades.ConfiguradorSOLMERA config = new ConfiguradorRTRBO(null, null).GetFirst();
            // Recipients are assembled in order: the creator when ComunicaCriador is set, then
            // hierarchy users with a non-empty Email, then configured addresses, then culture and
            // activity addresses.
            if (config.ComunicaCriador)
            {
                CRM.Entidades.entidades.Usuario u = await new UsuarioBO().GetAsync(IDUsuario);
                usuarios.Add(u);
            }

            List<CRM.Entidades.entidades.Usuario> hierarquiaDeUsuarios = new List<CRM.Entidades.entidades.Usuario>();
            if (config.ComunicaTodosSuperiores)
            {
                // ComunicaTodosSuperiores takes precedence over ComunicaSuperior. For each
                // first-level superior, it adds everyone in that superior's domain range, from
                // Iniciodominio to Finaldominio.
                foreach (var usuario in new BuscaUsuariosDaHierarquiaBO().BuscaUsuariosPrimeiroNivelHierarquiaAndroid(IDUsuario))
                {
                    hierarquiaDeUsuarios.AddRange(new BuscaUsuariosDaHierarquiaBO().BuscaTodosUsuariosHierarquiaAndroid(usuario.IDUsuario, usuario.Iniciodominio, usuario.Finaldominio));
                }
            }
            else if (config.ComunicaSuperior)
            {
                hierarquiaDeUsuarios = new BuscaUsuariosDaHierarquiaBO().BuscaUsuariosHierarquiaAndroid(IDUsuario);
            }

            if (hierarquiaDeUsuarios != null && hierarquiaDeUsuarios.Count > 0)
            {
                foreach (CRM.Entidades.entidades.Usuario usr in hierarquiaDeUsuarios)
                {
                    if (!string.IsNullOrEmpty(usr.Email))
                    {
                        usuarios.Add(usr);
                    }
                }
            }

            // Distinct depends on Usuario's equality. The loop below drops repeated addresses
            // either way and keeps the first one in email order.
            usuarios = usuarios.Distinct().OrderBy(u => u.Email).ToList();

            List<string> emails = new List<string>();

            foreach (var user in usuarios)
            {
                if (user.Email != "" && !emails.Contains(user.Email))
                {
                    emails.Add(user.Email);
                }
            }

            List<string> emailConfig = new List<string>();

            if (!string.IsNullOrEmpty(config.Email))
            {
                emailConfig = config.Email.Split(';').ToList();
            }

            emails.AddRange(emailConfig);

            foreach (var item in idsValidos)
            {
                // Each id is reloaded through ServicoAtendimentoBO. Extra addresses are added when
                // both the safra's IDCultura and the idservico match an entry in
                // ListAtividadeCulturaEmail.
                var servicoId = long.Parse(item);
                var servicoAtendimento = new ServicoAtendimentoBO().Get(servicoId, false);

                // A service without idsafra adds no culture-specific addresses.
                if (servicoAtendimento.idsafra != null)
                {
                    foreach (var atividadeCulturaEmail in config.ListAtividadeCulturaEmail)
                    {
                        if (atividadeCulturaEmail.IDCultura == servicoAtendimento.SafraEntidadde.IDCultura && atividadeCulturaEmail.IDServico == servicoAtendimento.idservico)
                        {
                            string configCultEmail = atividadeCulturaEmail?.Email;

                            if (!string.IsNullOrEmpty(configCultEmail))
                            {
                                var emailCulturaAtividade = configCultEmail.Split(';').ToList();
                                emails.AddRange(emailCulturaAtividade);
                            }
                        }
                    }
                }
            }

            if (relatorio != null)
            {
                // The email call receives the service descriptions collected earlier and
                // parceiroSelecionado.nome as the partner name.
                await new ServiceGerarEmailBO().GerarEmailSOLMERAServico(idServicoAtendimento, servicosDescricao, parceiroSelecionado.nome, emails, relatorio);
            }
        }

        //Retorna verdadeiro caso consiga continuar o fluxo, ou falso caso seja necessário parar o fluxo de salvar as atividades.
        private bool ValidaAtividades()
        {
            // The check passes when no visit is loaded or no activity is required. Otherwise
            // RegraAtendimento.ExisteAtividades(false) must find at least one activity, or a
            // message is shown and false is returned.
            if (RegraAtendimento.atendimento == null) return true;

            if (!RegraAtendimento.atendimentoRequerAtividade) return true;

            if (RegraAtendimento.ExisteAtividades(false)) return true;

            DCUtils.MostraMensagem("", DC.COL_21__VALIDACAO__OBRIGATORIEDADE_ATIVIDADE_ATENDIMENTO);
            return false;
        }

        /// <summary>
        /// Saves ahead of time before running acao. The save menu is disabled for the duration, and
        /// the finally block re-enables it on every exit, including the early returns.
        /// </summary>
        private void SalvarAntecipado(Action acao)
        {
            menu.FindItem(Resource.Id.menu_salvar).SetEnabled(false);

            try
            {

                AssociaValoresCampos();
                if (!ValidarAtendimento())
                    return;

                // The trip is saved first only when it has a vehicle. A failed save (Item1 false)
                // stops everything. On success, the new trip id and jaSalvouViagem are copied to
                // both the activity and the visit so the two agree.
                if (RegraViagem.viagem != null)
                {
                    if (RegraViagem.viagem.idVeiculo != null)
                    {
                        var salvou = RegraViagem.SalvarOuAtualizar(RegraViagem.viagem);

                        if (!salvou.Item1)
                            return;

                        idViagem = RegraViagem.viagem.idViagem;
                        RegraAtendimento.atendimento.idViagem = RegraViagem.viagem.idViagem;
                        jaSalvouViagem = true;
                        RegraAtendimento.atendimento.jaSalvouViagem = jaSalvouViagem;
                    }
                }

                // acao is stored on the rule object rather than run here, so it outlives this
                // call.
                RegraAtendimento.acaoAExecutarAposSalvarAntecipado = acao;
                // Not awaited, so the finally block re-enables the menu while the save may still
                // be running, and the result is ignored.
                SalvarOuAtualizar(true);
            }
            finally
            {
                menu.FindItem(Resource.Id.menu_salvar).SetEnabled(true);
            }
        }

        private void EnviarAutomatico()
        {
            // Reads the current user's row by id from the sync connection. FirstOrDefault yields
            // null when no row matches.
            var usuario = DCConnectionSinc.GetConnectionSinc().Select<global::com.pelnedex.crm.domain.usuario.Usuario>("SELECT * FROM USUARIO WHERE IDUSUARIO = ?", MobileContext.Instance.getIdUsuario())
                                                        .FirstOrDefault();

            // A value of 0 disables automatic sending. Any other value opens SincronizacaoActivity
            // with the send-data extras, and "1" marks the run as automatic.
            if (usuario.enviaAtendimentoAutomatico == 0)
            {
                return;
            }

            Intent sincAutomatica = new Intent(this, typeof(global::com.pelnedex.crm.activities.sincronizacao.SincronizacaoActivity));
            sincAutomatica.PutExtra("EnviarDados", DroidUtils.EnviarDadosNewSync());
            sincAutomatica.PutExtra("EnviarAutomatico", "1");
            StartActivity(sincAutomatica);
        }

        /// <summary>
        /// Every branch ends in SalvarOuAtualizar(salvandoAntecipado, false, false, false). Being
        /// async void, it returns to its caller at the first await, and the caller cannot wait for
        /// it.
        /// </summary>
        private async void ValidaMensagemNovaAgenda(bool salvandoAntecipado, string result)
        {
            // The agenda prompt needs an exact, case-sensitive "Não" result,
            // IsExibirAlertaAgenda_AtendimentoEOportunidade set, and a visit without IDLead.
            // Example: "Sim" saves directly.
            if (result.Equals("Não") && IsExibirAlertaAgenda_AtendimentoEOportunidade)
            {
                if (!RegraAtendimento.atendimento.IDLead.HasValue)
                {
                    this.abreConfirmacao(DC.CORX_31_ALERT_OPORTUNIDADE, string.Format(GetString(DC.COL_01__MSG_ALERTA_AGENDA1), MobileContext.Instance.getNomenclaturaProdutorAT(GetString(DC.DBL0094_PRODUTOR))), async (s2, e2) =>
                    {
                        // Confirming saves first, then opens AgendaActivity. The visit id is read
                        // after the awaited save and passed as a string extra.
                        await SalvarOuAtualizar(salvandoAntecipado, false, false, false);

                        var intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.agenda.AgendaActivity));
                        intent.PutExtra("IDAtendimento_Alerta", RegraAtendimento.atendimento.idAtendimento.ToString());
                        DroidUtils.AbreActivity(intent, 0);
                    },
                    async (s2, e2) =>
                    {
                        await SalvarOuAtualizar(salvandoAntecipado, false, false, false);
                    },
                    false,
                    false);
                }
                else await SalvarOuAtualizar(salvandoAntecipado, false, false, false);
            }
            else
            {
                await SalvarOuAtualizar(salvandoAntecipado, false, false, false);
            }
        }
    }
}
