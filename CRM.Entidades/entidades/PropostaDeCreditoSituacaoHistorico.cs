using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTADECREDITOSITUACAOHISTORICO")]
    public class PropostaDeCreditoSituacaoHistorico : SyncEntity
    {
        [Key] [Column("IDPROPOSTADECREDITOSITUACAOHISTORICO")]
        public long IDPropostaDeCreditoSituacaoHistorico { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long? IDPropostaCredito { get; set; }
        [Column("IDPROPOSTACREDITOSITUACAOHISTORICO")]
        public long? IDPropostaCreditoSituacaoHistorico { get; set; }
        [Column("IDMODALIDADEFINANCIAMENTOSITUACAO")]
        public long? Idmodalidadefinanciamentosituacao { get; set; }
        [Column("PREVISAODEFINALIZACAODASITUACAO")]
        public string Previsaodefinalizacaodasituacao { get; set; }
    }
}
