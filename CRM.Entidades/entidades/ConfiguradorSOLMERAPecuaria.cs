using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAPECUARIA")]
    public class ConfiguradorSOLMERAPecuaria : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAPECUARIA")]
        public long IDConfiguradorSOLMERAPecuaria { get; set; }
    }
}
