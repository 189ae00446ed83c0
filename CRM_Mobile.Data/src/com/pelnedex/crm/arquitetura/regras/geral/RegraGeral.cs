/*
 * Holds a static list that collects validation messages, plus decimal helpers that round values to
 * the order currency's decimal places and check or raise quantities against a fraction step.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.pelnedex.crm.arquitetura.regras.geral
{
    public class RegraGeral
    {
        /// <summary>
        /// Shared by every caller. AddMensagemValidacao recreates it if it has been set to null.
        /// </summary>
        public static List<string> mensagensValidacao = new List<string>();

        /// <summary>
        /// Built once when the class is first used, so later currency settings do not change the
        /// default rounding precision.
        /// </summary>
        private static NumberFormatInfo configMonetariaPedido = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.PEDIDO);

        public static void AddMensagemValidacao(string mensagem)
        {
            if (mensagensValidacao == null)
            {
                mensagensValidacao = new List<string>();
            }
            mensagensValidacao.Add(mensagem);
        }

        public static decimal ajustaValor(decimal valor, int? nroCasasDecimais = null)
        {
            // Calling .Value is always valid here, because a non-null input always yields a
            // non-null result.
            return ajustaValor((decimal?)valor, nroCasasDecimais).Value;
        }

        public static decimal? ajustaValor(decimal? valor, int? nroCasasDecimais = null)
        {
            if (!valor.HasValue)
                return null;

            if (nroCasasDecimais == null)
            {
                nroCasasDecimais = configMonetariaPedido.CurrencyDecimalDigits;
            }

            // Math.Round on decimal rounds half to even. For example, 2.345 at 2 places gives 2.34
            // and 2.355 gives 2.36.
            return Math.Round(valor.Value, nroCasasDecimais.Value);
        }

        public static bool isMultiplo(decimal quantidade, decimal fracap)
        {
            // If either argument is zero or negative, the check is skipped and the method returns
            // true.
            if (quantidade > 0 && fracap > 0)
            {
                quantidade = quantidade * 1000000;
                fracap = fracap * 1000000;

                // Example: quantity 1.5 and fraction 0.5 scale to 1500000 and 500000, whose
                // remainder is 0, so the result is true.
                return (quantidade % fracap) == 0;
            }

            return true;
        }

        public static decimal? getProximoMultiplo(decimal quantidade, decimal fracao)
        {
            if (quantidade > 0 && fracao > 0)
            {
                // Example: 7 and 3 give 7 + (3 − 1) = 9. A value that is already a multiple still
                // moves up, so 6 and 3 give 9.
                decimal resultado = (quantidade + (fracao - quantidade % fracao));

                return resultado == 0 ? null : (decimal?)resultado;
            }

            return null;

        }

    }
}
