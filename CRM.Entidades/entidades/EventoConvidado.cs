using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOCONVIDADO")]
    public class EventoConvidado : SyncEntity
    {
        [Key] [Column("IDEVENTOCONVIDADO")]
        public long IDEventoConvidado { get; set; }
    }
}
