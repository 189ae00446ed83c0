/*
 * Creates pending appointments in bulk and saves each one through RegraAgenda.SalvarOuAtualizar.
 * SalvarAgendaTrabalho makes one per partner with all the given services, and
 * SalvarPlanejamentoAgenda makes one per partner location with a single service. Each appointment
 * spans the configured workday start and end on one date, falling back to 08:00 and 18:00 when the
 * setting lookup throws. Every save commits on its own, so the loops stop at the first failure and
 * return its message while earlier appointments stay saved. ConfiguracaoPlanejamentoAgenda loads
 * planning colours and numeric thresholds from the settings, exposed through a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.planejamentoagenda;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.arquitetura.regras.agenda;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.regras.agendatrabalho
{
    public static class RegraAgendaTrabalho
    {
        public static Tuple<bool, string> SalvarAgendaTrabalho(List<Parceiro> listParceiro, List<ServicoAtendimento> listaServicos, string dataAgenda, string descricao)
        {
            try
            {
                string horario_inicio_trabalho = null;
                string horario_fim_trabalho = null;

                ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
                Tuple<bool, string> retorno;

                foreach (var parc in listParceiro)
                {
                    // The current user is both owner and scheduler; the branch comes from the
                    // mobile context.
                    var novaAgenda = new Agenda { idUsuario = MobileContext.Instance.getIdUsuario(), idUsuarioAgendador = MobileContext.Instance.getIdUsuario(), idFilial = MobileContext.Instance.getIdFilial() };
                    novaAgenda.idParceiro = parc.idParceiro;
                    novaAgenda.idLocal = parc.idLocalPadrao;
                    try
                    {
                        // Any exception, including a missing setting whose valor cannot be read,
                        // falls back to the default; the settings are read again for every
                        // partner.
                        horario_inicio_trabalho = configuracaoDAO.GetConfiguracao(DCConfiguracao.HORARIO_INICIO_TRABALHO).valor.ToString();
                    }
                    catch
                    {
                        horario_inicio_trabalho = "08:00";
                    }

                    try
                    {
                        horario_fim_trabalho = configuracaoDAO.GetConfiguracao(DCConfiguracao.HORARIO_TERMINO_TRABALHO).valor.ToString();
                    }
                    catch
                    {
                        horario_fim_trabalho = "18:00";
                    }
                    // The date string and the time are joined and parsed with the current culture,
                    // so dataAgenda must be in a format that culture accepts; a parse failure
                    // reaches the outer catch and returns false with its message.
                    novaAgenda.dataHoraInicio = Convert.ToDateTime(dataAgenda + " " + horario_inicio_trabalho);
                    novaAgenda.dataHoraFim = Convert.ToDateTime(dataAgenda + " " + horario_fim_trabalho);
                    novaAgenda.pendente = true;
                    if (string.IsNullOrEmpty(descricao))
                    {
                        // string.Join calls ToString on each ServicoAtendimento to build the
                        // default description.
                        var concat = string.Join(",", listaServicos);
                        novaAgenda.descricao = concat;
                    }
                    else
                    {
                        novaAgenda.descricao = descricao;
                    }

                    // Each service becomes an AgendaServico with both ids set to -1, the value
                    // SalvarOuAtualizar treats as having no id.
                    foreach (var serv in listaServicos)
                    {
                        if (novaAgenda.ListaAgendaServico == null)
                        {
                            novaAgenda.ListaAgendaServico = new List<AgendaServico>();
                        }
                        novaAgenda.ListaAgendaServico.Add(new AgendaServico() { IDAgendaServico = -1, IDAgenda = -1, IDServico = serv.idServico, Descricao = serv.servico_descricao });
                    }

                    retorno = RegraAgenda.SalvarOuAtualizar(novaAgenda);

                    // Stops at the first failed save; agendas saved for earlier partners are
                    // already committed.
                    if (!retorno.Item1)
                    {
                        return new Tuple<bool, string>(false, retorno.Item2);
                    }

                }

               
                // An empty partner list also returns success, with nothing saved.
                return new Tuple<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarAgendaTrabalho");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        public static Tuple<bool, string> SalvarPlanejamentoAgenda(List<LocalParceiro> listLocais, ServicoAtendimento servico, DateTime? data = null)
        {
            try
            {
                string horario_inicio_trabalho = null;
                string horario_fim_trabalho = null;
                // Unlike SalvarAgendaTrabalho, the workday hours are read once before the loop.
                try
                {
                    horario_inicio_trabalho = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.HORARIO_INICIO_TRABALHO).valor.ToString();
                }
                catch
                {
                    horario_inicio_trabalho = "08:00";
                }
                try
                {
                    horario_fim_trabalho = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.HORARIO_TERMINO_TRABALHO).valor.ToString();
                }
                catch
                {
                    horario_fim_trabalho = "18:00";
                }


                foreach (var parc in listLocais)
                {
                    var novaAgenda = new Agenda { idUsuario = MobileContext.Instance.getIdUsuario(), idUsuarioAgendador = MobileContext.Instance.getIdUsuario(), idFilial = MobileContext.Instance.getIdFilial() };
                    // A null data is replaced by the current date-time on the first pass and kept
                    // for all later locations.
                    data = data != null ? data : Contexto.Instance.DataHoraAtual;
                    novaAgenda.descricao = parc.Parceiro;
                    novaAgenda.idParceiro = parc.IDParceiro;
                    novaAgenda.idLocal = parc.IDLocal;
                    novaAgenda.local = parc.Local;
                    // Only the date part of data is kept, turned into a short-date string and
                    // parsed back with the configured time.
                    novaAgenda.dataHoraInicio = Convert.ToDateTime(data.Value.ToShortDateString() + " " + horario_inicio_trabalho);
                    novaAgenda.dataHoraFim = Convert.ToDateTime(data.Value.ToShortDateString() + " " + horario_fim_trabalho);
                    novaAgenda.pendente = true;

                    if (servico.requerOportunidade)
                    {
                        // The location's opportunity is copied only when the service requires one.
                        novaAgenda.idOportunidade = parc.IDOportunidade;
                    }

                    if (novaAgenda.ListaAgendaServico == null)
                    {
                        novaAgenda.ListaAgendaServico = new List<AgendaServico>();
                    }
                    novaAgenda.ListaAgendaServico.Add(new AgendaServico() { IDAgendaServico = -1, IDAgenda = -1, IDServico = servico.idServico, Descricao = servico.servico_descricao });

                    Tuple<bool, string> retorno = RegraAgenda.SalvarOuAtualizar(novaAgenda);

                    if (!retorno.Item1)
                    {
                        return new Tuple<bool, string>(false, retorno.Item2);
                    }
                }

                return new Tuple<bool, string>(true, "");

            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarPlanejamentoAgenda");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Configurações
        /// </summary>
        public static ConfiguracaoPlanejamentoAgenda Configuracoes = new ConfiguracaoPlanejamentoAgenda();
    }

    /// <summary>
    /// Reads three planning colours, each defaulting to "#ff4d00" when its setting is absent, and
    /// three integer thresholds, which stay null when absent. A non-numeric threshold value makes
    /// Convert.ToInt32 throw from the constructor.
    /// </summary>
    public class ConfiguracaoPlanejamentoAgenda
    {
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        public string Cor1;
        public string Cor2;
        public string Cor3;

        public int? val1;
        public int? val2;
        public int? val3;

        public ConfiguracaoPlanejamentoAgenda()
        {
            var cf = configuracaoDAO.GetConfiguracao(DCConfiguracao.PLANEJAMENTO_AGENDA_COR1);
            Cor1 = cf != null ? cf.valor : "#ff4d00";

            cf = configuracaoDAO.GetConfiguracao(DCConfiguracao.PLANEJAMENTO_AGENDA_COR2);
            Cor2 = cf != null ? cf.valor : "#ff4d00";

            cf = configuracaoDAO.GetConfiguracao(DCConfiguracao.PLANEJAMENTO_AGENDA_COR3);
            Cor3 = cf != null ? cf.valor : "#ff4d00";

            cf = configuracaoDAO.GetConfiguracao(DCConfiguracao.PLANEJAMENTO_AGENDA_0_ATE);
            if (cf != null)
            {
                val1 = Convert.ToInt32(cf.valor);
            }

            cf = configuracaoDAO.GetConfiguracao(DCConfiguracao.PLANEJAMENTO_AGENDA_DE);
            if (cf != null)
            {
                val2 = Convert.ToInt32(cf.valor);
            }

            cf = configuracaoDAO.GetConfiguracao(DCConfiguracao.PLANEJAMENTO_AGENDA_DE_ATE);
            if (cf != null)
            {
                val3 = Convert.ToInt32(cf.valor);
            }
        }
    }
}
