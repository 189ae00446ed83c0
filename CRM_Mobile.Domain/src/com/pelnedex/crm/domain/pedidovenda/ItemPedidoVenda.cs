/*
 * Maps one item row to properties through sqlite-net Column attributes. The row holds ids and
 * names for product, product class, price-table item and three unit-of-measure pairs, plus
 * quantity, price, discount, campaign, surcharge, cost and delivery-date values. The class has no
 * logic, so any agreement among its amounts is left to the code that fills it. Nullable properties
 * can take NULL from their columns.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using System;
    using SQLite;
    #region Propriedades

    public class ItemPedidoVenda
    {
        /// <summary>
        /// Set to -1 rather than 0 on construction with new; a query that selects IDITEMPEDIDOVENDA
        /// overwrites it with the stored value.
        /// </summary>
        [Column("IDITEMPEDIDOVENDA")]
        public long idItemPedidoVenda { get; set; } = -1;

        /// <summary>
        /// Links the item to its parent through IDPEDIDOVENDA, the same column name
        /// PedidoVenda.idPedidoVenda binds to.
        /// </summary>
        [Column("IDPEDIDOVENDA")]
        public long idPedidoVenda { get; set; }

        [Column("IDPRODUTO")]
        public long idProduto { get; set; }

        [Column("PRODUTO")]
        public string produto { get; set; }

        [Column("IDPRODUTOSUPERIOR")]
        public long idProdutoSuperior { get; set; }

        [Column("IDCLASSEDEPRODUTO")]
        public long idClasseDeProduto { get; set; }

        [Column("CLASSEDEPRODUTO")]
        public string classeDeProduto { get; set; }

        [Column("IDITEMTABELADEPRECO")]
        public long idItemTabelaDePreco { get; set; }

        [Column("VALORUNITARIO")]
        public decimal valorUnitario { get; set; }

        [Column("DOSE")]
        public decimal dose { get; set; }

        [Column("AREAPEDIDO")]
        public decimal areaPedido { get; set; }

        [Column("NUMEROAPLICACAO")]
        public decimal numeroAplicacao { get; set; }

        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }

        [Column("TOTALSEMDESCONTO")]
        public decimal totalSemDesconto { get; set; }

        [Column("VALORDESCONTO")]
        public decimal valorDesconto { get; set; }

        [Column("PERCENTUALDESCONTO")]
        public decimal percentualDesconto { get; set; }

        /// <summary>
        /// Holds whatever value it is given. Nothing here ties it to totalSemDesconto,
        /// valorDesconto, percentualDesconto or ValorAcrescimo, so code that changes one of these
        /// must update the others itself.
        /// </summary>
        [Column("VALORTOTAL")]
        public decimal valorTotal { get; set; }

        [Column("MARGEM")]
        public decimal margem { get; set; }

        [Column("COMISSAO")]
        public decimal comissao { get; set; }

        [Column("IDUNIDADEMEDIDAAREA")]
        public long idUnidadeMedidaArea { get; set; }

        [Column("UNIDADEMEDIDAAREA")]
        public string unidadeMedidaArea { get; set; }

        [Column("IDUNIDADEMEDIDAVENDA")]
        public long idUnidadeMedidaVenda { get; set; }

        [Column("UNIDADEMEDIDAVENDA")]
        public string unidadeMedidaVenda { get; set; }

        /// <summary>
        /// This is a third unit-of-measure id and text pair, besides the area and venda pairs
        /// above. Each id sits beside its own text column, and the class does not keep the two in
        /// step.
        /// </summary>
        [Column("IDUNIDADEMEDIDA")]
        public long idUnidadeMedida { get; set; }

        [Column("UNIDADEMEDIDA")]
        public string unidadeMedida { get; set; }

        /// <summary>
        /// Nullable, unlike the campanha decimal below, so a NULL column reads as null rather than
        /// as a number. Callers must handle null before doing arithmetic with it.
        /// </summary>
        [Column("VALORDESCONTOCAMPANHA")]
        public decimal? valorDescontoCampanha { get; set; }

        [Column("PERCENTUALDESCONTOCAMPANHA")]
        public decimal? percentualDescontoCampanha { get; set; }

        [Column("CAMPANHA")]
        public decimal campanha { get; set; }

        [Column("VALORUNITARIOPRODUTO")]
        public decimal valorUnitarioProduto { get; set; }

        [Column("VALORDESCONTOCAMPANHACOMPLEMENTAR")]
        public decimal? valorDescontoCampanhaComplementar { get; set; }

        [Column("PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR")]
        public decimal? percentualDescontoCampanhaComplementar { get; set; }

        /// <summary>
        /// CUSTOUNITARIO and CUSTOUNITARIOBASE are separate nullable columns. Each is read and
        /// written on its own, with no link between them.
        /// </summary>
        [Column("CUSTOUNITARIO")]
        public decimal? CustoUnitario { get; set; }

        [Column("VALORACRESCIMO")]
        public decimal? ValorAcrescimo { get; set; }

        [Column("PERCENTUALACRESCIMO")]
        public decimal? PercentualAcrescimo { get; set; }

        [Column("DATAENTREGAITEM")]
        public DateTime? DataEntregaItem { get; set; }

        [Column("CUSTOUNITARIOBASE")]
        public decimal? CustoUnitarioBase { get; set; }

        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }

        [Column("IDCAMPANHAREGRADESCONTO")]
        public long? IDCampanhaRegraDesconto { get; set; }

        [Column("QUANTIDADEEXCEDENTE")]
        public decimal? QuantidadeExcedente { get; set; }
    }
    #endregion
}
