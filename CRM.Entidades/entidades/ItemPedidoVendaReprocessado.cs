using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDAREPROCESSADO")]
    public class ItemPedidoVendaReprocessado : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDAREPROCESSADO")]
        public long IDItemPedidoVendaReprocessado { get; set; }
        [Column("DATAHORAREPROCESSAMENTO")]
        public DateTime DataHoraReprocessamento { get; set; }
        [Column("IDUSUARIOREPROCESSAMENTO")]
        public long IDUsuarioReprocessamento { get; set; }
    }
}
