using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORMAPACOLHEITA")]
    public class ConfiguradorMapaColheita : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORMAPACOLHEITA")]
        public long IDConfiguradorMapaColheita { get; set; }
    }
}
