using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIRO")]
    public class EventoFinanceiro : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIRO")]
        public long IDEventoFinanceiro { get; set; }
    }
}
