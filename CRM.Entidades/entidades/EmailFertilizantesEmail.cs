using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTESEMAIL")]
    public class EmailFertilizantesEmail : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTESEMAIL")]
        public long IDEmailFertilizantesEmail { get; set; }
    }
}
