using System;

namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico
    {
        public decimal? Quantidade { get; set; }
        public DateTime? PrevisaoDeEntrega { get; set; }
        public DateTime? DataMovimento { get; set; }
        public string Observacao { get; set; }
    }
}
