/*
 * Join row linking a schedule entry to an attendance record through two nullable ids, keyed by
 * idAgendaAtendimento.
 */
using SQLite;

namespace com.pelnedex.crm.domain.agendaatendimento
{
    public class AgendaAtendimento
    {
        [PrimaryKey]
        [Column("IDAGENDAATENDIMENTO")]
        public long idAgendaAtendimento { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDAGENDA")]
        public long? idAgenda { get; set; }
    }
}
