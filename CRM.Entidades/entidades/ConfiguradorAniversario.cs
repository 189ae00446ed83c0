using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORANIVERSARIO")]
    public class ConfiguradorAniversario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORANIVERSARIO")]
        public long IDConfiguradorAniversario { get; set; }
    }
}
