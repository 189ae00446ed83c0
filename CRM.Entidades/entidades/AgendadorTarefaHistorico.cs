using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENDADORTAREFAHISTORICO")]
    public class AgendadorTarefaHistorico : SyncEntity
    {
        [Key] [Column("IDAGENDADORTAREFAHISTORICO")]
        public long IDAgendadorTarefaHistorico { get; set; }
    }
}
