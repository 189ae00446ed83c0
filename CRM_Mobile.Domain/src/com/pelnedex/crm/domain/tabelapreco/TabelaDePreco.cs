/*
 * Maps a price-table row through sqlite-net that carries both table-level columns and the columns
 * of a single price-table item (IDITEMTABELADEPRECO, IDPRODUTO, PRECO and limits). One instance
 * therefore describes a table together with one of its products. Further properties without Column
 * attributes hold antecipation, postergation and term-price values. ToString shows the table
 * description.
 */
namespace com.pelnedex.crm.domain.tabelapreco
{
    using SQLite;
    using System;
    using System.Collections.Generic;

    public class TabelaDePreco
    {
        [Column("IDTABELADEPRECO"), PrimaryKey]
        public long IDTabelaDePreco { get; set; }

        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Not nullable, unlike DataFimVigencia, so a table always has a start of validity while
        /// its end may be open.
        /// </summary>
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("DATALIMITEANTECIPACAO")]
        public DateTime? DataLimiteAntecipacao { get; set; }

        [Column("DOLAR")]
        public Boolean Dolar { get; set; }

        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }

        /// <summary>
        /// With no Column attribute, sqlite-net maps Filial and UnidadeFederativa by property name,
        /// next to their nullable id columns.
        /// </summary>
        public String Filial { get; set; }

        [Column("IDUNIDADEFEDERATIVA")]
        public long? IDUnidadeFederativa { get; set; }

        public String UnidadeFederativa { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }

        /// <summary>
        /// This and the following columns describe one item of the table, so a query that joins the
        /// table with its items yields one instance per item.
        /// </summary>
        [Column("IDITEMTABELADEPRECO")]
        public long idItemTabelaPreco { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("PRECO")]
        public decimal preco { get; set; }

        [Column("PRECOCOOPERADO")]
        public decimal? precoCooperado { get; set; }

        [Column("DESCONTOMAXIMO")]
        public decimal? descontoMaximo { get; set; }

        [Column("PRECOMAXIMO")]
        public decimal? precoMaximo { get; set; }

        [Column("PRECOMINIMO")]
        public decimal? precoMinimo { get; set; }

        [Column("PRODUTO_DESCRICAO")]
        public string produto_descricao { get; set; }

        [Column("PRODUTO_SUPERIOR_DESCRICAO")]
        public string produto_superior_descricao { get; set; }

        [Column("IDVENDEDOR")]
        public long? idVendedor { get; set; }

        [Column("DISPONIBILIDADE")]
        public Boolean produtoDisponivel { get; set; }

        [Column("VIGENTE")]
        public Boolean vigente { get; set; }

        [Column("IDTABELACOMISSAO")]
        public long idTabelaComissao { get; set; }

        [Column("CUSTOUNITARIO")]
        public decimal custo { get; set; }

        /// <summary>
        /// These unattributed properties are mapped by their own names. percentualantecipacao and
        /// percentualpostergacao sit beside the antecipation discount, postergation increase and
        /// compound-calculation values.
        /// </summary>
        public decimal? custounitario { get; set; }

        public decimal? percentualantecipacao { get; set; }

        public decimal? percentualpostergacao { get; set; }

        public DateTime? data_base { get; set; }

        public decimal? descontodeantecipacao { get; set; }

        public decimal? acrescimodepostergacao { get; set; }

        public decimal? calculocompostoantecipacao { get; set; }

        public decimal? calculocompostopostergacao { get; set; }

        public List<itemtabelapreco.ItemTabelaPreco> listItemTabelaPreco { get; set; }

        public decimal? precoPrazo0 { get; set; }

        public decimal? precoPrazo1 { get; set; }

        public decimal? precoPrazo2 { get; set; }

        public decimal? precoPrazo3 { get; set; }

        public decimal? precoPrazo4 { get; set; }

        public DateTime? ValidoAte { get; set; }

        /// <summary>
        /// Average receiving term (days) the table's prices are set for: the mean due-day count of
        /// the installments of the payment terms linked to the table. Filled by the query that
        /// lists the active tables.
        /// </summary>
        [Column("PMR")]
        public decimal PMR { get; set; }

        public override string ToString()
        {
            // Returns Descricao as stored, which is null when the column is null.
            return this.Descricao;
        }

    }
}
