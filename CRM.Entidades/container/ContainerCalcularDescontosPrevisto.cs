using System.Collections.Generic;

namespace CRM.Entidades.container
{
    /// <summary>
    /// An order item's price worked out from its base (table) price and its discounts and
    /// surcharges: each discount as value and percentage, the net unit price, the totals and the
    /// margins (unit cost against net price).
    /// </summary>
    public class ContainerCalcularDescontosPrevisto
    {
        public decimal PrecoBase { get; set; }
        public decimal PrecoUnitarioLiquidoBase { get; set; }
        public decimal ValorUnitarioSemTabela { get; set; }
        public decimal AcrescimoPercentual { get; set; }
        public decimal? AcrescimoValor { get; set; }
        public decimal? PercentualDescontoComercial { get; set; }
        public decimal? DescontoComercial { get; set; }
        public decimal DescontoIncondicionalPercentual { get; set; }
        public decimal ValorDescontoIncondicional { get; set; }
        public decimal DescontoOfertaPercentual { get; set; }
        public decimal DescontoOfertaValor { get; set; }
        public decimal DescontoPontualidadePercentual { get; set; }
        public decimal DescontoPontualidade { get; set; }
        public decimal? PercentualDescontoCondicionalPontualidade { get; set; }
        public decimal? ropDescontoPontualidadeCondicionallValor { get; set; }
        public decimal DescontoPontualidadeCondicionallValorOferta { get; set; }
        public decimal DescontoPVCampanhaOfertaPorcentagem { get; set; }
        public decimal DescontoPVCampanhaOfertaValor { get; set; }
        public decimal RepasseCampanhaOfertaPercentual { get; set; }
        public decimal RepasseCampanhaOfertaValor { get; set; }
        public bool AbaterRepasseDaMargem { get; set; }
        public decimal TotalDescontosPrevistos { get; set; }
        public decimal ValorTotalBruto { get; set; }
        public decimal ValorTotalLiquido { get; set; }
        public decimal ValorTotalLiquidoSemTabela { get; set; }
        public decimal ValorPorTonelada { get; set; }
        public decimal ValorPorToneladaComCreditos { get; set; }
        public decimal MCM { get; set; }
        public decimal ValorMargemProduto { get; set; }
        public decimal PercentualMargemProduto { get; set; }
        public decimal ValorMargemceutica { get; set; }
        public decimal PercentualMargemceutica { get; set; }
        public decimal ValorMargemNaNegociacao { get; set; }
        public decimal PercentualMargemNaNegociacao { get; set; }
        public decimal ValorMargemCustoNaoAtendido { get; set; }
        public decimal ValorDiferencaPrecoFinalNaoAtendidoPol { get; set; }
        /// <summary>Freight cost per unit when the price carries it (null otherwise).</summary>
        public decimal? CustoFrete { get; set; }
        /// <summary>Products and services cost per unit when the price carries it (null otherwise).</summary>
        public decimal? ProdutoeServicos { get; set; }
        public List<ContainerInstrucaoNotaRemessa> InstrucaoNotaRemessa { get; set; } = new List<ContainerInstrucaoNotaRemessa>();
    }

    /// <summary>
    /// A component of the consignment note (NRE) instructions of an item: its value type, value
    /// and percentage, and the objects issuing and originating it.
    /// </summary>
    public class ContainerInstrucaoNotaRemessa
    {
        public long? IDPVPedidoItemValorTipo { get; set; }
        public decimal? ComponentePercentual { get; set; }
        public decimal? ComponenteValor { get; set; }
        public long? ID_ObjetoEmite { get; set; }
        public long? ID_ObjetoOrigem { get; set; }
    }

    /// <summary>
    /// The order-configurator limits that apply to an item (the highest-priority match): the
    /// largest commercial discount, the discount scale, the punctuality discount factor and the
    /// unit cost of bonus items. Empty values mean no limit configured.
    /// </summary>
    public class ContainerBuscaConfiguradorPorPrioridade1Retorno
    {
        public decimal? PercentualDescontoMaximoComercial { get; set; }
        public List<decimal> EscalasDesconto { get; set; } = new List<decimal>();
        public decimal? FatorDescontoPontualidade { get; set; }
        public decimal? CustoUnitario { get; set; }
    }

    /// <summary>
    /// Discount values of an item worked out from its unit price, and its total with taxes.
    /// </summary>
    public class ValorDescontoCalculado
    {
        public decimal DescontoComercialCalculo { get; set; }
        public decimal DescontoIncondicionalCalculo { get; set; }
        public decimal ValorAcrescimoPercentual { get; set; }
        public decimal DescontoPVCampanhaOfertaCalculado { get; set; }
        public decimal ValorTotalItemImposto12 { get; set; }
    }
}
