using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAPECUARIAIMAGEM")]
    public class ConfiguradorSOLMERAPecuariaImagem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAPECUARIAIMAGEM")]
        public long IDConfiguradorSOLMERAPecuariaImagem { get; set; }
    }
}
