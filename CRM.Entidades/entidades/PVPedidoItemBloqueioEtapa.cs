using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMBLOQUEIOETAPA")]
    public class PVPedidoItemBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMBLOQUEIOETAPA")]
        public long IDPVPedidoItemBloqueioEtapa { get; set; }
    }
}
