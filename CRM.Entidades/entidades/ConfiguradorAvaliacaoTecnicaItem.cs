using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAOTECNICAITEM")]
    public class ConfiguradorAvaliacaoTecnicaItem : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAOTECNICAITEM")]
        public long IDConfiguradorAvaliacaoTecnicaItem { get; set; }
        [Column("IDCONFIGURADORAVALIACAO")]
        public long IDConfiguradorAvaliacao { get; set; }
    }
}
