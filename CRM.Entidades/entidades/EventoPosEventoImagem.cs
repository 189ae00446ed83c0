using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOPOSEVENTOIMAGEM")]
    public class EventoPosEventoImagem : SyncEntity
    {
        [Key] [Column("IDEVENTOPOSEVENTOIMAGEM")]
        public long IDEventoPosEventoImagem { get; set; }
    }
}
