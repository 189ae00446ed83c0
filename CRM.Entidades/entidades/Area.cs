using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREA")]
    public class Area : SyncEntity
    {
        [Key] [Column("IDAREA")]
        public long IDArea { get; set; }
    }
}
