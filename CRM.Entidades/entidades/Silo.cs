using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SILO")]
    public class Silo : SyncEntity
    {
        [Key] [Column("IDSILO")]
        public long IDSilo { get; set; }
    }
}
