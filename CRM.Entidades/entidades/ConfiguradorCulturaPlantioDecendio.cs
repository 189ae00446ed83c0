using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCULTURAPLANTIODECENDIO")]
    public class ConfiguradorCulturaPlantioDecendio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCULTURAPLANTIODECENDIO")]
        public long IDConfiguradorCulturaPlantioDecendio { get; set; }
    }
}
