using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIRODESPESA")]
    public class EventoFinanceiroDespesa : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIRODESPESA")]
        public long IDEventoFinanceiroDespesa { get; set; }
    }
}
