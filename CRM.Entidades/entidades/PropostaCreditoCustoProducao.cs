using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOCUSTOPRODUCAO")]
    public class PropostaCreditoCustoProducao : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOCUSTOPRODUCAO")]
        public long IDPropostaCreditoCustoProducao { get; set; }
        [NotMapped]
        public CustoProducao CustoProducao { get; set; }
        [NotMapped]
        public List<PropostaCreditoCenario> ListCenarios { get; set; }
        [Column("ID")]
        public long id { get; set; }
        [Column("IDCUSTOPRODUCAO")]
        public long idCustoProducao { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long idPropostaCredito { get; set; }
    }
}
