using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDANEGOCIACAOTROCA")]
    public class PedidoVendaNegociacaoTroca : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDANEGOCIACAOTROCA")]
        public long IDPedidoVendaNegociacaoTroca { get; set; }
        [Column("DATAFIMENTREGA")]
        public DateTime? DataFimEntrega { get; set; }
        [Column("DATAINICIOENTREGA")]
        public DateTime? DataInicioEntrega { get; set; }
        [Column("IDCONDICAOTABELAPRECOTROCA")]
        public long? IDCondicaoTabelaPrecoTroca { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDSILO")]
        public long? IDSilo { get; set; }
        [Column("PERCENTUALFACS")]
        public decimal? PercentualFACS { get; set; }
        [Column("PERCENTUALFETHAB")]
        public decimal? PercentualFETHAB { get; set; }
        [Column("PERCENTUALFUNRURAL")]
        public decimal? PercentualFUNRURAL { get; set; }
        [Column("PERCENTUALSENAR")]
        public decimal? PercentualSENAR { get; set; }
        [Column("PREFIXADODOLLAR")]
        public decimal? Prefixadodollar { get; set; }
        [Column("PREFIXADOREAIS")]
        public decimal? Prefixadoreais { get; set; }
        [Column("QUANTIDADEENTREGAR")]
        public decimal? Quantidadeentregar { get; set; }
        [Column("VALORCOMMODITY")]
        public decimal? ValorCommodity { get; set; }
        [Column("VALORFIXADO")]
        public decimal? ValorFixado { get; set; }
        [Column("VALORLIQUIDO", TypeName = "NUMERIC")]
        public decimal ValorLiquido { get; set; }
        [Column("VALORUNITARIOFACS")]
        public decimal? ValorUnitarioFACS { get; set; }
        [Column("VALORUNITARIOFETHAB")]
        public decimal? ValorUnitarioFETHAB { get; set; }
        [Column("VALORUNITARIOFUNRURAL")]
        public decimal? ValorUnitarioFUNRURAL { get; set; }
        [Column("VALORUNITARIOSENAR")]
        public decimal? ValorUnitarioSENAR { get; set; }
        [Column("VALORORIGINAL")]
        public decimal? Valororiginal { get; set; }
        [Column("VALORPTAX")]
        public decimal? Valorptax { get; set; }
    }
}
