using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORICMS")]
    public class ConfiguradorICMS : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORICMS")]
        public long IDConfiguradorICMS { get; set; }
    }
}
