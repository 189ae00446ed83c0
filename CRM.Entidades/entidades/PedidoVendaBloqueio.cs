using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDABLOQUEIO")]
    public class PedidoVendaBloqueio : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDABLOQUEIO")]
        public long IDPedidoVendaBloqueio { get; set; }
    }
}
