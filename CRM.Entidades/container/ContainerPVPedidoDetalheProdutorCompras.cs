using System;

namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorCompras
    {
        public DateTime? DataPrimeiraCompra { get; set; }
        public DateTime? DataUltimaCompra { get; set; }
        public DateTime? DataPenultimaCompra { get; set; }
        public DateTime? DataMaiorCompra { get; set; }
        public decimal? ValorPrimeiraCompra { get; set; }
        public decimal? ValorUltimaCompra { get; set; }
        public decimal? ValorPenultimaCompra { get; set; }
        public decimal? ValorMaiorCompra { get; set; }
    }
}
