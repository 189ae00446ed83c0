using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIRO")]
    public class EventoFinanceiro : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIRO")]
        public long IDEventoFinanceiro { get; set; }
    }
}
