using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LOGPARCEIROALTERADO")]
    public class LogParceiroAlterado : SyncEntity
    {
        [Key] [Column("IDLOGPARCEIROALTERADO")]
        public long IDLogParceiroAlterado { get; set; }
        [Column("ENVIADO")]
        public string Enviado { get; set; }
    }
}
