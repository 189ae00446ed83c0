using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOS_USUARIO")]
    public class ConfiguradorPainelAtendimentos_Usuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOS_USUARIO")]
        public long IDConfiguradorPainelAtendimentos_Usuario { get; set; }
    }
}
