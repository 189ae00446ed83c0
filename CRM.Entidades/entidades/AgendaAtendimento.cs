using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AGENDAATENDIMENTO")]
    public class AgendaAtendimento : SyncEntity
    {
        [Key] [Column("IDAGENDAATENDIMENTO")]
        public long IDAgendaAtendimento { get; set; }
        [Column("IDAGENDA")]
        public long? IDAgenda { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
    }
}
