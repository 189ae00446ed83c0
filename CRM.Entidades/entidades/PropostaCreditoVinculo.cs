using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOVINCULO")]
    public class PropostaCreditoVinculo : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOVINCULO")]
        public long IDPropostaCreditoVinculo { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }
        [Column("IDPLANODEINSUMO")]
        public long IDPlanoDeInsumo { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long IDPropostaCredito { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPvPedido { get; set; }
        [Column("VINC")]
        public string Vinc { get; set; }
    }
}
