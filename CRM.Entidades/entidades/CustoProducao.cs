using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CUSTOPRODUCAO")]
    public class CustoProducao : SyncEntity
    {
        [Key] [Column("IDCUSTOPRODUCAO")]
        public long IDCustoProducao { get; set; }
        [NotMapped]
        public List<CenarioCustoProducao> ListCenarios { get; set; }
        [Column("ID")]
        public long id { get; set; }
    }
}
