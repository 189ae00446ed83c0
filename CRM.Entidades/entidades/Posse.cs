using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POSSE")]
    public class Posse : SyncEntity
    {
        [Key] [Column("IDPOSSE")]
        public long IDPosse { get; set; }
    }
}
