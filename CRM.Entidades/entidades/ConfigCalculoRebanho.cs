using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCALCULOREBANHO")]
    public class ConfigCalculoRebanho : SyncEntity
    {
        [Key] [Column("IDCONFIGCALCULOREBANHO")]
        public long IDConfigCalculoRebanho { get; set; }
    }
}
