using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOAVALISTA")]
    public class PVPedidoAvalista : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOAVALISTA")]
        public long IDPVPedidoAvalista { get; set; }
        [NotMapped]
        public Avalista AvalistaEntidade { get; set; }
        [Column("IDAVALISTA")]
        public long IDAvalista { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPARCEIROAVALISTA")]
        public long? IDParceiroAvalista { get; set; }
        [NotMapped]
        public ParceiroAvalista ParceiroAvalistaEntidade { get; set; }
    }
}
