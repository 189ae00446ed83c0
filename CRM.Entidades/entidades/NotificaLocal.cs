using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("NOTIFICALOCAL")]
    public class NotificaLocal : SyncEntity
    {
        [Key] [Column("IDNOTIFICALOCAL")]
        public long IDNotificaLocal { get; set; }
        [Column("NOTIFICADO")]
        public string Notificado { get; set; }
    }
}
