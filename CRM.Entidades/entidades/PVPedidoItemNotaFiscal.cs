using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEMNOTAFISCAL")]
    public class PVPedidoItemNotaFiscal : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEMNOTAFISCAL")]
        public long IDPVPedidoItemNotaFiscal { get; set; }
        [Column("DATAMOVIMENTO")]
        public DateTime? DataMovimento { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
        [Column("NUMERONOTAFISCAL")]
        public string NumeroNotaFiscal { get; set; }
        [Column("QUANTIDADE", TypeName = "NUMERIC")]
        public decimal? Quantidade { get; set; }
        [Column("VALORUNITARIO")]
        public decimal? ValorUnitario { get; set; }
    }
}
