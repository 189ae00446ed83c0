using System;

namespace CRM.Entidades.container
{
    public class ContainerSOLMERAVistoria
    {
        public string Parceiro { get; set; }
        public int IDVistoria { get; set; }
        public string Contato { get; set; }
        public string Usuario { get; set; }
        public string TipoDeAtendimento { get; set; }
        public string Propriedade { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string TalhaoFisico { get; set; }
        public string Safra { get; set; }
        public string Stand { get; set; }
        public decimal? ProdutividadePrevista { get; set; }
        public string Producao { get; set; }
        public string Variedade { get; set; }
        public decimal? PlantasPorMetro { get; set; }
        public string Area { get; set; }
        public string EstadioFenologico { get; set; }
        public string Observacao { get; set; }
        public byte[] Assinatura { get; set; }
        public string CODIGO { get; set; }
        public decimal? PREVISAOPRODUTIVIDADE { get; set; }
        public DateTime? PREVISAOCOLHEITA { get; set; }
        public string STANDDESCRICAO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public string NOMETALHAOFISICO { get; set; }
        public decimal? AREATALHAOFISICO { get; set; }
    }
}
