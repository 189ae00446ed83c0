using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMENTREGADETALHADAHISTORICO")]
    public class PVPedidoItemEntregaDetalhadaHistorico : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMENTREGADETALHADAHISTORICO")]
        public long IDPVPedidoItemEntregaDetalhadaHistorico { get; set; }
        [Column("DATAMOVIMENTO")]
        public DateTime? DataMovimento { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
    }
}
