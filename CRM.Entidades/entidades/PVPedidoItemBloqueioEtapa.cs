using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMBLOQUEIOETAPA")]
    public class PVPedidoItemBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMBLOQUEIOETAPA")]
        public long IDPVPedidoItemBloqueioEtapa { get; set; }
        [Column("IDPVPEDIDOBLOQUEIOETAPA")]
        public long? IDPVPedidoBloqueioEtapa { get; set; }
        [Column("MOTIVO")]
        public string Motivo { get; set; }
    }
}
