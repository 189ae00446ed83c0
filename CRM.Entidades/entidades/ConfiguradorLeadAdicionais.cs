using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORLEADADICIONAIS")]
    public class ConfiguradorLeadAdicionais : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORLEADADICIONAIS")]
        public long IDConfiguradorLeadAdicionais { get; set; }
    }
}
