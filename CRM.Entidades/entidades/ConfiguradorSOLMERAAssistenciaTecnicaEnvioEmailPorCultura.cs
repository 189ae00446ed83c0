using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAASSISTENCIATECNICAENVIOEMAILPORCULTURA")]
    public class ConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAASSISTENCIATECNICAENVIOEMAILPORCULTURA")]
        public long IDConfiguradorSOLMERAAssistenciaTecnicaEnvioEmailPorCultura { get; set; }
    }
}
