using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAPRODUTO")]
    public class PedidoVendaCotaProduto : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAPRODUTO")]
        public long IDPedidoVendaCotaProduto { get; set; }
    }
}
