using System;

namespace CRM.Entidades.container
{
    /// <summary>One instalment of an order as its payment condition builds it.</summary>
    public class ContainerParcelaCondicaoPagamento
    {
        public int NumeroParcela { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorParcela { get; set; }
        public string Observacao { get; set; }
        public bool RecalculaParcela { get; set; }
    }
}
