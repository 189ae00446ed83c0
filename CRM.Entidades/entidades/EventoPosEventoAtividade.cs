using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOPOSEVENTOATIVIDADE")]
    public class EventoPosEventoAtividade : SyncEntity
    {
        [Key] [Column("IDEVENTOPOSEVENTOATIVIDADE")]
        public long IDEventoPosEventoAtividade { get; set; }
    }
}
