using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCLASSEDESERVICO")]
    public class ConfiguradorClasseDeServico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCLASSEDESERVICO")]
        public long IDConfiguradorClasseDeServico { get; set; }
    }
}
