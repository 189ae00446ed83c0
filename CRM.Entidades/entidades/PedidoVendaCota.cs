using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTA")]
    public class PedidoVendaCota : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTA")]
        public long IDPedidoVendaCota { get; set; }
    }
}
