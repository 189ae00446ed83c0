using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AGENDADORTAREFA")]
    public class AgendadorTarefa : SyncEntity
    {
        [Key] [Column("IDAGENDADORTAREFA")]
        public long IDAgendadorTarefa { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
    }
}
