using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AGENDADORTAREFAPARAMETRO")]
    public class AgendadorTarefaParametro : SyncEntity
    {
        [Key] [Column("IDAGENDADORTAREFAPARAMETRO")]
        public long IDAgendadorTarefaParametro { get; set; }
    }
}
