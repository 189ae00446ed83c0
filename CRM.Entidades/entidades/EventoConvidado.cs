using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOCONVIDADO")]
    public class EventoConvidado : SyncEntity
    {
        [Key] [Column("IDEVENTOCONVIDADO")]
        public long IDEventoConvidado { get; set; }
        [Column("IDEVENTO")]
        public long? IDEvento { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
