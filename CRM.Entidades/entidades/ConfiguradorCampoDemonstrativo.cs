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
        public object CampoAdicionalDataColheita { get; set; }
        [NotMapped]
        public object CampoAdicionalDataInicioTratamento { get; set; }
        [NotMapped]
        public object CampoAdicionalDataPlantio { get; set; }
        [NotMapped]
        public object CampoAdicionalObservacaoResultado { get; set; }
        [NotMapped]
        public object CampoAdicionalProdutividadeConcorrente { get; set; }
        [NotMapped]
        public object CampoAdicionalProdutividadeProdutos { get; set; }
        [NotMapped]
        public object CampoAdicionalResultadoFinal { get; set; }
        [NotMapped]
        public object CampoAdicionalUnidadeMedida { get; set; }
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
}
