using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS")]
    public class ConfiguradorPainelAtendimentos : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS")]
        public long IDConfiguradorPainelAtendimentos { get; set; }
    }
}
