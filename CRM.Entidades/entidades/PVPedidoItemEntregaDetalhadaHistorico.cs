using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMENTREGADETALHADAHISTORICO")]
    public class PVPedidoItemEntregaDetalhadaHistorico : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMENTREGADETALHADAHISTORICO")]
        public long IDPVPedidoItemEntregaDetalhadaHistorico { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
    }
}
