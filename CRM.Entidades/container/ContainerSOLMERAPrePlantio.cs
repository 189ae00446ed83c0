using System;

namespace CRM.Entidades.container
{
    public class ContainerSOLMERAPrePlantio
    {
        public long? IDPREPLANTIO { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDVINCULOIMOBILIARIO { get; set; }
        public long? IDSAFRA { get; set; }
        public long IDCULTURAANTERIOR { get; set; }
        public DateTime? DATAAPLICACAO { get; set; }
        public string OBSERVACAO { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public string USUARIO { get; set; }
        public string PARCEIRO { get; set; }
        public string TIPODEATENDIMENTO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public string CONTATO { get; set; }
        public string PROPRIEDADE { get; set; }
        public DateTime? DATAINICIOATENDIMENTO { get; set; }
        public string CIDADE { get; set; }
        public string UF { get; set; }
        public string ENDERECO { get; set; }
        public string BAIRRO { get; set; }
        public string SAFRA { get; set; }
        public string CULTURA { get; set; }
        public string CULTURAANTERIOR { get; set; }
        public string ATIVIDADE { get; set; }
        public string TALHAOFISICO { get; set; }
        public DateTime? DATAAPLICACAODATE { get; set; }
        public DateTime? DATAINI { get; set; }
        public string HORAINI { get; set; }
        public decimal? AREATALHAOFISICO { get; set; }
        public decimal? UNAREATALHAOFISICO { get; set; }
    }
}
