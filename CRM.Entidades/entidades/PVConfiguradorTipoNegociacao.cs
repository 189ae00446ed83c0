using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONFIGURADORTIPONEGOCIACAO")]
    public class PVConfiguradorTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        [Column("BLOQUEARDIASVALIDADEDOPEDIDO")]
        public bool BloquearDiasValidadeDoPedido { get; set; }
        [Column("CALCULAICMSNOSITENS")]
        public PVCalculaICMS CalculaICMSNosItens { get; set; }
        [Column("CONTROLACOMISSAO")]
        public PVControlaComissao ControlaComissao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("EDITARVALORCALCULADO")]
        public PVEditarValorCalculadoEnum EditarValorCalculado { get; set; }
        [Column("EXIBIRDADOSCOBRANCAVCTOFECHAMENTO")]
        public PVDadosCobrancaVencimentoFechamentoEnum ExibirDadosCobrancaVctoFechamento { get; set; }
        [Column("EXIBIRDATAPREVISAOENTREGA")]
        public PVExibirDataPrevisaoEntrega ExibirDataPrevisaoEntrega { get; set; }
        [Column("EXIBIRMENSAGEMCOTATEMPOREALPEDIDO")]
        public bool ExibirMensagemCotaTempoRealPedido { get; set; }
        [Column("EXIBIRVALORFRETE")]
        public bool ExibirValorFrete { get; set; }
        [Column("EXIBIRVALORES")]
        public bool ExibirValores { get; set; }
        [Column("FIXARCOTACAO")]
        public bool? Fixarcotacao { get; set; }
        [Column("FRETEMODALIDADECOBRANCA")]
        public PVFreteModalidade FreteModalidadeCobranca { get; set; }
        [Column("FRETETIPO")]
        public PVFreteTipo FreteTipo { get; set; }
        [Column("HABILITARCALCULADORADEQUANTIDADE")]
        public bool HabilitarCalculadoraDeQuantidade { get; set; }
        [Column("IDCONFIGURADORCONSULTAPEDIDO")]
        public long IDConfiguradorConsultaPedido { get; set; }
        [Column("IDCONFIGURADORTIPONEGOCIACAO")]
        public long IDConfiguradorTipoNegociacao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPVMOEDA")]
        public long IDPVMoeda { get; set; }
        [NotMapped]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("INFORMAAGENTECOMISSAO")]
        public bool InformaAgenteComissao { get; set; }
        [Column("INFORMADADOSBANCARIOS")]
        public bool InformaDadosBancarios { get; set; }
        [Column("INFORMADADOSMAQUINARIOUSADO")]
        public PVInformaMaquinarioUsado InformaDadosMaquinarioUsado { get; set; }
        [Column("INFORMAFATORDESCONTOCOMISSAO")]
        public bool InformaFatorDescontoComissao { get; set; }
        [Column("INFORMARDADOSCHEQUES")]
        public bool InformarDadosCheques { get; set; }
        [NotMapped]
        public List<AreadeNegocioPVConfiguradorTipoNegociacao> ListaAreadeNegocioPVConfiguradorTipoNegociacao { get; set; } = new List<AreadeNegocioPVConfiguradorTipoNegociacao>();
        [NotMapped]
        public List<PVConfiguradorTipoNegociacaoObservacao> ListaObservacao { get; set; }
        [NotMapped]
        public List<PVConfiguradorTipoNegociacaoDocCobranca> ListaTipoCobrancaDadosBancario { get; set; } = new List<PVConfiguradorTipoNegociacaoDocCobranca>();
        [NotMapped]
        public List<PVConfiguradorTipoNegociacaoDocCobranca> ListaTipoCobrancaDadosCheque { get; set; } = new List<PVConfiguradorTipoNegociacaoDocCobranca>();
        [NotMapped]
        public List<PVConfiguradorTipoNegociacaoDocCobranca> ListaTipoCobrancaDadosMaquinarioUsado { get; set; } = new List<PVConfiguradorTipoNegociacaoDocCobranca>();
        [NotMapped]
        public List<TipoNegociacao> ListaTipoNegociacao { get; set; }
        [Column("NOTIFICARVENDEDORLIMITECREDITOINDISPONIVEL")]
        public bool NotificarVendedorLimiteCreditoIndisponivel { get; set; }
        [Column("NUMERODIASPARAENTREGA")]
        public double NumeroDiasParaEntrega { get; set; }
        [Column("NUMERODIASVALIDADEPEDIDO")]
        public int? NumeroDiasValidadePedido { get; set; }
        [Column("OBRIGATORIOOBSERVACAOPEDIDO")]
        public bool ObrigatorioObservacaoPedido { get; set; }
        [Column("OBRIGATORIOSAFRAECULTURAPEDIDO")]
        public PVTipoNegociacaoObrigatorioSafraECulturaPedido ObrigatorioSafraECulturaPedido { get; set; }
        [Column("OCULTARVALORESMONETARIOS")]
        public bool OcultarValoresMonetarios { get; set; }
        [NotMapped]
        public PVMoeda PVMoedaEntidade { get; set; }
        [NotMapped]
        public List<PVValoresTipoNegociacao> PVValoresTipoNegociacao { get; set; }
        [Column("PERMITEADICIONAROBSERVACAOFRETEVALOR")]
        public bool PermiteAdicionarObservacaoFreteValor { get; set; }
        [Column("PERMITEALTERARPVPEDIDOVALOREMPENHO")]
        public bool PermiteAlterarPVPedidoValorEmpenho { get; set; }
        [Column("PERMITEALTERARPVPEDIDOVALORRECURSOPROPRIO")]
        public bool PermiteAlterarPVPedidoValorRecursoProprio { get; set; }
        [Column("PERMITEALTERARPVPEDIDOVALORSINAL")]
        public bool PermiteAlterarPVPedidoValorSinal { get; set; }
        [Column("PERMITEDATARETROATIVA")]
        public int PermiteDataRetroativa { get; set; }
        [Column("PERMITEINFORMARCOMISSAO")]
        public bool PermiteInformarComissao { get; set; }
        [Column("PERMITIRCONVERSAOMOEDAPEDIDO")]
        public bool PermitirConversaoMoedaPedido { get; set; }
        [Column("PERMITIRPVPEDIDOITEMREPETIDO")]
        public bool PermitirPVPedidoItemRepetido { get; set; }
        [Column("QUILOMETRAGEMTIPOFRETE")]
        public string QuilometragemTipoFrete { get; set; }
        [NotMapped]
        public Regra RegraEntidade { get; set; }
        [Column("RESTRIGIRAPENASUMATABELADEPRECO")]
        public bool RestrigirApenasUmaTabelaDePreco { get; set; }
        [Column("SOLICITARVALORRECURSOPROPRIO")]
        public PVSolicitaValorRecursoProprio SolicitarValorRecursoProprio { get; set; }
        [Column("SOLICITARVALORSINAL")]
        public PVSolicitarValorSinal SolicitarValorSinal { get; set; }
        [Column("TIPOAPLICACAODOCUMENTOCOBRANCA")]
        public PVTipoAplicacaoDocumentoCobrancaEmun TipoAplicacaoDocumentoCobranca { get; set; }
        [Column("TIPOCONTROLECOTAPRODUTO")]
        public PVTipoControleCotaProduto TipoControleCotaProduto { get; set; }
        [Column("ULTIMAACESSADAENTIDADEEXTERNA")]
        public string UltimaAcessadaEntidadeExterna { get; set; }
        [NotMapped]
        public Usuario UsuarioEntidade { get; set; }
        [Column("UTILIZACOTA")]
        public PVUtilizaCotaTipo UtilizaCota { get; set; }
        [Column("UTILIZAFILIALENTREGATIPO")]
        public PVUtilizaFilialEntregaTipo UtilizaFilialEntregaTipo { get; set; }
        [Column("UTILIZAFRETETIPO")]
        public PVUtilizaFreteTipo UtilizaFreteTipo { get; set; }
        [Column("UTILIZATABELACOMISSAO")]
        public bool UtilizaTabelaComissao { get; set; }
        [Column("VALIDAVIGENCIAPORDATAENTREGAING")]
        public AcaoEnum ValidaVigenciaPorDataEntregaIng { get; set; }
        [Column("VALORCOTACAO")]
        public decimal? ValorCotacao { get; set; }
        [Column("VALORMAQUINAUSADA")]
        public PVValorDaMaquinaUsada ValorMaquinaUsada { get; set; }
        [Column("VALORUNITARIOFRETENEGOCIADO")]
        public PVValorUnitárioFreteNegociado ValorUnitarioFreteNegociado { get; set; }
        [Column("VENCIMENTOAPARTIRDOPEDIDO")]
        public VencimentoAPartirDoPedidoEnum VencimentoAPartirDoPedido { get; set; }
    }
}
