using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOREFERENCIADO")]
    public class PVPedidoReferenciado : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOREFERENCIADO")]
        public long IDPVPedidoReferenciado { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
        [Column("IDPVPEDIDOREFERENCIA")]
        public long? Idpvpedidoreferencia { get; set; }
        public override string ToString() => Descricao;
    }
}
