using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS")]
    public class ConfiguradorCampoDesmonstrativoCamposAdicionais : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS")]
        public long IDConfiguradorCampoDesmonstrativoCamposAdicionais { get; set; }
    }
}
