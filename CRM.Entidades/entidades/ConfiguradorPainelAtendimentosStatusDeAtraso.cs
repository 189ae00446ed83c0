using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO")]
    public class ConfiguradorPainelAtendimentosStatusDeAtraso : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO")]
        public long IDConfiguradorPainelAtendimentosStatusDeAtraso { get; set; }
    }
}
