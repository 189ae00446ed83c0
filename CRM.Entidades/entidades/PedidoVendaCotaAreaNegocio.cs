using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAAREANEGOCIO")]
    public class PedidoVendaCotaAreaNegocio : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAAREANEGOCIO")]
        public long IDPedidoVendaCotaAreaNegocio { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDPEDIDOVENDACOTA")]
        public long? IDPedidoVendaCota { get; set; }
    }
}
