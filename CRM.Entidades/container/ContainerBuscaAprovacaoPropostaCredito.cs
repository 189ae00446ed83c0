using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPropostaCredito
    {
        public long IDPROPOSTACREDITO { get; set; }
        public string CODIGO { get; set; }
        public int? SITUACAO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long IDCATEGORIACREDITO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public DateTime? DATAVALIDADE { get; set; }
        public decimal VALORSOLICITADO { get; set; }
        public decimal VALORAPROVADO { get; set; }
        public decimal VALORFINANCIADOBANCO { get; set; }
        public long IDBANCOCOOPERATIVA { get; set; }
        public decimal? PERCENTUALFINANCIAMENTO { get; set; }
        public long IDMODALIDADEFINANCIAMENTO { get; set; }
        public long? IDUSUARIO { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public string DESCRICAOPARCEIRO { get; set; }
        public string NOMEUSUARIO { get; set; }
        public string MODALIDADEFINANCIAMENTO { get; set; }
        public string BANCO { get; set; }
        public string ORIGEMCATEGORIA { get; set; }
        public string CATEGORIACREDITO { get; set; }
        public int TIPOINTEGRACAO { get; set; }
        public string ETAPA { get; set; }
    }
}
