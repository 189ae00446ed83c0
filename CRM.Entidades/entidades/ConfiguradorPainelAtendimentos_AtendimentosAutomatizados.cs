using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS")]
    public class ConfiguradorPainelAtendimentos_AtendimentosAutomatizados : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS")]
        public long IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados { get; set; }
    }
}
