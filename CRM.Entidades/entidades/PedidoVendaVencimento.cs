using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDAVENCIMENTO")]
    public class PedidoVendaVencimento : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDAVENCIMENTO")]
        public long IDPedidoVendaVencimento { get; set; }
    }
}
