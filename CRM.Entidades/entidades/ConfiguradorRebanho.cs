using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORREBANHO")]
    public class ConfiguradorRebanho : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORREBANHO")]
        public long IDConfiguradorRebanho { get; set; }
    }
}
