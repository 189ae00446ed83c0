using CRM.Entidades.enums;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerResumoCalculaFrete
    {
        public List<ContainerResumoCalculaFreteItem> ListContainerResumoCalculaFreteItem { get; set; }
        public TabelaPrecoTipoFrete TipoFreteItem { get; set; }
        public string DescricaoRegistrante { get; set; }
        public string DescricaoCidadeDestino { get; set; }
        public PVFreteModalidade PVFreteModalidade { get; set; }
        public decimal Distancia { get; set; }
        public decimal? ValorTotalFrete { get; set; }
        public decimal? ValorTotalFreteNegociado { get; set; }
        public string DescricaoFilial { get; set; }
        public DateTime? DataEntrega { get; set; }
    }
}
