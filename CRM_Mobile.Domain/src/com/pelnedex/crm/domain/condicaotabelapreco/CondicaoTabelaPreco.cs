/*
 * Holds one row binding a payment condition to a price table, with an optional freight table, a
 * validity window, flags, and the price table items that callers attach. Each Column attribute
 * gives the stored column name, so renaming a property leaves storage unchanged.
 */
using System;
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.itemtabelapreco;

namespace com.pelnedex.crm.domain.condicaotabelapreco
{
    public class CondicaoTabelaPreco
    {
        [Column("IDCONDICAOTABELAPRECO")]
        public long idCondicaoTabelaPreco { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoDePagamento { get; set; }
        [Column("CONDICAODEPAGAMENTO")]
        public string condicaoDePagamento { get; set; }
        [Column("IDTABELADEPRECO")]
        public long idTabelaDePreco { get; set; }
        [Column("TABELADEPRECO")]
        public string tabelaDePreco { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? idTabelaPrecoFrete { get; set; }
        [Column("TABELAPRECOFRETE")]
        public string tabelaPrecoFrete { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime dataInicioVigencia { get; set; }
        /// <summary>
        /// The end date is nullable, and vigente is a separately stored flag; nothing here derives
        /// one from the other.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }
        [Column("TROCA")]
        public bool troca { get; set; }
        [Column("EXIBIRVALORPRODUTO")]
        public bool exibirValorProduto { get; set; }
        [Column("VIGENTE")]
        public bool vigente { get; set; }

        /// <summary>
        /// Has no Column attribute and no initializer, so the list stays null until a caller
        /// assigns it.
        /// </summary>
        public List<ItemTabelaPreco> itemTabelaPreco { get; set; }
    }
}
