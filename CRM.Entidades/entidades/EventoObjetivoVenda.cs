using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOOBJETIVOVENDA")]
    public class EventoObjetivoVenda : SyncEntity
    {
        [Key] [Column("IDEVENTOOBJETIVOVENDA")]
        public long IDEventoObjetivoVenda { get; set; }
        [Column("IDEVENTO")]
        public long? IDEvento { get; set; }
    }
}
