using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOCENARIO")]
    public class PropostaCreditoCenario : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOCENARIO")]
        public long IDPropostaCreditoCenario { get; set; }
        [NotMapped]
        public CenarioCustoProducao CenarioCustoProducao { get; set; }
        [Column("ID")]
        public long id { get; set; }
        [Column("IDCENARIOPRODUCAO")]
        public long idcenarioproducao { get; set; }
        [Column("IDPROPOSTACREDITOCUSTOPRODUCAO")]
        public long idpropostacreditocustoproducao { get; set; }
    }
}
