using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAODADOSEXPORTACAO")]
    public class ConfiguradorAvaliacaoDadosExportacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAODADOSEXPORTACAO")]
        public long IDConfiguradorAvaliacaoDadosExportacao { get; set; }
    }
}
