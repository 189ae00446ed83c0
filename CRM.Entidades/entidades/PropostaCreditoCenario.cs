using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOCENARIO")]
    public class PropostaCreditoCenario : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOCENARIO")]
        public long IDPropostaCreditoCenario { get; set; }
        [Column("CEN")]
        public string Cen { get; set; }
        [NotMapped]
        public CenarioCustoProducao CenarioCustoProducao { get; set; }
        [NotMapped]
        public long id { get; set; }
        [Column("IDCENARIOPRODUCAO")]
        public long idcenarioproducao { get; set; }
        [Column("IDPROPOSTACREDITOCUSTOPRODUCAO")]
        public long idpropostacreditocustoproducao { get; set; }
    }
}
