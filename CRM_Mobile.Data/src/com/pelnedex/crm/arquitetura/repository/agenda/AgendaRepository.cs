using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.agenda;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.agenda
{
    /// <summary>
    /// The user's appointments (AGENDA), their services (AGENDASERVICO), participants
    /// (AGENDAPARTICIPANTE) and the visits that carried them out (AGENDAATENDIMENTO).
    /// </summary>
    public class AgendaRepository : Repository<Agenda>, IAgendaRepository
    {
        private static AgendaRepository _Instance;
        /// <summary>
        /// The app's e-mail builder for agendas, set once by the screens that create them.
        /// </summary>
        public static CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IServiceGerarEmailBO _IServiceGerarEmailBO;

        public static AgendaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AgendaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// One row an appointment: its own columns as the table holds them, the names the lists
        /// show, and the status flags with null read as false. A caller's condition
        /// (" AND REALIZADA = 1 ", " AND IDPARCEIRO = 5 ") applies to the outer SELECT.
        /// </summary>
        private const string SQL_AGENDA = @"SELECT A.*, L.DESCRICAO AS LOCAL_NOME,
                                                   L.DESCRICAO || CASE WHEN COALESCE(L.ENDERECO, '') = '' THEN '' ELSE ' - ' || L.ENDERECO END AS LOCAL,
                                                   P.NOME AS PARCEIRO_NOME, UA.NOME AS USUARIOAGENDADOR_NOME,
                                                   (SELECT MAX(AA.IDATENDIMENTO) FROM AGENDAATENDIMENTO AA WHERE AA.IDAGENDA = A.IDAGENDA) AS IDATENDIMENTO,
                                                   U.NOME AS USUARIO_NOME,
                                                   CASE WHEN COALESCE(A.REALIZADA, 0) = 0 AND COALESCE(A.CANCELADA, 0) = 0 THEN 1 ELSE 0 END AS PENDENTE,
                                                   COALESCE(A.REALIZADA, 0) AS REALIZADA, COALESCE(A.CANCELADA, 0) AS CANCELADA, COALESCE(A.PARTICULAR, 0) AS PARTICULAR
                                              FROM AGENDA A
                                              LEFT JOIN LOCAL L ON L.IDLOCAL = A.IDLOCAL
                                              LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                                              LEFT JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                                              LEFT JOIN USUARIO UA ON UA.IDUSUARIO = A.IDUSUARIOAGENDADOR ";

        public new Agenda GetPorID(long idAgenda)
        {
            Agenda agenda = Select<Agenda>(SQL_AGENDA + " WHERE A.IDAGENDA = ?", new object[] { idAgenda })?.FirstOrDefault();
            if (agenda != null)
            {
                agenda.ListaAgendaServico = GetServicosAgenda(idAgenda);
                agenda.ListaAgendaParticipante = GetParticipantesAgenda(idAgenda);
            }
            return agenda;
        }

        bool IRepository<Agenda>.Salvar(Agenda agenda)
        {
            return Salvar(agenda) != -1;
        }

        /// <summary>
        /// Inserts a new appointment (id -1 or 0) or updates it, then rewrites its services when
        /// the list was changed (or on insert). Returns the appointment's id, or -1 on failure.
        /// </summary>
        public new long Salvar(Agenda agenda)
        {
            bool novo = agenda.idAgenda <= 0;
            if (novo)
            {
                agenda.idAgenda = DralaTra.getInstance().getNextID("AGENDA");
            }

            object[] valores =
            {
                agenda.descricao, agenda.idLocal, agenda.idFilial, agenda.idParceiro, agenda.idUsuarioAgendador, agenda.dataHoraInicio,
                agenda.dataHoraFim, agenda.idUsuario, agenda.realizada, agenda.cancelada, agenda.particular, agenda.justificativaCancelamento,
                agenda.idOportunidade, agenda.IdQuestionarioPosVenda, agenda.IDSolicitacaoDeVisita, agenda.IDLead
            };
            const string colunas = "DESCRICAO, IDLOCAL, IDFILIAL, IDPARCEIRO, IDUSUARIOAGENDADOR, DATAHORAINICIO, DATAHORAFIM, IDUSUARIO, REALIZADA, " +
                                   "CANCELADA, PARTICULAR, JUSTIFICATIVACANCELAMENTO, IDOPORTUNIDADE, IDQUESTIONARIOPOSVENDA, IDSOLICITACAODEVISITA, IDLEAD";

            int linhas;
            if (novo)
            {
                linhas = Insert("INSERT INTO AGENDA (IDAGENDA, DATAHORAAGENDAMENTO, " + colunas + ") VALUES (?, ?, " + string.Join(", ", valores.Select(v => "?")) + ")",
                                new object[] { agenda.idAgenda, DateTime.Now }.Concat(valores).ToArray());
            }
            else
            {
                linhas = Execute("UPDATE AGENDA SET " + string.Join(", ", colunas.Split(',').Select(c => c.Trim() + " = ?")) + " WHERE IDAGENDA = ?",
                                 valores.Concat(new object[] { agenda.idAgenda }).ToArray());
            }

            if (linhas != 1)
                return -1;

            if (novo || agenda.AtualizarServicos)
            {
                Execute("DELETE FROM AGENDASERVICO WHERE IDAGENDA = ?", agenda.idAgenda);
                foreach (AgendaServico servico in agenda.ListaAgendaServico ?? new List<AgendaServico>())
                {
                    long idAgendaServico = DralaTra.getInstance().getNextID("AGENDASERVICO");
                    if (Insert("INSERT INTO AGENDASERVICO (IDAGENDASERVICO, IDAGENDA, IDSERVICO) VALUES (?, ?, ?)",
                               new object[] { idAgendaServico, agenda.idAgenda, servico.IDServico }) != 1)
                        return -1;
                }
            }

            return agenda.idAgenda;
        }

        /// <summary>
        /// Links the appointment to the visit and returns the link's id, or null when nothing was
        /// written.
        /// </summary>
        public long? insertAgendaAtendimento(long idAgenda, long idAtendimento)
        {
            long id = DralaTra.getInstance().getNextID("AGENDAATENDIMENTO");
            return Insert("INSERT INTO AGENDAATENDIMENTO (IDAGENDAATENDIMENTO, IDAGENDA, IDATENDIMENTO) VALUES (?, ?, ?)",
                          new object[] { id, idAgenda, idAtendimento }) == 1 ? id : (long?)null;
        }

        public bool ExisteAgendaAtendimento(long? idAgenda, long? idAtendimento)
        {
            if (idAgenda == null || idAtendimento == null)
                return false;
            return ExecuteScalar<int>("SELECT COUNT(*) FROM AGENDAATENDIMENTO WHERE IDAGENDA = ? AND IDATENDIMENTO = ?", new object[] { idAgenda.Value, idAtendimento.Value }) > 0;
        }

        public bool RemoverAgendaAtendimento(long idAgenda, long idAtendimento)
        {
            return Delete("AGENDAATENDIMENTO", "IDAGENDA", "IDATENDIMENTO", idAgenda, idAtendimento);
        }

        /// <summary>
        /// True when the appointment is already carried out by a visit other than idAtendimento.
        /// </summary>
        public bool AgendaComAtendimentoRealizada(long idAgenda, long idAtendimento)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM AGENDAATENDIMENTO WHERE IDAGENDA = ? AND IDATENDIMENTO <> ?", new object[] { idAgenda, idAtendimento }) > 0;
        }

        private void AtualizaStatus(long idAgenda, bool realizada, bool cancelada)
        {
            Execute("UPDATE AGENDA SET REALIZADA = ?, CANCELADA = ? WHERE IDAGENDA = ?", realizada, cancelada, idAgenda);
        }

        public void updateStatusAgendaCancelada(long idAgenda)
        {
            AtualizaStatus(idAgenda, false, true);
        }

        public void updateStatusAgendaRealizada(long idAgenda)
        {
            AtualizaStatus(idAgenda, true, false);
        }

        public void updateStatusAgendaPendente(long idAgenda)
        {
            AtualizaStatus(idAgenda, false, false);
        }

        public bool updateJustificativaCancelamento(long idAgenda, string justificativa)
        {
            return Execute("UPDATE AGENDA SET JUSTIFICATIVACANCELAMENTO = ? WHERE IDAGENDA = ?", justificativa, idAgenda) == 1;
        }

        public string findJustificativaCancelamento(long idAgenda)
        {
            return Select<Agenda>("SELECT * FROM AGENDA WHERE IDAGENDA = ?", new object[] { idAgenda })?.FirstOrDefault()?.justificativaCancelamento;
        }

        public long? findAgendaParceiroByAgenda(long idAgenda)
        {
            return Select<Agenda>("SELECT IDAGENDA, IDPARCEIRO FROM AGENDA WHERE IDAGENDA = ?", new object[] { idAgenda })?.FirstOrDefault()?.idParceiro;
        }

        public bool PossuiServicos(long IDAgenda)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM AGENDASERVICO WHERE IDAGENDA = ?", new object[] { IDAgenda }) > 0;
        }

        /// <summary>
        /// The user's appointments for the search type: the day given for
        /// AGENDA and do_dia, up to it for REALIZADO, from it on for REALIZAR; condicao is added as
        /// given. data is "yyyy-MM-dd"; none means today.
        /// </summary>
        private string SqlAgendaDoUsuario(string condicao, string data, DCEnums.TipoBuscaAgenda tipoBuscaAgenda, List<object> parametros)
        {
            string comparacao;
            switch (tipoBuscaAgenda)
            {
                case DCEnums.TipoBuscaAgenda.REALIZADO:
                    comparacao = "<=";
                    break;
                case DCEnums.TipoBuscaAgenda.REALIZAR:
                    comparacao = ">=";
                    break;
                default:
                    comparacao = "=";
                    break;
            }

            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(string.IsNullOrEmpty(data) ? DateTime.Now.ToString("yyyy-MM-dd") : data);

            return @"SELECT * FROM (" + SQL_AGENDA + @"
                                     WHERE A.IDUSUARIO = ?) X
                      WHERE DATE(X.DATAHORAINICIO) " + comparacao + @" DATE(?) " + condicao;
        }

        public List<Agenda> findAgendaDoUsuario(string condicao, DateTime? data, DCEnums.TipoBuscaAgenda tipoBuscaAgenda = DCEnums.TipoBuscaAgenda.AGENDA)
        {
            var parametros = new List<object>();
            string sql = SqlAgendaDoUsuario(condicao, data?.ToString("yyyy-MM-dd"), tipoBuscaAgenda, parametros) + " ORDER BY X.DATAHORAINICIO";
            return Select<Agenda>(sql, parametros.ToArray()) ?? new List<Agenda>();
        }

        public async Task<List<Agenda>> findAgendaDoUsuarioAsync(string condicao, string data, DCEnums.TipoBuscaAgenda tipoBuscaAgenda = DCEnums.TipoBuscaAgenda.AGENDA)
        {
            var parametros = new List<object>();
            string sql = SqlAgendaDoUsuario(condicao, data, tipoBuscaAgenda, parametros) + " ORDER BY X.DATAHORAINICIO";
            return await SelectAsync<Agenda>(sql, parametros.ToArray()) ?? new List<Agenda>();
        }

        public async Task<int> countAgendasDoUsuarioDiaAsync(string condicao)
        {
            var parametros = new List<object>();
            string sql = "SELECT COUNT(*) FROM (" + SqlAgendaDoUsuario(condicao, null, DCEnums.TipoBuscaAgenda.do_dia, parametros) + ")";
            return await ExecuteScalarAsync<int>(sql, parametros.ToArray());
        }

        public List<AgendaServico> GetServicosAgenda(long IDAgenda)
        {
            return Select<AgendaServico>(@"SELECT AGS.IDAGENDASERVICO, AGS.IDAGENDA, AGS.IDSERVICO, S.DESCRICAO, S.ICONE
                                             FROM AGENDASERVICO AGS
                                             LEFT JOIN SERVICO S ON S.IDSERVICO = AGS.IDSERVICO
                                            WHERE AGS.IDAGENDA = ?
                                            ORDER BY S.DESCRICAO", new object[] { IDAgenda }) ?? new List<AgendaServico>();
        }

        public List<AgendaParticipante> GetParticipantesAgenda(long IDAgenda)
        {
            return Select<AgendaParticipante>(@"SELECT AP.IDAGENDAPARTICIPANTE, AP.IDAGENDA, AP.IDUSUARIO, U.NOME, 1 AS PARTICIPANTE
                                                  FROM AGENDAPARTICIPANTE AP
                                                  LEFT JOIN USUARIO U ON U.IDUSUARIO = AP.IDUSUARIO
                                                 WHERE AP.IDAGENDA = ?
                                                 ORDER BY U.NOME", new object[] { IDAgenda }) ?? new List<AgendaParticipante>();
        }

        /// <summary>
        /// The partner's (or, for a lead, the lead's) pending appointments of the user that start
        /// within dias days before or after data, the nearest first.
        /// </summary>
        public List<Agenda> GetAgendasPendentesPorDias(long idParceiro, int dias, DateTime data, long? idLead = null)
        {
            var parametros = new List<object>();
            string sql = SQL_AGENDA + " WHERE COALESCE(A.REALIZADA, 0) = 0 AND COALESCE(A.CANCELADA, 0) = 0 AND A.IDUSUARIO = ? ";
            parametros.Add(MobileContext.Instance.getIdUsuario());
            if (idLead != null)
            {
                sql += " AND A.IDLEAD = ? ";
                parametros.Add(idLead.Value);
            }
            else
            {
                sql += " AND A.IDPARCEIRO = ? ";
                parametros.Add(idParceiro);
            }
            sql += " AND ABS(JULIANDAY(DATE(A.DATAHORAINICIO)) - JULIANDAY(DATE(?))) <= ? ORDER BY ABS(JULIANDAY(A.DATAHORAINICIO) - JULIANDAY(?))";
            string d = data.ToString("yyyy-MM-dd HH:mm:ss");
            parametros.AddRange(new object[] { d, dias, d });
            return Select<Agenda>(sql, parametros.ToArray()) ?? new List<Agenda>();
        }

        /// <summary>
        /// As GetAgendasPendentesPorDias around today, for one site of the partner.
        /// </summary>
        public List<Agenda> GetAgendasPendentesDoParceiroELocal(long idParceiro, long idLocal, int dias)
        {
            return GetAgendasPendentesPorDias(idParceiro, dias, DateTime.Now).Where(a => a.idLocal == null || a.idLocal == idLocal).ToList();
        }
    }
}
