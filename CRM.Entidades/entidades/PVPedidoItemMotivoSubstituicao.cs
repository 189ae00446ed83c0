using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMMOTIVOSUBSTITUICAO")]
    public class PVPedidoItemMotivoSubstituicao : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMMOTIVOSUBSTITUICAO")]
        public long IDPVPedidoItemMotivoSubstituicao { get; set; }
    }
}
