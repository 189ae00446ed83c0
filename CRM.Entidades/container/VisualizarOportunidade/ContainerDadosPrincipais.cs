using System;

namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosPrincipais
    {
        public long? IdParceiro { get; set; }
        public byte[] ImagemParceiro { get; set; }
        public string NomeParceiro { get; set; }
        public string SituacaoParceiroString { get; set; }
        public string BloqueadoParceiroString { get; set; }
        public string ClienteParceiroString { get; set; }
        public string TipoPessoaParceiroString { get; set; }
        public string DataCadastroParceiroString { get; set; }
        public string UltimaAtualizacaoParceiroString { get; set; }
        public string Local { get; set; }
        public string CPFCNPJParceiro { get; set; }
        public string TelefoneCelularParceiro { get; set; }
        public string EmailParceiro { get; set; }
        public string DescricaoOportunidade { get; set; }
        public string DataCriacaoOportunidadeString { get; set; }
        public string NomeResponsavelOportunidade { get; set; }
        public object? ValorOportunidade { get; set; }
        public string SituacaoOportunidadeString { get; set; }
        public string TermometroOportunidade { get; set; }
        public string ProbFechamentoOportunidade { get; set; }
        public string TipoDeMaquinaOportunidadeString { get; set; }
        public string VendaDiretoDeFabricaOportunidadeString { get; set; }
        public string DataFechamentoEsperadaOporotunidadeString { get; set; }
        public string DataPrevisaoFaturamentoOportunidadeString { get; set; }
        public string? NomeContato { get; set; }
        public string? GrauInfluenciaContato { get; set; }
        public string TelefoneContato { get; set; }
        public string CelularContato { get; set; }
        public string EmailContato { get; set; }
        public string SITUACAOPARCEIRO { get; set; }
        public string BLOQUEADOPARCEIRO { get; set; }
        public string CLIENTEPARCEIRO { get; set; }
        public string TIPOPESSOAPARCEIRO { get; set; }
        public DateTime? DATACADASTROPARCEIRO { get; set; }
        public string ULTIMAATUALIZACAOPARCEIRO { get; set; }
        public DateTime? DATACRIACAOOPORTUNIDADE { get; set; }
        public long IDRESPONSAVELOPORTUNIADE { get; set; }
        public long IDMOEDA { get; set; }
        public string CAMBIO { get; set; }
        public string SITUACAOOPORTUNIDADE { get; set; }
        public string TIPODEMAQUINAOPORTUNIDADE { get; set; }
        public string VENDADIRETADEFABRICAOPORTUNIDADE { get; set; }
        public DateTime? DATAFECHAMENTOESPERADAOPOROTUNIDADE { get; set; }
        public DateTime? DATAPREVISAOFATURAMENTOOPORTUNIDADE { get; set; }
        public long? IDCONTATO { get; set; }
        /// <summary>Names the configuration gives to the opportunity's fields.</summary>
        public ContainerNomenclaturaOportunidade Nomenclatura { get; set; } = new ContainerNomenclaturaOportunidade();
    }

    /// <summary>Names the configuration gives to an opportunity's fields; empty keeps the screen's own label.</summary>
    public class ContainerNomenclaturaOportunidade
    {
        public string VendaDiretaDeFabricaNomenclatura { get; set; }
        public string DataFechamentoEsperadaNomenclatura { get; set; }
        public string DataPrevisaoFaturamentoNomenclatura { get; set; }
    }
}
