using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHO")]
    public class ConfiguradorJornadaTrabalho : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long IDConfiguradorJornadaTrabalho { get; set; }
    }
}
