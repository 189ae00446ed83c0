using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM")]
    public class PedidoVendaCotaAreaNegocioUsuarioItem : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM")]
        public long IDPedidoVendaCotaAreaNegocioUsuarioItem { get; set; }
    }
}
