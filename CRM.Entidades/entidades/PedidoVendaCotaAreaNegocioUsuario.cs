using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAAREANEGOCIOUSUARIO")]
    public class PedidoVendaCotaAreaNegocioUsuario : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO")]
        public long IDPedidoVendaCotaAreaNegocioUsuario { get; set; }
    }
}
