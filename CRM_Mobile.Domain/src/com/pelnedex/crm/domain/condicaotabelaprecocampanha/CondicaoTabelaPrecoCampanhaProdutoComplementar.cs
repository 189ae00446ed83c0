/*
 * Mapped row linking one product to a campaign price condition by idCondicaoTabelaPrecoCampanha.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.condicaotabelaprecocampanha
{
    /// <summary>
    /// The true argument makes any use of this type from other code a compile error rather than a
    /// warning.
    /// </summary>
    [Obsolete("Não utilizar", true)]
    public class CondicaoTabelaPrecoCampanhaProdutoComplementar
    {
        [Column("IDCONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR")]
        public long idCondicaoTabelaPrecoCampanhaProdutoComplementar { get; set; }
        [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long idCondicaoTabelaPrecoCampanha { get; set; }
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("PRODUTO")]
        public string produto { get; set; }
    }
}
