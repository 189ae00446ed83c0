using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AGENDADORTAREFAHISTORICO")]
    public class AgendadorTarefaHistorico : SyncEntity
    {
        [Key] [Column("IDAGENDADORTAREFAHISTORICO")]
        public long IDAgendadorTarefaHistorico { get; set; }
        [Column("DATAHORAEXECUCAO")]
        public DateTime? DataHoraExecucao { get; set; }
        [Column("IDAGENDADORTAREFA")]
        public long? IDAgendadorTarefa { get; set; }
    }
}
