using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORVINCULOLOCAL")]
    public class ConfiguradorVinculoLocal : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORVINCULOLOCAL")]
        public long IDConfiguradorVinculoLocal { get; set; }
        [Column("FORMADEVINCULOLOCAL")]
        public int FormaDeVinculoLocal { get; set; }
        [NotMapped]
        public int ResultConfig { get; set; }
    }
}
