using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORMARKETING")]
    public class ConfiguradorMarketing : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORMARKETING")]
        public long IDConfiguradorMarketing { get; set; }
    }
}
