using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGESTAOOPORTUNIDADERREVENDA")]
    public class ConfiguradorGestaoOportunidaderRevenda : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGESTAOOPORTUNIDADERREVENDA")]
        public long IDConfiguradorGestaoOportunidaderRevenda { get; set; }
    }
}
