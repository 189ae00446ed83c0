/*
 * Mapped row holding, per cultura, fixed values, a percentage range and an optional quotation for
 * one price condition. ToString shows the cultura text.
 */
using SQLite;

namespace com.pelnedex.crm.domain.condicaotabelaprecotroca
{
    public class CondicaoTabelaPrecoTroca
    {
        /// <summary>
        /// Both keys start at -1, so a freshly built instance can be told apart from one whose keys
        /// were set to 0 or above.
        /// </summary>
        [Column("IDCONDICAOTABELAPRECOTROCA")]
        public long idCondicaoTabelaPrecoTroca { get; set; } = -1;
        /// <summary>
        /// Uses the same column name as the key of CondicaoTabelaPreco.
        /// </summary>
        [Column("IDCONDICAOTABELAPRECO")]
        public long idCondicaoTabelaPreco { get; set; } = -1;
        [Column("IDCULTURA")]
        public long idCultura { get; set; }        
        [Column("CULTURA")]
        public string cultura { get; set; }        
        /// <summary>
        /// preFixado is non-nullable while the dollar and fixation values below are nullable, so a
        /// missing value reads as 0 here but as null there.
        /// </summary>
        [Column("PREFIXADO")]
        public decimal preFixado { get; set; }        
        [Column("VALORFIXAXAOREAIS")]
        public decimal? valorFixaxaoReais { get; set; }        
        [Column("PREFIXADODOLLAR")]
        public decimal? preFixadoDollar { get; set; }        
        [Column("VALORFIXAXAODOLAR")]
        public decimal? valorFixaxaoDolar { get; set; }
        [Column("PERCENTUALINICIAL")]
        public decimal percentualInicial { get; set; }        
        [Column("PERCENTUALFINAL")]
        public decimal percentualFinal { get; set; }        
        [Column("COTACAOPTAX")]
        public decimal? cotacaoPTAX { get; set; }        
        /// <summary>
        /// ativo is a decimal, not a bool, so callers must compare it numerically.
        /// </summary>
        [Column("ATIVO")]
        public decimal ativo { get; set; }

        /// <returns>Cultura</returns>
        public override string ToString()
        {
            // Returns null when cultura was never set.
            return this.cultura;
        }
    }
}
