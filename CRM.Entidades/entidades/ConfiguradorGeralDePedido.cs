using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORGERALDEPEDIDO")]
    public class ConfiguradorGeralDePedido : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORGERALDEPEDIDO")]
        public long IDConfiguradorGeralDePedido { get; set; }
        [Column("BLOQUEARLOCAISRESTRICAO")]
        public bool BloquearLocaisRestricao { get; set; }
        [Column("DIVIDEPEDIDOPOR")]
        public DividePedidoPorEnum DividePedidoPor { get; set; }
        [Column("EXIBIRCLASSEDEPRODUTOS_CONSULTAPRECOESTOQUE")]
        public bool ExibirClasseDeProdutos_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRFILIAL_CONSULTAPRECOESTOQUE")]
        public bool ExibirFilial_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRINFORMACOESCOMPLEMENTARESDANOTAFISCAL")]
        public ExibirInformacoesComplementaresDaNotaFiscal ExibirInformacoesComplementaresDaNotaFiscal { get; set; }
        [Column("EXIBIRLIMITEDECREDITO")]
        public EXIBIR_LIMITE_CREDITO ExibirLimiteDeCredito { get; set; }
        [Column("EXIBIRPORCENTAGEMDESCONTOMAXIMO_CONSULTAPRECOESTOQUE")]
        public bool ExibirPorcentagemDescontoMaximo_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRPRODUTOOUDESCRICAO_CONSULTAPRECOESTOQUE")]
        public bool ExibirProdutoOuDescricao_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRQUANTIDADEESTOQUE")]
        public bool ExibirQuantidadeEstoque { get; set; }
        [Column("EXIBIRQUANTIDADEESTOQUE_CONSULTAPRECOESTOQUE")]
        public bool ExibirQuantidadeEstoque_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRSAIDAPREVISTAESTOQUE")]
        public bool ExibirSaidaPrevistaEstoque { get; set; }
        [Column("EXIBIRSAIDAPREVISTAESTOQUE_CONSULTAPRECOESTOQUE")]
        public bool ExibirSaidaPrevistaEstoque_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRSALDODISPONIVELFISICO")]
        public bool ExibirSaldoDisponivelFisico { get; set; }
        [Column("EXIBIRSALDODISPONIVELFISICO_CONSULTAPRECOESTOQUE")]
        public bool ExibirSaldoDisponivelFisico_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRSEMAFOROPOR")]
        public ExibirSemaforoPor? ExibirSemaforoPor { get; set; }
        [Column("EXIBIRTABELADEPRECO_CONSULTAPRECOESTOQUE")]
        public bool ExibirTabelaDePreco_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRVALORUNITARIONAOSOCIO")]
        public bool ExibirValorUnitarioNaoSocio { get; set; }
        [Column("EXIBIRVALORUNITARIO_CONSULTAPRECOESTOQUE")]
        public bool ExibirValorUnitario_ConsultaPrecoEstoque { get; set; }
        [Column("EXIBIRVALORESDASFAIXASNOPEDIDO")]
        public bool ExibirValoresDasFaixasNoPedido { get; set; }
        [Column("FILIALDEFATURAMENTEDIFERENTEDOCONTEXTO")]
        public SimNaoEnum FilialdeFaturamenteDiferentedoContexto { get; set; }
        [Column("FORMADECALCULO")]
        public FormaDeCalculo FormaDeCalculo { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("INFORMARPREVISAODEENTREGAITENS")]
        public InformarPrevisaoDeEntregaItens InformarPrevisaoDeEntregaItens { get; set; }
        [Column("LEMBRETECOLETAASSINATURA")]
        public bool LembreteColetaAssinatura { get; set; }
        [Column("LIMITAQUANTIDADEPLANOSNOPEDIDO")]
        public LimitaQuantidadePlanosNoPedidoEnum LimitaQuantidadePlanosNoPedido { get; set; }
        [NotMapped]
        public List<ConfiguradorGeralDePedidoSemaforo> ListConfiguradorGeralDePedidoSemaforoClasseDeProduto { get; set; }
        [NotMapped]
        public List<ConfiguradorGeralDePedidoSemaforoTabelaPreco> ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoClasseDeProduto { get; set; }
        [NotMapped]
        public List<ConfiguradorGeralDePedidoSemaforoTabelaPreco> ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoProduto { get; set; }
        [NotMapped]
        public List<ConfiguradorGeralDePedidoSemaforo> ListConfiguradorGeralDePedidoSemaforoProduto { get; set; }
        [Column("LOCALENTREGACOMCOORDENADA")]
        public ConfiguradorGeralDePedidoOpcoesEnum? LocalEntregaComCoordenada { get; set; }
        [Column("NOMENCLATURACLASSEDEPRODUTOS_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaClasseDeProdutos_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURACOTACAO")]
        public string NomenclaturaCotacao { get; set; }
        [Column("NOMENCLATURAFILIAL_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaFilial_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURAPARAEXIBICAODOCAMPO")]
        public string NomenclaturaParaExibicaoDoCampo { get; set; }
        [Column("NOMENCLATURAPORCENTAGEMDESCONTOMAXIMO_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaPorcentagemDescontoMaximo_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURAPRODUTOOUDESCRICAO_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaProdutoOuDescricao_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURAQUANTIDADEESTOQUE")]
        public string NomenclaturaQuantidadeEstoque { get; set; }
        [Column("NOMENCLATURAQUANTIDADEESTOQUE_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaQuantidadeEstoque_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURASAIDAPREVISTAESTOQUE")]
        public string NomenclaturaSaidaPrevistaEstoque { get; set; }
        [Column("NOMENCLATURASAIDAPREVISTAESTOQUE_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaSaidaPrevistaEstoque_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURASALDODISPONIVELFISICO")]
        public string NomenclaturaSaldoDisponivelFisico { get; set; }
        [Column("NOMENCLATURASALDODISPONIVELFISICO_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaSaldoDisponivelFisico_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURASEMAFOROITEM")]
        public string NomenclaturaSemaforoItem { get; set; }
        [Column("NOMENCLATURATABELAPRECO_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaTabelaPreco_ConsultaPrecoEstoque { get; set; }
        [Column("NOMENCLATURAVALORUNITARIO_CONSULTAPRECOESTOQUE")]
        public string NomenclaturaValorUnitario_ConsultaPrecoEstoque { get; set; }
        [Column("NOTIFICARGRUPOCOMPRAS")]
        public bool NotificarGrupoCompras { get; set; }
        /// <summary>The reason kind the order requires, as the TipoMotivo member's friendly name.</summary>
        [Column("OBRIGATORIOMOTIVOSTIPOMOTIVO")]
        public string ObrigatorioMotivosTipoMotivo { get; set; }
        [Column("PERIODONOTIFICACAODESATUALIZADO")]
        public int? PeriodoNotificacaoDesatualizado { get; set; }
        [Column("PERMITEDESCONTOSUPERIORDESCONTOMAXIMO")]
        public bool PermiteDescontoSuperiorDescontoMaximo { get; set; }
        [Column("PERMITEENTREGADIFERENTEFATURAMENTO")]
        public bool PermiteEntregaDiferenteFaturamento { get; set; }
        [Column("PERMITIREXIBIRSAFRAFORAVIGENCIA")]
        public bool PermitirExibirSafraForaVigencia { get; set; }
        [Column("PERMITIRINFORMAROBSERVACAONOITEMDOPEDIDO")]
        public ConfiguracaoExibicaoSeletor PermitirInformarObservacaoNoItemDoPedido { get; set; }
        [Column("PERMITIRPEDIDOREPIQUE")]
        public PermitirPedidoRepique PermitirPedidoRepique { get; set; }
        [Column("PERMITIRVENDACOMRECOMPOSICAO")]
        public ExibirVendaReposicao PermitirVendaComRecomposicao { get; set; }
        [Column("PRODUTOSCOMCHASSI")]
        public PRODUTOS_COM_CHASSI ProdutosComChassi { get; set; }
        [Column("QTDEMAXIMAOBSERVACAO")]
        public int QTDEMaximaObservacao { get; set; }
        [Column("UTILIZAPEDIDOAREADENEGOCIO")]
        public UTILIZA_PEDIDO_AREA_NEGOCIO UtilizaPedidoAreadeNegocio { get; set; }
        [Column("UTILIZASEMAFOROINDICATIVOMARGEM")]
        public bool UtilizaSemaforoIndicativoMargem { get; set; }
        [Column("UTILIZARCENTRODISTRIBUICAO")]
        public UTILIZAR_CENTRO_DISTRIBUICAO UtilizarCentroDistribuicao { get; set; }
        [Column("UTILIZARTIPOAVALISTA")]
        public CRM.Entidades.enums.TipoAvalistaEnum UtilizarTipoAvalista { get; set; }
        [Column("UTILIZARTIPOFRETEPOR")]
        public ConfiguradorGeralDePedidoTipoFreteEnum UtilizarTipoFretePor { get; set; }
        [Column("VALIDARCOLETAASSINATURA")]
        public ColetaAssinatura ValidarColetaAssinatura { get; set; }
        [Column("VALIDARITEMZERADO")]
        public SimNaoEnum ValidarItemZerado { get; set; }
        /// <summary>Whether the palletized-load choice on the order's closing asks for confirmation.</summary>
        [Column("CARGAPALETIZADA")]
        public ConfiguradorGeralDePedidoOpcoesEnum? CargaPaletizada { get; set; }
    }
}
