using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAATIVIDADECULTURAEMAIL")]
    public class ConfiguradorSOLMERAAtividadeCulturaEmail : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAATIVIDADECULTURAEMAIL")]
        public long IDConfiguradorSOLMERAAtividadeCulturaEmail { get; set; }
    }
}
