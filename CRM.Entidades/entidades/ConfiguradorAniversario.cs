using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORANIVERSARIO")]
    public class ConfiguradorAniversario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORANIVERSARIO")]
        public long IDConfiguradorAniversario { get; set; }
    }
}
