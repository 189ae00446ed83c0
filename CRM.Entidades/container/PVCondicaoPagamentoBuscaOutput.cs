using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    /// <summary>
    /// Result of the payment-term search of the order screen.
    /// </summary>
    public class PVCondicaoPagamentoBuscaOutput
    {
        public List<PVCondicaoPagamento> PVCondicaoPagamentoList { get; set; } = new List<PVCondicaoPagamento>();
    }
}
