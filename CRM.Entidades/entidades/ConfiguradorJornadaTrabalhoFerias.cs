using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOFERIAS")]
    public class ConfiguradorJornadaTrabalhoFerias : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOFERIAS")]
        public long IDConfiguradorJornadaTrabalhoFerias { get; set; }
    }
}
