using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDAATENDIDO")]
    public class PedidoVendaAtendido : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDAATENDIDO")]
        public long IDPedidoVendaAtendido { get; set; }
    }
}
