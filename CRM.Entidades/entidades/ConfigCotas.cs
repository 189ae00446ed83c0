using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTAS")]
    public class ConfigCotas : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTAS")]
        public long IDConfigCotas { get; set; }
        [Column("CC")]
        public string Cc { get; set; }
        [Column("IDCONFIGURADORCOTAS")]
        public long? IDConfiguradorCotas { get; set; }
    }
}
