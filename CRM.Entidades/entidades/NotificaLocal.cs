using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("NOTIFICALOCAL")]
    public class NotificaLocal : SyncEntity
    {
        [Key] [Column("IDNOTIFICALOCAL")]
        public long IDNotificaLocal { get; set; }
    }
}
