using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CUSTOPRODUCAO")]
    public class CustoProducao : SyncEntity
    {
        [Key] [Column("IDCUSTOPRODUCAO")]
        public long IDCustoProducao { get; set; }
        [NotMapped]
        public List<CenarioCustoProducao> ListCenarios { get; set; }
        [NotMapped]
        public long id { get; set; }
    }
}
