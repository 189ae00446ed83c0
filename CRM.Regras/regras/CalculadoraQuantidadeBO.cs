using CRM.Regras.exception;
using System;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The product-quantity calculator of the order item and sales-flow screens:
    /// quantity = area x dose x number of applications, and each of the three from the others.
    /// </summary>
    public class CalculadoraQuantidadeBO
    {
        /// <summary>
        /// Dose per area unit and application.
        /// </summary>
        public decimal GetDosagem(decimal Quantidade, decimal Area, decimal NumeroAplicacao)
        {
            if (Area <= 0)
                throw new RegraNegocioException("Informe a área de aplicação.");
            if (NumeroAplicacao <= 0)
                throw new RegraNegocioException("Informe o número de aplicações.");
            return Quantidade / (Area * NumeroAplicacao);
        }

        /// <summary>
        /// Number of applications the quantity covers.
        /// </summary>
        public decimal GetNumeroAplicacao(decimal Quantidade, decimal Area, decimal Dosagem)
        {
            if (Area <= 0)
                throw new RegraNegocioException("Informe a área de aplicação.");
            if (Dosagem <= 0)
                throw new RegraNegocioException("Informe a dosagem de aplicação.");
            return Quantidade / (Area * Dosagem);
        }

        /// <summary>
        /// Quantity for the area, dose and applications; when the product is sold in fractions
        /// (QuantidadeFracao) the quantity is rounded up to a whole number of them.
        /// </summary>
        public decimal GetQuantidade(decimal Area, decimal Dosagem, decimal NumeroAplicacao, decimal? QuantidadeFracao = null)
        {
            decimal Quantidade = Area * Dosagem * NumeroAplicacao;
            if (QuantidadeFracao.HasValue && QuantidadeFracao.Value > 0)
                Quantidade = Math.Ceiling(Quantidade / QuantidadeFracao.Value) * QuantidadeFracao.Value;
            return Quantidade;
        }
    }
}
