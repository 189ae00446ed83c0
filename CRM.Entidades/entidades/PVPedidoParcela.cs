using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOPARCELA")]
    public class PVPedidoParcela : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOPARCELA")]
        public long IDPVPedidoParcela { get; set; }
        [Column("COMPOEVALORENTRADA")]
        public decimal CompoeValorEntrada { get; set; }
        [NotMapped]
        public object CompoeValorEntradaSeletor { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long IDPVTipoDocumentoCobranca { get; set; }
        [Column("NUMERO")]
        public int Numero { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public PVPedido PVPedidoEntidade { get; set; }
        [NotMapped]
        public PVTipoDocumentoCobranca PVTipoDocumentoCobrancaEntidade { get; set; }
        [Column("RECALCULAPARCELA")]
        public bool RecalculaParcela { get; set; }
        [Column("SILOENTREGAENTIDADE")]
        public string SiloEntregaEntidade { get; set; }
        [Column("TAXADEJUROS")]
        public decimal? TaxaDeJuros { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VENCIMENTO")]
        public DateTime Vencimento { get; set; }
    }
}
