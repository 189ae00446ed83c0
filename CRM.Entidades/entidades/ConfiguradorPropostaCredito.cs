using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPROPOSTACREDITO")]
    public class ConfiguradorPropostaCredito : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPROPOSTACREDITO")]
        public long IDConfiguradorPropostaCredito { get; set; }
    }
}
