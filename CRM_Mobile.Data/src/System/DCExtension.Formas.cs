using System.Globalization;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace System
{
    /// <summary>
    /// The same conversions for the other receivers the screens use: nullable values (null is
    /// shown as empty text), whole numbers, and text to parse.
    /// </summary>
    public static partial class DCExtension
    {
        public static String ToMetros(this decimal? input, bool vazioQuandoZero = false, bool ConfiguracaoMascara = false)
        {
            return input.HasValue ? input.Value.ToMetros(vazioQuandoZero, ConfiguracaoMascara) : string.Empty;
        }

        public static String ToMoeda(this decimal? input, bool vazioQuandoZero = false, bool apresentarSimboloMonetario = false)
        {
            return input.HasValue ? input.Value.ToMoeda(vazioQuandoZero, apresentarSimboloMonetario) : string.Empty;
        }

        public static String ToMilhar(this decimal? input, bool ConfiguracaoMascara = false)
        {
            return input.HasValue ? input.Value.ToMilhar(ConfiguracaoMascara) : string.Empty;
        }

        public static String ToKG(this decimal? input, bool ConfiguracaoMascara = false)
        {
            return input.HasValue ? input.Value.ToKG(ConfiguracaoMascara) : string.Empty;
        }

        public static String ToNumero(this int input, int? numeroCasasDecimais = null, bool vazioQuandoZero = false, bool ConfiguracaoMascara = false, bool CortaValor = false)
        {
            return ((decimal)input).ToNumero(numeroCasasDecimais, vazioQuandoZero, ConfiguracaoMascara, CortaValor);
        }

        public static String ToNumero(this int? input, int? numeroCasasDecimais = null, bool vazioQuandoZero = false, bool ConfiguracaoMascara = false, bool CortaValor = false)
        {
            return ((decimal?)input).ToNumero(numeroCasasDecimais, vazioQuandoZero, ConfiguracaoMascara, CortaValor);
        }

        /// <summary>
        /// The amount in the text read with the given money format.
        /// </summary>
        public static decimal ParseCurrency(this string valor, NumberFormatInfo numberFormatter)
        {
            return DCConfiguracoesMonetarias.ParseCurrency(valor, numberFormatter);
        }

        /// <summary>
        /// The member of the enum named by the text.
        /// </summary>
        public static T StringToEnum<T>(this string value)
        {
            return DCConfiguracoesMonetarias.StringToEnum<T>(value);
        }

        /// <summary>
        /// The number in the text, or Default when it is empty or not a number.
        /// </summary>
        public static decimal ToDecimalOrDefault(this string input, decimal Default)
        {
            return input.ToDecimalOrDefault(null, Default);
        }

        /// <summary>
        /// Reports the exception to the app's telemetry, with a message and the values in play.
        /// </summary>
        public static void EnviaInsights(this Exception ex, string mensagem = null, object parametros = null)
        {
            object[] valores = parametros == null ? null : (parametros as object[] ?? new object[] { parametros });
            DCUtils.EnviaInsights(ex, mensagem, null, valores);
        }

        /// <summary>
        /// Whether the text is null, empty or only white space.
        /// </summary>
        public static bool IsBlank(this string input)
        {
            return string.IsNullOrWhiteSpace(input);
        }

        /// <summary>
        /// A decimal as SQLite writes it in text (invariant culture, '.' for decimals); null for
        /// empty text or text that is not a number.
        /// </summary>
        public static decimal? sValorDecimalSQLite(this string input)
        {
            decimal valor;
            if (string.IsNullOrWhiteSpace(input) || !decimal.TryParse(input.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out valor))
                return null;
            return valor;
        }

        /// <summary>
        /// The number in the user's number format (as ToNumero); empty text for null.
        /// </summary>
        public static string dcToString(this decimal? input)
        {
            return input.HasValue ? input.Value.ToNumero() : string.Empty;
        }

        public static string dcToString(this decimal input)
        {
            return input.ToNumero();
        }

        /// <summary>
        /// The date as dd/MM/yyyy.
        /// </summary>
        public static string dcdataDDMMYYYY(this DateTime data)
        {
            return data.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether the moment lies between the two, both included.
        /// </summary>
        public static bool Between(this DateTime data, DateTime inicio, DateTime fim)
        {
            return data >= inicio && data <= fim;
        }
    }
}
