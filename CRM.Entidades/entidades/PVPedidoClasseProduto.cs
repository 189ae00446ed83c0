using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOCLASSEPRODUTO")]
    public class PVPedidoClasseProduto : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOCLASSEPRODUTO")]
        public long IDPVPedidoClasseProduto { get; set; }
    }
}
