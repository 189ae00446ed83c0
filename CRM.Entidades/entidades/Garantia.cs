using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GARANTIA")]
    public class Garantia : SyncEntity
    {
        [Key] [Column("IDGARANTIA")]
        public long IDGarantia { get; set; }
    }
}
