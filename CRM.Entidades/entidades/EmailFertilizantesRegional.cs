using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTESREGIONAL")]
    public class EmailFertilizantesRegional : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTESREGIONAL")]
        public long IDEmailFertilizantesRegional { get; set; }
    }
}
