using System;

namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoVencimentos
    {
        public DateTime DataMovimento { get; set; }
        public decimal? Valor { get; set; }
    }
}
