using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOPOSEVENTO")]
    public class EventoPosEvento : SyncEntity
    {
        [Key] [Column("IDEVENTOPOSEVENTO")]
        public long IDEventoPosEvento { get; set; }
    }
}
