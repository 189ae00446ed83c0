using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOSUBSTITUICAOITEM")]
    public class PVPedidoSubstituicaoItem : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOSUBSTITUICAOITEM")]
        public long IDPVPedidoSubstituicaoItem { get; set; }
    }
}
