using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOAUSENCIA")]
    public class ConfiguradorJornadaTrabalhoAusencia : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOAUSENCIA")]
        public long IDConfiguradorJornadaTrabalhoAusencia { get; set; }
    }
}
