using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("RESUMOTITULOSATRASADOS")]
    public class Resumotitulosatrasados : SyncEntity
    {
        [Key] [Column("IDRESUMOTITULOSATRASADOS")]
        public long IDResumotitulosatrasados { get; set; }
    }
}
