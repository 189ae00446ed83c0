/*
 * Maps one participant of a schedule entry: the entry id, the user id and name, a nullable
 * participation flag and a check flag; Nome is the display text.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.servicoagenda;

namespace com.pelnedex.crm.domain.agenda
{
    public class AgendaParticipante
    {
        [PrimaryKey]
        [Column("IDAGENDAPARTICIPANTE")]
        public long IDAgendaParticipante { get; set; } = -1;

        [Column("IDAGENDA")]
        public long IDAgenda { get; set; }

        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [Column("NOME")]
        public String Nome { get; set; }

        [Column("PARTICIPANTE")]
        public bool? Participante { get; set; }

        [Column("CHECK")]
        public bool check { get; set; }

        public override String ToString()
        {
            return Nome;
        } 
    }
}
