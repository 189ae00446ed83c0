using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOITEM")]
    public class PVPedidoItem : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOITEM")]
        public long IDPVPedidoItem { get; set; }
        [Column("ABATERREPASSEDAMARGEM")]
        public bool AbaterRepasseDaMargem { get; set; }
        [Column("ACRESCIMOPERCENTUAL")]
        public decimal? AcrescimoPercentual { get; set; }
        [Column("ACRESCIMOVALOR")]
        public decimal? AcrescimoValor { get; set; }
        [Column("BONIFICADO")]
        public bool Bonificado { get; set; }
        [Column("CALCULARALTAATUALIZARPRECO")]
        public bool CalcularAltaAtualizarPreco { get; set; }
        [Column("CHASSI")]
        public string Chassi { get; set; }
        [NotMapped]
        public Cidade CidadeDestinoEntidade { get; set; }
        [NotMapped]
        public ClasseDeProduto ClasseProduto { get; set; }
        [NotMapped]
        public string Comissao { get; set; }
        [Column("COMISSAOIDAGENTE")]
        public long? ComissaoIDAgente { get; set; }
        [Column("COMISSAOPERCENTUAL")]
        public decimal? ComissaoPercentual { get; set; }
        [Column("COMISSAOPERCENTUALFATORDESCONTO")]
        public decimal? ComissaoPercentualFatorDesconto { get; set; }
        [Column("COMISSAOVALOR")]
        public decimal? Comissaovalor { get; set; }
        [NotMapped]
        public List<PVCondicaoPagamento> CondicoesPagamentoProduto { get; set; }
        [NotMapped]
        public int Count { get; set; }
        [NotMapped]
        public Cultura CulturaEntidade { get; set; }
        [NotMapped]
        public decimal? CustoUnitario { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public DateTime DataHoraUltimaAlteracao { get; set; }
        [Column("DATAINICIOGARANTIA")]
        public DateTime DataInicioGarantia { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("DESCMEDIO")]
        public decimal? DescMedio { get; set; }
        [Column("DESCONTOCOMERCIALPERCENTUAL")]
        public decimal? DescontoComercialPercentual { get; set; }
        [Column("DESCONTOCOMERCIALVALOR")]
        public decimal? DescontoComercialValor { get; set; }
        [Column("DESCONTOINCONDICIONALPERCENTUAL")]
        public decimal? DescontoIncondicionalPercentual { get; set; }
        [Column("DESCONTOINCONDICIONALVALOR")]
        public decimal? DescontoIncondicionalValor { get; set; }
        [Column("DESCONTOMAXIMOPERCENTUAL")]
        public decimal? DescontoMaximoPercentual { get; set; }
        [Column("DESCONTOOFERTAPERCENTUAL")]
        public decimal? DescontoOfertaPercentual { get; set; }
        [Column("DESCONTOOFERTAVALOR")]
        public decimal DescontoOfertaValor { get; set; }
        [Column("DESCONTOPVCAMPANHAOFERTAPORPERCENTUALVALORBRUTO")]
        public decimal DescontoPVCampanhaOfertaPorPercentualValorBruto { get; set; }
        [Column("DESCONTOPVCAMPANHAOFERTAPORPERCENTUALVALORLIQUIDO")]
        public decimal DescontoPVCampanhaOfertaPorPercentualValorLiquido { get; set; }
        [Column("DESCONTOPVCAMPANHAOFERTAPORTIPOPARCEIROPORCENTAGEM")]
        public decimal? DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem { get; set; }
        [Column("DESCONTOPVCAMPANHAOFERTAPORTIPOPARCEIROVALOR")]
        public decimal? DescontoPVCampanhaOfertaPorTipoParceiroValor { get; set; }
        [Column("DESCONTOPVCAMPANHAOFERTAPORCENTAGEM")]
        public decimal? DescontoPVCampanhaOfertaPorcentagem { get; set; }
        [Column("DESCONTOPVCAMPANHAOFERTAVALOR")]
        public decimal? DescontoPVCampanhaOfertaValor { get; set; }
        [Column("DESCONTOPONTUALIDADECONDICIONALPERCENTUAL")]
        public decimal? DescontoPontualidadeCondicionalPercentual { get; set; }
        [Column("DESCONTOPONTUALIDADECONDICIONALLVALOR")]
        public decimal? DescontoPontualidadeCondicionallValor { get; set; }
        [Column("DESCONTOPONTUALIDADECONDICIONALLVALOROFERTA")]
        public decimal DescontoPontualidadeCondicionallValorOferta { get; set; }
        [Column("DESCONTOPONTUALIDADEPERCENTUAL")]
        public decimal? DescontoPontualidadePercentual { get; set; }
        [Column("DESCONTOPONTUALIDADEVALOR")]
        public decimal DescontoPontualidadeValor { get; set; }
        [Column("DESCONTOPROMOCIONALREFERENCIA")]
        public decimal DescontoPromocionalReferencia { get; set; }
        [Column("DESCONTOPONTUALIDADELVALOR", TypeName = "NUMERIC")]
        public decimal? Descontopontualidadelvalor { get; set; }
        [Column("DESCONTOTOTAL")]
        public decimal? Descontototal { get; set; }
        [Column("DSCPORCENTAGEM")]
        public decimal DscPorcentagem { get; set; }
        [Column("EXCLUIDO")]
        public bool Excluido { get; set; }
        [Column("EXIBIRITEMDESCONTO")]
        public bool ExibirItemDesconto { get; set; }
        [Column("EXIBIRITEMDESCONTOCAMPANHAOFERTA")]
        public bool ExibirItemDescontoCampanhaOferta { get; set; }
        [NotMapped]
        public Filial FilialEntregaEntidade { get; set; }
        [Column("FRETEDISTANCIAKM")]
        public string FreteDistanciaKm { get; set; }
        [Column("FRETEMODALIDADECOBRANCA")]
        public PVFreteModalidade FreteModalidadeCobranca { get; set; }
        [Column("FRETETIPO")]
        public PVFreteTipo? FreteTipo { get; set; }
        [Column("FRETEVALOR")]
        public decimal? FreteValor { get; set; }
        [Column("FRETEVALORPORUNIDADENEGOCIADO")]
        public decimal? FreteValorPorUnidadeNegociado { get; set; }
        [Column("FRETEVALORUNITARIOCALCULADO")]
        public decimal? FreteValorUnitarioCalculado { get; set; }
        [Column("FRETEVALORUNITARIONEGOCIADO")]
        public decimal? FreteValorUnitarioNegociado { get; set; }
        [Column("GTIN")]
        public string GTIN { get; set; }
        [Column("GARANTIA")]
        public bool Garantia { get; set; }
        [Column("IDCIDADEDESTINO")]
        public long IDCidadeDestino { get; set; }
        [NotMapped]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDFILIALENTREGA")]
        public long IDFilialEntrega { get; set; }
        [NotMapped]
        public long? IDLocalEntrega { get; set; }
        [NotMapped]
        public long IDModalidade { get; set; }
        [Column("IDOPORTUNIDADE_PRODUTO")]
        public long? IDOportunidade_Produto { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [NotMapped]
        public List<string> IDPVCampanhaTrocaItem { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPVPEDIDOITEMMOTIVOSUBSTITUICAO")]
        public long? IDPVPedidoItemMotivoSubstituicao { get; set; }
        [Column("IDPVPLANODEPAGAMENTO")]
        public long IDPVPlanoDePagamento { get; set; }
        [Column("IDPVPLANOPAGAMENTO")]
        public long IDPVPlanoPagamento { get; set; }
        [Column("IDPVPRODUTO")]
        public long? IDPVProduto { get; set; }
        [Column("IDPVTABELADEPRECO")]
        public long? IDPVTabelaDePreco { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDPVTABELAPRECOITEM")]
        public long? IDPVTabelaPrecoItem { get; set; }
        [Column("IDPVTABELAPRECOITEMCONDICAO")]
        public long? IDPVTabelaPrecoItemCondicao { get; set; }
        [Column("IDPVTABELAPRECOITEMPROJECAO")]
        public long? IDPVTabelaPrecoItemProjecao { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDPRODUTOCHASSI")]
        public long IDProdutoChassi { get; set; }
        [NotMapped]
        public long? IDSafra { get; set; }
        [NotMapped]
        public long? IDTabelaPrecoFrete { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDUSUARIOULTIMAALTERACAO")]
        public long IDUsuarioUltimaAlteracao { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long IdPVConfiguradorTipoNegociacao { get; set; }
        [Column("IMPOSTOCOFINS")]
        public decimal? ImpostoCOFINS { get; set; }
        [Column("IMPOSTOPIS")]
        public decimal? ImpostoPIS { get; set; }
        [Column("ISNOVO")]
        public bool IsNovo { get; set; }
        [Column("ISPRECOMANUAL")]
        public bool IsPrecoManual { get; set; }
        [Column("ITEMDOPEDIDO")]
        public string ItemdoPedido { get; set; }
        [NotMapped]
        public List<PVPedidoItemCampanhaOferta> ListaCampanhaOfertaItem { get; set; }
        [NotMapped]
        public List<PVPedidoItemEntregaDetalhada> ListaPrevisaoEntregaDetalhada { get; set; }
        [NotMapped]
        public Local LocalEntregaEntidade { get; set; }
        [Column("MCM")]
        public decimal MCM { get; set; }
        [Column("MARGEMCLASSEDEPRODUTO")]
        public decimal? MargemClasseDeProduto { get; set; }
        /// <summary>IVA (tax substitution margin) percentage used in the item's price with taxes.</summary>
        [NotMapped]
        public decimal? IVAPercentualUtilizado { get; set; }
        /// <summary>ICMS percentage used in the item's price with taxes.</summary>
        [NotMapped]
        public decimal? PereccIcmsUtilizado { get; set; }
        /// <summary>The item's net unit price as the discount recalculation reads it (null until priced).</summary>
        [NotMapped]
        public decimal? ValorUnitarioLiquidoItem => ValorUnitarioLiquido != 0m ? ValorUnitarioLiquido : (decimal?)null;
        [Column("MARGEMPERCENTUAL")]
        public decimal? MargemPercentual { get; set; }
        [Column("MENSAGEMDEVALIDACAO")]
        public string MensagemDeValidacao { get; set; }
        [NotMapped]
        public List<PVPedidoItemValor> NotaRemessaInstrucoes { get; set; } = new List<PVPedidoItemValor>();
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public PVCampanhaOferta PVCampanhaOfertaEntidade { get; set; }
        [NotMapped]
        public PVConfiguradorTipoNegociacao PVConfiguradorTipoNegociacaoEntidade { get; set; }
        [NotMapped]
        public object PVItemDeCobrancaAutomaticaEntidade { get; set; }
        [NotMapped]
        public PVPedido PVPedido { get; set; }
        [NotMapped]
        public PVPedido PVPedidoEntidade { get; set; }
        [Column("PVPEDIDOITEMSUGESTAO")]
        public string PVPedidoItemSugestao { get; set; }
        [NotMapped]
        public PVPlanoDePagamento PVPlanoDePagamento { get; set; }
        [Column("PVPRECO")]
        public decimal PVPreco { get; set; }
        [NotMapped]
        public TabelaDePreco PVTabelaDePrecoEntidade { get; set; }
        [NotMapped]
        public PVTabelaPreco PVTabelaPrecoEntidade { get; set; }
        [NotMapped]
        public PVTabelaPrecoItem PVTabelaPrecoItemEntidade { get; set; }
        [NotMapped]
        public PVTabelaPrecoItemProjecao PVTabelaPrecoItemProjecaoEntidade { get; set; }
        [NotMapped]
        public PVTipoDeNegociacao PVTipoDeNegociacaoEntidade { get; set; }
        [NotMapped]
        public PVTipoDocumentoCobranca PVTipoDocCobranca { get; set; }
        [Column("PAGADORTRANSFERENCIADOCUMENTAL")]
        public PVPedidoPagadorTransferenciaDocumental PagadorTransferenciaDocumental { get; set; }
        [Column("PEDIDODECOMPRA")]
        public string PedidodeCompra { get; set; }
        [Column("PERCDESCONTO")]
        public decimal PercDesconto { get; set; }
        [Column("PERCVENDA")]
        public decimal? PercVenda { get; set; }
        [Column("PERCENTUALABONOCALCULADO")]
        public decimal PercentualAbonoCalculado { get; set; }
        [Column("PERCENTUALCOFINS")]
        public decimal PercentualCOFINS { get; set; }
        [Column("PERCENTUALCLIENTE")]
        public decimal? PercentualCliente { get; set; }
        [Column("PERCENTUALCONVENIOCALCULADO")]
        public decimal PercentualConvenioCalculado { get; set; }
        [NotMapped]
        public decimal PercentualDesconto { get; set; }
        [Column("PERCENTUALEMPRESA")]
        public decimal? PercentualEmpresa { get; set; }
        [Column("PERCENTUALJUROSPORRESERVACALCULADO")]
        public decimal PercentualJurosPorReservaCalculado { get; set; }
        [Column("PERCENTUALMAISBASISCALCULADO")]
        public decimal PercentualMaisBasisCalculado { get; set; }
        [Column("PERCENTUALMAISFUTUROSCALCULADO")]
        public decimal PercentualMaisFuturosCalculado { get; set; }
        [Column("PERCENTUALMAISPARIDADECALCULADO")]
        public decimal PercentualMaisParidadeCalculado { get; set; }
        [Column("PERCENTUALMARGEMNANEGOCIACAO")]
        public decimal PercentualMargemNaNegociacao { get; set; }
        [Column("PERCENTUALMARGEMPRODUTO")]
        public decimal PercentualMargemProduto { get; set; }
        [Column("PERCENTUALMARGEMRECOMPOSICAO")]
        public decimal? PercentualMargemRecomposicao { get; set; }
        [Column("PERCENTUALMARGEMCEUTICA")]
        public decimal PercentualMargemceutica { get; set; }
        [Column("PERCENTUALMERCADO")]
        public decimal PercentualMercado { get; set; }
        [Column("PERCENTUALPIS")]
        public decimal PercentualPis { get; set; }
        [Column("PERCENTUALTAXAJUROS")]
        public decimal PercentualTaxaJuros { get; set; }
        [Column("PERMITEALTERARTABELADEPRECO")]
        public bool PermiteAlterarTabelaDePreco { get; set; }
        [Column("PERMITEEDITARVALORDESCONTO")]
        public bool PermiteEditarValorDesconto { get; set; }
        [Column("PERMITEEDITARVALORGRAO")]
        public bool PermiteEditarValorGrao { get; set; }
        [Column("PERMITEEDITARVALORTAXA")]
        public bool PermiteEditarValorTaxa { get; set; }
        [Column("PRECOBASE")]
        public decimal PrecoBase { get; set; }
        [Column("PRECOMERCADORIA")]
        public decimal? PrecoMercadoria { get; set; }
        [NotMapped]
        public decimal PrecoUnitario { get; set; }
        [Column("PRECOUNITARIOLIQUIDOBASE")]
        public decimal PrecoUnitarioLiquidoBase { get; set; }
        [NotMapped]
        public Produto Produto { get; set; }
        [NotMapped]
        public ProdutoChassi ProdutoChassiEntidade { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("QUANTIDADEPRODUTOAGRICOLATROCA")]
        public decimal QuantidadeProdutoAgricolaTroca { get; set; }
        [Column("RDESCRICAO")]
        public string RDescricao { get; set; }
        [Column("RECOMPOSICAO")]
        public bool Recomposicao { get; set; }
        [Column("REPASSECAMPANHAOFERTAPERCENTUAL")]
        public decimal? RepasseCampanhaOfertaPercentual { get; set; }
        [Column("REPASSECAMPANHAOFERTAVALOR")]
        public decimal? RepasseCampanhaOfertaValor { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("SALDOQUANTIDADESUBSTITUICAO")]
        public decimal? Saldoquantidadesubstituicao { get; set; }
        [NotMapped]
        public PVPedidoSituacao Situacao { get; set; }
        [Column("SITUACAOERP")]
        public int SituacaoERP { get; set; }
        [NotMapped]
        public TabelaDeCambioItem TabelaDeCambioItemEntidade { get; set; }
        [NotMapped]
        public TabelaDePreco TabelaDePreco { get; set; }
        [NotMapped]
        public TabelaPrecoFrete TabelaPrecoFreteEntidade { get; set; }
        [Column("TRATAVALORESINDEPENDENTESDANEGOCIACAODOPEDIDO")]
        public bool? TrataValoresIndependentesDaNegociacaoDoPedido { get; set; }
        [NotMapped]
        public decimal Valor { get; set; }
        [Column("VALORCOMISSAO")]
        public decimal? ValorComissao { get; set; }
        [NotMapped]
        public decimal ValorDesconto { get; set; }
        [Column("VALORDIFERENCAPRECOFINALNAOATENDIDOPOL")]
        public decimal ValorDiferencaPrecoFinalNaoAtendidoPol { get; set; }
        [Column("VALORDOCUMENTOCOBRANCA")]
        public decimal ValorDocumentoCobranca { get; set; }
        [Column("VALORGARANTIA")]
        public decimal? ValorGarantia { get; set; }
        [Column("VALORIMPOSTO")]
        public decimal? ValorImposto { get; set; }
        [Column("VALORMARGEMNANEGOCIACAO")]
        public decimal ValorMargemNaNegociacao { get; set; }
        [Column("VALORMARGEMPRODUTO")]
        public decimal ValorMargemProduto { get; set; }
        [Column("VALORMARGEMCEUTICA")]
        public decimal ValorMargemceutica { get; set; }
        [Column("VALORMINIMOCOMANTECIPACAOPOSTECIPACAO")]
        public decimal? ValorMinimoComAntecipacaoPostecipacao { get; set; }
        [Column("VALORPORTONELADA")]
        public decimal? ValorPorTonelada { get; set; }
        [Column("VALORPORTONELADACOMCREDITOS")]
        public decimal ValorPorToneladaComCreditos { get; set; }
        [Column("VALORPRECOORIGEM")]
        public decimal ValorPrecoOrigem { get; set; }
        [NotMapped]
        public decimal? ValorPremiacao { get; set; }
        [NotMapped]
        public decimal ValorTotal { get; set; }
        [NotMapped]
        public decimal ValorTotalBruto { get; set; }
        [Column("VALORTOTALDESCONTOSPREVISTOS")]
        public decimal ValorTotalDescontosPrevistos { get; set; }
        [NotMapped]
        public decimal ValorTotalItem { get; set; }
        [Column("VALORTOTALLIQUIDO")]
        public decimal ValorTotalLiquido { get; set; }
        [Column("VALORTOTALLIQUIDOSEMCREDITOS")]
        public decimal ValorTotalLiquidoSemCreditos { get; set; }
        [Column("VALORTOTALLIQUIDOSEMTABELA")]
        public decimal ValorTotalLiquidoSemTabela { get; set; }
        [Column("VALORUNITARIOBASE")]
        public decimal ValorUnitarioBase { get; set; }
        [Column("VALORUNITARIOCUSTOUNITARIOPRODUTO")]
        public decimal ValorUnitarioCustoUnitarioProduto { get; set; }
        [Column("VALORUNITARIOLIQUIDO")]
        public decimal ValorUnitarioLiquido { get; set; }
        [Column("VALORUNITARIOLIQUIDOBASE")]
        public decimal ValorUnitarioLiquidoBase { get; set; }
        [Column("VALORUNITARIOSEMTABELA")]
        public decimal ValorUnitarioSemTabela { get; set; }
        [Column("VALORUNITARIOTABELAPRECO")]
        public decimal ValorUnitarioTabelaPreco { get; set; }
        [NotMapped] [JsonIgnore]
        public Produto produto { get => Produto; set => Produto = value; }
    }
}
