using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENDADORTAREFA")]
    public class AgendadorTarefa : SyncEntity
    {
        [Key] [Column("IDAGENDADORTAREFA")]
        public long IDAgendadorTarefa { get; set; }
    }
}
