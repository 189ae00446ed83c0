/*
 * Maps one product, by id and name, to a campaign price-table condition, and it is obsolete as an
 * error, so referencing it fails to compile.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.condicaotabelaprecocampanha
{
    [Obsolete("Não utilizar", true)]
    public class CondicaoTabelaPrecoCampanhaProduto
    {
        [Column("IDCONDICAOTABELAPRECOCAMPANHA")]
        public long idCondicaoTabelaPrecoCampanha { get; set; }
        /// <summary>
        /// The id starts at -1.
        /// </summary>
        [Column("IDCONDICAOTABELAPRECOCAMPANHAPRODUTO")]
        public long idCondicaoTabelaPrecoCampanhaProduto { get; set; } = -1;
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("PRODUTO")]
        public string produto { get; set; }

    }
}
