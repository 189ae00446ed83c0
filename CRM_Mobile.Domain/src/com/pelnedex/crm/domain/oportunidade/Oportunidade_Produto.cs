using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Product offered on an opportunity, with quantity and price.
    /// </summary>
    public class Oportunidade_Produto
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_PRODUTO")]
        public long IDOportunidade_Produto { get; set; }

        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("CODIGO")]
        public string Codigo { get; set; }

        [Column("PRODUTO")]
        public string NomeProduto { get; set; }

        [Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }

        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("SIGLA")]
        public string Sigla { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [Ignore]
        public decimal? QuantidadeDisponivel { get; set; }

        [Ignore]
        public bool GerarPedido { get; set; }

        /// <summary>
        /// Quantity times unit value; null when either is missing.
        /// </summary>
        [Ignore]
        public decimal? Total { get { return Quantidade * Valor; } }

        /// <summary>
        /// Competitors' offers for this product of the opportunity.
        /// </summary>
        [Ignore]
        public System.Collections.Generic.List<Oportunidade_Concorrente> Concorrentes { get; set; }
    }
}
