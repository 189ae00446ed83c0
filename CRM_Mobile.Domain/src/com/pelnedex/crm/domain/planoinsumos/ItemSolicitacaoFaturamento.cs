/*
 * Holds one item of a SolicitacaoFaturamento as a SQLite-mapped record, tied to a plan item by
 * IDPlanoDeInsumoParceiro and IDItemPlanoDeInsumoParceiro. It carries planned and pending
 * quantities and values, optional requested and attended amounts, a status, and export details. It
 * holds no logic of its own.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.planoinsumos
{
    public class ItemSolicitacaoFaturamento
    {
        /// <summary>
        /// Starts at -1, like the ID of ItemPlanoDeInsumoParceiro, until a value is assigned.
        /// </summary>
        [Column("IDITEMSOLICITACAOFATURAMENTO")]
        public long IDItemSolicitacaoFaturamento { get; set; } = -1;

        [Column("IDSOLICITACAOFATURAMENTO")]
        public long IDSolicitacaoFaturamento { get; set; }

        [Column("IDPLANODEINSUMOPARCEIRO")]
        public long IDPlanoDeInsumoParceiro { get; set; }

        [Column("IDITEMPLANODEINSUMOPARCEIRO")]
        public long IDItemPlanoDeInsumoParceiro { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        /// <summary>
        /// Plan and pending amounts are non-nullable and read 0 when unset, while the requested and
        /// attended amounts below are nullable and read null.
        /// </summary>
        [Column("VALORUNITARIOLIQUIDO")]
        public decimal ValorUnitarioLiquido { get; set; }

        [Column("QUANTIDADEPLANO")]
        public decimal QuantidadePlano { get; set; }

        [Column("VALORPLANO")]
        public decimal ValorPlano { get; set; }

        [Column("QUANTIDADEPENDENTE")]
        public decimal QuantidadePendente { get; set; }

        [Column("VALORPENDENTE")]
        public decimal ValorPendente { get; set; }

        [Column("QUANTIDADESOLICITADA")]
        public decimal? QuantidadeSolicitada { get; set; }

        [Column("VALORSOLICITADO")]
        public decimal? ValorSolicitado { get; set; }

        [Column("QUANTIDADEATENDIDA")]
        public decimal? QuantidadeAtendida { get; set; }

        [Column("VALORATENDIDO")]
        public decimal? ValorAtendido { get; set; }

        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [Column("SITUACAOCODIGO")]
        public decimal? SituacaoCodigo { get; set; }

        [Column("MENSAGEMEXPORTACAO")]
        public string MensagemExportacao { get; set; }

        [Column("DATAHORAEXPORTACAO")]
        public DateTime? DataHoraExportacao { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }

        public bool alterado { get; set; }

        /// <summary>
        /// Selecionado, like novo, excluido and alterado, has no Column attribute; nothing in this
        /// class reads it.
        /// </summary>
        public Boolean Selecionado { get; set; }

    }
}
