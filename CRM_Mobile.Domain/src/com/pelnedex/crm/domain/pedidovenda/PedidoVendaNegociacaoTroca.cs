/*
 * Maps a troca negotiation row attached to a PedidoVenda. It holds cultura, a delivery window,
 * fixed, net and VALORORIGINAL values, quantity, valorPtax and commodity values, pre-fixed amounts
 * in reais and dollars, and delivery place and silo. ImpostoTrocaDoPedido and
 * RelatorioPedidoVendaCliente carry the same IDPEDIDOVENDANEGOCIACAOTROCA column.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;

    using SQLite;

    #region Propriedades

    public class PedidoVendaNegociacaoTroca
    {
        [Column("IDCONDICAOTABELAPRECOTROCA")]
        public long? idCondicaoTabelaPrecoTroca { get; set; }

        /// <summary>
        /// Starts at -1 on construction; a query that selects IDPEDIDOVENDANEGOCIACAOTROCA
        /// overwrites it.
        /// </summary>
        [Column("IDPEDIDOVENDANEGOCIACAOTROCA")]
        public long idPedidoVendaNegociacaoTroca { get; set; } = -1;

        /// <summary>
        /// Defaults to 1, not 0, on construction; a query that selects IDCULTURA overwrites it.
        /// </summary>
        [Column("IDCULTURA")]
        public long idCultura { get; set; } = 1;

        [Column("IDPEDIDOVENDA")]
        public long idPedidoVenda { get; set; }

        [Column("CULTURA")]
        public string cultura { get; set; }

        /// <summary>
        /// The start date is non-nullable and always holds a DateTime, while dataFimEntrega may be
        /// null.
        /// </summary>
        [Column("DATAINICIOENTREGA")]
        public DateTime dataInicioEntrega { get; set; }

        [Column("DATAFIMENTREGA")]
        public DateTime? dataFimEntrega { get; set; }

        [Column("VALORFIXADO")]
        public decimal? valorFixado { get; set; }

        [Column("VALORLIQUIDO")]
        public decimal? valorLiquido { get; set; }

        [Column("QUANTIDADEENTREGAR")]
        public decimal quantidadeEntregar { get; set; }

        [Column("VALORPTAX")]
        public decimal valorPtax { get; set; }

        [Column("VALORCOMMODITY")]
        public decimal valorCommodity { get; set; }

        [Column("PREFIXADOREAIS")]
        public decimal preFixadoReais { get; set; }

        [Column("PREFIXADODOLLAR")]
        public decimal preFixadoDollar { get; set; }

        [Column("IDLOCALENTREGA")]
        public long? idLocalEntrega { get; set; }

        [Column("IDSILO")]
        public long? IDSilo { get; set; }

        [Column("SILO_LOCAL")]
        public string siloLocal { get; set; }

        [Column("VALORORIGINAL")]
        public decimal? valorOriginal { get; set; }

    }
    #endregion
}
