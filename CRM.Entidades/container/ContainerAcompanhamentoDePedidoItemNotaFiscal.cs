using System;

namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItemNotaFiscal
    {
        public long? IDPVPedidoItem { get; set; }
        public string NumeroNotaFiscal { get; set; }
        public DateTime DataMovimento { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorTotalItens { get; set; }
    }
}
