using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTRASSISTENCIATECNICAENVIOEMAILPORCULTURA")]
    public class ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTRASSISTENCIATECNICAENVIOEMAILPORCULTURA")]
        public long IDConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura { get; set; }
    }
}
