using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTES")]
    public class EmailFertilizantes : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTES")]
        public long IDEmailFertilizantes { get; set; }
    }
}
