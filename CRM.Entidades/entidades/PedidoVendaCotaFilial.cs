using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAFILIAL")]
    public class PedidoVendaCotaFilial : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAFILIAL")]
        public long IDPedidoVendaCotaFilial { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPEDIDOVENDACOTA")]
        public long? IDPedidoVendaCota { get; set; }
    }
}
