using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMENTREGADETALHADA")]
    public class PVPedidoItemEntregaDetalhada : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMENTREGADETALHADA")]
        public long IDPVPedidoItemEntregaDetalhada { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
    }
}
