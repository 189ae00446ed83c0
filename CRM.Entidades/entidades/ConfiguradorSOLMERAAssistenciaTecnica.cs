using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTRASSISTENCIATECNICA")]
    public class ConfiguradorSOLMERAAssistenciaTecnica : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTRASSISTENCIATECNICA")]
        public long IDConfiguradorSOLMERAAssistenciaTecnica { get; set; }
    }
}
