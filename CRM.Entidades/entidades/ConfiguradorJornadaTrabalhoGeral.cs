using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOGERAL")]
    public class ConfiguradorJornadaTrabalhoGeral : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOGERAL")]
        public long IDConfiguradorJornadaTrabalhoGeral { get; set; }
    }
}
