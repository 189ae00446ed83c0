using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOPOSEVENTO")]
    public class EventoPosEvento : SyncEntity
    {
        [Key] [Column("IDEVENTOPOSEVENTO")]
        public long IDEventoPosEvento { get; set; }
    }
}
