using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOHISTORICO")]
    public class ConfiguradorJornadaTrabalhoHistorico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOHISTORICO")]
        public long IDConfiguradorJornadaTrabalhoHistorico { get; set; }
    }
}
