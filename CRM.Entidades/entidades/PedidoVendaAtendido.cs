using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDAATENDIDO")]
    public class PedidoVendaAtendido : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDAATENDIDO")]
        public long IDPedidoVendaAtendido { get; set; }
        [Column("APROVADO")]
        public bool? Aprovado { get; set; }
        [Column("ATENDIDO")]
        public bool? Atendido { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("CANCELADO")]
        public bool? Cancelado { get; set; }
        [Column("CHAVEPEDIDOERP")]
        public string Chavepedidoerp { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }
        [Column("FRETECIF")]
        public bool? Fretecif { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDFILIALENTREGA")]
        public long? IDFilialEntrega { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long? IDLocalFaturamento { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }
        [Column("NUMERONOTAFISCAL")]
        public string NumeroNotaFiscal { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("OBSERVACAOAPROVADOR")]
        public string Observacaoaprovador { get; set; }
        [Column("PARCIALMENTEATENDIDO")]
        public bool? Parcialmenteatendido { get; set; }
        [Column("VALORTOTAL")]
        public decimal? ValorTotal { get; set; }
        [Column("VENCIMENTONOFATURAMENTO")]
        public bool? Vencimentonofaturamento { get; set; }
    }
}
