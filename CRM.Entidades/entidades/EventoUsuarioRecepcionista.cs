using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOUSUARIORECEPCIONISTA")]
    public class EventoUsuarioRecepcionista : SyncEntity
    {
        [Key] [Column("IDEVENTOUSUARIORECEPCIONISTA")]
        public long IDEventoUsuarioRecepcionista { get; set; }
        [Column("IDEVENTO")]
        public long? IDEvento { get; set; }
    }
}
