using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCOLHEITADECENDIO")]
    public class ConfiguradorColheitaDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCOLHEITADECENDIO")]
        public long IdConfiguradorColheitaDecendio { get; set; }
    }
}
