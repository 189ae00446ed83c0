using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDEWIDGETS")]
    public class ConfiguradorDeWidgets : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDEWIDGETS")]
        public long IDConfiguradorDeWidgets { get; set; }
    }
}
