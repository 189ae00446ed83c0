using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILIALREGIAO")]
    public class FilialRegiao : SyncEntity
    {
        [Key] [Column("IDFILIALREGIAO")]
        public long IDFilialRegiao { get; set; }
        [Column("IDREGIAO")]
        public long IDRegiao { get; set; }
    }
}
