using System;

namespace com.pelnedex.crm.domain.condicaopagamento
{
    /// <summary>
    /// Financial calculation of a payment term for one unit price: brings the price, set for a
    /// receiving term, back to its cash (day 0) value with the term's early-payment rate
    /// (DESCONTODEANTECIPACAO, percent a month).
    /// </summary>
    public class CalculoFinanceiro
    {
        private readonly CondicaoDePagamento condicaoDePagamento;

        private readonly decimal precoUnitario;

        public CalculoFinanceiro(CondicaoDePagamento condicaoDePagamento, decimal precoUnitario)
        {
            this.condicaoDePagamento = condicaoDePagamento;
            this.precoUnitario = precoUnitario;
        }

        /// <summary>
        /// Cash-equivalent unit value of the price with IPI, for a price set for PMR days. The
        /// commercial form takes the rate off linearly (price × (1 − rate × months)), the compound
        /// form divides by (1 + rate)^months and the simple form by (1 + rate × months); e.g. 100.00
        /// at 2% a month over 30 days gives 98.04 (compound). The unit value is the line total
        /// (rounded to cents) divided by the quantity, so the line adds up to the cent.
        /// </summary>
        public decimal getValorequivalenteaVista(decimal PMR, decimal? percentualIPI, decimal quantidade)
        {
            decimal valor = precoUnitario * (1 + percentualIPI.GetValueOrDefault() / 100);
            decimal taxa = condicaoDePagamento?.descontoAntecipacao ?? 0;

            if (PMR > 0 && taxa > 0)
            {
                double meses = (double)PMR / 30d;
                double i = (double)taxa / 100d;

                if (condicaoDePagamento.calculoComercialAntecipacao)
                    valor = valor * (decimal)Math.Max(0d, 1d - i * meses);
                else if (condicaoDePagamento.calculoCompostoAntecipacao)
                    valor = valor / (decimal)Math.Pow(1d + i, meses);
                else
                    valor = valor / (decimal)(1d + i * meses);
            }

            if (quantidade <= 0)
                return Math.Round(valor, 2, MidpointRounding.AwayFromZero);

            return Math.Round(valor * quantidade, 2, MidpointRounding.AwayFromZero) / quantidade;
        }
    }
}
