using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITOSAFRA")]
    public class Limitecreditosafra : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITOSAFRA")]
        public long IDLimitecreditosafra { get; set; }
    }
}
