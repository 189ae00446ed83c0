using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOOBJETIVOVENDA")]
    public class EventoObjetivoVenda : SyncEntity
    {
        [Key] [Column("IDEVENTOOBJETIVOVENDA")]
        public long IDEventoObjetivoVenda { get; set; }
    }
}
