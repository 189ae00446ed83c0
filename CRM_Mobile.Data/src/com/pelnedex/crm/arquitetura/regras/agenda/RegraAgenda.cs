/*
 * Saves an appointment (Agenda) through the agenda repository inside one transaction, normalizing
 * its status flags before the write and fixing up the cancellation justification and the
 * appointment–attendance link after it. Results come back as a tuple of success and message, with
 * the message being an exception text on failure. When emMemoria is true, SalvarOuAtualizar
 * touches no storage and returns success with a null message. The class also checks a start date
 * against a configured retroactive-day limit and forwards service checks to the repository.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.arquitetura.regras.agenda
{
    public class RegraAgenda
    {
        static AgendaRepository agendaDAO = AgendaRepository.Instance;

        static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(Agenda agenda, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    agendaDAO.BeginTransaction();

                    if (!agenda.cancelada)
                    {
                        agenda.justificativaCancelamento = null;
                    }

                    // An already-saved agenda (id not -1) with a linked attendance (idAtendimento
                    // neither null nor -1) is forced to realized, overriding cancelled and
                    // pending, so the cancellation branch below cannot run for it.
                    if (agenda.idAgenda != -1 && (agenda.idAtendimento ?? -1) != -1)
                    {
                        agenda.cancelada = false;
                        agenda.pendente = false;
                        agenda.realizada = true;
                    }

                    // An idLocal of 0 is stored as null; the message is shown but the save still
                    // goes ahead.
                    if (agenda.idLocal == 0)
                    {
                        agenda.idLocal = null;

                        DCUtils.MostraMensagem("Local da agenda inválido", DCMessagePosition.CENTER);
                    }

                    // Salvar returns the stored id, and -1 means the write failed, which rolls
                    // back and returns false with an empty message.
                    agenda.idAgenda = agendaDAO.Salvar(agenda);

                    if (agenda.idAgenda == -1)
                    {
                        agendaDAO.Rollback();
                        return new Tuple<bool, string>(false, "");
                    }

                    if (agenda.cancelada)
                    {
                        // On cancellation the justification is written, and the attendance link is
                        // removed only if it exists.
                        agendaDAO.updateJustificativaCancelamento(agenda.idAgenda, agenda.justificativaCancelamento);

                        if (agenda.idAtendimento != null)
                        {
                            if (agendaDAO.ExisteAgendaAtendimento(agenda.idAgenda, agenda.idAtendimento))
                            {
                                agendaDAO.RemoverAgendaAtendimento(agenda.idAgenda, agenda.idAtendimento ?? -1);
                            }
                        }
                    }
                    else if (agenda.realizada)
                    {
                        // A realized agenda gets its justification cleared with an empty string,
                        // not null.
                        agendaDAO.updateJustificativaCancelamento(agenda.idAgenda, string.Empty);
                    }

                    agendaDAO.Commit(true);

                    return new Tuple<bool, string>(true, "");
                }
                else
                {
                    return new Tuple<bool, string>(true, null);
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                // A transaction was only begun in non-memory mode, so only then is there one to
                // roll back.
                if (!emMemoria)
                {
                    agendaDAO.Rollback();
                }
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        public static bool DeveAtenderAgendaRetroativa(DateTime? dataInicio)
        {
            Configuracao dias = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO);
            // A missing setting or an empty value means no limit.
            var qt = dias == null || string.IsNullOrEmpty(dias.valor) ? (int?)null : Convert.ToInt32(dias.valor);

            if (qt != null && dataInicio != null)
            {
                // Days from today's midnight back to dataInicio, fractional: with a limit of 3, a
                // start three days earlier at 14:00 gives about 2.4 and passes, while one four
                // days earlier at 14:00 gives about 3.4 and returns false.
                var dif = Contexto.Instance.DataHoraAtual.Date.Subtract(dataInicio.Value).TotalDays;

                if (dif > qt)
                {
                    return false;
                }
            }

            // True also when there is no limit or no start date.
            return true;
        }

        public static bool PossuiServicos(long IDAgenda)
        {
            return agendaDAO.PossuiServicos(IDAgenda);
        }
    }
}
