using System;

namespace CRM.Entidades.container
{
    public class ContainerSOLMERAColheita
    {
        public string Parceiro { get; set; }
        public int IDColheita { get; set; }
        public string Contato { get; set; }
        public string Usuario { get; set; }
        public DateTime DataInicio { get; set; }
        public string TipoDeAtendimento { get; set; }
        public string Propriedade { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Stand { get; set; }
        public string Safra { get; set; }
        public DateTime DataInicioColheita { get; set; }
        public string AreaTalhao { get; set; }
        public DateTime DataFimColheita { get; set; }
        public string Variedade { get; set; }
        public decimal? PlantasPorMetro { get; set; }
        public string? Producao { get; set; }
        public string UM_Prod { get; set; }
        public string? AreaColheita { get; set; }
        public decimal? UM_Area { get; set; }
        public string? ProdutividadeColheita { get; set; }
        public string Observacao { get; set; }
        public long IDPLANTIOCOLHEITA { get; set; }
        public int? TIPO { get; set; }
        public string NOME { get; set; }
    }
}
