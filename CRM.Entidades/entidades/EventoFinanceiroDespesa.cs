using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOFINANCEIRODESPESA")]
    public class EventoFinanceiroDespesa : SyncEntity
    {
        [Key] [Column("IDEVENTOFINANCEIRODESPESA")]
        public long IDEventoFinanceiroDespesa { get; set; }
    }
}
