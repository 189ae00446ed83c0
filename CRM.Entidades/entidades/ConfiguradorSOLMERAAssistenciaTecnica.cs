using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAASSISTENCIATECNICA")]
    public class ConfiguradorSOLMERAAssistenciaTecnica : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAASSISTENCIATECNICA")]
        public long IDConfiguradorSOLMERAAssistenciaTecnica { get; set; }
    }
}
