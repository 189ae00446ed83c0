using System;

namespace CRM.Entidades.container
{
    public class ContainerSOLMERAOcorrenciaIdentificada
    {
        public long? IDOCORRENCIAIDENTIFICADA { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDVINCULOIMOBILIARIO { get; set; }
        public long? IDSAFRA { get; set; }
        public decimal? PERCENTUALDEPERDA { get; set; }
        public decimal? PRODUTIVIDADEDOPRODUTOR { get; set; }
        public decimal? PRODUTIVIDADEPREVISTA { get; set; }
        public decimal? PRODUTIVIDADEANTERIOR { get; set; }
        public decimal? AREAPLANTIO { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public string VARIEDADE { get; set; }
        public string USUARIO { get; set; }
        public string PARCEIRO { get; set; }
        public string TIPODEATENDIMENTO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public string HORAINICIO { get; set; }
        public string CONTATO { get; set; }
        public string PROPRIEDADE { get; set; }
        public DateTime? DATAINICIOATENDIMENTO { get; set; }
        public string CIDADE { get; set; }
        public string ENDERECO { get; set; }
        public string BAIRRO { get; set; }
        public string SAFRA { get; set; }
        public string ATIVIDADE { get; set; }
        public string TALHAOFISICO { get; set; }
        public decimal? AREATALHAO { get; set; }
        public string SIGLATALHAO { get; set; }
        public string TIPODEOCORRENCIA { get; set; }
        public string OCORRENCIA { get; set; }
        public string NIVELDECOMPROMETIMENTO { get; set; }
    }
}
