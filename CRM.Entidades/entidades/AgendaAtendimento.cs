using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENDAATENDIMENTO")]
    public class AgendaAtendimento : SyncEntity
    {
        [Key] [Column("IDAGENDAATENDIMENTO")]
        public long IDAgendaAtendimento { get; set; }
    }
}
