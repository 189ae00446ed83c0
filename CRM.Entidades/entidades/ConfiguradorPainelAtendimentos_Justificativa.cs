using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA")]
    public class ConfiguradorPainelAtendimentos_Justificativa : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA")]
        public long IDConfiguradorPainelAtendimentos_Justificativa { get; set; }
    }
}
