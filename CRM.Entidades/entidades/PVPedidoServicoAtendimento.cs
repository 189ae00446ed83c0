using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOSERVICOATENDIMENTO")]
    public class PVPedidoServicoAtendimento : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOSERVICOATENDIMENTO")]
        public long IDPVPedidoServicoAtendimento { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDPVPEDIDO")]
        public long? IDPVPedido { get; set; }
        [Column("IDSERVICOATENDIMENTO")]
        public long? IDServicoAtendimento { get; set; }
    }
}
