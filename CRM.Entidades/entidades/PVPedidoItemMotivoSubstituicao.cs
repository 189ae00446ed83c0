using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMMOTIVOSUBSTITUICAO")]
    public class PVPedidoItemMotivoSubstituicao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMMOTIVOSUBSTITUICAO")]
        public long IDPVPedidoItemMotivoSubstituicao { get; set; }
    }
}
