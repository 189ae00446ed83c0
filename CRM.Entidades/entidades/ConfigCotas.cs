using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCOTAS")]
    public class ConfigCotas : SyncEntity
    {
        [Key] [Column("IDCONFIGCOTAS")]
        public long IDConfigCotas { get; set; }
    }
}
