using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORVINCULOLOCAL")]
    public class ConfiguradorVinculoLocal : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORVINCULOLOCAL")]
        public long IDConfiguradorVinculoLocal { get; set; }
        [Column("FORMADEVINCULOLOCAL")]
        public int FormaDeVinculoLocal { get; set; }
        [Column("RESULTCONFIG")]
        public int ResultConfig { get; set; }
    }
}
