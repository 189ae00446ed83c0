using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAAREANEGOCIO")]
    public class PedidoVendaCotaAreaNegocio : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAAREANEGOCIO")]
        public long IDPedidoVendaCotaAreaNegocio { get; set; }
    }
}
