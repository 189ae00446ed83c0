using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("NOTIFICACAOAPPPRODUTOR")]
    public class NotificacaoAppProdutor : SyncEntity
    {
        [Key] [Column("IDNOTIFICACAOAPPPRODUTOR")]
        public long IDNotificacaoAppProdutor { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
    }
}
