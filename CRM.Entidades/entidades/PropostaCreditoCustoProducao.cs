using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOCUSTOPRODUCAO")]
    public class PropostaCreditoCustoProducao : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOCUSTOPRODUCAO")]
        public long IDPropostaCreditoCustoProducao { get; set; }
        [Column("CUS")]
        public string Cus { get; set; }
        [NotMapped]
        public CustoProducao CustoProducao { get; set; }
        [Column("IDCENARIOCABECALHO")]
        public long? Idcenariocabecalho { get; set; }
        [NotMapped]
        public List<PropostaCreditoCenario> ListCenarios { get; set; }
        [NotMapped]
        public long id { get; set; }
        [NotMapped]
        public long idCustoProducao { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long idPropostaCredito { get; set; }
    }
}
