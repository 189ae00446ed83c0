using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANTELIDEAL")]
    public class PlantelIdeal : SyncEntity
    {
        [Key] [Column("IDPLANTELIDEAL")]
        public long IDPlantelIdeal { get; set; }
    }
}
