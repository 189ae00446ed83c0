using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVO")]
    public class ConfiguradorCampoDemonstrativo : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long IDConfiguradorCampoDemonstrativo { get; set; }
        [Column("AREAMAXIMA")]
        public decimal AreaMaxima { get; set; }
        [Column("AVALIACAORESULTADOS")]
        public ConfiguradorCampoDemonstrativoAvaliacaoResultadosEnum AvaliacaoResultados { get; set; }
        [Column("BONIFICACAOITEM")]
        public bool BonificacaoItem { get; set; }
        [Column("CALCULARAUTOMATICAMENTEQUANTIDADE")]
        public bool CalcularAutomaticamenteQuantidade { get; set; }
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalDataColheita { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalDataInicioTratamento { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalDataPlantio { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalObservacaoResultado { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalProdutividadeConcorrente { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalProdutividadeProdutos { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalResultadoFinal { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [NotMapped]
        public ConfiguradorCampoDemonstrativoCampoAdicional CampoAdicionalUnidadeMedida { get; set; } = new ConfiguradorCampoDemonstrativoCampoAdicional();
        [Column("EDITARCAMPODEMONSTRATIVOPORSITUACAO")]
        public bool EditarCampoDemonstrativoPorSituacao { get; set; }
        [Column("EDITARCAMPOUNIDADEMEDIDA")]
        public bool EditarCampoUnidadeMedida { get; set; }
        [Column("EXIBICAOCULTIVAR")]
        public ConfiguradorCampoDemonstrativoExibicaoCultivarEnum ExibicaoCultivar { get; set; }
        [Column("GERAPEDIDO")]
        public string Gerapedido { get; set; }
        [Column("IDCONDICAOPAGAMENTOPADRAO")]
        public long? Idcondicaopagamentopadrao { get; set; }
        [Column("IDREGRAAPROVACAOAVALIACAORESULTADOS")]
        public long? Idregraaprovacaoavaliacaoresultados { get; set; }
        [Column("IDREGRAAPROVACAOCAMPODEMONSTRATIVO")]
        public long? Idregraaprovacaocampodemonstrativo { get; set; }
        [Column("IDTABELADEPRECOPADRAO")]
        public long? Idtabeladeprecopadrao { get; set; }
        [Column("INFORMARPRODUTOECONCORRENTE")]
        public InformarProdutoEConcorrenteEnum InformarProdutoEConcorrente { get; set; }
        [Column("INSERCAOIMAGENS")]
        public bool InsercaoImagens { get; set; }
        [Column("JUSTIFICATIVADAAREA")]
        public bool JustificativaDaArea { get; set; }
        [NotMapped]
        public List<ConfiguradorCampoDesmonstrativoCamposAdicionais> ListConfiguradorCampoDemonstrativoCamposAdicionais { get; set; }
        [NotMapped]
        public List<ConfiguradorCampoDemonstrativoCamposEditaveis> ListConfiguradorCampoDemonstrativoCamposEditaveis { get; set; }
        [Column("PACOTEINSUMOSNIVELTECNOLOGICO")]
        public ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum PacoteInsumosNivelTecnologico { get; set; }
        [Column("PERMITECOLETAASSINATURACAMPOFINALIZADO")]
        public SimNaoEnum PermiteColetaAssinaturaCampoFinalizado { get; set; }
        [Column("PERMITEDIGITACAOPRODUTO")]
        public bool PermiteDigitacaoProduto { get; set; }
        [Column("PERMITEEDITARESPACAMENTOPOPULACAO")]
        public bool PermiteEditarEspacamentoPopulacao { get; set; }
        [Column("PERMITIREDITARCICLO")]
        public bool PermitirEditarCiclo { get; set; }
        [Column("PRODUTOCONCORRENTE")]
        public bool ProdutoConcorrente { get; set; }
        [Column("REGIAO")]
        public ConfiguradorCampoDemonstrativoRegiaoEnum Regiao { get; set; }
    }

    /// <summary>
    /// How the configurator treats one additional field of a demonstration field: whether it is
    /// required, and the name shown for it (empty keeps the screen's own label).
    /// </summary>
    public class ConfiguradorCampoDemonstrativoCampoAdicional
    {
        public ConfiguradorCampoDemonstrativoObrigatoriedade Obrigatoriedade { get; set; }
        public string NomenclaturaCampo { get; set; }
    }
}
