using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS")]
    public class ConfiguradorCampoDemonstrativoAvaliacaoItens : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS")]
        public long IDConfiguradorCampoDemonstrativoAvaliacaoItens { get; set; }
    }
}
