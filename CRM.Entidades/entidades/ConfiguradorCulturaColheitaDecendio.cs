using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCULTURACOLHEITADECENDIO")]
    public class ConfiguradorCulturaColheitaDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCULTURACOLHEITADECENDIO")]
        public long IDConfiguradorCulturaColheitaDecendio { get; set; }
    }
}
