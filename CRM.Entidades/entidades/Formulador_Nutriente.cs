using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_NUTRIENTE")]
    public class Formulador_Nutriente : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_NUTRIENTE")]
        public long IDFormulador_Nutriente { get; set; }
    }
}
