using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AGENDADORTAREFAPARAMETRO")]
    public class AgendadorTarefaParametro : SyncEntity
    {
        [Key] [Column("IDAGENDADORTAREFAPARAMETRO")]
        public long IDAgendadorTarefaParametro { get; set; }
    }
}
