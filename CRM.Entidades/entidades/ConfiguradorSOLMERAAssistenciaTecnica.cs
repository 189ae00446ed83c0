using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAASSISTENCIATECNICA")]
    public class ConfiguradorSOLMERAAssistenciaTecnica : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAASSISTENCIATECNICA")]
        public long IDConfiguradorSOLMERAAssistenciaTecnica { get; set; }
    }
}
