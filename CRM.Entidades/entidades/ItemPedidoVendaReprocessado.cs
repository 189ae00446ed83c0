using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDAREPROCESSADO")]
    public class ItemPedidoVendaReprocessado : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDAREPROCESSADO")]
        public long IDItemPedidoVendaReprocessado { get; set; }
        [NotMapped]
        public DateTime DataHoraReprocessamento { get; set; }
        [Column("IDITEMPEDIDOVENDA")]
        public long? IDItemPedidoVenda { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDUSUARIOREPROCESSAMENTO")]
        public long IDUsuarioReprocessamento { get; set; }
    }
}
