using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDA")]
    public class ItemPedidoVenda : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDA")]
        public long IDItemPedidoVenda { get; set; }
    }
}
