using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAAREANEGOCIOUSUARIO")]
    public class PedidoVendaCotaAreaNegocioUsuario : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO")]
        public long IDPedidoVendaCotaAreaNegocioUsuario { get; set; }
        [Column("IDPEDIDOVENDACOTAAREANEGOCIO")]
        public long? IDPedidoVendaCotaAreaNegocio { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
