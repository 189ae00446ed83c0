using System;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.tabelapreco;

namespace com.pelnedex.crm.domain.itemtabelapreco
{
    /// <summary>
    /// Price list entry joined with its payment terms, so the same product shows up once for each
    /// payment condition.
    /// </summary>
    public class ItemTabelaPreco
    {
        [SQLite.Column("IDITEMTABELADEPRECO")]
        public long IDItemTabelaDePreco { get; set; }

        [SQLite.Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }

        /// <summary>
        /// The code is stored as a decimal, so it must be formatted before being shown as an
        /// integer code.
        /// </summary>
        [SQLite.Column("CODIGO")]
        public decimal codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("PRECO")]
        public decimal preco { get; set; }

        [SQLite.Column("PRECOCOOPERADO")]
        public decimal precoCooperado { get; set; }

        /// <summary>
        /// Minimum and maximum bound the price the seller may set; this class does not check them.
        /// </summary>
        [SQLite.Column("PRECOMINIMO")]
        public decimal precoMinimo { get; set; }

        [SQLite.Column("PRECOMAXIMO")]
        public decimal precoMaximo { get; set; }

        /// <summary>
        /// A null maximum discount means none is set, which differs from a limit of zero.
        /// </summary>
        [SQLite.Column("DESCONTOMAXIMO")]
        public Nullable<decimal> descontoMaximo { get; set; }

        [SQLite.Column("VIGENTE")]
        public bool vigente { get; set; }

        [SQLite.Column("PERCENTUALPREMIACAO")]
        public Nullable<decimal> percentualPremiacao { get; set; }

        [SQLite.Column("VALORPREMIACAO")]
        public Nullable<decimal> valorPremiacao { get; set; }

        [SQLite.Column("QUANTITENSTAB")]
        public decimal quantidadeItens { get; set; }

        /// <summary>
        /// Stock has no column mapping, so it is filled from a separate query and stays null until
        /// then.
        /// </summary>
        public Nullable<decimal> quantidadeEstoque { get; set; }

        [SQLite.Column("DIASDEVENCIMENTO")]
        public decimal diasDeVencimento { get; set; }

        [SQLite.Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoDePagamento { get; set; }

        [SQLite.Column("DESCRICAOCONDICAODEPAGAMENTO")]
        public string descricaoCondicaoDePagamento { get; set; }

        /// <summary>
        /// Only links the entry to an order line chosen in multi-select; it is not stored with the
        /// price.
        /// </summary>
        public long idItemPedidoMultiSelecao { get; set; }

        [SQLite.Column("FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO")]
        public bool financiamentoObrigatorioCondicaoDePagamento { get; set; }

        [SQLite.Column("IDPRODUTO")]
        public long idProduto { get; set; }

        [SQLite.Column("FRETEPORTONELADA")]
        public decimal FretePorTonelada { get; set; }

        [SQLite.Column("VENCIMENTO")]
        public DateTime? Vencimento { get; set; }

        [SQLite.Column("CUSTOUNITARIO")]
        public decimal CustoUnitario { get; set; }

        /// <summary>
        /// Set on a table whose price comes from a rule already worked out for the order (it is
        /// not offered for choice), and the financial rate the table adds over the price; the
        /// order screen offers the tables that add the least first.
        /// </summary>
        [SQLite.Column("REGRAAPURADA")]
        public bool regraApurada { get; set; }

        [SQLite.Column("ADDTAXAFINANCEIRA")]
        public decimal addTaxaFinanceira { get; set; }

        /// <summary>
        /// The entry's id under the name the pricing code uses.
        /// </summary>
        [SQLite.Ignore]
        public long idItemTabelaDePreco { get { return IDItemTabelaDePreco; } set { IDItemTabelaDePreco = value; } }

        /// <summary>
        /// Discount the table allows on this entry, as a factor (DESCONTOMAXIMO 10 gives 0.1).
        /// </summary>
        [SQLite.Column("PERCENTUALDESCONTO")]
        public Nullable<decimal> percentualDesconto { get; set; }

        /// <summary>
        /// Payment term of the row, with its financial calculation bound to this entry's price.
        /// </summary>
        [SQLite.Ignore]
        public CondicaoDePagamento condicaoDePagamento { get; set; }

        [SQLite.Ignore]
        public TabelaDePreco tabelaDePreco { get; set; }

        [SQLite.Ignore]
        public Produto produto { get; set; }

        public Produto getProduto()
        {
            return produto;
        }

        public override string ToString()
        {
            return descricao;
        }
    }
}
