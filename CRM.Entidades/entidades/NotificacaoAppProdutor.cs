using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("NOTIFICACAOAPPPRODUTOR")]
    public class NotificacaoAppProdutor : SyncEntity
    {
        [Key] [Column("IDNOTIFICACAOAPPPRODUTOR")]
        public long IDNotificacaoAppProdutor { get; set; }
        [NotMapped]
        public DateTime DataHora { get; set; }
    }
}
