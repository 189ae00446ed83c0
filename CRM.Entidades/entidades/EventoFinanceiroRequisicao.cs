using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIROREQUISICAO")]
    public class EventoFinanceiroRequisicao : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIROREQUISICAO")]
        public long IDEventoFinanceiroRequisicao { get; set; }
    }
}
