using System;

namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItemEntregaDetalhada
    {
        public decimal? Quantidade { get; set; }
        public DateTime? PrevisaoDeEntrega { get; set; }
        public string Observacao { get; set; }
    }
}
