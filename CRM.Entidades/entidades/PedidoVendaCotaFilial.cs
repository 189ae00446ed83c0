using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAFILIAL")]
    public class PedidoVendaCotaFilial : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAFILIAL")]
        public long IDPedidoVendaCotaFilial { get; set; }
    }
}
