using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDAATENDIDOVENCIMENTO")]
    public class PedidoVendaAtendidoVencimento : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDAATENDIDOVENCIMENTO")]
        public long IDPedidoVendaAtendidoVencimento { get; set; }
    }
}
