using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDAHISTORICOCOMISSAO")]
    public class ItemPedidoVendaHistoricoComissao : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDAHISTORICOCOMISSAO")]
        public long IDItemPedidoVendaHistoricoComissao { get; set; }
    }
}
