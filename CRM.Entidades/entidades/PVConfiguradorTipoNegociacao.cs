using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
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
        public bool CalculaICMSNosItens { get; set; }
        [Column("CONTROLACOMISSAO")]
        public bool ControlaComissao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("EDITARVALORCALCULADO")]
        public bool EditarValorCalculado { get; set; }
        [Column("EXIBIRDADOSCOBRANCAVCTOFECHAMENTO")]
        public bool ExibirDadosCobrancaVctoFechamento { get; set; }
        [Column("EXIBIRDATAPREVISAOENTREGA")]
        public bool ExibirDataPrevisaoEntrega { get; set; }
        [Column("EXIBIRMENSAGEMCOTATEMPOREALPEDIDO")]
        public bool ExibirMensagemCotaTempoRealPedido { get; set; }
        [Column("EXIBIRVALORES")]
        public bool ExibirValores { get; set; }
        [Column("FIXARCOTACAO")]
        public bool? Fixarcotacao { get; set; }
        [Column("FRETEMODALIDADECOBRANCA")]
        public int FreteModalidadeCobranca { get; set; }
        [Column("FRETETIPO")]
        public int FreteTipo { get; set; }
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
        public bool InformaDadosMaquinarioUsado { get; set; }
        [Column("INFORMAFATORDESCONTOCOMISSAO")]
        public bool InformaFatorDescontoComissao { get; set; }
        [Column("INFORMARDADOSCHEQUES")]
        public string InformarDadosCheques { get; set; }
        [NotMapped]
        public List<AreadeNegocioPVConfiguradorTipoNegociacao> ListaAreadeNegocioPVConfiguradorTipoNegociacao { get; set; }
        [NotMapped]
        public List<PVConfiguradorTipoNegociacaoObservacao> ListaObservacao { get; set; }
        [NotMapped]
        public List<object> ListaTipoCobrancaDadosBancario { get; set; }
        [NotMapped]
        public List<object> ListaTipoCobrancaDadosCheque { get; set; }
        [NotMapped]
        public List<object> ListaTipoCobrancaDadosMaquinarioUsado { get; set; }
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
        public bool ObrigatorioSafraECulturaPedido { get; set; }
        [Column("OCULTARVALORESMONETARIOS")]
        public bool OcultarValoresMonetarios { get; set; }
        [NotMapped]
        public PVMoeda PVMoedaEntidade { get; set; }
        [NotMapped]
        public List<object> PVValoresTipoNegociacao { get; set; }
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
        [NotMapped]
        public Regra RegraEntidade { get; set; }
        [Column("RESTRIGIRAPENASUMATABELADEPRECO")]
        public bool RestrigirApenasUmaTabelaDePreco { get; set; }
        [Column("SOLICITARVALORRECURSOPROPRIO")]
        public decimal SolicitarValorRecursoProprio { get; set; }
        [Column("SOLICITARVALORSINAL")]
        public decimal SolicitarValorSinal { get; set; }
        [Column("TIPOAPLICACAODOCUMENTOCOBRANCA")]
        public int TipoAplicacaoDocumentoCobranca { get; set; }
        [Column("TIPOCONTROLECOTAPRODUTO")]
        public int TipoControleCotaProduto { get; set; }
        [Column("ULTIMAACESSADAENTIDADEEXTERNA")]
        public string UltimaAcessadaEntidadeExterna { get; set; }
        [NotMapped]
        public Usuario UsuarioEntidade { get; set; }
        [Column("UTILIZACOTA")]
        public bool UtilizaCota { get; set; }
        [Column("UTILIZAFILIALENTREGATIPO")]
        public bool UtilizaFilialEntregaTipo { get; set; }
        [Column("UTILIZAFRETETIPO")]
        public int UtilizaFreteTipo { get; set; }
        [Column("UTILIZATABELACOMISSAO")]
        public bool UtilizaTabelaComissao { get; set; }
        [Column("VALIDAVIGENCIAPORDATAENTREGAING")]
        public string ValidaVigenciaPorDataEntregaIng { get; set; }
        [Column("VALORCOTACAO")]
        public decimal? ValorCotacao { get; set; }
        [Column("VALORMAQUINAUSADA")]
        public decimal ValorMaquinaUsada { get; set; }
        [Column("VALORUNITARIOFRETENEGOCIADO")]
        public decimal ValorUnitarioFreteNegociado { get; set; }
        [Column("VENCIMENTOAPARTIRDOPEDIDO")]
        public string VencimentoAPartirDoPedido { get; set; }
    }
}
