using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAASSISTENCIATECNICAENVIOEMAILPORCULTURA")]
    public class ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAASSISTENCIATECNICAENVIOEMAILPORCULTURA")]
        public long IDConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura { get; set; }
    }
}
