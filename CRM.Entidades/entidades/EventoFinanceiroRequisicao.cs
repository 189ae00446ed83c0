using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIROREQUISICAO")]
    public class EventoFinanceiroRequisicao : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIROREQUISICAO")]
        public long IDEventoFinanceiroRequisicao { get; set; }
    }
}
