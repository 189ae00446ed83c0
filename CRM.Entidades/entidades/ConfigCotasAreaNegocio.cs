using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTASAREANEGOCIO")]
    public class ConfigCotasAreaNegocio : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTASAREANEGOCIO")]
        public long IDConfigCotasAreaNegocio { get; set; }
        [Column("CCAN")]
        public string Ccan { get; set; }
        [Column("IDCONFIGURADORCOTAS")]
        public long? IDConfiguradorCotas { get; set; }
    }
}
