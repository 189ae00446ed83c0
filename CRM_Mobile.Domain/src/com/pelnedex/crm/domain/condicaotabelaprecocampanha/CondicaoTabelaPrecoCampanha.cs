/*
 * Maps a campaign condition for a price table: mix description, product and minimum quantities,
 * mix discount with an optional complement, and an optional punctuality date. It is marked
 * Obsolete with error set to true, so any use of the type fails to compile.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.condicaotabelaprecocampanha
{
    [Obsolete("Não utilizar", true)]
    public class CondicaoTabelaPrecoCampanha
    {
        [Column("IDCONDICAOTABELAPRECO")]
        public long idCondicaoTabelaPreco { get; set; }
        /// <summary>
        /// Starts at -1 for objects built in code.
        /// </summary>
        [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long idCondicaoTabelaPrecoCampanha { get; set; } = -1;
        [Column("DESCRICAOMIX")]
        public string descricaoMix { get; set; }
        [Column("QUANTIDADEPRODUTO")]
        public decimal quantidadeProduto { get; set; }
        [Column("QUANTIDADEMINIMA")]
        public decimal quantidadeMinima { get; set; }
        [Column("DESCONTOMIX")]
        public decimal descontoMix { get; set; }
        [Column("DESCONTOMIXCOMPLEMENTAR")]
        public decimal? descontoMixComplementar { get; set; }
        [Column("PONTUALIDADE")]
        public DateTime? pontualidade { get; set; }

    }
}
