using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORANIVERSARIOFILIAL")]
    public class ConfiguradorAniversarioFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORANIVERSARIOFILIAL")]
        public long IDConfiguradorAniversarioFilial { get; set; }
        [Column("IDCONFIGURADORANIVERSARIO")]
        public long? IDConfiguradorAniversario { get; set; }
    }
}
