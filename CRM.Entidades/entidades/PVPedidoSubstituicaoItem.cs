using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOSUBSTITUICAOITEM")]
    public class PVPedidoSubstituicaoItem : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOSUBSTITUICAOITEM")]
        public long IDPVPedidoSubstituicaoItem { get; set; }
        [Column("IDPVPEDIDOSUBSTITUICAO")]
        public long? IDPVPEDIDOSUBSTITUICAO { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
    }
}
