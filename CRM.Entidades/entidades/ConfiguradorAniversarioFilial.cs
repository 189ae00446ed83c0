using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORANIVERSARIOFILIAL")]
    public class ConfiguradorAniversarioFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORANIVERSARIOFILIAL")]
        public long IDConfiguradorAniversarioFilial { get; set; }
    }
}
