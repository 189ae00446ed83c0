using CRM.Entidades.entidades;
using System.Globalization;

namespace CRM.Regras.BO
{
    /// <summary>
    /// Formatting shared by the rules: money in the application's currency.
    /// </summary>
    public static class BusinessBase
    {
        /// <summary>
        /// Number format for money in the given currency (its symbol; pt-BR separators), the
        /// application's culture when no currency is given.
        /// </summary>
        public static NumberFormatInfo GetMoedaPadraoAplicacao(PVMoeda PVMoeda)
        {
            var Formato = (NumberFormatInfo)new CultureInfo("pt-BR").NumberFormat.Clone();
            if (!string.IsNullOrWhiteSpace(PVMoeda?.Simbolo))
                Formato.CurrencySymbol = PVMoeda.Simbolo;
            return Formato;
        }
    }
}
