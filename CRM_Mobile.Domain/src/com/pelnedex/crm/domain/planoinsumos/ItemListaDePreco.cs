/*
 * Holds one price-list row whose properties map to SQLite columns through the Column attribute.
 * The row links a price list, a package and a product to IDEmpresa and IDFilial, with a validity
 * window, a base Valor, and optional percentages plus calculated, net and practiced values. Apart
 * from naming the row by its product, it carries no logic.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.planoinsumos
{
    public class ItemListaDePreco
    {
        [Column("IDITEMLISTADEPRECO")]
        public long IDItemListaDePreco { get; set; }

        [Column("IDLISTADEPRECO")]
        public long IDListaDePreco { get; set; }

        [Column("LISTADEPRECO")]
        public string ListaDePreco { get; set; }

        [Column("IDPACOTEPLANODEINSUMO")]
        public long IDPacotePlanoDeInsumo { get; set; }
        /// <summary>
        /// The blank line below does not detach this attribute, which still maps
        /// PacotePlanoDeInsumo to its column.
        /// </summary>
        [Column("PACOTEPLANODEINSUMO")]

        public string PacotePlanoDeInsumo { get; set; }

        [Column("IDEMPRESA")]
        public long IDEmpresa { get; set; }

        [Column("IDFILIAL")]
        public long IDFilial { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }

        /// <summary>
        /// Nullable so a row can have no end of validity, while DataInicioVigencia always holds a
        /// value, DateTime.MinValue when never set.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("ATIVO")]
        public bool Ativo { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }

        [Column("TIPOREGISTRO")]
        public bool TipoRegistro { get; set; }

        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }

        [Column("PERCENTUALPONTUALIDADE")]
        public decimal? PercentualPontualidade { get; set; }

        [Column("PERCENTUALPACOTE")]
        public decimal? PercentualPacote { get; set; }

        [Column("PERCENTUALBONUS")]
        public decimal? PercentualBonus { get; set; }

        [Column("DATAPAGAMENTOBONUS")]
        public DateTime? DataPagamentoBonus { get; set; }

        [Column("IDFILIALPREVISAOFATURAMENTO")]
        public long? IDFilialPrevisaoFaturamento { get; set; }

        [Column("FILIALPREVISAOFATURAMENTO")]
        public string FilialPrevisaoFaturamento { get; set; }

        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("VALORUNITARIOCALCULADO")]
        public decimal? ValorUnitarioCalculado { get; set; }

        [Column("VALORTOTALCALCULADO")]
        public decimal? ValorTotalCalculado { get; set; }

        [Column("VALORUNITARIOLIQUIDO")]
        public decimal? ValorUnitarioLiquido { get; set; }

        [Column("VALORTOTALLIQUIDO")]
        public decimal? ValorTotalLiquido { get; set; }
        
        [Column("VALORUNITARIOPRATICADO")]
        public decimal? ValorUnitarioPraticado { get; set; }
        
        [Column("IDREGRAUTILIZADA")]
        public String IDRegraUtilizada { get; set; }


        /// <summary>
        /// Explicit parameterless constructor, which SQLite row mapping needs in order to create
        /// instances when reading rows.
        /// </summary>
        public ItemListaDePreco()
        {

        }


        /// <summary>
        /// Returns Produto as is, so an item whose product name was never set yields null as its
        /// text.
        /// </summary>
        public override string ToString()
        {
            return this.Produto;
        }
    }
}
