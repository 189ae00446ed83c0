using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("KPINOTASEMITIDAS")]
    public class KPINotasEmitidas : SyncEntity
    {
        [Key] [Column("IDKPINOTASEMITIDAS")]
        public long IDKPINotasEmitidas { get; set; }
    }
}
