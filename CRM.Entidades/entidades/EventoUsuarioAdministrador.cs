using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOUSUARIOADMINISTRADOR")]
    public class EventoUsuarioAdministrador : SyncEntity
    {
        [Key] [Column("IDEVENTOUSUARIOADMINISTRADOR")]
        public long IDEventoUsuarioAdministrador { get; set; }
        [Column("IDEVENTO")]
        public long? IDEvento { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
