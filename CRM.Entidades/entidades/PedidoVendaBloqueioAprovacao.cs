using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDABLOQUEIOAPROVACAO")]
    public class PedidoVendaBloqueioAprovacao : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDABLOQUEIOAPROVACAO")]
        public long IDPedidoVendaBloqueioAprovacao { get; set; }
    }
}
