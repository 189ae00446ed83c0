using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>An order's use of a partner's credit limit (the sales order's credit-limit history, ContainerPVPedidoLimiteDeCreditoDAO).</summary>
    [Table("CONTROLELIMITECREDITO")]
    public class ControleLimiteCreditoPedido : SyncEntity
    {
        [Key] [Column("IDCONTROLELIMITECREDITO")]
        public long IDControleLimiteCredito { get; set; }
        [Column("IDLIMITECREDITO")]
        public long? IDLimiteCredito { get; set; }
        [Column("IDPEDIDO")]
        public long? IDPedido { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
        [Column("VALORUTILIZADO", TypeName = "NUMERIC")]
        public decimal? ValorUtilizado { get; set; }
        [Column("IDLIMITECREDITOSAFRA")]
        public long? IDLimiteCreditoSafra { get; set; }
    }
}
