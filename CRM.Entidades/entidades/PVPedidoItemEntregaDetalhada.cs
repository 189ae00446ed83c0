using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMENTREGADETALHADA")]
    public class PVPedidoItemEntregaDetalhada : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMENTREGADETALHADA")]
        public long IDPVPedidoItemEntregaDetalhada { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
    }
}
