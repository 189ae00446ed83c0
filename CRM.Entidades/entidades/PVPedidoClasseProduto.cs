using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOCLASSEPRODUTO")]
    public class PVPedidoClasseProduto : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOCLASSEPRODUTO")]
        public long IDPVPedidoClasseProduto { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
    }
}
