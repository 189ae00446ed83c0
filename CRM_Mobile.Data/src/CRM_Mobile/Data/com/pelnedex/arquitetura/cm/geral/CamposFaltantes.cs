/*
 * Holds a record of table name, field name and SQL text, and builds a number format whose
 * separators follow the app's numeric-mask setting.
 */
using System.Globalization;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral
{
    public class CamposFaltantes
    {
        public string NomeTabela { get; set; }

        public string NomeCampo { get; set; }

        public string Sql { get; set; }
    }

    public static class DCConfiguracoesMascaraNumerica
    {
        /// <summary>
        /// A setting of "0" gives comma decimals and dot grouping; any other value gives dot
        /// decimals and comma grouping. With the default of 2 places, 1234.5 formatted with "N"
        /// gives "1.234,50" or "1,234.50". The currency symbol is empty, so "C" output carries no
        /// symbol.
        /// </summary>
        public static NumberFormatInfo GetNumberFormatter(int CasasDecimais = 2)
        {
            NumberFormatInfo nfi = new NumberFormatInfo();

            if (global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getConfiguracaoMascaraNumerica().Equals("0")) // Brasileiro
            {
                nfi.CurrencySymbol = string.Empty;
                nfi.CurrencyDecimalSeparator = ",";
                nfi.CurrencyGroupSeparator = ".";
                nfi.CurrencyDecimalDigits = CasasDecimais;
             
                // Number properties copy the currency ones, so "N" and "C" formats agree on
                // separators and digits.
                nfi.NumberDecimalSeparator = nfi.CurrencyDecimalSeparator;
                nfi.NumberGroupSeparator = nfi.CurrencyGroupSeparator;
                nfi.NumberDecimalDigits = nfi.CurrencyDecimalDigits;
            }
          else // Americano
            {
                nfi.CurrencySymbol = string.Empty;
                nfi.CurrencyDecimalSeparator = ".";
                nfi.CurrencyGroupSeparator = ",";
                nfi.CurrencyDecimalDigits = CasasDecimais;

                nfi.NumberDecimalSeparator = nfi.CurrencyDecimalSeparator;
                nfi.NumberGroupSeparator = nfi.CurrencyGroupSeparator;
                nfi.NumberDecimalDigits = nfi.CurrencyDecimalDigits;
            }
            
            return nfi;
        }
    }
}
