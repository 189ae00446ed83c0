using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMNOTAFISCAL")]
    public class PVPedidoItemNotaFiscal : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMNOTAFISCAL")]
        public long IDPVPedidoItemNotaFiscal { get; set; }
    }
}
