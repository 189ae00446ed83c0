using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIROREQUISICAOPRODUTO")]
    public class EventoFinanceiroRequisicaoProduto : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIROREQUISICAOPRODUTO")]
        public long IDEventoFinanceiroRequisicaoProduto { get; set; }
    }
}
