using System.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.anotacoes;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDO")]
    public class PVPedido : SyncEntity
    {
        [Key] [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; } = -1;
        [NotMapped]
        public List<PVPedidoAnexo> Anexos { get; set; }
        [NotMapped]
        public Areadenegocio AreadenegocioEntidade { get; set; }
        [Column("ARMAZENAGEM")]
        public PVPedidoComOuSemArmazenagemEnum? Armazenagem { get; set; }
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }
        [Column("ATENDIDO")]
        public string Atendido { get; set; }
        [NotMapped, Mapped, ForeignKey("IDAtendimento")]
        public Atendimento AtendimentoEntidade { get; set; }
        [NotMapped]
        public List<PVPedidoAvalista> Avalistas { get; set; }
        [Column("CFOP")]
        public string CFOP { get; set; }
        [NotMapped]
        public string Cambio { get; set; }
        [Column("CARGAPALETIZADA")]
        public bool? CargaPaletizada { get; set; }
        [Column("CASASDECIMAISTWOCOMPANYCODE")]
        public int? CasasDecimaisTwoCompanyCode { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        /// <summary>
        /// A shallow copy of the order: lists and related entities are shared with the original.
        /// </summary>
        public PVPedido Clone()
        {
            return (PVPedido)MemberwiseClone();
        }

        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public string Comissao { get; set; }
        [Column("COMISSAO1")]
        public decimal Comissao1 { get; set; }
        [Column("COMISSAO2")]
        public decimal Comissao2 { get; set; }
        [Column("COMISSAOPERCENTUAL")]
        public decimal? ComissaoPercentual { get; set; }
        [Column("CONDICIONALSAIDA")]
        public string CondicionalSaida { get; set; }
        [NotMapped]
        public ConfiguradorGeralDePedido ConfiguradorGeralDePedido { get; set; }
        [NotMapped]
        public PVCotacaoFrete CotacaoFrete { get; set; } = new PVCotacaoFrete();
        [NotMapped, Mapped, ForeignKey("IDCultura")]
        public Cultura CulturaEntidade { get; set; }
        [NotMapped]
        public List<PVPedidoDadoBancario> DadosBancarios { get; set; }
        [NotMapped]
        public List<PVPedidoDadoCheque> DadosCheques { get; set; }
        [Column("DATABASECONDICAO")]
        public DateTime? DataBaseCondicao { get; set; }
        [NotMapped]
        public DateTime? DataCotacao { get; set; }
        [Column("DATAFIMENTREGA")]
        public DateTime? DataFimEntrega { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public DateTime DataHoraUltimaAlteracao { get; set; }
        [Column("DATAINICIOENTREGA")]
        public DateTime? DataInicioEntrega { get; set; }
        [Column("DATAMOVIMENTO")]
        public DateTime DataMovimento { get; set; }
        [NotMapped]
        public DateTime DataPedido { get; set; }
        [Column("DATAPRIMEIRAPARCELA")]
        public DateTime? DataPrimeiraParcela { get; set; }
        [Column("DATAVALIDADE")]
        public DateTime? DataValidade { get; set; }
        [Column("DATAVALORSINAL")]
        public DateTime? DataValorSinal { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DATAVENDA")]
        public DateTime DataVenda { get; set; }
        [Column("DESCONTOPERCENTUAL")]
        public decimal? DescontoPercentual { get; set; }
        [Column("DESCRICAOCONDICAOPAGAMENTO")]
        public string DescricaoCondicaoPagamento { get; set; }
        [Column("DISTANCIACOBRAR")]
        public decimal? DistanciaCobrar { get; set; }
        /// <summary>
        /// The order's currency data as the item screen reads it (its currency and the currency
        /// code in use); unless set, built over PVMoedaEntidade.
        /// </summary>
        [NotMapped]
        public PVPedidoMoedaDados Entidade
        {
            get => _Entidade ??= new PVPedidoMoedaDados { MoedaEntidade = PVMoedaEntidade, Moeda = PVMoedaEntidade?.Codigo ?? 1 };
            set => _Entidade = value;
        }
        private PVPedidoMoedaDados _Entidade;

        [NotMapped]
        public EstoqueCiclo EstoqueCicloEntidade { get; set; }
        [NotMapped]
        public Filial Filial { get; set; }
        [NotMapped]
        public Filial FilialCentroDistribuicaoEntidade { get; set; }
        /// <summary>The order's branch. This and the other navigations marked Mapped (the visit's
        /// too) are joined on the foreign key they name when the DAO loads the order with them
        /// (PVPedidoDAO.GetNewAsync).</summary>
        [NotMapped, Mapped, ForeignKey("IDFilial")]
        public Filial FilialEntidade { get; set; }
        [NotMapped]
        public Filial FilialEntregaEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDFilialFaturamento")]
        public Filial FilialFaturamentoEntidade { get; set; }
        [Column("FRETEDISTANCIAKM")]
        public decimal? FreteDistanciaKm { get; set; }
        [Column("FRETEGRAOARMAZEM")]
        public PVFreteTipo? FreteGraoArmazem { get; set; }
        [Column("FRETEVALORCALCULADO")]
        public decimal? FreteValorCalculado { get; set; }
        [Column("FRETEVALORNEGOCIADO")]
        public decimal? FreteValorNegociado { get; set; }
        [NotMapped]
        public GrupoDeCompra GrupoDeCompraEntidade { get; set; }
        [Column("HIPOTECA")]
        public string Hipoteca { get; set; }
        [NotMapped]
        public long? ID { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreadenegocio { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCLIENTE")]
        public long IDCliente { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [NotMapped]
        public long IDEmpresa { get; set; }
        [Column("IDESTOQUECICLO")]
        public long? IDEstoqueCiclo { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDFILIALCENTRODISTRIBUICAO")]
        public long? IDFilialCentroDistribuicao { get; set; }
        [NotMapped]
        public long? IDFilialEntrega { get; set; }
        [Column("IDFILIALFATURAMENTO")]
        public long IDFilialFaturamento { get; set; }
        [NotMapped]
        public long? IDGrupoDeCompra { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDLOCALCOBRANCA")]
        public long? IDLocalCobranca { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long IDLocalFaturamento { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [Column("IDPVCAMPANHATROCA")]
        public long? IDPVCampanhaTroca { get; set; }
        [Column("IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR")]
        public long? IDPVCampanhaTrocaProdutoAgricolaValor { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        [Column("IDPVMOEDA")]
        public long IDPVMoeda { get; set; }
        /// <summary>
        /// The key column's name, which SQL parameters take (nameof). A name, not a second key
        /// property: a property of that name is the key's wire name under the sync client's
        /// camel-case reading ("idpvpedido") and, ignored, made the key arrive as 0.
        /// </summary>
        public const string IDPVPEDIDO = "IDPVPEDIDO";
        [NotMapped]
        public long IDPVTabelaPreco { get; set; }
        [Column("IDPVTIPODENEGOCIACAO")]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long? IDPVTipoDocumentoCobranca { get; set; }
        [Column("IDPVTIPOPEDIDO")]
        public long IDPVTipoPedido { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public long? IDParceiroEntrega { get; set; }
        [Column("IDPESSOA")]
        public long IDPessoa { get; set; }
        [Column("IDPLANODEINSUMO")]
        public long? IDPlanoDeInsumo { get; set; }
        [Column("IDPRODUTOAGRICOLATROCA")]
        public long? IDProdutoAgricolaTroca { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDSERVICOATENDIMENTO")]
        public long? IDServicoAtendimento { get; set; }
        [Column("IDTABELADECAMBIO")]
        public long? IDTabelaDeCambio { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [NotMapped]
        public long? IDTipoDeAtendimento { get; set; }
        [Column("IDTIPOVEICULO")]
        public long? IDTipoVeiculo { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDUSUARIOULTIMAALTERACAO")]
        public long IDUsuarioUltimaAlteracao { get; set; }
        [Column("INFORMACOESCOMPLEMENTARESDANOTAFISCAL")]
        public string InformacoesComplementaresDaNotaFiscal { get; set; }
        [Column("INTERNETID")]
        public string InternetID { get; set; }
        [Column("ISSERVICOATENDIMENTO")]
        public bool IsServicoAtendimento { get; set; }
        [Column("ISSUBSTITUICAO")]
        public bool IsSubstituicao { get; set; }
        /// <summary>The order's items; a new order starts with none.</summary>
        [NotMapped]
        public List<PVPedidoItem> Itens { get; set; } = new List<PVPedidoItem>();
        [NotMapped]
        public List<PVPedidoItem> ItensSelecionadosSubstituicao { get; set; }
        [NotMapped]
        public List<PVPedidoItem> ItensSubstituicao { get; set; }
        [NotMapped]
        public List<PVPedidoItemCampanhaOferta> ListaCampanhaOfertaItemAuxiliar { get; set; }
        [NotMapped]
        public List<PVCampanhaOfertaVolumeFinanceiro> ListaRegraVolumeFinanceiro { get; set; }
        [NotMapped, Mapped, ForeignKey("IDLocalCobranca")]
        public Local LocalCobrancaEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDLocalEntrega")]
        public Local LocalEntregaEntidade { get; set; }
        [Column("LOCALENTREGALATITUDE")]
        public string LocalEntregaLatitude { get; set; }
        [Column("LOCALENTREGALONGITUDE")]
        public string LocalEntregaLongitude { get; set; }
        [NotMapped, Mapped, ForeignKey("IDLocalFaturamento")]
        public Local LocalFaturamentoEntidade { get; set; }
        [NotMapped]
        public List<PVPedidoMaquinarioUsado> MaquinariosUsado { get; set; } = new List<PVPedidoMaquinarioUsado>();
        [Column("MARGEMPERCENTUAL")]
        public decimal MargemPercentual { get; set; }
        [Column("MODALIDADE")]
        public PVPedidoModalidade? Modalidade { get; set; }
        [Column("MODOSUBSTITUICAO")]
        public bool ModoSubstituicao { get; set; }
        [NotMapped]
        public string Moeda { get; set; }
        [Column("NOMENCLATURAPEDIDO")]
        public string NomenclaturaPedido { get; set; }
        [Column("NUMERODIASCARENCIA")]
        public int? NumeroDiasCarencia { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("OBSERVACAOFECHAMENTO")]
        public string ObservacaoFechamento { get; set; }
        [Column("OBSERVACAOFRETE")]
        public string ObservacaoFrete { get; set; }
        [Column("OBSERVACOES")]
        public string Observacoes { get; set; }
        [NotMapped]
        public Oportunidade OportunidadeEntidade { get; set; }
        [NotMapped]
        public Campanha PVCampanhaEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDPVCampanhaOferta")]
        public PVCampanhaOferta PVCampanhaOfertaEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDPVCampanhaTroca")]
        public PVCampanhaTroca PVCampanhaTrocaEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDPVCampanhaTrocaProdutoAgricolaValor")]
        public PVCampanhaTrocaProdutoAgricolaValor PVCampanhaTrocaProdutoAgricolaValorEntidade { get; set; }
        /// <summary>The order's payment condition under the name the item screen reads.</summary>
        [NotMapped]
        public PVCondicaoPagamento PVCondicaoPagamento { get => PVCondicaoPagamentoEntidade; set => PVCondicaoPagamentoEntidade = value; }
        [NotMapped, Mapped, ForeignKey("IDPVCondicaoPagamento")]
        public PVCondicaoPagamento PVCondicaoPagamentoEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDPVConfiguradorTipoNegociacao")]
        public PVConfiguradorTipoNegociacao PVConfiguradorTipoNegociacaoEntidade { get; set; }
        [Column("PVFRETEMODALIDADE")]
        public PVFreteModalidade PVFreteModalidade { get; set; }
        [Column("PVFRETETIPO")]
        public PVFreteTipo? PVFreteTipo { get; set; }
        [Column("PVFRETETIPODESCRICAO")]
        public string PVFreteTipoDescricao { get; set; }
        /// <summary>
        /// The freight type as a selector entry (key = the PVFreteTipo value, Valor = its
        /// description) unless one was set.
        /// </summary>
        [NotMapped]
        public EntidadeGenerica PVFreteTipoSeletor
        {
            get => _PVFreteTipoSeletor ?? new EntidadeGenerica
            {
                Chave = PVFreteTipo.HasValue ? (long)PVFreteTipo.Value : -1,
                ChaveString = PVFreteTipo?.ToString(),
                Valor = PVFreteTipoDescricao ?? PVFreteTipo?.ToString()
            };
            set => _PVFreteTipoSeletor = value;
        }
        private EntidadeGenerica _PVFreteTipoSeletor;
        [NotMapped]
        public Estoque PVLocalEstoqueEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDPVMoeda")]
        public PVMoeda PVMoedaEntidade { get; set; }
        [NotMapped]
        public List<PVPedidoParcela> PVPedidoParcelaEntidadeLista { get; set; }
        [NotMapped]
        public PVPedidoReferenciado PVPedidoReferenciadoEntidade { get; set; }
        [NotMapped]
        public PVPedidoSubstituicao PVPedidoSubstituicaoEntidade { get; set; }
        [NotMapped]
        public PVTabelaPreco PVTabelaPreco { get; set; }
        /// <summary>The order's price table under the name the closing screen reads.</summary>
        [NotMapped]
        public PVTabelaPreco PVTabelaPrecoEntidade { get => PVTabelaPreco; set => PVTabelaPreco = value; }
        [NotMapped, Mapped, ForeignKey("IDPVTipoDeNegociacao")]
        public PVTipoDeNegociacao PVTipoDeNegociacaoEntidade { get; set; }
        [NotMapped, Mapped, ForeignKey("IDPVTipoDocumentoCobranca")]
        public PVTipoDocumentoCobranca PVTipoDocumentoCobrancaEntidade { get; set; }
        [NotMapped]
        public Pedido PVTipoPedidoEntidade { get; set; }
        [NotMapped]
        public object PVTipoTransacao { get; set; }
        [NotMapped]
        public bool PainelAtendimentos { get; set; }
        [NotMapped]
        public string Parceiro { get; set; }
        [NotMapped, Mapped, ForeignKey("IDParceiro")]
        public Parceiro ParceiroEntidade { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntregaEntidade { get; set; }
        [NotMapped]
        public List<PVPedidoParcela> Parcelas { get; set; }
        /// <summary>Whether the instalments reach the billing document's minimum instalment value
        /// (true until a check says otherwise; no SQL stores it).</summary>
        [NotMapped]
        public bool ParcelasValorMinimoValidas { get; set; } = true;
        [Column("PELOMENOSUMITEMUSATABELAPRECO")]
        public bool PeloMenosUmItemUsaTabelaPreco { get; set; }
        [Column("PERCENTUALDEDESCONTO")]
        public decimal? PercentualDeDesconto { get; set; }
        [Column("POSICAO")]
        public DateTime? Posicao { get; set; }
        [Column("PP")]
        public string Pp { get; set; }
        [NotMapped]
        public object ProdutoAgricolaTrocaEntidade { get; set; }
        [NotMapped]
        public decimal Quantidade { get; set; }
        [Column("QUANTIDADEPRODUTOAGRICOLATROCA")]
        public decimal? QuantidadeProdutoAgricolaTroca { get; set; }
        [Column("REPIQUE")]
        public bool? Repique { get; set; }
        [Column("REPROCESSAITENS")]
        public bool ReprocessaItens { get; set; }
        [NotMapped, Mapped, ForeignKey("IDSafra")]
        public Safra SafraEntidade { get; set; }
        [Column("SITUACAO")]
        public PVPedidoSituacao Situacao { get; set; }
        [Column("SITUACAOEMABERTO")]
        public bool SituacaoEmAberto { get; set; }
        [Column("SITUACAOEMCORRECAO")]
        public bool SituacaoEmCorrecao { get; set; }
        [NotMapped]
        public TabelaDeCambio TabelaDeCambioEntidade { get; set; }
        [NotMapped]
        public TabelaDeCambioItem TabelaDeCambioItemEntidade { get; set; }
        [NotMapped]
        public TabelaPrecoFrete TabelaPrecoFreteEntidade { get; set; }
        [Column("TIPOAPLICACAODOCCOBRANCA")]
        public int? TipoAplicacaoDocCobranca { get; set; }
        [Column("TIPOAPLICACAODOCCOBRANCAENUM")]
        public PVTipoAplicacaoDocCobranca? TipoAplicacaoDocCobrancaEnum { get; set; }
        [Column("TIPOAVALISTA")]
        public TipoAvalistaEnum TipoAvalista { get; set; }
        [Column("TIPOOPERACAO")]
        public int? TipoOperacao { get; set; }
        [NotMapped, Mapped, ForeignKey("IDTipoVeiculo")]
        public TipoVeiculo TipoVeiculoEntidade { get; set; }
        [Column("TROCA")]
        public bool Troca { get; set; }
        [Column("TROCAAFIXAR")]
        public string TrocaaFixar { get; set; }
        /// <summary>
        /// True when the order is priced through an exchange table (IDTabelaDeCambio set).
        /// </summary>
        public bool UsaTabelaCambio()
        {
            return IDTabelaDeCambio.GetValueOrDefault() > 0;
        }

        [Column("VALIDARALERTABLOQUEIOAPROVACAO")]
        public bool ValidarAlertaBloqueioAprovacao { get; set; }
        [Column("VALORADICIONALENTREGATONELADA")]
        public decimal? ValorAdicionalEntregaTonelada { get; set; }
        [Column("VALORBASETONELADA")]
        public decimal? ValorBaseTonelada { get; set; }
        [NotMapped]
        public decimal? ValorCotacao { get; set; }
        [Column("VALORDEDESCONTO")]
        public decimal? ValorDeDesconto { get; set; }
        [Column("VALORDESCARGATONELADA")]
        public decimal? ValorDescargaTonelada { get; set; }
        [Column("VALORDESCONTOOUBONUS")]
        public decimal ValorDescontoOuBonus { get; set; }
        [Column("VALOREMPENHO")]
        public decimal? ValorEmpenho { get; set; }
        [Column("VALORPORTONELADA")]
        public decimal? ValorPorTonelada { get; set; }
        [Column("VALORPRODUTOAGRICOLATROCA")]
        public decimal? ValorProdutoAgricolaTroca { get; set; }
        [Column("VALORRECURSOPROPRIO")]
        public decimal? ValorRecursoProprio { get; set; }
        [Column("VALORSINAL")]
        public decimal? ValorSinal { get; set; }
        [NotMapped]
        public decimal ValorTotal { get; set; }
        [Column("VALORTOTALCOMFRETE")]
        public decimal? ValorTotalComFrete { get; set; }
        [Column("VALORTOTALITENS")]
        public decimal ValorTotalItens { get; set; }
        [Column("VALORTOTALLIQUIDO")]
        public decimal ValorTotalLiquido { get; set; }
        [Column("VALORTOTALLIQUIDOCALCULADO")]
        public decimal ValorTotalLiquidoCalculado { get; set; }
        [Column("VALORTOTALLIQUIDOCAMBIO")]
        public decimal ValorTotalLiquidoCambio { get; set; }
        [Column("VLPEDIDO")]
        public string VlPedido { get; set; }
        /// <summary>The order's price table (PVTabelaPreco).</summary>
        [NotMapped]
        public PVTabelaPreco TabelaPreco => PVTabelaPreco;
        /// <summary>When the order was registered.</summary>
        [NotMapped]
        public DateTime? Data => DataHoraCadastro;
        /// <summary>The order's number (its code).</summary>
        [NotMapped]
        public string Numero => Codigo;
        /// <summary>The order's delivery place.</summary>
        [NotMapped]
        public long? IDPVLocalEntrega => IDLocalEntrega;
        /// <summary>The financial log entry the order's delivery customer came from.</summary>
        [Column("IDFINANCEIROLOG")]
        public long? IDFinanceiroLog { get; set; }
        /// <summary>The state (UF) where the order's service is rendered: that of its delivery place.</summary>
        [Column("IDUFPRESTACAOSERVICO")]
        public long? IDUFPrestacaoServico { get; set; }
        /// <summary>Whether another order is associated with this one (its position changed).</summary>
        [NotMapped]
        public bool HaPedidoAssociado { get; set; }

        /// <summary>
        /// True when the order repeats a product in two of its lines while its negotiation type
        /// does not allow repeated items: the batch of items cannot be saved so.
        /// </summary>
        public bool VerificarItensLote()
        {
            if (PVConfiguradorTipoNegociacaoEntidade == null || PVConfiguradorTipoNegociacaoEntidade.PermitirPVPedidoItemRepetido || Itens == null)
                return false;
            return Itens.Where(x => !x.Excluido).GroupBy(x => x.IDProduto).Any(g => g.Count() > 1);
        }
        /// <summary>The reason the seller gave for an order that needs approval.</summary>
        [Column("MOTIVOAPROVACAO")]
        public string MotivoAprovacao { get; set; }
    }
}
