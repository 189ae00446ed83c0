using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDEWIDGETSKPI")]
    public class ConfiguradorDeWidgetsKPI : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDEWIDGETSKPI")]
        public long IDConfiguradorDeWidgetsKPI { get; set; }
    }
}
