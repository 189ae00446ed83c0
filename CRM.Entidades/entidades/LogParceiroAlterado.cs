using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LOGPARCEIROALTERADO")]
    public class LogParceiroAlterado : SyncEntity
    {
        [Key] [Column("IDLOGPARCEIROALTERADO")]
        public long IDLogParceiroAlterado { get; set; }
    }
}
