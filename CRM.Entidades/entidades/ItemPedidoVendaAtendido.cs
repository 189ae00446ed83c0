using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDAATENDIDO")]
    public class ItemPedidoVendaAtendido : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDAATENDIDO")]
        public long IDItemPedidoVendaAtendido { get; set; }
    }
}
