using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANTELIDEAL")]
    public class PlantelIdeal : SyncEntity
    {
        [Key] [Column("IDPLANTELIDEAL")]
        public long IDPlantelIdeal { get; set; }
    }
}
