/*
 * Maps one schedule entry to SQLite: times, place, partner, scheduling user, linked service,
 * opportunity, questionnaire, visit request, lead and purchasing group. Most of these are stored
 * as nullable ids, several alongside a name column. The two child lists, services and
 * participants, carry Ignore, so the ORM neither reads nor writes them with the row. The status
 * booleans pendente, realizada and cancelada are independent columns, and only pendente starts
 * true.
 */
using System;
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.servicoagenda;

namespace com.pelnedex.crm.domain.agenda
{
    public class Agenda
    {
        /// <summary>
        /// A new instance carries -1 as its key until one is assigned.
        /// </summary>
        [PrimaryKey]
        [Column("IDAGENDA")]
        public long idAgenda { get; set; } = -1;

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("LOCAL_NOME")]
        public string local_nome { get; set; }

        [Column("LOCAL")]
        public string local { get; set; }

        [Column("IDFILIAL")]
        public long idFilial { get; set; }

        [Column("PARCEIRO_NOME")]
        public string parceiro_nome { get; set; }

        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [Column("IDUSUARIOAGENDADOR")]
        public long? idUsuarioAgendador { get; set; }

        [Column("USUARIOAGENDADOR_NOME")]
        public string usuarioAgendador_nome { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("DATAHORAINICIO")]
        public DateTime? dataHoraInicio { get; set; }

        [Column("DATAHORALEMBRETE")]
        public DateTime? dataHoraLembrete { get; set; }

        [Column("DATAHORAFIM")]
        public DateTime? dataHoraFim { get; set; }

        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }

        /// <summary>
        /// Defaults to true, so a freshly built entry counts as pending; setting realizada or
        /// cancelada does not clear it.
        /// </summary>
        [Column("PENDENTE")]
        public bool pendente { get; set; } = true;

        [Column("REALIZADA")]
        public bool realizada { get; set; }

        [Column("CANCELADA")]
        public bool cancelada { get; set; }

        [Column("PARTICULAR")]
        public bool particular { get; set; }

        [Column("ENVIAREMAIL")]
        public bool enviarEmail { get; set; }

        /// <summary>
        /// Ignored by the ORM and initialised to an empty list, so code can add to it without a
        /// null check; after a load it stays empty until filled separately.
        /// </summary>
        [Ignore]
        public List<AgendaServico> ListaAgendaServico { get; set; } = new List<AgendaServico>();

        [Column("IDSERVICO")]
        public long? idServico { get; set; }

        [Column("JUSTIFICATIVACANCELAMENTO")]
        public string justificativaCancelamento { get; set; }

        [Column("USUARIO_NOME")]
        public string usuarioNome { get; set; }

        [Column("OPORTUNIDADE")]
        public string oportunidade { get; set; }

        [Column("SITUACAO_OPORTUNIDADE")]
        public decimal? situacaoOportunidade { get; set; }

        [Column("IDOPORTUNIDADE")]
        public long? idOportunidade { get; set; }

        [Column("SEGMENTO")]
        public string segmento { get; set; }

        [Column("IDAGENDAPARTICIPANTE")]
        public long? IDAgendaParticipante { get; set; }

        /// <summary>
        /// Nullable, so absent, true and false are three distinct states.
        /// </summary>
        [Column("PARTICIPANTE")]
        public bool? Participante { get; set; }

        [Ignore]
        public List<AgendaParticipante> ListaAgendaParticipante { get; set; } = new List<AgendaParticipante>();

        [Column("IDQUESTIONARIOPOSVENDA")]
        public long? IdQuestionarioPosVenda { get; set; }

        [Column("QUESTIONARIOPOSVENDA")]
        public string QuestionarioPosVenda { get; set; }

        [Column("IDATENDIMENTOQUESTIONARIOPOSVENDA")]
        public long? IDAtendimentoQuestionarioPosVenda { get; set; }

        [Column("IDSOLICITACAODEVISITA")]
        public long? IDSolicitacaoDeVisita { get; set; }

        [Column("IDLEAD")]
        public long? IDLead { get; set; }

        [Column("IDGRUPODECOMPRA")]
        public long? IDGrupoDeCompra { get; set; }

        /// <summary>
        /// Has no Column attribute, so the ORM maps it by property name.
        /// </summary>
        public bool AtualizarServicos { get; set; }

        /// <summary>
        /// Builds a four-line summary: start date as two-digit day, two-digit month and four-digit
        /// year, then partner, description and address. Null strings concatenate as empty text, and
        /// the address line ends with a trailing space.
        /// </summary>
        public override String ToString()
        {
            // Shows an empty date when dataHoraInicio is null.
            return "Data Início: " + dataHoraInicio?.ToString("dd/MM/yyyy") + "\nParceiro: " + parceiro_nome + "\nDescrição: " + descricao + "\nEndereço: " + local + " ";
        }
    }
}
