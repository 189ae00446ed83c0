using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAMOVIMENTO")]
    public class PedidoVendaCotaMovimento : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAMOVIMENTO")]
        public long IDPedidoVendaCotaMovimento { get; set; }
    }
}
