using System;

namespace CRM.Entidades.container
{
    public class ContainerSOLMERAPlantio
    {
        public long IDPlantio { get; set; }
        public string Parceiro { get; set; }
        public string Contato { get; set; }
        public string Usuario { get; set; }
        public DateTime? DataInicio { get; set; }
        public string TipoDeAtendimento { get; set; }
        public string Propriedade { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string uf { get; set; }
        public decimal? AreaTalhaoFisico { get; set; }
        public string TalhaoFisico { get; set; }
        public decimal? UNAreaTalhaoFisico { get; set; }
        public string Atividade { get; set; }
        public string Safra { get; set; }
        public DateTime? DataSemeadura { get; set; }
        public string Variedade { get; set; }
        public string Stand { get; set; }
        public decimal? ProdutividadePrevista { get; set; }
        public decimal? ProdutividadePrevistaTotal { get; set; }
        public decimal? SementesPorMetro { get; set; }
        public string EstadioFenologico { get; set; }
        public decimal? PlantasPorMetro { get; set; }
        public decimal? AreaPlantio { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public string Observacao { get; set; }
        public long IDPLANTIOCOLHEITA { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDVINCULOIMOBILIARIO { get; set; }
        public long? IDSAFRA { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public string HORAINICIO { get; set; }
        public DateTime? DATAINICIOATENDIMENTO { get; set; }
    }
}
