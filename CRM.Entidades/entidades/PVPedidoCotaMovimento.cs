using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOCOTAMOVIMENTO")]
    public class PVPedidoCotaMovimento : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOCOTAMOVIMENTO")]
        public long IDPVPedidoCotaMovimento { get; set; }
    }
}
